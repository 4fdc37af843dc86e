using UnityEngine;

/// <summary>
/// Indicates where the ship is aimed.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class VectorIndicator : MonoBehaviour
{
    private UISprite m_Sprite;
    public float DeadZoneDistanceScaler = 2.0f;
    public float AlphaOffset = 0.2f;
    public float AlphaScaler = 0.8f;

    /// <summary>
    /// Monobehaviour overload
    /// </summary>
    private void Awake()
    {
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
        if(ShipInput.Instance == null)
        {
            return;
        }

        // If we are using the gamepad do not use this as the cursor.
        if (ShipInput.Instance.LookSetting.UseGamepad)
        {
            m_Sprite.enabled = false;
        }
        else
        {
            m_Sprite.enabled = true;

            //this makes the indicator point in the right direction
            transform.localRotation = Quaternion.LookRotation(Vector3.back, ShipInput.Instance.DirCenterToReticle);

            //update the position so it always moves to the dead zone boundary
            transform.localPosition = ShipInput.Instance.RadialPointAt(ShipInput.Instance.LookSetting.TotalZoneDistance * DeadZoneDistanceScaler);

            //move it out some more proportional to the steering power
            transform.localPosition += ShipInput.Instance.RadialPointAt(ShipInput.Instance.LookSetting.TotalZoneDistance * ShipInput.Instance.SteeringPower * DeadZoneDistanceScaler);

            //just sets the alpha relative to the steering power: acts as feedback
            m_Sprite.alpha = (ShipInput.Instance.SteeringPower - AlphaOffset) * AlphaScaler;

            //just sets the size of the vectorindicator based on the steering power
            transform.localScale = Vector3.one + Vector3.right * ShipInput.Instance.SteeringPower;
        }
        

    }

    /// <summary>
    /// Monobehaviour overload
    /// </summary>
    private void OnDestroy()
    {

    }
}
