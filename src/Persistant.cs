/*
 * Keeps its GameObject alive across scene loads when IsPersistant is set at Start.
 */
using UnityEngine;

public class Persistant : MonoBehaviour
{
    public bool IsPersistant = true;
    // Use this for initialization
    void Start()
    {
        if (IsPersistant)
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
