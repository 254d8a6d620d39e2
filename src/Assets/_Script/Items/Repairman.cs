/*
 * Animates a repair character. It loops random idle clips until FixTheLeak starts a move sequence:
 * transition-in, a two-second tweened walk to x = 357.5 keeping y and z, transition-out, then
 * GoUp, after which it loops random fix clips. _currentState gates both loops: an idle or fix clip
 * reschedules itself only while the state still matches, so switching to Moving ends the idle
 * chain after its current clip.
 */
using System;
using UnityEngine;

internal class Repairman : MonoBehaviour
{
    private enum State{
        Idle,
        Fixing,
        Moving
    }
    
    private const float Machine_X = 357.5f;
    private readonly string[] _idles = new[] {"Idle1", "Idle2", "Idle3", "Idle4"};
    private readonly string[] _fixIdles = new[] { "Fix1", "Fix2"};

    private CycledAnimations _animations;
    private State _currentState;

    private Tweener _tweener;
    private Vector3 _moveStartPoint;
    private Vector3 _moveTargetPoint;

    void Start()
    {
        _tweener = Tweener.Create(gameObject);
        
        _animations = CycledAnimations.CreateController(gameObject);
        Idle();
    }

    private void Idle()
    {
        _animations.SetCycle(Sample(_idles)).Complete(() =>
            {
                if (_currentState == State.Idle)
                {
                    Idle();
                }
            });
    }
    
    private void Move(float toX)
    {
        _moveStartPoint = transform.position;
        _moveTargetPoint = new Vector3(Machine_X, _moveStartPoint.y, _moveStartPoint.z);
        
        _currentState = State.Moving;
        
        _animations.SetCycle("MoveTransitionIn").Complete(() => MoveBody(toX));
    }

    private void MoveBody(float x)
    {
        _animations.SetCycle("Move", true);
        // The tween value runs from 0 to 1 and lerps between the saved start and target; a value
        // of 0.5, for example, puts the character halfway.
        _tweener.Tween(0, 1, 2f).UpdateWithValue(value => 
        {
            transform.position = Vector3.Lerp(_moveStartPoint, _moveTargetPoint, value);
        }).Complete(() => MoveAnimationCompleteHandler());
    }

    private void MoveAnimationCompleteHandler()
    {
        _animations.SetCycle("MoveTransitionOut").Complete(() => MoveCompleteHandler());
    }
    
    private void MoveCompleteHandler()
    {
        _animations.SetCycle("GoUp").Complete(() =>
            {
                _currentState = State.Fixing;
                FixIdle();
            });
    }

    private void FixIdle()
    {
        _animations.SetCycle(Sample(_fixIdles)).Complete(() =>
            {
                if (_currentState == State.Fixing)
                {
                    FixIdle();
                }
            });
    }
    
    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so any index from 0 to Length-1 can
    /// be picked; an empty array would throw.
    /// </summary>
    private T Sample<T>(T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }
    
    public void FixTheLeak()
    {
        Move(Machine_X);
    }
}
