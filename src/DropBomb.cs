/*
 * Spawns a copy of the bomb prefab at this object's position every dropRate seconds, the first
 * after one full interval.
 */
using UnityEngine;

public class DropBomb : MonoBehaviour
{

    public float dropRate;
    public Rigidbody bomb;
    private float dropTimer;

    // Use this for initialization
    void Start()
    {
        dropTimer = dropRate;
    }

    // Update is called once per frame
    void Update()
    {
        // The drop happens on the frame after the timer reaches zero, so each interval runs
        // slightly past dropRate.
        if (dropTimer > 0)
        {
            dropTimer -= Time.deltaTime;
        }
        else
        {
            Drop();
            dropTimer = dropRate;
        }
    }

    void Drop()
    {
        Rigidbody cloneBomb;
        cloneBomb = (Rigidbody)Instantiate(bomb);
        cloneBomb.transform.position = transform.position;
    }
}
