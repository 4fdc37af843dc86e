using UnityEngine;

public class UICursor : MonoBehaviour
{
    private UISprite m_Sprite;
    public bool ShowCursor;
    public bool LockCursor = true;

    /// <summary>
    /// Monobehaviour overload
    /// </summary>
    private void Awake()
    {
        // OnDestroy reverts these, so the system cursor comes back when this object goes away.
        Screen.showCursor = ShowCursor;
        Screen.lockCursor = LockCursor;

        m_Sprite = gameObject.GetComponent<UISprite>();
    }

    /// <summary>
    /// Monobehaviour overload
    /// </summary>
    private void Start()
    {

    }

    /// <summary>
    /// Monobehaviour overload
    /// </summary>
    private void Update()
    {
        if (ShipInput.Instance != null)
        {
            // If we are using the gamepad do not use this as the cursor.
            if (ShipInput.Instance.LookSetting.UseGamepad)
            {
                // The sprite is optional; without one the position below still updates.
                if (m_Sprite != null)
                {
                    m_Sprite.enabled = false;
                }
            }
            else
            {
                // The steer vector is used directly as a position in this object's local space.
                gameObject.transform.localPosition = ShipInput.Instance.m_InternalSteerVector;
                if (m_Sprite != null)
                {
                    m_Sprite.enabled = true;
                }

            }
        }
    }

    /// <summary>
    /// Monobehaviour overload
    /// </summary>
    private void OnDestroy()
    {
        Screen.showCursor = true;
        Screen.lockCursor = false;
    }
}
