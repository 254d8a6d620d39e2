using UnityEngine;

// On "Controller/RedButton" of the scanners tank popup: moves the hook (and its RopeEndSprite) by the slide button's
// axes where the hook lets it, sends "Grab" to the hook when pressed, and ends the popup when a scanner falls below the
// controller, out of the tank.
public class ScanerTankControllerPopup : MonoBehaviour
{
    public float speed = 5;
    private bool dontMoveDown;
    private bool dontMoveLeft;
    private bool dontMoveRight;
    private Transform hook;
    private Transform ropeEnd;
    private Transform scaners;

    private void Start()
    {
        hook = transform.parent.parent.GetComponentInChildren<ScanerTankGrabPopup>().transform;
        ropeEnd = transform.parent.parent.FindChild("RopeEndSprite");
        scaners = transform.parent.parent.FindChild("Scaners");
    }

    private void Update()
    {
        // With axis 1, speed 5 and a 0.02 s frame, the move is 0.1 units.
        Vector3 move = new Vector3(SlideButtonController.horizontalAxis, SlideButtonController.verticalAxis, 0) * speed * Time.deltaTime;
        // Only the directions the hook flagged are blocked; upward is never blocked.
        if (dontMoveDown && move.y < 0)
        {
            move.y = 0;
        }
        if ((dontMoveLeft && move.x < 0) || (dontMoveRight && move.x > 0))
        {
            move.x = 0;
        }
        // The rope end moves with the hook to stay attached.
        hook.position += move;
        ropeEnd.position += move;

        for (int i = 0; i < scaners.childCount; i++)
        {
            // A scanner below the Controller object has left the tank.
            if (scaners.GetChild(i).position.y < transform.parent.position.y)
            {
                transform.parent.parent.SendMessage("PopUpDone");
                // At most one PopUpDone per frame.
                return;
            }
        }
    }

    private void OnMouseUpAsButton()
    {
        hook.SendMessage("Grab");
    }

    private void CanMoveDown()
    {
        // Lifts all three blocks at once.
        dontMoveDown = dontMoveLeft = dontMoveRight = false;
    }

    private void DontMoveDown()
    {
        dontMoveDown = true;
    }

    private void DontMoveLeft()
    {
        dontMoveLeft = true;
    }

    private void DontMoveRight()
    {
        dontMoveRight = true;
    }
}
