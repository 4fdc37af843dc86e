using UnityEngine;
using System;

/// <summary>
/// holds the camera's contraints
/// </summary>
[Serializable]
public class CameraConstraints
{
    //x coordinate
	//0 is center
	//value is magnitude for boundary
    public float XBoundry = 1.2f;

    //y coordinate
	//0 is center
	//value is magnitude for boundary upper
    public float YBoundryUpper = 0.8f;
	//value is magnitude for boundary lower
	public float YBoundryLower = 0.2f;
	//value is a positional offset
	public float YOffset = 0.25f;
    

    //z coordinate
	//value is a positional offset
	public float ZOffset = 0.5f;
	//value is the positional offset when the player presses boost
	public float ZOffsetBoosting = 1.0f;
	//value is the positional offset when the player presses break
	public float ZOffsetBreaking = 0.25f;
	//value is the smooth amount to lerp the zoffset to the boost/break postional offset
	public float ZOffsetSmooth = 5.0f;
   

}

/// <summary>
/// defines a holder for the look at position
/// </summary>
[Serializable]
public class LookAtPosition
{
	//far to look at from the  position
	public float ZOffset = 20.0f;

}
/// <summary>
/// Camera controller for controlling the camera
/// </summary>
public class CameraController : MonoBehaviour {

    //variables for holding the camera constrains
    /// <summary>
    /// holds the camera's contraints
    /// </summary>
    public CameraConstraints camConstraints;

	//variables for the look at position
	public LookAtPosition lookAtPosition;

	//smooth the camera
    public float smooth = 1.2f;

    //Variables referances the player
    private Transform player;
    private PlayerController playerController;

    private float camBoundryX;
    private float camHalfBoundryX;

    /// <summary>
    /// Awake runs before Start, so the camera is placed before these bounds are read. The half
    /// bound is taken once, from the XBoundry at start.
    /// </summary>
    private void Start() {
        camBoundryX = camConstraints.XBoundry;
        camHalfBoundryX = camBoundryX / 2;
    }

    private void Awake()
    {
        // An object tagged "Player" must exist at Awake and needs a Rigidbody, which
        // UpdatePosition reads.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerController = player.GetComponent<PlayerController>();
        MoveCamToIdealPosition();
    }

    /// <summary>
    /// Runs in step with physics; Time.deltaTime here returns the fixed timestep.
    /// </summary>
    private void FixedUpdate()
    {
        if (player != null)
        {
            UpdatePosition();
            UpdateRotation();
        }
    }

    private void UpdatePosition()
    {
        if (player != null)
        {
			//figure out where the camera currently is releative to the player
            Vector3 targetCamPos = player.InverseTransformPoint(transform.position);

            if (playerController != null)
            {
                PlayerController.MovementMode state = playerController.MoveMode;
                if (state == PlayerController.MovementMode.Boosting)
                {
                    // Offsets are negated because the camera sits behind the ship on local -z.
                    targetCamPos.z = Mathf.Lerp(targetCamPos.z, -camConstraints.ZOffsetBoosting, camConstraints.ZOffsetSmooth * Time.deltaTime);
                }
                else if (state == PlayerController.MovementMode.Breaking)
                {
                    targetCamPos.z = Mathf.Lerp(targetCamPos.z, -camConstraints.ZOffsetBreaking, camConstraints.ZOffsetSmooth * Time.deltaTime);
                    // Braking narrows the X bound toward half, from 1.2 toward 0.6 by default.
                    // Boosting leaves the bound as it was, and normal flight snaps it back.
                    camBoundryX = Mathf.Lerp(camBoundryX, camHalfBoundryX, camConstraints.ZOffsetSmooth * Time.deltaTime);
                }
                else
                {
                    targetCamPos.z = Mathf.Lerp(targetCamPos.z, -camConstraints.ZOffset, camConstraints.ZOffsetSmooth * Time.deltaTime);
                    camBoundryX = camConstraints.XBoundry;
                }
            }
			//Lerp our current camera position to out target position
            targetCamPos = Vector3.Lerp(targetCamPos, GetCamIdealPositionPlayerLocal(), smooth * Time.deltaTime);


            //Boundries
            targetCamPos.x = Mathf.Clamp(targetCamPos.x, -camBoundryX, camBoundryX);
            // With the defaults the allowed local height runs from 0.25 - 0.2 = 0.05 to 0.25 + 0.8
            // = 1.05.
            targetCamPos.y = Mathf.Clamp(targetCamPos.y, camConstraints.YOffset - camConstraints.YBoundryLower, camConstraints.YOffset + camConstraints.YBoundryUpper);



            Vector3 CamPos = player.TransformPoint(targetCamPos);

            // Fixes the camera lag bug
            CamPos += player.rigidbody.velocity * Time.deltaTime;

            transform.position = CamPos;
        }
    }

    private void UpdateRotation()
    {
        // The camera aims ZOffset units ahead of the ship and uses the ship's up, so it rolls with
        // the ship.
        transform.LookAt(player.position + player.forward * lookAtPosition.ZOffset, player.up);
    }

	//Update the camera so it knows where it ideally is
    private void MoveCamToIdealPosition()
    {
        transform.position = GetCamIdealPositionWorld();
    }

    private Vector3 GetCamIdealPositionWorld()
    {
		//player position off by a float(ZOffset) along vector direction
		return player.position + (player.up * camConstraints.YOffset) - (player.forward * camConstraints.ZOffset);
    }
	//get ideal camera position (center of player)
    private Vector3 GetCamIdealPositionPlayerLocal()
    {
		//player position off by a float(ZOffset) along vector direction
		return (Vector3.up * camConstraints.YOffset) - Vector3.forward * camConstraints.ZOffset;
    }
}
