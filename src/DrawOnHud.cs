using UnityEngine;

/// <summary>
/// Draws the given target onto the player hud.
/// This is a self contained Hud indicator script
/// </summary>
public class DrawOnHud : MonoBehaviour 
{
	/// <summary>
	/// The target transform if this indicator is focused at a point over an object
	/// </summary>
	public Transform IndicatorPosition;

	/// <summary>
	/// The position in the world where this indicator should draw.  Overwritten by IndicatorPosition
	/// </summary>
	public Vector3 Position;

	/// <summary>
	/// Cached camera object for convenience.
	/// </summary>
	private GameObject m_Camera;

	/// <summary>
	/// Cached in view store for checking if the object is visible.
	/// </summary>
	private bool m_InView = false;

	// Use this for initialization
	void Start () 
	{
		// Cached at Start, so a camera swapped later is not followed.
		m_Camera = ShipInput.Instance.m_CameraObject;

		// Reparenting to the HUD makes localPosition below a HUD screen coordinate.
		HUDManager.Instance.ParentToHud(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
		//get the position
		Vector3 vPosition;
	
		// A transform target takes priority over the fixed Position.
		if(IndicatorPosition != null)
		{
			vPosition = IndicatorPosition.position;
		}
		else
		{
			vPosition = Position;
		}

		// Outside the camera's field of view the last screen position is kept; only the flag
		// changes.
		if(UnityTool.PointInFrontOfTransform(m_Camera.transform,vPosition,m_Camera.camera.fieldOfView))
		{
			m_InView = true;

			//get the position on the screen
			transform.localPosition = UnityTool.GetScreenCoord(vPosition);
		}
		else
		{
			m_InView = false;
		}
	}

	/// <summary>
	/// returns true if this indicator is drawn on the screen
	/// </summary>
	/// <returns><c>true</c>, if view was ined, <c>false</c> otherwise.</returns>
	public bool InView()
	{
		return m_InView;
	}
}
