/*
 * Hunt state for an ally soldier. It seeks and shoots the state machine's CurrentTarget, rescans
 * for "Enemy" targets once HuntDurationMin has passed, and returns to patrol when the target is
 * null or HuntDurationMax is reached. AllySoldierStateMachine must be assigned before OnEnter.
 */
using UnityEngine;

[System.Serializable]
public class AllySoldier_HuntState : State
{
	// state machine
	AllySoldier_StateMachine stateMachine;
	
    // hunt target timer
    private float huntTimer;
    /// <summary>
    /// Not reset in OnEnter, so it keeps whatever value the last hunt left.
    /// </summary>
    private float checkForTargetTimer;
    public float HuntSpeed = 35.0f;
    public float HuntDurationMax = 10.0f;
    public float HuntDurationMin = 5.0f;
    public float CheckForNewTargetInterval = 0.5f;

    public override void OnEnter()
	{
        stateMachine.Steering.SeekActivate(stateMachine.CurrentTarget, 1.0f);
        huntTimer = 0.0f;
        stateMachine.Steering.MaxSpeed = HuntSpeed;
		stateMachine.ShootTarget.IsActive = true;
    }

	public override void Execute()
	{
        // if target is null go back to patrol
        if (stateMachine.CurrentTarget == null)
        {
            stateMachine.ChangeState(stateMachine.patrolState);
            return;
        }

        // timers
        huntTimer += Time.deltaTime;
        if (huntTimer >= HuntDurationMin)
        {
            checkForTargetTimer -= Time.deltaTime;
            if (checkForTargetTimer <= 0)
            {
                GameObject target = UnityTool.CheckForNewTarget("Enemy", this.stateMachine.transform, stateMachine.ViewDistance, stateMachine.ViewHalfArc);
                // Finding a new target retargets both shooting and seeking without resetting the
                // timer, so the scan repeats next frame. Only a miss, or the same target, waits
                // for the interval.
                if (target != null && target != stateMachine.CurrentTarget)
                {
                    stateMachine.ShootTarget.Target = target;
                    stateMachine.CurrentTarget = target;
                    stateMachine.Steering.SeekActivate(target, 1.0f);
                }
                else
                {
                    checkForTargetTimer = CheckForNewTargetInterval;
                }
            }
            // With the defaults, rescans happen from 5 s to 10 s of hunting, and at 10 s the state
            // returns to patrol.
            if (huntTimer >= HuntDurationMax)
            {
                stateMachine.ChangeState(stateMachine.patrolState);
            }
        }
    }
	
	public override void OnExit()
	{
		// Shooting is not switched off here; patrol's OnEnter does that.
		stateMachine.Steering.SeekPause();
	}
	
	
    #region properties
	public AllySoldier_StateMachine AllySoldierStateMachine 
	{ 
		set { stateMachine = value; }
	}
	#endregion
	
}
