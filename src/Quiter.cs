using UnityEngine;

/// <summary>
/// Exit the game
/// </summary>
public class Quiter : MonoBehaviour {

	/// <summary>
	/// Quit the game
	/// </summary>
	public void QuitGame()
	{
		// Writes a log line before quitting.
		print ("DIE DIE DIE");
		Application.Quit();
	}

}
