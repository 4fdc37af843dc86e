using UnityEngine;

namespace ActionList
{
/// <summary>
/// calls a function and finishes immediately.
/// </summary>
internal class ActionCall : ActionList.IAction {

	// Constructor
	public ActionCall(ActionClosure toCall) {
		m_toCall = toCall;
	}

	// Public Methods ---------------------------------------------------------
	// Returns the amount of overtime.
	public float Update(float Dt) {
		// The closure runs at most once, whether it is reached through Update or through Skip.
		if( !Finished ) {
			m_toCall();
			Finished = true;
		}
		// The call takes no time, so all of Dt is returned as overtime. For example, Dt 0.016
		// gives back 0.016.
		return Dt;
	}
	
	public void Skip() {
		if( !Finished ) {
			m_toCall();
			Finished = true;
		}
	}
	
	/// <summary>
	/// Cancel finishes the action without running the closure.
	/// </summary>
	public void Cancel() {
		Finished = true;
	}

	public bool Finished {
		get;
		private set;
    }
	
	private ActionClosure m_toCall;
}

}
