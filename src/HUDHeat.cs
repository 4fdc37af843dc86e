using UnityEngine;

/// <summary>
/// Draw the heat gauge onto the HUD based on the players current heat state
/// </summary>
public class HUDHeat : MonoBehaviour 
{
	/// <summary>
	/// The name of the player's root object which the PlayerResources.cs component
	/// </summary>
	public string PlayerResourceObject = "PlayerRoot";

	/// <summary>
	/// Cached player resources component.
	/// </summary>
	private PlayerResources m_PlayerResources;
	/// <summary>
	/// The fill amount for the filled sprite object.
	/// </summary>
	private float fillAmnt;
	
	/// <summary>
	/// Fill sprite on this object; it must exist before Update runs.
	/// </summary>
	private UISprite m_Sprite;

	void Awake ()
	{
		m_Sprite = GetComponent<UISprite>();
	}

	void Start ()
	{
		// Throws if the object named PlayerResourceObject is missing.
		m_PlayerResources = GameObject.Find(PlayerResourceObject).GetComponent<PlayerResources>();
		
		fillAmnt = m_PlayerResources.GetHeatPercentage();
	}

	void Update ()
	{
		// Read each frame; expected to be in the 0 to 1 range.
		fillAmnt = m_PlayerResources.GetHeatPercentage();
		
		m_Sprite.fillAmount = fillAmnt;
	}
}
