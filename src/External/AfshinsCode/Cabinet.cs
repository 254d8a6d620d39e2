/*
 * Opens a top and a bottom cabinet that share one pair of hatch fields and one Opening state.
 * OpenTopCabinet or OpenBottomCabinet starts a coroutine that turns that cabinet's lock 90 degrees
 * and waits a second. It then points the hatch fields at that cabinet and sets Opening. Update
 * slides the hatches apart each frame until the left clip rect passes 0.7. Afterwards the top
 * cabinet enables the suit and broadcasts when it is grabbed. The bottom cabinet enables a
 * gun-and-capsule item whose grab drops the capsule and gun as physics bodies. Because the hatch
 * fields are shared, only one cabinet's hatches animate at a time.
 */
using System.Collections;
using UnityEngine;

internal class Cabinet : MonoBehaviour
{
	private const float OPENING_SPEED = 0.02f;
	private const string TOP_CABINET = "Top";
	private const string BOTTOM_CABINET = "Bottom";

	private enum State
	{
		Opening,
		Idle
	}
	
	private State _currentState;
	private float _hatchWidth;
	private Transform _leftHatch;
	private Transform _rightHatch;

	//Top cabinet
	private InventoryItem _suit;
	
	//Bottom cabinet
	private Interactive _gunAndCapsule;

	private Tweener tweener;

	private void Start()
	{
		tweener = Tweener.Create(gameObject);
		_currentState = State.Idle;
		// The width comes from the bottom-left hatch sprite (twice its x extent) and is used for
		// both cabinets' hatches.
		_hatchWidth = Identity.GetObject<tk2dClippedSprite>("HatchesBottomLeft").GetBounds().extents.x * 2f;
		_suit = Identity.GetObject<InventoryItem>("Suit");
		_gunAndCapsule = Identity.GetObject<Interactive>("GunAndCapsule");
		_gunAndCapsule.Grab += gunAndCapsuleGrabHandler;
	}

	private void Update()
	{
		if (_currentState == State.Opening)
		{
			// Each frame the left clip rect shifts by +0.02 while its transform moves left by 0.02
			// × hatch width. The right hatch mirrors both. The step is fixed per frame.
			AnimationUtils.TranslateClipRect(_leftHatch.GetComponent<tk2dClippedSprite>(), OPENING_SPEED, 0f);
			_leftHatch.Translate(-OPENING_SPEED * _hatchWidth, 0f, 0f);
			AnimationUtils.TranslateClipRect(_rightHatch.GetComponent<tk2dClippedSprite>(), -OPENING_SPEED, 0f);
			_rightHatch.Translate(OPENING_SPEED * _hatchWidth, 0f, 0f);
			// Only the left hatch is checked. If its clip x starts at 0, it passes 0.7 after 36
			// frames (0.72 / 0.02).
			if (_leftHatch.GetComponent<tk2dClippedSprite>().ClipRect.x > 0.7)
			{
				_currentState = State.Idle;
			}
		}
	}

	private void gunAndCapsuleGrabHandler()
	{
		_gunAndCapsule.transform.Translate(0f, 0f, -3f);
		// Removes the combined item's box collider and pushes it 3 units back on z before the two
		// parts drop.
		Destroy(_gunAndCapsule.GetComponent<BoxCollider>());
		Drop(Identity.GetObject("Capsule"), 0f);
		Drop(Identity.GetObject("Gun"), 0f);
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(GameObject.Find("Cabinet").transform, "DressingRoom/oftadane aslahe", 0f);
	}

	private void Drop(GameObject target, float angularV)
	{
		target.AddComponent<Rigidbody>();
		// Freezing z position and x/y rotation keeps each dropped part moving in the x–y plane. It
		// can spin only about z, at angularV, which both callers pass as 0.
		target.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		target.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, angularV);
		target.GetComponent<Collider>().enabled = true;
		target.GetComponent<InventoryItem>().enabled = true;
	}
	
	private IEnumerator TopCabinetAnimation()
	{
		// Yielding the WaitForSeconds from PlayLockAnimation makes the hatches wait out the lock's
		// 1 s turn.
		yield return PlayLockAnimation(TOP_CABINET);
		StartOpening(TOP_CABINET);
		_suit.enabled = true;
		_suit.GrabCompleted += SuitGrabCompleteHandler;
	}

	private void SuitGrabCompleteHandler()
	{
		// The handler removes itself before broadcasting, so each subscription broadcasts
		// "PlayerSuitedUp" once.
		_suit.GrabCompleted -= SuitGrabCompleteHandler;
		Messenger.Broadcast("PlayerSuitedUp", false);
		_suit = null;
	}

	private IEnumerator BottomCabinetAnimation()
	{
		yield return PlayLockAnimation(BOTTOM_CABINET);
		StartOpening(BOTTOM_CABINET);
		_gunAndCapsule.enabled = true;
	}

	private WaitForSeconds PlayLockAnimation(string cabinet)
	{
		tweener.RotateTo(Identity.GetObject<Transform>(cabinet + "Lock"), 1f, new Vector3(0f, 0f, 90f));

		return new WaitForSeconds(1f);
	}
	
	private void StartOpening(string cabinet)
	{
		// Object names are built from the cabinet string, so "Top" gives "HatchesTopLeft" and
		// "HatchesTopRight", and the lock is "TopLock".
		_leftHatch = Identity.GetObject<Transform>("Hatches" + cabinet + "Left");
		_rightHatch = Identity.GetObject<Transform>("Hatches" + cabinet + "Right");
		_currentState = State.Opening;
	}

	public void OpenTopCabinet()
	{
		StartCoroutine(TopCabinetAnimation());
	}

	public void OpenBottomCabinet()
	{
		StartCoroutine(BottomCabinetAnimation());
	}
}
