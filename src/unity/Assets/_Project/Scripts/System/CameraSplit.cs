/*
 * Marker whose world x and y CameraController reads as a bound for the camera.
 */
using UnityEngine;

class CameraSplit : MonoBehaviourBase
{	
	
	public float x {
		get { return transform.position.x; }
	}
	public float y {
		get { return transform.position.y; }
	}
}
