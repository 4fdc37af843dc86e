using UnityEngine;

/// <summary>
/// Turns IMGUI key events into KeyDown and KeyUp dispatches on this object's Eventer.
/// </summary>
public class KeyboardEventSpeaker : MonoBehaviour 
{
	public KeyboardEventSpeaker() 
		: base()
	{
	}
    private void Start()
    {
    }

    private void OnGUI()
    {
        var evt = Event.current;
        // Character-only events carry KeyCode.None and are ignored.
        if (evt.isKey && evt.keyCode != KeyCode.None)
        {
            KeyboardEventArgs args = new KeyboardEventArgs();
            args.key = evt.keyCode;
            args.shift = evt.shift;
            args.ctrl = evt.control;
            args.alt = evt.alt;

            // Only key down and key up are dispatched, and the arguments object is new for each
            // event.
            switch (evt.type)
            {
                case EventType.KeyDown:
                    // Requires an Eventer on the same GameObject.
                    GetComponent<Eventer>().Dispatch("KeyDown", args);
                    break;
                case EventType.KeyUp:
                    GetComponent<Eventer>().Dispatch("KeyUp", args);
                    break;
            }
        }
    }
}

/// <summary>
/// A keyboard event consists of a key, plus the status of a set number of shift keys.
/// </summary>
public class KeyboardEventArgs
{
    public KeyCode key;
    public bool shift;
    public bool ctrl;
    public bool alt;

	public KeyboardEventArgs() 
		: base()
	{
	}

    /// <summary>
    /// Provides a readable debugging string, which is the sum of its keybindings.
    /// </summary>
    /// <returns>A string of keybindings.</returns>
    public override string ToString()
    {
        // For example, Shift and Ctrl with A give "Shift + Ctrl + A".
        return (shift ? "Shift + " : string.Empty) + (ctrl ? "Ctrl + " : string.Empty) + (alt ? "Alt + " : string.Empty) + key;
    }
}
