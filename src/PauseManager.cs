/*
 * Pauses the game by zeroing the time scale, hiding the HUD's children and spawning a pause UI
 * under the pause menu; unpausing restores the time scale and HUD and clears the menu. The pause
 * flag is static, so every instance shares one state.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour {
	private static bool IsPaused = false;

	private GameObject  m_PauseMenu;
    private GameObject  m_HUD;
    private float waitFrames;
	
	public bool RecieveKeyInput = true;
	
	private void Awake()
	{
		m_PauseMenu = GameObject.Find("Pause Menu");
        m_HUD = GameObject.Find("LevelRoot/PlayerHUD");
	}
	
	private void Start()
	{
        // Repeats the lookup in case the objects did not exist yet during Awake.
        if (m_HUD == null)
        {
            m_PauseMenu = GameObject.Find("Pause Menu");
            m_HUD = GameObject.Find("LevelRoot/PlayerHUD");
        }		
	}
	
	private void Update()
	{
        // The key is ignored while waitFrames counts from 0 to 11 over the first eleven frames, so
        // the twelfth Update is the first to read it; the key only pauses, and unpausing needs a
        // TogglePause call.
        if(waitFrames > 10.0f)
        {
            if (RecieveKeyInput == true && Input.GetButtonDown("Pause") == true && IsPaused == false)
		    {
			    TogglePause();
		    }
        }
        else
        {
            waitFrames++;
        }
	}
	
	public void TogglePause()
	{
		if (IsPaused == true)
		{
			Debug.Log("Game Un-paused.");
			Time.timeScale = 1f;
			SetActiveHUD(true);
			SetActivePause(false);
		}
		else
		{
			Debug.Log("Game Paused.");
			Time.timeScale = 0f;
			SetActiveHUD(false);
			// A fresh pause UI is spawned under the pause menu, when there is one, on every pause.
			// Unpausing destroys all children of the pause menu.
			if(m_PauseMenu)
				UnityTool.InstantiateFromPrefab("PauseUI").transform.parent = m_PauseMenu.transform;
		}
		IsPaused = !IsPaused;
	}
	
	public bool GetIsPaused()
	{
		return IsPaused;
	}
	
	private void SetActiveHUD(bool Active)
	{
		if(m_HUD)
		{
			for( int i = 0; i < m_HUD.transform.childCount; i++ ){
				m_HUD.transform.GetChild( i ).gameObject.SetActive(Active);
			}
		}
	}
	
	private void SetActivePause(bool Active)
	{
		if(m_PauseMenu)
		{
			for( int i = 0; i < m_PauseMenu.transform.childCount; i++ ){
				// Destroy takes effect at the end of the frame, so childCount stays fixed during
				// this loop.
				Destroy(m_PauseMenu.transform.GetChild( i ).gameObject);
			}
		}		
	}
}
