/*
 * Scales the object to the camera's pixel size against a 2956 by 1536 reference, times 1.58.
 */
using UnityEngine;

public class MenuScale : MonoBehaviour {


	// Use this for initialization
	void Start () {
        float x = Camera.main.pixelWidth * 1.58f / 2956;
        float y = Camera.main.pixelHeight * 1.58f / 1536;
	    transform.localScale = new Vector3(x, y, 1);
	}
	
}
