using UnityEngine;
using System;


/// <summary>
/// Serializable lets these settings groups show as nested fields in the Unity inspector of whatever
/// component holds them.
/// </summary>
[Serializable]
public class TurnSettings
{
   // how fast should yaw be effected?
    public float YawSmooth = 3f;

    //how fast should pitch be effected?
    public float PitchSmooth = 4f;
}

/// <summary>
/// this class represents the movement speed smoothness
/// </summary>
[Serializable]
public class MovementSpeed
{
    public float ThrustAccel = 15f;
	public float MaxThrust = 30.0f;
	public float MinThrust = 15f;
	
	public float BoostAccel = 100.0f;
	public float BoostMaxThrust = 100.0f;
	
	public float BrakePower = 30.0f;
    public float MinBrakeThrust = 5f;
	
	public float ThrustSmooth = 5.0f;
    public float StrafeSpeed = 5f;
	public float RollSpeed = 5.0f;

	public float ArcadeScalar = 0.75f;
}

[Serializable]
public class BankSettings
{
    //The masimum anlge that the ship will bank
    public float MaxBankAngle = 60f;

	public float BankSmooth = 1.0f;
}

/// <summary>
/// Flies the player's ship: thrust, boost and brake, turning from ShipInput, roll and banking.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour
{
    public enum MovementMode
    {
        Normal,
        Boosting,
        Breaking
    }

    public TurnSettings turnSettings = new TurnSettings();
    public MovementSpeed movementSpeed = new MovementSpeed();
    public BankSettings bankSettings = new BankSettings();

    private MovementMode m_MoveMode = MovementMode.Normal;

    private Rigidbody m_Rigidbody;
    private PlayerResources m_Resources;

    //the current thrust (forward speed)
    private float m_Thrust;

    //the flight rotation without the bank
    private Quaternion m_FlightRotation;
    private float m_BankAngle = 0f;
    //the rotation last given to the transform
    private Quaternion m_AppliedRotation;

    //set when boost runs dry while held; cleared when the button is let go
    private bool m_BoostSpent = false;

    public MovementMode MoveMode
    {
        get { return m_MoveMode; }
    }

    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Resources = GetComponent<PlayerResources>();
        m_Thrust = movementSpeed.MinThrust;
        m_FlightRotation = transform.rotation;
        m_AppliedRotation = transform.rotation;
    }

    private void FixedUpdate()
    {
        float dt = Time.deltaTime;

        UpdateMoveMode();
        UpdateThrust(dt);
        UpdateRotation(dt);
        UpdateVelocity();
    }

    private void UpdateMoveMode()
    {
        bool boostHeld = Input.GetButton("Boost") || Input.GetAxis("GamepadLeftTrigger") > 0f;
        bool brakeHeld = Input.GetButton("Break") || Input.GetAxis("GamepadLeftBumper") > 0f;

        bool hasBoost = m_Resources == null || m_Resources.HasBoost();

        if (!boostHeld)
        {
            m_BoostSpent = false;
        }
        else if (!hasBoost)
        {
            m_BoostSpent = true;
        }

        if (boostHeld && hasBoost && !m_BoostSpent)
        {
            m_MoveMode = MovementMode.Boosting;
        }
        else if (brakeHeld)
        {
            m_MoveMode = MovementMode.Breaking;
        }
        else
        {
            m_MoveMode = MovementMode.Normal;
        }
    }

    private void UpdateThrust(float dt)
    {
        MovementSpeed speed = movementSpeed;

        switch (m_MoveMode)
        {
            case MovementMode.Boosting:
                m_Thrust = Mathf.MoveTowards(m_Thrust, speed.BoostMaxThrust, speed.BoostAccel * dt);
                break;

            case MovementMode.Breaking:
                m_Thrust = Mathf.MoveTowards(m_Thrust, speed.MinBrakeThrust, speed.BrakePower * dt);
                break;

            default:
                if (m_Thrust < speed.MinThrust)
                {
                    //back up to cruising after a brake, eased
                    m_Thrust = Mathf.Lerp(m_Thrust, speed.MinThrust, speed.ThrustSmooth * dt);
                    m_Thrust = Mathf.MoveTowards(m_Thrust, speed.MinThrust, speed.ThrustAccel * dt);
                }
                else if (m_Thrust > speed.MaxThrust)
                {
                    //settle down after a boost, eased
                    m_Thrust = Mathf.Lerp(m_Thrust, speed.MaxThrust, speed.ThrustSmooth * dt);
                    m_Thrust = Mathf.MoveTowards(m_Thrust, speed.MaxThrust, speed.ThrustAccel * dt);
                }
                else
                {
                    m_Thrust = Mathf.MoveTowards(m_Thrust, speed.MaxThrust, speed.ThrustAccel * dt);
                }
                break;
        }
    }

    private void UpdateRotation(float dt)
    {
        //something else turned the ship (a respawn, a hit): fly on from there
        if (Quaternion.Angle(transform.rotation, m_AppliedRotation) > 0.5f)
        {
            m_FlightRotation = transform.rotation * Quaternion.Euler(0f, 0f, -m_BankAngle);
        }

        Vector3 steer = Vector3.zero;
        if (ShipInput.Instance != null)
        {
            steer = ShipInput.Instance.SteeringVector;
        }

        float roll = Input.GetAxis("Roll") + Input.GetAxis("GamepadRightStickX");
        roll = Mathf.Clamp(roll, -1f, 1f);

        // Rates are in radians per second at full input. Positive x is nose down and positive z
        // rolls left, so pitch and roll are negated.
        float pitch = -steer.y * turnSettings.PitchSmooth * Mathf.Rad2Deg * dt;
        float yaw = steer.x * turnSettings.YawSmooth * Mathf.Rad2Deg * dt;
        float rollAngle = -roll * movementSpeed.RollSpeed * Mathf.Rad2Deg * dt;

        m_FlightRotation = m_FlightRotation * Quaternion.Euler(pitch, yaw, rollAngle);

        //lean into the turn
        float targetBank = -steer.x * bankSettings.MaxBankAngle;
        m_BankAngle = Mathf.Lerp(m_BankAngle, targetBank, bankSettings.BankSmooth * dt);

        m_AppliedRotation = m_FlightRotation * Quaternion.Euler(0f, 0f, m_BankAngle);
        transform.rotation = m_AppliedRotation;

        //the ship turns only by input
        m_Rigidbody.angularVelocity = Vector3.zero;
    }

    private void UpdateVelocity()
    {
        Vector3 steer = Vector3.zero;
        if (ShipInput.Instance != null)
        {
            steer = ShipInput.Instance.SteeringVector;
        }

        Vector3 forward = m_FlightRotation * Vector3.forward;
        Vector3 right = m_FlightRotation * Vector3.right;
        Vector3 up = m_FlightRotation * Vector3.up;

        //fly along the nose, sliding a little toward the turn
        Vector3 target = forward * m_Thrust + (right * steer.x + up * steer.y) * movementSpeed.StrafeSpeed;

        //ArcadeScalar is how much of the velocity snaps to the target each step
        m_Rigidbody.velocity = Vector3.Lerp(m_Rigidbody.velocity, target, movementSpeed.ArcadeScalar);
    }
}
