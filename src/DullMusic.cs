/*
 * Sets music volume to 0.2 while this object exists and to 0.4 once it is destroyed.
 */
using UnityEngine;

public class DullMusic : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        MusicPlayer.SetVolume(0.2f);
	}
	
    void OnDestroy()
    {
        MusicPlayer.SetVolume(0.4f);
    }
}
