/*
 * Drifts the object around its start position: each axis eases toward a random target within
 * ±BoundX or ±BoundY and picks a new target on arrival.
 */
using UnityEngine;


class FloatingObject : MonoBehaviourBase
{
    public float BoundX = 0.0f;
    public float BoundY = 0.0f;

    private float startX = 0.0f;
    private float startY = 0.0f;

    private float targetX = 0.0f;
    private float targetY = 0.0f;

    private void Start()
    {
        startX = transform.position.x;
        startY = transform.position.y;

        ResetX();
        ResetY();
    }

    private void Update()
    {
        Vector3 position = transform.position;
        // Moves 1/80 of the remaining gap per frame, so 0.8 units away gives a 0.01 step; a
        // timeScale of 0 freezes it.
        transform.Translate(new Vector3((targetX - position.x) / 80, (targetY - position.y) / 80, 0) * Time.timeScale, Space.World);

        if (Mathf.Abs(position.x - targetX) < 0.001f)
        {
            ResetX();
        }
        if (Mathf.Abs(position.y - targetY) < 0.001f)
        {
            ResetY();
        }
    }


    private void ResetX()
    {
        targetX = startX + Random.Range(-BoundX, BoundX);
    }


    private void ResetY()
    {
        targetY = startY + Random.Range(-BoundY, BoundY);
    }
}
