/*
 * Fly-straight state for an enemy hunter. It runs move-forward steering at MoveSpeed for
 * FlyStraightDuration seconds, then returns to patrol, pausing move-forward on exit.
 */
using UnityEngine;

[System.Serializable]
public class EnemyHunter_FlyStraightState : State
{
	// state machine
	EnemyHunter_StateMachine stateMachine;
	
    // hunt target timer
    private float flyStraightTimer;
    public float MoveSpeed = 35.0f;
    public float FlyStraightDuration = 5.0f;
	
    public override void OnEnter()
	{
		// we dont want to start off following
		stateMachine.Steering.MoveForwardResume();
		
		// spped and time
		stateMachine.Steering.MaxSpeed = MoveSpeed;
		// The timer restarts on each entry, giving 5 s per visit by default.
		flyStraightTimer = FlyStraightDuration;
    }

	public override void Execute()
	{
		flyStraightTimer -= Time.deltaTime;
		if (flyStraightTimer <= 0)
		{
			stateMachine.ChangeState(stateMachine.patrolState);
		}
    }
	
	public override void OnExit()
	{
		stateMachine.Steering.MoveForwardPause();
	}

    #region properties
	public EnemyHunter_StateMachine EnemyHunterStateMachine 
	{ 
		set { stateMachine = value; }
	}
	#endregion
	
}
