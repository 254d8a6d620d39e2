/*
 * Manages the inventory bag. It keeps a pool of child item slots, a key-to-item map, open and
 * close state, the selected item and combining. Items added by key reuse their existing slot or
 * the first inactive one. Selecting a second item that combines with the first replaces both with
 * a combined item. Opening and closing go through InventoryMechanism, which animates and calls
 * back Open. While open, the bag closes itself after Hide_After seconds unless an item is
 * selected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


class Inventory : MonoBehaviourInstance<Inventory> {
    public const float Hide_After = 4f;
	
    public InventoryItem SelectedItem {
		get { return selectedItem; }
        set {
        	if (selectedItem != null) {
				// Combining happens when a second item is selected while the first is still held.
				// StartCoroutine runs CreateNewCombinedItem up to its first yield at once, so the
				// new key is built from the old selection before both items are deleted.
				if (CheckCombinable(selectedItem, value)) {
					StartCoroutine(CreateNewCombinedItem(value));
					DeleteItem(selectedItem.key);
					DeleteItem(value.key);
				} else {
					// Cancelling the pending delayed clear keeps an earlier ClearSelection from
					// wiping this new selection 0.2 s later.
					CancelInvoke("ClearSelectionCore");
				}
        	}

			selectedItem = value;

		    closeStopWatch = Time.time;
        }
    }

    public bool IsOpen {
        get { return isOpen; }
    }
    
    public bool AutoOpen {
		get { return autoOpen; }
		set { autoOpen = value; }
	}
	
    public bool AutoClose {
		get { return autoClose; }
		set {
			autoClose = value;
			closeStopWatch = Time.time;
		}
	}

    public InventoryItem[] Items {
        get {
			InventoryItem[] ret = new InventoryItem[items.Count];
			// Returns a copy of the map's values, so callers can delete items while looping over
			// the result.
			items.Values.CopyTo(ret, 0);
			
			return ret;
        }
    }

    public string CombineMonologueCode {
        get { return combineMonologueCode; }
        set { combineMonologueCode = value; }
    }
    
	private InventoryItem selectedItem;

    private bool isOpen;
	
	private bool isDirty;
	
	private InventoryItem[] children;
    
    private Dictionary<string, InventoryItem> items;
	
	private InventoryMechanism mechanism;

    private float closeStopWatch;

    private bool autoOpen = true;
    
    private bool autoClose = true;

    private string combineMonologueCode = string.Empty;

	//_____________________________________
	

	private void Awake() {
		// Inactive children are included; they are the pool of free slots AddItem draws from.
		children = transform.GetComponentsInChildren<InventoryItem>(true);
		items = new Dictionary<string, InventoryItem>();
		mechanism = new InventoryMechanism(transform.parent.GetComponentInChildren<tk2dSpriteAnimator>());
	}
	
	private void Start() {
		Transform bagPack = Identity.GetObject<Transform>("BagPack");

        // 300 px on a 1280-wide reference screen is scaled to the real width; at 1920 px wide this
        // gives 450 px.
        float BagPackPosition = 300 * Screen.width / 1280f;
		Vector3 v = bagPack.position;
        v.x = CameraController.Camera.ScreenToWorldPoint(new Vector3(BagPackPosition, 0, 0)).x; 
		bagPack.position = v;
		
		transform.position = v;
		
		Close();
	}
	
	private void Update() {
		
		if (isDirty) {
			isDirty = false;
		}

		if (InputManager.InventoryAllow && InputManager.IsThereTouchUp) {
			if (InputRay.Instance.Collided && InputRay.Instance.GameObject == gameObject) {
				mechanism.OnClick();
			}
		}
		
		// The auto-close timer restarts whenever an item is added, selected or opened, and
		// whenever AutoClose is set.
		if (!isOpen || !autoClose || selectedItem != null) {
			return;
		}
		
		if (Time.time - closeStopWatch >= Hide_After) {
			CloseSafe();
		}
	}

    private IEnumerator CreateNewCombinedItem(InventoryItem Item) {
		string key = string.Empty;

		// Putting the two keys in order by their first character, then by their second, gives the
		// same combined key for either order: "b1" with "a2" gives "a2_b1". When the first
		// characters match, both keys need at least two characters.
		if (selectedItem.key[0] != Item.key[0]) {
			if (selectedItem.key[0] < Item.key[0]) {
				key = selectedItem.key + "_" + Item.key;
			} else {
				key = Item.key + "_" + selectedItem.key;
			}
		} else if (selectedItem.key[1] < Item.key[1]) {
			key = selectedItem.key + "_" + Item.key;
		} else {
			key = Item.key + "_" + selectedItem.key;
		}

        yield return new WaitForSeconds(0.1f);

		// The combined item takes the dropped item's combinable key, no popup, and the current
		// combine monologue.
		AddItem(key, Item.combinableItemKey, string.Empty, combineMonologueCode);

        yield return new WaitForSeconds(0.1f);
    }

    public bool HasItem(string Name) {
        return items.ContainsKey(Name);
    }
	
	public void AddItem(InventoryItem Item) {
        AddItem(Item.key, Item.combinableItemKey,
            Item.combinePopupName,
            Item.monologeCode);
	}

    public void AddItem(string Key, string CombinableItemKey = "", string PopupCombine = "", string MonologeCode = "") {
		// Adding a key that is already held overwrites that slot. If every slot is active, the
		// item is silently dropped.
		InventoryItem newItem = HasItem(Key) ? items[Key] : null;
		for (int i = 0; newItem == null && i < children.Length; i++) {
			if (!(children[i].gameObject.activeSelf)) {
				newItem = children[i];
				break;
			}
		}

		if (newItem == null) {
            return;
        }

		newItem.key = Key;
		newItem.combinableItemKey = CombinableItemKey;
		newItem.combinePopupName = PopupCombine;
		if (!string.IsNullOrEmpty(PopupCombine)) ResourcesManager.LoadPopupPrefab(PopupCombine);
		newItem.monologeCode = MonologeCode;
		
        newItem.GetComponent<Collider>().enabled = true;
        newItem.gameObject.SetActive(true);
		// The sprite is looked up by name, so each item key has to name a sprite in the
		// collection.
		newItem.transform.GetChild(0).GetComponent<tk2dSprite>().SetSprite(Key);
		
		if (autoOpen) {
			newItem.transform.GetChild(0).GetComponent<FadeTween>().FadeOut(0.5f);
		}

		items[Key] = newItem;
		
        isDirty = true;
        closeStopWatch = Time.time;
		
		if (autoOpen) {
			isOpen = true;
			mechanism.OpenInventory();
		}

	}
	
	public bool DeleteItem(InventoryItem Item) {
		return DeleteItem(Item.key);
	}

	public bool DeleteItem(string Name) {
		if (!items.ContainsKey(Name)) {
			return false;
		}

		InventoryItem item = items[Name];
		// The slot is reset before it is hidden, so a later AddItem reuses it in its rest position
		// and without a tint.
		item.GetComponent<DragAndDropInInventory>().ResetPosition();
		
		item.gameObject.SetActive(false);
		item.GetComponent<Collider>().enabled = false;
		items.Remove(Name);

		isDirty = true;

		ClearSelection();
		
        return true;
	}
	
	public void Open() {
		Transform child = null;
		// Only the first four child slots are shown here, while Close walks every child; GetChild
		// throws if there are fewer than four.
		for (int i = 0; i < 4; i++) {
			child = transform.GetChild(i);
			if (child.gameObject.activeSelf) {
				child.GetComponent<Collider>().enabled = true;
				child.GetChild(0).GetComponent<Renderer>().enabled = true;
				child.GetChild(0).GetComponent<FadeTween>().FadeOut(0.5f);
			}
		}

		closeStopWatch = Time.time;
		
		isOpen = true;

		Tutorial tutorial = Identity.GetObject<Tutorial>("Tutorial");
		if (tutorial != null && tutorial.WaitForTap) {
			tutorial.InventoryTapped();
		}
	}
	
	public void Close() {
		if (!IsOpen) {
			return;
		}

		mechanism.CloseInventory();
		
		Transform child = null;
		for (int i = 0; i < transform.childCount; i++) {
			child = transform.GetChild(i);
			if (child.gameObject.activeSelf) {
				child.GetComponent<Collider>().enabled = false;
				child.GetChild(0).GetComponent<FadeTween>().FadeIn(0.3f);
			}
		}
		
		isOpen = false;
	}

    public void ClearSelection() {
        // Clearing is delayed 0.2 s by name, which lets the SelectedItem setter cancel it.
        // ClearSelectionCore writes the field directly, so it skips the combine check.
        Invoke("ClearSelectionCore", 0.2f);
    }
	
	private void CloseSafe() {
		if (SelectedItem == null) {
			Close();
		}
	}

    private void ClearSelectionCore() {
        if (selectedItem == null) {
            return;    
        }

        selectedItem = null;
    }

    public static bool CheckCombinable(InventoryItem Left, InventoryItem Right) {
        // Two items combine if either one's combinableItemKey equals the other's key.
        return Left.combinableItemKey == Right.key || Left.key == Right.combinableItemKey;
    }
}
