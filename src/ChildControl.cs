/*
 * Deactivates its own GameObject one second after Start. It also offers public methods to
 * deactivate or reactivate it, logging each change.
 */
using UnityEngine;

public class ChildControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Invoke("DisableRoot", 1.0f);
	}

    public void DisableRoot()
    {
        Debug.Log("Disabled Root Object.");
        gameObject.SetActive(false);
    }

    public void EnableRoot()
    {
        Debug.Log("Enabled Root Object.");
        gameObject.SetActive(true);
    }
}
