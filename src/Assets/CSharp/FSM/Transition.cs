/*
 * Describes an edge to a target state. It fires when a subclass's CheckCondition returns true or
 * when a message registered through ListenMessage has arrived since the last check.
 */
using System.Collections.Generic;
/// <summary>
/// A transition between states in a FSM
/// </summary>
abstract class Transition
{
    private Commands commands;
    private State to;
    private bool messageReceived;
    private List<string> messages = new List<string>();
    public abstract bool CheckCondition();

    public Transition(Commands Commands, State To)
    {
        commands = Commands;
        to = To;
    }

    /// <summary>
    /// Reading clears the flag, so any number of messages received before one read count as a
    /// single trigger.
    /// </summary>
    public bool MessageReceived
    {
        get
        {
            if (messageReceived)
            {
                messageReceived = false;
                return true;
            }

            return false;
        }
    }

    protected Commands Commands
    {
        get { return commands; }
    }

    public State To
    {
        get { return to; }
    }

    ~Transition()
    {
        for (int i = 0; i < messages.Count; i++)
        {
            Messenger.RemoveListener(messages[i], MessageHandler);
        }
    }

    protected void ListenMessage(string MessageName)
    {
        messages.Add(MessageName);
        Messenger.AddListener(MessageName, MessageHandler);
    }

    private void MessageHandler()
    {
        messageReceived = true;
    }
}
