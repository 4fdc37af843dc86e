/*
 * Checks how damage, healing and death travel through Eventer messages: projectiles and hit-scan
 * bullets send DamageEvent, Health applies it and sends death, and feedback components answer with
 * fire, debris, tick marks, beams and sounds. The helpers build objects inactive so their fields
 * are set before Awake, dispatch damage straight to an Eventer, place sphere colliders, and
 * compare positions within a small tolerance. DeathTests uses these helpers through a static
 * import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DamageTests : SceneTest
{
    /// <summary>Built inactive, so the fields set before SetActive(true) are there for Awake, as the inspector sets them.</summary>
    internal static GameObject Off(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    internal static void Hit(GameObject target, int damage)
    {
        // Skips any collider and goes straight to the target's Eventer, so the damage reaches
        // whatever is connected to DamageEvent on that object.
        target.GetComponent<Eventer>().Dispatch("DamageEvent", new DamageEventArg { damageValue = damage });
    }

    internal static void At(Vector3 expected, Vector3 actual)
    {
        // Vectors count as equal within a thousandth of a unit, which absorbs float error from
        // physics and transforms.
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual);
    }

    internal static SphereCollider Sphere(GameObject go, Vector3 at, float radius = 0.5f, bool trigger = false)
    {
        go.transform.position = at;
        var c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    [Fact]
    public void ProjectileHurtsTheEnemyAndTheHealerMendsIt()
    {
        var drone = Off("Drone", typeof(Eventer), typeof(Health), typeof(FireFeedback), typeof(Rigidbody));
        drone.tag = "Enemy";
        drone.GetComponent<Health>().MaxHealth = 10;
        var fire = Make("Fire", drone.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        drone.GetComponent<FireFeedback>().fire = fire;
        // With MaxHealthDivision 2 and max health 10, the fire is expected on at 4 health and off
        // again at 10.
        drone.GetComponent<FireFeedback>().MaxHealthDivision = 2f;
        var hull = Make("Hull", drone.transform);
        Sphere(hull, Vector3.zero, 1f);
        drone.SetActive(true);

        var bolt = Make("Bolt", typeof(Rigidbody), typeof(DamageOnCollision));
        bolt.tag = "PlayerProjectile";
        // The bolt starts 3 units in front of the hull and flies at it at 30 units a second, so it
        // hits within the first 0.1 s; the rock at z 6 lies beyond the hull.
        Sphere(bolt, new Vector3(0f, 0f, -3f));
        bolt.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 30f);
        bolt.GetComponent<DamageOnCollision>().Damage = 6;
        Sphere(Make("Rock"), new Vector3(0f, 0f, 6f));

        var medic = Make("Medic", typeof(LineRenderer), typeof(HealOnCollision));
        Sphere(medic, new Vector3(10f, 0f, 0f), 3f, true);
        var heal = medic.GetComponent<HealOnCollision>();
        heal.TargetName = "Hull";
        heal.HealDelay = 0.5f;
        heal.HealAmnt = 4;

        // The hit tick mark exists after 0.1 s and is gone by 0.4 s; 6 damage takes the drone from
        // 10 to 4.
        Engine.Run(0.1f);
        Assert.NotNull(GameObject.Find("HUDHitTickMark(Clone)").GetComponent<UISprite>());
        Engine.Run(0.3f);
        Assert.Null(GameObject.Find("HUDHitTickMark(Clone)"));
        Health health = drone.GetComponent<Health>();
        Assert.Equal(4, health.GetCurrentHealth());
        Assert.True(fire.enableEmission);

        // At x 8 the unit-radius hull is 2 from the medic, inside its trigger of radius 3.
        drone.transform.position = new Vector3(8f, 0f, 0f);
        Engine.Run(1.2f);
        // Heals of 4 every 0.5 s from 4 would pass 10 by the second tick, and the result is
        // expected to stop at the maximum of 10.
        Assert.Equal(10, health.GetCurrentHealth());
        Assert.False(fire.enableEmission);
        At(hull.transform.position, medic.GetComponent<LineRenderer>().positions[1]);
        NoErrors();
    }

    [Fact]
    public void DeathGoesOutOnceAndDownToTheChildrenOnlyWhenAsked()
    {
        var deaths = new List<string>();
        // Ship A sends its death down to its children and B does not; each Eventer records its
        // object's name on DeathEvent, copied into n for the closure.
        GameObject Ship(string name, bool down)
        {
            var ship = Off(name, typeof(Eventer), typeof(Health));
            ship.GetComponent<Health>().MaxHealth = 3;
            ship.GetComponent<Health>().DispatchDeathDown = down;
            Make(name + "Pod", ship.transform, typeof(Eventer));
            ship.SetActive(true);
            foreach (var e in ship.GetComponentsInChildren<Eventer>())
            {
                string n = e.name;
                e.Connect<DeathEventArg>("DeathEvent", a => deaths.Add(n));
            }
            return ship;
        }
        GameObject down = Ship("A", true), plain = Ship("B", false);
        // With 3 max health, a first hit of 2 leaves 1 and nothing dies; the second kills A, and
        // the third hit and SubtHealth(5) on the dead ship send nothing more.
        Hit(down, 2);
        Assert.Empty(deaths);
        Hit(down, 2);
        Hit(down, 2);
        down.GetComponent<Health>().SubtHealth(5);
        Hit(plain, 9);
        Assert.Equal(new[] { "A", "APod", "B" }, deaths);
        Assert.False(down.GetComponent<Health>().IsAlive);
    }

    [Fact]
    public void InvincibilityAndTheWindowAfterAHitHoldOffDamage()
    {
        var ship = Off("Ship", typeof(Eventer), typeof(Health));
        var health = ship.GetComponent<Health>();
        health.MaxHealth = 10;
        // With UseInvincibilityDuration on, a hit that lands opens a short window in which further
        // hits are ignored.
        health.UseInvincibilityDuration = true;
        ship.SetActive(true);
        Engine.Step();

        // A hit blocked by invincibility changes neither health nor the flag, and it opens no
        // window, since the next hit lands at once.
        health.ToggleVincibility();
        Hit(ship, 3);
        Assert.True(health.Invincible);
        Assert.Equal(10, health.GetCurrentHealth());
        health.Invincible = false;
        Hit(ship, 3);
        // The second hit falls in the window after the first, so only 3 is taken, 10 to 7; after
        // 0.3 s the window has passed and 7 drops to 4.
        Hit(ship, 3);
        Assert.Equal(7, health.GetCurrentHealth());
        Engine.Run(0.3f);
        Hit(ship, 3);
        Assert.Equal(4, health.GetCurrentHealth());
    }

    [Fact]
    public void ContactHitCarriesItsPointTriggerHitDoesNot()
    {
        var hits = new List<DamageEventArg>();
        var target = Make("Target", typeof(Eventer));
        Sphere(target, Vector3.zero);
        // The target has only an Eventer, so the DamageEvent arguments are recorded without being
        // applied to any health.
        target.GetComponent<Eventer>().Connect<DamageEventArg>("DamageEvent", hits.Add);

        var slug = Make("Slug", typeof(Rigidbody), typeof(DamageOnCollision));
        Sphere(slug, new Vector3(0f, 0f, -3f));
        slug.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 25f);
        slug.GetComponent<DamageOnCollision>().Damage = 2;
        var spark = Make("Spark", typeof(Rigidbody), typeof(DamageOnCollision));
        Sphere(spark, new Vector3(0f, 0f, 3f), 0.5f, true);
        spark.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, -25f);
        spark.GetComponent<DamageOnCollision>().Damage = 1;
        spark.GetComponent<DamageOnCollision>().OnTrigger = true;
        spark.GetComponent<DamageOnCollision>().OnCollision = false;

        Engine.Run(0.3f);
        Assert.Equal(2, hits.Count);
        DamageEventArg solid = hits.Single(h => h.damageSourceName == "Slug"), soft = hits.Single(h => h.damageSourceName == "Spark");
        Assert.Equal(2, solid.damageValue);
        Assert.Same(slug, solid.damageSourceObj);
        // The slug's contact point is the near face of the 0.5 sphere at z -0.5, while the trigger
        // hit reports the zero vector as its location.
        At(new Vector3(0f, 0f, -0.5f), solid.damageLocation);
        Assert.Equal(1, soft.damageValue);
        At(Vector3.zero, soft.damageLocation);
        NoErrors();
    }

    [Fact]
    public void HitScanHurtsPushesAndExplodesOnTheShipAlongTheAim()
    {
        // A ShipInput on PlayerRoot sits at the origin for the bullet's aim, and every expected
        // result lies on the +z axis.
        Make("PlayerRoot", typeof(ShipInput));
        var target = Off("Target", typeof(Eventer), typeof(Health), typeof(Rigidbody));
        target.GetComponent<Health>().MaxHealth = 5;
        target.transform.position = new Vector3(0f, 0f, 20f);
        Sphere(Make("Hull", target.transform), new Vector3(0f, 0f, 20f), 1f);
        target.SetActive(true);
        var water = Make("Water");
        water.layer = LayerMask.NameToLayer("Water");
        // The Water-layer sphere at z 5 lies between the two, yet the bullet passes it and reaches
        // the hull.
        Sphere(water, new Vector3(0f, 0f, 5f));

        var bullet = Make("Bullet", typeof(BulletHitScan), typeof(ExplodeAtPosition));
        bullet.GetComponent<ExplodeAtPosition>().explosion = Engine.Prefab("Blast").transform;
        bullet.GetComponent<BulletHitScan>().damage = 2;
        Engine.Step();

        // Health goes 5 - 2 = 3, the push is 2.5 along +z, and the Blast clone sits at z 19, the
        // near face of the unit-radius hull at z 20.
        Assert.Equal(3, target.GetComponent<Health>().GetCurrentHealth());
        At(new Vector3(0f, 0f, 2.5f), target.GetComponent<Rigidbody>().velocity);
        At(new Vector3(0f, 0f, 19f), GameObject.Find("Blast(Clone)").transform.position);
        NoErrors();
    }

    [Fact]
    public void HealerHealsOnlyItsTargetAndDrawsBackWhenItLeaves()
    {
        GameObject Ship(string name, string hull, float x)
        {
            var ship = Off(name, typeof(Eventer), typeof(Health), typeof(Rigidbody));
            ship.GetComponent<Health>().MaxHealth = 10;
            Sphere(Make(hull, ship.transform), new Vector3(x, 0f, 0f));
            ship.SetActive(true);
            Hit(ship, 5);
            return ship;
        }
        // The two hulls lie 2 units either side of the medic, both inside its trigger of radius 3,
        // and no TargetName is set; only the player is expected to heal.
        GameObject player = Ship("PlayerRoot", "PlayerHull", 2f), wingman = Ship("Wingman", "WingHull", -2f);
        var medic = Make("Medic", typeof(LineRenderer), typeof(HealOnCollision));
        Sphere(medic, Vector3.zero, 3f, true);
        medic.GetComponent<HealOnCollision>().HealDelay = 0.1f;

        Engine.Run(0.5f);
        Assert.True(player.GetComponent<Health>().GetCurrentHealth() > 6);
        Assert.Equal(5, wingman.GetComponent<Health>().GetCurrentHealth());
        At(new Vector3(2f, 0f, 0f), medic.GetComponent<LineRenderer>().positions[1]);

        player.transform.position = new Vector3(20f, 0f, 0f);
        // One 0.1 s tick is allowed for the exit to register before health is read; after that
        // health must not change, and the beam ends back at the medic's own position.
        Engine.Run(0.1f);
        int healed = player.GetComponent<Health>().GetCurrentHealth();
        Engine.Run(0.5f);
        Assert.Equal(healed, player.GetComponent<Health>().GetCurrentHealth());
        At(Vector3.zero, medic.GetComponent<LineRenderer>().positions[1]);
        NoErrors();
    }

    [Fact]
    public void DeathDamagesTheNamedCloneAndDropsThePlayersLockOnlyOnItself()
    {
        var bossPrefab = Engine.Prefab("Centipede");
        bossPrefab.AddComponent<Eventer>();
        bossPrefab.AddComponent<Health>().MaxHealth = 1000;
        var boss = (GameObject)Object.Instantiate(bossPrefab);
        Make("TargetLockIndicator", typeof(UISprite));
        Make("TargetPredictionIndicator", typeof(UISprite));
        Make("DistanceText", typeof(UILabel));
        var aim = Make("PlayerRoot", typeof(AimAssist)).GetComponent<AimAssist>();
        // A disabled component gets no updates, so AimAssist cannot change CurrentTarget by itself
        // during the test.
        aim.enabled = false;
        GameObject a = Make("SegmentA", typeof(Eventer), typeof(Health), typeof(DamageObjectOnDeath));
        GameObject b = Make("SegmentB", typeof(Eventer), typeof(Health), typeof(DamageObjectOnDeath));
        var lockA = Make("AimAssist", a.transform);
        Make("AimAssist", b.transform);
        Engine.Step();

        aim.CurrentTarget = b;
        Hit(a, 1);
        Engine.Step();
        // One segment death takes the boss from 1000 to 400, and the player's lock on B is left
        // alone.
        Assert.Equal(400, boss.GetComponent<Health>().GetCurrentHealth());
        Assert.Same(b, aim.CurrentTarget);
        Assert.True(lockA == null);
        Hit(b, 1);
        // The cast to object makes this a plain reference check, so the field must have been
        // cleared and not merely point at the destroyed B; the second death takes the boss past
        // zero.
        Assert.Null(aim.CurrentTarget as object);
        Assert.False(boss.GetComponent<Health>().IsAlive);
        NoErrors();
    }

    [Fact]
    public void EachChunkOfHealthLostSpawnsDebrisAndFireAtTheNextPosition()
    {
        var ship = Off("Ship", typeof(Eventer), typeof(Health), typeof(Feedback_Damage));
        ship.GetComponent<Health>().MaxHealth = 9;
        var feedback = ship.GetComponent<Feedback_Damage>();
        // Max health 9 in three chunks, with FeedbackAtZeroHP, fits chunk lines at 6, 3 and 0.
        feedback.TotalFeedback = 3;
        feedback.FeedbackAtZeroHP = true;
        feedback.DebrisFeedback = Engine.Prefab("Debris").AddComponent<ParticleSystem>();
        feedback.Fire = Engine.Prefab("Flame").transform;
        var spots = new List<Transform>();
        for (int i = 0; i < 3; i++)
        {
            spots.Add(Make("Spot" + i, ship.transform).transform);
            spots[i].position = new Vector3(i, 1f, 0f);
            feedback.FirePositions.Add(new Feedback_Damage.FireFeedbackPos { trans = spots[i] });
        }
        ship.SetActive(true);

        // Health goes 7, 5, 1, then to zero or below, crossing 0, 1, 2 and 3 lines; the fifth hit
        // finds all three positions used and adds nothing.
        int[] hits = { 2, 2, 4, 5, 5 };
        int[] fires = { 0, 1, 2, 3, 3 };
        for (int i = 0; i < hits.Length; i++)
        {
            Hit(ship, hits[i]);
            Assert.Equal(fires[i], spots.Count(s => s.childCount == 1));
        }
        var debris = Object.FindObjectsOfType(typeof(ParticleSystem));
        Assert.Equal(3, debris.Length);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal("Flame(Clone)", spots[i].GetChild(0).name);
            // Each spot gets one Flame clone as its child and one debris system at its position,
            // in the same order.
            At(spots[i].position, ((ParticleSystem)debris[i]).transform.position);
        }
        NoErrors();
    }

    [Fact]
    public void DamageDeathAndHealPlayTheirLibrarySoundsWhereTheShipIs()
    {
        var library = Off("SoundLibrary", typeof(Sounds));
        foreach (string n in new[] { "Damaged", "Destroyed", "HealthTickAura" })
            library.GetComponent<Sounds>().AssetLibrary.Add(new Sounds.SoundAsset { Name = n, Asset = new FMODAsset { path = "event:/" + n } });
        library.SetActive(true);

        var ship = Off("Ship", typeof(Health), typeof(SoundOnDamaged), typeof(SoundOnDeath), typeof(SoundOnHeal));
        ship.GetComponent<Health>().MaxHealth = 4;
        ship.transform.position = new Vector3(1f, 2f, 3f);
        ship.SetActive(true);
        Engine.Step();
        Hit(ship, 2);
        ship.GetComponent<Eventer>().Dispatch("HealEvent", new HealEventArg { Amnt = 1 });
        // Health goes 4 - 2 + 1 = 3, so this hit of 5 kills; the Destroyed sound is expected
        // before the Damaged sound of the same hit, and every one-shot plays at the ship's
        // position.
        Hit(ship, 5);

        Assert.Equal(new[] { "event:/Damaged", "event:/HealthTickAura", "event:/Destroyed", "event:/Damaged" },
            FMOD_StudioSystem.OneShots.Select(o => o.path));
        Assert.All(FMOD_StudioSystem.OneShots, o => At(ship.transform.position, o.position));
        NoErrors();
    }
}
