using UnityEngine;

/// <summary>
/// Hudboost.
/// Updates the boost gauge in the HUD relative to the player's boost
/// </summary>
public class HUDBoost : MonoBehaviour 
{
	/// <summary>
	/// The name of the player's root object which the PlayerResources.cs component
	/// </summary>
	public string PlayerResourceObject = "PlayerRoot";

	/// <summary>
	/// The player resources.
	/// </summary>
	private PlayerResources m_PlayerResources;
	
	/// <summary>
	/// The fill amnt.
	/// </summary>
	private float fillAmnt = 0;
	
	/// <summary>
	/// The m_ sprite.
	/// </summary>
	private UISprite m_Sprite;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// This object must carry a UISprite, and the object named PlayerResourceObject must exist
		// with PlayerResources, or these lookups throw.
		m_Sprite = GetComponent<UISprite>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		m_PlayerResources = GameObject.Find(PlayerResourceObject).GetComponent<PlayerResources>();
		
		fillAmnt = m_PlayerResources.GetBoostPercentage();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// Polled every frame. fillAmount is 0 to 1, so the percentage is assumed to be a fraction.
		fillAmnt = m_PlayerResources.GetBoostPercentage();
		
		m_Sprite.fillAmount = fillAmnt;
	}
}
