/*
 * Drives the roof scene. Initialize chooses one of three setups from save flags: returning from
 * the cage, roof already done, or first visit. LevelStarted runs the intro cutscene only on a
 * first visit. Start caches named scene objects through Identity and starts three endless cloud
 * tweens, while Update toggles random lights. The handler methods toggle objects, set save flags
 * and load the Cage or House scene.
 */
using System.Collections;
using UnityEngine;

internal class SceneRoof : SceneScript
{
    public const string FromCage_Key = "FromCage";
    private const string RoofDone_Key = "RoofDone";
    private const string GotCapsuleFromVent_Key = "GotCapsuleFromVent";
    /// <summary>
    /// Seconds one cloud takes to cross the sky, drawn at random from 100 to 200 for each pass.
    /// </summary>
    private const float Min_Cloud_Time = 100;
    private const float Max_Cloud_Time = 200;
    /// <summary>
    /// Range in seconds between two light toggles.
    /// </summary>
    private const float Min_Light_Change = 2;
    private const float Max_Light_Change = 6;
    private Transform abr1;
    private Transform abr2;
    private Transform abr3;
    private Transform back2;
    private float lastLightChangeTime;
    private float lightChangeDelay = Min_Light_Change;
    private GameObject jumpDown;
    private GameObject fall;
    private GameObject chatr;
    private Tweener tweener;
    /// <summary>
    /// Ensures the capsule drop in CapsuleHandOn happens only once.
    /// </summary>
    private bool holeSpawn;

    private void Start()
    {
        // One tweener serves the cloud loops and the capsule drop.
        tweener = Tweener.Create(gameObject);

        back2 = Identity.GetObject<Transform>("Back2");
        abr1 = Identity.GetObject<Transform>("Abr1");
        abr2 = Identity.GetObject<Transform>("Abr2");
        abr3 = Identity.GetObject<Transform>("Abr3");
        jumpDown = Identity.GetObject("JumpDown");
        fall = Identity.GetObject("Fall");
        chatr = Identity.GetObject("Chatr");

        // The umbrella animation object stays hidden until LabePoshtBoom shows it.
        chatr.SetActive(false);
        MoveAbr1();
        MoveAbr2();
        MoveAbr3();
    }

    private void Update()
    {
        // Every 2 to 6 seconds, one random child of Back2 is flipped on or off. The integer
        // Random.Range excludes its upper bound, so the index runs from 0 to childCount-1.
        if (Time.time - lastLightChangeTime >= lightChangeDelay)
        {
            lastLightChangeTime = Time.time;
            lightChangeDelay = Random.Range(Min_Light_Change, Max_Light_Change);
            var item = back2.GetChild(Random.Range(0, back2.childCount));
            item.gameObject.SetActive(!item.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Intro timeline: the fall animation and its sound start, the rope appears at 9.7 s, and the
    /// player is revealed later.
    /// </summary>
    private IEnumerator RunCutScene()
    {
        MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(fall.transform, "Roof/khordane zamin bakhtak");
        fall.SetActive(true);

        yield return new WaitForSeconds(9.7f);

        Identity.GetObject("Rope", true).SetActive(true);
        Identity.GetObject("Tanab", true).SetActive(true);

        // The wait is measured so the total elapsed time is the animation length minus 1 s (9.7 +
        // Duration - 10.7). With a 15 s animation, the player appears at 14 s and TanabSprite at
        // 15 s.
        yield return new WaitForSeconds(fall.GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("fly_out_of_cage").Duration - 10.7f);

        Destroy(fall);
        // The player was hidden in the first-visit branch of Initialize and is shown again here.
        GameController.Player.gameObject.SetActive(true);
        Identity.GetObject("Daman", true).SetActive(true);
        MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;

        yield return new WaitForSeconds(1.0f);

        Identity.GetObject("TanabSprite", true).SetActive(true);

        yield return new WaitForSeconds(1.5f);
    }

    private void DoorLockInteract()
    {
        Identity.GetObject("DoorLock").SetActive(false);
        Identity.GetObject("CageDoor", true).SetActive(true);
    }

    private void CageDoorInteract()
    {
        SceneLoader.LoadLevel(Constants.Scene_Cage);
    }

    private void MoveAbr1()
    {
        // Each pass resets the cloud to x=90 and tweens it to the mirrored x=-90. Completion calls
        // the method again, so the cloud loops for as long as the scene lives.
        abr1.position = new Vector3(90, abr1.position.y, abr1.position.z);
        var position = abr1.position;
        position.x *= -1;

        tweener.MoveTo(abr1, Random.Range(Min_Cloud_Time, Max_Cloud_Time), position).Complete(() => MoveAbr1());
    }

    private void MoveAbr2()
    {
        abr2.position = new Vector3(90, abr2.position.y, abr2.position.z);
        var position = abr2.position;
        position.x *= -1;

        tweener.MoveTo(abr2, Random.Range(Min_Cloud_Time, Max_Cloud_Time), position).Complete(() => MoveAbr2());
    }

    private void MoveAbr3()
    {
        abr3.position = new Vector3(90, abr3.position.y, abr3.position.z);
        var position = abr3.position;
        position.x *= -1;

        tweener.MoveTo(abr3, Random.Range(Min_Cloud_Time, Max_Cloud_Time), position).Complete(() => MoveAbr3());
    }

    private IEnumerator LabePoshtBoom(Transform Sender)
    {
        // Unless the player already stands at waypoint 2, they walk there and get 2 seconds to
        // arrive.
        if (GameController.Player.Movement.CurrentWaypointIndex != 2)
        {
            GameController.Player.Movement.MoveToWaypoint(2);

            yield return new WaitForSeconds(2.0f);
        }

        GameController.Player.gameObject.SetActive(false);
        chatr.SetActive(true);
        MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(GameController.Player.transform, "Roof/Umbrella1");

        // Waits the full umbrella animation before saving. Once RoofDone is saved, a later
        // Initialize takes the roof-done branch.
        yield return new WaitForSeconds(chatr.GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("fly_with_umbrella").Duration);

        GameSaveSystem.Instance.SetBool(RoofDone_Key, true);
        SceneLoader.LoadLevel(Constants.Scene_House);
    }

    private void CapsuleHandOn(Transform Sender)
    {
        if (!holeSpawn)
        {
            // On the first call only, the sender drops 1 unit left and 2.7 down over 0.1 s. After
            // that, the capsule's tap and interact keys are switched.
            tweener.MoveTo(Sender.transform, 0.1f, new Vector3(Sender.position.x - 1, Sender.position.y - 2.7f, Sender.position.z)).Complete(() =>
            {
                var capsule = Identity.GetObject<MonolougeItem>("Capsule");
                capsule.TapKey = "Surakh";
                capsule.InteractKeys = new string[] { "UseSurakh", "Act1Surakh" };
            });

            holeSpawn = true;
        }
        else if (GameSaveSystem.Instance.GetBool(RoofDone_Key, false))
        {
        }
    }

    private void VentExitInteract()
    {
        // Activates the waypoint and its custom move animation, and leaves the FromAirDuct flag
        // for the house scene.
        GameController.Player.Movement.SetWaypointActive(true, "01");
        GameController.Player.Movement.GetWaypoint("1").CustomMoveAnimation.enabled = true;
        GameSaveSystem.Instance.SetBool(SceneHouse.FromAirDuct_Key, true);

        // Both the walk back and the camera fade start together after 0.2 s.
        DelayedCall(0.2f, () => GameController.Player.Movement.MoveToPrevWaypoint(1));
        DelayedCall(0.2f, () => MonoBehaviourInstance<CameraController>.Instance.FadeOut(1));
    }

    private void VentReachHandler()
    {
        MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("Player"), "Roof/Umbrella1");
        SceneLoader.LoadLevel(Constants.Scene_House);
    }

    public override void LevelStarted()
    {
        // Neither flag set means a first visit, which is the only case that plays the cutscene.
        if (!GameSaveSystem.Instance.GetBool(FromCage_Key, false) && !GameSaveSystem.Instance.GetBool(RoofDone_Key, false))
        {
            StartCoroutine(RunCutScene());
        }
    }

    public override void Initialize()
    {
        // FromCage is reset as soon as it is read, so this setup applies to one load only.
        if (GameSaveSystem.Instance.GetBool(FromCage_Key, false))
        {
            GameSaveSystem.Instance.SetBool(FromCage_Key, false);
            Destroy(fall);
            Destroy(jumpDown);
            Identity.GetObject("Capsule").SetActive(false);
            GameController.Player.Movement.CurrentWaypointName = "1";
            MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;
        }
        else if (GameSaveSystem.Instance.GetBool(RoofDone_Key, false))
        {
            // GotCapsuleFromVent keeps the capsule from entering the inventory more than once
            // across loads.
            if (!GameSaveSystem.Instance.GetBool(GotCapsuleFromVent_Key, false))
            {
                MonoBehaviourInstance<Inventory>.Instance.AddItem("Capsule", string.Empty, string.Empty, "InvCapsul");
                GameSaveSystem.Instance.SetBool(GotCapsuleFromVent_Key, true);
            }

            Destroy(fall);
            Identity.GetObject<Transform>("Capsule").GetChild(0).gameObject.SetActive(false);

            MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;
            GameController.Player.Movement.CurrentWaypointName = "1";
            GameController.Player.gameObject.SetActive(false);

            jumpDown.GetComponent<SkeletonAnimation>().AnimationName = "cooler_down";
            // The player stays hidden for exactly the length of cooler_down. Then jumpDown is
            // removed and the player is shown.
            DelayedCall(jumpDown.GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("cooler_down").Duration, () =>
            {
                Destroy(jumpDown);
                GameController.Player.gameObject.SetActive(true);
            });

            Identity.GetObject<MonolougeItem>("Capsule").enabled = false;
        }
        else
        {
            // First visit: the cutscene objects stay, the player is hidden until RunCutScene
            // reveals them, and the door lock and vent exit cannot be touched.
            Destroy(jumpDown);
            GameController.Player.Movement.CurrentWaypointName = "1";
            Identity.GetObject<Collider>("DoorLock").enabled = false;
            Identity.GetObject<Collider>("VentExit").enabled = false;
            GameController.Player.gameObject.SetActive(false);
        }
    }

    public void DamanTanabCombinPopUpComplete()
    {
        MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done", false, null);
        MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("32");
    }

    private void InventoryItemDaman()
    {
        MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject("Daman").transform, "Roof/bardashtan lebas va tanab");
    }
}
