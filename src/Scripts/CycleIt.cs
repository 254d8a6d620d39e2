/*
 * Rotates this object about z to follow a mouse or first touch dragged around it, within a range
 * of rounds full turns. remainAngles counts the turning left before the left limit, out of
 * maxAngles, so raising z lowers it. OnMouseDown stores an offset so grabbing keeps the current
 * angle, and Update applies pointer angles while pressed. At either end the object snaps to that
 * end's clamp angle and, if isCycleRight2Done matches that end, sends CheckDone to itself each
 * frame it stays there.
 */
using UnityEngine;

public class CycleIt : MonoBehaviour {

	public float remainFromRight;
	public float skipAngle;
	public float rounds = 5;
	/// <summary>
	/// Setting this scales maxAngles by the new/old ratio, so their proportion is kept:
	/// remainAngles 900 of 1800, set to 450, gives maxAngles 900.
	/// </summary>
	public float RemainAngles
	{
		get
		{
			
			return remainAngles;
		}
		set
		{
			float remainBefore = remainAngles;
			remainAngles = value;
			maxAngles *=remainAngles/remainBefore;
		}
	}
	public bool isCycleRight2Done;

	private bool isMouseDown;
	private Vector3 mousePositionInWorld;
	private float defaultRotationZ;
	private float remainAngles;
	private float lastAngle;
	private float rightClampAngle;
	private float leftClampAngle;
	private float lastSkippedAngle;
	private float maxAngles;
	private bool updateOnMouseDownOnce;
	// Use this for initialization
	void Start () 
	{
		if(transform.GetComponent<FadeTween>()){transform.GetComponent<FadeTween>().FadeOut(0);}
		// With rounds 5 and remainFromRight 90, maxAngles is 1800 and remainAngles 1710; at z 0
		// the clamps are -90 (the % keeps the sign) and 270.
		maxAngles = rounds * 360;
		remainAngles = rounds * 360 - remainFromRight;
		rightClampAngle = (transform.eulerAngles.z - remainFromRight)%360;
		leftClampAngle = (transform.eulerAngles.z + remainAngles)%360;
	}
	public void Restart2Default()
	{
		Start();
	}
	// Update is called once per frame
	void Update () {
		if(isMouseDown)
		{
			if(remainAngles <= 0)
			{
				transform.eulerAngles = new Vector3(0,0,leftClampAngle);
				if(isCycleRight2Done == false)
				{transform.SendMessage("CheckDone",transform,SendMessageOptions.DontRequireReceiver);}
			}
			if(remainAngles >= maxAngles)
			{
				transform.eulerAngles = new Vector3(0,0,rightClampAngle);
				if(isCycleRight2Done == true)
				{transform.SendMessage("CheckDone",transform,SendMessageOptions.DontRequireReceiver);}
			}

			if(Input.touchCount>0)
			{ 
				mousePositionInWorld = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
			}
			else
			{
				mousePositionInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			}
			if(remainAngles > 0 && remainAngles < maxAngles)
			{
				// After a clamp, OnMouseDown runs once more so defaultRotationZ is re-based and
				// the object doesn't jump to the raw pointer angle.
				if(updateOnMouseDownOnce == false)
				{
					updateOnMouseDownOnce = true;
					OnMouseDown();
				}
				// Vector2.Angle gives 0 to 180 degrees from the -x direction; the sign of the
				// height difference picks the half-turn, and the offset from the press is added.
				float angle =defaultRotationZ + 180+Mathf.Sign(transform.position.y-mousePositionInWorld.y) * Vector2.Angle(mousePositionInWorld - transform.position,(-Vector2.right));
				// Rotation moves in steps of at least skipAngle degrees.
				if(Mathf.Abs(angle -lastSkippedAngle)>= skipAngle)
				{
					transform.eulerAngles = new Vector3(0,0, angle);
					lastSkippedAngle = angle;
					if(Mathf.Abs(lastAngle- transform.rotation.eulerAngles.z)>0.2f)
					{

						// Jumps over 180 are taken as wrapping past 0/360: lastAngle 350 to z 5
						// resets lastAngle to 0, so remainAngles falls by 5.
						if(lastAngle- transform.rotation.eulerAngles.z>180)
						{
							lastAngle =0;
						}
						if(transform.rotation.eulerAngles.z-lastAngle>180)
						{
							lastAngle = 360;
						}
						remainAngles -= transform.rotation.eulerAngles.z-lastAngle;
						remainAngles = Mathf.Clamp(remainAngles,0,maxAngles);
						lastAngle = transform.rotation.eulerAngles.z;
					}
				}
			}
			else
			{
				// At a limit the object stays put, but pointer movement still updates remainAngles
				// with the same wrap rule, which lets dragging back re-enter the range.
				if(Mathf.Abs(lastAngle-(defaultRotationZ + 180+Mathf.Sign(transform.position.y-mousePositionInWorld.y) * Vector2.Angle(mousePositionInWorld - transform.position,(-Vector2.right))))>0.2f)
				{
					updateOnMouseDownOnce = false;
					if( lastAngle-(defaultRotationZ + 180+Mathf.Sign(transform.position.y-mousePositionInWorld.y) * Vector2.Angle(mousePositionInWorld - transform.position,(-Vector2.right))) >180)
					{
						lastAngle = defaultRotationZ + 180+Mathf.Sign(transform.position.y-mousePositionInWorld.y) * Vector2.Angle(mousePositionInWorld - transform.position,(-Vector2.right));
					}
					if(defaultRotationZ + 180+Mathf.Sign(transform.position.y-mousePositionInWorld.y) * Vector2.Angle(mousePositionInWorld - transform.position,(-Vector2.right)) -  lastAngle >180)
					{
						lastAngle = defaultRotationZ + 180+Mathf.Sign(transform.position.y-mousePositionInWorld.y) * Vector2.Angle(mousePositionInWorld - transform.position,(-Vector2.right));
					}
					remainAngles-=(defaultRotationZ + 180+Mathf.Sign(transform.position.y-mousePositionInWorld.y) * Vector2.Angle(mousePositionInWorld - transform.position,(-Vector2.right)) - lastAngle);
					remainAngles = Mathf.Clamp(remainAngles,0,maxAngles);
					lastAngle = defaultRotationZ + 180+Mathf.Sign(transform.position.y-mousePositionInWorld.y) * Vector2.Angle(mousePositionInWorld - transform.position,(-Vector2.right));
				}

			}
		}
	}
	void OnMouseDown()
	{
		isMouseDown = true;
		if(Input.touchCount>0)
		{ 
			mousePositionInWorld = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
		}
		else
		{
			mousePositionInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		defaultRotationZ = transform.rotation.eulerAngles.z - (180+Mathf.Sign(transform.position.y-mousePositionInWorld.y) * Vector2.Angle(mousePositionInWorld - transform.position,(-Vector2.right)));

		lastSkippedAngle = defaultRotationZ + 180+Mathf.Sign(transform.position.y-mousePositionInWorld.y) * Vector2.Angle(mousePositionInWorld - transform.position,(-Vector2.right));

		lastAngle = transform.rotation.eulerAngles.z;
	}
	void OnMouseUp()
	{
		isMouseDown = false;
		remainAngles = Mathf.Clamp(remainAngles,-5,maxAngles+5);
	}
}
