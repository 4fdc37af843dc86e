using UnityEngine;
using ActionList;

/// <summary>
/// Anchored off of a button, slides the panel target centered to the screen and mine off screen
/// </summary>
public class NGUIPanelSlide : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance, so the most recent swap decides which button the controller
    /// selects.
    /// </summary>
    public static GameObject s_SelectedObject = null;
	public GameObject m_MyPanel;     //The panel to call off screen
	public GameObject m_PanelTarget; //The panel to call on screen
	private Actions m_Actions;
	public float m_Duration = 0.65f; //Seconds
    public EaseFunction EaseFunction = new EaseFunction(EaseFunctions.QuadIn);

	private void Awake()
	{
		m_Actions = UnityTool.MakeComponentReferance<Actions>(gameObject);
	}

    private void DisableSiblingButtons(GameObject Button)
    {
        //Disable all the buttons on my panel
		GameObject MyPanel = Button.transform.parent.gameObject;
		foreach (Transform child in MyPanel.transform)
		{
			UIButton button = child.GetComponent<UIButton>();
			if (button)
			{
				button.isEnabled = false;
			}
		}
    }

    private void EnableSiblingButtons(GameObject Button)
    {
        //Enable all the buttons on my panel
		GameObject MyPanel = Button.transform.parent.gameObject;
		foreach (Transform child in MyPanel.transform)
		{
			UIButton button = child.GetComponent<UIButton>();

			if (button)
			{
				button.isEnabled = true;
			}
		}
    }

    private void EnableChildButtons()
    {
        //Visually select the top most button
        UICamera.selectedObject = null;
        s_SelectedObject = null;

        //Enables all buttons.
        //Sets the selected object to that button.
        UnityTool.VoidPredicate<UIButton> enableButton = delegate(UIButton button) 
        {
            button.isEnabled = true;
            if (s_SelectedObject == null)
            {
                s_SelectedObject = button.gameObject;
            }
            else
            {
                // Higher localPosition.y wins, so the top-most button of the target panel ends up
                // selected. On a tie the first button visited stays.
                if (s_SelectedObject.transform.localPosition.y < button.transform.localPosition.y)
                {
                    s_SelectedObject = button.gameObject;
                }
            }
        };
        UnityTool.CallOnComponentInHierarchy<UIButton>(m_PanelTarget, enableButton);
        IActionGroup ag = m_Actions.AddActionSequence();
        ag.AddActionWait(.1f);
        ag.AddActionCall(delegate
        {
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.selectedObject = s_SelectedObject;
        });
    }

    /// <summary>
    /// The two panels trade places: mine slides to where the target sat, and the target slides to
    /// where mine sat. Both positions are read now, before either tween has moved anything.
    /// </summary>
    public void InitiatePanelSawp()
    {
        //Move my panel offscreen
        m_Actions.AddActionVec3(m_MyPanel.transform, "localPosition", m_PanelTarget.transform.localPosition, m_Duration, EaseFunction);

        //Disable these buttons until the new panel loads
        DisableSiblingButtons(gameObject);

        // Only the target's slide and the button enabling are in this sequence, so the new panel's
        // buttons come back after its slide ends. My panel's slide runs alongside.
        IActionGroup ag = m_Actions.AddActionSequence();
        ag.AddActionVec3(m_PanelTarget.transform, "localPosition", m_MyPanel.transform.localPosition, m_Duration, EaseFunction);

        //Enable buttons in the new panel to ensure everything has loaded before buttons are pressed
        ag.AddActionCall(EnableChildButtons);

        // Nothing is selected from here until EnableChildButtons picks a button after the slide.
        UICamera.selectedObject = null;
    }
}
