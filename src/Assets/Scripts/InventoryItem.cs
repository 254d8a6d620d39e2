/*
 * Marks an object as an inventory item and routes grabs by its item type. Awake sets the shared
 * tag, registers collectables and puzzle spots for tap-and-hold, and preloads the combine popup.
 * OnGrab opens a popup for a puzzle spot. For a collectable it hands the object to the hand, and
 * OnGrabComplete then adds a copy of its data to the inventory and destroys the object.
 */
using UnityEngine;

class InventoryItem : MonoBehaviourBase {
    public enum State {
        Normal,
        Over,
        Press
    }
    
    public enum ItemType {
        Collectable,
        Interactive,
        HotSpot,
        PuzzleSpot,
		SwitchSceneTrigger,
		InInventory
    }

    public const string Tag_Name = "InventoryItem";
	
    public System.Action Grab;
	
	public System.Action GrabCompleted;

    public string key;
    
    public string combinableItemKey;
    
    public string combinePopupName;

    public ItemType itemFunction;
	
    public bool autoDisable;
	
    public bool enabled = true;

    public bool addToInventory = true;
	
	public string hintCode = string.Empty;

	public string monologeCode = string.Empty;
	
	public bool RegisterInTapAndHold = true;

	public bool HasCombinePopup {
		get { return !string.IsNullOrEmpty(combinePopupName); }
	}

	
    void Awake() {
        tag = Tag_Name;

		if (RegisterInTapAndHold) {
			if (itemFunction == ItemType.Collectable || itemFunction == ItemType.PuzzleSpot) {
				TapAndHoldSystem.Instance.RegisterObject(gameObject);
			}
		}

        if (!string.IsNullOrEmpty(combinePopupName)) {
            ResourcesManager.LoadPopupPrefab(combinePopupName);
        }
    }

    void OnGrabComplete() {
		if (addToInventory) {
	        Inventory.Instance.AddItem(this);
		}

        // Destroy waits until the end of the frame, so GrabCompleted still runs on a live object.
        Destroy(gameObject);
        
        if (GrabCompleted != null) {
        	GrabCompleted();
        }
    }
	
    public void OnGrab(Hand Hand) {
        if (!enabled) {
            return;
        }

        Tutorial tutorial = Identity.GetObject<Tutorial>("Tutorial");
        if (itemFunction == ItemType.PuzzleSpot) {
            ResourcesManager.LoadPopup(combinePopupName, transform);
        } else if (itemFunction == ItemType.Collectable) {
        	if (tutorial != null) {
                // While the tutorial waits for the capsule or the gun, only the object with that
                // exact name can be picked up. Any other collectable returns early, which also
                // skips removing its hint.
                if (tutorial.WaitForCapsul || tutorial.WaitForGUNPURe) {
                    if (tutorial.WaitForCapsul && name == "Capsule") {
                        tutorial.CapsulPickUP();
                    } else if (!tutorial.WaitForCapsul && tutorial.WaitForGUNPURe && name == "Gun"){
                        tutorial.GUNPickUP();
                    }
                    else{
                        return;
                    }
                }
        	}
			Hand.Grab(transform, OnGrabComplete);
        }

        if (!string.IsNullOrEmpty(hintCode)) {
            HintSystem.Instance.RemoveHint(hintCode);
        }
    }
}
