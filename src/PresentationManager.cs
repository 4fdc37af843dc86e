using UnityEngine;

public class PresentationManager : MonoBehaviour {

	private int left = 0;
	private int right = 1;
	private int slidecount;
	public int slidenumber;
	public int levelid;


	// Use this for initialization
	void Start () {
		slidecount = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
		//advance presentation slides
		if(Input.GetMouseButtonDown(left)){
			
			// slidecount runs from 0 to slidenumber, so there are slidenumber + 1 slides before
			// the next left click leaves.
			slidecount++;
			
			//load the next scene if presentation is done
			if(slidecount > slidenumber){
				//if no levelid specified, quit the application
				if(levelid == -1){
					// A levelid of -1 quits instead of loading a scene.
					Application.Quit();
				}else{
					Application.LoadLevel(levelid);
				}
			}else{
				// Each slide sits 20 units further along z, so moving the object 20 units shows
				// the next slide.
				this.transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.z+20);
			}
		}else if(Input.GetMouseButtonDown(right)){
			
			slidecount--;
			
			//go to the previous shot
			if(slidecount < 0){
				// Stepping back past the first slide clamps the count and loads scene index 5.
				slidecount = 0;
				Application.LoadLevel(5);
			}else{
				this.transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.z-20);
			}
		}
	}
}
