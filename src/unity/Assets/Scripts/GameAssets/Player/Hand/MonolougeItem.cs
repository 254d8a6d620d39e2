using UnityEngine;

class MonolougeItem : MonoBehaviourBase
{
	public string TapKey;
	public string[] InteractKeys;
	string[] spokenKeys;
	int nextKey;
	bool tapDown;

	// The hand let go over the item: its interact lines are said in turn.
	public void OnGrab ()
	{
		if (!enabled || InteractKeys == null || InteractKeys.Length == 0)
			return;
		if (spokenKeys != InteractKeys) {
			spokenKeys = InteractKeys;
			nextKey = 0;
		}
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show (InteractKeys [nextKey % InteractKeys.Length]);
		nextKey++;
	}

	// A tap (touch down and up over the item, no hand out) says the tap line.
	void Update ()
	{
		if (string.IsNullOrEmpty (TapKey))
			return;
		bool over = (GameController.Player == null || GameController.Player.HandController.ActiveHand == null)
			&& MonoBehaviourSingleton<InputRay>.Instance.Transform == transform;
		if (InputManager.IsThereTouchDown)
			tapDown = over;
		if (InputManager.IsThereTouchUp) {
			if (tapDown && over)
				MonoBehaviourSingleton<MonolougeSystem>.Instance.Show (TapKey);
			tapDown = false;
		}
	}
}
