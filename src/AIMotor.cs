/*
 * Each physics step, takes the force from SteeringBehaviors.Calculate, limits how far it may swing
 * from the current heading, and applies it to the rigidbody. It then adds the braking force, caps
 * speed at the steering MaxSpeed, damps velocity and turns the body to face its velocity. Start
 * must run first so the steering reference and the radian turn limit are set.
 */
using UnityEngine;

public class AIMotor : MonoBehaviour 
{
	public bool Active = true;
    public float ArcadeScalar = 0.8f;
    public float MaxTurnAngle = 45.0f;
    public bool ForceMaxSpeed = false;
	
	private SteeringBehaviors mySteering;
    private float maxTurnRadians;

    void Start()
    {
        mySteering = gameObject.GetComponent<SteeringBehaviors>();
        maxTurnRadians = MaxTurnAngle * Mathf.Deg2Rad;
    }


	void FixedUpdate () 
	{
		if(Active)
		{
            // apply engine movement
            Vector3 toApply = mySteering.Calculate();
			if (Vector3.Angle(transform.forward, toApply) > MaxTurnAngle)
			{
				float toApplyMag = toApply.magnitude;
				// RotateTowards with a zero magnitude delta keeps the length of the unit forward
				// vector, so the result is a unit direction and the length must be restored below.
				toApply = Vector3.RotateTowards(transform.forward, toApply, maxTurnRadians, 0.0f);
				
				if (ForceMaxSpeed)
				{
					toApply *= mySteering.MaxSpeed;
				}
				else
				{
					toApply *= toApplyMag;
				}
			}
			else if (ForceMaxSpeed && toApply.sqrMagnitude < UnityTool.Sqr(mySteering.MaxSpeed))
			{
				// Inside the turn limit, ForceMaxSpeed only lengthens a short force up to MaxSpeed
				// and never shortens a long one.
				toApply = toApply.normalized * mySteering.MaxSpeed;
			}
			
			rigidbody.AddForce(toApply);
            
			// BreakingForce is added only while the velocity has a forward component.
			if (Vector3.Dot(rigidbody.velocity, transform.forward) > 0.0f && rigidbody.velocity.magnitude > 0.001f)
			{
				rigidbody.AddForce(mySteering.BreakingForce);
			}
            
			if (rigidbody.velocity.sqrMagnitude > mySteering.MaxSpeed * mySteering.MaxSpeed)
			{
                rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, mySteering.MaxSpeed);
			}
            
			// brake
            if(rigidbody.velocity.magnitude > 0.001f)
            {
                // The damping force is proportional to velocity. With ArcadeScalar 0.8 and a speed
                // of 10, the opposing force is 8.
                rigidbody.AddForce(-rigidbody.velocity * ArcadeScalar);                
            }
            
            // point in velocity direction
            if(rigidbody.velocity.magnitude > 0.1f)
            {
                transform.LookAt(transform.position + rigidbody.velocity, Vector3.up);            
            }
		}
	}
}
