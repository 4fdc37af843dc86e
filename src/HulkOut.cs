using UnityEngine;

/// <summary>
/// Any trigger contact with an "Environment"-tagged object sends it a "DeathEvent".
/// </summary>
public class HulkOut : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.transform.tag == "Environment")
		{
			Eventer buildingEventer = other.transform.GetComponent<Eventer>();
			DeathEventArg buildingDeath = new DeathEventArg();

			if (buildingEventer)
			{
				buildingEventer.Dispatch("DeathEvent", buildingDeath);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
