using System;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty stand-in engine and builds its scene in code.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.Reset();
        Debug.Echo = false;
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
