using UnityEngine;


/// <summary>
/// Drawing the health bar onto the player's HUD and keeps it updated
/// </summary>
public class HudHealth : MonoBehaviour 
{
	/// <summary>
	/// The name of the health object.
	/// </summary>
	public string HealthObject = "PlayerRoot";
	/// <summary>
	/// The health of the player
	/// </summary>
	private Health playerHealth;
	
	/// <summary>
	/// The fill amnt.
	/// </summary>
	public float fillAmnt = 0;
	
	/// <summary>
	/// The health bar.
	/// </summary>
	private UISprite healthBar;
	/// <summary>
	/// Captured at Start; the damage flash returns to this colour.
	/// </summary>
	private Color m_OriginalColor;
	
	// Use this for initialization
	void Start ()
	{	
		playerHealth = GameObject.Find(HealthObject).GetComponent<Health>();
		
		// If GetCurrentHealth and GetMaxHealth return integers, this division truncates to 0 or 1.
		// The handlers below cast to float.
		fillAmnt = (playerHealth.GetCurrentHealth() / playerHealth.GetMaxHealth());
    	healthBar = GetComponent<UISprite>();
		// Each event retweens fillAmnt, and Update copies it to the bar every frame.
		playerHealth.GetEventer().Connect<DamageEventArg>("DamageEvent",OnPlayerDamaged);
		playerHealth.GetEventer().Connect<HealEventArg>("HealEvent",OnPlayerHealed);

		m_OriginalColor = healthBar.color;
	}
	
	// Update is called once per frame
	void Update () 
	{
		healthBar.fillAmount = fillAmnt;
	}
	
	/// <summary>
	/// Starts a 0.5 s ease to the new fraction and a red flash.
	/// </summary>
	void OnPlayerDamaged(DamageEventArg eventArg)
	{
		//fade to the new value
		this.GetActions().AddActionFloat(this,"fillAmnt", (float)playerHealth.GetCurrentHealth() / (float)playerHealth.GetMaxHealth(),0.5f,ActionList.EaseFunctions.QuadIn);
		
		// Adds an Actions component if one is missing.
		var actions = UnityTool.MakeComponentReferance<Actions>(gameObject);
		
		ActionList.IActionGroup flash = actions.AddActionSequence();
		
		// Five red-and-back cycles of 0.8 s each make a 4 s flash. A new hit adds another sequence
		// alongside any still running.
		for(uint i=0; i<5; i++)
		{
			flash.AddActionColor(healthBar,"color",Color.red,0.4f,ActionList.EaseFunctions.Linear);
			flash.AddActionColor(healthBar,"color",m_OriginalColor,0.4f,ActionList.EaseFunctions.Linear);
		}

	}
	
	/// <summary>
	/// Only the fill is eased on heal; there is no flash.
	/// </summary>
	void OnPlayerHealed(HealEventArg eventArg)
	{
		//fade to the new value
		this.GetActions().AddActionFloat(this,"fillAmnt", (float)playerHealth.GetCurrentHealth() / (float)playerHealth.GetMaxHealth(),0.5f,ActionList.EaseFunctions.QuadIn);
	}
}
