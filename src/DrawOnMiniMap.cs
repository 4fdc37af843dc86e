using UnityEngine;

/// <summary>
/// Mirrors this object's world position and heading as an icon on the minimap.
/// </summary>
public class DrawOnMiniMap : MonoBehaviour 
{
	/// <summary>
	/// Wheter or not to use the rotation of the owner to draw sprite.
	/// </summary>
	public bool UseTransformRotation = false;

	/// <summary>
	/// The sprite name for the mini map icon
	/// </summary>
	public string SpriteName = "CircleWavy";

	/// <summary>
	/// Pixel width and height; SetSize casts to int, so fractions are dropped.
	/// </summary>
	public Vector2 Size = new Vector2(10,10);
	/// <summary>
	/// The sprite color when drawing the mini map objective.
	/// </summary>
	public Color Color = Color.white;

	/// <summary>
	/// The mini map scale - mini map objects also need to be lerped to an appropriate position,
	/// usually a normalized map.
	/// </summary>
	public float MapScale = 0.0009f;

	/// <summary>
	/// The mini map object.
	/// </summary>
	private GameObject m_MiniMapObject;

	/// <summary>
	/// The m_ hud indicator.
	/// </summary>
	private HUDIndicator m_HudIndicator;

	void Start ()
	{
		// Without the anchor the icon is parented when Update finds it.
		m_MiniMapObject = GameObject.Find("MiniMapAnchor");
		
		if(m_MiniMapObject == null)
		{
			Debug.LogError("Could not find MiniMapAnchor to draw mini map hud icons.");
		}

		m_HudIndicator = HUDIndicator.Create();
		m_HudIndicator.SetSprite(SpriteName);
		m_HudIndicator.SetColor(Color);
		m_HudIndicator.Clear3DLock();
		// Clear3DLock turns the text on, so DrawText is set afterwards to keep it hidden.
		m_HudIndicator.DrawText = false;
		m_HudIndicator.SetSize(Size);
		if(m_MiniMapObject != null)
		{
			m_HudIndicator.transform.parent = m_MiniMapObject.transform;
			m_HudIndicator.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		if(m_HudIndicator != null && m_MiniMapObject != null)
		{
			// World x and z become map x and y; height is ignored.
			Vector3 projectedObjectivePosition = 
				new Vector3(gameObject.transform.position.x, gameObject.transform.position.z, 0);
			
			//worldToMinimap
			projectedObjectivePosition *= MapScale * 175.0f;
			
			// With the defaults the factor is 0.0009 × 175 = 0.1575, so world x 1000 lands 157.5
			// units from the anchor.
			m_HudIndicator.SetIndicatorScreenPosition(projectedObjectivePosition);

			//if we are supposed to use the game objects rotation
			if(UseTransformRotation)
			{
				// Flattened to the ground plane so pitch does not tilt the icon.
				Vector3 projForward = Vector3.ProjectOnPlane(transform.forward,Vector3.up);
				projForward.Normalize();
				// Forward z becomes the sprite's up axis in map space.
				projForward.y = projForward.z;
				projForward.z = 0;
				//rotate the sprite to the player
				m_HudIndicator.transform.localRotation = Quaternion.LookRotation(Vector3.back,projForward);
			}


		}
		else
		{
			// Retried every frame until the anchor appears.
			m_MiniMapObject = GameObject.Find("MiniMapAnchor");
			
			if(m_MiniMapObject != null)
			{
				Debug.Log("Reassigned mini map object.");
				m_HudIndicator.transform.parent = m_MiniMapObject.transform;
				m_HudIndicator.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		// The icon is parented under the minimap, so it is destroyed explicitly.
		if(m_HudIndicator != null)
		{
			Destroy(m_HudIndicator.gameObject);
		}
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable()
	{
		if(m_HudIndicator !=null)
		{
			// The icon's visibility follows this component's enabled state.
			m_HudIndicator.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable()
	{
		if(m_HudIndicator != null)
		{
			m_HudIndicator.gameObject.SetActive(false);
		}
	}
}
