using UnityEngine;


public class ToggleAudio : MonoBehaviour {

	UIToggle m_toggle;

	// Use this for initialization
	void Awake () {
		m_toggle = this.GetComponent<UIToggle>();
	}
	
	// Use this for initialization
	void Start () {
		// The box shows the mute state at start. Clicking it flips the mute without reading the
		// box.
		m_toggle.value = Sounds.IsMuted();
	}
	
	public void ToggleAllAudio()
	{
		Sounds.ToggleMute();
	}
}
