using UnityEngine; 

/// <summary>
/// Base class for states used in the State Machine component. 
/// Define your own states and put inside your Statemachine class(es).
/// </summary>
public class State
{
    
	/// <summary>
	/// Called once when a state machine switches into this state.
	/// </summary>
	public virtual void OnEnter()
	{}

	/// <summary>
	/// Called each frame while the state is current.
	/// </summary>
	public virtual void Execute()
	{}
	
	public virtual void OnExit()
	{}
	
}
