using UnityEngine;

public class WaterMarkScal : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Vector3 edge = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.0f, -10));
        Vector3 edge2 = Camera.main.ViewportToWorldPoint(new Vector3(1, 1f, -10));
        Vector3 rect = edge2 - edge;
        // Scale is the view size divided by 30 and by 15. A 60 by 30 unit view gives scale (2, 2).
        float scaleX = rect.x / 30f;
        float scaleY = rect.y / 15f;
        renderer.transform.localScale = new Vector3(scaleX, scaleY, 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
