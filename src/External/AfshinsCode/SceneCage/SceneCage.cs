/*
 * Sets up and scripts the cage level according to a State saved as an int under "CageDone".
 * FromAir, the default, hides Gun2 and pushes the player forward on z. It then plays a comic
 * followed by a fall in which the roof breaks, feathers play and Toghi takes the gun. Other states
 * start with the roof already broken and the puzzle objects hidden. They hide Toghi when AllDone,
 * or send it away when the ToghiGone flag is saved. The remaining methods react to interactions
 * with seeds, mobile, grease, stick and roof hole. Leaving through the fade-out or the roof hole
 * saves a state and loads the roof scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class SceneCage : SceneScript
{
	/// <summary>
	/// Save key for State as an int. It is read in Initialize and written when leaving.
	/// </summary>
	private const string State_Key = "CageDone";
	
	/// <summary>
	/// Stored as ints, so the order matters: FromAir = 0 is what Initialize gets when nothing is
	/// saved, FromRoof = 1, AllDone = 2.
	/// </summary>
	private enum State
	{
		FromAir,
		FromRoof,
		AllDone
	}
	
	/// <summary>
	/// Set when the mobile is used. On a later non-FromAir entry it makes Toghi leave through
	/// GoTheHell, unless the state is AllDone.
	/// </summary>
	public const string ToghiGone_Key = "ToghiGone";
	private const float LEVEL_LEFT = -32f;
	private const float LEVEL_RIGHT = 32f;

	private GameObject _brokenRoof;
	/// <summary>
	/// Loaded in Initialize and kept so CageLeaveCallback can save it back. It is raised to AllDone
	/// when the inventory holds GunCapsule.
	/// </summary>
	private State state;

	private void Start()
	{
		_brokenRoof = Identity.GetObject("BrokenPortal");
		_brokenRoof.SetActive(false);
		// Music autoplay is off; the FromAir branch starts the music only after the comic
		// finishes.
		MonoBehaviourSingleton<SoundSystem>.Instance.AutoPlayMusic = false;
	}

	private IEnumerator PlayFallSequence()
	{
		yield return new WaitForSeconds(2f);
		GameController.Player.gameObject.SetActive(true);
		// The player stays locked through the Fall clip and is unlocked, with the hint icon shown,
		// only when the clip completes.
		GameController.Player.PlayClip("Fall", false).Complete(delegate
		{
			GameController.Player.Locked = false;
			MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;
		});
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("Player"), "Cage/BakhtakFalling2", 0f);
		// Both delays are counted from the start of the Fall clip: the roof breaks at 0.1 s and
		// the impact animations start at 1 s.
		DelayedCall(0.1f, delegate
		{
			BreakTheRoof();
			MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX("BrokenPortal", "Cage/BreakingRoof", 0f);
		});
		DelayedCall(1f, PlayDropImpactAnimations);
	}

	private void Gun2Interact()
	{
		MonoBehaviourInstance<Inventory>.Instance.DeleteItem("Capsule");
		MonoBehaviourInstance<Inventory>.Instance.DeleteItem("Gun");
		Identity.GetObject("Gun2").SetActive(false);
		// Capsule and Gun are replaced by a single "GunCapsule" item, the name CageLeaveCallback
		// checks with HasItem.
		MonoBehaviourInstance<Inventory>.Instance.AddItem("GunCapsule", "Charger", string.Empty, "InvGunCapsul");
	}

	private void BreakTheRoof()
	{
		Identity.GetObject("HaleRoof").SetActive(false);
		_brokenRoof.SetActive(true);
		// In FromAir the player first gets +20 on z in Initialize, so after this −30 the net shift
		// is −10. Other entries apply only the −30.
		GameController.Player.transform.position = GameController.Player.transform.position.AddZ(-30f);
	}

	private void CageLeaveCallback()
	{
		MonoBehaviourInstance<CameraController>.Instance.FadeOut(0.8f).Complete(delegate
		{
			// These writes run inside the fade-out completion, just before the roof scene loads.
			GameSaveSystem.Instance.SetBool(SceneRoof.FromCage_Key, true);
			if (MonoBehaviourInstance<Inventory>.Instance.HasItem("GunCapsule"))
			{
				state = State.AllDone;
			}
			// Entering FromRoof (1) and leaving without GunCapsule saves 1 again; leaving with it
			// saves 2 (AllDone).
			GameSaveSystem.Instance.SetInt(State_Key, (int)state);
			SceneLoader.LoadLevel(Constants.Scene_Roof);
		});
	}

	private void PlayDropImpactAnimations()
	{
		Identity.GetObject<tk2dSpriteAnimator>("Feathers1").Play();
		Identity.GetObject<tk2dSpriteAnimator>("Feathers2").Play();
		Identity.GetObject<Toghi>("Toghi").GetTheGun();
	}

	private void MobileUseCallback()
	{
		GameSaveSystem.Instance.SetBool(ToghiGone_Key, true);
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1Mobile");
		GameController.Player.Movement.Direction = 1;
		// The player is turned to Direction 1 for the ShowMobile clip. Toghi's GetMobile starts
		// only when that clip completes.
		GameController.Player.PlayClip("ShowMobile", false).Complete(delegate
		{
			Identity.GetObject<Toghi>("Toghi").GetMobile();
		});
	}

	private void SeedsSpot(Transform Sender)
	{
		Identity.GetObject("DuneAfterSpot", true).SetActive(true);
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("SeedsSpot"), "Cage/Seeds", 0f);
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("Player"), "Cage/Souting", 0f);
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("Pigeon1"), "Cage/BirdFly2", 0f);
		PlayFeedingSequence(Sender);
		// Grease becomes enabled as an inventory item, but its Interactive is turned off while its
		// MonolougeItem is turned on.
		Identity.GetObject<InventoryItem>("Grease").enabled = true;
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1Doone");
		GameObject grease = Identity.GetObject("Grease");
		grease.GetComponent<Interactive>().enabled = false;
		grease.GetComponent<MonolougeItem>().enabled = true;
	}

	private void PlayFeedingSequence(Transform Sender)
	{
		Pigeon pigeon1 = Identity.GetObject<Pigeon>("Pigeon1");
		Pigeon pigeon2 = Identity.GetObject<Pigeon>("Pigeon2");
		GameController.Player.PlayClip("Whistle", false);
		DelayedCall(0.5f, delegate
		{
			// For example, a Sender at (10, 4, 0) sends pigeon1 to (13, 3, -0.1) and pigeon2 to
			// (11, 2.5, -0.2), half a second after the whistle.
			pigeon1.GetTheSeeds(new Vector3(Sender.position.x + 3f, Sender.position.y - 1f, Sender.position.z - 0.1f));
			pigeon2.GetTheSeeds(new Vector3(Sender.position.x + 1f, Sender.position.y - 1.5f, Sender.position.z - 0.2f));
		});
		// At 2.5 s the player dodges and is unlocked only when the Dodge clip completes.
		DelayedCall(2.5f, delegate
		{
			GameController.Player.PlayClip("Dodge", false).Complete(delegate
			{
				GameController.Player.Locked = false;
			});
		});
	}

	private void RoofHoleBack(Transform Sender)
	{
		// Input stays blocked through the Fly clip. FromRoof is saved and the roof scene loaded
		// only when the clip completes.
		InputManager.SetAllowAll(false);
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1Exit");
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("Player"), "Cage/BakhtakFly", 0f);
		GameController.Player.SetZ(6f);
		GameController.Player.PlayClip("Fly", false).Complete(delegate
		{
			GameSaveSystem.Instance.SetInt(State_Key, (int)State.FromRoof);
			SceneLoader.LoadLevel(Constants.Scene_Roof);
		});
	}

	private void ToghiHandOn(Transform Sender)
	{
		Sender.GetComponent<AnimationController>().PlayClip("Attack");
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("Toghi"), "Cage/Nocking", 0f);
	}

	private void ToghiHandOff(Transform Sender)
	{
		Sender.GetComponent<AnimationController>().PlayClip("Idle");
	}

	/// <summary>
	/// Plays the one-shot "idle 2 awake" transition and waits for its duration, looked up in the
	/// skeleton data. It then loops "awake". The HandOff methods run the reverse path back to a
	/// looping "idle". The Kaftar1 and Kaftar4 variants repeat the same steps.
	/// </summary>
	private IEnumerator KaftarHandOn(Transform Sender)
	{
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle 2 awake", false);
		yield return new WaitForSeconds(Sender.GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("idle 2 awake").Duration);
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "awake", true);
	}
	
	private IEnumerator KaftarHandOff(Transform Sender)
	{
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "awake 2 idle", false);
		yield return new WaitForSeconds(Sender.GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("awake 2 idle").Duration);
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle", true);
	}

	private IEnumerator Kaftar1HandOn(Transform Sender)
	{
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle 2 awake", false);
		yield return new WaitForSeconds(Sender.GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("idle 2 awake").Duration);
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "awake", true);
	}
	
	private IEnumerator Kaftar1HandOff(Transform Sender)
	{
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "awake 2 idle", false);
		yield return new WaitForSeconds(Sender.GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("awake 2 idle").Duration);
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle", true);
	}
	
	private IEnumerator Kaftar4HandOn(Transform Sender)
	{
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle 2 awake", false);
		yield return new WaitForSeconds(Sender.GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("idle 2 awake").Duration);
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "awake", true);
	}
	
	private IEnumerator Kaftar4HandOff(Transform Sender)
	{
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "awake 2 idle", false);
		yield return new WaitForSeconds(Sender.GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("awake 2 idle").Duration);
		Sender.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle", true);
	}

	private void StickGreaseCombinPopUpComplete()
	{
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1Wood");
		// After the grease and stick combine, FeatherSpot accepts "Grease_Stick" and carries the
		// message name "Grease_StickOnPar", matching the method of that name below.
		Identity.GetObject<InventoryUseTarget>("FeatherSpot").ItemToUse = "Grease_Stick";
		Identity.GetObject<InventoryUseTarget>("FeatherSpot").MessageName = "Grease_StickOnPar";
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("27");
	}

	private void GreaseInteract()
	{
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1Grease");
	}

	private void StickOnPar()
	{
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1Par");
	}

	private void Grease_StickOnPar()
	{
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act2Par");
		// Uses the "ParStickCombinPopUp" prefab preloaded in Initialize's FromAir branch, with
		// this scene's transform as sender.
		PopUp popUp = ResourcesManager.LoadPopup("ParStickCombinPopUp").GetComponent<PopUp>();
		popUp.sender = transform;
		popUp.IsCombinePopup = true;
	}

	private void ParStickCombinPopUpComplete()
	{
		MonoBehaviourInstance<Inventory>.Instance.DeleteItem("Stick");
	}

	public override void Initialize()
	{
		// A missing key reads as 0, which is FromAir.
		state = (State)GameSaveSystem.Instance.GetInt(State_Key, 0);
		GameController.Player.Movement.CurrentWaypointName = "0";
		if (state == State.FromAir)
		{
			// On a first entry the player starts at waypoint 0 with its Leave disabled and
			// waypoint 1 inactive.
			GameController.Player.Movement.GetWaypoint("0").Leave.enabled = false;
			GameController.Player.Movement.SetWaypointActive(false, new string[]
			{
				"1"
			});
			Identity.GetObject("Gun2").SetActive(false);
			GameController.Player.transform.position = GameController.Player.transform.position.AddZ(20f);
			ResourcesManager.LoadPopupPrefab(new string[]
			{
				"ParStickCombinPopUp"
			});
			// The music and the fall sequence start only after the comic finishes.
			ComicPlayer.Instance.Play("StartOfPart2", true, null, delegate
			{
				MonoBehaviourSingleton<SoundSystem>.Instance.PlayMusic();
				StartCoroutine(PlayFallSequence());
			});
		}
		else
		{
			// Returning entries skip the fall: the roof is broken at once and the seed, feather
			// and stick puzzle objects are hidden.
			BreakTheRoof();
			Identity.GetObject("Dune").SetActive(false);
			Identity.GetObject("FeatherSpot").SetActive(false);
			Identity.GetObject("Feathers").SetActive(false);
			Identity.GetObject("Stick").SetActive(false);
			Identity.GetObject("SeedsSpot").SetActive(false);
			if (state == State.AllDone)
			{
				Identity.GetObject("Toghi").SetActive(false);
			}
			else if (GameSaveSystem.Instance.GetBool(ToghiGone_Key))
			{
				Identity.GetObject<Toghi>("Toghi").GoTheHell();
			}
			MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;
		}
		// Applied on both branches, so the player's gun is hidden in every entry to this scene.
		GameController.Player.HideGun = true;
	}
}
