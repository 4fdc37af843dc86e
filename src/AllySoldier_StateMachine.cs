/*
 * State machine for an ally soldier with a hunt state and a patrol state. Start gives each state
 * its back-reference, caches the SteeringBehaviors and child ShootAtTarget components the states
 * drive, and starts in patrol. CurrentTarget is shared by both states: patrol sets it and hunt
 * seeks it.
 */
using UnityEngine;

public class AllySoldier_StateMachine : StateMachine 
{
    // states
    public AllySoldier_HuntState huntState;
	public AllySoldier_PatrolState patrolState;
    
    /// <summary>
    /// View cone half-angle and range, which both states pass to UnityTool.CheckForNewTarget.
    /// </summary>
    public float ViewHalfArc = 45.0f;
    public float ViewDistance = 150.0f;
    
    
    // steering behaviors
    private SteeringBehaviors m_SteeringBehaviors;
	private ShootAtTarget m_ShootTarget;
    private GameObject m_CurrentTarget;
	
	// Use this for initialization
	void Start (){
		// state machine set up
        huntState.AllySoldierStateMachine = this;
        // States need this back-reference before StartFSM, because their OnEnter uses Steering and
        // ShootTarget.
        patrolState.AllySoldierStateMachine = this;
		
		// steering behaviors set up
		m_SteeringBehaviors = gameObject.GetComponent<SteeringBehaviors>();
		m_ShootTarget = gameObject.GetComponentInChildren<ShootAtTarget>();
        m_SteeringBehaviors.followPathSettings.InitializeFollowPathSettings();
        
        // damage received
        this.GetEventer().Connect<DamageEventArg>("DamageEvent", OnDamage);
        
        // Called after the component lookups and path setup, since entering patrol resumes path
        // following.
        StartFSM(patrolState);
	}
    
    // received damage
	void OnDamage(DamageEventArg eventArg)
	{
		if (IsActive)
		{
			if (eventArg.damageSourceTag == "EnemyProjectile")
            {
            }       
		}
	}
    
    public SteeringBehaviors Steering
    {
        get { return m_SteeringBehaviors; }
    }
    
    public ShootAtTarget ShootTarget
    {
        get { return m_ShootTarget; }
    }
    
    public GameObject CurrentTarget
    {
        get { return m_CurrentTarget; }
        set { m_CurrentTarget = value; }
    }
}
