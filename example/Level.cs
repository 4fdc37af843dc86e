// The level as its scene would hold it, built in code with the game's own classes and the fields an
// inspector would set. Each root is built inactive and woken at the end, as a loaded scene is, so
// every Awake sees its fields set.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the one level in code: Load names the level, centres the cursor and calls Build, which
/// creates every object and component and then wakes them all together. Make keeps each parentless
/// object inactive and records it in s_Roots, and Add sets a component's fields before it can wake,
/// so nothing runs until Engine.Wake at the end of Build. Prefabs from Engine.Prefab (shots,
/// missile, explosion, wasp) are made first and then handed to the guns, the spawner and
/// ExplodeOnDeath. Several parts are joined only by matching strings: the "WaspPath" path name, the
/// "Enemy" tag and the Move, Kill and End objective names.
/// </summary>
public static class Level
{
    /// <summary>
    /// Every parentless object made by Make, in creation order; Build passes the whole list to
    /// Engine.Wake.
    /// </summary>
    static readonly List<GameObject> s_Roots = new List<GameObject>();

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        // Children stay active themselves but are inactive in the hierarchy under their inactive
        // root, so their components wait for the root to wake as well.
        if (parent != null) go.transform.parent = parent;
        else { go.SetActive(false); s_Roots.Add(go); }
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// The set callback runs right after AddComponent and before the component is returned; on an
    /// inactive object Awake has not run yet, so Awake reads the values set here.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set) where T : Component
    {
        T c = go.AddComponent<T>();
        set(c);
        return c;
    }

    static void Sphere(GameObject go, float radius, bool trigger = false)
    {
        var c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
    }

    static Rigidbody Body(GameObject go)
    {
        var rb = go.AddComponent<Rigidbody>();
        // All bodies here float: ships, shots and missiles move only by their own scripts.
        rb.useGravity = false;
        return rb;
    }

    /// <summary>A bullet prefab: it damages what it hits and is gone on contact or after its life.</summary>
    static GameObject Shot(string name, int damage, float life)
    {
        GameObject shot = Engine.Prefab(name);
        Body(shot);
        Sphere(shot, 0.5f);
        Add<DamageOnCollision>(shot, d => d.Damage = damage);
        shot.AddComponent<DestroySelfOnCollision>();
        Add<DestroySelfTimer>(shot, d => d.Timer = life);
        return shot;
    }

    /// <summary>Loads the level as the engine would: its name, the cursor at the centre, its scene.</summary>
    public static void Load()
    {
        Application.LoadLevel("Omega");
        // ShipInput steers by the cursor's offset from the screen centre, so starting there gives
        // a zero steer vector and the ship starts flying straight.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Build();
    }

    static void Build()
    {
        Transform levelRoot = Make("LevelRoot", null).transform;

        // The HUD, as the player's UI root holds it.
        GameObject hud = Make("PlayerHUD", levelRoot);
        GameObject panel = Make("ObjectivePanel", hud.transform, typeof(UIWidget));
        // The objective panel starts fully transparent until an objective fades it in.
        panel.GetComponent<UIWidget>().alpha = 0f;
        GameObject text = Make("ObjectiveText", panel.transform, typeof(UILabel), typeof(TextTypeWriter));
        text.AddComponent<HUDObjectiveText>().TextLingerDuration = 3f;
        Make("HealthBar", hud.transform, typeof(UISprite), typeof(Actions), typeof(HudHealth));
        Make("HeatBar", hud.transform, typeof(UISprite), typeof(HUDHeat));
        Make("BoostBar", hud.transform, typeof(UISprite), typeof(HUDBoost));
        Make("Missiles", hud.transform, typeof(UILabel), typeof(HUDMissles));
        Make("TargetLockIndicator", hud.transform, typeof(UISprite));
        Make("TargetPredictionIndicator", hud.transform, typeof(UISprite));
        Make("DistanceText", hud.transform, typeof(UILabel));
        // Both fields are filled here; otherwise HUDManager.Awake would only search its children
        // for the objective text.
        Add<HUDManager>(hud, h => { h.ObjectivePanel = panel; h.ObjectiveText = text.GetComponent<HUDObjectiveText>(); });

        GameObject fader = Make("ScreenFader", null);
        Make("FaderScreen", fader.transform, typeof(UISprite));
        fader.AddComponent<SceneFadeInOut>();
        fader.AddComponent<PauseManager>();
        Make("Pause Menu", levelRoot);

        // The camera; the player's scripts look it up when they wake.
        GameObject cam = Make("Main Camera", null, typeof(Camera));
        // The tag lets Camera.main find this camera, which ShipInput uses as a fallback when it
        // has no camera set.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 5f, -20f);

        // Prefabs the level's weapons and spawner use.
        // The project's collision matrix keeps the player's shots off the player's own ship.
        int shots = LayerMask.NameToLayer("PlayerProjectile");
        // Layers are looked up by name, so these layer names must exist in the project's layer
        // settings.
        Physics.IgnoreLayerCollision(shots, LayerMask.NameToLayer("Player"));
        GameObject bullet = Shot("PlayerBullet", 10, 4f);
        bullet.tag = "PlayerProjectile";
        bullet.layer = shots;

        GameObject particles = Engine.Prefab("SpawnParticles");
        particles.AddComponent<ParticleSystem>();
        GameObject explosion = Engine.Prefab("Explosion");
        Add<DestroySelfTimer>(explosion, d => d.Timer = 1f);

        GameObject missile = Engine.Prefab("Missile");
        missile.tag = "PlayerProjectile";
        missile.layer = shots;
        Body(missile);
        Sphere(missile, 1f);
        missile.AddComponent<SteeringBehaviors>();
        Add<AIMotor>(missile, m => m.Active = false);
        Add<SeekingMissile>(missile, m => m.trackSpeed = 150f);
        Add<DamageOnCollision>(missile, d => d.Damage = 40);
        Add<DestroySelfTimer>(missile, d => d.Timer = 6f);

        // The enemy bullet is weaker than the player's: 2 damage against 10, and a 3 s life
        // against 4 s.
        GameObject enemyBullet = Shot("EnemyBullet", 2, 3f);

        GameObject wasp = Engine.Prefab("Wasp");
        wasp.tag = "Enemy";
        Body(wasp);
        Sphere(wasp, 4f);
        wasp.AddComponent<Eventer>();
        Add<Health>(wasp, h => h.MaxHealth = 30);
        Add<ExplodeOnDeath>(wasp, e => e.explosion = explosion.transform);
        wasp.AddComponent<SteeringBehaviors>();
        wasp.AddComponent<AIMotor>();
        wasp.AddComponent<EnemyWasp_StateMachine>();
        wasp.AddComponent<CapacitySpawnerTracker>();
        GameObject waspGun = Make("Gun", wasp.transform);
        // Shot gave the enemy bullet a Rigidbody through Body, so this lookup finds one.
        Add<ShootAtTarget>(waspGun, s => s.Bullet = enemyBullet.GetComponent<Rigidbody>());
        GameObject signature = Make("Signature", wasp.transform);
        signature.layer = LayerMask.NameToLayer("AimAssist");
        // This trigger sphere, with radius 5, reaches past the wasp's solid sphere of radius 4 and
        // sits on the AimAssist layer.
        Sphere(signature, 5f, true);
        signature.AddComponent<AimAssistSignature>();

        // The player.
        GameObject player = Make("PlayerRoot", null);
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        Body(player);
        Sphere(player, 2f);
        player.AddComponent<Eventer>();
        Add<Health>(player, h => h.MaxHealth = 100);
        // The camera is set directly, so ShipInput.Awake skips its Camera.main lookup.
        Add<ShipInput>(player, s => s.m_Camera = cam.GetComponent<Camera>());
        player.AddComponent<PlayerController>();
        player.AddComponent<PlayerResources>();
        player.AddComponent<AimAssist>();
        Add<BoostEffects>(player, b => b.PlayerCamera = cam.GetComponent<Camera>());
        GameObject gun = Make("Gun", player.transform);
        // Shots start 4 units ahead of the ship's centre, outside its 2-unit sphere even counting
        // a bullet's 0.5 radius (2 + 0.5 = 2.5 < 4).
        gun.transform.localPosition = new Vector3(0f, 0f, 4f);
        // The normal and the uber projectile are the same bullet prefab.
        Add<Shoot>(gun, s => { s.speed = 200f; s.projectile = bullet.GetComponent<Rigidbody>(); s.uberProjectile = bullet.GetComponent<Rigidbody>(); });
        Add<ShootSecondary>(gun, s => s.projectile = missile.GetComponent<Rigidbody>());
        cam.AddComponent<CameraController>();

        // The base: six building segments of twelve pieces.
        Transform buildings = Make("Level", levelRoot).transform;
        for (int i = 0; i < 6; i++)
        {
            GameObject segment = Make("Buildings_Segment_" + (i + 1), buildings);
            // Segments are 250 apart along x: i = 0 sits at x = -750 and i = 5 at x = 500, all at
            // y = -100, z = 600.
            segment.transform.position = new Vector3(-750f + 250f * i, -100f, 600f);
            for (int j = 0; j < 12; j++)
            {
                GameObject piece = Make("Building_" + (j + 1), segment.transform);
                piece.tag = "Environment";
                piece.layer = LayerMask.NameToLayer("Building");
                // Seven pieces per row, 30 apart; integer division starts a second row, so j =
                // 0..6 get z = 0 and j = 7..11 get x = 0..120 and z = 30.
                piece.transform.localPosition = new Vector3(j % 7 * 30f, 0f, j / 7 * 30f);
                Sphere(piece, 12f);
                piece.AddComponent<Eventer>();
                // The lambda runs inside Add straight away, so it reads this iteration's i, and
                // segment i's pieces are owned by segment i.
                Add<BuildingPeice>(piece, b => b.Owner = (BuildingSegment.Segment)i);
                Add<ExplodeOnDeath>(piece, e => e.explosion = explosion.transform);
            }
            // The segment's component is added after its twelve pieces exist.
            Add<BuildingSegment>(segment, s => s.SegmentSection = (BuildingSegment.Segment)i);
        }

        // The wasps' patrol: back and forth across the player's line of flight.
        GameObject path = Make("WaspPath", null);
        Add<PathType>(path, p => p.Type = PathType.PathTypes.Patrol);
        Add<iTweenPath>(path, p =>
        {
            p.pathName = "WaspPath";
            // The first node is the spawner's position, so wasps appear at one end of the patrol
            // line.
            p.nodes.AddRange(new[] { new Vector3(210f, 0f, 700f), new Vector3(330f, 0f, 700f) });
        });

        // The spawner the kill objective starts.
        GameObject spawner = Make("EnemySpawner", null, typeof(Eventer));
        spawner.transform.position = new Vector3(210f, 0f, 700f);
        Add<EnemySpawner>(spawner, s =>
        {
            // Three wasps in all, never respawned; the spawner does nothing until it gets its
            // start message.
            s.Enemy = wasp.transform; s.WaitForStartMessage = true; s.MaxCapacity = 3; s.TotalToSpawn = 3;
            s.SpawnDelay = 1f; s.RespawnEnemies = false; s.SpawnParticles = particles.transform;
            // Must match the pathName given to the iTweenPath above.
            s.PathName = "WaspPath";
        });

        // The mission: move, kill, then the end.
        GameObject tracker = Make("Tracker", null, typeof(Eventer));
        tracker.tag = "Tracker";
        tracker.AddComponent<Tracker>();
        Add<Objective_Move>(Make("MoveObjective", tracker.transform), o =>
        {
            o.ObjectiveName = "Move"; o.ObjectiveCompletionValue = 1; o.MissionText = "Fly to the beacon";
            o.MovePosition = new Vector3(150f, 0f, 400f);
        });
        Add<Objective_Kill>(Make("KillObjective", tracker.transform), o =>
        {
            o.ObjectiveName = "Kill"; o.ObjectiveCompletionValue = 1; o.ObjectiveText = "Destroy the wasps"; o.TargetText = "Wasps";
            o.EnemySpawner = spawner.transform; o.FindEnemiesWaitTime = 5f;
            // The identifier matches the tag given to the wasp prefab.
            o.KillObjectsWithTags.Add(new Objective_Kill.EntityInfo { DisplayName = "Wasp", InternalIdentifier = "Enemy" });
        });
        Add<Objective_End>(Make("EndObjective", tracker.transform), o =>
        {
            o.ObjectiveName = "End"; o.ObjectiveCompletionValue = 1; o.MissionText = "Return to the base";
            o.MovePosition = new Vector3(0f, 0f, 0f);
        });
        Add<MissionController>(tracker, m =>
        {
            // These names must match the ObjectiveName values set on the three objectives, and are
            // listed in the order they are played.
            foreach (string name in new[] { "Move", "Kill", "End" }) m.Objectives.Add(new MissionController.Objective { Name = name });
        });
        // Wakes every root together only after all objects and fields exist, so an Awake that
        // looks up another object finds it already set up.
        Engine.Wake(s_Roots.ToArray());
    }
}
