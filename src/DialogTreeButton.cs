/*
 * A dialog choice button. While the input ray is over it and a touch is held, its light sprite is
 * fully opaque; otherwise the light is transparent. When a touch is released over it, it passes
 * itself to InputUp.
 */
using System;
using UnityEngine;

internal class DialogTreeButton : MonoBehaviour
{
	public BoxCollider Collider;

	public SpriteRenderer LightSprite;

	public int DialogID = -1;

	public Action<DialogTreeButton> InputUp;

	private void Update()
	{
		bool over = MonoBehaviourSingleton<InputRay>.Instance.Transform == transform;
		if (LightSprite != null)
		{
			LightSprite.color = new Color(1f, 1f, 1f, (over && InputManager.IsThereTouch) ? 1f : 0f);
		}
		if (over && InputManager.IsThereTouchUp && InputUp != null)
		{
			InputUp(this);
		}
	}
}
