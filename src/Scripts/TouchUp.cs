/*
 * Forwards mouse events from this collider to its parent when isParentReciever and that event's
 * flag are both set, passing its own transform as the argument.
 */
using UnityEngine;

public class TouchUp : MonoBehaviour
{
    public bool isParentReciever;
    public bool doMouseUp;
    public bool doMouseUpAsButton;
    public bool doMouseDown;
    public float rayStartPos = -11;

    void OnMouseDown()
    {
        if (isParentReciever && doMouseDown)
        {
            // Mouse-down travels up through every ancestor, while the two up events reach only the
            // parent.
            transform.parent.SendMessageUpwards("OnMouseDown", transform, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnMouseUp()
    {
        if (isParentReciever && doMouseUp)
        {
            transform.parent.SendMessage("OnMouseUp", transform, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnMouseUpAsButton()
    {
        if (isParentReciever && doMouseUpAsButton)
        {
            transform.parent.SendMessage("OnMouseUpAsButton", transform, SendMessageOptions.DontRequireReceiver);
        }
    }
}
