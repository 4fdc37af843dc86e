/*
 * Builds a scripted demo once at startup on this object's Actions component: after a short wait
 * and a log line it changes a float and the tagged light's color, then runs three groups that
 * retint the light and move the ball or rotate the light, and ends by printing "Done".
 */
using UnityEngine;

public class ActionListSample : MonoBehaviour {
	
	public float SomeFloatField;
	
	void Start () {
		// GetComponent and FindWithTag return null when nothing matches, and the first use below
		// then throws, so this object needs Actions and the scene needs both tags.
		Actions actions = gameObject.GetComponent<Actions>();
		
		GameObject light = GameObject.FindWithTag("SampleLight");
		GameObject ball = GameObject.FindWithTag("SampleBall");

		ActionList.IActionGroup seq = actions.AddActionSequence();		//the root of the list is a sequence
		
		seq.AddActionWait(0.4f);
		
		ActionList.ActionClosure spew = () => {
			print("Starting ActionList test animation.");
		};
		seq.AddActionCall(spew);
		
		// set the properties of a light
		seq.AddActionFloat(light.GetComponent<ActionListSample>(), "SomeFloatField", 1.0f, 2.0f);
		// Targets are named by string, so the compiler will not catch a rename of SomeFloatField
		// or of these members.
		seq.AddActionColor(light.GetComponent<Light>(), "Color", new Color(1f, 0f, 0f), 2.0f);
		
		ActionList.IActionGroup set0 = seq.AddActionSet();
		set0.AddActionColor(light.GetComponent<Light>(), "Color", new Color(0f, 1f, 0f), 1.5f);
		set0.AddActionVec3(ball.GetComponent<Transform>(), "Position", new Vector3(-10f, 0f, 0f), 0.6f, ActionList.EaseFunctions.QuadOut);
		// GetComponent runs when the call fires, not now; without an AudioSource it throws then.
		set0.AddActionCall(() => GetComponent<AudioSource>().Play());
		
		ActionList.IActionGroup set1 = seq.AddActionSet();
		set1.AddActionColor(light.GetComponent<Light>(), "Color", new Color(0f, 0f, 1f), 1.5f);
		set1.AddActionVec3(ball.GetComponent<Transform>(), "Position", new Vector3(10f, 0f, 0f), 0.6f, ActionList.EaseFunctions.SineInOut);
		set1.AddActionCall(() => GetComponent<AudioSource>().Play());
		
		ActionList.IActionGroup set2 = seq.AddActionSet();
		set2.AddActionColor(light.GetComponent<Light>(), "Color", new Color(1f, 1f, 1f), 1.5f);
		set2.AddActionQuat(light.GetComponent<Transform>(), "Rotation", Quaternion.AngleAxis(180.0f, new Vector3(1.0f, 0.0f, 0.0f)), 1.5f);
		
		seq.AddActionCall(() => print("Done"));
	}
	
	void Update () {
	}
	
	private static ActionList.ActionClosure ar;
	private static ActionList.ActionClosure at;
}
