using UnityEngine;

/// <summary>
/// Shows the secondary ammo as "xN" on an NGUI label, refreshed every frame.
/// </summary>
public class HUDMissles : MonoBehaviour {

    public string PlayerResourceObject = "PlayerRoot";

    PlayerResources m_PlayerResources;

    UILabel m_Label;

	// Use this for initialization
	void Start ()
    {
        m_Label = GetComponent<UILabel>();
        // Needs an object named by PlayerResourceObject carrying PlayerResources to exist at
        // Start.
        m_PlayerResources = GameObject.Find(PlayerResourceObject).GetComponent<PlayerResources>();
	}
	
	// Update is called once per frame
	void Update () {
        m_Label.text = "x" + m_PlayerResources.GetCurrentSecondaryAmmo().ToString();
	}
}
