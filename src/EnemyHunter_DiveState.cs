using UnityEngine;

/// <summary>
/// Seeks straight at the target, offset a little, until it is past or close.
/// </summary>
[System.Serializable]
public class EnemyHunter_DiveState : State
{
	// state machine
	EnemyHunter_StateMachine stateMachine;
	
    public float DiveSpeed = 35.0f;
	public float AcceptableDistance = 5.0f;
	public float SeekXYOffsetDistance = 5.0f;
	
	private Vector3 localXYOffsetVec;
	
    public override void OnEnter()
	{
		// we dont want to start off following
		stateMachine.Steering.SeekToPositionResume();
		
		// spped and time
		stateMachine.Steering.MaxSpeed = DiveSpeed;
	
		// random vector with SeekXYOffsetDistance length
		localXYOffsetVec = new Vector3(Random.Range(-1.0f, 1.0f), (Random.Range (-1.0f, 1.0f)), 0.0f);
		localXYOffsetVec = localXYOffsetVec.normalized * SeekXYOffsetDistance;
    }

	public override void Execute()
	{
        if (stateMachine.ShootTarget.Target != null)
        {
			GameObject target = stateMachine.ShootTarget.Target;
            
			// Aims at the target itself, unlike hunt, which aims ahead of it.
			Vector3 seekingPos = target.transform.position;
			
			// add the offset
			seekingPos += stateMachine.transform.TransformVector(localXYOffsetVec);
			
            // seek to our random modified position
			stateMachine.Steering.SeekToPositionUpdate(seekingPos);
			
			// check if close before switching to hunt
			if (target.transform.InverseTransformPoint(stateMachine.transform.position).z < 0 || Vector3.Distance(target.transform.position, stateMachine.transform.position) < AcceptableDistance)
			{
				// hunter back to hunt
				stateMachine.ChangeState(stateMachine.huntState);
			}   
		}
    }

	/// <summary>
	/// With no target, Execute never leaves this state; only damage can move it to evade.
	/// </summary>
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
