using UnityEngine;

/// <summary>
/// This component represents the aim-able signature of a ship.  It
/// will attach itself to the given object (This requires a sphere collider)
/// and scale it accordingly to help the aim assist player detection. 
/// If a static ship sits in front of the player, it will yield a better signature.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
public class AimAssistSignature : MonoBehaviour
{
	/// <summary>
	/// Gets the parent.
	/// </summary>
	/// <value>The parent.</value>
	public GameObject Parent
	{
		get{return m_Parent;}
	}

	/// <summary>
	/// The player GameObject which will have its aim assist updated
	/// </summary>
	public string PlayerName = "PlayerRoot";

	/// <summary>
	/// Minimum Radius of this object (applied when player is within range)
	/// </summary>
	public float SignatureMinRadius = 5.0f;

	/// <summary>
	/// Maximum Radius of this object (applied when player is outside of range)
	/// </summary>
	public float SignatureMaxRadius = 60.0f;

	/// <summary>
	/// Player must be within this distance to trigger the minimum radius interpolation
	/// </summary>
	public float MinimumScaleDistance = 10.0f;

	/// <summary>
	/// Player must be out of this distance to trigger the maximum radius interpolation.
	/// </summary>
	public float MaxiumumScaleDistance = 50.0f;

	/// <summary>
	/// The distance to register for the HUD outline for a given player.
	/// </summary>
	private float DetectionDistance = 300.0f;
	
	/// <summary>
	/// Cached in Start; RequireComponent guarantees the collider exists.
	/// </summary>
	private SphereCollider m_SphereCollider;
	private GameObject m_Targeter;
	private GameObject m_Parent;
	
	/// <summary>
	/// The hud outline.
	/// </summary>
	private GameObject m_HudOutline;
	/// <summary>
	/// The hud outline sprite.
	/// </summary>
	
	private UISprite m_HudOutlineSprite;
	/// <summary>
	/// The outline minimum scale - applied when the player is far away
	/// </summary>
	public Vector3 OutlineMinScale = new Vector3(1.3f,1.3f,1.0f);
	/// <summary>
	/// The outline scale when the player is close
	/// </summary>
	public Vector3 OutlineMaxScale = new Vector3(2.0f,2.0f,1.0f);
	// Use this for initialization
	public void Awake()
	{

	}
	
	
	void Start ()
	{
		m_SphereCollider = gameObject.GetComponent<SphereCollider>();
		m_Targeter = GameObject.Find(PlayerName);
		
		// This object must have a parent, or Start throws.
		m_Parent = transform.parent.gameObject;
		
		// The outline is a separate object under the HUD, so OnDestroy must remove it as well.
		m_HudOutline = Instantiate(Resources.Load("TargetHighlight")) as GameObject;
		m_HudOutlineSprite = m_HudOutline.GetComponent<UISprite>();
		
		HUDManager.Instance.ParentToHud(m_HudOutline);
		
		m_HudOutline.transform.localPosition = Vector3.zero;
	}


	void Update ()
	{
		// If no object named PlayerName was found at Start, the radius and outline are never
		// updated.
		if(m_Targeter != null)
		{
			//find the distance between the player and this object
			Vector3 v = m_Targeter.transform.position - gameObject.transform.position;
			// The clamp keeps the distance between 10 and 50 by default.
			float l = Mathf.Clamp(v.magnitude,MinimumScaleDistance,MaxiumumScaleDistance);
			
			//Normalize the clamped value (from the minimum / maximum scale distances
			l = (l - MinimumScaleDistance) / (MaxiumumScaleDistance - MinimumScaleDistance);
			
			//Scale the radius of the sphere based upon the player's distance
			float size = Mathf.Lerp(SignatureMinRadius,SignatureMaxRadius,l);
			// 10 maps to 0 and 50 to 1, so a distance of 30 gives a radius of 32.5.
			m_SphereCollider.radius = size;
			
			//update the hud outline position
			UpdateHudIcon();
		}
	}
	
	private void UpdateHudIcon()
	{
		Vector3 viewVec = ShipInput.Instance.m_CameraObject.transform.forward;

		// The outline is shown only for objects ahead of the camera view and within
		// DetectionDistance, 300 by default.
		bool is_forward = UnityTool.IsInFrontOfPoint(m_Targeter.transform.position,viewVec,transform.position);
		float distanceFromPlayer = (m_Targeter.transform.position - this.transform.position).magnitude;

		if(is_forward && distanceFromPlayer < DetectionDistance)
		{
			// Toggled only when the state changes, which avoids setting enabled every frame.
			if(!m_HudOutlineSprite.enabled)
			{
				m_HudOutlineSprite.enabled = true;
			}

			//set the outline position
			m_HudOutlineSprite.transform.localPosition = UnityTool.GetScreenCoord(gameObject);

			//scale the outline based on distance
			m_HudOutline.transform.localScale = Vector3.Lerp(OutlineMaxScale,
			                                                 OutlineMinScale,
			                                                 Mathf.Min((distanceFromPlayer / DetectionDistance),1.0f)
			                                                 );
			// Turned 45 degrees about the view axis, so the square sprite is drawn as a diamond.
			m_HudOutlineSprite.transform.localRotation = Quaternion.AngleAxis(45.0f,Vector3.back);
		}
		else
		{
			if(m_HudOutlineSprite.enabled)
			{
				m_HudOutlineSprite.enabled = false;
			}
		}
	}

	private void OnDestroy()
	{
		// The outline lives outside this hierarchy, so it would be left behind without this call.
		Destroy(m_HudOutline);
		m_HudOutline = null;
	}
}
