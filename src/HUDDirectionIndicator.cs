using UnityEngine;

/// <summary>
/// This component highlights a point over a target and draws it onto the hud,
/// showing with direction the target is located with the passed field of view
/// </summary>
[RequireComponent(typeof(HUDIndicator))]
public class HUDDirectionIndicator : MonoBehaviour 
{
	/// <summary>
	/// The 3D world object to which this component is attached and will indicate its position
	/// </summary>
	public Transform IndicatorPosition;

	/// <summary>
	/// The position to draw this component if no transform is passed
	/// </summary>
	public Vector3 Position;

	/// <summary>
	/// The hud indicator component which handles the drawing when in/out of view
	/// </summary>
	public HUDIndicator HudIndicator;

	/// <summary>
	/// The camera.
	/// </summary>
	private GameObject m_Camera;


	/// <summary>
	/// Awake fetches the component so other scripts can use HudIndicator before Start.
	/// </summary>
	void Awake ()
	{
		HudIndicator = GetComponent<HUDIndicator>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		HudIndicator.SetSprite("arrow");
		
		m_Camera = ShipInput.Instance.m_Camera.gameObject;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// Target position in camera space; x and y give the screen direction.
		Vector3 vPos = m_Camera.transform.InverseTransformPoint(PositionToPoint);
		// Dropping z makes a target straight behind still point to its side. A target exactly on
		// the view axis gives a zero vector.
		Vector3 vDir = ((Vector2)vPos).normalized;
		
		//calculte the direction vector
		HudIndicator.SetIndicatorScreenPosition(UnityTool.SnapToScreen(vDir * 500.0f,64.0f));
		
		HudIndicator.SetSpriteRotationOffset(vDir);
		
		// The arrow appears once the angle exceeds the vertical FOV minus 10. With a FOV of 60
		// that is past 50 degrees, even though the visible half-angle is only 30.
		float angle = Vector3.Angle(Vector3.forward,vPos);
		bool drawSprite = angle > m_Camera.camera.fieldOfView - 10.0f;
		
		HudIndicator.DrawSprite = drawSprite;
	}
	
	/// <summary>
	/// Return the position of either the transform value or passed in vector
	/// </summary>
	/// <value>The position to point.</value>
	public Vector3 PositionToPoint
	{
		// A transform target takes priority over Position, in both get and set.
		get
		{
			if(IndicatorPosition != null)
			{
				return IndicatorPosition.position;
			}
			
			return Position;
		}
		set
		{
			if(IndicatorPosition != null)
			{
				IndicatorPosition.position = value;
			}
			else
			{
				Position = value;
			}
		}
	}

	/// <summary>
	/// Create the Black and Decker hud icon for your exact needs.
	/// </summary>
	public static HUDDirectionIndicator Create()
	{
		//create and register an icon
		GameObject hudIcon = Instantiate(Resources.Load("HUDDirectionIndicator")) as GameObject;
		
		// The prefab must be in Resources and hold HUDDirectionIndicator, or this returns null.
		HUDManager.Instance.ParentToHud(hudIcon);
		
		//reset transform
		hudIcon.transform.localPosition = Vector3.zero;
		// Reset after parenting so HUD scaling does not carry over.
		hudIcon.transform.localScale = Vector3.one;
		
		return hudIcon.GetComponent<HUDDirectionIndicator>();
	}
}
