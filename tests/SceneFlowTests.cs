/*
 * Covers scene fading and switching, pausing by key, by toggle and by focus loss, the logo intro,
 * and the slide presentation. Scenes are put together from named objects such as PlayerHUD under
 * LevelRoot and a Pause Menu. Press and Click hold an input for exactly one step. Tests read the
 * fader sprite, Time.timeScale, the loaded level and log lines.
 */
using UnityEngine;
using Xunit;

public class SceneFlowTests : SceneTest
{
    static GameObject Hud(out GameObject icon)
    {
        var hud = Make("PlayerHUD", Make("LevelRoot").transform);
        icon = Make("Icon", hud.transform);
        return hud;
    }

    /// <summary>
    /// The button is held for one step and then released, so a component reading it sees a single
    /// press.
    /// </summary>
    static void Press(string button)
    {
        Input.SetButton(button, true);
        Engine.Step();
        Input.SetButton(button, false);
    }

    [Fact]
    public void SceneFadesInThenSwitchFadesOutUnpausesAndLoads()
    {
        Hud(out GameObject icon);
        var menu = Make("Pause Menu");
        var switcher = Make("Exit", typeof(SwitchScene)).GetComponent<SwitchScene>();
        switcher.m_SceneName = "Level2";
        // After this first step, the test finds a ScreenFader object and a FaderScreen sprite by
        // name.
        Engine.Step();
        GameObject fader = GameObject.Find("ScreenFader");
        UISprite sprite = GameObject.Find("FaderScreen").GetComponent<UISprite>();
        Engine.Run(1f);
        // One second into the fade-in the sprite is partly clear; by 3.5 s it is disabled and
        // fully clear.
        Assert.InRange(sprite.alpha, 0.1f, 0.5f);
        Engine.Run(2.5f);
        Assert.False(sprite.enabled);
        Assert.Equal(Color.clear, sprite.color);

        Press("Pause");
        // Time scale is now 0, yet the switch's fade still advances, as the alpha check after 1 s
        // shows.
        Assert.Equal(0f, Time.timeScale);
        switcher.StartSceneSwitch();
        Engine.Run(1f);
        Assert.True(sprite.enabled);
        Assert.InRange(sprite.alpha, 0.5f, 0.95f);
        // Mid-fade, no level has loaded yet. After the load, time scale is back to 1 and the HUD
        // icon is active.
        Assert.Equal("", Application.loadedLevelName);
        Engine.Run(2.5f);
        Assert.True(Logged(LogType.Log, "Switching scene to Level2"));
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(icon.activeSelf);
        // A destroyed Unity object compares equal to null, so the fader, switcher and pause menu
        // are all gone after the load.
        Assert.True(fader == null && switcher == null && menu == null);
        NoErrors();
    }

    [Fact]
    public void SwitchSceneKeepsTheFaderThereAndRemakesALostOne()
    {
        var own = Make("ScreenFader", typeof(SceneFadeInOut));
        var switcher = Make("Exit", typeof(SwitchScene)).GetComponent<SwitchScene>();
        Engine.Step();
        // With a ScreenFader already present, starting the switch leaves only one SceneFadeInOut
        // in the scene.
        Assert.Single(Object.FindObjectsOfType(typeof(SceneFadeInOut)));

        // Even with its fader destroyed before the switch, the switch still loads Menu within 4 s.
        Object.Destroy(own);
        Engine.Step();
        switcher.m_SceneName = "Menu";
        switcher.StartSceneSwitch();
        Engine.Run(4f);
        Assert.Equal("Menu", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void PauseKeyPausesAfterTheFirstFramesAndToggleResumes()
    {
        var pauser = Make("Game", typeof(PauseManager)).GetComponent<PauseManager>();
        Hud(out GameObject icon);
        var menu = Make("Pause Menu");
        Press("Pause");
        // A press in the first frames is ignored and time keeps running.
        Engine.Run(0.17f);
        Assert.Equal(1f, Time.timeScale);

        Press("Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pauser.GetIsPaused());
        Assert.False(icon.activeSelf);
        Assert.Equal("PauseUI(Clone)", menu.transform.GetChild(0).name);
        // A second press while paused adds no second PauseUI and does not resume.
        Press("Pause");
        Assert.Equal(1, menu.transform.childCount);
        Assert.Equal(0f, Time.timeScale);

        // Runs the Resume button's click handlers as a click would. One step later time runs, the
        // icon is back and the menu is empty.
        EventDelegate.Execute(GameObject.Find("Pause Menu/PauseUI(Clone)/Resume").GetComponent<UIButton>().onClick);
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pauser.GetIsPaused());
        Assert.True(icon.activeSelf);
        Assert.Equal(0, menu.transform.childCount);
        NoErrors();
    }

    [Fact]
    public void TogglePauseWithoutHudStillPausesAndResumes()
    {
        var pauser = Make("Game", typeof(PauseManager)).GetComponent<PauseManager>();
        // With key input off, a Pause press changes nothing, but each TogglePause call still flips
        // the time scale.
        pauser.RecieveKeyInput = false;
        Make("Pause Menu");
        Engine.Run(0.5f);
        Press("Pause");
        Assert.Equal(1f, Time.timeScale);
        pauser.TogglePause();
        Assert.Equal(0f, Time.timeScale);
        pauser.TogglePause();
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    [Fact]
    public void FocusLossPausesAndMutesAndRegainKeepsThePlayersMute()
    {
        Make("Game", typeof(AltTabHandling));
        Make("Pause Menu");
        Engine.Step();
        FMOD.Studio.Bus bus;
        FMOD_StudioSystem.instance.System.getBus("bus:/", out bus);

        // Losing focus pauses the game and mutes the master bus. Regaining focus unmutes the bus
        // but leaves the game paused.
        Engine.Focus(false);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(bus.Muted);
        Engine.Focus(true);
        Assert.False(bus.Muted);
        Assert.Equal(0f, Time.timeScale);

        // Once the player has muted through Sounds, regaining focus keeps the bus muted.
        Sounds.SetMute(true);
        Engine.Focus(false);
        Assert.Equal(0f, Time.timeScale);
        Engine.Focus(true);
        Assert.True(bus.Muted);
        Assert.Single(Object.FindObjectsOfType(typeof(SceneFadeInOut)));
        NoErrors();
    }

    [Fact]
    public void LogosMovesTheCameraInTwoStagesThenSwitchesSceneWithTimeRunning()
    {
        var cam = Make("Main Camera", typeof(Camera)).transform;
        var logos = Make("Logos", typeof(SwitchScene), typeof(Logos));
        logos.GetComponent<SwitchScene>().m_SceneName = "MainMenu";
        // The camera holds still for the first 3.9 s, then moves along the line y = x * 10 / 35.
        Engine.Run(3.9f);
        Assert.Equal(Vector3.zero, cam.position);
        Engine.Run(2f);
        Assert.InRange(cam.position.x, 10f, 34f);
        Assert.Equal(10f * cam.position.x / 35f, cam.position.y, 3);

        // Fire1 starts the second stage, which moves the camera at least 10 further along x within
        // 3 s without switching scene.
        Press("Fire1");
        float x = cam.position.x;
        Engine.Run(3f);
        Assert.InRange(cam.position.x, x + 10f, 69f);
        Assert.False(Logged(LogType.Log, "Switching scene"));
        // Pause also reaches the fader's PauseManager, with no pause menu in the intro.
        Press("Pause");
        Assert.True(Logged(LogType.Log, "Switching scene to MainMenu"));
        Assert.Equal(0f, Time.timeScale);
        // The load completes 3.5 s later, and time scale is back to 1.
        Engine.Run(3.5f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    [Fact]
    public void SlidesStepBothWaysAndLeaveAtEitherEnd()
    {
        var slides = Make("Slides", typeof(PresentationManager)).GetComponent<PresentationManager>();
        slides.slidenumber = 2;
        slides.levelid = 3;
        Engine.Step();
        // Starting on slide 2 with levelid 3, two left clicks and then a right click leave z at
        // 20. The next right click sets z to 0. A further right click loads level 5 and removes
        // the object.
        Click(0); Click(0); Click(1);
        Assert.Equal(20f, slides.transform.position.z);
        Click(1);
        Assert.Equal(0f, slides.transform.position.z);
        Click(1);
        Assert.Equal(5, Application.loadedLevel);
        Assert.True(slides == null);

        slides = Make("Slides", typeof(PresentationManager)).GetComponent<PresentationManager>();
        slides.slidenumber = 1;
        slides.levelid = 3;
        Engine.Step();
        // From slide 1, a left click leaves z at 20, and another left click loads level 3, the
        // levelid itself.
        Click(0);
        Assert.Equal(20f, slides.transform.position.z);
        Click(0);
        Assert.Equal(3, Application.loadedLevel);

        slides = Make("Slides", typeof(PresentationManager)).GetComponent<PresentationManager>();
        // With levelid -1, the leaving click requests a quit instead of a load, and the object
        // stays.
        slides.levelid = -1;
        Engine.Step();
        Click(0);
        Assert.True(Engine.QuitRequested);
        Assert.False(slides == null);
        NoErrors();
    }

    /// <summary>
    /// Holds a mouse button for one step; in Unity, 0 is the left button and 1 the right.
    /// </summary>
    static void Click(int button)
    {
        Input.SetMouseButton(button, true);
        Engine.Step();
        Input.SetMouseButton(button, false);
    }
}
