using UnityEngine;

/// <summary>
/// Destroys this object once Friend is destroyed, or right away if Friend was never set.
/// </summary>
public class DestroyOnFriendDeath : MonoBehaviour {
	
	public GameObject Friend;
	
	// Update is called once per frame
	void Update () {
		if(Friend == null)
			Destroy(this.gameObject);
	}
}
