/*
 * While pressed, each frame adds the change in this object's z rotation since the last frame,
 * times a per-sibling multiplier, to the siblings named 1 to 5. This script doesn't rotate the
 * object while pressed; it only relays changes. On release the object tweens to the nearest
 * multiple of 13.85 degrees, ItweenUpdate relays each tween step the same way, and ItweenComplete
 * rounds every sibling to a multiple too.
 */
using UnityEngine;

public class RotateOthers : MonoBehaviour {

	/// <summary>
	/// One multiplier per sibling 1 to 5 in order; -1 turns a sibling the opposite way, 0 leaves it
	/// alone.
	/// </summary>
	public int[] othersRotateMultiplier = new int[5];
	float startRotation;
	bool isMouseDown;

	void Update () 
	{
		if(isMouseDown)
		{
			transform.parent.FindChild("1").eulerAngles += Vector3.forward * (transform.eulerAngles.z - startRotation) * othersRotateMultiplier[0];
			transform.parent.FindChild("2").eulerAngles += Vector3.forward * (transform.eulerAngles.z - startRotation) * othersRotateMultiplier[1];
			transform.parent.FindChild("3").eulerAngles += Vector3.forward * (transform.eulerAngles.z - startRotation) * othersRotateMultiplier[2];
			transform.parent.FindChild("4").eulerAngles += Vector3.forward * (transform.eulerAngles.z - startRotation) * othersRotateMultiplier[3];
			transform.parent.FindChild("5").eulerAngles += Vector3.forward * (transform.eulerAngles.z - startRotation) * othersRotateMultiplier[4];
			// Re-basing each frame makes the next frame add only new rotation, not the running
			// total again.
			startRotation = transform.eulerAngles.z;
		}
	}

	void OnMouseDown()
	{
		// Stops a snap tween still running so it doesn't fight the new drag.
		iTween.Stop(gameObject);
		isMouseDown = true;
		startRotation = transform.eulerAngles.z;
	}

	void OnMouseUp()
	{
		// Rounds to the nearest multiple of 13.85: z 25 has remainder 11.15, above 6.925, so it
		// goes up to 27.7; z 20 has 6.15 and goes down to 13.85.
		if(transform.eulerAngles.z % 13.85f > 13.85f/2)
		{
			iTween.RotateTo(gameObject,iTween.Hash("z", transform.eulerAngles.z + (13.85f - transform.eulerAngles.z % 13.85f),"time",.5f,"onupdate","ItweenUpdate","oncomplete","ItweenComplete"));
			isMouseDown = false;
		}
		else
		{
			iTween.RotateTo(gameObject,iTween.Hash("z", transform.eulerAngles.z - transform.eulerAngles.z % 13.85f,"time",.5f,"onupdate","ItweenUpdate","oncomplete","ItweenComplete"));
			isMouseDown = false;
		}
		// Relays any rotation since the last Update before the tween starts.
		ItweenUpdate();
	}
	/// <summary>
	/// Called by iTween on each tween step, so the siblings follow the snap with the same
	/// multipliers as during the drag.
	/// </summary>
	void ItweenUpdate()
	{
		transform.parent.FindChild("1").eulerAngles += Vector3.forward * (transform.eulerAngles.z - startRotation) * othersRotateMultiplier[0];
		transform.parent.FindChild("2").eulerAngles += Vector3.forward * (transform.eulerAngles.z - startRotation) * othersRotateMultiplier[1];
		transform.parent.FindChild("3").eulerAngles += Vector3.forward * (transform.eulerAngles.z - startRotation) * othersRotateMultiplier[2];
		transform.parent.FindChild("4").eulerAngles += Vector3.forward * (transform.eulerAngles.z - startRotation) * othersRotateMultiplier[3];
		transform.parent.FindChild("5").eulerAngles += Vector3.forward * (transform.eulerAngles.z - startRotation) * othersRotateMultiplier[4];
		startRotation = transform.eulerAngles.z;
	}
	/// <summary>
	/// Called when the snap ends; multiplied siblings can stop between steps, so each one is
	/// rounded the same way as this object. Assigning Vector3.forward times the angle also sets x
	/// and y to zero.
	/// </summary>
	void ItweenComplete()
	{
		if(transform.parent.FindChild("1").eulerAngles.z % 13.85f > 13.85f/2)
		{
			transform.parent.FindChild("1").eulerAngles = Vector3.forward *(transform.parent.FindChild("1").eulerAngles.z + (13.85f - transform.parent.FindChild("1").eulerAngles.z % 13.85f));
		}
		else
		{
			transform.parent.FindChild("1").eulerAngles = Vector3.forward *(transform.parent.FindChild("1").eulerAngles.z - transform.parent.FindChild("1").eulerAngles.z % 13.85f);
		}

		if(transform.parent.FindChild("2").eulerAngles.z % 13.85f > 13.85f/2)
		{
			transform.parent.FindChild("2").eulerAngles = Vector3.forward *(transform.parent.FindChild("2").eulerAngles.z + (13.85f - transform.parent.FindChild("2").eulerAngles.z % 13.85f));
		}
		else
		{
			transform.parent.FindChild("2").eulerAngles = Vector3.forward *(transform.parent.FindChild("2").eulerAngles.z - transform.parent.FindChild("2").eulerAngles.z % 13.85f);
		}

		if(transform.parent.FindChild("3").eulerAngles.z % 13.85f > 13.85f/2)
		{
			transform.parent.FindChild("3").eulerAngles = Vector3.forward *(transform.parent.FindChild("3").eulerAngles.z + (13.85f - transform.parent.FindChild("3").eulerAngles.z % 13.85f));
		}
		else
		{
			transform.parent.FindChild("3").eulerAngles = Vector3.forward *(transform.parent.FindChild("3").eulerAngles.z - transform.parent.FindChild("3").eulerAngles.z % 13.85f);
		}

		if(transform.parent.FindChild("4").eulerAngles.z % 13.85f > 13.85f/2)
		{
			transform.parent.FindChild("4").eulerAngles = Vector3.forward *(transform.parent.FindChild("4").eulerAngles.z + (13.85f - transform.parent.FindChild("4").eulerAngles.z % 13.85f));
		}
		else
		{
			transform.parent.FindChild("4").eulerAngles = Vector3.forward *(transform.parent.FindChild("4").eulerAngles.z - transform.parent.FindChild("4").eulerAngles.z % 13.85f);
		}

		if(transform.parent.FindChild("5").eulerAngles.z % 13.85f > 13.85f/2)
		{
			transform.parent.FindChild("5").eulerAngles = Vector3.forward *(transform.parent.FindChild("5").eulerAngles.z + (13.85f - transform.parent.FindChild("5").eulerAngles.z % 13.85f));
		}
		else
		{
			transform.parent.FindChild("5").eulerAngles = Vector3.forward *(transform.parent.FindChild("5").eulerAngles.z - transform.parent.FindChild("5").eulerAngles.z % 13.85f);
		}
	}
}
