/*
 * Holds a state's ordered transition list and the hooks FSM calls: OnEnter on entry, OnAction on
 * frames with no transition and OnExit on leaving. Name is the runtime class name.
 */
using System.Collections.Generic;

/// <summary>
/// A state in a FiniteStatesMachine
/// </summary>
abstract class State
{
    private Commands commands;
    private string name = string.Empty;
    protected List<Transition> transitions = new List<Transition>();

    public string Name
    {
        get { return name; }
    }

    protected Commands Commands
    {
        get
        {
            return commands;
        }
    }

    public State(Commands Commands)
    {
        name = GetType().Name;
        commands = Commands;
    }

    public State CheckTransitions()
    {
        for (int i = 0; i < transitions.Count; i++)
        {
            // The first hit in insertion order wins. MessageReceived is read first and consumes
            // its flag, while later transitions keep their pending flags.
            if (transitions[i].MessageReceived || transitions[i].CheckCondition())
            {
                return transitions[i].To;
            }
        }

        return null;
    }

    public void AddTransition(Transition Transition)
    {
        transitions.Add(Transition);
    }

    public virtual void OnEnter()
    {

    }

    public virtual void OnAction()
    {

    }

    public virtual void OnExit()
    {

    }
}
