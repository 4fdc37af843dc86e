// Stand-in for FMOD Studio's engine integration (FMODAsset, FMOD_StudioSystem, the FMOD.Studio event,
// parameter and bus handles, FMOD.VECTOR / RESULT). Written from the callers in src/. It plays
// nothing: every call is kept as a record (FMOD_StudioSystem.Log, OneShots, Events, Buses) and each
// handle keeps its own state, for the host to read.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class FMODAsset
{
    public string path = "";
}

public class FMOD_StudioSystem
{
    public class OneShot
    {
        public string path;
        public Vector3 position;
        public float volume;
    }

    public static readonly List<string> Log = new List<string>();
    public static readonly List<OneShot> OneShots = new List<OneShot>();
    public static readonly List<FMOD.Studio.EventInstance> Events = new List<FMOD.Studio.EventInstance>();
    public static readonly Dictionary<string, FMOD.Studio.Bus> Buses = new Dictionary<string, FMOD.Studio.Bus>();

    static FMOD_StudioSystem s_Instance;
    public static FMOD_StudioSystem instance { get { return s_Instance ?? (s_Instance = new FMOD_StudioSystem()); } }

    readonly FMOD.Studio.System m_System = new FMOD.Studio.System();
    public FMOD.Studio.System System { get { return m_System; } }

    public FMOD.Studio.EventInstance GetEvent(string path)
    {
        FMOD.Studio.EventInstance e = new FMOD.Studio.EventInstance(path);
        Events.Add(e);
        Record("create " + path);
        return e;
    }

    public FMOD.Studio.EventInstance GetEvent(FMODAsset asset) { return GetEvent(asset.path); }

    public void PlayOneShot(FMODAsset asset, Vector3 position) { PlayOneShot(asset.path, position, 1f); }
    public void PlayOneShot(string path, Vector3 position) { PlayOneShot(path, position, 1f); }
    public void PlayOneShot(string path, Vector3 position, float volume)
    {
        OneShots.Add(new OneShot { path = path, position = position, volume = volume });
        Record("oneshot " + path + " " + Format(position.x, position.y, position.z) + " vol=" + Format(volume));
    }

    internal static void Record(string line) { Log.Add(line); }
    internal static string Format(float f) { return f.ToString(CultureInfo.InvariantCulture); }
    internal static string Format(float x, float y, float z) { return "(" + Format(x) + "," + Format(y) + "," + Format(z) + ")"; }

    internal static void ResetStandIn()
    {
        Log.Clear();
        OneShots.Clear();
        Events.Clear();
        Buses.Clear();
        s_Instance = null;
    }
}

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_PARAM, ERR_INVALID_HANDLE }

    public struct VECTOR
    {
        public float x, y, z;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position, velocity, forward, up;
    }

    public static class UnityUtil
    {
        public static VECTOR toFMODVector(Vector3 v) { return new VECTOR { x = v.x, y = v.y, z = v.z }; }
    }

    public class System
    {
        // Any path gives a bus; the same path always gives the same bus.
        public RESULT getBus(string path, out Bus bus)
        {
            bus = null;
            if (path == null) return RESULT.ERR_INVALID_PARAM;
            if (!FMOD_StudioSystem.Buses.TryGetValue(path, out bus))
                FMOD_StudioSystem.Buses[path] = bus = new Bus(path);
            return RESULT.OK;
        }
    }

    public class Bus
    {
        public string Path { get; private set; }
        public bool Muted { get; private set; }

        internal Bus(string path) { Path = path; }

        public RESULT setMute(bool mute)
        {
            Muted = mute;
            FMOD_StudioSystem.Record("mute " + Path + " " + mute);
            return RESULT.OK;
        }

        public RESULT getMute(out bool mute)
        {
            mute = Muted;
            return RESULT.OK;
        }
    }

    // Once released, every call is refused with ERR_INVALID_HANDLE and changes nothing.
    public class EventInstance
    {
        public string Path { get; private set; }
        public bool Started { get; private set; }
        public bool Stopped { get; private set; }
        public bool Released { get; private set; }
        public bool Playing { get; private set; }
        public int StartCount { get; private set; }
        public STOP_MODE LastStopMode { get; private set; }
        public float Volume { get; private set; }
        public bool Has3D { get; private set; }
        public ATTRIBUTES_3D Attributes { get; private set; }
        public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();

        internal EventInstance(string path) { Path = path; Volume = 1f; }

        public RESULT start()
        {
            if (Released) return RESULT.ERR_INVALID_HANDLE;
            Started = Playing = true;
            StartCount++;
            FMOD_StudioSystem.Record("start " + Path);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (Released) return RESULT.ERR_INVALID_HANDLE;
            Stopped = true;
            Playing = false;
            LastStopMode = mode;
            FMOD_StudioSystem.Record("stop " + Path + " " + mode);
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (Released) return RESULT.ERR_INVALID_HANDLE;
            Released = true;
            FMOD_StudioSystem.Record("release " + Path);
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (Released) return RESULT.ERR_INVALID_HANDLE;
            Volume = volume;
            FMOD_StudioSystem.Record("volume " + Path + " " + FMOD_StudioSystem.Format(volume));
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (Released) return RESULT.ERR_INVALID_HANDLE;
            Attributes = attributes;
            Has3D = true;
            VECTOR p = attributes.position;
            FMOD_StudioSystem.Record("3d " + Path + " " + FMOD_StudioSystem.Format(p.x, p.y, p.z));
            return RESULT.OK;
        }

        /// <summary>
        /// Any non-null name yields a parameter bound to this event, and setting it stores a value
        /// under that name, whereas FMOD Studio returns an error for a name the event does not
        /// define.
        /// </summary>
        public RESULT getParameter(string name, out ParameterInstance parameter)
        {
            parameter = null;
            if (Released) return RESULT.ERR_INVALID_HANDLE;
            if (name == null) return RESULT.ERR_INVALID_PARAM;
            parameter = new ParameterInstance(this, name);
            return RESULT.OK;
        }

        internal RESULT SetParameter(string name, float value)
        {
            if (Released) return RESULT.ERR_INVALID_HANDLE;
            Parameters[name] = value;
            FMOD_StudioSystem.Record("param " + Path + " " + name + "=" + FMOD_StudioSystem.Format(value));
            return RESULT.OK;
        }
    }

    public class ParameterInstance
    {
        public EventInstance Event { get; private set; }
        public string Name { get; private set; }

        internal ParameterInstance(EventInstance owner, string name) { Event = owner; Name = name; }

        public RESULT setValue(float value) { return Event.SetParameter(Name, value); }

    }
}
