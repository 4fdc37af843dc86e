/*
 * Runs a five-step controls tutorial: ObjectiveStatus 0 to 4 each wait for one input (steer, roll,
 * fire, boost, brake), and DelayText then waits textDelay seconds before showing the next prompt
 * and advancing the status. ObjCompleate latches the input, so the player need not hold it during
 * the delay. OnObjectiveStart must run first, because it creates m_Actions and finds m_Widget,
 * both used for the fade-out.
 */
using UnityEngine;

public class Objective_Tutorial : MissionObjective
{
	
	//Actions
	private Actions m_Actions;
	
	//Widget
	private UIWidget m_Widget;

	//Timer;
	private float Timer = 0.0f;

	//time to add a delay between objectives
	public float textDelay = 1.5f;

	//pressed? if so proceed
	private bool ObjCompleate = false;

	/// <summary>
	/// Is called when the mission objective starts.
	/// </summary>
	public override void OnObjectiveStart()
	{
		m_Actions = UnityTool.MakeComponentReferance<Actions>(gameObject);
			
		//fade in Objective text
		m_Widget = HUDManager.Instance.ObjectivePanel.GetComponent<UIWidget>();
		m_Actions.AddActionFloat(m_Widget, "alpha", 1, 1.5f, ActionList.EaseFunctions.QuadIn);
		// Set our objective text
		HUDManager.Instance.ObjectiveText.SetObjectiveText(">> Objective: Use the Left Thumbstick to Aim.");
	}

	/// <summary>
	/// Is called once per frame so long as the mission objective is ongoing.
	/// </summary>
	public override void OnObjectiveUpdate()
	{

		// These are separate ifs, so a step that advances runs the next block in the same frame;
		// ObjCompleate is already reset there, so that step waits for new input.
		if(ObjectiveStatus==0)
		{

			if(ShipInput.Instance!=null)
			{
				if (ShipInput.Instance.SteeringVector.magnitude > 0.5f)
				{
					ObjCompleate = true;
				}
			}
			if(ObjCompleate)
			{
				DelayText(">> Roll with Right Thumbstick.");
			}
		}
		if(ObjectiveStatus==1)
		{
		
			if((Input.GetAxis("Roll")!=0)||(Input.GetAxis("GamepadRightStickX")!=0))
			{
				ObjCompleate = true;
			}
			if(ObjCompleate)
			{
				DelayText(">> Fire Weapon with Right Trigger.");

			}
		
		}
		if(ObjectiveStatus==2)
		{
			if(Input.GetAxis("GamepadRightTrigger")>0.0f || (Input.GetButton("Fire1")))
			{
				ObjCompleate = true;
			}
			if(ObjCompleate)
			{
				DelayText(">> Boost with Left Trigger.");

			}
		
		}
		if(ObjectiveStatus==3)
		{
			if(Input.GetAxis("GamepadLeftTrigger")>0.0f || (Input.GetButton("Boost")))
			{
				ObjCompleate = true;
			}
			if(ObjCompleate)
			{
				DelayText(">> Brake with Left Bumper.");

			}
		
		}
		if(ObjectiveStatus==4)
		{
			if(Input.GetAxis("GamepadLeftBumper")>0.0f || (Input.GetButton("Break")))
			{
				ObjCompleate = true;
			}
			if(ObjCompleate)
			{
				// The last step clears the prompt text.
				DelayText("");

			}
		
		}

	}
	/// <summary>
	/// Timer grows only while a step's input is latched. With textDelay 1.5 at 60 frames a second,
	/// the prompt changes after about 91 frames, once Timer exceeds 1.5.
	/// </summary>
	private void DelayText(string text)
	{
		if(Timer>textDelay)
		{

			HUDManager.Instance.ObjectiveText.SetObjectiveText(text);
			Timer = 0;
			ObjectiveStatus++;
			ObjCompleate = false;
			// The panel fades out only when the advanced status equals ObjectiveCompletionValue.
			if(ObjectiveStatus == ObjectiveCompletionValue)
			{
				m_Actions.AddActionSequence().AddActionFloat(m_Widget, "alpha", 0, 1.5f, ActionList.EaseFunctions.QuadOut);
			}
		}
		else
		{
			Timer+=Time.deltaTime;
		}
	}
}
