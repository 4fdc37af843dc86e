/*
 * Three components each play a named sound from the Sounds library at the object's position when
 * their Eventer fires DamageEvent, DeathEvent or HealEvent. The sound name is an inspector field,
 * and Sounds logs a warning for names missing from its library.
 */
using UnityEngine;


/// <summary>
/// RequireComponent makes Unity add the Eventer that Start connects to.
/// </summary>
[RequireComponent(typeof(Eventer))]
public class SoundOnDamaged : MonoBehaviour
{
    public string DamageSound = "Damaged";
    // Use this for initialization
    void Start()
    {
        this.GetEventer().Connect<DamageEventArg>("DamageEvent", OnDamage);
    }

    void OnDamage(DamageEventArg args)
    {
        Sounds.PlaySound(DamageSound, transform.position);
    }

}


[RequireComponent(typeof(Eventer))]
public class SoundOnDeath : MonoBehaviour
{
    public string DestroySound = "Destroyed";
    // Use this for initialization
    void Start()
    {
        this.GetEventer().Connect<DeathEventArg>("DeathEvent", OnDeath);
    }

    void OnDeath(DeathEventArg args)
    {
        Sounds.PlaySound(DestroySound, this.gameObject.transform.position);
    }

}

[RequireComponent(typeof(Eventer))]
public class SoundOnHeal : MonoBehaviour
{
    public string HealSound = "HealthTickAura";

    // Use this for initialization
    void Start()
    {

        this.GetEventer().Connect<HealEventArg>("HealEvent", OnHeal);

    }

    void OnHeal(HealEventArg args)
    {


        Sounds.PlaySound(HealSound, this.gameObject.transform.position);
        // Unlike the other two components, this one also logs every heal, so frequent heal ticks
        // write one line each.
        Debug.Log("Played Heal Event Sound");
    }
}
