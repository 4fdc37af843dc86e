/*
 * Spawns DestroyedPrefab at this object's position and rotation whenever its eventer dispatches
 * DeathEvent; the handler is connected in Awake.
 */
using UnityEngine;

public class CreateDestroyedModelOnDeath : MonoBehaviour
{   
    public Transform DestroyedPrefab;
    
    void Awake()
    {   
        Eventer _eventer = this.GetEventer();
        _eventer.Connect<DeathEventArg>("DeathEvent", OnDeath);
    }
    
    void OnDeath(DeathEventArg eventArg)
    {
        Instantiate(DestroyedPrefab, transform.position, transform.rotation);
    }
}
