/*
 * Boss controller. It finds the player and a tracker object by tag and aims every TurretShoot
 * under its child groups at the player. When its Health raises DeathEvent, it dispatches
 * BossDefeatedEvent on the tracker's Eventer. Turret aiming is deferred to the first Update, after
 * Start has found the target.
 */
using UnityEngine;

public class BossDefeatedEventArg
{
    public int info;
}

public class CubeBoss : MonoBehaviour {
    public string targetTagName = "Player";
    public string trackerTagName = "Tracker";
    GameObject target;
    GameObject tracker;
    bool targetsSet = false;
    Health health = null;

    // Use this for initialization
    void Start()
    {
        target = GameObject.FindGameObjectWithTag(targetTagName);
        tracker = GameObject.FindGameObjectWithTag(trackerTagName);
        health = GetComponent<Health>();
        
        if (health != null)
        {
            health.GetEventer().Connect<DeathEventArg>("DeathEvent", OnDeath);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!targetsSet)
        {
            targetsSet = true;
            SetTurretsTarget();
        }
    }
    
    void SetTurretsTarget()
    {
        // The search goes two levels down: each child is a group, each group child is a turret,
        // and its TurretShoot may sit further below.
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform group = transform.GetChild(i);

            for (int j = 0; j < group.childCount; ++j)
            {
                Transform turret = group.GetChild(j);
                TurretShoot ts = turret.GetComponentInChildren<TurretShoot>();

                if (ts != null)
                {
                    ts.target = target.transform;
                }
            }
        }
    }

    void OnDeath(DeathEventArg deathEvent)
    {
        if (tracker != null)
        {
            BossDefeatedEventArg bdEvent = new BossDefeatedEventArg();
            // The event argument carries only its info field, left at the default 0.
            tracker.GetComponent<Eventer>().Dispatch("BossDefeatedEvent", bdEvent);
        }
        else
        {
            print("ERROR: no tracker in level!");
        }
    }
}
