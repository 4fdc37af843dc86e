using UnityEngine;

/// <summary>
/// Pursues for HuntDuration, dodging for DodgePlayerDuration when within DodgePlayerDistance.
/// </summary>
[System.Serializable]
public class EnemyWasp_HuntState : State 
{
	// state machine
	EnemyWasp_StateMachine stateMachine;
	
	// people favorites
	public float HuntSpeed = 35.0f;
    public float HuntDuration = 10.0f;
    public float DodgePlayerDuration = 1.0f;
    public float DodgePlayerDistance = 5.0f;
    public float DodgeWeight = 1.0f;
    
	/// <summary>
	/// The hunt timer runs only while not dodging, so dodges make the hunt last longer.
	/// </summary>
	private float m_huntTimer;
    /// <summary>
    /// A dodge that was cut short ends with the hunt, in OnExit.
    /// </summary>
    private float m_dodgeTimer;
	
	// evade weight is prone to change so we save it
	private float m_defaultEvadeWeight;
	
    public override void OnEnter()
	{
		// we dont want to start off following
		stateMachine.Steering.PursuitResume();
		
		// speed
		stateMachine.Steering.MaxSpeed = HuntSpeed;
		
		// we need to save the default evade weight for later
		m_huntTimer = HuntDuration;
		// The evade weight is shared steering data; it is saved here and restored in OnExit so the
		// evade state keeps its own value.
		m_defaultEvadeWeight = stateMachine.Steering.evadeSettings.Weight;
        stateMachine.Steering.evadeSettings.Weight = DodgeWeight;
    }

	public override void Execute()
	{	
		// if we no longer have a target go back into patrol
		if (stateMachine.ShootTarget.Target != null)
		{
            // if the player is too close, dodge first: prevents enemies from being too aggressive
            if (m_dodgeTimer <= 0)
            {
                // A dodge swaps pursuit for evade; the two are swapped back when the timer runs
                // out.
                if (Vector3.Distance(stateMachine.transform.position, stateMachine.ShootTarget.Target.transform.position) < DodgePlayerDistance)
                {
                    m_dodgeTimer = DodgePlayerDuration;
                    stateMachine.Steering.EvadeResume();
                    stateMachine.Steering.PursuitPause();
                }
                else
                {
                    // tick the timer
                    m_huntTimer -= Time.deltaTime;
                    // Strictly below zero, unlike the other timers, which end at zero.
                    if (m_huntTimer < 0)
                    {
                        stateMachine.ChangeState(stateMachine.patrolState);
                    }
                }
            }
            else
            {
                m_dodgeTimer -= Time.deltaTime;
                if (m_dodgeTimer <= 0)
                {
                    stateMachine.Steering.EvadePause();
                    stateMachine.Steering.PursuitResume();
                }
            }
       }
		else
		{
			stateMachine.ChangeState(stateMachine.patrolState);
		}
    }
	
	public override void OnExit()
	{
		// An exit during a dodge ends the dodge too.
		stateMachine.Steering.PursuitPause();
		stateMachine.Steering.EvadePause();
		m_dodgeTimer = 0.0f;
		
		// revert evade weight
		stateMachine.Steering.evadeSettings.Weight = m_defaultEvadeWeight;
	}
	

    #region properties
	public EnemyWasp_StateMachine EnemyWaspStateMachine 
	{ 
		set { stateMachine = value; }
	}
	#endregion
	
}
