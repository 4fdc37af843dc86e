/*
 * Sends a "DamageEvent" to the Eventer of whatever this object touches. The event carries Damage
 * and this object's tag, name and reference. Solid collisions fire only while OnCollision is set,
 * and trigger entries only while OnTrigger is set. Objects without an Eventer are ignored.
 */
using UnityEngine;

public class DamageOnCollision: MonoBehaviour
{
    public int Damage;
    public bool OnTrigger;
    public bool OnCollision = true;
    
    void OnCollisionEnter(Collision other) {
        if (this.OnCollision) {
            Eventer otherEventer = other.gameObject.GetComponent<Eventer>();
            
            if (otherEventer != null) {
                DamageEventArg damageInfo = new DamageEventArg();
                damageInfo.damageValue = this.Damage;
                damageInfo.damageSourceObj = gameObject;
                damageInfo.damageSourceTag = gameObject.tag;
                damageInfo.damageSourceName = gameObject.name;
                // A collision supplies its first contact point as the hit location.
                damageInfo.damageLocation = other.contacts[0].point;
                
                otherEventer.Dispatch("DamageEvent", damageInfo);
            }
        }
    }
    
    void OnTriggerEnter(Collider other) {
        if (this.OnTrigger) {
            Eventer otherEventer = other.gameObject.GetComponent<Eventer>();

            if (otherEventer != null) {
                // Trigger entries have no contact points, so damageLocation keeps its default of
                // Vector3.zero.
                DamageEventArg damageInfo = new DamageEventArg();
                damageInfo.damageValue = this.Damage;
                damageInfo.damageSourceObj = gameObject;
                damageInfo.damageSourceTag = gameObject.tag;
                damageInfo.damageSourceName = gameObject.name;
                
                otherEventer.Dispatch("DamageEvent", damageInfo);
            }
        }
    }
}
