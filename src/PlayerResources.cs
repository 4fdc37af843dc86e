using UnityEngine;

/// <summary>
/// The player's gun heat, boost and missiles. Lives on the player root.
/// </summary>
public class PlayerResources : MonoBehaviour
{
    //heat: rises while the main gun fires, cools otherwise
    public float MaxHeat = 100f;
    public float HeatPerSecond = 25f;
    public float CoolPerSecond = 30f;

    //boost: drains while boosting, refills otherwise
    public float MaxBoost = 100f;
    public float BoostDrainPerSecond = 35f;
    public float BoostRefillPerSecond = 15f;

    //missiles at the start
    public int MaxSecondaryAmmo = 20;

    private float m_Heat = 0f;
    private float m_Boost;
    private int m_SecondaryAmmo;

    private Shoot m_Shoot;
    private PlayerController m_PlayerController;

    private void Awake()
    {
        m_Boost = MaxBoost;
        m_SecondaryAmmo = MaxSecondaryAmmo;
        m_PlayerController = GetComponent<PlayerController>();
    }

    private void Start()
    {
        // The gun is a child of the player root.
        m_Shoot = GetComponentInChildren<Shoot>();
    }

    private void Update()
    {
        float dt = Time.deltaTime;

        if (m_Shoot != null && m_Shoot.GetShooting())
        {
            m_Heat += HeatPerSecond * dt;
        }
        else
        {
            m_Heat -= CoolPerSecond * dt;
        }
        m_Heat = Mathf.Clamp(m_Heat, 0f, MaxHeat);

        if (m_PlayerController != null && m_PlayerController.MoveMode == PlayerController.MovementMode.Boosting)
        {
            m_Boost -= BoostDrainPerSecond * dt;
        }
        else
        {
            m_Boost += BoostRefillPerSecond * dt;
        }
        m_Boost = Mathf.Clamp(m_Boost, 0f, MaxBoost);
    }

    public float GetCurrentHeatAmnt()
    {
        return m_Heat;
    }

    public float GetHeatPercentage()
    {
        if (MaxHeat <= 0f)
        {
            return 0f;
        }
        return Mathf.Clamp01(m_Heat / MaxHeat);
    }

    public float GetBoostPercentage()
    {
        if (MaxBoost <= 0f)
        {
            return 0f;
        }
        return Mathf.Clamp01(m_Boost / MaxBoost);
    }

    //true while there is boost left to spend
    public bool HasBoost()
    {
        return m_Boost > 0f;
    }

    public int GetCurrentSecondaryAmmo()
    {
        return m_SecondaryAmmo;
    }

    public void ReduceSecondaryAmmo(int amount)
    {
        m_SecondaryAmmo = Mathf.Max(m_SecondaryAmmo - amount, 0);
    }
}
