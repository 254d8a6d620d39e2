/*
 * Records the object the hand points at and caches its InventoryItem, Interactive and
 * MonolougeItem components. Hover and grab events reach whichever of these exist, and missing ones
 * are skipped.
 */
using UnityEngine;

class HandCollisionData
{
	Hand hand;
	InventoryItem item;
	Interactive interactive;
	MonolougeItem monolouge;
	public readonly GameObject Target;

	public HandCollisionData (Hand Hand, GameObject Object)
	{
		hand = Hand;
		Target = Object;
		item = Object.GetComponent<InventoryItem> ();
		interactive = Object.GetComponent<Interactive> ();
		monolouge = Object.GetComponent<MonolougeItem> ();
	}

	public InventoryItem Item {
		get { return item; }
	}

	public void Out ()
	{
		if (interactive != null)
			interactive.OnOut ();
	}

	public void Over ()
	{
		if (interactive != null)
			interactive.OnOver ();
			
	}

	/// <summary>
	/// Every component that is present gets its grab call; only the inventory item is also given
	/// the hand.
	/// </summary>
	public void Grab ()
	{
		if (item != null)
			item.OnGrab (hand);
		if (interactive != null)
			interactive.OnGrab ();
		if (monolouge != null)
			monolouge.OnGrab ();
	}

}
