using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : SceneTest
{
    /// <summary>A level as the mission scripts expect it: a standing base, the player with the camera,
    /// the HUD with its objective panel, the fader, a sound library and the Tracker with its controller.</summary>
    static MissionController Level(params string[] objectives)
    {
        // Six segments, one per Segment value 0 to 5, each with two buildings. The object is
        // inactive while SegmentSection is set, because Unity defers Awake on an inactive object
        // until it is activated.
        for (int s = 0; s < 6; s++)
        {
            var segment = new GameObject("Segment");
            segment.SetActive(false);
            segment.AddComponent<BuildingSegment>().SegmentSection = (BuildingSegment.Segment)s;
            segment.SetActive(true);
            for (int b = 0; b < 2; b++)
                Make("Building", segment.transform, typeof(BuildingPeice)).GetComponent<BuildingPeice>().Owner = (BuildingSegment.Segment)s;
        }
        Engine.Run(0.1f);
        var library = new GameObject("SoundLibrary");
        // Inactive for the same reason: the library is filled before Sounds wakes.
        library.SetActive(false);
        library.AddComponent<Sounds>().AssetLibrary.AddRange(new[] { "HUDShowText", "HUDTextShown", "SwarmCall" }
            .Select(n => new Sounds.SoundAsset { Name = n, Asset = new FMODAsset { path = "event:/" + n } }));
        library.SetActive(true);
        var player = Make("PlayerRoot", typeof(Eventer), typeof(Health), typeof(LoseWhenDestroyed));
        Make("Camera", player.transform, typeof(Camera)).tag = "MainCamera";
        player.AddComponent<ShipInput>();
        var hud = Make("HUD", typeof(HUDManager)).GetComponent<HUDManager>();
        hud.ObjectivePanel = Make("ObjectivePanel", hud.transform, typeof(UIWidget));
        hud.ObjectiveText = Make("ObjectiveText", hud.ObjectivePanel.transform, typeof(HUDObjectiveText)).GetComponent<HUDObjectiveText>();
        Make("ScreenFader", typeof(SceneFadeInOut));
        Make("FaderScreen", typeof(UISprite)).GetComponent<UISprite>().color = Color.black;
        Make("Music", typeof(MusicPlayer));
        var tracker = Make("Tracker", typeof(MissionController), typeof(Tracker));
        tracker.tag = "Tracker";
        var controller = tracker.GetComponent<MissionController>();
        // The tests run 0.6 s to get past this delay before the first objective starts.
        controller.MissionStartDelay = 0.5f;
        foreach (string name in objectives) controller.Objectives.Add(new MissionController.Objective { Name = name });
        return controller;
    }

    /// <summary>
    /// A completion value of 1 by default; tests that need another value override it.
    /// </summary>
    static T Objective<T>(string name) where T : MissionObjective
    {
        var objective = Make(name, typeof(T)).GetComponent<T>();
        objective.ObjectiveName = name;
        objective.ObjectiveCompletionValue = 1;
        return objective;
    }

    static string[] HudTexts()
    {
        // The label text of every HUD indicator currently shown.
        return HUDManager.Instance.GetComponentsInChildren<HUDIndicator>().Select(i => i.GetComponentInChildren<UILabel>().text).ToArray();
    }

    [Fact]
    public void MissionOfMoveKillAndEndIsWonAndThePlayersDeathIsLost()
    {
        Level("Move", "Kill", "End");
        var move = Objective<Objective_Move>("Move");
        move.MovePosition = new Vector3(0f, 0f, 2500f);
        move.MissionText = "Reach the gate.";
        var kill = Objective<Objective_Kill>("Kill");
        kill.TargetText = "Drones";
        kill.KillObjectsWithNames.Add(new Objective_Kill.EntityInfo { InternalIdentifier = "Drone" });
        kill.KillObjectsWithTags.Add(new Objective_Kill.EntityInfo { InternalIdentifier = "Enemy" });
        var end = Objective<Objective_End>("End");
        end.MoveDestination = Make("Home").transform;
        end.MissionText = null;
        GameObject[] targets = { Make("Drone"), Make("Drone"), Make("Wasp") };
        targets[2].tag = "Enemy";
        Transform player = GameObject.Find("PlayerRoot").transform;

        Engine.Run(0.6f);
        // The 2500-unit distance is shown in thousands with two decimals.
        Assert.Contains("Move To: 2.50Km", HudTexts());
        // 50 short of the point is close enough to finish the move.
        player.position = new Vector3(0f, 0f, 2450f);
        Engine.Step();
        Assert.True(Logged(LogType.Log, "Objective Move: Done"));
        Engine.Run(1.8f);
        // The count of 3 is the two objects named Drone plus the one tagged Enemy.
        Assert.Contains("Drones Destroyed: 0/3", HudTexts());
        foreach (var t in targets) Object.Destroy(t);
        Engine.Step();
        // Object.Destroy takes effect at the end of the frame, so a second step is needed for the
        // objective to see the targets gone.
        Engine.Step();
        Assert.True(Logged(LogType.Log, "Kill Objective: Enemies all destroyed."));
        Engine.Run(0.6f);
        // End heads for Home at the origin; from z 2450 that reads 2.45Km.
        Assert.Contains("Move To: 2.45Km", HudTexts());
        player.position = new Vector3(0f, 0f, 50f);
        Engine.Run(5f);
        Assert.True(Logged(LogType.Log, "MISSION COMPLETE"));
        // On a win, the single music event gets StateChange 1 and the GameWon scene loads.
        Assert.Equal(1f, FMOD_StudioSystem.Events.Single().Parameters["StateChange"]);
        Assert.Equal("GameWon", Application.loadedLevelName);
        NoErrors();

        Engine.Reset();
        Level("Move");
        Objective<Objective_Move>("Move").MovePosition = new Vector3(0f, 0f, 2500f);
        Engine.Run(1f);
        // A single 5-point hit is enough to destroy the player here, and the loss loads MainMenu.
        GameObject.Find("PlayerRoot").GetComponent<Eventer>().Dispatch("DamageEvent", new DamageEventArg { damageValue = 5 });
        Engine.Run(5f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void ControllerReportsEachObjectiveSkipsJumpsAheadAndWaitsWithoutAny()
    {
        var controller = Make("Tracker", typeof(MissionController)).GetComponent<MissionController>();
        controller.MissionStartDelay = 0.5f;
        var heard = new List<string>();
        // Fourteen objectives, so that SkipToCentipede has O13 to jump to past O3 to O12.
        var objectives = new MissionObjective[14];
        for (int i = 0; i < objectives.Length; i++)
        {
            string name = "O" + i;
            objectives[i] = Objective<MissionObjective>(name);
            controller.Objectives.Add(new MissionController.Objective { Name = name });
            // Each objective name is an event on the controller carrying that objective's status.
            controller.GetComponent<Eventer>().Connect<int>(name, status => heard.Add(name + ":" + status));
        }
        // A completion value of 0 completes O0 the moment it starts.
        objectives[0].ObjectiveCompletionValue = 0;

        Engine.Run(0.45f);
        // Nothing starts before MissionStartDelay, 0.5 s.
        Assert.False(objectives[0].IsActive || objectives[0].IsComplete);
        Engine.Run(0.1f);
        Assert.True(objectives[0].IsComplete);
        Assert.Equal(new[] { "O0:0" }, heard);
        Assert.False(objectives[1].IsActive);
        Engine.Run(0.5f);
        // The next objective starts about 0.5 s after the previous one finishes.
        Assert.True(objectives[1].IsActive);
        controller.GetComponent<Eventer>().Dispatch("SkipMissionEvent", new SkipMissionEvent());
        Assert.True(objectives[1].IsComplete);
        Engine.Run(0.55f);
        Assert.True(objectives[2].IsActive);
        controller.GetComponent<Eventer>().Dispatch("SkipToCentipede", new SkipMissionEvent());
        Engine.Run(0.55f);
        Assert.True(objectives[13].IsActive);
        // Jumping ahead leaves O3 to O12 neither started nor completed.
        Assert.DoesNotContain(objectives.Skip(3).Take(10), o => o.IsActive || o.IsComplete);
        controller.GetComponent<Eventer>().Dispatch("SkipMissionEvent", new SkipMissionEvent());
        Assert.True(controller.MissionComplete);
        Assert.True(Logged(LogType.Log, "MISSION COMPLETE"));
        // Skipped objectives raise no status event, so only O0's stays heard.
        Assert.Equal(new[] { "O0:0" }, heard);

        Engine.Reset();
        // A name with no matching objective object leaves nothing to start.
        Make("Tracker", typeof(MissionController)).GetComponent<MissionController>().Objectives.Add(new MissionController.Objective { Name = "Nothing" });
        Engine.Run(3f);
        Assert.True(Logged(LogType.Log, "No objectives to start."));

        Engine.Reset();
        controller = Make("Tracker", typeof(MissionController)).GetComponent<MissionController>();
        controller.MissionStartDelay = 0.5f;
        Objective<MissionObjective>("Known").ObjectiveCompletionValue = 0;
        foreach (string name in new[] { "Known", "Unknown" }) controller.Objectives.Add(new MissionController.Objective { Name = name });
        Engine.Run(1f);
        Assert.True(Logged(LogType.Log, "Could not find objective with that name."));
        // The unknown name is logged and passed over, and Known is finished exactly once.
        Assert.Single(Debug.Logs, l => l.Value == "Finished objective: Known");
        NoErrors();
    }

    [Fact]
    public void MoveFollowsItsDestinationFadesThePanelAndStartsItsSpawnerAndMusic()
    {
        Level("Move");
        // The panel starts hidden so its fade-in to 1 can be seen.
        HUDManager.Instance.ObjectivePanel.GetComponent<UIWidget>().alpha = 0f;
        var move = Objective<Objective_Move>("Move");
        move.MissionText = "Follow the carrier.";
        move.MoveDestination = Make("Carrier").transform;
        move.MoveDestination.position = new Vector3(0f, 0f, 1000f);
        move.EnemySpawner = Make("Spawner", typeof(Eventer)).transform;
        // The spawner's child receives TurnOnSpawnerEvent when the move starts.
        Transform squad = Make("Squad", move.EnemySpawner, typeof(Eventer)).transform;
        bool spawning = false;
        squad.GetComponent<Eventer>().Connect<TurnOnSpawnerEventArg>("TurnOnSpawnerEvent", e => spawning = true);

        Engine.Run(0.6f);
        FMOD.Studio.EventInstance music = FMOD_StudioSystem.Events.Single();
        Assert.True(spawning);
        // Starting the move sets the music's StateChange to 0.28.
        Assert.Equal(0.28f, music.Parameters["StateChange"]);
        Assert.Equal("Follow the carrier.", HUDManager.Instance.ObjectiveText.CurrentText);
        Engine.Run(1.5f);
        Assert.Equal(1f, HUDManager.Instance.ObjectivePanel.GetComponent<UIWidget>().alpha);
        move.MoveDestination.position = new Vector3(0f, 0f, 3000f);
        // The HUD follows a moved destination on the next frame: 3000 reads 3.00Km.
        Engine.Step();
        Assert.Contains("Move To: 3.00Km", HudTexts());
        GameObject.Find("PlayerRoot").transform.position = new Vector3(0f, 0f, 2950f);
        Engine.Run(1.6f);
        // Once the move is done, the panel fades back to 0 and its indicators and texts are
        // removed.
        Assert.Equal(0f, HUDManager.Instance.ObjectivePanel.GetComponent<UIWidget>().alpha);
        Assert.Empty(HUDManager.Instance.GetComponentsInChildren<HUDDirectionIndicator>());
        Assert.Empty(HudTexts());
        NoErrors();
    }

    [Fact]
    public void KillMarksItsNamedTargetsAndOnEndKillsTheRestWithTheTaggedAndTheSpawner()
    {
        Level("Kill");
        var kill = Objective<Objective_Kill>("Kill");
        kill.TargetText = "Turrets";
        kill.DestroyEnemiesOnEnd = true;
        kill.KillObjectsWithNames.Add(new Objective_Kill.EntityInfo { InternalIdentifier = "Turret" });
        kill.KillObjectsWithTags.Add(new Objective_Kill.EntityInfo { InternalIdentifier = "Enemy" });
        kill.EnemySpawner = Make("Spawner", typeof(Eventer)).transform;
        var deaths = new List<string>();
        foreach (string name in new[] { "Turret", "Turret", "Wasp" })
        {
            var target = Make(name, typeof(Eventer));
            target.GetComponent<Eventer>().Connect<DeathEventArg>("DeathEvent", e => deaths.Add(name));
            if (name == "Wasp") target.tag = "Enemy";
        }
        Engine.Run(0.6f);
        // Before the counts are up, the HUD shows a placeholder.
        Assert.Contains("Enemies: -/-", HudTexts());
        Engine.Run(1.1f);
        Assert.Contains("Turrets Destroyed: 0/2", HudTexts());
        Assert.Equal(2, HUDManager.Instance.GetComponentsInChildren<HUDDirectionIndicator>().Length);
        // One red direction indicator per counted target. Destroying one lowers both the count and
        // the indicators.
        Assert.Equal(Color.red, HUDManager.Instance.GetComponentsInChildren<HUDDirectionIndicator>()[0].GetComponentInChildren<UISprite>().color);
        Object.Destroy(GameObject.Find("Turret"));
        Engine.Run(0.1f);
        Assert.Contains("Turrets Destroyed: 1/2", HudTexts());
        Assert.Single(HUDManager.Instance.GetComponentsInChildren<HUDDirectionIndicator>());

        // Skipping ends the objective. With DestroyEnemiesOnEnd, the remaining targets are killed,
        // the spawner is removed and the destroyed banner is shown.
        GameObject.Find("Tracker").GetComponent<Eventer>().Dispatch("SkipMissionEvent", new SkipMissionEvent());
        Engine.Step();
        // Distinct lets a target hear DeathEvent more than once; only which targets died, and in
        // what order, is checked.
        Assert.Equal(new[] { "Turret", "Wasp" }, deaths.Distinct());
        Assert.Null(GameObject.Find("Spawner"));
        Assert.NotNull(GameObject.Find("HUDEnemiesDestroyed(Clone)"));
        Assert.DoesNotContain("Turrets Destroyed: 1/2", HudTexts());
        NoErrors();
    }

    [Fact]
    public void TutorialStepsEachWaitForTheirOwnInput()
    {
        Level("Tutorial", "Fire", "Stick");
        var tutorial = Objective<Objective_Tutorial>("Tutorial");
        // Five steps: aim, roll, fire, boost and brake.
        tutorial.ObjectiveCompletionValue = 5;
        tutorial.textDelay = 0.1f;
        Objective<Objective_FireControls>("Fire");
        Objective<Objective_JoystickMovement>("Stick").ObjectiveCompletionValue = 2;
        HUDObjectiveText text = HUDManager.Instance.ObjectiveText;
        Input.mousePosition = new Vector3(640f, 360f, 0f);
        Engine.Run(1.5f);
        Assert.Equal(">> Objective: Use the Left Thumbstick to Aim.", text.CurrentText);
        // Moving the mouse 200 px from the centre completes the aim step.
        Input.mousePosition = new Vector3(840f, 360f, 0f);
        Engine.Run(0.3f);
        Assert.Equal(">> Roll with Right Thumbstick.", text.CurrentText);
        Engine.Run(1f);
        // Without input, the roll step waits indefinitely.
        Assert.Equal(">> Roll with Right Thumbstick.", text.CurrentText);
        // Each input is held 0.3 s and then released, and by then the next step's text must be up.
        // The last step leaves the text empty.
        var steps = new (System.Action<bool> press, string next)[]
        {
            (on => Input.SetAxis("GamepadRightStickX", on ? 1f : 0f), ">> Fire Weapon with Right Trigger."),
            (on => Input.SetButton("Fire1", on), ">> Boost with Left Trigger."),
            (on => Input.SetAxis("GamepadLeftTrigger", on ? 1f : 0f), ">> Brake with Left Bumper."),
            (on => Input.SetButton("Break", on), ""),
        };
        foreach (var step in steps)
        {
            step.press(true);
            Engine.Run(0.3f);
            step.press(false);
            Assert.Equal(step.next, text.CurrentText);
        }
        Assert.True(tutorial.IsComplete);

        Engine.Run(1f);
        Assert.Equal(">>Use the right trigger to fire your main weapon.", text.CurrentText);
        Input.SetAxis("GamepadRightTrigger", 1f);
        Engine.Step();
        Input.SetAxis("GamepadRightTrigger", 0f);
        Engine.Run(1.6f);
        Assert.True(Logged(LogType.Log, "Finished objective: Fire"));
        Engine.Run(0.6f);
        Assert.Equal(">>Roll with right thumb stick.", text.CurrentText);
        // A negative roll counts as rolling.
        Input.SetAxis("Roll", -1f);
        Engine.Run(1.6f);
        Assert.True(Logged(LogType.Log, "MISSION COMPLETE"));
        NoErrors();
    }

    [Fact]
    public void ObjectiveTextLingersAfterTypingAndDirectivesFollowOneAnother()
    {
        Level();
        HUDObjectiveText text = HUDManager.Instance.ObjectiveText;
        text.TextLingerDuration = 1f;
        Engine.Step();
        text.SetObjectiveText("Hold the line");
        UILabel label = text.GetComponent<UILabel>();
        Engine.Run(0.25f);
        // 7 of 13 characters after 0.25 s, and all 13 by 0.5 s.
        Assert.Equal("Hold th", label.text);
        Engine.Run(0.25f);
        Assert.Equal("Hold the line", label.text);
        // The linger time only starts once typing ends.
        Assert.False(text.LingerIsDone);
        Engine.Run(1f);
        Assert.True(text.LingerIsDone);
        Assert.True(Sounded("HUDShowText") && Sounded("HUDTextShown"));

        var board = new GameObject("Directives");
        // Inactive while its fields are filled, so MissionDirectives sees them when it wakes.
        board.SetActive(false);
        board.AddComponent<TextTypeWriter>();
        var directives = board.AddComponent<MissionDirectives>();
        directives.DirectiveTexts.AddRange(new[] { "Scramble", "Intercept" });
        directives.SoundDisplay = new AudioClip();
        directives.SoundWait = new AudioClip();
        directives.SoundComplete = new AudioClip();
        directives.DirectiveDisplayDuration = 1f;
        directives.DirectiveWaitDuration = 0.5f;
        directives.WaitSoundInterval = 0.2f;
        board.SetActive(true);
        List<AudioClip> played = board.GetComponent<AudioSource>().played;
        Engine.Run(0.15f);
        // 4 of the 8 characters after 0.15 s.
        Assert.Equal("Scra", board.GetComponent<UILabel>().text);
        Engine.Run(1f);
        Assert.Equal("Scramble", board.GetComponent<UILabel>().text);
        // The display sound plays at the start and the complete sound when typing ends. No wait
        // sound plays while the text is displayed.
        Assert.Equal(new[] { directives.SoundDisplay, directives.SoundComplete }, played);
        Engine.Run(0.6f);
        // After the 1 s display, the 0.5 s wait plays a wait sound every 0.2 s, giving two, then
        // the next directive's display sound.
        Assert.Equal(new[] { directives.SoundDisplay, directives.SoundComplete, directives.SoundWait, directives.SoundWait, directives.SoundDisplay }, played);
        Engine.Run(0.3f);
        Assert.Equal("Intercept", board.GetComponent<UILabel>().text);
        NoErrors();
    }

    /// <summary>The sound was asked for: played from the library, or warned of when the library lacks it.</summary>
    static bool Sounded(string name)
    {
        return FMOD_StudioSystem.OneShots.Any(o => o.path == "event:/" + name) || Logged(LogType.Warning, "\"" + name + "\"");
    }
}
