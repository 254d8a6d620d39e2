/*
 * Drives a character with the gun and Gun2 children under this object. GetTheGun shows the gun and
 * flies the character along its active path. It then parents the gun to the character, and
 * FlyBackward flips it, flies the path in reverse and returns the gun to this object. GetMobile
 * flies "ToghiGetMobile", shows the mobile and unlocks the player, then flies "ToghiFlyOut" and
 * finally enables Gun2. GoTheHell hides the character and enables Gun2 at once. Grabbing Gun2
 * broadcasts "GotTheGun".
 */
using UnityEngine;

internal class Toghi : MonoBehaviour
{
	private GameObject _gun;
	private GameObject _toghi;
	private AnimationController _animation;

	private void Start()
	{
		_gun = transform.FindChild("Gun").gameObject;
		_toghi = transform.FindChild("Toghi").gameObject;
		_animation = _toghi.GetComponent<AnimationController>();
		transform.FindChild("Gun2").GetComponent<Interactive>().Grab += GrabGunHandler;
	}

	private void GrabGunHandler()
	{
		// The handler unsubscribes before broadcasting, so "GotTheGun" is sent for the first grab
		// only.
		transform.FindChild("Gun2").GetComponent<Interactive>().Grab -= GrabGunHandler;
		Messenger.Broadcast("GotTheGun", false);
	}
	
	public void GoTheHell()
	{
		_toghi.SetActive(false);
		transform.FindChild("Gun2").GetComponent<Interactive>().enabled = true;
	}
	
	public void GetMobile()
	{
		_animation.PlayClip("IdleToFly").Complete(delegate
		{
			_animation.PlayClip("Fly", true);
			_toghi.GetComponent<MoveToPathItween>().activePath = "ToghiGetMobile";
			_toghi.GetComponent<MoveToPathItween>().MoveToPath(delegate {
				_toghi.transform.FindChild("Mobile").gameObject.SetActive(true);
				GameController.Player.PlayClip("ShowMobile2", false);
				GameController.Player.Locked = false;
				_toghi.GetComponent<MoveToPathItween>().activePath = "ToghiFlyOut";
				_toghi.GetComponent<MoveToPathItween>().MoveToPath(delegate
				{
					transform.FindChild("Gun2").GetComponent<Interactive>().enabled = true;
				});
			});
		});
	}
	
	public void GetTheGun()
	{
		_gun.SetActive(true);
		_animation.PlayClip("IdleToFly").Complete(delegate {
			_animation.PlayClip("Fly", true);
			// MoveToPath follows whatever activePath is currently set; GetMobile sets its own
			// paths before moving.
			_toghi.GetComponent<MoveToPathItween>().MoveToPath(delegate {
				_animation.PlayClip("FlyToIdle").Complete(delegate {
					// While parented to the character, the gun follows it during the backward
					// flight, until FlyBackward parents it back to this object.
					_gun.transform.parent = _toghi.transform;
					FlyBackward();
				});
			});
		});
	}
	
	private void FlyBackward()
	{
		// Mirrors x to face the other way. The second flip at the end multiplies by −1 again,
		// restoring the original scale.
		_toghi.transform.localScale = _toghi.transform.localScale.MulVec(-1, 1, 1);
		_animation.PlayClip("IdleToFly").Complete(delegate {
			_animation.PlayClip("Fly", true);
			_toghi.GetComponent<MoveToPathItween>().MoveReversed(delegate {
				_animation.PlayClip("FlyToIdle").Complete(delegate {
					_gun.transform.parent = transform;
					_toghi.transform.localScale = _toghi.transform.localScale.MulVec(-1, 1, 1);
					_animation.PlayClip("Idle");
				});
			});
		});
	}
}
