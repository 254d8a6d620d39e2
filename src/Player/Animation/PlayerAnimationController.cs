/*
 * Drives the player's Spine skeleton. It wraps a CycledAnimations instance built from the
 * definition and slot sets, starts on the looping Idle clip, and offers clip calls that the
 * PlayerController's state callbacks invoke. Several clips hand control back to the PlayerFSM when
 * they complete, sending it to "idle" or "back". Every call that may change the clip or set, and
 * every Update, re-applies slot alpha from the saved hide flags. Update also runs a timed eye
 * blink on sets whose skeleton has an "eye-1" slot.
 */
using System;
using UnityEngine;
using Spine;

internal class PlayerAnimationController
{
    #region Constants

    private const String HideNose_Key = "HideNose";
    private const String HideGun_Key = "HideGun";

    private const Single MIN_BLINK_TIME = 1.0f;
    private const Single MAX_BLINK_TIME = 4.0f;
    private const Single CLOSE_TIME = .2f;

    private const String Clip_Idle = "Idle";
    private const String Clip_ToBack = "ToBack";
    private const String Clip_FromBack = "FromBack";
    private const String Clip_Walk = "Walk";
    private const String Clip_NoNo = "NoNo";
    private const String Clip_Talk = "Talk";

    #endregion

    #region Fields

    private CycledAnimations animation;
    private PlayerFSM fsm;

    /// <summary>
    /// Blink state: delayTime is how long the current eye state lasts, counted from lastBlinkTime.
    /// Both start at zero, so the first Update closes the eyes at once and they reopen 0.2 seconds
    /// later.
    /// </summary>
    private Boolean eyeClosed;
    private Single delayTime;
    private Single lastBlinkTime;
    private Boolean blinkEnabled = true;

    #endregion

    #region Functions

    public PlayerAnimationController(PlayerFSM FSM, AnimationDef AnimationDef, PlayerAnimationSlot[] Slots, String DefaultSet)
    {
        fsm = FSM;
        animation = new CycledAnimations(AnimationDef, DefaultSet);

        foreach (var slot in Slots)
        {
            animation.AddSet(slot);
        }

        animation.SetCycle(Clip_Idle, true);
        UpdateSlotVisibility();
    }

    public Boolean HideNose
    {
        // Read from the save system on every access with a default of false, so the value persists
        // between sessions. The setter re-applies visibility at once.
        get { return GameSaveSystem.Instance.GetBool(HideNose_Key, false); }
        set
        {
            GameSaveSystem.Instance.SetBool(HideNose_Key, value);
            UpdateSlotVisibility();
        }
    }

    public Boolean HideGun
    {
        get { return GameSaveSystem.Instance.GetBool(HideGun_Key, false); }
        set
        {
            GameSaveSystem.Instance.SetBool(HideGun_Key, value);
            UpdateSlotVisibility();
        }
    }

    public void Update()
    {
        UpdateSlotVisibility();

        if (!blinkEnabled)
            return;

        if (Time.time - lastBlinkTime >= delayTime)
            ToggleEyes();
    }

    private void ToggleEyes()
    {
        // The flag flips before the slot check, so on a skeleton without "eye-1" only the flag
        // changes and the timer is not reset.
        eyeClosed = !eyeClosed;
        var skeleton = animation.CurrentSkeleton.skeleton;
        if (skeleton.FindSlot("eye-1") == null)
            return;
        if (eyeClosed)
        {
            // Closing swaps "eye-1" to the "eye-3" attachment and clears the two "enabie" slots.
            // Opening restores each slot's own attachment and picks the next open time, between 1
            // and 4 seconds.
            skeleton.SetAttachment("eye-1", "eye-3");
            skeleton.SetAttachment("enabie koochak", null);
            skeleton.SetAttachment("enabie bozorg", null);
            delayTime = CLOSE_TIME;
        }
        else
        {
            skeleton.SetAttachment("eye-1", "eye-1");
            skeleton.SetAttachment("enabie koochak", "enabie koochak");
            skeleton.SetAttachment("enabie bozorg", "enabie bozorg");
            delayTime = UnityEngine.Random.Range(MIN_BLINK_TIME, MAX_BLINK_TIME);
        }
        lastBlinkTime = Time.time;
    }

    public void ChangeAnimationSet(String Name)
    {
        animation.ChangeSet(Name);
        // Blinking follows whether the new set's skeleton has an "eye-1" slot, and the blink timer
        // restarts from now.
        blinkEnabled = animation.CurrentSkeleton.skeleton.FindSlot("eye-1") != null;
        lastBlinkTime = Time.time;
        UpdateSlotVisibility();
    }

    public AnimationCallbackPromise PlayClip(String Clip, Boolean Loop = false)
    {
        var res = animation.SetCycle(Clip, Loop);
        UpdateSlotVisibility();
        return res;
    }

    public String CurrentClip { get { return animation.CurrentClip; } }

    public void TurnToBack()
    {
        // When ToBack finishes, the FSM moves to "back". Blinking stops while the back is shown.
        animation.SetCycle(Clip_ToBack, false).Complete(() => fsm.GoTo("back"));
        blinkEnabled = false;
        UpdateSlotVisibility();
    }

    public void TurnToSide()
    {
        // When FromBack finishes, the FSM returns to "idle", and blinking resumes.
        animation.SetCycle(Clip_FromBack, false).Complete(() => fsm.GoTo("idle"));
        blinkEnabled = true;
        UpdateSlotVisibility();
    }

    public void Walk()
    {
        animation.SetCycle(Clip_Walk, true);
        UpdateSlotVisibility();
    }

    public void Idle(Boolean Force = false)
    {
        // Force cuts to Idle at once; otherwise Idle is queued after the current clip.
        if (Force)
            PlayClip(Clip_Idle);
        else
            animation.QueueCycle(Clip_Idle, true);
        UpdateSlotVisibility();
    }

    public void NoNo(Boolean Force = false)
    {
        // In both cases the FSM returns to "idle" when NoNo completes.
        if (Force)
            PlayClip(Clip_NoNo).Complete(() => fsm.GoTo("idle"));
        else
            animation.QueueCycle(Clip_NoNo, false).Complete(() => fsm.GoTo("idle"));
        UpdateSlotVisibility();
    }

    public void Talk(Boolean Loop = false)
    {
        // Only the one-shot form registers a return to "idle" on completion.
        if (Loop)
            animation.QueueCycle(Clip_Talk, true);
        else
            animation.QueueCycle(Clip_Talk, false).Complete(() => fsm.GoTo("idle"));
        UpdateSlotVisibility();
    }

    public void Stop()
    {
        animation.Clear();
        Idle();
    }

    private void UpdateSlotVisibility()
    {
        // Alpha 0 hides a slot and 1 shows it. Slots missing from the current set's skeleton are
        // skipped, and HideGun is read once and applied to both "gun" and "capsul".
        var currentSkeleton = animation.CurrentSkeleton.skeleton;
        var slot = currentSkeleton.FindSlot("damagh-2");
        if (slot != null)
            slot.a = HideNose ? 0 : 1;

        var hideGun = HideGun;
        slot = currentSkeleton.FindSlot("gun");
        if (slot != null)
            slot.a = hideGun ? 0 : 1;

        slot = currentSkeleton.FindSlot("capsul");
        if (slot != null)
            slot.a = hideGun ? 0 : 1;
    }

    #endregion
}
