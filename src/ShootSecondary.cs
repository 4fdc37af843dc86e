/*
 * Launches a missile from the parent ship while the bumper or Fire2 is held, the cooldown has run
 * out and secondary ammo remains, spending one ammo per shot. When the parent's AimAssist has a
 * current target, the missile is locked onto it at launch.
 */
using UnityEngine;

public class ShootSecondary : MonoBehaviour {

	public Rigidbody projectile;

	public float speed = 50.0f;
	public float fireRate = 0.5f;
	private float fireTimer;
    public float distance = 300f;
    public float shootActiveZone = 300f;

    Vector3 m_AimDirection = Vector3.zero;

    ShipInput shipInput;

    PlayerResources resources;

    // Use this for initialization
    void Start () 
    {
        // Input and resources are read from the parent, so this must sit on a child of the ship.
        shipInput = transform.parent.GetComponent<ShipInput>();
        resources = transform.parent.GetComponent<PlayerResources>();

    }

   public Vector3 AimDirection
    {
        get 
        {
            return m_AimDirection;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
		if (fireTimer > 0)
		{
			fireTimer -= Time.deltaTime;
		}
        else if (shipInput != null && shipInput.LookSetting.UseGamepad)
        {
            if (Input.GetButton("GamepadRightBumper") && resources.GetCurrentSecondaryAmmo() > 0)
            {
                FireSecondary();
            }
        }
        else if ( Input.GetButton ("Fire2") && resources.GetCurrentSecondaryAmmo() > 0) 
        {
            FireSecondary();
        }
	}

	void FireSecondary()
	{
        //Angle Depedent Direction
        Vector3 center = new Vector3(Screen.width/2f, Screen.height/2f, 0);

        Vector3 aimPoint = Input.mousePosition;

        Vector3 aimOffset = aimPoint - center;

        if (aimOffset.magnitude > shootActiveZone)
        {
            aimOffset.Normalize();
            aimOffset *= shootActiveZone;
        }

        aimPoint = center + aimOffset;

        Rigidbody cloneMissile;
        cloneMissile = (Rigidbody)Instantiate(projectile, transform.parent.position, transform.parent.rotation);
        // Adding the ship's velocity makes the missile inherit its motion: a ship moving 20
        // forward, aim forward and speed 50 give 70.
        cloneMissile.velocity = ShipInput.Instance.AimVector * speed + transform.parent.rigidbody.velocity;


        //Auto Lock on target stuffs
        GameObject target =GetComponentInParent<AimAssist>().CurrentTarget; 

        if( target != null)
        {
            SeekingMissile Seek = cloneMissile.GetComponent<SeekingMissile>();
            // SetTarget starts seeking at once, without the missile's arming delay or trigger
            // checks; the missile prefab needs a SeekingMissile.
            Seek.SetTarget(target);
        }

        fireTimer = fireRate;

        resources.ReduceSecondaryAmmo(1);
	}
}
