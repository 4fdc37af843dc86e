/*
 * State machine for an enemy wasp with hunt, patrol and evade states. Start links each state back
 * to it, caches SteeringBehaviors and the child ShootAtTarget, initializes the pursuit,
 * follow-path, evade and flee settings, listens for DamageEvent and starts in patrol.
 */
using UnityEngine;

public class EnemyWasp_StateMachine : StateMachine 
{
    // states
	public EnemyWasp_HuntState huntState;
    public EnemyWasp_PatrolState patrolState;
	public EnemyWasp_EvadeState evadeState;
	
	// steering behaviors
	private SteeringBehaviors m_SteeringBehaviors;
	private ShootAtTarget m_ShootTarget;
	
	// Use this for initialization
	public void Start (){
		// state machine set up
		huntState.EnemyWaspStateMachine = this;
        patrolState.EnemyWaspStateMachine = this;
		evadeState.EnemyWaspStateMachine = this;
		
		// steering behaviors set up
		m_SteeringBehaviors = gameObject.GetComponent<SteeringBehaviors>();
		m_ShootTarget = gameObject.GetComponentInChildren<ShootAtTarget>();
        // Initialized before StartFSM enters patrol and resumes steering.
        m_SteeringBehaviors.pursuitSettings.InitializePursuitSettings();
        m_SteeringBehaviors.followPathSettings.InitializeFollowPathSettings();
        m_SteeringBehaviors.evadeSettings.InitializeEvadeSettings();
        m_SteeringBehaviors.fleeSettings.InitializeFleeSettings();

        // damage received
        this.GetEventer().Connect<DamageEventArg>("DamageEvent", OnDamage);

        StartFSM(patrolState);
	}
	
	public SteeringBehaviors Steering
	{
		get { return m_SteeringBehaviors; }
	}
	
	public ShootAtTarget ShootTarget
	{
		get { return m_ShootTarget; }
	}

    // received damage
	void OnDamage(DamageEventArg eventArg)
	{
        if (eventArg.damageSourceTag == "PlayerProjectile")
        {
			// Only hunt and patrol react to a PlayerProjectile hit. In evade or any other state,
			// damage changes nothing.
			if (CurrentState == huntState || CurrentState == patrolState)
			{
				ChangeState(evadeState);
			}
		}
	}
}
