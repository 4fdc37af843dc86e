/*
 * Hunt state for an enemy hunter. It seeks a point SeekForwardOffsetDistance ahead of the shoot
 * target, shifted by a random offset chosen on entry, and switches to fly-straight when it comes
 * within that distance of the point. It returns to patrol when MaxHuntDuration runs out or the
 * target is null.
 */
using UnityEngine;

[System.Serializable]
public class EnemyHunter_HuntState : State 
{
	// state machine
	EnemyHunter_StateMachine stateMachine;
	
	// people favorites
	public float HuntSpeed = 35.0f;
    public float SeekForwardOffsetDistance = 20.0f;
	public float SeekXYOffsetDistance = 5.0f;
	public float MaxHuntDuration = 20.0f;
	
    private float huntTimer;
	private Vector3 localXYOffsetVec;
	
    public override void OnEnter()
	{
		stateMachine.Steering.SeekToPositionResume();
		stateMachine.Steering.MaxSpeed = HuntSpeed;
		
		// start timer
		huntTimer = MaxHuntDuration;
		
		// random vector with SeekXYOffsetDistance length
		localXYOffsetVec = new Vector3(Random.Range(-1.0f, 1.0f), (Random.Range(-1.0f, 1.0f)), 0.0f);
		// Random x and y in [-1, 1], scaled to SeekXYOffsetDistance. The offset is applied in the
		// hunter's local frame each Execute, so it turns with the hunter. If both values are 0,
		// normalizing gives zero and there is no offset.
		localXYOffsetVec = localXYOffsetVec.normalized * SeekXYOffsetDistance;
    }

	public override void Execute()
	{
        if (stateMachine.ShootTarget.Target != null)
        {
			GameObject target = stateMachine.ShootTarget.Target;
            
            // seeking pos, vector varies
			Vector3 seekingPos = target.transform.position + target.transform.forward * SeekForwardOffsetDistance;
			
			// add the offset
			seekingPos += stateMachine.transform.TransformVector(localXYOffsetVec);
			
            // seek to our random modified position
			stateMachine.Steering.SeekToPositionUpdate(seekingPos);
			
			// if within range before long switch to fly streight
			if (Vector3.Distance(stateMachine.transform.position, target.transform.position + target.transform.forward * SeekForwardOffsetDistance) < SeekForwardOffsetDistance)
			{
				// The distance test uses the point without the random offset. For example, a
				// target at the origin facing +z gives the point (0,0,20), and a hunter 15 units
				// from it switches.
				stateMachine.ChangeState(stateMachine.flyStraightState);
			}
   
			// tick the timer
			huntTimer -= Time.deltaTime;
			// The timer runs only while a target exists; by default the hunt ends after 20 s.
			if (huntTimer <= 0)
			{
				stateMachine.ChangeState(stateMachine.patrolState);
			}
		}
		else
		{
			stateMachine.ChangeState(stateMachine.patrolState);
		}
    }
	
	public override void OnExit()
	{
		stateMachine.Steering.SeekToPositionPause();
	}
	

    #region properties
	public EnemyHunter_StateMachine EnemyHunterStateMachine 
	{ 
		set { stateMachine = value; }
	}
	#endregion
	
}
