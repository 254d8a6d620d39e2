using UnityEngine;

// A round spot of the scene: its centre is the object's position.
internal class CircleArea : MonoBehaviour
{
	public float radius;
}
