/*
 * Checks Eventer routing: Dispatch reaches handlers on the same object, DispatchUp adds its
 * parents and DispatchDown adds its children. Handlers of destroyed components are dropped, and an
 * argument of the wrong type is logged, not thrown.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EventerTests : SceneTest
{
    public class Listener : MonoBehaviour
    {
        public List<int> Heard = new List<int>();
        void Awake() { GetComponent<Eventer>().Connect<int>("Ping", n => Heard.Add(n)); }
    }

    static Listener Node(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        // The Eventer is added before Listener because Listener's Awake looks it up to connect.
        go.AddComponent<Eventer>();
        return go.AddComponent<Listener>();
    }

    [Fact]
    public void DispatchReachesTheObjectItsParentsAndItsChildren()
    {
        Listener root = Node("Root", null), mid = Node("Mid", root.transform), leaf = Node("Leaf", mid.transform);
        mid.GetComponent<Eventer>().Dispatch("Ping", 1);
        mid.GetComponent<Eventer>().DispatchUp("Ping", 2);
        mid.GetComponent<Eventer>().DispatchDown("Ping", 3);
        Assert.Equal(new[] { 2 }, root.Heard);
        Assert.Equal(new[] { 1, 2, 3 }, mid.Heard);
        Assert.Equal(new[] { 3 }, leaf.Heard);
        // A name with no handlers must pass without error.
        mid.GetComponent<Eventer>().Dispatch("Nobody", 4);
    }

    [Fact]
    public void DestroyedHandlerIsDroppedAndWrongArgumentIsLogged()
    {
        var go = new GameObject("Target", typeof(Eventer));
        var first = go.AddComponent<Listener>();
        var second = go.AddComponent<Listener>();
        Object.Destroy(first);
        // The step lets the deferred Destroy take effect before the dispatch.
        Engine.Step();
        go.GetComponent<Eventer>().Dispatch("Ping", 5);
        Assert.Empty(first.Heard);
        Assert.Equal(new[] { 5 }, second.Heard);

        go.GetComponent<Eventer>().Dispatch("Ping", "not a number");
        Assert.True(Logged(LogType.Error, "expected System.Int32"));
        // After the logged type error, the Eventer keeps delivering.
        go.GetComponent<Eventer>().Dispatch("Ping", 6);
        Assert.Equal(new[] { 5, 6 }, second.Heard);
    }
}
