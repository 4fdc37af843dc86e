/*
 * Tests enemy spawning on top of AgentScene: EnemySpawner keeping a number of ships alive, with
 * waves, totals and a start message, a squad spawner holding formation, and a temporary cube-boss
 * spawner that also drives the music state. Ship builds enemy prefabs through Engine.Prefab with
 * health, steering and motor components. Kill takes a unit's health to zero before destroying it,
 * and Spawner fills the fields all spawner tests share before each test's own setup runs. Tests
 * advance time with Engine.Run and count spawned copies by their "(Clone)" names through Clones.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using PT = PathType.PathTypes;

public class SpawnerTests : AgentScene
{
    static Transform Ship(string name, System.Action<SteeringBehaviors> setup = null)
    {
        var ship = Engine.Prefab(name);
        foreach (var t in new[] { typeof(Eventer), typeof(Health), typeof(CapacitySpawnerTracker), typeof(Rigidbody), typeof(SteeringBehaviors), typeof(AIMotor) })
            ship.AddComponent(t);
        // MaxHealth 1 lets Kill finish a ship with one point of damage; setup runs on the prefab's
        // SteeringBehaviors, so every clone starts with those settings.
        ship.GetComponent<Health>().MaxHealth = 1;
        if (setup != null) setup(ship.GetComponent<SteeringBehaviors>());
        return ship.transform;
    }

    static void Kill(Transform unit)
    {
        // Health goes to zero before Destroy, so the kill passes through Health and not only
        // object removal; the squad test counts on this for its DeathEvent.
        unit.GetComponent<Health>().SubtHealth(1);
        Object.Destroy(unit.gameObject);
    }

    static EnemySpawner Spawner(string name, Transform enemy, System.Action<EnemySpawner> setup)
    {
        var spawner = Make(name, typeof(Eventer), typeof(EnemySpawner)).GetComponent<EnemySpawner>();
        spawner.Enemy = enemy;
        spawner.SpawnParticles = Engine.Prefab(name + "Sparks").transform;
        // A short default delay; setup runs afterwards and may overwrite it, as the Hive spawner
        // does.
        spawner.SpawnDelay = 0.1f;
        setup(spawner);
        return spawner;
    }

    [Fact]
    public void SpawnersKeepEnemiesUpAndTheBossComes()
    {
        PathRoot("Lane", PT.Looped, V(0, 0, 100), V(100, 0, 100));
        // Hive waits 1 s, then spawns every 0.5 s up to two drones on Lane; Empty has no enemy
        // prefab and must not make the test log an error.
        Spawner("Hive", Ship("Drone"), s => { s.MaxCapacity = 2; s.StartDelay = 1f; s.SpawnDelay = 0.5f; s.PathName = "Lane"; });
        Spawner("Empty", null, s => s.MaxCapacity = 2);
        // Player and Decoy are both tagged; the boss turret's targetTag says Decoy, yet the test
        // expects it to aim at Player.
        Make("Player").tag = "Player";
        Make("Decoy").tag = "Decoy";
        var tracker = Make("Tracker", typeof(Eventer));
        tracker.tag = "Tracker";
        int defeats = 0;
        tracker.GetComponent<Eventer>().Connect<BossDefeatedEventArg>("BossDefeatedEvent", a => defeats++);
        var boss = Engine.Prefab("Cube");
        boss.AddComponent<Eventer>();
        boss.AddComponent<Health>().MaxHealth = 1;
        boss.AddComponent<CubeBoss>();
        Make("Mount", Make("Face", boss.transform).transform, typeof(TurretShoot)).GetComponent<TurretShoot>().targetTag = "Decoy";
        // The gate counts down spawnDelay of 12 s and plays music on the Music object; pressing
        // Spawn brings the boss early.
        var gate = Make("Gate", typeof(CubeBossSpawnerTemporary)).GetComponent<CubeBossSpawnerTemporary>();
        gate.boss = boss.transform;
        gate.MusicPlayer = Make("Music");
        gate.spawnDelay = 12f;

        // At 1.3 s the hive has shown its spawn sparks but no drone yet, so the particles come
        // ahead of the enemy; the music is playing at 0.2 with StateChange 0.
        Engine.Run(1.3f);
        Assert.Empty(Clones("Drone"));
        Assert.Single(Clones("HiveSparks"));
        var music = Assert.Single(FMOD_StudioSystem.Events);
        Assert.True(music.Playing && music.Volume == 0.2f && music.Parameters["StateChange"] == 0f);
        // By 2.3 s both drones exist and follow the path.
        Engine.Run(1f);
        Assert.Equal(2, Clones("Drone").Length);
        Assert.All(Clones("Drone"), d => Assert.True(d.GetComponent<SteeringBehaviors>().FollowPathActive));
        // A lost drone is replaced within a second, and by then StateChange reads 0.4.
        Kill(Clones("Drone")[0]);
        Engine.Run(1f);
        Assert.Equal(2, Clones("Drone").Length);
        Assert.Equal(0.4f, music.Parameters["StateChange"]);

        // Spawn brings one cube within 0.05 s and switches StateChange to 1.
        Input.SetButton("Spawn", true);
        Engine.Run(0.05f);
        Transform cube = Assert.Single(Clones("Cube"));
        Assert.Equal(1f, music.Parameters["StateChange"]);
        Assert.Equal("Player", cube.GetComponentInChildren<TurretShoot>().target.name);
        // Killing the boss raises one BossDefeatedEvent on the Tracker-tagged object.
        Kill(cube);
        Assert.Equal(1, defeats);
        // The countdown goes on once the boss is gone and brings the next one.
        Engine.Run(1f);
        Assert.Equal(0.4f, music.Parameters["StateChange"]);
        // About 12 s after the start the next cube appears, matching spawnDelay counted from the
        // beginning.
        Engine.Run(8f);
        Assert.Single(Clones("Cube"));
        Assert.Equal(1f, music.Parameters["StateChange"]);
        NoErrors();
    }

    [Fact]
    public void SpawnerRefillsInWavesStopsAtTotalAndWaits()
    {
        Spawner("Waves", Ship("Wave"), s => { s.MaxCapacity = 3; s.WaveCount = 2; });
        Spawner("Once", Ship("Once"), s => { s.MaxCapacity = 3; s.RespawnEnemies = false; });
        // Few stops at TotalToSpawn 3 though its capacity is 5.
        Spawner("Few", Ship("Few"), s => { s.MaxCapacity = 5; s.TotalToSpawn = 3; s.RespawnEnemies = false; });
        // Sleeper spawns nothing until a TurnOnSpawnerEvent reaches its Eventer.
        var sleeper = Spawner("Sleeper", Ship("Late"), s => { s.MaxCapacity = 1; s.WaitForStartMessage = true; });
        Engine.Run(1f);
        Assert.All(new[] { "Wave", "Once", "Few" }, n => Assert.Equal(3, Clones(n).Length));
        Assert.Empty(Clones("Late"));

        Kill(Clones("Wave")[0]);
        Kill(Clones("Once")[0]);
        Engine.Run(1f);
        // Waves waits for WaveCount losses before refilling: one loss leaves 2, a second brings it
        // back to 3; Once, with respawning off, stays at 2.
        Assert.Equal(2, Clones("Wave").Length);
        Assert.Equal(2, Clones("Once").Length);
        Kill(Clones("Wave")[0]);
        Engine.Run(1f);
        Assert.Equal(3, Clones("Wave").Length);

        sleeper.GetComponent<Eventer>().Dispatch("TurnOnSpawnerEvent", new TurnOnSpawnerEventArg());
        Engine.Run(1f);
        Assert.Single(Clones("Late"));
    }

    [Fact]
    public void SquadHoldsItsOffsetsAndDiesAfterItsLosses()
    {
        var squad = Make("Squad", typeof(Eventer), typeof(SquadSpawner)).GetComponent<SquadSpawner>();
        // The leader drives straight ahead at up to 10; each follower uses offset pursue with fast
        // deceleration toward one entry of Offsets.
        squad.Leader = Ship("Leader", s => { s.MaxSpeed = 10f; s.MoveForwardActive = true; s.moveForwardSettings.Weight = 1f; });
        squad.Follower = Ship("Wing", s => { s.offsetPursueSettings.Deceleration = ArriveSettings.DecelerationSpeed.Fast; s.offsetPursueSettings.Weight = 1f; });
        squad.Offsets.Add(V(10, 0, 0));
        squad.Offsets.Add(V(-10, 0, 0));
        int deaths = 0;
        squad.GetComponent<Eventer>().Connect<DeathEventArg>("DeathEvent", a => deaths++);
        Engine.Run(10f);
        Transform leader = Assert.Single(Clones("Leader"));
        // Positions are taken in the leader's local space and sorted by x, so the wings sit near x
        // -10 and 10 and trail by at most 5.
        var slots = Clones("Wing").Select(w => leader.InverseTransformPoint(w.position)).OrderBy(p => p.x).ToArray();
        Assert.Equal(-10f, slots[0].x, 0);
        Assert.Equal(10f, slots[1].x, 0);
        Assert.All(slots, p => Assert.InRange(p.z, -5f, 0f));

        // Losing a follower keeps the squad alive; losing the leader destroys the squad object and
        // raises one DeathEvent.
        Kill(Clones("Wing")[0]);
        Engine.Step();
        Assert.True(squad != null && deaths == 0);
        Kill(leader);
        Engine.Step();
        Assert.True(squad == null && deaths == 1);
        NoErrors();
    }
}
