/*
 * Fires bullets straight at a target when it lies inside the turret's forward arc, within range
 * and in clear line of sight. Update counts a timer down and checks once it expires; a shot resets
 * it to fireRate, a failed check to the shorter refindTargetDelay. The target can be assigned,
 * otherwise the first object with targetTag is found at start.
 */
using UnityEngine;

public class TurretShoot : MonoBehaviour
{

    public Rigidbody bullet;
    public string targetTag;
    public Transform target;

    public float speed = 50.0f;
    public float fireArc = 60.0f;
    public float range = 300f;
    public float fireRate = 0.5f;
    public float refindTargetDelay = 0.1f;

    private float fireTimer;
    private float delayTimer = 0;
    private float cosFireArc;
    public bool delayAtStart;

    // Use this for initialization
    void Start()
    {
        if (delayAtStart)
        {
            // Half a fire interval of extra wait staggers turrets that share a fireRate. Without
            // it delayTimer starts at 0, and since Update needs it below zero the first frame only
            // counts it down.
            delayTimer = fireRate / 2;
        }

        if (target == null)
        {
            target = GameObject.FindGameObjectWithTag(targetTag).transform;
        }
        fireTimer = fireRate;
        // fireArc is a half-angle: 60 gives a cosine of 0.5 and a cone 120 degrees wide.
        cosFireArc =Mathf.Cos(fireArc * Mathf.Deg2Rad);
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null && delayTimer < 0)
        {
            //Fire the laser at the target if it not null
            if (fireTimer > 0)
            {
                fireTimer -= Time.deltaTime;
                // A shot is attempted only on the frame the timer reaches zero; every check resets
                // the timer.
                if (fireTimer <= 0)
                {
                    CheckLoSAndFire();
                }
            }
        }
        else
        {
            delayTimer -= Time.deltaTime;
        }
    }

    void CheckLoSAndFire()
    {
        Vector3 toEnemy = target.position - transform.position;
        toEnemy.Normalize();
        if (Vector3.Dot(toEnemy, transform.forward) > cosFireArc)
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, toEnemy, out hit, range))
            {
                // Names are compared, so the first object hit must share the target's name for the
                // shot.
                if (hit.transform.name == target.name)
                {
                    FireTurret(toEnemy);
                }
                else
                {
                    fireTimer = refindTargetDelay;
                }
            }
            else
            {
                fireTimer = refindTargetDelay;
            }
        }
        else
        {
            fireTimer = refindTargetDelay;
        }
    }

    void FireTurret(Vector3 fireDirection)
    {
        Rigidbody cloneBullet;
        cloneBullet = (Rigidbody)Instantiate(bullet, transform.position, transform.rotation);
        cloneBullet.velocity = fireDirection * speed;

        fireTimer = fireRate;
    }
}
