/*
 * Moves the object right at speed units per second, and when it enters a trigger tagged farBC,
 * farBC2 or abr, jumps it back to a fixed x with a random height.
 */
using UnityEngine;

public class Paralax : MonoBehaviour {

    public float speed;
    public Vector3 position = new Vector3(0, 0, 0);

    void Update()
    {
        transform.Translate(Vector3.right * Time.deltaTime * speed);
    }

    void OnTriggerEnter2D(Collider2D Info)
    {
        if (Info.tag == "farBC")
        {
            // Only x and y are reset. The z is the parent's depth plus the position field's z, and
            // y is drawn between -15 and 15.
            transform.position = new Vector3(95, Random.Range(15f, -15f),transform.parent.position.z + position.z);
            return;
        }
        if (Info.tag == "farBC2")
        {
            transform.position = new Vector3(415, Random.Range(15f, -15f), transform.parent.position.z + position.z);
            return;
        }
        if (Info.tag =="abr")
        {
            transform.position = new Vector3(50, Random.Range(3, -10), transform.parent.position.z + position.z);
            return;
        }
    }

}
