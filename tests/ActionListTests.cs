/*
 * Checks the ActionList tweening API from end to end: first the bundled sample scene, then
 * sequences and sets built on an Actions component. Groups are driven in two ways, either by
 * calling Update with an explicit elapsed time, which returns the time left over, or by stepping
 * the engine clock so that the component advances them. The public fields on this test class are
 * the targets that the float, double and vector actions find by name, so their names and types
 * must match the strings and value kinds passed to the actions.
 */
using ActionList;
using UnityEngine;
using Xunit;

public class ActionListTests : SceneTest
{
    public float Value;
    public double Precise;
    public Vector2 V2;
    public Vector4 V4;

    [Fact]
    public void SampleDemoTintsTheLightAndMovesTheBall()
    {
        var light = Make("Light", typeof(Light), typeof(AudioSource), typeof(Actions));
        light.tag = "SampleLight";
        var ball = Make("Ball");
        ball.tag = "SampleBall";
        var sample = light.AddComponent<ActionListSample>();

        // Run calls add up, so the checks fall at 0.3, 2.5, 4.35, 5.5 and 10 seconds after start;
        // moving one Run or changing a duration in the sample shifts every later check.
        Engine.Run(0.3f);
        Assert.Equal(0f, sample.SomeFloatField);
        Engine.Run(2.2f);
        Assert.True(Logged(LogType.Log, "Starting ActionList test animation."));
        Assert.Equal(1f, sample.SomeFloatField);
        Engine.Run(1.85f);
        Assert.True(light.GetComponent<Light>().color.r > 0.95f);
        // By 5.5 s the ball has reached its first end point at x = -10 and exactly one sound has
        // played.
        Engine.Run(1.15f);
        Assert.Equal(new Vector3(-10f, 0f, 0f), ball.transform.position);
        Assert.Single(light.GetComponent<AudioSource>().played);
        // By 10 s the ball is at the far end, the light is back to white, it has turned 180
        // degrees about x, and Done has been logged.
        Engine.Run(4.5f);
        Assert.Equal(new Vector3(10f, 0f, 0f), ball.transform.position);
        Assert.Equal(Color.white, light.GetComponent<Light>().color);
        Assert.True(Quaternion.Angle(Quaternion.AngleAxis(180f, Vector3.right), light.transform.rotation) < 0.1f);
        Assert.True(Logged(LogType.Log, "Done"));
        NoErrors();
    }

    [Fact]
    public void SequenceRunsInTurnAndPassesLeftoverTime()
    {
        var actions = Make("A", typeof(Actions)).GetComponent<Actions>();
        IActionGroup seq = actions.AddActionSequence();
        int calls = 0;
        seq.AddActionWait(0.1f);
        seq.AddActionFloat(this, "Value", 1f, 0.2f);
        seq.AddActionCall(() => calls++);
        // The first 0.05 s is used up inside the 0.1 s wait, so nothing is left over and Update
        // returns 0.
        Assert.Equal(0f, seq.Update(0.05f));
        // This 0.15 s finishes the wait with 0.05 and passes the remaining 0.1 to the float
        // action, and 0.1 / 0.2 is half way, so Value goes from 0 to 0.5.
        seq.Update(0.15f);
        Assert.Equal(0.5f, Value, 4);
        // The float needs only 0.1 more to end and the call takes no time, so 0.3 - 0.1 = 0.2
        // comes back as leftover and the sequence reports Finished.
        float left = seq.Update(0.3f);
        Assert.Equal(1f, Value);
        Assert.Equal(1, calls);
        Assert.Equal(0.2f, left, 4);
        Assert.True(seq.Finished);

        // The component advances by the frame's time, and a zero duration lands on its end value.
        IActionGroup timed = actions.AddActionSequence();
        timed.AddActionFloat(this, "Value", 3f, 0f);
        timed.AddActionDouble(this, "Precise", 1.0, 1f);
        // Fifteen steps of 1/30 s make 0.5 s: the zero-length float lands on 3 at once, and the
        // one-second double reaches half of 1.0.
        for (int i = 0; i < 15; i++) Engine.Step(1f / 30f);
        Assert.Equal(3f, Value);
        Assert.Equal(0.5, Precise, 3);
    }

    [Fact]
    public void SetRunsSideBySideWithEasing()
    {
        IActionGroup set = Make("A", typeof(Actions)).GetComponent<Actions>().AddActionSet();
        set.AddActionDouble(this, "Precise", 2.0, 1f);
        set.AddActionVec2(this, "V2", new Vector2(4f, 0f), 0.5f, EaseFunctions.QuadOut);
        set.AddActionVec4(this, "V4", new Vector4(0f, 0f, 0f, 8f), 1f);
        // At 0.25 s the linear double is a quarter of the way to 2.0; the eased Vec2 is half way
        // through its 0.5 s and QuadOut maps 0.5 to 0.75, giving 0.75 × 4 = 3; and V4.w is a
        // quarter of 8.
        set.Update(0.25f);
        Assert.Equal(0.5, Precise, 4);
        Assert.Equal(3f, V2.x, 3);
        Assert.Equal(2f, V4.w, 3);
        // Another full second takes every member past its end, so the set reports Finished.
        set.Update(1f);
        Assert.Equal(2.0, Precise, 4);
        Assert.True(set.Finished);
    }

    [Fact]
    public void SkipJumpsToTheEndAndCancelStopsWhereItIs()
    {
        IActionGroup seq = Make("A", typeof(Actions)).GetComponent<Actions>().AddActionSequence();
        int calls = 0;
        seq.AddActionFloat(this, "Value", 4f, 1f);
        seq.AddActionCall(() => calls++);
        seq.Update(0.5f);
        // After half a second Value is 2; Skip jumps it straight to 4 and still runs the call
        // queued after it.
        seq.Skip();
        Assert.Equal(4f, Value);
        Assert.Equal(1, calls);

        // Both halves write the same field, so it is reset before the second sequence starts.
        Value = 0f;
        IActionGroup other = Make("B", typeof(Actions)).GetComponent<Actions>().AddActionSequence();
        other.AddActionFloat(this, "Value", 4f, 1f);
        // A quarter second brings Value to 1; after Cancel, a further Update moves it no more.
        other.Update(0.25f);
        other.Cancel();
        other.Update(1f);
        Assert.Equal(1f, Value, 4);
    }

    [Fact]
    public void WrongPropertyNameOrTypeIsRefused()
    {
        IActionGroup seq = Make("A", typeof(Actions)).GetComponent<Actions>().AddActionSequence();
        // A name with no member, and a double field given a float action, are both refused as soon
        // as the action is added, not later when it runs.
        Assert.ThrowsAny<System.Exception>(() => seq.AddActionFloat(this, "NoSuchField", 1f, 1f));
        Assert.ThrowsAny<System.Exception>(() => seq.AddActionFloat(this, "Precise", 1f, 1f));
        // Light's color property is written here as COLOR; the test passes only if a name that
        // differs from the member in letter case alone is accepted.
        seq.AddActionColor(Make("L", typeof(Light)).GetComponent<Light>(), "COLOR", Color.red, 1f);
    }
}
