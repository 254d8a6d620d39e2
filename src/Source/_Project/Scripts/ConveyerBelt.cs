/*
 * Moves the Hook transform 24 units along x while the Belt animation plays, and can carry the
 * player parented to the hook. Roll starts a forward run with a one-time callback. Update advances
 * the run, and when the distance is used up it stops, fires the callback and, for RollAndBack,
 * starts the return run.
 */
using System;
using UnityEngine;

internal class ConveyerBelt : MonoBehaviour
{
    private const float LENGTH = 24.0f;
    public float Speed;
    private float spent;
    private int direction;

    private bool active;
    private bool auto;

    tk2dSpriteAnimator belt;
    Transform hook;

    private Action completeCallback;

    private void Start()
    {
        belt = Identity.GetObject<tk2dSpriteAnimator>("Belt");
        hook = Identity.GetObject<Transform>("Hook");
        belt.Stop();
    }

    private void Update()
    {
        if (active)
        {
            // Clamped so the total travel is exactly LENGTH: with Speed 10 and a 0.5 s frame at
            // spent 22, the move is min(5, 2) = 2.
            float move = Mathf.Min(Speed * Time.deltaTime, LENGTH - spent);
            spent += move;

            move *= direction;

            hook.Translate(move, 0, 0);

            if (spent >= LENGTH)
            {
                Stop();
                RollCompleteHandler();
                if (auto)
                {
                    Reverse();
                    auto = false;
                }
            }
        }
    }

    void RollCompleteHandler()
    {
        if (completeCallback != null)
        {
            completeCallback();
            completeCallback = null;
        }
    }

    private void Stop()
    {
        active = false;
        belt.Stop();
    }

    public void Roll(Action callback = null)
    {
        direction = 1;
        spent = 0;
        auto = false;
        completeCallback = callback;
        active = true;
        belt.Play("Roll");
    }

    public void Reverse()
    {
        // Before any Roll, direction is 0, so the hook does not move during this run.
        direction *= -1;
        spent = 0;
        active = true;
        belt.Play("Reverse");
    }

    public void GrabPlayer()
    {
        GameController.Player.SetPlayerParent(hook);
    }

    public void LetPlayerGo()
    {
        GameController.Player.RestorePlayerParent();
    }

    public void RollAndBack(Action callback = null)
    {
        Roll(callback);
        // Set after Roll because Roll resets auto. The return run gets no callback, since
        // RollCompleteHandler has already cleared it.
        auto = true;
    }
}
