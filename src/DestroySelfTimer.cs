using UnityEngine;

/// <summary>
/// Destroys this object Timer seconds after Start; for example, 1 means one second after spawning.
/// </summary>
public class DestroySelfTimer : MonoBehaviour {

	public float Timer = 1;
	
	// Use this for initialization
	void Start () {
		Destroy(gameObject, Timer);
	}
}
