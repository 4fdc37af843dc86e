using UnityEngine;

static class ZeroInUnityExtenders
{
    // Gets the eventer attached to this behaviour, for binding named events to closures.
    public static Eventer GetEventer(this MonoBehaviour behavior)
    {
        // Returns null if the GameObject has no Eventer.
        return behavior.GetComponent<Eventer>();
    }

    // Gets the action queue attached to this behaviour, for scheduling animations.
    public static Actions GetActions(this MonoBehaviour behavior)
    {
        // Returns null if the GameObject has no Actions.
        return behavior.GetComponent<Actions>();
    }
}
