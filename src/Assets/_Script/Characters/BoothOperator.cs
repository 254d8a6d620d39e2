/*
 * Drives a booth character's conversation sequence and its idle and talk animations. Each
 * interaction calls Talk, which plays a numbered player dialog for the current State and moves the
 * State on. When a dialog ends, TalkCompleteHandler restarts the idle loop before the matching
 * completion event is raised. WaitForWrongCoords and WaitForCorrectCoords jump the State and set
 * which item the use target accepts. The idle loop chains itself through each clip's completion
 * and halts while isTalk is set.
 */
using System;
using UnityEngine;

internal class BoothOperator : MonoBehaviourBase
{
    /// <summary>
    /// Raised once both briefing dialogs have finished, just before the use target is enabled.
    /// </summary>
    public event Action BriefingDialogComplete;
    /// <summary>
    /// Raised after dialog 3 ends, once the idle loop has been restarted.
    /// </summary>
    public event Action WrongCoordsDialogComplete;
    /// <summary>
    /// Raised after dialog 4 ends, before the idle loop restarts.
    /// </summary>
    public event Action CorrectCoordsDialogComplete;
    /// <summary>
    /// Item keys written into the use target's ItemToUse by the Wait methods: ValidCard_Key goes
    /// with the correct-coords step and InvalidCard_Key with the wrong-coords step.
    /// </summary>
    public const string ValidCard_Key = "GreenReport";
    public const string InvalidCard_Key = "BlueReport";
    
    /// <summary>
    /// Talk clip pairs chosen by side: TALK_CLIP2 when this character is at or to the right of the
    /// player on x, TALK_CLIP1 otherwise. Random.Range(0, 2) with int bounds yields only 0 or 1, so
    /// both arrays need at least two entries.
    /// </summary>
    private string[] TALK_CLIP1 = { "Dialog1", "Dialog2"};
    private string[] TALK_CLIP2 = { "Dialog3", "Dialog4"};
    private string talkClip = String.Empty;
    private string _mainIdle = "Idle1";
    private string[] _idleClips = { "Idle2", "Idle3", "Idle4", "Idle5" };
    /// <summary>
    /// Number of main idle plays left before one random extra idle. It starts at 3 and is reset to
    /// 3, 4 or 5 after each extra idle.
    /// </summary>
    private int _firstIdlePlayCount = 3;

    private enum State
    {
        BriefingTalk,
        AdditionalHelp,	
        WrongCoordsTalk, 
        CorrectCoordsTalk, 
        Finished
    }
    /// <summary>
    /// Starts at the briefing; Talk moves it forward, and the Wait methods can set it directly.
    /// </summary>
    private State _currentState = State.BriefingTalk;
    
    private bool isTalk;
    private AnimationController _animations;
    private InteractiveObject _interactiveObject;
    private InventoryUseTarget _useTarget;

    internal InventoryUseTarget UseTarget
    {
        get { return _useTarget; }
    }

    /// <summary>
    /// Setting true clears the current animation and loops a talk clip picked by side; a repeated
    /// true is ignored while isTalk is set. Setting false clears the animation and lets
    /// PlayAutoIdleClips run again, but does not restart idle itself.
    /// </summary>
    public bool PlayTalkAnimationLoop
    {
        set
        {
            if (value)
            {
                if (!isTalk)
                {
                    isTalk = true;
                    
                    _animations.Clear();
                    
					if (transform.position.x >= GameController.Player.transform.position.x ){
						talkClip = TALK_CLIP2[UnityEngine.Random.Range(0, 2)];
					}
						else{
						talkClip = TALK_CLIP1[UnityEngine.Random.Range(0, 2)];
					}
                    _animations.PlayClip(talkClip, true);
                }
                
            }
            else
            {
                if (isTalk)
                {
                    _animations.Clear();
                    isTalk = false;
                }
            }
        }
    }

    void Start()
    {
        _interactiveObject = GetComponent<InteractiveObject>();
        _useTarget = GetComponent<InventoryUseTarget>();
        
        // Every interaction start advances the conversation through Talk.
        _interactiveObject.InteractionStarted += Talk;
        
        _animations = GetComponent<AnimationController>();

        // Starts the self-chaining idle loop; it needs _animations, so it must come after the
        // GetComponent call above.
        PlayAutoIdleClips();
        
        // Restarts the idle chain whenever a dialog tree ends.
        Messenger.AddListener("EndOfDialogTree", PlayAutoIdleClips);
        Messenger.AddListener("EnterDialogTree", () => { });
    }
    
    private void Talk()
    {
        switch (_currentState)
        {
            // The State advances before the dialog starts, so another interaction goes to the
            // AdditionalHelp branch instead of replaying the briefing.
            case State.BriefingTalk:
                _currentState = State.AdditionalHelp;
                // Dialogs 0 and 1 run back to back, with idle restarted between them; the use
                // target is enabled only after both finish.
                GameController.Player.PlayDialog(0, transform, false, () => {
                    PlayAutoIdleClips();
                    GameController.Player.PlayDialog(1, transform, false, () => {
                        TalkCompleteHandler(()=> {
                            if (BriefingDialogComplete != null)
                            {
                                BriefingDialogComplete();
                            }
                            _useTarget.enabled = true;
                        });
                    });
                });
                break;
            case State.AdditionalHelp:
                // Reacts only when the player is at waypoint index 8; anywhere else the
                // interaction does nothing and the State stays AdditionalHelp.
                if (GameController.Player.Movement.CurrentWaypointIndex == 8)
                {
                    _currentState = State.WrongCoordsTalk;
                    GameController.Player.Movement.Direction = 1;
                    Identity.GetObject("Operator").GetComponent<Interactive>().enabled = false;
                    GameController.Player.PlayDialog(2, transform, false, null);
                }
                break;
            case State.WrongCoordsTalk:
                _currentState = State.CorrectCoordsTalk;
                GameController.Player.PlayDialog(3, transform, false, () => {
                        // The talk loop is switched off first, because PlayAutoIdleClips returns
                        // early while isTalk is true.
                        PlayTalkAnimationLoop = false;
                        TalkCompleteHandler(()=> {
                            if (WrongCoordsDialogComplete != null)
                            {
                                WrongCoordsDialogComplete();
                            }
                        });
                    });
                break;
            case State.CorrectCoordsTalk:
                _currentState = State.Finished;
                GameController.Player.PlayDialog(4, transform, false, () => {
                        PlayTalkAnimationLoop = false;
                        if (CorrectCoordsDialogComplete != null)
                        {
                            CorrectCoordsDialogComplete();
                        }
                        TalkCompleteHandler(null);
                    });
                break;
            default:
                break;
        }
    }

    private void ItemUsedHandler()
    {
        Talk();
    }

    /// <summary>
    /// Plays the current talk clip twice in a row, then returns to idle and runs complete.
    /// </summary>
    private void PlayTalkAnimation(Action complete = null)
    {
        _animations.PlayClip(talkClip, false).Complete(() =>
            {
                _animations.PlayClip(talkClip, false).Complete(() =>
                    {
                        TalkCompleteHandler(complete);
                    });
            });
    }
    
    /// <summary>
    /// Idle restarts before the callback runs, so events fire with the character already idling.
    /// </summary>
    private void TalkCompleteHandler(Action callback)
    {
        PlayAutoIdleClips();
        
        if (callback != null)
        {
            callback();
        }
    }
    
    /// <summary>
    /// Plays either the main idle or, once the counter reaches zero, one random extra idle; each
    /// clip's completion calls this again, which forms the loop. For example, a count of 3 gives
    /// Idle1 three times (3→2→1→0), then one of Idle2 to Idle5 and a new count of 3 to 5.
    /// </summary>
    public void PlayAutoIdleClips()
    {
        // While talking, the chain stops here; a later call after the talk ends starts it again.
        if (isTalk)
        {
            return;
        }
        
        if (_firstIdlePlayCount == 0)
        {
            _animations.PlayClip(_idleClips[UnityEngine.Random.Range(0, _idleClips.Length)], false).Complete(() => PlayAutoIdleClips());
            _firstIdlePlayCount = UnityEngine.Random.Range(3, 6);
        }
        else
        {
            _animations.PlayClip(_mainIdle, false).Complete(() => PlayAutoIdleClips());
            _firstIdlePlayCount--;
        }
    }
    
    /// <summary>
    /// Puts the conversation at the wrong-coords step and makes the use target accept
    /// InvalidCard_Key.
    /// </summary>
    public void WaitForWrongCoords()
    {
        _currentState = State.WrongCoordsTalk;
        _useTarget.ItemToUse = InvalidCard_Key;
    }

    public void WaitForCorrectCoords()
    {
        _currentState = State.CorrectCoordsTalk;
        _useTarget.ItemToUse = ValidCard_Key;
    }
}
