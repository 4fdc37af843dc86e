using UnityEngine;

/// <summary>
/// Crosshair (reticle) which follows the players aim direction in the world. 
/// Useful for positioning the reticle as 3D world object when in combat
/// </summary>
public class CrossHair : MonoBehaviour 
{
	/// <summary>
	/// The distance from the ship to place the look point.  This affects deviations from the aim
	/// direction of the cockpit.
	/// </summary>
	public float LookPointDistance = 100.0f;

	// Use this for initialization
	void Awake () 
	{
	
	}

	void FixedUpdate ()
	{
		// Aims from the parent ship along the input aim vector; the object must have a parent.
		Ray lookDirection = new Ray(transform.parent.transform.position, ShipInput.Instance.AimVector);
		Vector3 lookPoint = lookDirection.GetPoint(LookPointDistance);
		
		// Uses the parent's up so the reticle rolls with the ship.
		transform.LookAt(lookPoint, transform.parent.up);
	}

}
