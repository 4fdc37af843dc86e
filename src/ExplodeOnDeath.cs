/*
 * Spawns the explosion prefab with this object's rotation, then destroys the object unless
 * DestroySelf is cleared. On a "DeathEvent" the prefab appears at this object's position plus
 * Offset; a caller can instead pass a position.
 */
using UnityEngine;

public class ExplodeOnDeath : MonoBehaviour {

	public bool DestroySelf = true;
	public Transform explosion;
	
	public Vector3 Offset;
	
	// Use this for initialization
	private void Awake () 
	{
		// calls OnDeath whenever it receives a DeathEvent!
		var eventer = ZeroInUnityExtenders.GetEventer(this);
		if (eventer != null)
		{
			eventer.Connect<DeathEventArg>("DeathEvent", OnDeath);
		}
	}
	
	// called by eventer!
	private void OnDeath(DeathEventArg eventArg)
	{
		Explode();
	}
	
	public void Explode()
	{
		Instantiate(explosion, transform.position + this.Offset, transform.rotation);
		
		if (DestroySelf)
		{
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Offset is also added to the given position; DestroySelfOnCollision calls this overload.
	/// </summary>
	public void Explode(Vector3 Position)
	{
		Instantiate(explosion, Position + this.Offset, transform.rotation);
		
		if (DestroySelf)
		{
			Destroy(this.gameObject);
		}
	}
}
