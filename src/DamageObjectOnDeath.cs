/*
 * On death, finds a named object and dispatches a DamageEvent to its Eventer carrying this
 * object's damage, tag, name and position, then removes this object's AimAssist child. Start
 * connects OnDeath to the DeathEvent, so nothing happens until the eventer raises it.
 */
using UnityEngine;

/// <summary>
/// Damages another specified GameObject with a specified Damage amount. 
/// Used for when certain enemies die and you want the boss to take damage.
/// </summary>
public class DamageObjectOnDeath : MonoBehaviour
{
    public string ObjectToDamageName = "Centipede";
    public int Damage = 600;

    private void Start()
    {
        this.GetEventer().Connect<DeathEventArg>("DeathEvent", OnDeath);
    }

    private void OnDeath(DeathEventArg eventArg)
    {
        GameObject objToDmg = GameObject.Find(ObjectToDamageName);
        // Unity names instantiated copies with a "(Clone)" suffix, so this finds a spawned copy
        // when the plain name has no match.
        if (objToDmg == null) objToDmg = GameObject.Find(ObjectToDamageName + "(Clone)");
        if (objToDmg != null)
        {
            DamageEventArg dmgEventArg = new DamageEventArg();
            dmgEventArg.damageValue = Damage;
            dmgEventArg.damageSourceObj = gameObject;
            dmgEventArg.damageSourceTag = gameObject.tag;
            dmgEventArg.damageSourceName = gameObject.name;
            dmgEventArg.damageLocation = transform.position;

            Eventer eventer = objToDmg.GetComponent<Eventer>();

            // A target with no Eventer gets no damage and no error.
            if (eventer) eventer.Dispatch("DamageEvent", dmgEventArg);
        }

        Transform aimAssist = transform.FindChild("AimAssist");

        if (aimAssist != null)
        {
            GameObject player = GameObject.Find("PlayerRoot");
            if (player != null)
            {
                AimAssist playerAimAssist = player.GetComponent<AimAssist>();
                // The player's lock is cleared only when it points at this object, the child's
                // parent, before the child is destroyed below.
                if (playerAimAssist != null && playerAimAssist.CurrentTarget == aimAssist.transform.parent.gameObject)
                    playerAimAssist.CurrentTarget = null;
            }

            Destroy(aimAssist.gameObject);
        }
    }

    private void Update()
    {

    }
}
