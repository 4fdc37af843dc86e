/*
 * Arms a missile after activateDelay seconds, then makes it chase the first object with targetTag
 * whose trigger it enters or leaves. Chasing activates the AIMotor and hands the target to
 * SteeringBehaviors with trackSpeed and seekWeight; both components must be on the same object.
 */
using UnityEngine;

public class SeekingMissile : MonoBehaviour {

    public float trackSpeed = 1;
    public string targetTag = "Enemy";
    public float seekWeight = 0.8f;
    public float arriveWeight = 0.2f;
    float timer;
    public float activateDelay = 0.5f;
    bool track;

    GameObject target = null;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Once timer passes the delay it stops growing and track stays true.
        if (timer > activateDelay)
        {
            track = true;
        }
        else
        {
            timer += Time.deltaTime;
        }

	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == targetTag && target == null && track == true)
        {
            target = other.gameObject;
            SeekTarget(target);
            print("Trigger Enter");
        }


    }
    void OnTriggerExit(Collider other)
    {
        if (other.tag == targetTag && target == null && track == true)
        {
            target = other.gameObject;
            SeekTarget(target);
            print("Trigger Exit");
        }
    }

    void SeekTarget(GameObject targetObj)
    {
        SteeringBehaviors Behavior = transform.GetComponent<SteeringBehaviors>();
        AIMotor motor = transform.GetComponent<AIMotor>();

        motor.Active = true;

        Behavior.MaxSpeed = trackSpeed;
        Behavior.SeekActivate(targetObj, seekWeight);
    }

    /// <summary>
    /// Skips the arming delay and tag checks and replaces any current target, which lets a launcher
    /// lock on at spawn.
    /// </summary>
    public void SetTarget(GameObject targetObj)
    {
        target = targetObj;
        SeekTarget(target);
    }

}
