using System;
using UnityEngine;


#region example 1

/// <summary>
/// Example of a class that extends StateMachine.
/// </summary>
public class Example_StateMachine : StateMachine
{
	public Example_StateOne oneState;
	public Example_StateTwo twoState;
	public Example_StateThree threeState;


	
	/// <summary>
	/// Each state needs its machine reference before StartFSM, because Execute uses it to switch
	/// states.
	/// </summary>
	public void Start()
	{
		// The states are serialized fields, so these assignments fill in the machine reference
		// only.
		oneState.ExampleStateMachine = this;
        twoState.ExampleStateMachine = this;
        threeState.ExampleStateMachine = this;
		
		// Start our machine
		StartFSM(oneState);
	}
}

#endregion
#region example 2

/// <summary>
/// A simple example state for the StateMachine component.
/// </summary>
[Serializable]
public class Example_StateOne : State
{
    /// <summary>
    /// Stays null until ExampleStateMachine is set. Until then Execute does nothing.
    /// </summary>
    Example_StateMachine stateMachine;

    public override void OnEnter()
    {
        // Put any code in here you want to run ONCE, when the state is first entered
    }

    public override void Execute()
    {
        // Put any code in here you want to run EVERY FRAME, after OnEnter has been called (which is after the first update loop)

        // A test to see if we should switch states
        if (stateMachine != null)
        {
            // Moves to the next state every frame, so this example cycles one, two, three, one.
            stateMachine.ChangeState(stateMachine.twoState);
        }
    }

    public override void OnExit()
    {
        // Put any code in here you want to run when the state is exited
    }

    /// <summary>
    /// The reference to your state machine. Do this so states can SetState, etc.
    /// </summary>
    public Example_StateMachine ExampleStateMachine
    {
        set { stateMachine = value; }
    }
}

#endregion
#region example 3

/// <summary>
/// A simple example state for the StateMachine component.
/// </summary>
[Serializable]
public class Example_StateTwo : State
{
    /// <summary>
    /// Stays null until the machine sets it.
    /// </summary>
    Example_StateMachine stateMachine;

    public override void OnEnter()
    {
        // Put any code in here you want to run ONCE, when the state is first entered
    }

    public override void Execute()
    {
        // Put any code in here you want to run EVERY FRAME, after OnEnter has been called (which is after the first update loop)

        // A test to see if we should switch states
        if (stateMachine != null)
        {
            // Moves on to state three on every Execute.
            stateMachine.ChangeState(stateMachine.threeState);
        }
    }

    public override void OnExit()
    {
        // Put any code in here you want to run when the state is exited
    }

    /// <summary>
    /// The reference to your state machine. Do this so states can SetState, etc.
    /// </summary>
    public Example_StateMachine ExampleStateMachine
    {
        set { stateMachine = value; }
    }
}

#endregion
#region example 4

/// <summary>
/// A simple example state for the StateMachine component.
/// </summary>
[Serializable]
public class Example_StateThree : State
{
    /// <summary>
    /// Stays null until the machine sets it.
    /// </summary>
    Example_StateMachine stateMachine;

    public override void OnEnter()
    {
        // Put any code in here you want to run ONCE, when the state is first entered
    }

    public override void Execute()
    {
        // Put any code in here you want to run EVERY FRAME, after OnEnter has been called (which is after the first update loop)

        // A test to see if we should switch states
        if (stateMachine != null)
        {
            // Returns to state one, closing the cycle.
            stateMachine.ChangeState(stateMachine.oneState);
        }
    }

    public override void OnExit()
    {
        // Put any code in here you want to run when the state is exited
    }

    /// <summary>
    /// The reference to your state machine. Do this so states can SetState, etc.
    /// </summary>
    public Example_StateMachine ExampleStateMachine
    {
        set { stateMachine = value; }
    }
}
#endregion
