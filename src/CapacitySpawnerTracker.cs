/*
 * Links a spawned unit back to whatever spawned it: when the unit's own DeathEvent fires, it
 * dispatches UnitDestroyedEvent on the spawner's Eventer, if SetSpawner was called.
 */
using UnityEngine;

public class CapacitySpawnerTracker : MonoBehaviour
{

    GameObject SpawnerObject;

    // Use this for initialization
    void Start()
    {
        this.GetEventer().Connect<DeathEventArg>("DeathEvent", OnDeath);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDeath(DeathEventArg eventArg)
    {
        // Units placed without a spawner report nothing when they die.
        if (SpawnerObject != null)
        {
            UnitDestroyedEventArg arg = new UnitDestroyedEventArg();
            SpawnerObject.GetComponent<Eventer>().Dispatch("UnitDestroyedEvent", arg);
        }

    }

    public void SetSpawner(GameObject spawner)
    {
        SpawnerObject = spawner;
    }
}

public class UnitDestroyedEventArg
{
    public int info;
}
