using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : SceneTest
{
    /// <summary>
    /// Takes the last event created for the path, so after the music restarts this returns the
    /// newest instance and not the stopped one.
    /// </summary>
    static FMOD.Studio.EventInstance Event(string path)
    {
        return FMOD_StudioSystem.Events.Last(e => e.Path == path);
    }

    [Fact]
    public void SoundsAndMusicPlayFromTheLibrary()
    {
        Make("Music", typeof(MusicPlayer));
        var ship = Make("Ship");
        ship.transform.position = new Vector3(1f, 2f, 3f);
        // The music player starts its event on the first Step, at volume 0.4 with StateChange 0.
        Engine.Step();
        var music = Event("event:/InGameIdea_02");
        Assert.True(music.Playing);
        Assert.Equal(0.4f, music.Volume);
        Assert.Equal(0f, music.Parameters["StateChange"]);

        // The first successful lookup by name loads the library, which shows up as a
        // SoundLibrary(Clone) object.
        Sounds.PlaySound("Damaged", ship.transform.position);
        Assert.NotNull(GameObject.Find("SoundLibrary(Clone)"));
        Sounds.PlaySound("HUDTargetLocked", 0.4f);
        // A misspelt name plays nothing and only logs a warning, so OneShots holds just the two
        // valid paths, in call order.
        Sounds.PlaySound("Explosoin", Vector3.zero);
        Assert.Equal(new[] { "event:/Ship/Damaged", "event:/HUD/TargetLocked" }, FMOD_StudioSystem.OneShots.Select(s => s.path));
        Assert.Equal(new Vector3(1f, 2f, 3f), FMOD_StudioSystem.OneShots[0].position);
        Assert.Equal(0.4f, FMOD_StudioSystem.OneShots[1].volume);
        Assert.True(Logged(LogType.Warning, "\"Explosoin\" is not in the library"));

        // The attached event follows its object: after the ship moves and a Step runs, the event's
        // 3D position reads x 5.
        Sounds.AttachSound("CentipedeLaserBase", ship);
        ship.transform.position = new Vector3(5f, 0f, 0f);
        Engine.Step();
        var laser = Event("event:/Centipede/LaserBase");
        Assert.True(laser.Playing);
        Assert.Equal(5f, laser.Attributes.position.x);
        Sounds.SetAttachedSoundParameter("CentipedeLaserBase", ship, "Charge", 0.7f);
        Assert.Equal(0.7f, laser.Parameters["Charge"]);
        Sounds.Stop("CentipedeLaserBase", ship);
        Assert.True(laser.Stopped && laser.Released);

        // Muting sound effects mutes the master bus "bus:/".
        Sounds.ToggleMute();
        Assert.True(Sounds.IsMuted() && FMOD_StudioSystem.Buses["bus:/"].Muted);
        // SetMusicState writes straight into the playing event's StateChange parameter.
        MusicPlayer.SetMusicState(0.28f);
        Assert.Equal(0.28f, music.Parameters["StateChange"]);
        // While a DullMusic object exists the music drops to 0.2 from 0.4; destroying it restores
        // 0.4 on the next Step.
        var menu = Make("PauseMenu", typeof(DullMusic));
        Engine.Step();
        Assert.Equal(0.2f, music.Volume);
        Object.Destroy(menu);
        Engine.Step();
        Assert.Equal(0.4f, music.Volume);
        NoErrors();
    }

    [Fact]
    public void LibraryMissesOnlyWarnAndAttachedEventsEndWithTheirObject()
    {
        var ship = Make("Ship");
        // Neither a parameter set on a sound that was never attached nor GetFMODAsset loads the
        // library: the lookup returns null and no SoundLibrary(Clone) exists yet.
        Sounds.SetAttachedSoundParameter("CentipedeLaserBase", ship, "Charge", 1f);
        Assert.Null(Sounds.GetFMODAsset("CentipedeLaserBase"));
        Assert.Null(GameObject.Find("SoundLibrary(Clone)"));

        // The empty name, the unknown attach and the unknown stop each log one "is not in the
        // library" warning, three in all, and play nothing.
        Sounds.PlaySound("");
        Sounds.AttachSound("Nothing", ship);
        Sounds.Stop("Nothing", ship);
        Assert.Equal(3, Debug.Logs.Count(l => l.Key == LogType.Warning && l.Value.Contains("is not in the library")));
        Assert.Empty(FMOD_StudioSystem.OneShots);

        // Attaching the same name twice to one object keeps a single event instance and starts it
        // again, so StartCount is 2.
        Sounds.AttachSound("CentipedeLaserAlarm", ship);
        Sounds.AttachSound("CentipedeLaserAlarm", ship);
        var alarm = FMOD_StudioSystem.Events.Single();
        Assert.Equal(2, alarm.StartCount);
        // Destroying the owner stops and releases its attached event on the next Step.
        Object.Destroy(ship);
        Engine.Step();
        Assert.True(alarm.Stopped && alarm.Released);
        NoErrors();
    }

    [Fact]
    public void MusicKeepsItsVolumeWhileMutedAndRestartsAfterDisable()
    {
        var player = Make("Music", typeof(MusicPlayer)).GetComponent<MusicPlayer>();
        Engine.Step();
        // While muted, SetVolume(0.8) leaves the event at 0; unmuting then applies the stored 0.8.
        MusicPlayer.ToggleMute();
        MusicPlayer.SetVolume(0.8f);
        var first = Event("event:/InGameIdea_02");
        Assert.Equal(0f, first.Volume);
        MusicPlayer.ToggleMute();
        Assert.Equal(0.8f, first.Volume);

        MusicPlayer.SetMusicState(1f);
        // Disabling the player stops and releases its event; enabling it makes a new instance that
        // carries the last state (1) and volume (0.8).
        player.enabled = false;
        Assert.True(first.Stopped && first.Released);
        player.enabled = true;
        var second = Event("event:/InGameIdea_02");
        Assert.NotSame(first, second);
        Assert.True(second.Playing);
        Assert.Equal(1f, second.Parameters["StateChange"]);
        Assert.Equal(0.8f, second.Volume);
        NoErrors();
    }

    [Fact]
    public void MenuTogglesShowTheSettingAndFlipItWhenClicked()
    {
        // Flips the toggle's value, then runs the named handler method through an EventDelegate,
        // in that order.
        void Click(MonoBehaviour handler, string method)
        {
            var toggle = handler.GetComponent<UIToggle>();
            toggle.value = !toggle.value;
            new EventDelegate(handler, method).Execute();
        }
        // Sound effects are left unmuted and music muted, so the toggles read false and true: each
        // one shows its mute flag, and a click flips that flag.
        Sounds.PlaySound("SwarmCall");
        MusicPlayer.ToggleMute();
        // Both the mouse and the gamepad invert setting must agree with the invert toggle, before
        // and after its click.
        var look = Make("PlayerRoot", typeof(ShipInput)).GetComponent<ShipInput>().LookSetting;
        var audio = Make("Audio", typeof(UIToggle), typeof(ToggleAudio)).GetComponent<ToggleAudio>();
        var music = Make("Music", typeof(UIToggle), typeof(ToggleMusic)).GetComponent<ToggleMusic>();
        var invert = Make("Invert", typeof(UIToggle), typeof(ToggleInvertLook)).GetComponent<ToggleInvertLook>();
        Engine.Step();
        Assert.False(audio.GetComponent<UIToggle>().value);
        Assert.True(music.GetComponent<UIToggle>().value);
        bool inverted = invert.GetComponent<UIToggle>().value;
        Assert.True(look.InvertPitch == inverted && look.GamepadSettings.InvertPitch == inverted);

        Click(audio, "ToggleAllAudio");
        Click(music, "ToggleTheMusic");
        Click(invert, "ToggleInvert");
        Assert.True(Sounds.IsMuted() && FMOD_StudioSystem.Buses["bus:/"].Muted);
        Assert.False(MusicPlayer.GetMute());
        Assert.True(look.InvertPitch != inverted && look.GamepadSettings.InvertPitch != inverted);
        Assert.Equal(look.InvertPitch, invert.GetComponent<UIToggle>().value);
        NoErrors();
    }
}
