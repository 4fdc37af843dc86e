/*
 * Flips fullscreen mode, logging the new state just before applying it.
 */
using UnityEngine;

public class FullScreenToggle : MonoBehaviour {

    public void ToggleFullScreen()
    {
        Debug.Log("Full Screen Toggled to: " + !Screen.fullScreen);
        Screen.fullScreen = !Screen.fullScreen;
    }
}
