using UnityEngine;
using System.Collections;

// The component on every popup prefab's root: brings the puzzle in front of the camera and tells the scene how it ended.
public class PopUp : MonoBehaviour
{
	const float Show_Time = 0.5f;

	public enum PopupState
	{
		Hidden,
		Popping,
		Unfinised // shown and playable
	}

	public string PopupName;
	public Transform sender;
	public bool IsCombinePopup;
	public PopupState popUpState = PopupState.Hidden;

	bool shownBefore;

	public void Show()
	{
		if (popUpState != PopupState.Hidden)
		{
			return; // Already shown
		}
		popUpState = PopupState.Popping;

		GameController.Player.PopupLock(); // The game's other input is off while shown

		// Only repeat showings reset the puzzle; the first keeps the prefab's state.
		if (shownBefore)
		{
			BroadcastMessage("ResetState", SendMessageOptions.DontRequireReceiver);
		}
		shownBefore = true;

		Messenger.Broadcast(Constants.Popup_Activated, false);
		StartCoroutine(MoveInFrontOfCamera());
	}

	IEnumerator MoveInFrontOfCamera()
	{
		Vector3 from = transform.position;
		Transform cam = Camera.main.transform;
		// The loop can stop short of t = Show_Time, so the final position is set after it.
		for (float t = 0; t < Show_Time; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(from, new Vector3(cam.position.x, cam.position.y, from.z), t / Show_Time); // The camera may still be settling
			yield return null;
		}
		transform.position = new Vector3(cam.position.x, cam.position.y, from.z);
		// Set only after the move, so closing is ignored while Popping.
		popUpState = PopupState.Unfinised;
	}

	void PopUpDone()
	{
		// Combine popups send PopupName+"Complete". Others send the sender's name+"PopupDone", or
		// nothing without a sender.
		End(Constants.Popup_Done, IsCombinePopup ? PopupName + "Complete" : SenderMessage("PopupDone"));
	}

	void PopUpFail()
	{
		End(Constants.Popup_Fail, SenderMessage("PopupFail"));
	}

	// Close: for the listeners of the broadcasts the puzzle ended unfinished
	void OnMouseUpAsButton()
	{
		if (popUpState == PopupState.Unfinised)
		{
			End(Constants.Popup_Fail, SenderMessage("PopupClosed"));
		}
	}

	string SenderMessage(string Name)
	{
		return sender == null ? null : sender.name + Name;
	}

	void End(string Broadcast, string SceneMessage)
	{
		if (popUpState == PopupState.Hidden)
		{
			return; // Once per showing
		}
		// Set first so a second End in the same showing returns early.
		popUpState = PopupState.Hidden;
		// Cleared on every end, so it must be set again before each combine showing.
		IsCombinePopup = false;

		GameController.Player.PopupUnlock();
		Inventory.Instance.ClearSelection(); // The bag's item that opened the popup is no longer picked
		gameObject.SetActive(false);

		Messenger.Broadcast(Broadcast, false);
		if (SceneMessage != null)
		{
			GameController.Instance.Scene.SendMessage(SceneMessage, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Combines the two inventory items as dropping one on the other does; the new item speaks MonologueCode
	public static void CheckCombine(Transform A, Transform B, string MonologueCode)
	{
		Inventory inventory = Inventory.Instance;
		InventoryItem a = A.GetComponent<InventoryItem>();
		InventoryItem selected = inventory.SelectedItem;

		inventory.CombineMonologueCode = MonologueCode;
		inventory.SelectedItem = a;
		// A becomes selected. When the previous selection is missing or not combinable with A, B
		// is selected instead.
		if (selected == null || !Inventory.CheckCombinable(selected, a))
		{
			inventory.SelectedItem = B.GetComponent<InventoryItem>();
		}
	}
}
