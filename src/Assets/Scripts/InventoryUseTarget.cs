/*
 * Marks a drop target for one item key. On a matching drop it shows its popup, sends MessageName
 * to CallbackTarget with this transform, and removes its hint.
 */
using UnityEngine;

class InventoryUseTarget : MonoBehaviourBase {
	public string ItemToUse;
	
	public GameObject CallbackTarget;
	
	public string MessageName;
	
    public GameObject Popup;
	
    public bool enabled = true;
	
	public bool AutoRemove = true;
	
	public string hintCode = string.Empty;

    void Awake() {
        if (Popup != null) {
            ResourcesManager.LoadPopupPrefab(Popup.name);
        }
    }

	void Start() {
        // The item tag lets the drag code's tag filter accept this target.
        tag = InventoryItem.Tag_Name;

		// Without a callback target or message, the GameController receives a message named after
		// this object.
		if (CallbackTarget == null) {
            CallbackTarget = GameController.Instance.gameObject;
		}
		
		if (string.IsNullOrEmpty(MessageName)) {
			MessageName = name;
		}
	}

	public void OnTrigger() {
        if (!enabled) {
            return;
        }

        if (Popup != null) {
            ResourcesManager.LoadPopup(Popup.name, transform);
        }

        CallbackTarget.SendMessage(MessageName, transform, SendMessageOptions.DontRequireReceiver);

        if (!string.IsNullOrEmpty(hintCode)) {
            HintSystem.Instance.RemoveHint(hintCode);
        }
	}
}
