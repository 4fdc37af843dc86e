using UnityEngine;
using System;

/// <summary>
/// Reads the player's steering and aim from the mouse or the gamepad. Lives on the player root.
/// </summary>
public class ShipInput : MonoBehaviour
{
    [Serializable]
    public class GamepadLookSettings
    {
        //flip the stick's pitch
        public bool InvertPitch = false;
    }

    [Serializable]
    public class LookSettings
    {
        //set by KillCursor when a joystick is plugged in
        public bool UseGamepad = false;

        //flip the mouse's pitch
        public bool InvertPitch = false;

        public GamepadLookSettings GamepadSettings = new GamepadLookSettings();

        //radius of the dead zone around the screen centre, in pixels
        public float TotalZoneDistance = 30f;

        //radius of the steering zone, in pixels; the cursor is held inside it and steering is full at its edge
        public float SteerZoneDistance = 200f;
    }

    public static ShipInput Instance;

    //the player camera
    public Camera m_Camera;
    public GameObject m_CameraObject;

    public LookSettings LookSetting = new LookSettings();

    //the cursor's offset from the screen centre, in pixels
    [HideInInspector]
    public Vector3 m_InternalSteerVector = Vector3.zero;

    //where the guns aim, in screen pixels
    [HideInInspector]
    public Vector3 m_AimScreenPosition = Vector3.zero;

    //the stick that steers (the left one)
    private const string LookAxisX = "GamepadLeftStickX";
    private const string LookAxisY = "GamepadLeftStickY";

    private AimAssist m_AimAssist;
    private bool m_IsAutoAiming = false;

    private void Awake()
    {
        Instance = this;

        if (m_Camera == null && m_CameraObject != null)
        {
            m_Camera = m_CameraObject.GetComponent<Camera>();
        }
        if (m_Camera == null)
        {
            m_Camera = Camera.main;
        }
        if (m_CameraObject == null && m_Camera != null)
        {
            m_CameraObject = m_Camera.gameObject;
        }

        m_AimScreenPosition = ScreenCenter;
    }

    private void Start()
    {
        m_AimAssist = GetComponentInChildren<AimAssist>();
    }

    private void Update()
    {
        float zone = Mathf.Max(LookSetting.SteerZoneDistance, 0f);

        if (LookSetting.UseGamepad)
        {
            Vector3 stick = new Vector3(Input.GetAxis(LookAxisX), Input.GetAxis(LookAxisY), 0f);
            m_InternalSteerVector = Vector3.ClampMagnitude(stick, 1f) * zone;
        }
        else
        {
            Vector3 mouse = Input.mousePosition - ScreenCenter;
            mouse.z = 0f;
            m_InternalSteerVector = Vector3.ClampMagnitude(mouse, zone);
        }

        //snap to the lead mark when the cross-hair sits on it
        m_IsAutoAiming = m_AimAssist != null && m_AimAssist.CheckForAutoAimLock(CrossHairLocation);

        if (m_IsAutoAiming)
        {
            m_AimScreenPosition = m_AimAssist.ScreenAimLocation;
        }
        else
        {
            m_AimScreenPosition = ScreenCenter + CrossHairLocation;
        }
        m_AimScreenPosition.z = 0f;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public Vector3 ScreenCenter
    {
        get { return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f); }
    }

    //unit direction from the screen centre to the cursor (up while centred)
    public Vector3 DirCenterToReticle
    {
        get
        {
            if (m_InternalSteerVector.sqrMagnitude < 0.0001f)
            {
                return Vector3.up;
            }
            return m_InternalSteerVector.normalized;
        }
    }

    //point at the given distance from the centre, toward the cursor
    public Vector3 RadialPointAt(float distance)
    {
        return DirCenterToReticle * distance;
    }

    //0 inside the dead zone, rising to 1 at the edge of the steering zone
    public float SteeringPower
    {
        get
        {
            float dead = LookSetting.TotalZoneDistance;
            float range = LookSetting.SteerZoneDistance - dead;
            float distance = m_InternalSteerVector.magnitude;

            if (distance <= dead)
            {
                return 0f;
            }
            if (range <= 0f)
            {
                return 1f;
            }
            return Mathf.Clamp01((distance - dead) / range);
        }
    }

    //x is yaw, y is pitch (up is nose up unless inverted), each -1..1 and zero in the dead zone
    public Vector3 SteeringVector
    {
        get
        {
            float power = SteeringPower;
            if (power <= 0f)
            {
                return Vector3.zero;
            }

            Vector3 steer = DirCenterToReticle * power;

            bool invert = LookSetting.UseGamepad ? LookSetting.GamepadSettings.InvertPitch : LookSetting.InvertPitch;
            if (invert)
            {
                steer.y = -steer.y;
            }
            return steer;
        }
    }

    //the cross-hair from the player's input, relative to the screen centre
    public Vector3 CrossHairLocation
    {
        get { return m_InternalSteerVector; }
    }

    public bool IsAutoAiming
    {
        get { return m_IsAutoAiming; }
    }

    //world direction of the camera ray through the aim point
    public Vector3 AimVector
    {
        get
        {
            if (m_Camera == null)
            {
                return transform.forward;
            }
            return m_Camera.ScreenPointToRay(m_AimScreenPosition).direction;
        }
    }
}
