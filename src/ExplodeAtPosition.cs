/*
 * Spawns the explosion prefab at a given point, turned to match this object.
 */
using UnityEngine;

public class ExplodeAtPosition : MonoBehaviour {

	public Transform explosion;

	public void Explode(Vector3 position){
        Instantiate(explosion, position, transform.rotation);
	}
}
