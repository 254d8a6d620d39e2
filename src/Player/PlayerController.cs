/*
 * Ties the player's parts together. Awake builds the PlayerFSM graph and sets up movement. Start
 * creates the PlayerAnimationController and hooks animation, collider and deferred-dialog work
 * onto state entry and exit. Update lets the hand controller act before movement. Public calls
 * such as Walk, Talk, NoNo and PlayClip only request FSM states, so each succeeds only along a
 * registered transition. Entering "back" turns the hands on and leaving it turns them off, while
 * the collider stays disabled from the turn to the back until the turn back to the side ends.
 */
using System;
using UnityEngine;

internal class PlayerController : MonoBehaviourBase
{
    #region Fields

    /// <summary>
    /// Stored so that a set chosen before Start is used when LoadAnimations builds the controller.
    /// </summary>
    private String currentAnimationSet = "Normal";

    #endregion

    #region Fields/Properties

    private Transform sprite;
    private PlayerState state = PlayerState.Idle;

    private PlayerMovement movement;
    private PlayerHandController handController;
    private Collider collider;

    private PlayerFSM fsm;
    private PlayerAnimationController animation;

    public PlayerState State
    {
        get { return state; }
        set
        {
            // A new value is dropped only when the player is Hanging and has a parent.
            if (transform.parent == null || state != PlayerState.Hanging)
                state = value;
        }
    }

    public PlayerMovement Movement { get { return movement; } }
    public PlayerHandController HandController { get { return handController; } }

    public Boolean HideNose
    {
        get { return animation.HideNose; }
        set { animation.HideNose = value; }
    }

    public Boolean HideGun
    {
        get { return animation.HideGun; }
        set { animation.HideGun = value; }
    }

    #endregion

    #region Fields - Utility

    private PlayerState popupBufferState;
    private Action playDialog;

    #endregion

    #region Callbacks

    private void Awake()
    {
        // Locked and the back states are reached only from idle and back. The unlocked and
        // unhooked edges carry callbacks that move on at once, to idle and to transitionFromBack,
        // so both act as pass-through states.
        fsm = new PlayerFSM("idle")
            .AddTransition("idle", "walking")
            .AddTransition("walking", "idle")

            .AddTransition("idle", "NoNo")
            .AddTransition("NoNo", "idle")

            .AddTransition("idle", "Talk")
            .AddTransition("Talk", "idle")

            .AddTransition("idle", "TalkLoop")
            .AddTransition("TalkLoop", "idle")

            .AddTransition("idle", "transitionToBack")
            .AddTransition("transitionToBack", "back", (from, to) => EnableHand())
            .AddTransition("back", "transitionFromBack", (from, to) => DisableHand())
            .AddTransition("transitionFromBack", "idle")

            .AddTransition("idle", "locked")
            .AddTransition("locked", "unlocked", (from, to) => fsm.GoTo("idle"))
            .AddTransition("unlocked", "idle")

            .AddTransition("back", "hooked")
            .AddTransition("hooked", "unhooked")
            .AddTransition("unhooked", "back", (from, to) => fsm.GoTo("transitionFromBack"));

        sprite = transform.FindChild("Sprite");
        movement = GetComponent<PlayerMovement>();
        movement.Initialize(fsm, sprite);

        handController = GetComponent<PlayerHandController>();
    }

    private void Start()
    {
        collider = GetComponent<Collider>();

        LoadAnimations();
        // These callbacks are attached in Start rather than Awake because the animation controller
        // exists only after LoadAnimations.
        fsm.AddEnteringCallback("walking", Force => animation.Walk());
        fsm.AddEnteringCallback("idle", Force => animation.Idle(Force));
        fsm.AddEnteringCallback("transitionToBack", Force =>
            {
                animation.TurnToBack();
                collider.enabled = false;
            });
        fsm.AddEnteringCallback("transitionFromBack", Force => animation.TurnToSide());
        fsm.AddEnteringCallback("NoNo", Force => animation.NoNo(true));
        fsm.AddEnteringCallback("Talk", Force => animation.Talk());
        fsm.AddEnteringCallback("TalkLoop", Force => animation.Talk(true));

        // Leaving transitionFromBack plays a dialog deferred by PlayDialog, once, and re-enables
        // the collider that was disabled on the way in.
        fsm.AddExitingCallback("transitionFromBack", Force =>
            {
                if (playDialog != null)
                {
                    playDialog();
                    playDialog = null;
                }
                collider.enabled = true;
            });

        movement.CurrentWaypointChanged += MovementChangeHandler;

        handController.Initialize(fsm);
    }

    private void Update()
    {
        if (PauseMenu.IsActive)
            return;

        animation.Update();
        // The hand controller returns true when it handled the frame, and movement is then
        // skipped.
        if (!handController.ManualUpdate())
            movement.ManualUpdate();
    }

    #endregion

    #region Functions: Animations & Dialogs

    public AnimationCallbackPromise PlayClip(String Clip, Boolean Loop = false)
    {
        // Only idle has an edge to locked, so from any other state the request fails and null is
        // returned. Being locked already also fails, since locked has no edge to itself.
        fsm.GoTo("locked");
        if (fsm.CurrentState == "locked")
            return animation.PlayClip(Clip, Loop);
        else
            return null;
    }

    public Boolean Locked
    {
        // Unlocking passes through unlocked, whose transition callback moves straight on to idle.
        set { fsm.GoTo(value ? "locked" : "unlocked"); }
    }

    public void SetPlayerParent(Transform Parent)
    {
        transform.parent = Parent;
    }

    public void RestorePlayerParent()
    {
        transform.parent = transform.Find("/");
    }

    public void PopupLock()
    {
        // OnHands is stored as Idle, so unlocking never restores a hand state.
        popupBufferState = state == PlayerState.OnHands ? PlayerState.Idle : state;
        InputManager.SetAllowAll(false);
    }

    public void PopupUnlock()
    {
        // Writes the field directly, so the Hanging guard in State is bypassed.
        state = popupBufferState;
        InputManager.SetAllowAll(true);
    }

    public void ChangePlayerAnimationSet(String Name)
    {
        currentAnimationSet = Name;
        if (animation != null)
            animation.ChangeAnimationSet(Name);
    }

    public void SetZ(float Z)
    {
        transform.position = transform.position.SetZ(Z);
    }

    public void NoNo()
    {
        fsm.GoTo("NoNo");
    }

    public void Talk(Boolean Loop = false)
    {
        fsm.GoTo(Loop ? "TalkLoop" : "Talk", true);
    }

    public void Walk()
    {
        fsm.GoTo("walking");
    }

    public void Idle(Boolean Force = false)
    {
        fsm.GoTo("idle", Force);
    }

    public void PlayDialog(Int32 Key, Transform Target, Boolean ChangeTargetDirection = true, Action OnFinished = null)
    {
        if (fsm.CurrentState == "idle")
            MonoBehaviourSingleton<DialogManager>.Instance.Play(Key, Target, ChangeTargetDirection, OnFinished);
        else
        {
            // Outside idle, the dialog is stored and played when transitionFromBack is exited. A
            // later call replaces an earlier stored one.
            playDialog = () => MonoBehaviourSingleton<DialogManager>.Instance.Play(Key, Target, ChangeTargetDirection, OnFinished);
        }
    }

    #endregion

    #region Functions: Handlers

    private void MovementChangeHandler()
    {
        var currentWaypoint = movement.CurrentWaypoint;

        // A CustomArmLength of zero means the waypoint sets none, so the hand default is used.
        if (currentWaypoint.CustomArmLength != 0)
            handController.ArmStretch = currentWaypoint.CustomArmLength;
        else
            handController.ArmStretch = Hand.Default_Magnitude;
    }

    private void EnableHand()
    {
        handController.Active = true;
        InputManager.SetAllow(InputManager.InputLayer.TapAndHold, false);
    }

    private void DisableHand()
    {
        handController.Active = false;
        State = PlayerState.Idle;
        InputManager.SetAllow(InputManager.InputLayer.TapAndHold, true);
    }

    #endregion

    #region Functions: Animation Utility

    private void LoadAnimations()
    {
        var slots = GetComponentsInChildren<PlayerAnimationSlot>();
        foreach (var slot in slots)
        {
            slot.CreateGameObject(sprite);
        }
        // Slots are moved under the sprite before the controller is built from them.
        animation = new PlayerAnimationController(fsm, GetComponent<AnimationDef>(), slots, currentAnimationSet);
    }

    #endregion

    #region Classes/Structs/Enums

    public enum PlayerState
    {
        Moving,
        Idle,
        OnHands,
        Hanging
    }

    #endregion
}
