/*
 * Spawns copies of the Enemy prefab at this transform on a timer, keeping at most MaxCapacity
 * alive and optionally stopping after TotalToSpawn. Each enemy gets this object as its spawner
 * through CapacitySpawnerTracker, so its death comes back as UnitDestroyedEvent and frees a slot.
 * Update waits StartDelay, then each frame CheckSpawnConditions decides whether Spawn runs. While
 * the respawn delay runs, a particle effect is shown and later cleared. A spawner can start
 * inactive until TurnOnSpawnerEvent arrives.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{

    /// <summary>
    /// Limit on enemies alive at once; currentSpawned goes up on each creation and down on each
    /// death report.
    /// </summary>
    public int MaxCapacity = 10;
    /// <summary>
    /// After capacity has been reached once, this many deaths must pile up before a refill wave
    /// starts, and only if RespawnEnemies is set.
    /// </summary>
    public int WaveCount = 1;
    public float SpawnDelay = 1f;
    public bool RespawnEnemies = true;

    public Transform Enemy;
    public float StartDelay = 0f;
    /// <summary>
    /// 0 means no lifetime limit.
    /// </summary>
    public int TotalToSpawn = 0;
    public bool WaitForStartMessage = false;

    public Transform SpawnParticles;

    public string PathName;

    private bool spawnerActive = true;
    private int currentSpawned = 0;
    private int totalSpawned = 0;
    private int currentDestroyed = 0;
    private float delayTimer = 0;
    private float respawnTimer = 0;
    private float particleTimer = 0;

    public float ParticleDecayTime = 2f;

    private bool spawnerStarted = false;
    private bool spawnWave = false;
    private bool spawnedMax = false;

    private Transform ParticleClone;

    // Use this for initialization
    void Start()
    {
        if (WaitForStartMessage)
        {
            this.GetEventer().Connect<TurnOnSpawnerEventArg>("TurnOnSpawnerEvent", OnTurnOnSpawner);
            spawnerActive = false;
        }

        this.GetEventer().Connect<UnitDestroyedEventArg>("UnitDestroyedEvent", OnEnemyDestroyed);
    }

    // Update is called once per frame
    void Update()
    {
        if (spawnerActive)
        {
            if (!spawnerStarted)
            {
                //count down the delay
                if (Countdown(StartDelay, ref delayTimer))
                {
                    spawnerStarted = true;
                }
            }

            if (CheckSpawnConditions())
                Spawn();
        }
    }

    /// <summary>
    /// Adds deltaTime to the caller's timer and returns true on the first frame the timer already
    /// exceeds waitTime, then resets it to 0. With waitTime 0 it therefore returns true every other
    /// frame.
    /// </summary>
    bool Countdown(float waitTime, ref float timer)
    {
        if (timer > waitTime)
        {
            timer = 0;
            return true;
        }
        else
        {
            timer = timer + Time.deltaTime;
            return false;
        }
    }


    bool CheckSpawnConditions()
    {
        //count down to remove the particles
        if (Countdown(ParticleDecayTime, ref particleTimer))
        {
            DestroyParticleClone();
        }

        if (!spawnerStarted)
            return false;

        // At capacity the respawn timer does not advance either.
        if (currentSpawned >= MaxCapacity)
            return false;

        // Once CheckTotal fails, this switches Update off for good; only TurnOnSpawnerEvent sets
        // it back.
        spawnerActive = CheckTotal();
        if (!spawnerActive)
            return false;

        //count down the respawn time
        if (!Countdown(SpawnDelay, ref respawnTimer) && spawnerActive)
        {
            // Each frame of the delay keeps the effect alive: the clone is created once and
            // particleTimer is reset, so the effect is destroyed only ParticleDecayTime after the
            // delay ends.
            CreateParticleClone();
            return false;
        }
        else
        {
            // A wave starts only after WaveCount deaths. Without RespawnEnemies, spawning stops
            // here once that many deaths are recorded. For example, with WaveCount 3, refills
            // begin after 3 enemies die.
            if (currentDestroyed >= WaveCount && !spawnWave)
            {
                if (RespawnEnemies)
                    spawnWave = true;
                else
                    return false;
            }
        }

        //go ahead and spawn one enemy if respawntimer wasnt hit
        return true;
    }


    void Spawn()
    {
        // Initial fill creates one enemy per call until MaxCapacity are alive at once; a death
        // during this phase is paid off by the next creation.
        if (!spawnedMax)
        {
            if (Enemy != null)
            {
                CreateEnemy();

                if (currentDestroyed > 0)
                    currentDestroyed--;

                if (currentSpawned >= MaxCapacity)
                    spawnedMax = true;
            }
        }
        else if (spawnWave && RespawnEnemies && Enemy != null)
        {
            CreateEnemy();
            // In the refill phase each creation pays off one recorded death, and the wave ends
            // when all are replaced. For example, with capacity 10 and WaveCount 3, 3 deaths lead
            // to 3 creations and spawnWave is cleared.
            currentDestroyed--;

            if (currentDestroyed == 0)
                spawnWave = false;
        }
    }

    void CreateEnemy()
    {
        if (Enemy != null)
        {
            Transform spawnClone = Instantiate(Enemy, transform.position, transform.rotation) as Transform;

            // The prefab needs a CapacitySpawnerTracker, because that component routes the enemy's
            // death back here.
            spawnClone.GetComponent<CapacitySpawnerTracker>().SetSpawner(this.gameObject);
            //call custom move instantly on spawn
            if (PathName != null && PathName != string.Empty)
            {
                // The clone starts on that path at once, using its own configured distance and
                // weight.
                var steer = spawnClone.GetComponent<SteeringBehaviors>();
                steer.FollowPathActivate(PathName, steer.followPathSettings.AcceptableDistance, steer.followPathSettings.Weight);
            }
            currentSpawned++;
            totalSpawned++;
        }
    }

    bool CheckTotal()
    {
        // With RespawnEnemies off, reaching capacity or the lifetime total ends spawning.
        // Otherwise a total of 0 keeps the spawner active, and a positive total keeps it active
        // only below capacity and below the total; for example, with a total of 5 and capacity 10
        // it stops after 5.
        if ((currentSpawned >= MaxCapacity) || (TotalToSpawn > 0 && totalSpawned >= TotalToSpawn))
        {
            if (!RespawnEnemies) //if we arent respawning enemies
                return false; //the spawner is done activating
        }

        //if the total is not set then spawner is always active
        if (TotalToSpawn == 0)
            return true;


        if (currentSpawned == MaxCapacity)
            return false;

        if (totalSpawned < TotalToSpawn)
        {
            return true;
        }
        else
            return false;
    }

    void DestroyParticleClone()
    {
        if (ParticleClone != null)
            Destroy(ParticleClone.gameObject);
    }

    void CreateParticleClone()
    {
        // Reuses a live clone instead of stacking effects.
        if (ParticleClone == null)
            ParticleClone = Instantiate(SpawnParticles, transform.position, transform.rotation) as Transform;

        particleTimer = 0;
    }
    void OnTurnOnSpawner(TurnOnSpawnerEventArg eventArg)
    {
        spawnerActive = true;
    }

    void OnEnemyDestroyed(UnitDestroyedEventArg eventArg)
    {
        // Records the death for the wave logic and frees a capacity slot.
        currentDestroyed++;
        currentSpawned--;
    }
}



public class TurnOnSpawnerEventArg
{
    public int info;
}
