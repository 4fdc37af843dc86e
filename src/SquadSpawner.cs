using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// a class for spawning 3 ships from one spawner, and having those ships have a choice of leader or group member.
/// eh, really just a 3 unit squad though, dont use for regular spawning, thats inefficient!
/// </summary>

public class SquadSpawner : MonoBehaviour
{
    /// <summary>
    /// Leader spawns at this spawner; one Follower is placed per entry in Offsets.
    /// </summary>
    public Transform Leader;
    public Transform Follower;
    public List<Vector3> Offsets = new List<Vector3>();

    /// <summary>
    /// After this many squad deaths the spawner fires its own DeathEvent and destroys itself.
    /// </summary>
    public int UnitDeathCountBeforeSelfDestroy = 2;
    int currentDestroyed = 0;
    // Use this for initialization
    void Start()
    {
        this.GetEventer().Connect<UnitDestroyedEventArg>("UnitDestroyedEvent", OnSquadUnitDestroyed);

        SpawnSquad();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void SpawnSquad()
    {
        if (Leader != null)
        {
            var leader = CreateUnit(Leader, transform.position);

            // Without a leader no followers are made, since they need one to pursue.
            if (leader)
            {
                for (int ii = 0; ii < Offsets.Count; ++ii)
                {
                    // Offsets are in local space, so the formation turns with the spawner.
                    var unit = CreateUnit(Follower, transform.position + transform.TransformVector(Offsets[ii]));

                    if (unit)
                    {
                        // Follower prefab must have SteeringBehaviors; it keeps its offset from
                        // the leader.
                        unit.GetComponent<SteeringBehaviors>().OffsetPursueResume(leader, Offsets[ii]);
                    }
                }
            }
        }
    }

    GameObject CreateUnit(Transform ship, Vector3 spawnPosition)
    {
        if (ship != null)
        {
            Transform shipClone = Instantiate(ship, spawnPosition, transform.rotation) as Transform;

            if (shipClone != null)
            {
                // Ship prefabs must have CapacitySpawnerTracker so deaths are counted here.
                shipClone.GetComponent<CapacitySpawnerTracker>().SetSpawner(gameObject);
                return shipClone.gameObject;
            }
            else
            {
                Debug.Log("shipClone failed");
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    void OnSquadUnitDestroyed(UnitDestroyedEventArg eventArg)
    {
        currentDestroyed++;
        if(currentDestroyed >= UnitDeathCountBeforeSelfDestroy)
        {
            DeathEventArg nextEvent = new DeathEventArg();
            this.GetComponent<Eventer>().Dispatch("DeathEvent", nextEvent);
            Destroy(this.gameObject);
        }
    }
}
