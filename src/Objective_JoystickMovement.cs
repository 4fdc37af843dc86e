/*
 * Two-step tutorial objective. Steering past 0.5 magnitude sets status 1 and swaps the text to a
 * roll prompt. Any roll input then queues the panel fade-out, and the call after the fade sets
 * status 2.
 */
using UnityEngine;
using System;
using ActionList;

[System.Serializable]
public class Objective_JoystickMovement : MissionObjective
{
	
    private Actions m_Actions;
	private UIWidget m_Widget;

    public override void OnObjectiveStart()
    {      
		m_Actions = UnityTool.MakeComponentReferance<Actions>(gameObject);
			
		m_Widget = HUDManager.Instance.ObjectivePanel.GetComponent<UIWidget>();
		m_Actions.AddActionFloat(m_Widget, "alpha", 1.0f, 1.5f, ActionList.EaseFunctions.QuadIn);
        HUDManager.Instance.ObjectiveText.SetObjectiveText(">> Objective:Use the left thumbstick to aim.");
    }

    public override void OnObjectiveUpdate()
    {
        if (this.ObjectiveStatus == 0)
        {
            if (ShipInput.Instance.SteeringVector.magnitude > 0.5f)
            {
                this.ObjectiveStatus = 1;

                HUDManager.Instance.ObjectiveText.SetObjectiveText(">>Roll with right thumb stick.");
            }
        }

        // This is not an else, so the roll check can pass in the same frame that status became 1.
        if (this.ObjectiveStatus == 1)
        {
            if (Input.GetAxis("Roll") != 0 || Input.GetAxis("GamepadRightStickX") != 0)
            {
				IActionGroup ag = m_Actions.AddActionSequence();
				ActionClosure ac = delegate
				{
					this.ObjectiveStatus = 2;
				};

				ag.AddActionFloat(m_Widget, "alpha", 0.0f, 1.5f, ActionList.EaseFunctions.QuadOut);
				ag.AddActionCall(ac);
                // Status 3 only blocks repeat queuing. If ObjectiveCompletionValue is 2, the
                // objective ends once the fade-out finishes.
                this.ObjectiveStatus = 3;
            }
        }
    }

    public override void OnObjectiveEnd()
    {
    }
}
