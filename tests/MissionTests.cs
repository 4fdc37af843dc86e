using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : SceneTest
{
    /// <summary>A level as the mission scripts expect it: a standing base, the player with the camera,
    /// the HUD with its objective panel, the fader, a sound library and the Tracker with its controller.</summary>
    static MissionController Level(params string[] objectives)
    {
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
        controller.MissionStartDelay = 0.5f;
        foreach (string name in objectives) controller.Objectives.Add(new MissionController.Objective { Name = name });
        return controller;
    }

    static T Objective<T>(string name) where T : MissionObjective
    {
        var objective = Make(name, typeof(T)).GetComponent<T>();
        objective.ObjectiveName = name;
        objective.ObjectiveCompletionValue = 1;
        return objective;
    }

    static string[] HudTexts()
    {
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
        GameObject[] targets = { Make("Drone"), Make("Drone"), Make("Wasp") };
        targets[2].tag = "Enemy";
        Transform player = GameObject.Find("PlayerRoot").transform;

        Engine.Run(0.6f);
        Assert.Contains("Move To: 2.50Km", HudTexts());
        player.position = new Vector3(0f, 0f, 2450f);
        Engine.Step();
        Assert.True(Logged(LogType.Log, "Objective Move: Done"));
        Engine.Run(1.8f);
        Assert.Contains("Drones Destroyed: 0/3", HudTexts());
        foreach (var t in targets) Object.Destroy(t);
        Engine.Step();
        Engine.Step();
        Assert.True(Logged(LogType.Log, "Kill Objective: Enemies all destroyed."));
        Engine.Run(0.6f);
        Assert.Contains("Move To: 2.45Km", HudTexts());
        player.position = new Vector3(0f, 0f, 50f);
        Engine.Run(5f);
        Assert.True(Logged(LogType.Log, "MISSION COMPLETE"));
        Assert.Equal("GameWon", Application.loadedLevelName);
        NoErrors();

        Engine.Reset();
        Level("Move");
        Objective<Objective_Move>("Move").MovePosition = new Vector3(0f, 0f, 2500f);
        Engine.Run(1f);
        GameObject.Find("PlayerRoot").GetComponent<Eventer>().Dispatch("DamageEvent", new DamageEventArg { damageValue = 5 });
        Engine.Run(5f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        NoErrors();
    }
}
