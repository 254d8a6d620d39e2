/*
 * Detects a touch held for half a second and fires registered callbacks once per hold. Awake
 * registers a callback that blinks a star sprite on every registered object while the hold lasts.
 * RegisterObject creates those stars as children, and UpdateEffect sets their alpha. Popup
 * messages suspend touch tracking until the popup closes or fails.
 */
using UnityEngine;
using System.Collections.Generic;

internal class TapAndHoldSystem : MonoBehaviourInstance<TapAndHoldSystem>
{
	private const float Hold_Time = 0.5f;

	private const float Effect_Time = 0.3f;
	private const float Min_Effect_Value = 0;
	private const float Max_Effect_Value = 1;

	private const string Prefab_Name = "Star";

	private List<SpriteRenderer> objects = new List<SpriteRenderer>();
	private Callback callbacks;

	private float touchTime;
	private bool wasDown;
	private bool holdDown;
	private bool isDirty;
	private bool popupActivated;

	private Tweener tweener;

	private void Awake()
	{
		tweener = Tweener.Create(gameObject);

		// The blink runs only when InputManager allows tap-and-hold.
		AddListener(() =>
					{
						if (!InputManager.TapAndHoldAllow)
						{
							return;
						}

						Tweening();
					});

		Messenger.AddListener(Constants.Popup_Activated, OnShowPopup);
		Messenger.AddListener(Constants.Popup_Done, OnClosePopup);
		Messenger.AddListener(Constants.Popup_Fail, OnClosePopup);
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener(Constants.Popup_Activated, OnShowPopup);
		Messenger.RemoveListener(Constants.Popup_Done, OnClosePopup);
		Messenger.RemoveListener(Constants.Popup_Fail, OnClosePopup);
	}

	/// <summary>
	/// One cycle fades alpha 0 to 1 over 0.3 s and back over 0.3 s. Cycles repeat while the touch
	/// is still held.
	/// </summary>
	private void Tweening()
	{
		tweener.Tween(Min_Effect_Value, Max_Effect_Value, Effect_Time).UpdateWithValue((Value) =>
		{
			UpdateEffect(Value);
		}).Complete(() =>
		{
			tweener.Tween(Max_Effect_Value, Min_Effect_Value, Effect_Time).UpdateWithValue((Value) =>
			{
				UpdateEffect(Value);
			}).Complete(() =>
			{
				if (holdDown)
				{
					Tweening();
				}
			});
		});
	}

	private void Update()
	{
		if (popupActivated)
		{
			return;
		}

		var down = InputManager.IsThereTouch;

		if (down && !wasDown)
		{
			touchTime = Time.time;
			holdDown = true;
			wasDown = true;
		}
		else if (!down && wasDown)
		{
			holdDown = wasDown = false;

			// isDirty clears only 2 seconds after release, so callbacks cannot fire again until
			// then.
			DelayedCall(2f, () =>
							  {
								  holdDown = false;
								  wasDown = false;
								  isDirty = false;
							  });
		}

		// A touch starting at t=10.0 fires callbacks on the first frame with t at or past 10.5.
		// isDirty then blocks repeats.
		if (holdDown && !isDirty && Time.time - touchTime >= Hold_Time)
		{
			isDirty = true;

			if (callbacks != null)
			{
				callbacks();
			}
		}
	}

	private void UpdateEffect(float Value)
	{
		var c = Color.white;
		c.a = Value;

		for (var i = 0; i < objects.Count; i++)
		{
			if (objects[i] == null)
			{
				// Renderers of destroyed stars are dropped. Stepping i back keeps the next entry
				// from being skipped.
				objects.RemoveAt(i--);
				continue;
			}

			objects[i].color = c;
		}
	}

	private void OnShowPopup()
	{
		popupActivated = true;
	}

	private void OnClosePopup()
	{
		popupActivated = false;
	}

	public void RegisterObject(GameObject Object, Vector2 Position)
	{
		var star = ResourcesManager.CreateFromPrefab(Prefab_Name);
		// The name is set so UnregisterObject can find this child by it.
		star.name = Prefab_Name;
		var objectTransform = Object.transform;
		var starTransform = star.transform;

		starTransform.parent = objectTransform;
		// The star sits 3 units along z from the camera, so with a camera at z=-10 it lands at
		// z=-7.
		starTransform.position = new Vector3(Position.x, Position.y, MonoBehaviourInstance<CameraController>.Instance.transform.position.z + 3);

		objects.Add(star.GetComponent<SpriteRenderer>());
	}

	/// <summary>
	/// The star position comes from the collider bounds, then renderer, then tk2d sprite. With none
	/// of them, the default bounds centre (0,0,0) is used.
	/// </summary>
	public void RegisterObject(GameObject Object)
	{
		var c = Object.GetComponent<Collider>();
		var b = new Bounds();

		if (c != null)
		{
			b = c.bounds;
		}
		else
		{
			var r = Object.GetComponent<Renderer>();

			if (r != null)
			{
				b = r.bounds;
			}
			else
			{
				var s = Object.GetComponent<tk2dBaseSprite>();

				if (s != null)
				{
					b = s.GetBounds();
				}
			}
		}

		RegisterObject(Object, b.center);
	}

	public void UnregisterObject(GameObject Object)
	{
		// Looks up the star child by name. The star itself stays in place, but its renderer stops
		// receiving blink updates.
		var starRenderer = Object.transform.Find(Prefab_Name).GetComponent<SpriteRenderer>();

		if (starRenderer != null)
		{
			objects.Remove(starRenderer);
		}
	}

	public void AddListener(Callback Handler)
	{
		callbacks += Handler;
	}

	public void RemoveListener(Callback Handler)
	{
		callbacks -= Handler;
	}
}
