/*
 * Turns a fire emitter on when damage leaves health below a limit and off when healing lifts it
 * above. The limit is maximum health divided by MaxHealthDivision: with 100 and 4 it is 25, and
 * health of exactly 25 leaves the emitter as it was.
 */
using UnityEngine;

public class FireFeedback : MonoBehaviour {

    public ParticleSystem fire;
    private Health health;
    public float MaxHealthDivision = 1f;
    private float LowHealth;

	// Use this for initialization
	void Awake () 
    {
        health = GetComponent<Health>();

        LowHealth = health.GetMaxHealth ()/ MaxHealthDivision;
        fire.enableEmission = false;

        this.GetEventer().Connect<DamageEventArg>("DamageEvent", OnDamage); 
        this.GetEventer().Connect<HealEventArg>("HealEvent", OnHeal);
	}

    void OnDamage(DamageEventArg args)
    {
        if(health.GetCurrentHealth() < LowHealth)
        {
            fire.enableEmission = true;
        }
    }

    void OnHeal(HealEventArg eventArg)
    {
        if (health.GetCurrentHealth() > LowHealth)
        {
            fire.enableEmission = false;
        }
    }
}
