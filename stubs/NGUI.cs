// Stand-in for the NGUI user-interface library: widgets, sprites, labels, toggles, buttons, the UI
// camera's selection state and EventDelegate. Written from the callers in src/; widgets only keep the
// values set on them and draw nothing. The AnimationOrTween enums live in src/.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1f;
    public UIAtlas atlas;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIAtlas : MonoBehaviour { }

public class UIToggle : MonoBehaviour
{
    public bool value;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }

    public static GameObject selectedObject { get; set; }
    public static ControlScheme currentScheme { get; set; }

    internal static void ResetStandIn()
    {
        selectedObject = null;
        currentScheme = ControlScheme.Mouse;
    }
}

// Calls a parameterless method of the target, found by name (private methods too).
[System.Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public bool Execute()
    {
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(methodName, flags, null, System.Type.EmptyTypes, null);
            if (m != null)
            {
                try { m.Invoke(target, null); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                return true;
            }
        }
        Debug.LogWarning("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
        return false;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
            if (d != null) d.Execute();
    }
}
