/*
 * One named state: its set of allowed destination states and the entering and exiting callbacks
 * that PlayerFSM runs, in the order they were added, when a move enters or leaves it.
 */
using System;
using System.Collections.Generic;

internal class PlayerFSMState
{
    public delegate void StateCallback(Boolean Force);

    #region Fields

    private HashSet<PlayerFSMState> _tos;
    private List<StateCallback> _enterings;
    private List<StateCallback> _exitings;

    public String Name { get; private set; }

    #endregion

    #region Constructor

    public PlayerFSMState(string name)
    {
        Name = name;
        _tos = new HashSet<PlayerFSMState>();
        _enterings = new List<StateCallback>();
        _exitings = new List<StateCallback>();
    }

    #endregion

    public void AddDestination(PlayerFSMState to)
    {
        if (!_tos.Contains(to))
            _tos.Add(to);
    }

    /// <summary>
    /// Returns the target when it is an allowed destination and null otherwise; PlayerFSM treats
    /// null as a refused move.
    /// </summary>
    public PlayerFSMState Change(PlayerFSMState to)
    {
        if (_tos.Contains(to))
            return to;
        return null;
    }

    public void AddEnteringCallback(StateCallback callback)
    {
        _enterings.Add(callback);
    }

    public void AddExitingCallback(StateCallback callback)
    {
        _exitings.Add(callback);
    }

    internal void DispatchExiting(Boolean Force)
    {
        foreach (var callback in _exitings)
            callback(Force);
    }

    internal void DispatchEntering(Boolean Force)
    {
        foreach (var callback in _enterings)
            callback(Force);
    }
}
