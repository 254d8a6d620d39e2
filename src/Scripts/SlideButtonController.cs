/*
 * Turns a draggable knob into a virtual joystick. While pressed, the knob follows the pointer
 * inside a box of ±horizontalMoveAmount by ±VerticalMoveAmount around its parent's origin. Its
 * offset is published as static axes from -1 to 1.
 */
using UnityEngine;

public class SlideButtonController : MonoBehaviour
{
    /// <summary>
    /// These are shared by all instances, so with several knobs the last one updated wins.
    /// </summary>
    public static float horizontalAxis;
    public static float verticalAxis;
    private bool isTouchDown;
    private Vector2 touchInWorld;
    private Vector3 defaultPosition;
    public float horizontalMoveAmount = 3.5f;
    public float VerticalMoveAmount = 3.5f;


    private void Start()
    {
        defaultPosition = transform.localPosition;
    }

    private void ResetState()
    {
        defaultPosition = transform.localPosition;
    }

    private bool inVertical;
    private void Update()
    {
        if (isTouchDown)
        {
            if (Input.touchCount > 0)
            {
                touchInWorld = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
            }
            else
            {
                touchInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            transform.position = new Vector3(touchInWorld.x, touchInWorld.y, transform.position.z);
            // The knob is moved in world space and then clamped in local space. For example, with
            // 3.5 a local x of 1.75 gives horizontalAxis 0.5, and any x past 3.5 gives 1.
            transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, -horizontalMoveAmount, horizontalMoveAmount), Mathf.Clamp(transform.localPosition.y, -VerticalMoveAmount, VerticalMoveAmount), transform.localPosition.z);
            horizontalAxis = transform.localPosition.x / horizontalMoveAmount;
            verticalAxis = transform.localPosition.y / VerticalMoveAmount;
        }
    }

    private void OnMouseDown()
    {
        isTouchDown = true;
    }

    private void OnMouseUp()
    {
        isTouchDown = false;
        // The knob eases back to the recorded rest position over 0.5 s, while the axes drop to
        // zero at once.
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", defaultPosition, "time", 0.5f));
        verticalAxis = horizontalAxis = 0;
    }

    /// <summary>
    /// Touch messages, such as those sent by TouchController, reuse the mouse handlers.
    /// </summary>
    private void OnTouchDown()
    {
        OnMouseDown();
    }
    private void OnTouchUp()
    {
        OnMouseUp();
    }
}
