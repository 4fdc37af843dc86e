using UnityEngine;

/// <summary>
/// This script can be added to a game object with a camera component to create a viewport of interface
/// similar to popular MMORPGs such as World of Warcraft.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;
	
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
    void LateUpdate ()
    {
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topLeftPos = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomRightPos = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen points are divided by the screen size to get 0..1 viewport values. Screen y
			// starts at the bottom, so the bottom-right marker gives the rect's y, and top minus
			// bottom gives its height.
			Rect rect = new Rect(topLeftPos.x / Screen.width, bottomRightPos.y / Screen.height,
				(bottomRightPos.x - topLeftPos.x) / Screen.width, (topLeftPos.y - bottomRightPos.y) / Screen.height);

			// The orthographic size follows the viewport height. For example, fullSize 1 with a
			// half-screen rect gives 0.5.
			float size = fullSize * rect.height;
            if(rect != mCam.rect) mCam.rect = rect;
            if(mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
