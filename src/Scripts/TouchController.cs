/*
 * Turns raw touches into OnTouchDown, OnTouchUp and OnTouchUpAsButton messages for its own
 * GameObject, tracking one finger at a time. A touch counts as on this object when a ray from its
 * world point along +z hits, within 30 units, any object with the same name. The finger is
 * released when it slides onto another object or lifts. A lift over this object also counts as a
 * button press.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
    private RaycastHit hit;
    private Vector3 touchInWorld;
    private Vector3 lastFingerIdTouch;
    /// <summary>
    /// The fingerId of the tracked touch, or -1 when no touch is tracked.
    /// </summary>
    private int fingerId = -1;

    private void Start()
    {
    }

    private void OnDrawGizmos()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Gizmos.DrawLine(CameraController.Camera.ScreenToWorldPoint(Input.touches[i].position), CameraController.Camera.ScreenToWorldPoint(Input.touches[i].position) + Vector3.forward * 10);
        }
    }

    void FixedUpdate()
    {
        if (Input.touchCount > 0)
        {
            if (GetTouchByFingerId(fingerId) >= 0)
            {
                lastFingerIdTouch = CameraController.Camera.ScreenToWorldPoint(Input.touches[GetTouchByFingerId(fingerId)].position);
                // Sliding onto a differently named object ends the touch without a button message.
                // A ray that hits nothing keeps the touch.
                if (Physics.Raycast(lastFingerIdTouch, Vector3.forward, out hit, 30) && hit.transform.name != name)
                {
                    transform.SendMessage("OnTouchUp", fingerId, SendMessageOptions.DontRequireReceiver);
                    fingerId = -1;
                }
            }
            for (int i = 0; i < Input.touchCount && fingerId < 0; i++)
            {
                touchInWorld = CameraController.Camera.ScreenToWorldPoint(Input.touches[i].position);
                if (Physics.Raycast(touchInWorld, Vector3.forward, out hit, 30) && hit.transform.name == name)
                {
                    fingerId = Input.touches[i].fingerId;
                    SendMessage("OnTouchDown", fingerId, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // The finger has lifted, so its last recorded point decides whether the release was over
        // this object.
        if (fingerId >= 0 && GetTouchByFingerId(fingerId) < 0)
        {
            transform.SendMessage("OnTouchUp", fingerId, SendMessageOptions.DontRequireReceiver);
            if (Physics.Raycast(lastFingerIdTouch, Vector3.forward, out hit, 30) && hit.transform.name == name)
            {
                SendMessage("OnTouchUpAsButton", fingerId, SendMessageOptions.DontRequireReceiver);
            }
            fingerId = -1;
        }
    }

    /// <summary>
    /// Returns the index in Input.touches of the touch with this fingerId, or -1 if there is none.
    /// </summary>
    public static int GetTouchByFingerId(int FingerId)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.touches[i].fingerId == FingerId)
            {
                return i;
            }
        }
        return -1;
    }
}
