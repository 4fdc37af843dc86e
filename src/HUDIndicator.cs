#region Imports 
using UnityEngine;
#endregion

/// <summary>
/// HUDIndicator
/// 
/// This is the main framework moniker for drawing items onto the screen. This component class 
/// will draw a given text object along with a sprite object. The component can also draw a sprite over a given
/// 3D world target so the PLayer has orientation in relation to their enemies and quests.
/// </summary>
public class HUDIndicator : MonoBehaviour
{
	/// <summary>
	/// The initial sprite offset.
	/// </summary>
	public Vector3 InitialSpriteOffset = Vector3.zero;
	/// <summary>
	/// The initial text offset.
	/// </summary>
	public Vector3 InitialTextOffset = Vector3.zero;

	/// <summary>
	/// The text component associated with the hud indicator
	/// </summary>
	private UILabel m_Text;
	
	/// <summary>
	/// The sprite component associated with the hud indicator
	/// </summary>
	private UISprite m_Sprite;

	/// <summary>
	/// The 3D indicator location.  If active, the hud indicator will lock the player's forward vector with
	/// a passed point replicating a direction indicator.
	/// </summary>
	private DrawOnHud m_IndicatorLocation;
	
	/// <summary>
	/// Whether or not this hud indicator is locked to 3D world position.  For example, a waypoint or enemy
	/// should always have this set to true.
	/// </summary>
	private bool m_LockTo3DPosition = false;
	
	/// <summary>
	/// Whether or not to draw the sprite contained within this indicator
	/// </summary>
	public bool DrawSprite = true;
	
	/// <summary>
	/// Whether or not to draw the text contained within this indicator.
	/// </summary>
	public bool DrawText = true;
	
	/// <summary>
	/// Gets or sets the sprite offset.
	/// </summary>
	/// <value>The sprite offset.</value>
	public Vector3 SpriteOffset
	{
		// Both offsets require m_Sprite or m_Text to be cached in Awake.
		get
		{ 
			return m_Sprite.transform.localPosition;
		}
		
		set
		{ 
			m_Sprite.transform.localPosition = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the text offset.
	/// </summary>
	/// <value>The text offset.</value>
	public Vector3 TextOffset
	{
		get
		{ 
			return m_Text.transform.localPosition;
		}

		set
		{ 
			m_Text.transform.localPosition = value;
		}
	}

	// Use this for initialization
	void Awake ()
	{
		// The indicator needs a child UILabel and a child UISprite; every setter assumes both.
		m_Text = GetComponentInChildren<UILabel>();
		m_Sprite = GetComponentInChildren<UISprite>();
		m_IndicatorLocation = GetComponent<DrawOnHud>();

		
		
		// Offsets are applied once in Awake; later changes to the Initial fields have no effect.
		TextOffset = InitialTextOffset;
		SpriteOffset = InitialSpriteOffset;
		
		if(!DrawText)
		{
			m_Text.enabled = false;
		}
		
		if(!DrawSprite)
		{
			m_Sprite.enabled = false;
		}
	}
	
	void Start () 
	{
	}

	/// <summary>
	/// Sets the text to draw.
	/// </summary>
	/// <param name="Text">Text.</param>
	public void SetText(string Text)
	{
		m_Text.text = Text;
	}
	
	/// <summary>
	/// Sets the sprite.
	/// </summary>
	/// <param name="SpriteName">Sprite name.</param>
	public void SetSprite(string SpriteName)
	{
		m_Sprite.spriteName = SpriteName;
	}
	
	/// <summary>
	/// Sets the sprite atlas.
	/// </summary>
	/// <param name="Atlas">Atlas.</param>
	public void SetSpriteAtlas(UIAtlas Atlas)
	{
		m_Sprite.atlas = Atlas;
	}
	
	/// <summary>
	/// Sets the indicator position.
	/// </summary>
	/// <param name="Position">Position.</param>
	public void SetIndicatorPosition(Vector3 Position)
	{
		// Locking hands positioning to DrawOnHud, which is added on first use.
		m_LockTo3DPosition = true;
		
		if(m_IndicatorLocation != null)
		{
			m_IndicatorLocation.enabled = true;
			m_IndicatorLocation.Position = Position;
		}
		else
		{
			// The added DrawOnHud reparents this object to the HUD in its Start.
			m_IndicatorLocation = UnityTool.MakeComponentReferance<DrawOnHud>(gameObject);
			m_IndicatorLocation.Position = Position;
		}
	}
	
	/// <summary>
	/// Sets the indicator position.
	/// </summary>
	/// <param name="transform">Transform.</param>
	public void SetIndicatorPosition(Transform transform)
	{
		// Same as the Vector3 overload, but tracks a moving transform.
		m_LockTo3DPosition = true;
		
		if(m_IndicatorLocation!= null)
		{
			m_IndicatorLocation.enabled = true;
			m_IndicatorLocation.IndicatorPosition = transform;
		}
		else
		{
			m_IndicatorLocation = UnityTool.MakeComponentReferance<DrawOnHud>(gameObject);
			m_IndicatorLocation.IndicatorPosition = transform;
		}
	}
	
	/// <summary>
	/// Sets the indicator screen position.
	/// </summary>
	/// <param name="Position">Position.</param>
	public void SetIndicatorScreenPosition(Vector3 Position)
	{
		// Turning off DrawOnHud stops it from overwriting the position below.
		m_LockTo3DPosition = false;
		if(m_IndicatorLocation !=  null)
		{
			m_IndicatorLocation.enabled = false;
		}
		this.transform.localPosition = Position;
	}
	
	public void SetSpriteRotationOffset(Vector3 LookDirection)
	{
		// Looks along -z with the given vector as up, so the sprite's top points that way.
		Quaternion rot = Quaternion.LookRotation(Vector3.back,LookDirection);
		
		m_Sprite.transform.localRotation = rot;
	}

	/// <summary>
	/// Clears the 3d lock on the HUD indicator.
	/// </summary>
	public void Clear3DLock()
	{
		// Turns both parts on; callers set DrawText or DrawSprite afterwards to hide one, and
		// Update applies it.
		if(m_IndicatorLocation != null)
		{
			m_IndicatorLocation.enabled = false;
		}
		m_LockTo3DPosition = false;
		m_Sprite.enabled = true;
		m_Text.enabled = true;
	}
	
	/// <summary>
	/// Sets the color of the hud indicator.
	/// </summary>
	/// <param name="color">Color.</param>
	public void SetColor(Color color)
	{
		m_Sprite.color = color;
		m_Text.color = color;
	}

	/// <summary>
	/// Sets the color of the hud indicator text.
	/// </summary>
	/// <param name="color">Color.</param>
	public void SetTextColor(Color color)
	{
		m_Text.color = color;
	}

	/// <summary>
	/// Sets the color of the hud indicator sprite.
	/// </summary>
	/// <param name="color">Color.</param>
	public void SetSpriteColor(Color color)
	{
		m_Sprite.color = color;
	}

	/// <summary>
	/// Sets the size.
	/// </summary>
	/// <param name="Size">Size.</param>
	public void SetSize(Vector3 Size)
	{
		// Fractions are truncated by the int cast.
		m_Sprite.width = (int)Size.x;
		m_Sprite.height = (int)Size.y;
	}

	
	/// <summary>
	/// Create the Black and Decker hud icon for your exact needs.
	/// </summary>
	public static HUDIndicator Create ()
	{
		//create and register an icon
		GameObject hudIcon = Instantiate(Resources.Load("HUDIndicator")) as GameObject;
		
		// The prefab named HUDIndicator must be in Resources.
		HUDManager.Instance.ParentToHud(hudIcon);
		
		//reset transform
		hudIcon.transform.localPosition = Vector3.zero;
		hudIcon.transform.localScale = Vector3.one;

		// Returns null if the prefab lacks this component.
		return hudIcon.GetComponent<HUDIndicator>();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// When locked, visibility follows DrawOnHud's in-view flag.
		if(m_LockTo3DPosition)
		{
			// m_IndicatorLocation is always set while the lock is on.
			if(m_IndicatorLocation.InView())
			{
				m_Sprite.enabled = true;
				m_Text.enabled = true;
			}
			else
			{
				m_Text.enabled = false;
				m_Sprite.enabled = false;
			}
		}
		else
		{
			
			if(DrawSprite)
			{
				m_Sprite.enabled = true;
			}
			if(DrawText)
			{
				m_Text.enabled = true;
			}
		}
		
		// Runs last, so the DrawSprite and DrawText flags always override the branches above.
		if(!DrawSprite)
		{
			m_Sprite.enabled = false;
		}
		if(!DrawText)
		{
			m_Text.enabled = false;
		}
	}
}
