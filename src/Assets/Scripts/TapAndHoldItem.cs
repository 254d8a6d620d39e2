/*
 * On Awake, registers its GameObject with TapAndHoldSystem. The star goes at customPosition when
 * useCustomPosition is set, otherwise at the object's bounds centre.
 */
using UnityEngine;

public class TapAndHoldItem : MonoBehaviour 
{
	public bool useCustomPosition;
	public Vector2 customPosition = Vector2.zero;

	void Awake()
	{
		if (useCustomPosition)
		{
			MonoBehaviourInstance<TapAndHoldSystem>.Instance.RegisterObject(gameObject, customPosition);
		}
		else
		{
			MonoBehaviourInstance<TapAndHoldSystem>.Instance.RegisterObject(gameObject);
		}
	}
}
