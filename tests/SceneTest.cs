using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty stand-in engine and builds its scene in code.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.Reset();
        Debug.Echo = false;
        // The game's sound library, mutes and pause live in statics that outlive a scene; each test
        // starts as a fresh run of the game would.
        const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
        ((IDictionary)typeof(Sounds).GetField("s_SoundAssets", flags).GetValue(null)).Clear();
        typeof(Sounds).GetField("s_SoundLibraryInitiated", flags).SetValue(null, false);
        typeof(Sounds).GetField("s_Muted", flags).SetValue(null, false);
        typeof(MusicPlayer).GetField("s_Muted", flags).SetValue(null, false);
        typeof(PauseManager).GetField("IsPaused", flags).SetValue(null, false);
    }

    protected static GameObject Make(string name, params Type[] components)
    {
        return new GameObject(name, components);
    }

    protected static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    protected static bool Logged(LogType type, string part)
    {
        return Debug.Logs.Any(l => l.Key == type && l.Value.Contains(part));
    }

    /// <summary>The scene ran without a script throwing.</summary>
    protected static void NoErrors()
    {
        Xunit.Assert.Empty(Debug.Logs.Where(l => l.Key == LogType.Error).Select(l => l.Value));
    }
}
