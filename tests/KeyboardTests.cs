/*
 * Drives simulated key input through the engine's step loop and checks what the keyboard speaker
 * reports. The first test reads the sample listener's log lines, and the second reads handlers
 * connected directly to the speaker's Eventer. Each test builds its objects and steps once so they
 * start. It then sets or clears keys and steps again so the speaker sees each change.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class KeyboardTests : SceneTest
{
    [Fact]
    public void KeyPressesReachTheListenerAndQDestroysIt()
    {
        var speaker = Make("Keyboard", typeof(Eventer), typeof(KeyboardEventSpeaker)).GetComponent<KeyboardEventSpeaker>();
        var listener = Make("Listener", typeof(KeyboardEventListenerSample));
        listener.GetComponent<KeyboardEventListenerSample>().speaker = speaker;
        // This first step starts the speaker and listener before any key is set, so every press
        // below comes after the listener is wired to the speaker.
        Engine.Step();

        Input.SetKey(KeyCode.LeftShift, true);
        Input.SetKey(KeyCode.A, true);
        Engine.Step();
        Input.SetKey(KeyCode.A, false);
        Input.SetKey(KeyCode.LeftShift, false);
        Input.SetKey(KeyCode.B, true);
        Engine.Step();
        Assert.True(Logged(LogType.Log, "Key event received Shift + A."));
        Assert.True(Logged(LogType.Log, "Key event received B."));
        Assert.True(listener != null);

        // Q is expected to log like any other key and then destroy the listener's object, while
        // the speaker's object survives.
        Input.SetKey(KeyCode.Q, true);
        Engine.Step();
        Assert.True(Logged(LogType.Log, "Key event received Q."));
        Assert.True(listener == null);
        Assert.True(speaker != null);
        NoErrors();
    }

    [Fact]
    public void SpeakerSendsDownAndUpWithTheModifiersHeld()
    {
        var speaker = Make("Keyboard", typeof(Eventer), typeof(KeyboardEventSpeaker));
        var heard = new List<string>();
        speaker.GetComponent<Eventer>().Connect<KeyboardEventArgs>("KeyDown", k => heard.Add("down " + k));
        speaker.GetComponent<Eventer>().Connect<KeyboardEventArgs>("KeyUp", k => heard.Add("up " + k));
        Engine.Step();

        Input.SetKey(KeyCode.RightControl, true);
        Input.SetKey(KeyCode.LeftAlt, true);
        Input.SetKey(KeyCode.Z, true);
        Engine.Step();
        Input.SetKey(KeyCode.RightControl, false);
        Input.SetKey(KeyCode.Z, false);
        Engine.Step();
        // Each held modifier goes in front of the key name, so pressing RightControl alone already
        // reads as Ctrl + RightControl. On release only Alt is still held.
        Assert.Equal(new[] { "down Ctrl + RightControl", "down Ctrl + Alt + LeftAlt", "down Ctrl + Alt + Z",
            "up Alt + RightControl", "up Alt + Z" }, heard);
        NoErrors();
    }
}
