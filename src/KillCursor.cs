/*
 * Every frame, hides and locks the cursor while any joystick is reported, and shows and frees it
 * otherwise. In the level named Omega it also switches the player ship's look setting to gamepad
 * or mouse to match; in other levels no ship is looked up, so only the cursor changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class KillCursor : MonoBehaviour {

    private Transform player;
    private Transform screen;

    private ShipInput playerInput;

    private PauseManager myPause;
    
	// Use this for initialization
	void Start () 
    {
        if (Application.loadedLevelName == "Omega")
        {
            player = GameObject.Find("PlayerRoot").transform;

            if (player)
            {
                playerInput = player.GetComponent<ShipInput>();
            }
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        List<string> joystickList = Input.GetJoystickNames().ToList();

        if (joystickList.Count > 0)
        {
                Screen.showCursor = false;
                Screen.lockCursor = true;

                if (playerInput)
                {
                    playerInput.LookSetting.UseGamepad = true;
                }
        }
        else
        {

                Screen.showCursor = true;
                Screen.lockCursor = false;

                if (playerInput)
                {
                    playerInput.LookSetting.UseGamepad = false;
                }
        }
	}
}
