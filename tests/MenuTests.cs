/*
 * Exercises the menu and UI helper components. These are a panel slide that swaps two panels over
 * about 0.7 seconds, the experimental slide that swaps its parent with a target, quitting,
 * full-screen toggling, a viewport camera fitted between two corner transforms, a timed self-hide,
 * persistence across a level load, and a circle laid into a LineRenderer. Each test builds its
 * objects with Make and steps or runs the engine for simulated seconds. It then asserts on
 * transforms, enabled flags, selection and log lines.
 */
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// Creates an object under parent at the given local position. With a null parent, as the
    /// experimental slide test uses it, the object sits at the scene root.
    /// </summary>
    static GameObject Panel(string name, Transform parent, float x, float y)
    {
        var go = Make(name, parent);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    [Fact]
    public void PanelSlideSwapsPanelsThenSelectsTheNewTopButton()
    {
        var root = Make("UI Root").transform;
        var main = Panel("Main", root, 0f, 0f);
        var play = Make("Options", main.transform, typeof(UIButton), typeof(NGUIPanelSlide));
        var quit = Make("Quit", main.transform, typeof(UIButton));
        Make("Title", main.transform);
        var options = Panel("OptionsPanel", root, 2000f, 0f);
        var back = Panel("Back", options.transform, 0f, -50f).AddComponent<UIButton>();
        var sound = Panel("Sound", options.transform, 0f, 50f).AddComponent<UIButton>();
        // The target panel's buttons start disabled, so the later asserts can show the slide
        // enabling them only once it arrives.
        back.isEnabled = sound.isEnabled = false;
        var slide = play.GetComponent<NGUIPanelSlide>();
        slide.m_MyPanel = main;
        slide.m_PanelTarget = options;
        UICamera.selectedObject = play;
        Engine.Step();

        // The swap takes effect at once: the main panel's buttons are disabled and the selection
        // is cleared before any time passes.
        slide.InitiatePanelSawp();
        Assert.False(play.GetComponent<UIButton>().isEnabled || quit.GetComponent<UIButton>().isEnabled);
        Assert.Null(UICamera.selectedObject);
        // At 0.33 s both panels are near the middle of their 2000-unit trip, and the options
        // buttons stay disabled until arrival.
        Engine.Run(0.33f);
        Assert.InRange(main.transform.localPosition.x, 300f, 700f);
        Assert.InRange(options.transform.localPosition.x, 1300f, 1700f);
        Assert.False(sound.isEnabled);
        // By 0.7 s the panels have traded places exactly and the new buttons are enabled, but
        // nothing is selected yet.
        Engine.Run(0.37f);
        Assert.Equal(new Vector3(2000f, 0f, 0f), main.transform.localPosition);
        Assert.Equal(Vector3.zero, options.transform.localPosition);
        Assert.True(back.isEnabled && sound.isEnabled);
        Assert.Null(UICamera.selectedObject);
        // After another 0.1 s the Sound button, the higher of the two at y = 50, becomes selected
        // and the UI is in the controller scheme.
        Engine.Run(0.1f);
        Assert.Same(sound.gameObject, UICamera.selectedObject);
        Assert.Equal(UICamera.ControlScheme.Controller, UICamera.currentScheme);
        Assert.False(play.GetComponent<UIButton>().isEnabled);
        NoErrors();
    }

    [Fact]
    public void ExperimentalSlidingSwapsItsParentAndTheTarget()
    {
        var slot = Panel("SlotPanel", null, 0f, 100f);
        var sliding = Make("Swap", slot.transform, typeof(ExperimentalSliding)).GetComponent<ExperimentalSliding>();
        var other = Panel("SkillPanel", null, 0f, -700f);
        sliding.m_PanelTarget = other;
        Engine.Step();
        sliding.InitiatePanelSawp();
        Engine.Run(0.1f);
        // After 0.1 s both panels lie strictly between their start and end heights, so they are
        // mid-swap.
        Assert.InRange(slot.transform.localPosition.y, -690f, 90f);
        Assert.InRange(other.transform.localPosition.y, -690f, 90f);
        Engine.Run(0.58f);
        Assert.Equal(new Vector3(0f, -700f, 0f), slot.transform.localPosition);
        Assert.Equal(new Vector3(0f, 100f, 0f), other.transform.localPosition);
        NoErrors();
    }

    [Fact]
    public void QuiterQuitsAndFullScreenFlipsEachTime()
    {
        var buttons = Make("Buttons", typeof(Quiter), typeof(FullScreenToggle));
        // Each call flips Screen.fullScreen, starting from false, and logs the new value.
        buttons.GetComponent<FullScreenToggle>().ToggleFullScreen();
        Assert.True(Screen.fullScreen);
        buttons.GetComponent<FullScreenToggle>().ToggleFullScreen();
        Assert.False(Screen.fullScreen);
        Assert.True(Logged(LogType.Log, "Full Screen Toggled to: False"));
        Assert.False(Engine.QuitRequested);
        buttons.GetComponent<Quiter>().QuitGame();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ViewportFitsItsCameraBetweenTheCornersAndWaitsForBoth()
    {
        var main = Make("Main Camera", typeof(Camera));
        main.tag = "MainCamera";
        main.GetComponent<Camera>().orthographic = true;
        var topLeft = Make("TopLeft").transform;
        var bottomRight = Make("BottomRight").transform;
        // With these corners and fullSize 10, the expected camera rect is x 0.25, y 0, width 0.75
        // and height 0.75. The expected orthographic size is 7.5, which is 0.75 times fullSize.
        topLeft.position = new Vector3(-40f / 9f, 2.5f, 10f);
        bottomRight.position = new Vector3(80f / 9f, -5f, 10f);
        var view = Make("Minimap", typeof(UIViewport)).GetComponent<UIViewport>();
        Camera cam = view.GetComponent<Camera>();
        view.fullSize = 10f;
        view.topLeft = topLeft;
        // With only topLeft set, the camera keeps the full-screen rect; it is not fitted until
        // both corners exist.
        Engine.Step();
        Assert.Equal(new Rect(0f, 0f, 1f, 1f), cam.rect);

        view.bottomRight = bottomRight;
        Engine.Step();
        Assert.Equal(0.25f, cam.rect.x, 3);
        Assert.Equal(0f, cam.rect.y, 3);
        Assert.Equal(0.75f, cam.rect.width, 3);
        Assert.Equal(0.75f, cam.rect.height, 3);
        Assert.Equal(7.5f, cam.orthographicSize, 3);
        NoErrors();
    }

    [Fact]
    public void ChildControlHidesItsObjectASecondAfterStart()
    {
        var box = Make("Box", typeof(ChildControl));
        // ChildControl is expected to hide its object between 0.95 s and 1.05 s after start and to
        // log when it does.
        Engine.Run(0.95f);
        Assert.True(box.activeSelf);
        Engine.Run(0.1f);
        Assert.False(box.activeSelf);
        Assert.True(Logged(LogType.Log, "Disabled Root Object."));
    }

    [Fact]
    public void PersistantKeepsOnlyItsStartedObjectThroughALoad()
    {
        var kept = Make("Music", typeof(Persistant));
        var child = Make("Child", kept.transform);
        var off = Make("Other", typeof(Persistant));
        off.GetComponent<Persistant>().IsPersistant = false;
        // This step starts kept and off. Late is made after it, so late has not started when the
        // level loads.
        Engine.Step();
        var late = Make("Late", typeof(Persistant));
        Application.LoadLevel("Level1");
        Engine.Step();
        // A destroyed Unity object converts to false, so this checks that kept and its child
        // survive the load while the non-persistent and unstarted objects are gone.
        Assert.True(kept && child);
        Assert.False(off || late);
    }

    [Fact]
    public void CircleRendererLaysItsArcOnTheLine()
    {
        var prefab = Engine.Prefab("Ring");
        var ring = prefab.AddComponent<CircleRenderer>();
        // Four segments over a 180 degree arc give five points 45 degrees apart on radius 2, for
        // example (1.4142, 0, 1.4142) at 45 degrees. The 90 degree X rotation lays the arc in the
        // XZ plane.
        ring.VertexCount = 4;
        ring.Radius = 2f;
        ring.TotalCircumferenceArc = 180f;
        ring.Rotation = new Vector3(90f, 0f, 0f);
        // The positions are expected to be filled in on instantiation, in the line's local space.
        var line = ((GameObject)Object.Instantiate(prefab)).GetComponent<LineRenderer>();
        Assert.Equal(5, line.positions.Length);
        Assert.False(line.useWorldSpace);
        Vector3[] expected = { new Vector3(2f, 0f, 0f), new Vector3(1.4142f, 0f, 1.4142f), new Vector3(0f, 0f, 2f),
            new Vector3(-1.4142f, 0f, 1.4142f), new Vector3(-2f, 0f, 0f) };
        for (int i = 0; i < 5; i++) Assert.True(Vector3.Distance(expected[i], line.positions[i]) < 1e-3f, i + ": " + line.positions[i]);
    }
}
