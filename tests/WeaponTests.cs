/*
 * Tests the player's weapons and targeting HUD: primary fire and heat, the seeking missile and its
 * ammo, aim assist lock and loss with their sounds, the signature radius and on-screen outline,
 * and the health and boost gauges. Scene builds the shared setup in order: a sound library filled
 * while inactive, bullet and missile prefabs wired into the gun through PlayerShipTests.Player,
 * then the heat and ammo gauges. Tests press buttons and axes through Input, advance frames, and
 * read spawned shots, PlayerResources values and NGUI widgets found by path.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : SceneTest
{
    /// <summary>The sound library, the player with bullet and missile prefabs on its gun, and the heat and ammo gauges.</summary>
    static GameObject Scene(Action<GameObject> setUp = null)
    {
        var lib = Make("SoundLibrary");
        // Kept inactive until both HUD sounds are in AssetLibrary, so the library holds them from
        // the moment it wakes.
        lib.SetActive(false);
        var sounds = lib.AddComponent<Sounds>();
        foreach (string n in new[] { "HUDTargetLocked", "HUDTargetLost" })
            sounds.AssetLibrary.Add(new Sounds.SoundAsset { Name = n, Asset = new FMODAsset { path = "event:/HUD/" + n } });
        lib.SetActive(true);
        Rigidbody bullet = Prefab("Bullet"), uber = Prefab("UberBullet");
        // The missile's motor starts off and its collider is a trigger; the unlocked-missile test
        // expects the motor to switch on once it takes a target.
        Rigidbody missile = Prefab("Missile", typeof(SteeringBehaviors), typeof(AIMotor), typeof(SeekingMissile));
        missile.GetComponent<SphereCollider>().isTrigger = true;
        missile.GetComponent<AIMotor>().Active = false;
        missile.GetComponent<SeekingMissile>().trackSpeed = 120f;
        var player = PlayerShipTests.Player(p =>
        {
            var gun = p.transform.GetChild(0);
            gun.GetComponent<Shoot>().projectile = bullet;
            gun.GetComponent<Shoot>().uberProjectile = uber;
            gun.GetComponent<ShootSecondary>().projectile = missile;
            if (setUp != null) setUp(p);
        });
        PlayerShipTests.Hud("Heat", typeof(UISprite), typeof(HUDHeat));
        PlayerShipTests.Hud("Ammo", typeof(UILabel), typeof(HUDMissles));
        return player;
    }

    static Rigidbody Prefab(string name, params Type[] components)
    {
        // Every projectile gets a sphere collider, then the extra components, and last the
        // Rigidbody that is returned.
        var prefab = Engine.Prefab(name);
        prefab.AddComponent<SphereCollider>();
        foreach (Type t in components) prefab.AddComponent(t);
        return prefab.AddComponent<Rigidbody>();
    }

    /// <summary>An enemy with its aim signature on the "AimAssist" layer.</summary>
    static GameObject Enemy(Vector3 at)
    {
        // The Enemy tag and Rigidbody sit on the parent, while the child signature is a trigger
        // sphere on the AimAssist layer.
        var enemy = Make("Enemy", typeof(Rigidbody));
        enemy.tag = "Enemy";
        var signature = Make("Signature", enemy.transform, typeof(AimAssistSignature));
        signature.layer = LayerMask.NameToLayer("AimAssist");
        signature.GetComponent<SphereCollider>().isTrigger = true;
        enemy.transform.position = at;
        return enemy;
    }

    static Rigidbody[] Shots(string name)
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>().Where(r => r.name == name + "(Clone)").ToArray();
    }

    static bool Played(string sound)
    {
        // A lock or loss sound counts only when played at volume 0.4.
        return FMOD_StudioSystem.OneShots.Any(o => o.path == Sounds.GetFMODAsset(sound).path && o.volume == 0.4f);
    }

    static UISprite Sprite(string path)
    {
        return GameObject.Find(path).GetComponent<UISprite>();
    }

    [Fact]
    public void GunHeatsUpAndTheOnlyMissileSeeksTheLockedTarget()
    {
        // One missile of ammo, so after firing the ammo label reads x0 and no second missile
        // appears.
        var player = Scene(p => p.GetComponent<PlayerResources>().MaxSecondaryAmmo = 1);
        var resources = player.GetComponent<PlayerResources>();
        var enemy = Enemy(new Vector3(30f, 0f, 200f));
        Input.SetButton("Fire1", true);
        // One second of Fire1 gives six bullets, each leaving along the aim vector at 50, and
        // about 25 heat shown on the heat sprite.
        Engine.Run(1f);
        Assert.Equal(6, Shots("Bullet").Length);
        Assert.True((Shots("Bullet").Last().velocity - ShipInput.Instance.AimVector * 50f).magnitude < 0.1f);
        Assert.Equal(25f, resources.GetCurrentHeatAmnt(), 1f);
        Assert.Equal(resources.GetHeatPercentage(), Sprite("HUD/Heat").fillAmount);
        // The enemy at (30, 0, 200) is locked, the lock sound plays and both lock indicators show.
        Assert.Same(enemy, player.GetComponent<AimAssist>().CurrentTarget);
        Assert.True(Played("HUDTargetLocked"));
        Assert.True(Sprite("TargetLockIndicator").enabled && Sprite("TargetPredictionIndicator").enabled);
        Assert.Equal("1.8Km", GameObject.Find("DistanceText").GetComponent<UILabel>().text);

        Input.SetButton("Fire1", false);
        Input.SetButton("Fire2", true);
        Engine.Step();
        Rigidbody missile = Shots("Missile").Single();
        // The missile adds the ship's velocity to 50 along the aim vector.
        Assert.True((missile.velocity - ShipInput.Instance.AimVector * 50f - player.rigidbody.velocity).magnitude < 0.1f);
        float closest = float.MaxValue;
        // 210 frames for the missile to pass within 6 of the enemy; meanwhile the gun cools back
        // to zero heat.
        for (int i = 0; i < 210; i++)
        {
            Engine.Step();
            closest = Mathf.Min(closest, (missile.transform.position - enemy.transform.position).magnitude);
        }
        Assert.True(closest < 6f, "closest " + closest);
        Assert.Single(Shots("Missile"));
        Assert.Equal("x0", GameObject.Find("HUD/Ammo").GetComponent<UILabel>().text);
        Assert.Equal(0f, resources.GetCurrentHeatAmnt());
        Assert.Equal(0f, Sprite("HUD/Heat").fillAmount);
        NoErrors();
    }

    [Fact]
    public void GamepadTriggerFiresUberBulletsWidenedByAutoAimUntilTheHeatIsAtMax()
    {
        // With UseGamepad set, Fire1 alone fires nothing for half a second.
        var player = Scene(p => p.GetComponent<ShipInput>().LookSetting.UseGamepad = true);
        var gun = player.GetComponentInChildren<Shoot>();
        gun.UseUberBullets = true;
        Enemy(new Vector3(0f, 0f, 280f));
        // Counts the frames, out of a 60-frame run, in which the gun reports it is not shooting.
        Func<int> refused = () =>
        {
            int n = 0;
            for (int i = 0; i < 60; i++) { Engine.Step(); if (!gun.GetShooting()) n++; }
            return n;
        };
        Input.SetButton("Fire1", true);
        Engine.Run(0.5f);
        Assert.Empty(Shots("UberBullet"));

        // The right trigger keeps the gun shooting in all 60 frames, turns auto-aim on, and fires
        // only uber bullets, each with radius 1.5.
        Input.SetAxis("GamepadRightTrigger", 1f);
        Assert.Equal(0, refused());
        Assert.True(ShipInput.Instance.IsAutoAiming);
        Assert.Empty(Shots("Bullet"));
        Assert.Equal(6, Shots("UberBullet").Length);
        Assert.All(Shots("UberBullet"), b => Assert.Equal(1.5f, b.GetComponent<SphereCollider>().radius));

        // After 3 more seconds heat sits at 100 and the gun refuses to shoot in some frames.
        Engine.Run(3f);
        Assert.True(refused() > 0);
        Assert.Equal(100f, player.GetComponent<PlayerResources>().GetCurrentHeatAmnt(), 1f);
        NoErrors();
    }

    [Fact]
    public void MissileWithoutALockTakesTheFirstEnemyItMeetsOnceArmed()
    {
        var player = Scene();
        // Two tagged colliders 15 and 60 ahead: the missile passes the early one before it arms
        // and takes the late one.
        GameObject early = Make("Early", typeof(SphereCollider)), late = Make("Late", typeof(SphereCollider));
        foreach (var decoy in new[] { early, late })
        {
            decoy.tag = "Enemy";
            decoy.GetComponent<SphereCollider>().radius = 3f;
        }
        early.transform.position = new Vector3(0f, 0f, 15f);
        late.transform.position = new Vector3(0f, 0f, 60f);
        Input.SetButton("Fire2", true);
        Engine.Step();
        Input.SetButton("Fire2", false);
        Rigidbody missile = Shots("Missile").Single();
        var seek = missile.GetComponent<SteeringBehaviors>().seekSettings;
        Engine.Run(0.5f);
        Assert.Null(seek.TargetObject);
        Assert.False(missile.GetComponent<AIMotor>().Active);
        Engine.Run(1f);
        Assert.Same(late, seek.TargetObject);
        Assert.True(missile.GetComponent<AIMotor>().Active);
        // One missile fired leaves x19 on the ammo label.
        Assert.Equal("x19", GameObject.Find("HUD/Ammo").GetComponent<UILabel>().text);
        NoErrors();
    }

    [Fact]
    public void LockDecaysOutOfRangeDropsOutOfViewAndTheLeadMarkHasItsThreshold()
    {
        var player = Scene();
        var aim = player.GetComponent<AimAssist>();
        // With TargetLockDecay 0.5, a target out of range keeps its lock at 0.4 s with no loss
        // sound and loses it by 0.6 s.
        aim.TargetLockDecay = 0.5f;
        var enemy = Enemy(new Vector3(0f, 0f, 200f));
        Engine.Run(0.2f);
        Assert.Same(enemy, aim.CurrentTarget);
        Vector3 lead = GameObject.Find("TargetPredictionIndicator").transform.localPosition;
        // Around the lead mark, an aim point 7 to the side still counts as a lock and one 9 above
        // does not.
        Assert.True(aim.CheckForAutoAimLock(lead + new Vector3(7f, 0f, 0f)));
        Assert.False(aim.CheckForAutoAimLock(lead + new Vector3(0f, 9f, 0f)));

        enemy.transform.position = player.transform.position + new Vector3(0f, 0f, 400f);
        Engine.Run(0.4f);
        Assert.Same(enemy, aim.CurrentTarget);
        Assert.False(Played("HUDTargetLost"));
        Engine.Run(0.2f);
        Assert.Null(aim.CurrentTarget);
        Assert.True(Played("HUDTargetLost"));
        Assert.False(aim.CheckForAutoAimLock(lead));
        Assert.False(Sprite("TargetLockIndicator").enabled);

        // Back in range at 150 the lock returns within one frame; moved to (150, 0, 20), well off
        // to the side, it drops at once with the loss sound, without the decay.
        enemy.transform.position = player.transform.position + new Vector3(0f, 0f, 150f);
        Engine.Step();
        Assert.Same(enemy, aim.CurrentTarget);
        FMOD_StudioSystem.OneShots.Clear();
        enemy.transform.position = player.transform.position + new Vector3(150f, 0f, 20f);
        Engine.Step();
        Assert.Null(aim.CurrentTarget);
        Assert.True(Played("HUDTargetLost"));
        NoErrors();
    }

    [Fact]
    public void SignatureRadiusRunsFromMinToMaxWithDistanceAndItsOutlineShowsAhead()
    {
        // Kinematic, so physics leaves the player where it is and distances stay exact.
        Scene(p => p.rigidbody.isKinematic = true);
        var enemy = Enemy(new Vector3(0f, 0f, 5f));
        var sphere = enemy.GetComponentInChildren<SphereCollider>();
        Engine.Step();
        // The radius grows with distance and is capped: 5 at distance 5, 32.5 at 30 and 60 at 100
        // behind.
        Assert.Equal(5f, sphere.radius, 0.01f);
        enemy.transform.position = new Vector3(0f, 0f, 30f);
        Engine.Step();
        Assert.Equal(32.5f, sphere.radius, 0.01f);
        UISprite outline = Sprite("HUD/TargetHighlight(Clone)");
        Assert.True(outline.enabled);
        // The outline sits at the enemy's screen point measured from the screen centre, and hides
        // once the enemy is behind.
        Vector3 onScreen = Camera.main.WorldToScreenPoint(enemy.transform.position) - PlayerShipTests.Centre;
        Assert.True((outline.transform.localPosition - onScreen).magnitude < 0.01f);
        enemy.transform.position = new Vector3(0f, 0f, -100f);
        Engine.Step();
        Assert.Equal(60f, sphere.radius, 0.01f);
        Assert.False(outline.enabled);
        // Destroying the enemy removes its outline within 0.05 s.
        UnityEngine.Object.Destroy(enemy);
        Engine.Run(0.05f);
        Assert.Null(GameObject.Find("HUD/TargetHighlight(Clone)"));
        NoErrors();
    }

    [Fact]
    public void HealthBarEasesToTheNewFractionAndFlashesRedWhileBoostGaugeFollows()
    {
        var player = PlayerShipTests.Player();
        var bar = PlayerShipTests.Hud("Health", typeof(UISprite), typeof(Actions), typeof(HudHealth)).GetComponent<UISprite>();
        var gauge = PlayerShipTests.Hud("Boost", typeof(UISprite), typeof(HUDBoost)).GetComponent<UISprite>();
        Engine.Step();
        Assert.Equal(1f, bar.fillAmount);
        // A 40-damage hit: after 0.3 s the bar is easing between 0.8 and 0.95 and tinted red, by
        // 0.6 s it sits at 0.6, and by 4.1 s it is white again.
        player.GetComponent<Eventer>().Dispatch("DamageEvent", new DamageEventArg { damageValue = 40 });
        // Boost held the whole time drains the gauge, which must match GetBoostPercentage and end
        // between 0.01 and 0.5.
        Input.SetButton("Boost", true);
        Engine.Run(0.3f);
        Assert.InRange(bar.fillAmount, 0.8f, 0.95f);
        Assert.True(bar.color.g < 0.4f && bar.color.r == 1f);
        Engine.Run(0.3f);
        Assert.Equal(0.6f, bar.fillAmount, 0.001f);
        Engine.Run(3.5f);
        Assert.Equal(Color.white, bar.color);
        Assert.Equal(player.GetComponent<PlayerResources>().GetBoostPercentage(), gauge.fillAmount);
        Assert.InRange(gauge.fillAmount, 0.01f, 0.5f);
        NoErrors();
    }
}
