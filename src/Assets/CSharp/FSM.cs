/*
 * Runs an abstract state machine. A subclass must pick the start state with SetDefaultState before
 * the first Update, because Update reads currentState.
 */
using UnityEngine;

/// <summary>
/// A Finite States Machine
/// </summary>
abstract class FSM
{
    #region Attributes
    private Commands commands;
    private State currentState;
    #endregion

    #region Constructor
    public FSM(Commands Commands)
    {
        commands = Commands;
    }
    #endregion

    #region Updating
    public void Update()
    {
        // On a frame where a transition fires, the state changes and neither state's OnAction
        // runs.
        State to = currentState.CheckTransitions();
        if (to == null)
        {
            currentState.OnAction();
        }
        else
        {
            ChangeState(to);
        }
    }
    #endregion

    protected void SetDefaultState(State State)
    {
        ChangeState(State);
    }

    private void ChangeState(State State)
    {
        if (currentState != null)
        {
            currentState.OnExit();
        }

        currentState = State;
        currentState.OnEnter();
    }
}
