using UnityEngine;

/// <summary>
/// Aim assist responsible for locking on to targets for a player
/// </summary>
public class AimAssist : MonoBehaviour
{
	//Distance that an object can lock on
	public float LockDistance = 300f;

	//Speed of the users bullets
	public float BulletSpeed = 100f;

	//Distance that the crosshair needs to be to the target to fire the bullets in the direction of lead.
	public float AutoLockDistanceScale = 0.08f;

	//Max angle for lock if object is out of range
	public float LockMaxAngle = 45f;

	//Timer until the target unlocks, 0 to disable unlocking
	public float TargetLockDecay = 0.0f;
	
	//Cross hairs for target
	private GameObject m_CurrentTarget = null;
	private GameObject m_TargetLockIndicator;
	private UISprite m_TargetLockSprite;
	private GameObject m_TargetPredictionIndicator;
	private UISprite m_TargetPredictionSprite;
	private UILabel m_DistanceLabel;
	
	//Rotation angle for spinning cross hair
	private float m_RotationAngle = 0f;
	
	private float m_CurrentUnlockTime = 0.0f;

	// Grabbing the components
	private void Awake()
	{
		// Objects named "TargetLockIndicator", "TargetPredictionIndicator" and "DistanceText" must
		// exist and be active here, because GameObject.Find skips inactive objects.
		m_TargetLockIndicator = GameObject.Find("TargetLockIndicator");
		m_TargetLockSprite = m_TargetLockIndicator.GetComponent<UISprite>();
		m_TargetPredictionIndicator = GameObject.Find("TargetPredictionIndicator");
		m_TargetPredictionSprite = m_TargetPredictionIndicator.GetComponent<UISprite>();
		m_DistanceLabel = GameObject.Find("DistanceText").GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start()
	{
	}

	// Main function that does all the work for the script
	void Update()
	{		
		if (m_CurrentTarget)
		{
			
			m_TargetLockSprite.enabled = true;
			m_TargetPredictionSprite.enabled = true;
			m_DistanceLabel.enabled = true;
			
			// Find the target indicator position
			Vector3 ScreenTargetPos = ShipInput.Instance.m_Camera.WorldToScreenPoint(m_CurrentTarget.transform.position);
			// Depth is dropped, as for the prediction mark, to keep the marks on the UI plane.
			ScreenTargetPos.z = 0;
			// Indicators use positions relative to the screen center, which is subtracted from the
			// screen point.
			m_TargetLockIndicator.transform.localPosition = ScreenTargetPos - ShipInput.Instance.ScreenCenter;

			
			m_DistanceLabel.transform.localPosition = ScreenTargetPos - ShipInput.Instance.ScreenCenter + Vector3.down * 96.0f;
			m_DistanceLabel.text = ((m_CurrentTarget.transform.position - this.transform.position).magnitude/100.0f).ToString("F1") + "Km" ;
			
			// Give target prediction cross hair a pulsing effect
			float ExpandValue = (Mathf.Cos((m_RotationAngle += 0.1f)) + 1.0f) * 0.1f;
			m_TargetLockIndicator.transform.localScale = new Vector3(0.55f + ExpandValue, 
			                                                         0.55f + ExpandValue, 
			                                                         1.0f);
			
			// Find the position for which the target prediction cross hair goes
			m_TargetPredictionIndicator.transform.localPosition = GetScreenCoordPrediction(m_CurrentTarget);
			// Euler takes degrees, so 0.1 times 10 turns the prediction mark 1 degree per frame.
			m_TargetPredictionIndicator.transform.localRotation = Quaternion.Euler(new Vector3(0,0, m_RotationAngle * 10.0f));
			
			bool isVisible = UnityTool.IsInFrontOfPoint(transform.position, ShipInput.Instance.m_Camera.transform.forward, m_CurrentTarget.transform.position, LockMaxAngle);
			// If the object is no longer on screen, or the lock has decayed, unlock from it
			if (!isVisible || ((TargetLockDecay > float.Epsilon) && m_CurrentUnlockTime > TargetLockDecay))
			{
				m_CurrentTarget = null;
				Sounds.PlaySound("HUDTargetLost", 0.4f);
			}
		}
		else
		{
			m_TargetLockSprite.enabled = false;
			m_TargetPredictionSprite.enabled = false;
			m_DistanceLabel.enabled = false;
		}


		// Raycast from screenPosition
		RaycastHit hit = new RaycastHit();
        int layerMask = UnityTool.LayerMaskSelect("AimAssist");
		Ray AimRay = ShipInput.Instance.m_Camera.ScreenPointToRay(ShipInput.Instance.m_AimScreenPosition);
		// Only the AimAssist layer within LockDistance is tested. This runs after the unlock
		// check, so a target dropped this frame is locked again at once if it is still under the
		// aim point.
		bool hitSomething = Physics.Raycast(AimRay, out hit, LockDistance, layerMask);


		// If there is a target, lock force onto said target
		if (hitSomething)
		{
			// The lock sound plays only when the target changes, not every frame it stays hit.
			if (m_CurrentTarget != hit.transform.gameObject)
			{
				m_CurrentTarget = hit.transform.gameObject;
				Sounds.PlaySound("HUDTargetLocked", 0.4f);			
			}

			m_CurrentUnlockTime = 0.0f;
		}
		else
		{
			m_CurrentUnlockTime += Time.deltaTime;
		}
	}
	
	// Get the position of the intercept point for the bullets to fire at, given a GameObject
	// Used for the cross hairs, not the actual game play.
	Vector3 GetScreenCoordPrediction(GameObject gameObj)
	{
		Vector3 PredictedScreenPos = Vector3.zero;
		
		PredictedScreenPos = ShipInput.Instance.m_Camera.WorldToScreenPoint(UnityTool.GetWorldCoordShootPrediction(gameObject, gameObj, BulletSpeed)) - ShipInput.Instance.ScreenCenter;
		// WorldToScreenPoint puts depth in z; zeroing it keeps the mark on the UI plane.
		PredictedScreenPos.z = 0;
		return PredictedScreenPos;
	}
	
	// Getter functions
	
	public Vector3 GetTargetPredictionLocation()
	{
		return m_TargetPredictionIndicator.transform.localPosition;
	}
	
	public bool CheckForAutoAimLock(Vector3 AimLocation)
	{
		if (m_CurrentTarget != null)
		{
			Vector3 TargetAimDistance = AimLocation - m_TargetPredictionIndicator.transform.localPosition;
            // AimLocation must be center-relative, like the indicator. With a sprite 100 wide, the
            // threshold is 0.08 * 100 = 8.
            float AimDistanceThreshold = AutoLockDistanceScale * m_TargetPredictionSprite.width;

			if (TargetAimDistance.magnitude < (AimDistanceThreshold))
			{
				return true;
			}
			
			return false;
		}
		
		return false;
	}
	
	public GameObject CurrentTarget
	{
		get
		{
			return m_CurrentTarget;
		}
		// Lets other scripts drop the lock, as when a target dies.
		set
		{
			m_CurrentTarget = value;
		}
	}

    public Vector3 ScreenAimLocation
    {
        get
        {
            // Adding ScreenCenter turns the center-relative indicator position back into screen
            // coordinates.
            return ShipInput.Instance.ScreenCenter + m_TargetPredictionIndicator.transform.localPosition;
        }

    }
}
