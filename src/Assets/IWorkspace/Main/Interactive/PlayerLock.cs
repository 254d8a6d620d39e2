/*
 * Blocks both directions at the player's current waypoint during an interaction and restores the
 * earlier blocking afterwards. A WaypointBlocker is added if the waypoint has none.
 */
using UnityEngine;

/// <summary>
/// Lock player in a current Waypoint until it is unlocked.
/// </summary>
class PlayerLock
{
    private int _initialBlockValue;
    private bool _locked;
    private const int LEFT = 1;
    private const int RIGHT = 2;

    public void Lock()
    {
        WaypointBlocker blocker;
        if ((GameController.Player.Movement.CurrentWaypoint.Blocker) != null)
        {
            blocker = GameController.Player.Movement.CurrentWaypoint.Blocker;
        }
        else
        {
            blocker = GameController.Player.Movement.CurrentWaypoint.gameObject.AddComponent<WaypointBlocker>();
        }

        // Only the first Lock stores the prior state as bits; for example, left blocked and right
        // open gives 1. Repeated Locks keep that value instead of saving the all-blocked state.
        if (!_locked)
            _initialBlockValue = (blocker.ToLeft ? LEFT : 0) | (blocker.ToRight ? RIGHT : 0);
        _locked = true;

        blocker.ToLeft = true;
        blocker.ToRight = true;
    }
    public void Unlock()
    {
        GameController.Player.Movement.CurrentWaypoint.Blocker.ToLeft = ((_initialBlockValue & LEFT) != 0);
        GameController.Player.Movement.CurrentWaypoint.Blocker.ToRight = ((_initialBlockValue & RIGHT) != 0);
        _locked = false;
    }
}
