/*
 * Moves the player between an ordered chain of Waypoint components found under a parent object,
 * steering a PlayerFSM state machine and a tween that slides the transform. Requests come in
 * through MoveToWaypoint, called by index, name or component, by next/previous, or by the arrow
 * and A/D keys in ManualUpdate. It fires the current waypoint's Leave action, then queues the
 * target while the FSM is "locked", turns a walk back, or starts MoveToWaypointCore. Every
 * finished move ends in MoveCompleteHandler, which commits the target, raises
 * CurrentWaypointChanged and broadcasts Player_Stopped 0.1 s later. Direction and every move touch
 * sprite and fsm, and only Initialize assigns them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls the behavior of the player, and its state
/// </summary>
internal class PlayerMovement : MonoBehaviourBase
{
    private const float Acceptable_Swipe_Time = 2f;
    private const float Acceptable_Swipe_Length = 0.2f * 6125;
    private const float Swipe_Y_Sensitivity = 80f;

    #region Layouted Objects
    /// <summary>
    /// World units per second. MoveTo turns it into a duration, so a waypoint 25 units away takes 2
    /// s. It also replaces a custom move's InterpolateSpeed when that is 0.
    /// </summary>
    public float movementSpeed = 12.5f;
    #endregion

    #region Unlayouted Objects

    /// <summary>
    /// Always +1 or -1 in practice, because every assignment comes from Mathf.Sign, which returns 1
    /// for 0. It multiplies the sprite's x scale.
    /// </summary>
    private int _direction = 1;
    /// <summary>
    /// -1 means no current waypoint, and CurrentWaypoint then returns null.
    /// </summary>
    private int currentWaypointIndex = -1;
    /// <summary>
    /// -1 when no walk is pending. MoveToWaypointCore sets it, or MoveToWaypoint queues it while
    /// locked. SetNewPlayerPosition commits it and resets it to -1.
    /// </summary>
    private int _targetWaypointIndex = -1;
    /// <summary>
    /// Set by MoveToWaypoint. Cleared when the CurrentWaypointIndex setter commits an index, and
    /// again by StableStopBroadcast.
    /// </summary>
    private bool moving = false;

    private PlayerFSM fsm;
    private Waypoint[] waypoints;
    private Transform sprite;
    private Transform waypointMarker;
    private Transform waypointsParent;
    private Tweener tweener;

    /// <summary>
    /// Raised when a clip-driven custom move starts. It stops MoveToWaypoint from reversing the
    /// move until MoveCompleteHandler clears it.
    /// </summary>
    private bool noCancel = false;
    /// <summary>
    /// Raised whenever the current waypoint has an enabled custom move animation, even if the plain
    /// walk was used. It also blocks reversal.
    /// </summary>
    private bool inCustomMove = false;

    /// <summary>
    /// Raised by MoveCompleteHandler after SetNewPlayerPosition, including after manual MoveTo
    /// calls.
    /// </summary>
    public event Action CurrentWaypointChanged;
    #endregion

    #region Properties
    /// <summary>
    /// Current walking direction
    /// </summary>
    public int Direction
    {
        get { return _direction; }
        set
        {
            _direction = value;
            var scale = sprite.localScale;
            // Keeps the scale's magnitude and replaces its sign: an x scale of 2 with value -1
            // becomes -2.
            sprite.localScale = new Vector3(value * Mathf.Abs(scale.x), scale.y, scale.z);
        }
    }

    /// <summary>
    /// Is currently walking
    /// </summary>
    public bool Moving
    {
        get { return this.moving; }
    }

    /// <summary>
    /// Gets a reference to the current waypoint
    /// </summary>
    public Waypoint CurrentWaypoint
    {
        get
        {
            // Null before the chain is loaded, for the -1 sentinel, or when a rebuild shortened
            // the array.
            if (waypoints == null || currentWaypointIndex < 0 || currentWaypointIndex >= waypoints.Length)
                return null;
            return waypoints[currentWaypointIndex];
        }

    }

    /// <summary>
    /// Gets/Sets the current waypoint using an index
    /// </summary>
    public int CurrentWaypointIndex
    {
        get { return currentWaypointIndex; }
        set
        {
            // The index must be in range, because CurrentWaypoint is dereferenced below. The
            // setter stops tweens, requests idle and snaps the player onto the waypoint.
            tweener.CancelAll();
            fsm.GoTo("idle");
            currentWaypointIndex = value;
            transform.position = CurrentWaypoint.transform.position;
            moving = false;
        }
    }

    /// <summary>
    /// set current waypoint using its Name
    /// </summary>
    public string CurrentWaypointName
    {
        get { return CurrentWaypoint.name; }
        set
        {
            // The search returns the first waypoint with the exact name. With no match, index
            // stays -1 and falls outside CurrentWaypointIndex's range precondition.
            var index = -1;

            for (var i = 0; i < waypoints.Length; i++)
            {
                if (waypoints[i].name == value)
                {
                    index = i;
                    break;
                }
            }

            CurrentWaypointIndex = index;
        }
    }
    #endregion

    #region Methods

    void Start()
    {
        // A tweener owned by this object. MoveTo stops anything it is running before starting a
        // new slide.
        tweener = Tweener.Create(gameObject);

        waypointMarker = Identity.GetObject<Transform>(Constants.Waypoint_Marker_Name, false);
        waypointsParent = Identity.GetObject<Transform>(Constants.Waypoints_Name, false);

        // The marker is optional, and every marker method checks for null. waypointsParent is used
        // without a check.
        if (waypointMarker != null)
        {
            waypointMarker.gameObject.SetActive(false);
            // The marker takes the player's scale.
            waypointMarker.localScale = transform.localScale;
        }

        // Rebuilds the chain on every Waypoint_Changed broadcast. OnDestroy removes this same
        // listener.
        Messenger.AddListener(Constants.Waypoint_Changed, UpdateWaypointChain);

        UpdateWaypointChain();
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(Constants.Waypoint_Changed, UpdateWaypointChain);
    }

    #region MoveToWayPoint(Index) Layers 
    /// <summary>
    /// Out-of-range indices are ignored here without the NoNo state. The target is stored first so
    /// that ShowMarker and SetNewPlayerPosition can read it.
    /// </summary>
    private void MoveToWaypointCore(int Index)
    {
        if (Index >= waypoints.Length || Index < 0)
            return;

        _targetWaypointIndex = Index; // target waypoint index

        Vector3 pos = waypoints[Index].transform.position; // target waypoint position

        // The custom animation belongs to the waypoint being left, so CurrentWaypoint must be
        // valid here.
        var playerAnimation = CurrentWaypoint.CustomMoveAnimation;

        if (playerAnimation != null && playerAnimation.enabled)
        {
            // A larger index picks Right: going from 3 to 4 uses Right, from 3 to 2 uses Left. An
            // equal index also picks Left.
            var data = Index - currentWaypointIndex > 0 ? playerAnimation.Right : playerAnimation.Left;

            if (data.HasData)
            {
                noCancel = true;

                // When the clip does not set facing itself, the player faces the target by the
                // sign of the x difference.
                if (!data.AffectDirection)
                    Direction = (int)Mathf.Sign(pos.x - transform.position.x);

                // An InterpolateSpeed of 0 falls back to movementSpeed.
                WalkToWaypoint(Index, data.ClipName, data.Interpolate,
                    data.InterpolateSpeed == 0f ? movementSpeed : data.InterpolateSpeed);
            }
            else
                WalkToWaypoint(Index);

            inCustomMove = true;
        }
        else
            WalkToWaypoint(Index);
    }


    /// <summary>
    /// A plain walk faces the target, enters "walking", tweens at movementSpeed and shows the
    /// marker. The tween's completion reaches MoveCompleteHandler through MoveTo.
    /// </summary>
    private void WalkToWaypoint(int Index)
    {
        Direction = (int)Mathf.Sign(waypoints[Index].transform.position.x - transform.position.x);
        fsm.GoTo("walking");
        Vector3 pos = waypoints[Index].transform.position;
        MoveTo(pos.x, pos.y, movementSpeed, null);
        ShowMarker();
    }

    /// <summary>
    /// A clip-driven move shows no marker. With Interpolate, the clip plays while the tween slides
    /// at Speed and the tween completes the move. Without it, the transform is not tweened and the
    /// clip's completion calls MoveCompleteHandler directly.
    /// </summary>
    private void WalkToWaypoint(int Index, string Clip, bool Interpolate = false, float Speed = 12.5f)
    {
        if (Interpolate)
        {
            GameController.Player.PlayClip(Clip, true);

            Vector3 pos = waypoints[Index].transform.position;
            MoveTo(pos.x, pos.y, Speed, null);
        }
        else
        {
            GameController.Player.PlayClip(Clip)
                .Complete(MoveCompleteHandler);
        }
    }
    #endregion

    #region Manual control
    public void MoveTo(Vector2 Position, float Speed, Action OnComplete = null)
    {
        // The public overloads keep the current z, so only x and y change.
        MoveTo(Position.x, Position.y, transform.position.z, Speed, OnComplete);
    }

    public void MoveTo(float X, float Y, float Speed, Action OnComplete = null)
    {
        MoveTo(X, Y, transform.position.z, Speed, OnComplete);
    }

    private void MoveTo(float X, float Y, float Z, float Speed, Action OnComplete = null)
    {
        // Stops any running tween before the new one starts.
        tweener.CancelAll();
        Vector3 position = new Vector3(X, Y, Z);
        // Duration is distance divided by speed: 5 units at 12.5 gives 0.4 s.
        var time = (transform.position - position).magnitude / Speed;
        // MoveCompleteHandler runs before the caller's callback. A manual move therefore also
        // raises CurrentWaypointChanged and schedules Player_Stopped, while SetNewPlayerPosition
        // returns early when no target is pending.
        tweener.MoveTo(transform, time, position).Complete(delegate
        {
            MoveCompleteHandler();
            if (OnComplete != null)
                OnComplete();
        });
    }
    #endregion

    #region Marker
    private void HideMarker()
    {
        if (waypointMarker == null)
            return;

        // Hide the marker
        waypointMarker.GetComponent<tk2dSpriteAnimator>().Stop();
        waypointMarker.gameObject.SetActive(false);
    }

    private void ShowMarker()
    {
        if (waypointMarker == null)
            return;

        // Place the marker above the waypoint
        Vector3 pos = waypoints[_targetWaypointIndex].transform.position;
        // Sits 1.9 world units above the target waypoint and keeps the marker's own z.
        waypointMarker.position = new Vector3(pos.x, pos.y + 1.9f, waypointMarker.position.z);

        // Show the marker
        waypointMarker.gameObject.SetActive(true);

        // Play marker animation
        waypointMarker.GetComponent<tk2dSpriteAnimator>().Play();

        // Showing the marker ends the swipe tutorial if that tutorial is waiting for a swipe.
        Tutorial tutorial = Identity.GetObject<Tutorial>("Tutorial", false);
        if (tutorial && tutorial.WaitForSwipe)
        {
            tutorial.Swipe_tut_off();
        }
    }
    #endregion

    /// <summary>
    /// Commits _targetWaypointIndex. A target carrying CustomWaypointIdle locks the FSM and plays
    /// that idle clip. Otherwise a locked FSM is unlocked, or idle is requested, with an error
    /// logged if the FSM refuses.
    /// </summary>
    private void SetNewPlayerPosition()
    {
        if (_targetWaypointIndex == -1)
        {
            return;
        }

        if (waypoints[_targetWaypointIndex].GetComponent<CustomWaypointIdle>() != null)
        {
            fsm.GoTo("locked");
            GameController.Player.PlayClip(waypoints[_targetWaypointIndex].GetComponent<CustomWaypointIdle>().ClipName);
        }
        else if (fsm.CurrentState == "locked")
        {
            fsm.GoTo("unlocked");
        }
        else if (!fsm.GoTo("idle"))
        {
            Log.Error("ERROR, couldn't change to idle after walk, currentState: " + fsm.CurrentState);
        }

        // Taken before the index changes: going from 2 to 5 gives +1, from 5 to 2 gives -1.
        var waypointDir = Math.Sign(_targetWaypointIndex - currentWaypointIndex);

        // The setter also stops tweens, requests idle and snaps the position.
        CurrentWaypointIndex = _targetWaypointIndex;

        // Cleared only after the setter, so MoveToWaypoint sees no pending target and can queue
        // again.
        _targetWaypointIndex = -1;

        // The Enter action receives the travel direction computed above.
        if (CurrentWaypoint.Enter != null)
            CurrentWaypoint.Enter.Execute(waypointDir);
    }




    // Used to update the chain in real time
    private void UpdateWaypointChain()
    {
        // The current component is kept so its index can be found again by reference after the
        // rebuild. If it is gone, the old index is kept. GetComponentsInChildren skips inactive
        // objects, so waypoints hidden by SetWaypointActive drop out at the next rebuild.
        var current = CurrentWaypoint;
        waypoints = waypointsParent.GetComponentsInChildren<Waypoint>();

        if (current != null)
        {
            for(int waypointIndex = 0; waypointIndex < waypoints.Length; waypointIndex++)
            {
                if (waypoints[waypointIndex] == current)
                {
                    currentWaypointIndex = waypointIndex;
                    break;
                }
            }
        }
    }

    private void MoveCompleteHandler()
    {
        // Reapplies the stored direction so the sprite scale matches it.
        Direction = _direction;
        noCancel = false;
        inCustomMove = false;

        HideMarker();
        SetNewPlayerPosition();

        if (CurrentWaypointChanged != null) CurrentWaypointChanged.Invoke();

        // Started by name so that MoveToWaypoint can stop it by name. A new move within 0.1 s
        // suppresses this Player_Stopped broadcast.
        StartCoroutine("StableStopBroadcast");
    }

    private IEnumerator StableStopBroadcast()
    {
        yield return new WaitForSeconds(0.1f);
        this.moving = false;
        Messenger.Broadcast(Constants.Player_Stopped);
    }

    public void Initialize(PlayerFSM FSM, Transform Sprite)
    {
        fsm = FSM;
        sprite = Sprite;
        // Applies the stored direction to the sprite that was just assigned.
        Direction = Direction;
    }

    public void MoveToNextWaypoint(int Length = 1)
    {
        // A blocker toward the right refuses the move with the NoNo state. Length can skip
        // waypoints, and MoveToWaypoint rejects targets past either end.
        if (CurrentWaypoint.Blocker != null && CurrentWaypoint.Blocker.ToRight)
        {
            fsm.GoTo("NoNo");
            return;
        }

        MoveToWaypoint(currentWaypointIndex + Length);
    }

    public void MoveToPrevWaypoint(int Length = 1)
    {
        if (CurrentWaypoint.Blocker != null && CurrentWaypoint.Blocker.ToLeft)
        {
            fsm.GoTo("NoNo");
            return;
        }

        MoveToWaypoint(currentWaypointIndex - Length);
    }

    public void SetWaypointActive(bool Value, params string[] Names)
    {
        // Each name must resolve through GetWaypoint.
        for (int i = 0; i < Names.Length; i++)
        {
            GetWaypoint(Names[i]).gameObject.SetActive(Value);
        }
    }

    public void MoveToWaypoint(int Index)
    {
        // Cancels a pending Player_Stopped from the previous arrival.
        StopCoroutine("StableStopBroadcast");

        // Out-of-range targets, including -1 from an unknown waypoint, give NoNo without firing
        // Leave.
        if (Index < 0 || Index >= waypoints.Length)
        {
            fsm.GoTo("NoNo");
            return;
        }

        // Leave fires before the request is accepted, queued or ignored. An equal index gives sign
        // +1 and runs ExecuteRight.
        if (CurrentWaypoint != null && CurrentWaypoint.Leave != null)
        {
            var dir = (int)Mathf.Sign(Index - currentWaypointIndex);

            var leave = CurrentWaypoint.Leave;

            if (dir == 1)
                leave.ExecuteRight();
            else
                leave.ExecuteLeft();
        }

        // While locked with nothing queued, the target is stored and the method returns without
        // setting moving. The next SetNewPlayerPosition, for example through FinishManualMove,
        // commits it.
        if (fsm.CurrentState == "locked" && Index >= 0 && Index < waypoints.Length && _targetWaypointIndex == -1)
        {
            _targetWaypointIndex = Index;
            return;
        }

        else if (fsm.CurrentState == "walking" || fsm.CurrentState == "locked")
        {
            var dir = (int)Mathf.Sign(_targetWaypointIndex - currentWaypointIndex);
            var newDir = (int)Mathf.Sign(Index - currentWaypointIndex);

            if (dir != newDir && !noCancel && !inCustomMove)
                MoveToWaypointCore(currentWaypointIndex);

        }
        else
            MoveToWaypointCore(Index);

        // Reached by every request except the early returns, including ignored ones.
        moving = true;
    }

    public void MoveToWaypoint(string Name)
    {
        MoveToWaypoint(GetWaypoint(Name));
    }

    public void MoveToWaypoint(Waypoint WayPoint)
    {
        MoveToWaypoint(GetWaypointIndex(WayPoint));
    }

    public Waypoint GetWaypoint(string Name)
    {
        // The named child must exist under waypointsParent, because GetComponent is called on the
        // lookup's result.
        return waypointsParent.FindChild(Name).GetComponent<Waypoint>();
    }

    /// <summary>
    /// Matches by reference. It returns -1 when the waypoint is not in the current chain, and
    /// MoveToWaypoint turns that into NoNo.
    /// </summary>
    public int GetWaypointIndex(Waypoint WayPoint)
    {
        for(int waypointIndex = 0; waypointIndex < waypoints.Length; waypointIndex++)
        {
            if (waypoints[waypointIndex] == WayPoint)
            {
                return waypointIndex;
            }
        }

        return -1;
    }

    public void FinishManualMove()
    {
        // Commits a target that was queued while locked or moved by hand.
        SetNewPlayerPosition();
    }

    public void ManualUpdate()
    {
        // Ignores keys while moving, while movement is disallowed or while an inventory item is
        // selected. GetKeyDown gives one step per press, and left wins when both are pressed.
        if (Moving || !InputManager.MovementAllow ||
            MonoBehaviourInstance<Inventory>.Instance.SelectedItem != null)
            return;

        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            MoveToPrevWaypoint();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            MoveToNextWaypoint();
        }
    }

    #endregion
}
