/*
 * Runs an intro sequence in three stages, each advanced by a four second wait or any of several
 * buttons. The first advance starts easing the main camera toward (35,10,0), the second toward
 * (70,10,0), and the third starts the scene switch.
 */
using UnityEngine;

public class Logos : MonoBehaviour 
{
	float count;
	bool first; 
	bool second;
	bool moving;
	bool movingagain;
	Camera mainCamera;
    SwitchScene mySwitch;
    float limit;

	// Use this for initialization
	void Start () 
	{
		mainCamera = GameObject.Find ("Main Camera").camera;
		count = 0;
        limit = 4;
		first = false;
		second = false;
		movingagain = false;
		moving = false;
        mySwitch = transform.GetComponent<SwitchScene>();
        print(mySwitch);
	}
	
	// Update is called once per frame
	void Update () {
		// count and limit reset on each advance, so every stage waits four seconds from its own
		// start; once second is set, every later advance calls StartSceneSwitch again.
		if (count >= limit || Input.GetButtonDown ("Jump") || Input.GetButtonDown ("Pause") || Input.GetButtonDown ("Fire1") || Input.GetButtonDown("Fire2") || Input.GetButtonDown("Submit"))
        {
            if (second)
            {
                mySwitch.StartSceneSwitch();
            }
            else if (first)
            {
                moving = false;
                movingagain = true;
                second = true;
            }
            else{
                moving = true;
            }
            limit = 4;
            count = 0;
            first = true;
        
        }
        else
        {
            count += Time.deltaTime;
            if (movingagain)
            {
                // Moves one percent of the remaining distance each frame, so the speed depends on
                // frame rate.
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, new Vector3(70, 10, 0), 0.01f);
            }
            if (moving)
            {
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, new Vector3(35, 10, 0), 0.01f);
            }
        }
	
	
	}
}
