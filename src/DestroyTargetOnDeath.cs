using UnityEngine;

/// <summary>
/// Destroy an object when someone dies
/// </summary>
public class DestroyTargetOnDeath : MonoBehaviour
{
	/// <summary>
	/// The target object which should be destroyed
	/// </summary>
	public Transform TargetObj;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		// The handler is wired once here; TargetObj is read only when the event fires, so it may
		// be assigned later.
		this.GetEventer().Connect<DeathEventArg>("DeathEvent",OnDeath);
	}
	

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
	
	}

	private void OnDeath(DeathEventArg eventArg)
	{
		// A null or already destroyed target is skipped so a death with nothing to remove does
		// nothing.
		if(TargetObj != null)
		{
			Destroy(TargetObj.gameObject);
		}
	}
}
