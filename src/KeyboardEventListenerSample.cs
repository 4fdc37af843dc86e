using UnityEngine;

/// <summary>
/// This is a sample script that demonstrates receiving a keyboard event.
/// 
/// To test this script:
///   1. Add this script to a game object. (Expected it be a 'Game Object'->'Create Empty' GameObject).
///   2. Create a KeyboardEventSpeaker and add it to the speaker field on this GameObject
///   3. Run the scene and press a key on the keyboard.
/// 
/// Bug:
///   This script does not receive global key events, only events when the game window is focused.
///   
/// Extending:
///   This script can be easilly duplicated to do something else in response to the key (in the OnKeyDown method).
/// </summary>

public class KeyboardEventListenerSample : MonoBehaviour {
	/// <summary>
	/// Must be assigned in the inspector, because Start uses it without a null check.
	/// </summary>
	public KeyboardEventSpeaker speaker;
	
	// Use this for initialization
	void Start () {
		// Only KeyDown is connected. The handler gets a new KeyboardEventArgs for each press.
		speaker.GetEventer().Connect<KeyboardEventArgs>("KeyDown", OnKeyDown);
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Called when the key is pressed.
	/// </summary>
	/// <param name="eventArg">
	/// This is the event information. Inherits from EventArgs. Added fields are the keyCode and the key (translated into a character).
	/// NOTE: This data structure is created anew on each press.
	/// </param>
	void OnKeyDown(KeyboardEventArgs eventArg){
		Debug.Log("Key event received " + eventArg + ".");
		
 		// Pressing Q destroys this whole game object, not just this script.
 		if(eventArg.key == KeyCode.Q){
 			GameObject.Destroy(gameObject);
 		}
	}
}
