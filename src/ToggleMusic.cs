using UnityEngine;


public class ToggleMusic : MonoBehaviour {

	UIToggle m_toggle;

	// Use this for initialization
	void Awake () {
		m_toggle = this.GetComponent<UIToggle>();
	}
	
	// Use this for initialization
	void Start () {
		// The box shows the mute state at start. Clicking it flips the mute without reading the
		// box.
		m_toggle.value = MusicPlayer.GetMute();
	}
	
	public void ToggleTheMusic()
	{
		MusicPlayer.ToggleMute();
	}
}
