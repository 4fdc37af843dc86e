/*
 * Fires the primary projectile from this object's position while the trigger or Fire1 is held, the
 * cooldown has run out and heat is below its maximum. Gamepad mode uses the trigger axis instead
 * of the mouse button. Velocity follows the shared aim vector, not this transform, and Shooting
 * reports whether firing is under way.
 */
using UnityEngine;

public class Shoot : MonoBehaviour {

    public float speed = 50.0f;
    public float fireRate = 0.15f;
    private float fireTimer;

    public Rigidbody projectile;
    public Rigidbody uberProjectile;

    public bool UseUberBullets;

    ShipInput shipInput;
    PlayerResources heat;

    private bool Shooting;

    public void Awake()
    {
        // Input and heat are read from the parent, so this component must sit on a child of the
        // ship.
        shipInput = transform.parent.GetComponent<ShipInput> ();
        heat = transform.parent.GetComponent<PlayerResources> ();
    }

    // Update is called once per frame
    void Update () {
	// Shooting keeps its last value during cooldown. A held button fires on the frame after the
	// timer reaches zero, so with fireRate 0.15 the rate stays a little under 1/0.15 shots per
	// second.
	if (fireTimer > 0)
        {
		    fireTimer -= Time.deltaTime;
	    }
        else if (shipInput != null && shipInput.LookSetting.UseGamepad)
        {
            if (Input.GetAxis("GamepadRightTrigger") > 0)
            {
                if ( heat.GetCurrentHeatAmnt() < heat.MaxHeat)
                {
                    FirePrimary();
                }
                else
                {
                    Shooting = false;
                }
            }
            else
            {
                Shooting = false;
            }
        }
        else if (Input.GetButton ("Fire1")) 
        {
            if ( heat.GetCurrentHeatAmnt() < heat.MaxHeat)
            {
                FirePrimary();
            }
            else
            {
                Shooting = false;
            }
		}
        else
        {
            Shooting = false;
        }
    }

	void FirePrimary(){
        Rigidbody cloneBullet;

        if (UseUberBullets)
        {
            cloneBullet = (Rigidbody)Instantiate(uberProjectile, transform.position, transform.rotation);
            cloneBullet.velocity = ShipInput.Instance.AimVector * speed;
        }
        else
        {
            cloneBullet = (Rigidbody)Instantiate(projectile, transform.position, transform.rotation);
            cloneBullet.velocity = ShipInput.Instance.AimVector * speed;
        }
        
        if (ShipInput.Instance.IsAutoAiming)
        {
            //Do stuff to bullets if auto aiming
            cloneBullet.GetComponent<SphereCollider>().radius *= 3;
        }

        fireTimer = fireRate;
        Shooting = true;
	}

    public bool GetShooting()
    {
        return Shooting;
    }
}
