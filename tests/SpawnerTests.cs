using System.Linq;
using UnityEngine;
using Xunit;

public class SpawnerTests : SceneTest
{
    static Transform Ship(string name, System.Action<SteeringBehaviors> setup = null)
    {
        var ship = Engine.Prefab(name);
        ship.AddComponent<Eventer>();
        ship.AddComponent<Health>().MaxHealth = 1;
        ship.AddComponent<CapacitySpawnerTracker>();
        ship.AddComponent<Rigidbody>();
        var steer = ship.AddComponent<SteeringBehaviors>();
        ship.AddComponent<AIMotor>();
        if (setup != null) setup(steer);
        return ship.transform;
    }

    static Transform[] Units(string prefab)
    {
        return Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == prefab + "(Clone)").ToArray();
    }

    static void Kill(Transform unit)
    {
        unit.GetComponent<Health>().SubtHealth(1);
        Object.Destroy(unit.gameObject);
    }

    static EnemySpawner Spawner(string name, Transform enemy, System.Action<EnemySpawner> setup)
    {
        var spawner = Make(name, typeof(Eventer), typeof(EnemySpawner)).GetComponent<EnemySpawner>();
        spawner.Enemy = enemy;
        spawner.SpawnParticles = Engine.Prefab(name + "Sparks").transform;
        setup(spawner);
        return spawner;
    }

    [Fact]
    public void SpawnersKeepTheirEnemiesUpAndTheBossComesWithItsMusic()
    {
        SteeringTests.PathRoot("Lane", PathType.PathTypes.Looped, new Vector3(0f, 0f, 100f), new Vector3(100f, 0f, 100f));
        Spawner("Hive", Ship("Drone"), s => { s.MaxCapacity = 2; s.StartDelay = 1f; s.SpawnDelay = 0.5f; s.PathName = "Lane"; });
        Spawner("Empty", null, s => s.MaxCapacity = 2);
        var gate = Make("Gate", typeof(CubeBossSpawnerTemporary)).GetComponent<CubeBossSpawnerTemporary>();
        gate.boss = Engine.Prefab("Cube").transform;
        gate.MusicPlayer = Make("Music");
        gate.spawnDelay = 12f;

        Engine.Run(1.3f);
        Assert.Empty(Units("Drone"));
        Assert.Single(Units("HiveSparks"));
        var music = Assert.Single(FMOD_StudioSystem.Events);
        Assert.True(music.Playing && music.Volume == 0.2f && music.Parameters["StateChange"] == 0f);
        Engine.Run(1f);
        Assert.Equal(2, Units("Drone").Length);
        Assert.All(Units("Drone"), d => Assert.True(d.GetComponent<SteeringBehaviors>().FollowPathActive));
        Engine.Run(1f);
        Kill(Units("Drone")[0]);
        Assert.Equal(0.4f, music.Parameters["StateChange"]);
        Engine.Run(1f);
        Assert.Equal(2, Units("Drone").Length);
        Engine.Run(9f);
        Assert.Single(Units("Cube"));
        Assert.Equal(1f, music.Parameters["StateChange"]);
        NoErrors();
    }

    [Fact]
    public void SpawnerRefillsInWavesStopsAtItsTotalAndWaitsToBeTurnedOn()
    {
        Spawner("Waves", Ship("Wave"), s => { s.MaxCapacity = 3; s.WaveCount = 2; s.SpawnDelay = 0.1f; });
        Spawner("Once", Ship("Once"), s => { s.MaxCapacity = 3; s.RespawnEnemies = false; s.SpawnDelay = 0.1f; });
        Spawner("Few", Ship("Few"), s => { s.MaxCapacity = 5; s.TotalToSpawn = 3; s.RespawnEnemies = false; s.SpawnDelay = 0.1f; });
        var sleeper = Spawner("Sleeper", Ship("Late"), s => { s.MaxCapacity = 1; s.WaitForStartMessage = true; s.SpawnDelay = 0.1f; });
        Engine.Run(1f);
        Assert.Equal(3, Units("Wave").Length);
        Assert.Equal(3, Units("Once").Length);
        Assert.Equal(3, Units("Few").Length);
        Assert.Empty(Units("Late"));

        Kill(Units("Wave")[0]);
        Kill(Units("Once")[0]);
        Engine.Run(1f);
        Assert.Equal(2, Units("Wave").Length);
        Assert.Equal(2, Units("Once").Length);
        Kill(Units("Wave")[0]);
        Engine.Run(1f);
        Assert.Equal(3, Units("Wave").Length);

        sleeper.GetComponent<Eventer>().Dispatch("TurnOnSpawnerEvent", new TurnOnSpawnerEventArg());
        Engine.Run(1f);
        Assert.Single(Units("Late"));
    }

    [Fact]
    public void SquadFliesBesideItsLeaderAndTheSpawnerGoesAfterItsLosses()
    {
        var squad = Make("Squad", typeof(Eventer), typeof(SquadSpawner)).GetComponent<SquadSpawner>();
        squad.Leader = Ship("Leader", s => { s.MaxSpeed = 10f; s.MoveForwardActive = true; s.moveForwardSettings.Weight = 1f; });
        squad.Follower = Ship("Wing", s => { s.offsetPursueSettings.Deceleration = ArriveSettings.DecelerationSpeed.Fast; s.offsetPursueSettings.Weight = 1f; });
        squad.Offsets.Add(new Vector3(10f, 0f, 0f));
        squad.Offsets.Add(new Vector3(-10f, 0f, 0f));
        int deaths = 0;
        squad.GetComponent<Eventer>().Connect<DeathEventArg>("DeathEvent", a => deaths++);
        Engine.Run(10f);
        Transform leader = Assert.Single(Units("Leader"));
        var slots = Units("Wing").Select(w => leader.InverseTransformPoint(w.position)).OrderBy(p => p.x).ToArray();
        Assert.Equal(2, slots.Length);
        Assert.Equal(-10f, slots[0].x, 0);
        Assert.Equal(10f, slots[1].x, 0);
        Assert.All(slots, p => Assert.InRange(p.z, -5f, 0f));

        Kill(Units("Wing")[0]);
        Engine.Step();
        Assert.True(squad != null && deaths == 0);
        Kill(leader);
        Engine.Step();
        Assert.True(squad == null && deaths == 1);
        NoErrors();
    }

    [Fact]
    public void BossAimsItsTurretsAtThePlayerReportsItsDefeatAndComesOnTheSpawnButton()
    {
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
        var face = Make("Face", boss.transform);
        Make("Mount", face.transform, typeof(TurretShoot)).GetComponent<TurretShoot>().targetTag = "Decoy";
        var gate = Make("Gate", typeof(CubeBossSpawnerTemporary)).GetComponent<CubeBossSpawnerTemporary>();
        gate.boss = boss.transform;
        gate.MusicPlayer = Make("Music");

        Engine.Run(0.5f);
        Input.SetButton("Spawn", true);
        Engine.Step();
        Transform cube = Assert.Single(Units("Cube"));
        Assert.Equal(1f, FMOD_StudioSystem.Events[0].Parameters["StateChange"]);
        Engine.Step();
        Assert.Equal("Player", cube.GetComponentInChildren<TurretShoot>().target.name);
        cube.GetComponent<Health>().SubtHealth(1);
        Assert.Equal(1, defeats);
        NoErrors();
    }
}
