/*
 * Rises by speed world units every frame and, on entering any 2D trigger, jumps back to the
 * parent's position plus positoin, at z -2.
 */
using UnityEngine;

public class BrokenMachineBubbles : MonoBehaviour {
    public float speed;

    public Vector3 positoin = new Vector3(0, 0, 0);

    void Update() {
        transform.Translate(Vector3.up * speed);
    }

    void OnTriggerEnter2D(Collider2D Info) {
        transform.position = new Vector3(transform.parent.position.x + positoin.x, transform.parent.position.y + positoin.y, -2);
    }
}
