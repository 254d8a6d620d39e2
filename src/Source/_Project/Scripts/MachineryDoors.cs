/*
 * Animates four sliding doors with a frame-driven state machine. Open and Close act only from the
 * fully Closed or fully Open state: each sets the moving state and toggles this object's
 * BoxCollider. Update then shifts each door's clip rect and transform every frame. Top and bottom
 * slide vertically, left and right horizontally, and only the top door's clip y decides when a
 * move has finished. Requests made mid-move are ignored.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

internal class MachineryDoors : MonoBehaviour
{
    private enum State
    {
        Closed,
        Opening,
        Open,
        Closing
    };

    private Transform _topDoor;
    private tk2dClippedSprite _topDoorSprite;
    
    private Transform _bottomDoor;
    private tk2dClippedSprite _bottomDoorSprite;
    
    private Transform _leftDoor;
    private tk2dClippedSprite _leftDoorSprite;
    
    private Transform _rightDoor;
    private tk2dClippedSprite _rightDoorSprite;
   
    private State _currentState;
    
    /// <summary>
    /// Step sizes applied once per frame with no deltaTime. The transform steps are local-space
    /// distances, so each clip step and its transform step must be tuned together to keep the art
    /// aligned with its clip.
    /// </summary>
    float tk2dVSpeed = 0.1f;
    float tk2dHSpeed = 0.1f;
    float transformVSpeed = 0.35f;
    float transformHSpeed = 0.15f;
 
    private void Start()
    {
        _topDoor = Identity.GetObject<Transform>("MachinaryDTop");
        _topDoorSprite = _topDoor.GetComponent<tk2dClippedSprite>();

        _bottomDoor = Identity.GetObject<Transform>("MachinaryDBottom");
        _bottomDoorSprite = _bottomDoor.GetComponent<tk2dClippedSprite>();
        
        _leftDoor = Identity.GetObject<Transform>("MachinaryDLeft");
        _leftDoorSprite = _leftDoor.GetComponent<tk2dClippedSprite>();
        
        _rightDoor = Identity.GetObject<Transform>("MachinaryDRight");
        _rightDoorSprite = _rightDoor.GetComponent<tk2dClippedSprite>();

        _currentState = State.Closed;
    }

    private void Update()
    {

        if(_currentState == State.Opening)
        {
   
            AnimationUtils.TranslateClipRect(_topDoorSprite, 0, -tk2dVSpeed);
            _topDoor.Translate(0f, transformVSpeed, 0f);
            
            AnimationUtils.TranslateClipRect(_bottomDoorSprite, 0, tk2dVSpeed);
            _bottomDoor.Translate(0f, -transformVSpeed, 0f);
             
            AnimationUtils.TranslateClipRect(_leftDoorSprite, tk2dHSpeed, 0);
            _leftDoor.Translate(-transformHSpeed, 0, 0);
                        
            AnimationUtils.TranslateClipRect(_rightDoorSprite, -tk2dHSpeed, 0);
            _rightDoor.Translate(transformHSpeed, 0, 0);
            
            // Opening stops once the top clip y reaches -0.90. Starting from 0, nine 0.1 steps
            // land near -0.9, and float rounding can leave it just above, so a tenth step is
            // taken.
            if (_topDoorSprite.ClipRect.y <= -0.90)
            {
                OpenedHandler();
            }
        }
        else
            if (_currentState == State.Closing)
            {
                AnimationUtils.TranslateClipRect(_topDoorSprite, 0, tk2dVSpeed);
                _topDoor.Translate(0f, -transformVSpeed, 0f);
            
                AnimationUtils.TranslateClipRect(_bottomDoorSprite, 0, -tk2dVSpeed);
                _bottomDoor.Translate(0f, transformVSpeed, 0f);
             
                AnimationUtils.TranslateClipRect(_leftDoorSprite, -tk2dHSpeed, 0);
                _leftDoor.Translate(transformHSpeed, 0, 0);
                        
                AnimationUtils.TranslateClipRect(_rightDoorSprite, tk2dHSpeed, 0);
                _rightDoor.Translate(-transformHSpeed, 0, 0);

                // Closing uses a threshold of -0.1, so from -0.9 it takes about eight 0.1 steps;
                // the other three doors are not checked and move for the same number of frames.
                if (_topDoorSprite.ClipRect.y >= -0.1)
                {
                    ClosedHandler();
                }
             }
    }

    private void OpenedHandler()
    {
        _currentState = State.Open;
    }

    private void ClosedHandler()
    {
        _currentState = State.Closed;
    }

    public void Open()
    {
        if(_currentState == State.Closed)
        {
            _currentState = State.Opening;
            // The collider is on only while the doors are opening or open; Close turns it off as
            // soon as closing starts.
            transform.GetComponent<BoxCollider>().enabled = true;
        }
    }

    public void Close()
    {
        if(_currentState == State.Open)
        {
            _currentState = State.Closing;
            transform.GetComponent<BoxCollider>().enabled = false;
        }
    }
}
