/*
 * Moves the object between two points every 1.5 s. Its depth is the parent's z minus the point's
 * z, so a parent at z 0 and an offset of -1 give z 1.
 */
using UnityEngine;

public class JoniorEye : MonoBehaviour {
    public Vector3 positionLeft = new Vector3(31.8f, 9.6f, -1);
    public Vector3 positionRight = new Vector3(32.2f, 9.6f, -1);
    public bool left;
    private float frameTime;

    void Start() {
        left = false;

    }
    void Update() {
        if (left == false) {
            frameTime += Time.deltaTime;
            if (frameTime >= 1.5f) {
                transform.position = new Vector3(positionLeft.x, positionLeft.y, transform.parent.position.z - positionLeft.z);
                left = true;
                // Subtracting the period instead of resetting to zero keeps the leftover time, so
                // the 1.5 s rhythm does not drift.
                frameTime -= 1.5f;
            }
        }
        else if (left == true) {
            frameTime += Time.deltaTime;
            if (frameTime >= 1.5f) {
                transform.position = new Vector3(positionRight.x, positionRight.y, transform.parent.position.z - positionRight.z);
                left = false;
                frameTime -= 1.5f;

            }
        }
    }
}
