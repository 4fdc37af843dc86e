/*
 * Relays each "DeathEvent" received on this object to its parent's Eventer, passing the same
 * argument object on.
 */
using UnityEngine;

public class DestroyParentOnDeath : MonoBehaviour {
	// Use this for initialization
	void Start () 
	{
		ZeroInUnityExtenders.GetEventer(this).Connect<DeathEventArg>("DeathEvent", OnDeath);
	}
	
	void OnDeath (DeathEventArg eventArg) 
	{
		transform.parent.GetComponent<Eventer>().Dispatch("DeathEvent", eventArg);
	}
}
