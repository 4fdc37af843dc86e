using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PilotTests : SceneTest
{
    class Probe : Example_StateMachine { public State Now { get { return CurrentState; } } }

    internal static Rigidbody[] Clones(string prefab)
    {
        return Object.FindObjectsOfType(typeof(Rigidbody)).Where(r => r.name == prefab + "(Clone)").Cast<Rigidbody>().ToArray();
    }

    static float Until(System.Func<bool> done, float limit = 10f)
    {
        float start = Time.time;
        while (!done() && Time.time - start < limit) Engine.Step();
        return Time.time - start;
    }

    static GameObject Target(string name, Vector3 at)
    {
        var go = Make(name, typeof(Rigidbody), typeof(SphereCollider));
        go.transform.position = at;
        go.GetComponent<SphereCollider>().radius = 2f;
        return go;
    }

    /// <summary>A pilot with its gun on a child, set up as in the inspector.</summary>
    static T Pilot<T>(string name, Vector3 at, bool moves, System.Action<T> setup = null) where T : StateMachine
    {
        T machine = null;
        SteeringTests.Agent(name, at, s =>
        {
            s.followPathSettings.PathRootName = name + "Path";
            s.GetComponent<AIMotor>().Active = moves;
            machine = s.gameObject.AddComponent<T>();
            Make("Gun", s.transform, typeof(ShootAtTarget)).GetComponent<ShootAtTarget>().Bullet = Engine.Prefab(name + "Shot").AddComponent<Rigidbody>();
            if (setup != null) setup(machine);
        });
        return machine;
    }

    static void Hit(Component pilot, string sourceTag)
    {
        pilot.GetComponent<Eventer>().Dispatch("DamageEvent", new DamageEventArg { damageValue = 1, damageSourceTag = sourceTag });
    }

    [Fact]
    public void WaspsPatrolHuntTheSeenPlayerShootItAndEvadeWhenHit()
    {
        var player = Target("PlayerRoot", new Vector3(0f, 0f, 100f));
        SteeringTests.PathRoot("AlphaPath", PathType.PathTypes.Looped, new Vector3(0f, 0f, 20f), new Vector3(20f, 0f, 20f));
        SteeringTests.PathRoot("BravoPath", PathType.PathTypes.Looped, new Vector3(0f, 0f, -400f), new Vector3(-20f, 0f, -420f));
        var alpha = Pilot<EnemyWasp_StateMachine>("Alpha", Vector3.zero, true, m => m.evadeState.SafeDistance = 100f);
        var bravo = Pilot<EnemyWasp_StateMachine>("Bravo", new Vector3(0f, 0f, -380f), true);
        var lost = Pilot<EnemyWasp_StateMachine>("Lost", new Vector3(500f, 0f, 0f), true);

        Engine.Run(1.2f);
        Assert.True(alpha.Steering.PursuitActive);
        Assert.True(bravo.Steering.FollowPathActive && !bravo.Steering.PursuitActive);
        Rigidbody shot = Assert.Single(Clones("AlphaShot"));
        Assert.True(Vector3.Dot(shot.velocity.normalized, (player.transform.position - shot.transform.position).normalized) > 0.99f);

        Hit(alpha, "PlayerProjectile");
        Assert.True(alpha.Steering.EvadeActive && alpha.Steering.FleeActive && alpha.Steering.WanderActive && !alpha.Steering.PursuitActive);
        Assert.False(alpha.ShootTarget.IsActive);
        float evaded = Until(() => alpha.Steering.FollowPathActive, 20f);
        Assert.InRange(evaded, 5f, 19f);
        Assert.True(Vector3.Distance(alpha.transform.position, player.transform.position) > 100f);
        Assert.True(alpha.ShootTarget.IsActive && !alpha.Steering.EvadeActive);
        Assert.True(Logged(LogType.Log, "FollowPathSettings: Cannot find LostPath"));
        Assert.Equal(new Vector3(500f, 0f, 0f), lost.transform.position);
        NoErrors();
    }

    [Fact]
    public void WaspHuntsOnlyWhatItSeesDodgesWhenTooCloseAndHuntsForItsDuration()
    {
        var player = Target("PlayerRoot", new Vector3(0f, 0f, 50f));
        var wall = Target("Wall", new Vector3(0f, 0f, 25f));
        var wasp = Pilot<EnemyWasp_StateMachine>("Wasp", Vector3.zero, false, m =>
            { m.huntState.HuntDuration = 1f; m.huntState.DodgePlayerDuration = 0.5f; });
        var away = Pilot<EnemyWasp_StateMachine>("Away", new Vector3(0f, 0f, 80f), false);
        Engine.Run(0.5f);
        Assert.False(wasp.Steering.PursuitActive);
        Object.Destroy(wall);
        Assert.True(Until(() => wasp.Steering.PursuitActive) < 0.3f);
        float huntStart = Time.time;
        Assert.False(away.Steering.PursuitActive);
        Hit(wasp, "EnemyProjectile");
        Assert.False(wasp.Steering.EvadeActive);

        player.transform.position = new Vector3(0f, 0f, 3f);
        Engine.Step();
        Assert.True(wasp.Steering.EvadeActive && !wasp.Steering.PursuitActive);
        player.transform.position = new Vector3(0f, 0f, 50f);
        Target("Wall", new Vector3(0f, 0f, 25f));
        Assert.InRange(Until(() => wasp.Steering.PursuitActive), 0.45f, 0.55f);
        // The hunt clock stops while dodging.
        Until(() => !wasp.Steering.PursuitActive);
        Assert.InRange(Time.time - huntStart, 1.45f, 1.55f);
        Engine.Run(1f);
        Assert.False(wasp.Steering.PursuitActive || wasp.Steering.EvadeActive);
    }

    [Fact]
    public void HunterHuntsPassesDivesHeadOnAndEvadesHits()
    {
        Target("PlayerRoot", new Vector3(0f, 0f, 100f));
        var hunter = Pilot<EnemyHunter_StateMachine>("Hunter", Vector3.zero, false, m =>
        {
            m.patrolState.PatrolSpeed = 1f; m.huntState.HuntSpeed = 2f; m.flyStraightState.MoveSpeed = 3f; m.diveState.DiveSpeed = 4f;
            m.evadeState.EvadeSpeed = 5f; m.flyStraightState.FlyStraightDuration = 0.5f; m.evadeState.MinEvadeDuration = 1f; m.evadeState.SafeDistance = 50f;
        });
        System.Func<float> state = () => hunter.Steering.MaxSpeed;
        Engine.Run(0.5f);
        Assert.Equal(2f, state());
        // Within reach of the point 20 ahead of the target: a straight pass, then patrol.
        hunter.transform.position = new Vector3(0f, 0f, 110f);
        Engine.Step();
        Assert.True(state() == 3f && hunter.Steering.MoveForwardActive);
        Engine.Run(0.6f);
        Assert.Equal(1f, state());
        // Ahead of the target and facing it: dive until past it.
        hunter.transform.position = new Vector3(0f, 0f, 150f);
        hunter.transform.forward = Vector3.back;
        Engine.Step();
        Assert.Equal(4f, state());
        hunter.transform.position = new Vector3(0f, 0f, 90f);
        Engine.Step();
        Assert.Equal(2f, state());

        Hit(hunter, "PlayerProjectile");
        Assert.True(state() == 5f && !hunter.ShootTarget.IsActive);
        Engine.Run(1.5f);
        Assert.Equal(5f, state());
        hunter.transform.position = new Vector3(0f, 0f, -100f);
        Engine.Step();
        Assert.True(state() == 1f && hunter.ShootTarget.IsActive);
        NoErrors();
    }

    [Fact]
    public void AllyHuntsEnemiesInViewUntilTheyAreGoneOrTheHuntRunsOut()
    {
        var drone = Make("Drone");
        drone.tag = "Enemy";
        drone.transform.position = new Vector3(0f, 0f, 50f);
        Make("Behind").tag = "Enemy";
        var ally = Pilot<AllySoldier_StateMachine>("Ally", new Vector3(0f, 0f, 10f), false, m =>
            { m.patrolState.MinPatrolTime = 0.5f; m.huntState.HuntDurationMin = 0.5f; m.huntState.HuntDurationMax = 1f; });
        Engine.Step();
        for (int i = 0; i < 2; i++)
        {
            Assert.InRange(Until(() => ally.Steering.SeekActive), 0.45f, 0.65f);
            Assert.True(ally.ShootTarget.IsActive && ally.ShootTarget.Target == drone && ally.Steering.seekSettings.TargetObject == drone);
            Assert.InRange(Until(() => !ally.Steering.SeekActive), 0.95f, 1.05f);
            Assert.False(ally.ShootTarget.IsActive);
        }
        Until(() => ally.Steering.SeekActive);
        Object.Destroy(drone);
        Engine.Run(0.1f);
        Assert.False(ally.Steering.SeekActive || ally.ShootTarget.IsActive);
        Engine.Run(1f);
        Assert.False(ally.Steering.SeekActive);
    }

    [Fact]
    public void ExampleMachineCyclesItsThreeStates()
    {
        var machine = Make("Example", typeof(Probe)).GetComponent<Probe>();
        var seen = new List<State>();
        for (int i = 0; i < 4; i++) { Engine.Step(); seen.Add(machine.Now); }
        Assert.Equal(new State[] { machine.twoState, machine.threeState, machine.oneState, machine.twoState }, seen);
    }

    static ShootAtTarget Gun(string name, Vector3 at, string target, System.Action<ShootAtTarget> setup = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = at;
        var gun = go.AddComponent<ShootAtTarget>();
        gun.TargetName = target;
        gun.Bullet = Engine.Prefab(name + "Shot").AddComponent<Rigidbody>();
        if (setup != null) setup(gun);
        go.SetActive(true);
        return gun;
    }

    [Fact]
    public void GunFiresAtWhatItSeesInArcAndRangeLeadingItOrAtBuildingsAhead()
    {
        Target("Still", new Vector3(0f, 0f, 50f));
        var runner = Target("Runner", new Vector3(100f, 0f, 50f));
        runner.GetComponent<Rigidbody>().velocity = new Vector3(10f, 0f, 0f);
        Target("Block", new Vector3(-30f, 0f, 25f)).layer = LayerMask.NameToLayer("Building");
        Gun("Plain", Vector3.zero, "Still");
        Gun("Far", new Vector3(0f, 0f, -200f), "Still");
        Gun("Back", new Vector3(0f, 0f, 100f), "Still", g => g.ShootAtBuildings = false);
        Gun("Lead", new Vector3(100f, 0f, 0f), "Runner", g => g.LeadTarget = true);
        Gun("Blocked", new Vector3(-60f, 0f, 0f), "Still", g => g.ShootAtBuildings = false);
        Gun("Sentry", new Vector3(-30f, 0f, -30f), "Runner", g => g.FireArc = 30f);
        Engine.Run(1.05f);
        Assert.Equal(new Vector3(0f, 0f, 50f), Assert.Single(Clones("PlainShot")).velocity);
        Assert.Empty(Clones("FarShot"));
        Assert.Empty(Clones("BackShot"));
        SteeringTests.Near(new Vector3(60f, 0f, 50f).normalized * 50f, Assert.Single(Clones("BlockedShot")).velocity);
        Assert.True(Assert.Single(Clones("SentryShot")).velocity.z > 49f);
        Rigidbody lead = Assert.Single(Clones("LeadShot"));
        float miss = float.MaxValue;
        for (int i = 0; i < 90; i++) { Engine.Step(); miss = Mathf.Min(miss, Vector3.Distance(lead.position, runner.transform.position)); }
        Assert.True(miss < 1f, "missed by " + miss);
    }

    [Fact]
    public void TurretFiresInArcAndSightAndTriesAgainAfterAnEmptyShot()
    {
        var target = Target("Target", new Vector3(0f, 0f, 400f));
        var turret = Make("Turret", typeof(TurretShoot)).GetComponent<TurretShoot>();
        turret.bullet = Engine.Prefab("Shell").AddComponent<Rigidbody>();
        turret.target = target.transform;
        Engine.Run(1f);
        Assert.Empty(Clones("Shell"));
        target.transform.position = new Vector3(0f, 0f, 100f);
        Engine.Run(0.2f);
        Assert.Equal(new Vector3(0f, 0f, 50f), Assert.Single(Clones("Shell")).velocity);
        target.transform.position = new Vector3(0f, 0f, -100f);
        Engine.Run(1f);
        Assert.Single(Clones("Shell"));
    }

    [Fact]
    public void BomberDropsOneBombEveryDropRate()
    {
        var bomber = Make("Bomber", typeof(DropBomb));
        bomber.transform.position = new Vector3(5f, 10f, 0f);
        bomber.GetComponent<DropBomb>().dropRate = 1f;
        bomber.GetComponent<DropBomb>().bomb = Engine.Prefab("Bomb").AddComponent<Rigidbody>();
        Engine.Run(3.5f);
        Assert.Equal(3, Clones("Bomb").Length);
        Assert.All(Clones("Bomb"), b => Assert.Equal(new Vector3(5f, 10f, 0f), b.position));
    }
}
