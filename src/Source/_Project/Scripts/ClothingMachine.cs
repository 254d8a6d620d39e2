/*
 * Runs a one-shot hatch-and-rod animation: RaiseTheRod stores two callbacks and starts the hatches
 * opening, and Update then drives a small state machine each frame. Once the hatches are open, a
 * single RaiseAnimation coroutine lifts the rods, fires the pants callback, rotates the clamp and
 * hides the Pants object. It then chains into RetractAnimation, which lowers the rods and switches
 * to Closing. Update closes the hatches and invokes the all-complete callback when they finish.
 * Start must run before RaiseTheRod, since it caches the hatch, rod and clamp references the
 * sequence uses.
 */
using System;
using System.Collections;
using UnityEngine;

internal class ClothingMachine : MonoBehaviour
{
    private enum State
    {
        Closed,
        Opening,
        Open,
        Raising,
        Retracting,
        Closing
    };

    Action _pantsCompleteCallback;
    Action _allCompleteCallback;

    private Transform clamp;
    private Transform topRod;
    private Transform middleRod;

    private State _currentState;

    private Transform _leftHatch;
    private Transform _rightHatch;
    private tk2dClippedSprite _rightHatchSprite;
    private tk2dClippedSprite _leftHatchSprite;

    /// <summary>
    /// Narrower of the two hatch widths; both hatch transforms are moved by the same multiple of it
    /// each frame, so they stay mirrored.
    /// </summary>
    private float _hatchWidth;

    private Tweener tweener;
    
    private void Start()
    {
        tweener = Tweener.Create(gameObject);

        _currentState = State.Closed;
        _rightHatch = Identity.GetObject<Transform>("RightHatch");
        _leftHatch = Identity.GetObject<Transform>("LeftHatch");

        _rightHatchSprite = _rightHatch.GetComponent<tk2dClippedSprite>();
        _leftHatchSprite = _leftHatch.GetComponent<tk2dClippedSprite>();

        middleRod = Identity.GetObject<Transform>("RodMiddle");
        topRod = Identity.GetObject<Transform>("RodTop");
        clamp = Identity.GetObject<Transform>("RodTopClamp");

        _hatchWidth = Mathf.Min(_rightHatchSprite.GetBounds().size.x, _leftHatchSprite.GetBounds().size.x);
    }

    private void OpenHatch()
    {
        _currentState = State.Opening;
    }

    private void Update()
    {
        // Fixed step per frame, not scaled by Time.deltaTime, so the length of the hatch animation
        // is counted in frames.
        float speed = 0.02f;

        switch (_currentState)
        {
            case State.Opening:
                AnimationUtils.TranslateClipRect(_rightHatchSprite, -speed, 0);
                _rightHatch.Translate(speed * _hatchWidth, 0, 0);

                AnimationUtils.TranslateClipRect(_leftHatchSprite, speed, 0);
                _leftHatch.Translate(-speed * _hatchWidth, 0, 0);

                // Only the right hatch's clip x is tested; the left one gets the same step with
                // the opposite sign, so it mirrors the right.
                if (_rightHatchSprite.ClipRect.x < -0.65f)
                {
                    _currentState = State.Open;
                }
                break;

            // Open lasts one frame: the state switches to Raising before the coroutine starts, and
            // Update has no Raising case, so RaiseAnimation is started only once.
            case State.Open:
                _currentState = State.Raising;
                StartCoroutine(RaiseAnimation(_pantsCompleteCallback));
                break;
            case State.Closing:
                AnimationUtils.TranslateClipRect(_rightHatchSprite, speed, 0);
                _rightHatch.Translate(-speed * _hatchWidth, 0, 0);

                AnimationUtils.TranslateClipRect(_leftHatchSprite, -speed, 0);
                _leftHatch.Translate(speed * _hatchWidth, 0, 0);

                // Closing ends as soon as the right clip x turns positive; the state then leaves
                // Closing, so the callback runs once.
                if (_rightHatchSprite.ClipRect.x > 0.00)
                {
                    _currentState = State.Closed;
                    if (_allCompleteCallback != null)
                    {
                        _allCompleteCallback();
                    }
                }
                break;

        }
    }

    private IEnumerator RaiseAnimation(Action pantsCompleteCallback)
    {
        MoveRelative(Identity.GetObject<Transform>("Rod"), 0.4f, 16);
        yield return new WaitForSeconds(0.4f);
        
        MoveRelative(middleRod, 0.2f, 6);
        MoveRelative(topRod, 0.1f, 6);
        
        if (pantsCompleteCallback != null)
        {
            pantsCompleteCallback();
        }

        yield return new WaitForSeconds(0.15f);
        // The top rod is pushed -10.1 along z here and RetractAnimation moves it back by +10.1, so
        // the two offsets must stay equal.
        topRod.Translate(0, 0, -10.1f);
        MoveRelative(topRod, 0.2f, 8.5f);
        yield return new WaitForSeconds(0.1f);
        tweener.RotateRelative(clamp, 0.2f, new Vector3(0, 0, 7));
        yield return new WaitForSeconds(0.4f);
        Identity.GetObject("Pants").SetActive(false);
        yield return new WaitForSeconds(0.5f);
        // The retract step is chained from here rather than from Update; the hatches stay open
        // until RetractAnimation sets Closing.
        StartCoroutine(RetractAnimation());
    }

    private IEnumerator RetractAnimation()
    {
        topRod.Translate(0, 0, 10.1f);
        MoveRelative(middleRod, 0.2f, -6);
        yield return new WaitForSeconds(0.1f);
        MoveRelative(Identity.GetObject<Transform>("Rod"), 0.3f, -30);
        
        yield return new WaitForSeconds(0.25f);
        _currentState = State.Closing;
    }

    private void MoveRelative(Transform Target, float Time, float Y)
    {
        tweener.MoveRelative(Target, Time, new Vector3(0f, Y, 0f));
    }

    /// <summary>
    /// Calling this again overwrites both stored callbacks and forces Opening, whatever state the
    /// machine is in.
    /// </summary>
    public void RaiseTheRod(Action pantsCompleteCallback = null, Action allCompleteCallback = null)
    {
        _allCompleteCallback = allCompleteCallback;
        _pantsCompleteCallback = pantsCompleteCallback;
        OpenHatch();
    }

}
