/*
 * Each frame, sets the rigidbody's x velocity to ping-pong between -force.x and +force.x at the
 * given speed. The y velocity is kept and z is zeroed.
 */
using UnityEngine;

internal class SwingRope : MonoBehaviour
{
    public Vector3 force;
    public float speed = 1;

    private void Update()
    {
        rigidbody.velocity = new Vector3(Mathf.PingPong(Time.time * speed, 2 * force.x) - force.x, rigidbody.velocity.y);
    }
}
