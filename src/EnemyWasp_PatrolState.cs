using System;
using UnityEngine; 

/// <summary>
/// A simple example state for the StateMachine component.
/// </summary>
[Serializable]
public class EnemyWasp_PatrolState : State
{
    // A reference to your FSM/StateMachine
    EnemyWasp_StateMachine stateMachine;

	/// <summary>
	/// Maximum steering speed applied while this state is active.
	/// </summary>
	public float PatrolSpeed = 35.0f;
	/// <summary>
	/// Length of the line-of-sight ray used to spot the target, in world units.
	/// </summary>
	public float AggroRadius = 200.0f;
	/// <summary>
	/// Half-angle of the vision cone in degrees, so 60 gives a 120 degree cone in total.
	/// </summary>
	public float ViewArcFromForward = 60.0f;
	/// <summary>
	/// Seconds between target searches once the first search has run.
	/// </summary>
	public float LookForTargetInterval = 0.1f;
	
	/// <summary>
	/// Counts down to the next search. The search only runs on the frame this crosses zero from
	/// above.
	/// </summary>
	float LookForTargetTimer;
	/// <summary>
	/// Cosine of the half-angle, so the cone test is a single dot product. For 60 degrees this is
	/// 0.5.
	/// </summary>
	float cosViewArc;

    /// <summary>
    /// Restarts path following that OnExit paused, and sets up the search timer and vision cone.
    /// </summary>
    public override void OnEnter()
    {
		// Resume things
		stateMachine.Steering.FollowPathResume();
		
		// Change some settings
		stateMachine.Steering.MaxSpeed = PatrolSpeed;
		
		// Setup search timer
		LookForTargetTimer = UnityEngine.Random.Range(0.0f, LookForTargetInterval * 2.0f);
			
		// Setup vision arc
		cosViewArc = Mathf.Cos(ViewArcFromForward * Mathf.Deg2Rad);
		
        // Put any code in here you want to run ONCE, when the state is first entered
    }

    /// <summary>
    /// Runs every frame while patrolling, but only searches for a target when the timer expires.
    /// </summary>
    public override void Execute()
    {
		// Timer for how often to look for an attackable target
		if (LookForTargetTimer > 0.0f)
		{
			// A negative deltaTime would extend the wait.
			LookForTargetTimer -= Time.deltaTime;

			if (LookForTargetTimer <= 0.0f)
			{
				LookForTarget();
				// The interval is restarted even if LookForTarget already changed state, because
				// this object is kept for the next entry.
				LookForTargetTimer = LookForTargetInterval;
			}
		}
		
    }

    public override void OnExit()
    {
		// Pause things
		stateMachine.Steering.FollowPathPause();

        // Put any code in here you want to run when the state is exited
    }

    /// <summary>
    /// The reference to your state machine. Do this so states can SetState, etc.
    /// </summary>
    public EnemyWasp_StateMachine EnemyWaspStateMachine
    {
        set { stateMachine = value; }
    }
	
	// Custom methods
	void LookForTarget()
	{
		// With no target, nothing is searched and the timer is left as it is.
		if (stateMachine.ShootTarget.Target != null)
		{
			// Get a vector and normalize to the target
			Vector3 v = stateMachine.ShootTarget.Target.transform.position - stateMachine.transform.position;
			// Direction only. The ray length below sets the distance limit.
			Vector3 vNorm = v.normalized;

			// Check if target is in view arc
			if (Vector3.Dot(vNorm, stateMachine.transform.forward) > cosViewArc)
			{
				// Fire a ray
				RaycastHit hitInfo;
				// The first collider along the ray blocks sight, so anything in between hides the
				// target.
				if (Physics.Raycast(stateMachine.transform.position, vNorm, out hitInfo, AggroRadius))
				{
					// Important! If your target is the Player 
					// or another tag for the same layer as you, you
					// will always see that target, and you cannot
					// discriminate between them (might be a feature,
					// not a bug, depending on how you look at it).
					// So for now just check for the name, so enemies will
					// just see "PlayerRoot", not any GameObject with a "Player" tag.

					// Have line of sight
					if (hitInfo.transform.name == stateMachine.ShootTarget.Target.name)
					{
						// Set chase state chase to target
						stateMachine.ChangeState(stateMachine.huntState);
					}
					else
					{
						// Something else was hit first, so try again after the usual interval.
						LookForTargetTimer = LookForTargetInterval;
					}
				}
			}
			else
			{
				// Target is not in attack sight. Check again a bit later.
				LookForTargetTimer = LookForTargetInterval;
			}
		}
	}
}
