/*
 * Evade state for an enemy hunter. It turns on evade, wander and flee steering with shooting off.
 * It returns to patrol once MinEvadeDuration has passed and the shoot target is farther than
 * SafeDistance. OnExit pauses all three behaviours and turns shooting back on.
 */
using UnityEngine;

[System.Serializable]
public class EnemyHunter_EvadeState : State
{
	// evade state timer
	private float m_EvadeTimer;
	
	// state machine
	EnemyHunter_StateMachine stateMachine;
	
	// people favorites
	public float EvadeSpeed = 37.0f;
    public float MinEvadeDuration = 5.0f;
    public float SafeDistance = 100.0f;
	
	public override void OnEnter()
	{
        // we dont want to start off following
        stateMachine.Steering.EvadeResume();
        stateMachine.Steering.WanderResume();
        stateMachine.Steering.FleeResume();
        
        // cooldown and speed
        stateMachine.Steering.MaxSpeed = EvadeSpeed;
		
		// stop shooting
		stateMachine.ShootTarget.IsActive = false;
		
		// reset timer
		m_EvadeTimer = MinEvadeDuration;
    }

	public override void Execute()
	{
        // tick the evade timer
        if (m_EvadeTimer > 0)
        {
            m_EvadeTimer -= Time.deltaTime;
        }

        GameObject target = stateMachine.ShootTarget.Target;
        // All three conditions must hold, so a null target keeps the hunter evading. For example,
        // after 5 s with the target 80 units away it keeps evading.
        if (m_EvadeTimer <= 0 && target != null && Vector3.Distance(target.transform.position, stateMachine.transform.position) > SafeDistance)
        {
            stateMachine.ChangeState(stateMachine.patrolState);
        }
    }
	
	public override void OnExit()
	{
		stateMachine.Steering.EvadePause();
        stateMachine.Steering.WanderPause();
        stateMachine.Steering.FleePause();
		
		// continue shooting
		stateMachine.ShootTarget.IsActive = true;
	}

    #region properties
	public EnemyHunter_StateMachine EnemyHunterStateMachine 
	{ 
		set { stateMachine = value; }
	}
	#endregion
	
}
