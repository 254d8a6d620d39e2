/*
 * Starts an interaction from a grab on the sibling Interactive component or from a mouse click, as
 * UseHand and UseTouch allow. If the player already stands on TargetWaypoint, the start event
 * fires at once. With AutoMove the player is first sent there, and the event fires when
 * TargetWaypointEnter runs. With LockPosition a PlayerLock is tied to the start and end events.
 */
using UnityEngine;

/// <summary>
/// A game object that player will interact (ex. dialog with a NPC)
/// </summary>
class InteractiveObject : MonoBehaviour
{
    public System.Action InteractionStarted, InteractionEnded;
    public Transform TargetWaypoint;
    public bool LockPosition, AutoMove, UseTouch;
    public bool UseHand = true;
    private PlayerLock _lock;

    private bool waitToReach;
    
    public void FinishInteraction()
    {       
        EndInteraction();
    }

    void Start()
    {
        if (LockPosition)
        {
            _lock = new PlayerLock();
            InteractionStarted += _lock.Lock;
            InteractionEnded += _lock.Unlock;
        }

        // Needs an Interactive component on the same object; without one GetComponent returns null
        // and this line throws.
        GetComponent<Interactive>().Grab += ObjectGrabHandler;
    }
    void OnMouseDown()
    {
        if (UseTouch)
        {
            StartInteraction();
        }
    }

    private void ObjectGrabHandler()
    {
        if (UseHand)
        {
            StartInteraction();
        }
    }

    public void StartInteraction()
    {
        if (GameController.Player.Movement.CurrentWaypoint.transform == TargetWaypoint)
        {
            DispatchInteractionStarted();
        }
        else if (AutoMove)
        {
            waitToReach = true;
            GameController.Player.Movement.MoveToWaypoint(TargetWaypoint.GetComponent<Waypoint>());

            Invoke("PlayerWalk", 0.2f);
        }
    }

    void PlayerWalk()
    {
        GameController.Player.Walk();
    }

    private void DispatchInteractionStarted()
    {
        if (InteractionStarted != null)
        {
            InteractionStarted();
        }
    }

    private void EndInteraction()
    {
        if (InteractionEnded != null)
        {
            InteractionEnded();
        }
    }

    private void TargetWaypointEnter()
    {
        // The flag lets the event fire only for a move begun by StartInteraction, and only once.
        if (waitToReach)
        {
            waitToReach = false;

            DispatchInteractionStarted();
        }
    }
}
