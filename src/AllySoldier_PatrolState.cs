/*
 * Patrol state for an ally soldier. It follows its path with shooting off, waits MinPatrolTime,
 * then scans for an "Enemy" target every CheckForNewTargetInterval and switches to hunt when it
 * finds one.
 */
using UnityEngine;

[System.Serializable]
public class AllySoldier_PatrolState : State
{
    // state machine
	AllySoldier_StateMachine stateMachine;
	
    // min patrol time
    private float minPatrolTimer;
    private float checkForTargetTimer;   
    public float PatrolSpeed = 35.0f;
    public float MinPatrolTime = 5.0f;
    public float CheckForNewTargetInterval = 0.1f;
    
    public override void OnEnter()
	{
        // Scanning starts only after this countdown reaches zero, so the defaults give 5 s of
        // plain patrol on each entry.
        minPatrolTimer = MinPatrolTime;
        stateMachine.Steering.MaxSpeed = PatrolSpeed;
        stateMachine.Steering.FollowPathResume();
        stateMachine.ShootTarget.IsActive = false;
    }

	public override void Execute()
	{
        if (minPatrolTimer <= 0)
        {
            checkForTargetTimer -= Time.deltaTime;

            if (checkForTargetTimer <= 0)
            {
                GameObject target = UnityTool.CheckForNewTarget("Enemy", this.stateMachine.transform, stateMachine.ViewDistance, stateMachine.ViewHalfArc);
                if (target != null)
                {
                    // The target is stored before ChangeState because hunt's OnEnter seeks
                    // CurrentTarget.
                    stateMachine.ShootTarget.Target = target;
                    stateMachine.CurrentTarget = target;
					stateMachine.ChangeState(stateMachine.huntState);
                }
                else
                {
                    checkForTargetTimer = CheckForNewTargetInterval;
                }
            }
        }
        else
        {
            minPatrolTimer -= Time.deltaTime;
        }
   }
	
	public override void OnExit()
	{
		// Pairs with the FollowPathResume call in OnEnter.
		stateMachine.Steering.FollowPathPause();
	}
	
    #region properties
	public AllySoldier_StateMachine AllySoldierStateMachine 
	{ 
		set { stateMachine = value; }
	}
	#endregion
	
}
