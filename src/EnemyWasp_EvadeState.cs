using System;
using UnityEngine; 

/// <summary>
/// A simple example state for the StateMachine component.
/// </summary>
[Serializable]
public class EnemyWasp_EvadeState : State
{
    // A reference to your FSM/StateMachine
    EnemyWasp_StateMachine stateMachine;

	/// <summary>
	/// Maximum steering speed while evading.
	/// </summary>
	public float EvadeSpeed = 37.0f;
	/// <summary>
	/// Minimum seconds to stay in this state before a return to patrol is possible.
	/// </summary>
	public float MinEvadeDuration = 5.0f;
	/// <summary>
	/// The target must be farther than this before patrol resumes.
	/// </summary>
	public float SafeDistance = 300.0f;
	
	float m_EvadeTimer;

    /// <summary>
    /// Turns on evade, wander and flee together. OnExit pauses the same three, so any change must
    /// be made in both places.
    /// </summary>
    public override void OnEnter()
    {
		// Change settings
		stateMachine.Steering.EvadeResume();
		stateMachine.Steering.WanderResume();
		stateMachine.Steering.FleeResume();

		// Change some settings
		stateMachine.Steering.MaxSpeed = EvadeSpeed;
		
		// Turn off firing
		stateMachine.ShootTarget.IsActive = false;
		
		// Restarted on every entry, so each evade lasts at least MinEvadeDuration.
		m_EvadeTimer = MinEvadeDuration;
		
        // Put any code in here you want to run ONCE, when the state is first entered
    }

    /// <summary>
    /// Leaves for patrol only when the minimum time has passed and the target is both present and
    /// farther than SafeDistance.
    /// </summary>
    public override void Execute()
    {
		// Evade until timeout or player is 'really far away'
		if (m_EvadeTimer > 0)
		{
			// Stops counting at zero or below, so the timer never runs far negative.
			m_EvadeTimer -= Time.deltaTime;
		}
		
		GameObject target = stateMachine.ShootTarget.Target;
		
		if (m_EvadeTimer <= 0.0f
			&& target != null
			&& Vector3.Distance(target.transform.position, stateMachine.transform.position) > SafeDistance)
		{
			stateMachine.ChangeState(stateMachine.patrolState);
		}
		
    }

    /// <summary>
    /// Undoes OnEnter, including re-enabling firing.
    /// </summary>
    public override void OnExit()
    {
		// Change settings
		stateMachine.Steering.EvadePause();
		stateMachine.Steering.WanderPause();
		stateMachine.Steering.FleePause();

		// Turn on firing
		stateMachine.ShootTarget.IsActive = true;
		
        // Put any code in here you want to run when the state is exited
    }

    /// <summary>
    /// The reference to your state machine. Do this so states can SetState, etc.
    /// </summary>
    public EnemyWasp_StateMachine EnemyWaspStateMachine
    {
        set { stateMachine = value; }
    }
	
}
