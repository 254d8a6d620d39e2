/*
 * Spins its object every frame by Speed degrees per second on each axis.
 */
using UnityEngine;

class RotationMotor:MonoBehaviour
{
	public Vector3 Speed = Vector3.zero;
	
	void Update()
	{
		transform.Rotate(Speed * Time.deltaTime);
	}
}
