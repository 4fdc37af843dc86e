/*
 * Exercises the enemy and ally state machines, the example machine, and the gun, turret and bomber
 * components. Pilot builds an agent, names its path root after the pilot, sets whether its motor
 * moves, and adds the machine plus a gun child whose bullet prefab is named after the pilot. Shot
 * can then find the single fired clone by that name. Hit dispatches a one-point DamageEvent with a
 * chosen source tag, and tests read state changes through the active steering behaviours, MaxSpeed
 * and the shooter's active flag.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using PT = PathType.PathTypes;

public class PilotTests : AgentScene
{
    /// <summary>
    /// Exposes the protected CurrentState so a test can see which state the example machine is in.
    /// </summary>
    class Probe : Example_StateMachine { public State Now { get { return CurrentState; } } }

    static T Pilot<T>(string name, Vector3 at, bool moves, System.Action<T> setup = null) where T : StateMachine
    {
        T machine = null;
        // The machine is assigned inside this callback, so it is only non-null once Agent has run
        // the callback.
        Agent(name, at, s =>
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

    static Rigidbody Shot(string gun)
    {
        // Fails unless exactly one clone of this gun's shot exists.
        return Assert.Single(Clones(gun + "Shot")).GetComponent<Rigidbody>();
    }

    [Fact]
    public void WaspsPatrolHuntShootAndEvadeWhenHit()
    {
        var player = Ball("PlayerRoot", V(0, 0, 100));
        PathRoot("AlphaPath", PT.Looped, V(0, 0, 20), V(20, 0, 20));
        PathRoot("BravoPath", PT.Looped, V(0, 0, -400), V(-20, 0, -420));
        // Alpha has to get more than 100 units from the player before its evasion can end.
        var alpha = Pilot<EnemyWasp_StateMachine>("Alpha", Vector3.zero, true, m => m.evadeState.SafeDistance = 100f);
        var bravo = Pilot<EnemyWasp_StateMachine>("Bravo", V(0, 0, -380), true);
        // Lost has no LostPath, so it logs that and is expected to stay where it spawned.
        var lost = Pilot<EnemyWasp_StateMachine>("Lost", V(500, 0, 0), true);

        Engine.Run(1.2f);
        var steer = alpha.Steering;
        Assert.True(steer.PursuitActive);
        Assert.True(bravo.Steering.FollowPathActive && !bravo.Steering.PursuitActive);
        Rigidbody shot = Shot("Alpha");
        // A cosine above 0.99 means the shot travels within about 8 degrees of the line to the
        // player.
        Assert.True(Vector3.Dot(shot.velocity.normalized, (player.transform.position - shot.transform.position).normalized) > 0.99f);

        // A hit from a player projectile switches alpha to evading: evade, flee and wander turn
        // on, while pursuit and firing turn off.
        Hit(alpha, "PlayerProjectile");
        Assert.True(steer.EvadeActive && steer.FleeActive && steer.WanderActive && !steer.PursuitActive);
        Assert.False(alpha.ShootTarget.IsActive);
        // Evasion is expected to last between 5 s and 19 s. It ends with the wasp beyond its
        // 100-unit safe distance and firing again.
        Assert.InRange(Until(() => steer.FollowPathActive, 20f), 5f, 19f);
        Assert.True(Vector3.Distance(alpha.transform.position, player.transform.position) > 100f);
        Assert.True(alpha.ShootTarget.IsActive && !steer.EvadeActive);
        Assert.True(Logged(LogType.Log, "FollowPathSettings: Cannot find LostPath"));
        Assert.Equal(V(500, 0, 0), lost.transform.position);
        NoErrors();
    }

    [Fact]
    public void WaspHuntsWhatItSeesDodgesAndGivesUp()
    {
        var player = Ball("PlayerRoot", V(0, 0, 50));
        var wall = Ball("Wall", V(0, 0, 25));
        var wasp = Pilot<EnemyWasp_StateMachine>("Wasp", Vector3.zero, false, m =>
            { m.huntState.HuntDuration = 1f; m.huntState.DodgePlayerDuration = 0.5f; });
        // The wall between the wasp and the player hides the player, so the wasp does not hunt
        // while the wall stands.
        Engine.Run(0.5f);
        Assert.False(wasp.Steering.PursuitActive);
        Object.Destroy(wall);
        Assert.True(Until(() => wasp.Steering.PursuitActive) < 0.3f);
        float huntStart = Time.time;
        // A hit tagged as an enemy projectile does not start evasion.
        Hit(wasp, "EnemyProjectile");
        Assert.False(wasp.Steering.EvadeActive);

        // Bringing the player within 3 units makes the wasp dodge instead of pursue. With the
        // player back at 50 behind a new wall, pursuit resumes once the 0.5 s dodge is over.
        player.transform.position = V(0, 0, 3);
        Engine.Step();
        Assert.True(wasp.Steering.EvadeActive && !wasp.Steering.PursuitActive);
        player.transform.position = V(0, 0, 50);
        Ball("Wall", V(0, 0, 25));
        Assert.InRange(Until(() => wasp.Steering.PursuitActive), 0.45f, 0.55f);
        // The hunt clock stops while dodging.
        Until(() => !wasp.Steering.PursuitActive);
        // One second of hunting plus the 0.5 s dodge puts the end of the hunt about 1.5 s after
        // huntStart.
        Assert.InRange(Time.time - huntStart, 1.45f, 1.55f);
        Engine.Run(1f);
        // After the hunt, with the player hidden, neither pursuit nor evasion returns within a
        // second.
        Assert.False(wasp.Steering.PursuitActive || wasp.Steering.EvadeActive);
    }

    [Fact]
    public void HunterHuntsPassesDivesHeadOnAndEvadesHits()
    {
        Ball("PlayerRoot", V(0, 0, 100));
        // Each state sets its own speed, which tells the state.
        var hunter = Pilot<EnemyHunter_StateMachine>("Hunter", Vector3.zero, false, m =>
        {
            m.patrolState.PatrolSpeed = 1f; m.huntState.HuntSpeed = 2f; m.flyStraightState.MoveSpeed = 3f; m.diveState.DiveSpeed = 4f;
            m.evadeState.EvadeSpeed = 5f; m.flyStraightState.FlyStraightDuration = 0.5f; m.evadeState.MinEvadeDuration = 1f; m.evadeState.SafeDistance = 50f;
        });
        // Places and faces the hunter, runs for the given seconds, and returns the steering's
        // MaxSpeed.
        System.Func<Vector3, Vector3, float, float> state = (at, forward, seconds) =>
        {
            hunter.transform.position = at;
            hunter.transform.forward = forward;
            Engine.Run(seconds);
            return hunter.Steering.MaxSpeed;
        };
        // The expected sequence starts with hunt at the origin facing the player. Next comes fly
        // straight just past it at z 110, then patrol once the 0.5 s straight flight is over. It
        // ends with a dive when facing back from z 150, and hunt again at z 90.
        Assert.Equal(2f, state(Vector3.zero, Vector3.forward, 0.5f));
        Assert.Equal(3f, state(V(0, 0, 110), Vector3.forward, 0.02f));
        Assert.Equal(1f, state(V(0, 0, 110), Vector3.forward, 0.6f));
        Assert.Equal(4f, state(V(0, 0, 150), Vector3.back, 0.02f));
        Assert.Equal(2f, state(V(0, 0, 90), Vector3.back, 0.02f));

        Hit(hunter, "PlayerProjectile");
        Assert.False(hunter.ShootTarget.IsActive);
        // After the hit the hunter evades at speed 5 through its 1 s minimum. Placed 200 units
        // from the player, beyond the 50-unit safe distance, it goes back to patrol and firing.
        Assert.Equal(5f, state(V(0, 0, 90), Vector3.back, 1.5f));
        Assert.Equal(1f, state(V(0, 0, -100), Vector3.back, 0.02f));
        Assert.True(hunter.ShootTarget.IsActive);
        NoErrors();
    }

    [Fact]
    public void AllyHuntsEnemiesInViewUntilGoneOrTimedOut()
    {
        var drone = Make("Drone");
        drone.tag = "Enemy";
        drone.transform.position = V(0, 0, 50);
        // Behind stays at the origin, behind the ally at z 10, and is never the chosen target.
        Make("Behind").tag = "Enemy";
        // Found after the nearer drone, also in view: the ally takes the nearest.
        var farther = Make("Farther");
        farther.tag = "Enemy";
        farther.transform.position = V(0, 0, 100);
        var ally = Pilot<AllySoldier_StateMachine>("Ally", V(0, 0, 10), false, m =>
        {
            m.patrolState.MinPatrolTime = 0.5f; m.huntState.HuntDurationMin = 0.5f; m.huntState.HuntDurationMax = 1f;
            m.patrolState.PatrolSpeed = 20f; m.huntState.HuntSpeed = 60f; m.huntState.CheckForNewTargetInterval = 0f;
        });
        Engine.Step();
        // Each round patrols at speed 20 for about 0.5 s. It then seeks and shoots the drone at
        // speed 60 for about 1 s before patrolling again.
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(20f, ally.Steering.MaxSpeed);
            Assert.InRange(Until(() => ally.Steering.SeekActive), 0.45f, 0.65f);
            Assert.True(ally.ShootTarget.IsActive && ally.ShootTarget.Target == drone && ally.Steering.seekSettings.TargetObject == drone);
            Assert.Equal(60f, ally.Steering.MaxSpeed);
            Assert.InRange(Until(() => !ally.Steering.SeekActive), 0.95f, 1.05f);
            Assert.False(ally.ShootTarget.IsActive);
        }
        Until(() => ally.Steering.SeekActive);
        Engine.Run(0.6f);
        Object.Destroy(drone);
        Engine.Run(0.1f);
        // A lost target ends the hunt at once; the patrol looks for the next in its own time.
        Assert.False(ally.Steering.SeekActive || ally.ShootTarget.IsActive);
        // With the farther enemy also gone, a full second passes with no new hunt.
        Object.Destroy(farther);
        Engine.Run(1f);
        Assert.False(ally.Steering.SeekActive);
    }

    [Fact]
    public void ExampleMachineCyclesItsThreeStates()
    {
        var machine = Make("Example", typeof(Probe)).GetComponent<Probe>();
        var seen = new List<State>();
        for (int i = 0; i < 4; i++) { Engine.Step(); seen.Add(machine.Now); }
        // The first step already lands in twoState, so the order runs two, three, one and then
        // wraps back to two.
        Assert.Equal(new State[] { machine.twoState, machine.threeState, machine.oneState, machine.twoState }, seen);
    }

    [Fact]
    public void GunFiresAtWhatItSeesLeadingOrAtBuildings()
    {
        Ball("Still", V(0, 0, 50));
        var runner = Ball("Runner", V(100, 0, 50));
        runner.GetComponent<Rigidbody>().velocity = V(10, 0, 0);
        Ball("Block", V(-30, 0, 25)).layer = LayerMask.NameToLayer("Building");
        // Builds a gun at a position aimed at the named target. Each gun gets its own bullet
        // prefab, so each gun's shots can be told apart.
        System.Action<string, Vector3, string, System.Action<ShootAtTarget>> gun = (name, at, target, setup) => Build<ShootAtTarget>(name, at, g =>
            { g.TargetName = target; g.Bullet = Engine.Prefab(name + "Shot").AddComponent<Rigidbody>(); setup(g); }, typeof(ShootAtTarget));
        gun("Plain", Vector3.zero, "Still", g => { });
        gun("Far", V(0, 0, -200), "Still", g => { });
        gun("Lead", V(100, 0, 0), "Runner", g => g.LeadTarget = true);
        gun("Blocked", V(-60, 0, 0), "Still", g => g.ShootAtBuildings = false);
        gun("Sentry", V(-30, 0, -30), "Runner", g => g.FireArc = 30f);
        // Crossing faster than the bullet flies, it can't be led and is fired at where it is.
        Ball("Crosser", V(-50, 200, 60)).GetComponent<Rigidbody>().velocity = V(100, 0, 0);
        gun("Chaser", V(0, 200, 0), "Crosser", g => g.LeadTarget = true);
        Engine.Run(1.05f);
        // Plain's (0, 0, 50) velocity shows bullets fly at 50. The Chaser's shot keeps that speed
        // even though its target cannot be led.
        Assert.Equal(50f, Shot("Chaser").velocity.magnitude, 3);
        Assert.Equal(V(0, 0, 50), Shot("Plain").velocity);
        // Far, 250 units from its target, fires nothing in this time.
        Assert.Empty(Clones("FarShot"));
        // Block lies on the line from Blocked to Still, yet with ShootAtBuildings off Blocked is
        // expected to fire at Still anyway: (60, 0, 50) scaled to speed 50.
        Near(V(60, 0, 50).normalized * 50f, Shot("Blocked").velocity);
        // With Runner outside its 30 degree arc, the Sentry's shot still goes almost straight
        // along +z, where Block stands.
        Assert.True(Shot("Sentry").velocity.z > 49f);
        Rigidbody lead = Shot("Lead");
        float miss = float.MaxValue;
        // Over 90 more steps, the led shot is expected to pass within 1 unit of the moving Runner.
        for (int i = 0; i < 90; i++) { Engine.Step(); miss = Mathf.Min(miss, Vector3.Distance(lead.transform.position, runner.transform.position)); }
        Assert.True(miss < 1f);
    }

    [Fact]
    public void TurretTriesAgainAfterARayThatHitsNothing()
    {
        var target = Ball("Target", V(0, 0, 400));
        var turret = Make("Turret", typeof(TurretShoot)).GetComponent<TurretShoot>();
        turret.bullet = Engine.Prefab("TurretShot").AddComponent<Rigidbody>();
        turret.target = target.transform;
        // At 400 units the turret fires no shot in a second. Once the target is at 100, it fires
        // at speed 50 within 0.2 s.
        Engine.Run(1f);
        Assert.Empty(Clones("TurretShot"));
        target.transform.position = V(0, 0, 100);
        Engine.Run(0.2f);
        Assert.Equal(V(0, 0, 50), Shot("Turret").velocity);
    }

    [Fact]
    public void BomberDropsOneBombEveryDropRate()
    {
        var bomber = Make("Bomber", typeof(DropBomb)).GetComponent<DropBomb>();
        bomber.transform.position = V(5, 10, 0);
        bomber.dropRate = 1f;
        bomber.bomb = Engine.Prefab("Bomb").AddComponent<Rigidbody>();
        // With dropRate 1, 3.5 s gives three drops, each spawned at the bomber's position.
        Engine.Run(3.5f);
        Assert.Equal(3, Clones("Bomb").Length);
        Assert.All(Clones("Bomb"), b => Assert.Equal(V(5, 10, 0), b.position));
    }
}
