/*
 * Handles the two-handed touch mode. A touch that lands on the player's own object asks the
 * PlayerFSM to turn to the back. While the PlayerController has set Active, the touch moves
 * whichever Hand lies on its side of the player on screen. ManualUpdate's return value tells the
 * caller whether to skip movement that frame, and both hands also get their own Update at a fixed
 * time step.
 */
using UnityEngine;
using System;

internal class PlayerHandController : MonoBehaviourBase
{
    #region Public Fields

    public Texture2D[] HandTextures;
    
    #endregion

    #region Fields

    /// <summary>
    /// Marks the hand that gets no touch; GetInputPositions puts it in the slot for the other side.
    /// </summary>
    private readonly Vector2 NULL_VECTOR = new Vector2(-1000f, -1000f);

    private Hand leftHand;
    private Hand rightHand;

    private Hand activeHand;

    private PlayerFSM fsm;
    private Boolean active;
    private Single lastUpdateTime;

    private Vector2 playerScreenPos;

    #endregion

    #region Properties

    public Single ArmStretch
    {
        set
        {
            leftHand.ArmMagnitude = value;
            rightHand.ArmMagnitude = value;
        }
    }

    public Hand LeftHand { get { return leftHand; } }
    public Hand RightHand { get { return rightHand; } }

    public Hand ActiveHand { get { return activeHand; } }

    #endregion

    #region Properties - Utility

    /// <summary>
    /// Assumes a single touch: exactly one of the two returned entries is the real position, index
    /// 0 for left and 1 for right.
    /// </summary>
    private Vector2[] GetInputPositions
    {
        get
        {
            if (!InputManager.IsThereTouch)
                return null;

            if (GetHandSideForPoint(InputManager.TouchPosition) == HandSide.Right)
                return new[] { NULL_VECTOR, InputManager.TouchPosition };
            else
                return new[] { InputManager.TouchPosition, NULL_VECTOR };
        }
    }

    private HandSide GetHandSideForPoint(Vector2 Point)
    {
        // A point exactly level with the player counts as left.
        return Point.x > playerScreenPos.x ? HandSide.Right : HandSide.Left;
    }

    #endregion

    #region Functions

    private void Start()
    {
        var l = transform.FindChild("LeftHand");
        var r = transform.FindChild("RightHand");
        leftHand = new Hand(l.FindChild("Hand"), HandTextures, l.FindChild("Shoulder"));
        rightHand = new Hand(r.FindChild("Hand"), HandTextures, r.FindChild("Shoulder"));
    }

    public Boolean Active
    {
        get
        {
            // True only after a touch has been given to a hand, not merely once Active was set to
            // true.
            return activeHand != null;
        }
        set
        {
            // The player's screen position is captured only on a change from false to true, so the
            // left/right split stays fixed while the mode lasts.
            if (!active && value)
            {
                playerScreenPos = (Vector2)CameraController.Camera.WorldToScreenPoint(transform.position);
            }

            active = value;
            if (active)
            {
                leftHand.SetState(Hand.State.Active);
                rightHand.SetState(Hand.State.Active);
            }
            else
            {
                leftHand.SetState(Hand.State.Deactive);
                rightHand.SetState(Hand.State.Deactive);
                activeHand = null;
            }
        }
    }
    #endregion

    public void Initialize(PlayerFSM playerFSM)
    {
        fsm = playerFSM;
    }

    public Boolean ManualUpdate()
    {
        // Throttled by Constants.Fixed_Time_Update and independent of the input checks below.
        if (Time.time - lastUpdateTime >= Constants.Fixed_Time_Update)
        {
            lastUpdateTime = Time.time;
            rightHand.Update();
            leftHand.Update();
        }

        // Returning false hands the frame back to movement.
        if (!InputManager.HandAllow)
            return false;

        if (InputManager.IsThereTouchDown && MonoBehaviourSingleton<InputRay>.Instance.Collided && MonoBehaviourSingleton<InputRay>.Instance.GameObject == gameObject)
        {
            fsm.GoTo("transitionToBack");
            return true;
        }

        if (active && InputManager.IsThereTouch)
        {
            var positions = GetInputPositions;
            if (positions[0] != NULL_VECTOR)
            {
                leftHand.Position = CameraController.Camera.ScreenToWorldPoint(positions[0]);
                leftHand.SetState(Hand.State.Active);
                activeHand = leftHand;
            }
            else
                leftHand.SetState(Hand.State.Rested);

            if (positions[1] != NULL_VECTOR)
            {
                rightHand.Position = CameraController.Camera.ScreenToWorldPoint(positions[1]);
                rightHand.SetState(Hand.State.Active);
                activeHand = rightHand;
            }
            else
                rightHand.SetState(Hand.State.Rested);

            return true;
        }

        // Reached with no touch or while inactive. From idle there is no transitionFromBack edge,
        // so the request fails and the state stays idle. The result then lets movement run only in
        // idle, locked or NoNo.
        fsm.GoTo("transitionFromBack");
        leftHand.SetState(Hand.State.Deactive);
        rightHand.SetState(Hand.State.Deactive);
        activeHand = null;
        return !(fsm.CurrentState == "idle" || fsm.CurrentState == "locked" || fsm.CurrentState == "NoNo");
    }

    #region Classes/Structs/Enums

    private enum HandSide
    {
        Left = 0,
        Right = 1,
    }

    #endregion
}
