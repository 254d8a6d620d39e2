/*
 * Runs a lever-operated battery dispenser. Start looks up the battery, doors and lever by identity
 * and subscribes to the battery's and the lever's Grab events. A lever grab starts PullLever
 * unless a pull is already flagged. PullLever animates the lever down and back over about three
 * seconds, then calls PulledLeverHandler. Before CloseMachineryDoors has run, that handler opens
 * the doors and notifies the tutorial. Afterwards it drops the battery and makes it grabbable.
 * CloseMachineryDoors also clears the pull flag, so the lever can be pulled again.
 */
using System.Collections;
using UnityEngine;

internal class BatteryDispenser : MonoBehaviour
{
	public GameObject MachineryPopUp;

	private Interactive _lever;
	/// <summary>
	/// Blocks overlapping pulls. It is set when a pull starts and cleared only by
	/// CloseMachineryDoors, so before that the lever runs its sequence at most once.
	/// </summary>
	private bool _usedLever;
	private MachineryDoors _doors;
	private GameObject _battery;
	/// <summary>
	/// Chooses the branch in PulledLeverHandler: false opens the doors, true releases the battery.
	/// </summary>
	private bool _fixed;

	private Tweener tweener;

	private void Start()
	{
		tweener = Tweener.Create(gameObject);
		_battery = Identity.GetObject("Battery");
		_battery.GetComponent<Interactive>().Grab += BatteryGrabHandler;
		_doors = Identity.GetObject<MachineryDoors>("Doors");
		_lever = Identity.GetObject<Interactive>("Lever");
		_lever.Grab += LeverGrabHandler;
	}

	public void CloseMachineryDoors()
	{
		_doors.Close();
		_fixed = true;
		_usedLever = false;
		Identity.GetObject("Lever").GetComponent<MonolougeItem>().enabled = false;
		Identity.GetObject("Battery1").GetComponent<MonolougeItem>().enabled = false;
		Identity.GetObject("BatteryOut").GetComponent<MonolougeItem>().enabled = false;
	}
	
	private void DropBattery()
	{
		// Floating is switched off and the battery made interactive again before the tweens move
		// it.
		_battery.GetComponent<FloatingObject>().enabled = false;
		_battery.GetComponent<Interactive>().enabled = true;

		// Drops the battery to y = -7.1 over 0.5 s, keeping its x and z. At the same time it turns
		// the battery by -40.81 degrees about z.
		tweener.MoveTo(_battery.transform, 0.5f, new Vector3(_battery.transform.position.x, -7.1f, _battery.transform.position.z));
		tweener.RotateRelative(_battery.transform, 0.5f, new Vector3(0f, 0f, -40.81f));
	}

	private void LeverGrabHandler()
	{
		if (!_usedLever)
		{
			_usedLever = true;
			StartCoroutine(PullLever());
		}
		// The sound plays on every lever grab, including grabs ignored while a pull is flagged.
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("Lever"), "ToolsRoom/dastgireye makhzane batry", 0f);
	}

	private void BatteryGrabHandler()
	{
		Messenger.Broadcast("PlayerGotBattery", false);
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("UseFreeB", false, delegate
		{
			Tutorial tutorial = Identity.GetObject<Tutorial>("Tutorial");
			if (tutorial)
			{
				tutorial.InDressingRoomBeforeSoolidan2();
			}
		});
		// Deactivates the battery object once it is grabbed, after the broadcast and monologue
		// request.
		_battery.gameObject.SetActive(false);
	}
	
	private void PulledLeverHandler()
	{
		if (_fixed)
		{
			DropBattery();
			MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act3Lever", false, delegate
			{
			});
			Identity.GetObject<Interactive>("Battery").enabled = true;
			MonolougeItem monolougeItem = Identity.GetObject<MonolougeItem>("Battery");
			monolougeItem.TapKey = "FreeBattery";
			monolougeItem.InteractKeys = null;
			MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("11");
			MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("BatteryTank"), "ToolsRoom/oftadane battery 2", 0f);
			return;
		}
		_doors.Open();
		Tutorial tutorial = Identity.GetObject<Tutorial>("Tutorial");
		if (tutorial)
		{
			tutorial.InDressingRoomAfterCharge(2f);
		}
	}

	private IEnumerator PullLever()
	{
		var fromPosition = _lever.transform.position;
		var fromEuler = _lever.transform.rotation.eulerAngles;
		var toPosition = fromPosition + new Vector3(0, -6.5f, 0);
		// The target angle goes through Quaternion.Euler and back, so z is normalized to 0–360.
		// For example, a start z of 340 gives 385, which reads back as 25.
		var toEuler = Quaternion.Euler(new Vector3(fromEuler.x, fromEuler.y, fromEuler.z + 45)).eulerAngles;
		tweener.RotateTo(_lever.transform, 1f, toEuler);
		tweener.MoveTo(_lever.transform, 1f, toPosition);
		
		// The 2 s wait covers the 1 s downward tween plus 1 s held. The return tween then takes 1
		// s before the handler runs.
		yield return new WaitForSeconds(2f);

		tweener.RotateTo(_lever.transform, 1f, fromEuler);
		tweener.MoveTo(_lever.transform, 1f, fromPosition);
		
		yield return new WaitForSeconds(1f);
		
		PulledLeverHandler();
	}
}
