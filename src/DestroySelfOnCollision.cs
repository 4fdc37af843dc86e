/*
 * Destroys this object on a solid collision or a trigger entry, as its flags allow. Before that,
 * it asks any ExplodeOnDeath on the object to spawn an explosion, at the contact point for
 * collisions or at its own position for triggers.
 */
using UnityEngine;

public class DestroySelfOnCollision : MonoBehaviour {

	public bool OnTrigger;
	public bool OnCollision = true;
	public bool triggerExplosion = true;
	
	void OnCollisionEnter(Collision other)
	{
		if(this.OnCollision)
		{
			if (triggerExplosion)
			{
				this.Explode(other.contacts[0].point);
			}
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(this.OnTrigger)
		{
			if (triggerExplosion)
			{
				this.Explode(transform.position);
			}
			Destroy(gameObject);
		}
	}
	
	void Explode (Vector3 Position)
	{
		ExplodeOnDeath explode = gameObject.GetComponent<ExplodeOnDeath>();
		
		if(explode != null)
			explode.Explode(Position);
	}
}
