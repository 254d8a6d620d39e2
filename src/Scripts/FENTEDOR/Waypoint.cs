using System;
using UnityEngine;

/// <summary>
/// A point the player walks to, child of the "Waypoints" object
/// </summary>
internal class Waypoint : MonoBehaviourBase
{
    #region Layouted Objects
    public float CustomArmLength;
    #endregion

    #region Unlayouted Objects
    private WaypointEnterCallback enter;
    #endregion

    #region Properties
    public WaypointBlocker Blocker
    {
        get { return GetComponent<WaypointBlocker>(); }
    }

    public WaypointLeaveCallback Leave
    {
        get { return GetComponent<WaypointLeaveCallback>(); }
    }

    public CustomMoveAnimation CustomMoveAnimation
    {
        get { return GetComponent<CustomMoveAnimation>(); }
    }

    /// <summary>
    /// Executed by the player on arriving here
    /// </summary>
    public WaypointEnterCallback Enter
    {
        get
        {
            if (enter == null)
                enter = new WaypointEnterCallback(transform);
            return enter;
        }
    }
    #endregion

    #region Methods
    // The player rebuilds its waypoint chain
    void OnEnable()
    {
        Messenger.Broadcast(Constants.Waypoint_Changed, false);
    }

    void OnDisable()
    {
        Messenger.Broadcast(Constants.Waypoint_Changed, false);
    }
    #endregion
}

/// <summary>
/// Sends MessageName (with the walking direction) and the message of the side the player arrives walking to
/// (LeftMessageName, RightMessageName) to the scene, and "TargetWaypointEnter" to the interactive objects
/// waiting for the player on this waypoint
/// </summary>
internal class WaypointEnterCallback
{
    public string MessageName, LeftMessageName, RightMessageName;
    private Transform waypoint;

    public WaypointEnterCallback(Transform Waypoint)
    {
        waypoint = Waypoint;
    }

    public void Execute(int Direction)
    {
        if (!string.IsNullOrEmpty(MessageName))
            GameController.Instance.Scene.SendMessage(MessageName, Direction, SendMessageOptions.DontRequireReceiver);

        string directionMessage = Direction < 0 ? LeftMessageName : Direction > 0 ? RightMessageName : null;
        if (!string.IsNullOrEmpty(directionMessage))
            GameController.Instance.Scene.SendMessage(directionMessage, SendMessageOptions.DontRequireReceiver);

        foreach (InteractiveObject interactive in UnityEngine.Object.FindObjectsOfType<InteractiveObject>())
        {
            if (interactive.TargetWaypoint == waypoint)
                interactive.SendMessage("TargetWaypointEnter", SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// <summary>
/// Blocks walking from its waypoint
/// </summary>
internal class WaypointBlocker : MonoBehaviourBase
{
    public bool ToLeft, ToRight;
}

/// <summary>
/// Sends a message to the scene when the player leaves its waypoint to the left or to the right
/// </summary>
internal class WaypointLeaveCallback : MonoBehaviourBase
{
    public string LeftMessageName, RightMessageName;

    public void ExecuteLeft()
    {
        Send(LeftMessageName);
    }

    public void ExecuteRight()
    {
        Send(RightMessageName);
    }

    private void Send(string MessageName)
    {
        if (enabled && !string.IsNullOrEmpty(MessageName))
            GameController.Instance.Scene.SendMessage(MessageName, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>
/// Clips the player plays to leave its waypoint, instead of walking
/// </summary>
internal class CustomMoveAnimation : MonoBehaviourBase
{
    [Serializable]
    public class Data
    {
        public string ClipName;
        public bool AffectDirection;
        public bool Interpolate;
        public float InterpolateSpeed;

        public bool HasData
        {
            get { return !string.IsNullOrEmpty(ClipName); }
        }
    }

    public Data Left = new Data();
    public Data Right = new Data();
}

/// <summary>
/// Clip the player plays (locked) while standing on its waypoint
/// </summary>
internal class CustomWaypointIdle : MonoBehaviourBase
{
    public string ClipName;
}
