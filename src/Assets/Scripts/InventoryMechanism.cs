/*
 * Plays the bag's open and close animations and tracks its own isOpen flag next to Inventory's. It
 * is a plain class, so its timing coroutines run on the Inventory instance. OnClick is locked for
 * Action_Time (0.5 s) after a click, until the coroutine releases it.
 */
using System.Collections;
using UnityEngine;


class InventoryMechanism {
	private const float Action_Time = 0.5f;
	
	private tk2dSpriteAnimator animator;
	
	private bool isLock;
	
	public bool isOpen;

	public InventoryMechanism(tk2dSpriteAnimator Animator) {
		animator = Animator;
	}

	private IEnumerator ShowItems(float time) {

		// Inventory.Open runs at the start of the animation, so items show while the bag opens,
		// not after.
		Inventory.Instance.Open();
		yield return new WaitForSeconds(time);

		isOpen = true;
		isLock = false;
	}

	private IEnumerator HideItems(float time) {

		yield return new WaitForSeconds(time);
		
		isOpen = false;
		isLock = false;
	}

	public void OnClick() {
		if (isLock) {
		    return;    
		}

	    isLock = true;

	    if (Inventory.Instance.IsOpen) {
	        Inventory.Instance.Close();

			PlayClose();
			Inventory.Instance.StartCoroutine(HideItems(Action_Time));
			isOpen = false;
	    } else {
			PlayOpen();
			Inventory.Instance.StartCoroutine(ShowItems(Action_Time));
			isOpen = true;
	    }
	}

	/// <summary>
	/// CloseInventory and OpenInventory do not take the lock, so they can run while a click
	/// animation is still playing.
	/// </summary>
	public void CloseInventory() {
        if (!isOpen) {
            return;
        }

		PlayClose();
		Inventory.Instance.StartCoroutine(HideItems(Action_Time));
	}

    public void OpenInventory() {
        if (isOpen) {
            return;    
        }
		
		PlayOpen();
		Inventory.Instance.StartCoroutine(ShowItems(Action_Time));
	}
	
	private void PlayOpen() {
		animator.Play("InventoryOpen");
	}

	public void PlayClose() {
		animator.Play("InventoryClose");
	}
}
