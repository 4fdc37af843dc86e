/*
 * Pauses and mutes the game when the app loses focus. When focus returns it restores the earlier
 * mute state but does not unpause. A ScreenFader is spawned first if none exists.
 */
using UnityEngine;

[RequireComponent(typeof(PauseManager))]
public class AltTabHandling : MonoBehaviour 
{
	private bool wasMuted;
	
	void OnApplicationFocus(bool focusStatus)
	{
		if (GameObject.Find("ScreenFader") == null)
		{
			UnityTool.InstantiateFromPrefab("ScreenFader").name = "ScreenFader";
		}
		
		if (focusStatus)
		{
			Sounds.SetMute(wasMuted);
		}
		else
		{
			wasMuted = Sounds.IsMuted();
			
			PauseManager pauseMan = GetComponent<PauseManager>();
			if (pauseMan)
			{
				if (!pauseMan.GetIsPaused())
				{
					pauseMan.TogglePause();
				}
			}
            
            Sounds.SetMute(true);
		}
	}
}
