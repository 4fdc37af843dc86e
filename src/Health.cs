using UnityEngine;

/// <summary>
/// Health is a component for an object that can have health. Takes damage and can be healed. 
/// Dispatches a "DeathEvent" when health reaches 0
/// </summary>
public class Health : MonoBehaviour {

	//Damage timer to make it so things cant be hit hard over N amount of time
	private float invincibilityTimer = 0;

    /// <summary>
    /// CurrentHealth is filled from MaxHealth only in Awake, so a later MaxHealth change does not
    /// refill it.
    /// </summary>
    public int MaxHealth;
    public bool UseInvincibilityDuration = false;
    public float InvincibilityDuration = 0.25f;
    public bool DispatchDeathDown = false;
    public SoundSettings HealSoundSettings;

    //Mark if vincible or not
    private bool vincible = true;

	//Mark if alive or not
	private bool isAlive = true;
	
	//The actual Health of the character
	private int CurrentHealth;
	
	public bool IsAlive { get { return isAlive; } }

    [System.Serializable]
    public class SoundSettings
    {
        public bool PlaySoundOnHeal = false;
        public string HealSound = "HealAuraTick";
    }

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		//Setup
		CurrentHealth = MaxHealth;

        // Connected in Awake, so events sent from other components' Start are already received.
        this.GetEventer().Connect<DamageEventArg>("DamageEvent", OnDamage);
        this.GetEventer().Connect<HealEventArg>("HealEvent", OnHeal);
	}

	private void Update()
	{
		if(invincibilityTimer > 0)
		{
			invincibilityTimer -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Checks the health, sends death event if true
	/// </summary>
	void CheckHealth()
    {
		//Send Death event if no health
        if (CurrentHealth > MaxHealth)
        {
            // Overheal is clamped, e.g. 90 + 30 on a max of 100 ends at 100. This is else-if, so
            // death is never checked on that call.
            CurrentHealth = MaxHealth;
        }
        else if (CurrentHealth <= 0 && isAlive)
        {
			// isAlive makes the DeathEvent fire at most once.
			isAlive = false;
            DeathEventArg deathEventArg = new DeathEventArg();
            if (DispatchDeathDown)
                GetComponent<Eventer>().DispatchDown("DeathEvent", deathEventArg);
            else
               GetComponent<Eventer>().Dispatch("DeathEvent", deathEventArg);
        }
    }

	/// <summary>
	/// Raises the damage event.
	/// </summary>
	/// <param name="eventArg">Event argument.</param>
	void OnDamage(DamageEventArg eventArg)
	{
		// Only event damage honours the invincibility timer; direct SubtHealth calls check
		// vincible alone.
		if(isAlive && invincibilityTimer <= 0)
		{
            //Subtract the damage value from the Health
            SubtHealth(eventArg.damageValue);
			
            // The hit tick mark appears only for player projectiles hitting objects tagged Enemy.
            if (eventArg.damageSourceTag == "PlayerProjectile" && gameObject.tag == "Enemy")
            {
                UnityTool.InstantiateFromPrefab("HUDHitTickMark");
            }
		}
	}

	/// <summary>
	/// Raises the heal event.
	/// </summary>
	/// <param name="eventArg">Event argument.</param>
	void OnHeal(HealEventArg eventArg)
	{
		if(isAlive)
		{
			//Add the heal value from the Health
			AddHealth(eventArg.Amnt);
		}
	}

	/// <summary>
	/// Subtracts Health
	/// </summary>
	public void SubtHealth(int amnt)
	{
        if (vincible)
        {
            CurrentHealth -= amnt;
            CheckHealth();

            if (UseInvincibilityDuration)
            {
                // The window restarts on every accepted hit. With 0.25 s, further DamageEvents are
                // ignored for 0.25 s.
                invincibilityTimer = InvincibilityDuration;
            }
        }
    }
	
	/// <summary>
	/// Adds Health
	/// </summary>
	public void AddHealth(int amnt)
	{
        // Healing is skipped at or above max. CheckHealth still runs and clamps any overshoot.
        if (CurrentHealth < MaxHealth)
        {
            CurrentHealth += amnt;
            if (HealSoundSettings.PlaySoundOnHeal)
                Sounds.PlaySound(HealSoundSettings.HealSound, transform.position);
        }
        CheckHealth();
    }
	
	/// <summary>
	/// Returns Health
	/// </summary>
	public int GetCurrentHealth()
	{
        return CurrentHealth;
    }
	
	/// <summary>
	/// Returns Max Health
	/// </summary>
	public int GetMaxHealth()
	{
        return MaxHealth;
    }

    public void ToggleVincibility()
    {
        vincible = !vincible;
    }

    /// <summary>
    /// Inverse view of vincible; ToggleVincibility flips the same flag.
    /// </summary>
    public bool Invincible
    {
        get
        {
            return !vincible;
        }

        set
        {
            vincible = !value;
        }
    }
}



/// <summary>
/// Dispatched when a unit has died
/// </summary>
public class DeathEventArg
{
    public int info;
}

public class HealEventArg
{
	public int Amnt;
}
