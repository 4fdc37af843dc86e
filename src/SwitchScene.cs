using UnityEngine;

/// <summary>
/// Switch to another scene
/// </summary>
public class SwitchScene : MonoBehaviour 
{
	
	/// <summary>
	/// The name of the scene to switch to.
	/// </summary>
	public string m_SceneName;
	
	/// <summary>
	/// Static, so every SwitchScene in the scene shares one fader reference.
	/// </summary>
	static GameObject sceneFader = null;
	
	public void Awake()
	{
		// Every Awake overwrites the shared reference with whatever object named ScreenFader is
		// present, possibly null.
		sceneFader = GameObject.Find("ScreenFader");
	}
	
	public void Start()
	{
		//check if the sceneFader has been created
		if(!sceneFader)
		{
			//gets all the object in the Resources folder
			GameObject fader = Resources.Load("ScreenFader") as GameObject;
			// A fader is created only when none was found, so one scene normally holds a single
			// ScreenFader.
			sceneFader = (GameObject)GameObject.Instantiate(fader);
			sceneFader.name = "ScreenFader";//We need to rename the object because Unity adds "(Clone)" to the end
			
		}
	}
	
	/// <summary>
	/// Calls the switch scene function from SceneFader object
	///	This is done because the method will pop up in the Button OnClick 
	///	selection dialog box.
	/// </summary>
	public void StartSceneSwitch()
	{
		//check if the sceneFader has been created
		if(!sceneFader)
		{
			//gets all the object in the Resources folder
			GameObject fader = Resources.Load("ScreenFader") as GameObject;
			// Repeats the Start check in case the fader was destroyed after Start ran.
			sceneFader = (GameObject)GameObject.Instantiate(fader);
			sceneFader.name = "ScreenFader";//We need to rename the object because Unity adds "(Clone)" to the end
			
		}
		
		// The fader must carry a SceneFadeInOut component or the call below throws.
		Debug.Log("Switching scene to " + m_SceneName);
		//call "switch scene" method from SceneFadeInOut.cs
		sceneFader.GetComponent<SceneFadeInOut>().SwitchScene(m_SceneName);
	}
}
