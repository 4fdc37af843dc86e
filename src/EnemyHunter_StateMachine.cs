/*
 * State machine for an enemy hunter with fly-straight, hunt, dive, patrol and evade states. Start
 * gives each state its back-reference, caches SteeringBehaviors and the child ShootAtTarget,
 * initializes the seek, follow-path, evade and flee settings, subscribes to DamageEvent and starts
 * in patrol. A hit from a PlayerProjectile forces evade.
 */
using UnityEngine;

public class EnemyHunter_StateMachine : StateMachine 
{
    // states
    public EnemyHunter_FlyStraightState flyStraightState;
    public EnemyHunter_HuntState huntState;
	public EnemyHunter_DiveState diveState;
	public EnemyHunter_PatrolState patrolState;
	public EnemyHunter_EvadeState evadeState;
	
	// steering behaviors
	private SteeringBehaviors m_SteeringBehaviors;
	private ShootAtTarget m_ShootTarget;
	
	// Use this for initialization
	void Start (){
		// state machine set up
        flyStraightState.EnemyHunterStateMachine = this;
        huntState.EnemyHunterStateMachine = this;
		diveState.EnemyHunterStateMachine = this;
		patrolState.EnemyHunterStateMachine = this;
		// Every state needs this back-reference before StartFSM enters patrol, because OnEnter and
		// Execute use Steering and ShootTarget.
		evadeState.EnemyHunterStateMachine = this;
		
		// steering behaviors set up
		m_SteeringBehaviors = gameObject.GetComponent<SteeringBehaviors>();
		m_ShootTarget = gameObject.GetComponentInChildren<ShootAtTarget>();
		// Settings are initialized before StartFSM, which enters patrol and resumes its steering.
		m_SteeringBehaviors.seekSettings.InitializeSeekSettings();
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
            // The check stops repeated hits from changing to evade again while the hunter is
            // already evading.
            if (CurrentState != evadeState)
			{
				ChangeState(evadeState);
			}      
		}
	}
}
