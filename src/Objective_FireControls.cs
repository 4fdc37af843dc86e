/*
 * Tutorial objective that shows a fire prompt and completes once the player fires. The first
 * trigger or Fire1 press queues a 1.5 s fade-out, and the call after the fade sets status to 1.
 */
using UnityEngine;
using System;
using ActionList;

[System.Serializable]
public class Objective_FireControls : MissionObjective {
	
    private Actions m_Actions;
	private UIWidget m_Widget;

    public override void OnObjectiveStart()
    {
		m_Actions = UnityTool.MakeComponentReferance<Actions>(gameObject);
			
		m_Widget = HUDManager.Instance.ObjectivePanel.GetComponent<UIWidget>();
		m_Actions.AddActionFloat(m_Widget, "alpha", 1.0f, 1.5f, ActionList.EaseFunctions.QuadIn);
        HUDManager.Instance.ObjectiveText.SetObjectiveText(">>Use the right trigger to fire your main weapon.");
    }

    public override void OnObjectiveUpdate()
    {
        if (this.ObjectiveStatus == 0)
        {

            if (Input.GetAxis("GamepadRightTrigger") > 0 || Input.GetButton("Fire1"))
            {
				IActionGroup ag = m_Actions.AddActionSequence();
				ActionClosure ac = delegate
				{
					this.ObjectiveStatus = 1;
				};

				ag.AddActionFloat(m_Widget, "alpha", 0.0f, 1.5f, ActionList.EaseFunctions.QuadOut);
				ag.AddActionCall(ac);
                // Status 2 stops this branch from queuing more fades while the sequence runs. If
                // ObjectiveCompletionValue is 1, the objective ends only after the fade.
                this.ObjectiveStatus = 2;
            }
        }
    }

    public override void OnObjectiveEnd()
    {
    }
}
