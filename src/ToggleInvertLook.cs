/*
 * Keeps pitch inversion in a static flag, true by default, that outlives this component, and
 * copies it to both the gamepad and general look settings of the PlayerRoot object's ShipInput.
 */
using UnityEngine;


public class ToggleInvertLook : MonoBehaviour {

	UIToggle m_toggle;

	static private bool s_Inverted = true;
	
	GameObject m_PlayerRoot = null;

	// Use this for initialization
	void Awake () {
		m_toggle = this.GetComponent<UIToggle>();
	}
	
	// Use this for initialization
	void Start () {
		m_PlayerRoot = GameObject.Find("PlayerRoot");
		
		if(m_PlayerRoot)
		{
			ShipInput LookCont = m_PlayerRoot.GetComponent<ShipInput>();
			
			m_toggle.value = s_Inverted;
			LookCont.LookSetting.GamepadSettings.InvertPitch = s_Inverted;
			LookCont.LookSetting.InvertPitch = s_Inverted;
		}
	}
	
	public void ToggleInvert()
	{
		s_Inverted = !s_Inverted;
		// Without PlayerRoot only the flag flips; a later Start applies it.
		if(m_PlayerRoot)
		{
			ShipInput LookCont = m_PlayerRoot.GetComponent<ShipInput>();
			LookCont.LookSetting.GamepadSettings.InvertPitch = s_Inverted;
			LookCont.LookSetting.InvertPitch = s_Inverted;
		}
	}
}
