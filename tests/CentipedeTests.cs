/*
 * Builds small scenes by hand to check the centipede's attack and the rules for losing the level.
 * The first test lays out six building segments, a looped main path with an entry and an exit path
 * for each section, and a centipede whose steering, motor and laser are set up on the body and its
 * children. It then steps the engine and checks that the head picks the nearest section ahead,
 * stops and aims, levels that section, hurts the player and rejoins the loop. The second test
 * destroys buildings one at a time and follows segment health, the health-bar sprite and the
 * tracker's switch to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CentipedeTests : SceneTest
{
    /// <summary>
    /// Creates the object already switched off, so that components added beneath it wait until the
    /// caller activates it.
    /// </summary>
    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>An inactive LevelRoot/Level with six segments, each with Building_1 off to the side,
    /// LaserTarget1-4 in a row along x and four pieces along that row; the caller activates it.</summary>
    static List<GameObject>[] Base(params Vector3[] centres)
    {
        Transform level = Make("Level", Inactive("LevelRoot").transform).transform;
        // One Explosion prefab is shared as the explosion of every piece.
        Transform boom = Engine.Prefab("Explosion").transform;
        var all = new List<GameObject>[6];
        for (int i = 0; i < 6; i++)
        {
            var seg = Make("Buildings_Segment_" + (i + 1), level, typeof(BuildingSegment));
            seg.GetComponent<BuildingSegment>().SegmentSection = (BuildingSegment.Segment)i;
            all[i] = new List<GameObject>();
            for (int p = 0; p <= 4; p++)
            {
                var go = Make(p == 0 ? "Building_1" : "Piece" + p, seg.transform, typeof(Eventer), typeof(ExplodeOnDeath), typeof(SphereCollider), typeof(BuildingPeice));
                // Each piece is marked with segment index i; the tests below rely on index i
                // matching Section(i+1), so that pieces[2] belongs to Section3.
                go.GetComponent<BuildingPeice>().Owner = (BuildingSegment.Segment)i;
                go.GetComponent<ExplodeOnDeath>().explosion = boom;
                go.GetComponent<SphereCollider>().radius = 5f;
                go.tag = "Environment";
                // Building_1 sits 300 along x from the segment centre, well apart from the rest;
                // Piece1 to Piece4 sit at -45, -15, 15 and 45, close to the targets placed next.
                go.transform.position = centres[i] + new Vector3(p == 0 ? 300f : 30f * p - 75f, 0f, 0f);
                all[i].Add(go);
            }
            for (int t = 1; t <= 4; t++)
                Make("LaserTarget" + t, seg.transform).transform.position = centres[i] + new Vector3(40f * t - 100f, 0f, 0f);
        }
        return all;
    }

    static Transform Path(string name, Transform parent, PathType.PathTypes type, params Vector3[] nodes)
    {
        var go = Make(name, parent, typeof(iTweenPath), typeof(PathType));
        go.GetComponent<iTweenPath>().nodes = nodes.ToList();
        go.GetComponent<PathType>().Type = type;
        return go.transform;
    }

    [Fact]
    public void CentipedeFiresOnTheNearestSectionAheadAndReturnsToTheMainLoop()
    {
        Make("SoundLibrary", typeof(Sounds));
        // The main loop runs along +x from (100,0,0) to (300,0,0), then turns back along z = -200.
        Transform main = Path("CentipedePathComplete", null, PathType.PathTypes.Looped,
            new Vector3(100, 0, 0), new Vector3(300, 0, 0), new Vector3(300, 0, -200), new Vector3(-100, 0, -200));
        // Section 3 starts nearest ahead of the head; section 1 is nearer but behind it.
        var starts = new[] { new Vector3(-55, 0, 0), new Vector3(400, 0, 0), new Vector3(60, 0, 0), new Vector3(-400, 0, 0), new Vector3(-400, 0, 100), new Vector3(-400, 0, 200) };
        for (int i = 0; i < 6; i++)
        {
            // Each section gets an entry path of three points running 80 along +x from its start,
            // and an exit path that starts 100 along x and 60 back in z and ends 150 back in z.
            Path("CentipedePathPart" + (i + 1), main, PathType.PathTypes.Standard, starts[i], starts[i] + new Vector3(50, 0, 0), starts[i] + new Vector3(80, 0, 0));
            Path("CentipedePathExitPart" + (i + 1), main, PathType.PathTypes.Standard, starts[i] + new Vector3(100, 0, -60), starts[i] + new Vector3(100, 0, -150));
        }
        // Section 3's centre is (140,0,150), so its targets lie at x 80 to 200, just past its
        // entry path, which starts at (60,0,0); every other section is over 1000 away.
        List<GameObject>[] pieces = Base(new Vector3(-1500, 0, 150), new Vector3(-1000, 0, 150), new Vector3(140, 0, 150),
            new Vector3(1500, 0, 150), new Vector3(2000, 0, 150), new Vector3(2500, 0, 150));
        var player = Make("Player", typeof(Eventer), typeof(SphereCollider));
        player.tag = "Player";
        player.transform.position = new Vector3(140, 0, 400);
        var hits = new List<DamageEventArg>();
        player.GetComponent<Eventer>().Connect<DamageEventArg>("DamageEvent", hits.Add);

        // The body stays switched off until the laser parts, renderers and effects below it exist.
        var body = Inactive("Centipede");
        body.layer = LayerMask.NameToLayer("Centipede");
        var rb = body.AddComponent<Rigidbody>();
        body.AddComponent<Eventer>();
        var steer = body.AddComponent<SteeringBehaviors>();
        steer.MaxSpeed = 60f;
        steer.FollowPathActive = true;
        steer.followPathSettings.PathRootName = "CentipedePathComplete";
        steer.followPathSettings.Weight = 1f;
        var motor = body.AddComponent<AIMotor>();
        body.AddComponent<DestroySection>().SpeedReduce = 4f;
        var anim = Make("Animation_Centipede_Moving", body.transform, typeof(Animator)).GetComponent<Animator>();
        var mount = Make("LaserMount", Make("Segment_Head", Make("Segment_Neck01", anim.transform).transform).transform, typeof(Eventer), typeof(LineRenderer));
        var laser = mount.AddComponent<LaserPewPew>();
        // Damage is set to 7 here, and the damage check later expects exactly this value.
        laser.CoolDownTimer = 0.5f; laser.ChargeUpTimer = 1f; laser.ActiveFireTimer = 3f; laser.destructionRadius = 25f;
        laser.LerpSpeed = 0.1f; laser.LerpAcceptDist = 2f; laser.TowerDestructiontimer = 100f; laser.Damage = 7;
        foreach (string b in new[] { "Head_Eye_Eyeball2", "Core_Neck1_L2", "Ball_Neck2_L2", "Ball_Body_L11", "Ball_Body_L12", "Ball_Body_L13", "Ball_Body_R11", "Core_Hind_R2" })
            Make(b, anim.transform, typeof(MeshRenderer));
        Make("CentiFlare", mount.transform, typeof(LensFlare));
        foreach (string p in new[] { "In", "Out", "Burn" }) Make("CentipedeParticles" + p, mount.transform, typeof(ParticleSystem));
        body.transform.forward = Vector3.right;
        pieces[0][0].transform.root.gameObject.SetActive(true);
        body.SetActive(true);

        // RunUntil steps at most 1200 frames and then asserts, so a stuck behaviour fails the test
        // instead of looping forever.
        void RunUntil(Func<bool> done) { for (int f = 0; f < 1200 && !done(); f++) Engine.Step(); Assert.True(done()); }

        // The switch to section 3's path is logged under the path's name and happens while the
        // head is 40 to 50 from that path's first point.
        RunUntil(() => steer.followPathSettings.PathRootName == "CentipedePathPart3");
        Assert.True(Logged(LogType.Log, "CentipedePathPart3"));
        Assert.InRange(Vector3.Distance(body.transform.position, starts[2]), 40f, 50f);

        // Once Shoot is reached, the motor is off and the head has stopped with x between 125 and
        // 140, next to section 3's centre at 140.
        RunUntil(() => anim.state == "Shoot");
        Assert.False(motor.Active);
        Assert.InRange(body.transform.position.x, 125f, 140f);
        // Half a second later the body faces LaserTarget2, at (120,0,150), within one degree, and
        // the rigidbody is not moving.
        Engine.Run(0.5f);
        Transform target2 = GameObject.Find("LevelRoot/Level/Buildings_Segment_3/LaserTarget2").transform;
        Assert.True(Vector3.Angle(body.transform.forward, target2.position - body.transform.position) < 1f);
        Assert.Equal(Vector3.zero, rb.velocity);
        Assert.True(GameObject.Find("CentipedeParticlesIn").activeSelf);
        Assert.True(GameObject.Find("Ball_Body_L11").renderer.material.GetColor("_SpecColor").g > 1f);
        // Charging alone destroys nothing, so every section 3 piece still exists at this point.
        Assert.All(pieces[2], p => Assert.True(p));

        // The healing tower falls the same time after the beam starts on every firing.
        LineRenderer line = mount.GetComponent<LineRenderer>();
        // TowerFrames waits for the beam to switch on, then counts frames until the given
        // Building_1 is destroyed, up to a limit of 600.
        int TowerFrames(GameObject tower) { RunUntil(() => line.enabled); int f = 0; while (tower && f < 600) { Engine.Step(); f++; } return f; }
        int firstTower = TowerFrames(pieces[2][0]);
        // After the firing, every section 3 piece is gone, including Building_1 300 away from the
        // targets, while all other sections are untouched and Section4 is still at full health.
        RunUntil(() => anim.state == "Move");
        Assert.All(pieces[2], p => Assert.False(p));
        for (int i = 0; i < 6; i++) if (i != 2) Assert.All(pieces[i], p => Assert.True(p));
        Assert.True(BuildingSegment.GetSegmentHeath(BuildingSegment.Segment.Section3) <= 0f);
        Assert.Equal(1f, BuildingSegment.GetSegmentHeath(BuildingSegment.Segment.Section4));
        // The player took the laser's Damage of 7, with the centipede body given as the source.
        Assert.Equal(7, hits.First().damageValue);
        Assert.Same(body, hits.First().damageSourceObj);
        Assert.False(mount.GetComponent<LineRenderer>().enabled);
        Assert.Equal("CentipedePathExitPart3", steer.followPathSettings.PathRootName);
        Assert.True(motor.Active);

        // Back on the main loop, following is on again, the laser is heading for a firing
        // position, and the eyeball-area glow is back down.
        RunUntil(() => steer.followPathSettings.PathRootName == "CentipedePathComplete");
        Assert.True(steer.FollowPathActive);
        Assert.True(laser.movingTowardFiringPos);
        Assert.True(GameObject.Find("Ball_Body_L11").renderer.material.GetColor("_SpecColor").g < 0.01f);
        // ReadyToFire is dispatched by hand on the mount; the test then expects a second firing,
        // at section 4, whose tower falls within two frames of the first count.
        mount.GetComponent<Eventer>().Dispatch("ReadyToFire", new ReadyToFireEventArg { Amnt = 3 });
        Assert.InRange(TowerFrames(pieces[3][0]), firstTower - 2, firstTower + 2);
        NoErrors();
    }

    [Fact]
    public void SegmentHealthFallsWithLossesAndTheTrackerReportsTheLossOnceEverySegmentIsDown()
    {
        // Segment centres 1000 apart along x keep each segment's pieces away from the others.
        List<GameObject>[] pieces = Base(Enumerable.Range(0, 6).Select(i => new Vector3(1000f * i, 0f, 0f)).ToArray());
        pieces[0][0].transform.root.gameObject.SetActive(true);
        // The bar is tied to Section1 and shows that segment's health through its UISprite's fill
        // and colour.
        var bar = Make("Segment1Health", typeof(UISprite), typeof(SegmentHealth));
        bar.GetComponent<SegmentHealth>().Section = BuildingSegment.Segment.Section1;
        var sprite = bar.GetComponent<UISprite>();
        Make("ScreenFader", typeof(SceneFadeInOut));
        Make("FaderScreen", typeof(UISprite));
        // From the first frame: a segment reads as standing until its buildings are counted.
        Make("Tracker", typeof(Eventer), typeof(Tracker));
        Engine.Step();
        Assert.Equal(1f, BuildingSegment.GetSegmentHeath(BuildingSegment.Segment.Section2));
        Engine.Run(0.1f);
        Assert.Equal(1f, sprite.fillAmount);

        // Five buildings at LossPercentage 0.5: three must stay, so one loss is half the health.
        Object.Destroy(pieces[0][1]);
        float leastGreen = 1f;
        // Over the next 60 frames the bar's green must drop below 0.05 at least once, so the loop
        // keeps the lowest value seen.
        for (int f = 0; f < 60; f++) { Engine.Step(); leastGreen = Mathf.Min(leastGreen, sprite.color.g); }
        Assert.Equal(0.5f, BuildingSegment.GetSegmentHeath(BuildingSegment.Segment.Section1));
        Assert.Equal(0.5f, sprite.fillAmount);
        Assert.True(leastGreen < 0.05f);
        // After four more seconds the colour has settled at half red, half green, no blue and 0.75
        // alpha.
        Engine.Run(4f);
        Assert.Equal(new Color(0.5f, 0.5f, 0f, 0.75f), sprite.color);
        // With two of five lost, health reaches 0, the segment counts as dead, and the bar is
        // empty.
        Object.Destroy(pieces[0][2]);
        Engine.Run(0.1f);
        Assert.True(BuildingSegment.SegmentIsDead(BuildingSegment.Segment.Section1));
        Assert.Equal(0f, sprite.fillAmount);

        // Skip(4) spares the first four pieces of section 6 and destroys only its last one, while
        // every other segment loses all five.
        for (int i = 1; i < 6; i++) foreach (var p in pieces[i].Skip(i == 5 ? 4 : 0)) Object.Destroy(p);
        Engine.Run(4f);
        // Section 2 has fallen below zero, yet section 6, with only one loss, still stands, so no
        // level has been loaded.
        Assert.True(BuildingSegment.GetSegmentHeath(BuildingSegment.Segment.Section2) < 0f);
        Assert.Equal("", Application.loadedLevelName);
        // A second loss in section 6 brings every segment down, and within four seconds the
        // tracker has loaded MainMenu.
        Object.Destroy(pieces[5][0]);
        Engine.Run(4f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        NoErrors();
    }
}
