/*
 * Runs one State at a time; StartFSM must run before Update, which calls PreExecuteLogic and then
 * the state's Execute each frame while IsActive.
 */
using UnityEngine;

public class StateMachine : MonoBehaviour {
	protected State CurrentState;
	public bool IsActive = true;

	public void StartFSM(State startingState) {
		CurrentState = startingState;
		CurrentState.OnEnter();
	}

	public void Update() {
		if(IsActive)
		{
			PreExecuteLogic();
			CurrentState.Execute();
		}
	}

	public virtual void PreExecuteLogic(){}

	/// <summary>
	/// Calls OnExit on the old state before OnEnter on the next.
	/// </summary>
	public void ChangeState(State nextState) { 
		CurrentState.OnExit();
		CurrentState = nextState;
		CurrentState.OnEnter();
	}
}
