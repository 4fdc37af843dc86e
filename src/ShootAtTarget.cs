using UnityEngine;

public class ShootAtTarget : MonoBehaviour
{
	/// <summary>
	/// When false, Update neither counts down nor fires. EvadeState toggles this.
	/// </summary>
	public bool IsActive = true;
	public string TargetName = "PlayerRoot";
	public float Speed = 50.0f;
	/// <summary>
	/// Half-angle in degrees, used both for the cosine test and for the building angle check.
	/// </summary>
	public float FireArc = 60.0f;
	public float Range = 150.0f;
	public float FireRate = 1.0f;
	/// <summary>
	/// Bounds in seconds for the random wait before the next line-of-sight check after a miss.
	/// </summary>
	public float RefindTargetDelayMin = 0.1f;
	public float RefindTargetDelayMax = 1.0f;
	public Rigidbody Bullet;
	public bool LeadTarget = false;
	public bool ShootAtBuildings = true;	
	/// <summary>
	/// Radius of the sphere swept forward to find buildings.
	/// </summary>
	public float ShootBuildingTestColliderSize = 10.0f;
	
	
	GameObject target;
	
	float fireTimer;
	float cosFireArc;
	
	public GameObject Target
	{
		get { return target; }
		set { target = value; }
	}
	
	// Use this for initialization
	void Awake ()
	{
		// Looked up by name once. If no object has that name, target stays null and Update never
		// fires.
		target = GameObject.Find(TargetName);
		
		// The first shot can come no sooner than FireRate seconds after Awake.
		fireTimer = FireRate;
		
		// So we don't have to compute it every frame
		cosFireArc = Mathf.Cos(FireArc * Mathf.Deg2Rad);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Timer for when to fire
		if (IsActive && target != null && fireTimer > 0.0f)
		{
			// The timer only counts down while it is positive. It is re-armed only by Fire or by a
			// refind delay.
			fireTimer -= Time.deltaTime;
			
			if (fireTimer <= 0.0f)
			{
				CheckLoSAndFire();
			}
		}
	}
	
	void CheckLoSAndFire()
	{
		// Get a vector from us to target, and normalize it
		Vector3 v = target.transform.position - transform.position;
		Vector3 vNorm = v.normalized;		

		// Check if target is in firing arc
		if (Vector3.Dot(vNorm, transform.forward) > cosFireArc)
		{		
			// Fire a ray
			RaycastHit hitInfo;
			// Range caps the ray. The first collider hit decides what is seen.
			if (Physics.Raycast(transform.position, vNorm, out hitInfo, Range))
			{
				// Important! If your target is the Player 
				// or another tag for the same layer as you, you
				// will always see that target, and you cannot
				// discriminate between them (might be a feature,
				// not a bug, depending on how you look at it).
				// So for now just check for the name, so enemies will
				// just see "PlayerRoot", not any GameObject with a "Player" tag.

				// Have line of sight and within range 
				if (hitInfo.transform.name == target.name)
				{
					// Only the named target is led. Buildings get a straight shot.
					Fire(v, LeadTarget);
					return;
				}				
				else if (hitInfo.transform.gameObject.layer == LayerMask.NameToLayer("Building"))
				{
					Fire (v, false);
					return;
				}
				else
				{
					// The range check caught this.
					fireTimer = GetRefindTargetDelay();
				}
			}
			else
			{
				// The range check caught this.
				fireTimer = GetRefindTargetDelay();
			}
		}
		else
		{
			// The arc check caught this.
			fireTimer = GetRefindTargetDelay();
		}
		
		// Runs after any miss, so a failed target check can still produce a shot at a building.
		if (ShootAtBuildings)
		{
			ShootBuilding();
		}
	}
	
	void ShootBuilding()
	{
		// Fire a spherecast
		RaycastHit hitInfo;
		// The layer mask limits the sweep to the "Building" layer.
		if (Physics.SphereCast(transform.position, ShootBuildingTestColliderSize, transform.forward, out hitInfo, Range, UnityTool.LayerMaskSelect("Building")))
		{
			Vector3 fireDirection = hitInfo.point - transform.position;
			
			// Compares the angle to the contact point, not the collider centre, against FireArc.
			if (Vector3.Angle(transform.forward, fireDirection) < FireArc)
			{
				Fire (fireDirection, false);
			}
			
		}
	}
	
	/// <summary>
	/// Spawns a bullet at the shooter, sends it at Speed along the given or predicted direction,
	/// and re-arms the timer.
	/// </summary>
	void Fire(Vector3 fireDirection, bool lead)
	{	
		// make a projectile with direction and speed
		// spawn at shooter loc
		if (lead)
		{
			// Returns a world point, so the shooter's position is subtracted to get a direction.
			fireDirection = UnityTool.GetWorldCoordShootPrediction(gameObject, target, Speed);
			fireDirection -= transform.position;
			fireDirection.Normalize();
		}
		else
		{
			fireDirection.Normalize();
		}
		
		// The bullet uses the shooter's rotation, not the firing direction.
		Rigidbody b = (Rigidbody)Instantiate(Bullet, transform.position, transform.rotation);
		b.velocity = fireDirection * Speed;
		
		// Reset the firing timer
		fireTimer = FireRate;
	}
	
	float GetRefindTargetDelay()
	{
		// The float overload of Random.Range includes both ends.
		return UnityEngine.Random.Range(RefindTargetDelayMin, RefindTargetDelayMax);
	}
}
