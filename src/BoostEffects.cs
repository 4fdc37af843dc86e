using UnityEngine;

/// <summary>
/// this class handles the virsual effects of boosting such as changing the FOV
/// </summary>
public class BoostEffects : MonoBehaviour {

    //main camera
    public Camera PlayerCamera;

    //fov
    private float StartFOV;
    public float BoostFOV = 120f;
    public float FOVSmooth = 1.0f;

    private void Start()
    {
        // The field of view seen at Start is the value it returns to after boosting.
        StartFOV = PlayerCamera.fieldOfView;
    }
    private void Update()
    {
        PlayerController playerController = GetComponent<PlayerController>();

        bool isBoosting = playerController.MoveMode == PlayerController.MovementMode.Boosting;

        if (isBoosting)
        {
            LerpFOV(BoostFOV);
        }
        else
        {
            LerpFOV(StartFOV);
        }
    }

    void LerpFOV(float FOVEndPoint)
    {

        // Each frame closes a fraction of the gap: at 60 fps with FOVSmooth 1, about 1/60. The
        // value approaches the target without ever reaching it exactly.
        PlayerCamera.fieldOfView = Mathf.Lerp(PlayerCamera.fieldOfView, FOVEndPoint, (Time.deltaTime * FOVSmooth));
    }
    void LerpTrailColor(Color colorEnd)
    {
        
    }
}
