/*
 * Drags the object with the mouse or first touch, held at distanceFromFinger from the pointer, and
 * on release tweens it back to the local position it had at Start. Pressing shifts it Zdistance
 * back along local z; the return to defaultLocalPosition undoes that.
 */
using UnityEngine;

public class DragAndDropInPopUP : MonoBehaviour 
{
	public Vector2 distanceFromFinger = new Vector2(-4,4);
	public bool useConstrains;
	public float Zdistance;
	public float Xmin;
	public float Ymin;
	public float Xmax;
	public float Ymax;

	bool isMouseDown;
	Transform tempTransform;
	Vector3 defaultLocalPosition;
	Vector3 defaultScale;
	Color defaultColor;
	Vector2 mousePos;
	bool isTouchDown;
	Vector3 downTouchPos;

	void Start()
	{
		defaultLocalPosition = transform.localPosition;
		defaultScale = transform.localScale;
		defaultColor = Color.white;
	}
	void Update () 
	{
		if(isMouseDown)
		{
			if(Input.touchCount>0)
			{
				mousePos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
			}
			else
			{
				mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			}
			transform.position = new Vector3(mousePos.x+distanceFromFinger.x,mousePos.y+distanceFromFinger.y,transform.position.z);
			if(useConstrains)
			{
				// Clamps in local space after the world move, so the limits are relative to the
				// parent.
				transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x,Xmin,Xmax),Mathf.Clamp(transform.localPosition.y,Ymin,Ymax),transform.localPosition.z);
			}
		}
	}
	void OnMouseDown()
	{
		isMouseDown = true;
		transform.localPosition -= Zdistance * Vector3.forward;
	}
	void OnMouseUp()
	{
		// Other scripts disable this once a piece lands and may still send OnMouseUp; skipping it
		// while disabled keeps the piece where it landed.
		if(enabled)
		{
			isMouseDown = false;
			iTween.MoveTo(gameObject,iTween.Hash("position",defaultLocalPosition,"speed",100,"islocal",true,"easetype",iTween.EaseType.linear));
		}
	}

	void ClearSelection()
	{
	
		MonoBehaviourInstance<Inventory>.Instance.ClearSelection();
	}
	
	public void SetToDefaultPosition()
	{
		isMouseDown = false;
		transform.localPosition = defaultLocalPosition;
		transform.localScale = defaultScale;
		transform.GetComponent<FadeTween>().ChangeColor(defaultColor,.1f);
		// Keeps the sprite's rgb but sets alpha to 0.
		transform.GetComponent<tk2dSprite>().color = new Color(transform.GetComponent<tk2dSprite>().color.r,transform.GetComponent<tk2dSprite>().color.g,transform.GetComponent<tk2dSprite>().color.b,0);
	}
}
