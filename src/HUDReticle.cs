using UnityEngine;

/// <summary>
/// Position the player's viewable reticle based upon their input targeting (not the actual weapon direction)
/// </summary>
public class HUDReticle : MonoBehaviour 
{
	private UISprite m_Sprite;
	private Color m_Color = Color.white;
	/// <summary>
	/// Set to orange by default.
	/// </summary>
	public Color m_AutoAimColor = Color.Lerp(Color.red,Color.yellow,0.5f);

	// Use this for initialization
	void Awake () 
	{
		m_Sprite = GetComponent<UISprite>();
		
		if(m_Sprite != null)
		{
			// Saves the authored colour so it can be restored when auto-aim ends.
			m_Color = m_Sprite.color;
		}
	}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		if(ShipInput.Instance != null)
		{
			// Uses the input crosshair position, not the actual weapon direction.
			gameObject.transform.localPosition = ShipInput.Instance.CrossHairLocation;

			//if the sprite sheet is live, update the color of the reticle if the player is auto aiming
			if(m_Sprite != null)
			{
				if(ShipInput.Instance.IsAutoAiming)
				{
					m_Sprite.color = m_AutoAimColor;
				}
				else
				{
					m_Sprite.color = m_Color;
				}
			}
		}
	}

	void OnDestroy()
	{

	}

}
