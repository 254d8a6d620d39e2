/*
 * A string-keyed state machine. AddTransition creates states, each state keeps its own set of
 * allowed destinations, and GoTo moves only along those edges. A successful move runs the old
 * state's exiting callbacks, switches the current state, runs the callbacks registered for that
 * exact edge, and then runs the new state's entering callbacks. Force is passed through to the
 * state callbacks.
 */
using System;
using System.Collections.Generic;

internal class PlayerFSM
{
    public delegate void TransitionCallback(String from, String to);

    #region Fields

    private PlayerFSMState _currentState;
    private Dictionary<String, PlayerFSMState> _states;
    private Dictionary<PlayerFSMState, Dictionary<PlayerFSMState, List<TransitionCallback>>> _transitionCallbacks;
    private List<Action> _callQueue;
    private bool _inTransaction;

    public String CurrentState { get { return _currentState.Name; } }

    #endregion

    #region Constructor

    public PlayerFSM(String initialState)
    {
        _callQueue = new List<Action>();
        _transitionCallbacks = new Dictionary<PlayerFSMState, Dictionary<PlayerFSMState, List<TransitionCallback>>>();
        _states = new Dictionary<string, PlayerFSMState>();
        _currentState = CreateOrGetState(initialState);
    }

    #endregion

    public Boolean GoTo(String stateName, Boolean Force = false)
    {
        // An unknown name throws KeyNotFoundException from the dictionary lookup. A known state
        // that is not a registered destination returns false, and no callbacks run.
        var to = _currentState.Change(GetState(stateName));

        if (to != null)
        {
            var from = _currentState;
            TransactionStart();
            _currentState.DispatchExiting(Force);
            // The current state changes before edge callbacks run, so a GoTo from inside one
            // starts from the new state. In PlayerController, locked to unlocked goes on to idle
            // this way, and that nested move finishes before unlocked's own entering callbacks
            // run.
            _currentState = to;
            DispatchTransitionCallbacks(from, _currentState);
            to.DispatchEntering(Force);
            TransactionEnd();
            return true;
        }
        return false;
    }

    public PlayerFSM AddTransition(String from, String to, TransitionCallback callback = null)
    {
        // Both names are created if new, and a repeated edge is stored once. A callback is added
        // again on each call that passes one.
        CreateOrGetState(from).AddDestination(CreateOrGetState(to));
        if (callback != null)
            AddTransitionCallback(from, to, callback);
        return this;
    }

    public void AddTransitionCallback(String from, String to, TransitionCallback callback)
    {
        // Both states must already exist, which AddTransition ensures.
        var fromState = GetState(from);
        var toState = GetState(to);

        if (!_transitionCallbacks.ContainsKey(fromState))
            _transitionCallbacks[fromState] = new Dictionary<PlayerFSMState, List<TransitionCallback>>();

        if (!_transitionCallbacks[fromState].ContainsKey(toState))
            _transitionCallbacks[fromState][toState] = new List<TransitionCallback>();

        _transitionCallbacks[fromState][toState].Add(callback);
    }

    /// <summary>
    /// The state must already appear in some transition.
    /// </summary>
    public void AddEnteringCallback(String state, PlayerFSMState.StateCallback callback)
    {
        GetState(state).AddEnteringCallback(callback);
    }

    public void AddExitingCallback(String state, PlayerFSMState.StateCallback callback)
    {
        GetState(state).AddExitingCallback(callback);
    }

    private void QueueCall(Action call)
    {
        _callQueue.Add(call);
    }

    private void TransactionStart()
    {
        _inTransaction = true;
    }

    private void TransactionEnd()
    {
        _inTransaction = false;
    }

    private Boolean IsInTransaction()
    {
        return _inTransaction;
    }

    private void DispatchTransitionCallbacks(PlayerFSMState from, PlayerFSMState to)
    {
        if (_transitionCallbacks.ContainsKey(from) &&
            _transitionCallbacks[from].ContainsKey(to) &&
            _transitionCallbacks[from][to].Count > 0)
        {
            var callbacks = _transitionCallbacks[from][to];
            foreach (var callback in callbacks)
                callback(from.Name, to.Name);
        }
    }

    private PlayerFSMState CreateOrGetState(String name)
    {
        if (!_states.ContainsKey(name))
            _states[name] = new PlayerFSMState(name);
        return GetState(name);
    }

    private PlayerFSMState GetState(String name)
    {
        return _states[name];
    }
}
