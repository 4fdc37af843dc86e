/*
 * Checks what follows when objects die or are destroyed: explosions and wrecks where they belong,
 * linked objects removed along with them, the player-loss event sent once, and removal by contact,
 * by timer or by a hulk's trigger. Clones gathers the positions of instantiated copies by their
 * (Clone) name, so the tests can check where each effect appeared.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static DamageTests;

public class DeathTests : SceneTest
{
    static Vector3[] Clones(string name)
    {
        return Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>()
            .Where(t => t.name == name + "(Clone)").Select(t => t.position).ToArray();
    }

    [Fact]
    public void ShipKilledThroughItsTurretBlowsUpAndSetsOffTheRest()
    {
        var tracker = Make("Tracker", typeof(Eventer));
        tracker.tag = "Tracker";
        int losses = 0;
        // losses counts each PlayerLossEvent that reaches the Tracker-tagged object.
        tracker.GetComponent<Eventer>().Connect<PlayerLossEventArg>("PlayerLossEvent", a => losses++);
        var shield = Make("Shield");

        var ship = Off("Ship", typeof(Eventer), typeof(Health), typeof(ExplodeOnDeath), typeof(CreateDestroyedModelOnDeath),
            typeof(DestroyTargetOnDeath), typeof(LoseWhenDestroyed));
        ship.transform.position = new Vector3(0f, 0f, 10f);
        ship.GetComponent<Health>().MaxHealth = 50;
        ship.GetComponent<ExplodeOnDeath>().explosion = Engine.Prefab("Boom").transform;
        ship.GetComponent<ExplodeOnDeath>().Offset = new Vector3(0f, 2f, 0f);
        ship.GetComponent<CreateDestroyedModelOnDeath>().DestroyedPrefab = Engine.Prefab("Wreck").transform;
        ship.GetComponent<DestroyTargetOnDeath>().TargetObj = shield.transform;
        // The turret has 2 max health and takes its parent with it when it dies; the ship itself
        // is never hit.
        var turret = Make("Turret", ship.transform, typeof(Eventer), typeof(Health), typeof(DestroyParentOnDeath));
        turret.GetComponent<Health>().MaxHealth = 2;
        ship.SetActive(true);
        // An escort with no Health of its own: its LoseWhenDestroyed has nothing to listen to.
        var escort = Make("Escort", typeof(DestroyOnFriendDeath), typeof(LoseWhenDestroyed));
        escort.GetComponent<DestroyOnFriendDeath>().Friend = ship;
        Engine.Step();

        Hit(turret, 3);
        Engine.Step();
        Assert.True(ship == null && turret == null && shield == null);
        // The boom sits at the ship's z 10 plus the (0, 2, 0) offset, and the wreck at the ship's
        // own position.
        Assert.Equal(new[] { new Vector3(0f, 2f, 10f) }, Clones("Boom"));
        Assert.Equal(new[] { new Vector3(0f, 0f, 10f) }, Clones("Wreck"));
        Assert.Equal(1, losses);
        // The escort goes one step after the ship, and its own LoseWhenDestroyed adds no loss.
        Assert.True(escort != null);
        Engine.Step();
        Assert.True(escort == null);
        Assert.Equal(1, losses);
        NoErrors();
    }

    [Fact]
    public void MissileAndMineAreGoneOnContactExplodingWhereTheyHit()
    {
        var boom = Engine.Prefab("Boom").transform;
        Sphere(Make("Wall"), Vector3.zero);
        var missile = Make("Missile", typeof(Rigidbody), typeof(ExplodeOnDeath), typeof(DestroySelfOnCollision));
        // The missile hits the wall face at z -0.5 and explodes there; the mine is a trigger and
        // explodes at its own centre when the two 0.5 spheres first touch, one unit from the
        // wall's centre, at x 1.
        Sphere(missile, new Vector3(0f, 0f, -3f));
        missile.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 25f);
        missile.GetComponent<ExplodeOnDeath>().explosion = boom;
        var mine = Make("Mine", typeof(Rigidbody), typeof(ExplodeOnDeath), typeof(DestroySelfOnCollision));
        Sphere(mine, new Vector3(3f, 0f, 0f), 0.5f, true);
        mine.GetComponent<Rigidbody>().velocity = new Vector3(-25f, 0f, 0f);
        mine.GetComponent<ExplodeOnDeath>().explosion = boom;
        mine.GetComponent<DestroySelfOnCollision>().OnTrigger = true;
        // A dud without ExplodeOnDeath: it goes all the same, with no explosion.
        var dud = Make("Dud", typeof(Rigidbody), typeof(DestroySelfOnCollision));
        Sphere(dud, new Vector3(0f, 3f, 0f));
        dud.GetComponent<Rigidbody>().velocity = new Vector3(0f, -25f, 0f);

        Engine.Run(0.1f);
        // All three are gone, but only two explosions exist, as the dud has none.
        Assert.True(missile == null && mine == null && dud == null);
        Vector3[] booms = Clones("Boom");
        Assert.Equal(2, booms.Length);
        Assert.Contains(new Vector3(0f, 0f, -0.5f), booms);
        Assert.Contains(new Vector3(1f, 0f, 0f), booms);
        NoErrors();
    }

    [Fact]
    public void TimerRemovesTheObjectOnlyWhenItRunsOut()
    {
        var shell = Make("Shell", typeof(DestroySelfTimer));
        shell.GetComponent<DestroySelfTimer>().Timer = 0.5f;
        // 0.45 s is short of the 0.5 timer and 0.55 s is past it.
        Engine.Run(0.45f);
        Assert.True(shell != null);
        Engine.Run(0.1f);
        Assert.True(shell == null);
    }

    [Fact]
    public void HulkKillsOnlyTheEnvironmentItTouches()
    {
        var deaths = new List<string>();
        GameObject Thing(string name, string tag, Vector3 at, bool eventer = true)
        {
            var go = Make(name);
            go.tag = tag;
            Sphere(go, at);
            if (eventer) go.AddComponent<Eventer>().Connect<DeathEventArg>("DeathEvent", a => deaths.Add(name));
            return go;
        }
        // Only Tower is Environment-tagged, has an Eventer and lies inside the radius-2 trigger:
        // Far at 9 is out of reach, Ally is untagged, and Rubble has no Eventer yet must cause no
        // error.
        Thing("Tower", "Environment", new Vector3(1f, 0f, 0f));
        Thing("Far", "Environment", new Vector3(9f, 0f, 0f));
        Thing("Ally", "Untagged", new Vector3(0f, 1f, 0f));
        Thing("Rubble", "Environment", new Vector3(-1f, 0f, 0f), false);
        var hulk = Make("Hulk", typeof(Rigidbody), typeof(HulkOut));
        Sphere(hulk, Vector3.zero, 2f, true);

        Engine.Run(0.2f);
        Assert.Equal(new[] { "Tower" }, deaths);
        NoErrors();
    }
}
