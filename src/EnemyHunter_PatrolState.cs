/*
 * Patrol state for an enemy hunter. It follows a path, or as a follower it offset-pursues a leader
 * until the leader is gone. A non-follower looks for the shoot target on a timer and hunts if it
 * sees it, and switches to hunt anyway after a randomized interval. It dives when the target is
 * ahead of it, it sits within DiveHalfArc of the target's forward inside ViewDistance, and a ray
 * reaches the target, with a cooldown between dives.
 */
using UnityEngine;

[System.Serializable]
public class EnemyHunter_PatrolState : State
{
	// state machine
	EnemyHunter_StateMachine stateMachine;
	
	// people favorites
	public float PatrolSpeed = 35.0f;
    public float ViewDistance = 150.0f;
	public float ViewHalfArc = 20.0f;
	public float LookForTargetInterval = 0.1f;
	public float SwitchToHuntMinInterval = 10.0f;
	public float SwitchToHuntIntervalVariation = 5.0f;
    public float DiveTargetCooldown = 5.0f;
    public float DiveHalfArc = 45.0f;
    
	private float lookForTargetTimer;
	private float switchToHuntTargetTimer;
    private float diveTargetTimer;
	
    private float cosViewArc;
    private float cosDiveArc;
    
    public bool IsFollower = false;
    
    public override void OnEnter()
	{
        // OnExit pauses whichever behaviour matches IsFollower at that moment.
        if (IsFollower) { stateMachine.Steering.OffsetPursueResume(); }
        else { stateMachine.Steering.FollowPathResume(); }
		stateMachine.Steering.MaxSpeed = PatrolSpeed;
        // A random first delay in [0, 2 × interval] staggers scans; by default that is 0 to 0.2 s.
        lookForTargetTimer = Random.Range(0.0f, LookForTargetInterval * 2.0f);
        cosViewArc = Mathf.Cos(ViewHalfArc * Mathf.Deg2Rad);
        // Cosines are cached so that cone tests compare dot products. cos 45° ≈ 0.707, so a dot
        // product above 0.707 means within 45°.
        cosDiveArc = Mathf.Cos(DiveHalfArc * Mathf.Deg2Rad);
		// The defaults give 10 to 15 s before the forced switch to hunt.
		switchToHuntTargetTimer = SwitchToHuntMinInterval + Random.Range(0.0f, SwitchToHuntIntervalVariation);
    }

	public override void Execute()
	{
        if (IsFollower)
        {
            // Losing the leader turns the hunter into a path follower, and this state never sets
            // IsFollower back.
            if (stateMachine.Steering.offsetPursueSettings.LeaderObject == null)
            {
                IsFollower = false;
                stateMachine.Steering.OffsetPursuePause();
                stateMachine.Steering.FollowPathResume();
            }
        }
        else
        {
            // if the timer is up, look for a target
            if (lookForTargetTimer <= 0 && LookForTargetInterval > 0)
            {
                // A non-positive LookForTargetInterval disables scanning. After each scan the
                // timer is reset whatever LookForTarget decided.
                LookForTarget();
                lookForTargetTimer = LookForTargetInterval;
            }
            else if (lookForTargetTimer > 0)
            {
                lookForTargetTimer -= Time.deltaTime;
            }

            // tick the timer until it switches to hunt
            if (switchToHuntTargetTimer <= 0 && SwitchToHuntMinInterval > 0)
            {
                // A non-positive SwitchToHuntMinInterval disables the forced switch; the timer
                // then just runs down and stops.
                stateMachine.ChangeState(stateMachine.huntState);
            }
            else if (switchToHuntTargetTimer > 0)
            {
                switchToHuntTargetTimer -= Time.deltaTime;
            }

            // cooldown for dive
            if (diveTargetTimer > 0)
            {
                // Not reset in OnEnter, so the dive cooldown carries across state changes.
                diveTargetTimer -= Time.deltaTime;
            }

            // check if player is within dive distance
            if (diveTargetTimer <= 0 && stateMachine.ShootTarget.Target != null)
            {
                GameObject target = stateMachine.ShootTarget.Target;
                // The hunter's position in the target's local frame, used to test whether the
                // hunter lies in front of the target within the dive cone.
                Vector3 fromTarget = target.transform.InverseTransformPoint(stateMachine.transform.position);
                // A positive z here means the target lies ahead of the hunter.
                Vector3 targetLocalPos = stateMachine.transform.InverseTransformPoint(target.transform.position);
                // The distance is the length of fromTarget, measured in the target's local units.
                if (targetLocalPos.z > 0 && Vector3.Dot(Vector3.forward, fromTarget.normalized) > cosDiveArc && Vector3.Distance(Vector3.zero, fromTarget) < ViewDistance)
                {
                    // make sure we will not run into an obstacle
                    Vector3 targetDirection = target.transform.position - stateMachine.transform.position;
                    RaycastHit hit;
                    // The ray has no length limit, and its first hit must be the target, compared
                    // by name; any nearer collider blocks the dive.
                    if (Physics.Raycast(stateMachine.transform.position, targetDirection, out hit))
                    {
                        if (hit.transform.name == target.name)
                        {
                            diveTargetTimer = DiveTargetCooldown;
                            stateMachine.ChangeState(stateMachine.diveState);
                        }
                    }
                }
            }
        }
    }
	
	public override void OnExit()
	{
        if (IsFollower)
        {
            stateMachine.Steering.OffsetPursuePause();
        }
        else
        {
            stateMachine.Steering.FollowPathPause();
        }
	}
    
    
    #region properties
	public EnemyHunter_StateMachine EnemyHunterStateMachine 
	{ 
		set { stateMachine = value; }
	}
    #endregion
    
    #region helpers
    // look for a new target
    void LookForTarget()
    {
        // Does nothing without a shoot target. It hunts when the target lies inside the
        // ViewHalfArc cone around the hunter's forward and the first hit of a ViewDistance ray
        // toward it is the target.
        if (stateMachine.ShootTarget.Target != null)
        {
            Vector3 targetDirection = (stateMachine.ShootTarget.Target.transform.position - stateMachine.transform.position);
            Vector3 normalizedDirection = targetDirection.normalized;
            if (Vector3.Dot(normalizedDirection, stateMachine.transform.forward) > cosViewArc)
            {
                RaycastHit hit;
                // A ray that hits nothing within ViewDistance leaves the timer unchanged.
                if (Physics.Raycast(stateMachine.transform.position, normalizedDirection, out hit, ViewDistance))
                {
                    if (hit.transform.name == stateMachine.ShootTarget.Target.name)
                    {
                        stateMachine.ChangeState(stateMachine.huntState);
                    }
                    else
                    {
                        // Blocked line of sight waits a full interval before the next check.
                        lookForTargetTimer = LookForTargetInterval;
                    }
                }
            }
            else
            {
                lookForTargetTimer = LookForTargetInterval;
            }
        }
    }
    #endregion
}
