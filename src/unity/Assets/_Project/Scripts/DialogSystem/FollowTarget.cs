/*
 * Each frame places this object at a fixed offset from target, in local or world space depending
 * on isLocal; target must be assigned.
 */
using UnityEngine;

class FollowTarget : MonoBehaviour
{
	public bool isLocal = false;
	public Transform target;
	public Vector3 distance;

	void Update()
	{
		if (isLocal)
			transform.localPosition = target.localPosition + distance;
		else
			transform.position = target.position + distance;
	}
}
