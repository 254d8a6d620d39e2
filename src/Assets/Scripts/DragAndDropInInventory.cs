/*
 * Drags an inventory item with the pointer and decides on release whether to combine it, use it on
 * a target or return it to its slot. Update polls the pointer at a fixed interval, starts a drag
 * only when the press lands on this item, and moves the item with the pointer while held. Trigger
 * and collision callbacks set the combine and use flags and tint the sprite. On release
 * OnMouseUpHandler reads those flags. The flags stay set until the collider exits or the object is
 * disabled.
 */
using UnityEngine;


class DragAndDropInInventory : MonoBehaviourBase {
	private static readonly Color Default_Color = Color.white;
	private static readonly Color Usable_Color = Color.green;
	private static readonly Color Unusable_Color = Color.red;

	/// <summary>
	/// The picked-up item grows from zero to this scale over 0.2 s.
	/// </summary>
	private readonly Vector3 Scale_Amount = new Vector3(1.5f, 1.5f, 1.5f);
	
	private bool isMouseDown;
	
	private bool shouldCombine;
	
	private bool shouldUseOnDrop;
	
	private bool unusable;

    private Transform transformUnderItem;
	
	private Vector3 defaultLocalPosition;
	
	private Vector3 defaultScale;
	
	private float defaultZ;

	private bool isTouchDown;
	
	private bool triggerEnter;
	
	private InventoryItem item;
	
	private float lastUpdateTime;
	
	private FadeTween fade;
	private tk2dSprite sprite;
	
	private Tweener tweener;
	
	private Vector3 startPosition;

	//_____________________________________


	private void Awake() {
		tweener = Tweener.Create(gameObject);
		defaultLocalPosition = transform.localPosition;
        defaultZ = transform.position.z;
		defaultScale = transform.localScale;
		item = GetComponent<InventoryItem>();
		fade = transform.GetChild(0).GetComponent<FadeTween>();
		sprite = transform.GetChild(0).GetComponent<tk2dSprite>();
	}

	private void OnDisable() {
		shouldCombine = false;
		triggerEnter = false;
	}

	private void Update() {
		if (!InputManager.InventoryAllow) {
			return;
		}
		
		// Pointer state is sampled at most once per Constants.Fixed_Time_Update seconds, so
		// presses and releases are detected at that rate.
		if (Time.time - lastUpdateTime < Constants.Fixed_Time_Update) {
			return;
		}
		lastUpdateTime = Time.time;

		if (InputManager.IsThereTouch) {
			// isTouchDown only marks the press edge, so the hit test runs once per press; holding
			// the button and sliding onto the item does not pick it up.
			if (!isTouchDown) {
				isTouchDown = true;

				if (!isMouseDown && InputRay.Instance.Collided && InputRay.Instance.Transform == transform) {
					OnMouseDownHandler();
				}
			}
		} else {
			if (isMouseDown && isTouchDown) {
				isTouchDown = false;
				// ResetPosition clears isMouseDown but keeps shouldCombine and shouldUseOnDrop, so
				// OnMouseUpHandler can still act on the drop.
				ResetPosition();
				
				OnMouseUpHandler();
			} else if (isTouchDown) {
				isTouchDown = false;
			}
		}

		if (isMouseDown && isTouchDown) {
			// Placing the item 0.1 in front of its resting depth keeps it in front of the slots it
			// is dragged over.
			transform.position = InputRay.Instance.Position.SetZ(defaultZ - 0.1f);
		}
    }
	
	private void OnMouseDownHandler() {
		isMouseDown = true;

		tweener.CancelAll();
		tweener.Tween(0f, 1f, 0.2f).UpdateWithPercent(delegate(float percent) {
			transform.localScale = Scale_Amount * percent;
		});
		
		Inventory.Instance.SelectedItem = item;
		Messenger.Broadcast("SelectInventoryItem", false);
		
		// Tap-and-hold input stays blocked during the drag and is turned back on at the end of
		// OnMouseUpHandler.
		InputManager.SetAllow(InputManager.InputLayer.TapAndHold, false);

		if (!string.IsNullOrEmpty(item.monologeCode)) {
			MonoBehaviourSingleton<MonolougeSystem>.Instance.Show(item.monologeCode, false, null);
		}
    }
	
	private void OnMouseUpHandler() {
		isMouseDown = false;
		
		if (shouldCombine) {
			GameObject go = null;
			// The dragged item's own combine popup wins; otherwise the popup of the item under it
			// is used.
			if (item.HasCombinePopup) {
				go = ResourcesManager.LoadPopup(item.combinePopupName);
			} else {
				go = ResourcesManager.LoadPopup(transformUnderItem.GetComponent<InventoryItem>().combinePopupName);
			}
			PopUp popup = go.GetComponent<PopUp>();
			popup.sender = transform;
			popup.IsCombinePopup = true;

		} else if (shouldUseOnDrop) {
			InventoryUseTarget useTarget = transformUnderItem.GetComponent<InventoryUseTarget>();
			useTarget.OnTrigger();
			
			if (useTarget.AutoRemove) {
				Inventory.Instance.DeleteItem(item.key);
			}

			shouldUseOnDrop = false;
			
			Inventory.Instance.ClearSelection();

		} else if (string.IsNullOrEmpty(item.combinableItemKey) && !string.IsNullOrEmpty(item.combinePopupName)) {
            ResourcesManager.LoadPopup(item.combinePopupName);
            Inventory.Instance.Close();

        } else{
			if (unusable) {
				GameController.Player.NoNo();
				unusable = false;
			}

			Inventory.Instance.ClearSelection();
		}

		InputManager.SetAllow(InputManager.InputLayer.TapAndHold, true);
	}
	
	/// <summary>
	/// Collision events go through the same path as trigger events, so either kind of collider
	/// starts the same checks.
	/// </summary>
	private void OnCollisionEnter(Collision Collision) {
		OnTriggerEnter(Collision.collider);
	}
	
	private void OnCollisionStay(Collision Collision) {
		OnTriggerStay(Collision.collider);
	}
	
	private void OnCollisionExit(Collision Collision) {
		OnTriggerExit(Collision.collider);
	}

	private void OnTriggerEnter(Collider Collider) {
		OnTriggerStay(Collider);
	}

	private void OnTriggerStay(Collider Collider) {
		// triggerEnter latches the first tagged contact during a drag, so only that contact
		// decides the tint and flags until OnTriggerExit.
		if (!isMouseDown || triggerEnter) {
			return;
		}

		// InventoryUseTarget sets this same tag on itself in Start, so use targets pass this check
		// as well as items.
		if (!Collider.CompareTag(InventoryItem.Tag_Name)) {
			return;
		}
		triggerEnter = true;
		
		InventoryItem newItem = Collider.GetComponent<InventoryItem>();
		
		InventoryUseTarget useTarget = Collider.GetComponent<InventoryUseTarget>();

		// A use target accepts the drop only while enabled and only if its ItemToUse equals this
		// item's key; any other target marks the drop as unusable.
		if (useTarget != null) {
			if (useTarget.enabled && useTarget.ItemToUse == item.key) {
				shouldUseOnDrop = true;
                transformUnderItem = Collider.transform;
				fade.ChangeColor(Usable_Color, 0.1f);
			} else {
				shouldUseOnDrop = false;
				fade.ChangeColor(Unusable_Color, 0.1f);
				unusable = true;
			}
		} else if (newItem != null && newItem.itemFunction == InventoryItem.ItemType.InInventory) {
			if (Inventory.CheckCombinable(item, newItem)) {
				shouldCombine = true;
                transformUnderItem = Collider.transform;
				fade.ChangeColor(Usable_Color, 0.1f);
			} else {
				shouldCombine = false;
				fade.ChangeColor(Unusable_Color, 0.1f);
				unusable = true;
			}
		}
	}
	
	/// <summary>
	/// Leaving any collider clears every drop flag and the tint, even if it is not the collider
	/// that set them.
	/// </summary>
	private void OnTriggerExit(Collider Collider) {
        unusable = false;
		triggerEnter = false;
		shouldCombine = false;
		shouldUseOnDrop = false;
		fade.ChangeColor(Default_Color, 0.1f);
	}
	
	public void ResetPosition() {
		isMouseDown = false;
		fade.ChangeColor(Default_Color, 0.1f);
		transform.localScale = defaultScale;
		
		tweener.CancelAll();

		startPosition = transform.position;
		tweener.Tween(0f, 1f, 0.5f).UpdateWithPercent(delegate(float value){
			// The target is recomputed on every step from the parent, so the item still lands in
			// its slot if the inventory moves during the 0.5 s return.
			transform.position = Vector3.Lerp(startPosition, transform.parent.TransformPoint(defaultLocalPosition), value);
		});
	}
}
