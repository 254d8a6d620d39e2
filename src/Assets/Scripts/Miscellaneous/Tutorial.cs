/*
 * Runs a scripted tutorial as a timed dialogue between a speaker and the Bakhtak character, broken
 * up by guided player actions. Each dialogue line is a small method that shows one text mesh,
 * hides the other and sets the text. Stage methods queue these lines with Invoke at delays built
 * from the per-line duration arrays, then end by scheduling the next interactive step. An
 * interactive step shows a pointing hand that loops between two anchors and either raises a public
 * Wait flag or registers a callback; the matching Off or Completed method resumes the dialogue.
 * Voice playback seeks one AudioSource to per-line segments indexed by the static SpeakerCount and
 * BakhtakCount, so every jump in those counters must match the order of the recorded segments.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Needs an AudioSource on the same GameObject, reached through the legacy audio property. It also
/// looks up scene objects by name (IdentificationDevice, Suit, GunAndCapsule, Player, Jonior,
/// BagPack, IconBar, RedButton and the cabinet suit path). GameObject.Find returns null when a name
/// is absent, and the member access that follows then throws.
/// </summary>
public class Tutorial : MonoBehaviour {

    /// <summary>
    /// Index of the last Bakhtak voice segment played. BakhtakVoice increments it before reading,
    /// so Start sets it to -1 to make the first segment index 0. Later stages add to it, or assign
    /// it outright, to skip segments belonging to lines that their branch does not play.
    /// </summary>
    public static int BakhtakCount;
    /// <summary>
    /// Static flag set true while a scripted dialogue stretch runs, and false where control goes
    /// back to the player: TapOnHotSpot, the InDressingRoomBefore steps, Tut_6_169 and
    /// LastFunction. No member of this class reads it.
    /// </summary>
    public static bool IsBusy;

    /// <summary>
    /// Speaker dialogue text, one field per line, assigned in the UltraBullet region of Start. A
    /// Tut_x_N method shows LineN, where x is the stage number and N is the field number.
    /// </summary>
    private string Line0, Line1, Line2, Line3, Line4, Line5, Line6, Line7, Line8, Line9;
    private string Line10, Line11, Line12, Line13, Line14, Line15, Line16, Line17, Line18, Line19;
    private string Line20, Line21, Line22, Line23, Line24, Line25, Line26, Line27, Line28, Line29;
    private string Line30, Line31, Line32, Line33, Line34, Line35, Line36, Line37, Line38, Line39;
    private string Line40, Line41, Line42, Line43, Line44, Line45, Line46, Line47, Line48, Line49;
    private string Line50, Line51, Line52, Line53, Line54, Line55, Line56, Line57, Line58, Line59;
    private string Line60, Line61, Line62, Line63, Line64, Line65, Line66, Line67, Line68, Line69;
    private string Line70, Line71, Line72, Line73, Line74, Line75, Line76, Line77, Line78, Line79;
    private string Line80, Line81, Line82, Line83, Line84, Line85, Line86, Line87, Line88, Line89;
    private string Line90, Line91, Line92, Line93, Line94, Line95, Line96, Line97, Line98, Line99;
    private string Line100, Line101, Line102, Line103, Line104, Line105, Line106, Line107, Line108, Line109;
    private string Line110, Line111, Line112, Line113, Line114, Line115, Line116, Line117, Line118, Line119;
    private string Line120, Line121, Line122, Line123, Line124, Line125, Line126, Line127, Line128, Line129;
    private string Line130, Line131, Line132, Line133, Line134, Line135, Line136, Line137, Line138, Line139;
    private string Line140, Line141, Line142, Line143, Line144, Line145, Line146, Line147, Line148, Line149;
    private string Line150, Line151, Line152, Line153, Line154, Line155, Line156, Line157, Line158, Line159;
    private string Line160, Line161, Line162, Line163, Line164, Line165, Line166, Line167, Line168, Line169;
    private string Line170, Line171, Line172, Line173, Line174, Line175, Line176, Line177, Line178, Line179;
    private string Line180, Line181, Line182, Line183, Line184;
    /// <summary>
    /// Speaker lines that have no numbered field of their own; Tut_N0 to Tut_N20 show them. Start
    /// allocates 25 slots and assigns indexes 0 through 20.
    /// </summary>
    private string[] ExtraLines;
    /// <summary>
    /// Extra Bakhtak replies shown by Tut_BN0 to Tut_BN2. Start allocates 5 slots and assigns
    /// indexes 0 through 2.
    /// </summary>
    private string[] ExtraBakhtakLines;
    /// <summary>
    /// Bakhtak reply text. A Tut_Bx_N method shows BakhtakLineN in the text mesh that follows the
    /// player.
    /// </summary>
    private string BakhtakLine0, BakhtakLine1, BakhtakLine2, BakhtakLine3, BakhtakLine4, BakhtakLine5, BakhtakLine6, BakhtakLine7, BakhtakLine8, BakhtakLine9;
    private string BakhtakLine10, BakhtakLine11, BakhtakLine12, BakhtakLine13, BakhtakLine14, BakhtakLine15, BakhtakLine16, BakhtakLine17, BakhtakLine18, BakhtakLine19;
    private string BakhtakLine20, BakhtakLine21, BakhtakLine22, BakhtakLine23, BakhtakLine24, BakhtakLine25, BakhtakLine26, BakhtakLine27, BakhtakLine28, BakhtakLine29;
    private string BakhtakLine30, BakhtakLine31, BakhtakLine32, BakhtakLine33, BakhtakLine34, BakhtakLine35, BakhtakLine36, BakhtakLine37, BakhtakLine38, BakhtakLine39;
    private string BakhtakLine40, BakhtakLine41, BakhtakLine42;

    /// <summary>
    /// Display time in seconds for each speaker line. Stage methods add these values to SumTime to
    /// space their Invoke calls. The index follows recording order, not the LineN number: for
    /// example, Tut_1_20 fires Speaker[22] seconds after Tut_1_19. Start replaces every 0 entry
    /// with 2 seconds.
    /// </summary>
    public float[] Speaker;
    /// <summary>
    /// Display time in seconds for each Bakhtak reply, used the same way as Speaker. Entries left
    /// at 0 in the inspector become 2 seconds in Start.
    /// </summary>
    public float[] Bakhtak;

    /// <summary>
    /// Index of the last speaker voice segment played. Like BakhtakCount, it starts at -1 so that
    /// the first SpeakerVoice call plays segment 0. The dressing-room stages assign it absolute
    /// values so their audio stays aligned whatever happened earlier.
    /// </summary>
    public static int SpeakerCount = 0;


    private void Awake() {
       
    }
    /// <summary>
    /// True between TapOnHotSpot and TapOnHotSpotOff. Update only checks for a tap on Jonior while
    /// it is set, and TapOnHotSpotOff returns early while it is false, so the resume part of that
    /// step runs at most once per activation.
    /// </summary>
    private bool isInTapOnHotSpotMode = false;
    /// <summary>
    /// Text mesh for the speaker's lines, assigned in the inspector. Swipe_tut_off and
    /// GoToNaghaleOff reparent it under the player at local (0, 25, -15), so from then on it moves
    /// with the player.
    /// </summary>
    public TextMesh SpeakerTut;
    /// <summary>
    /// Text mesh for Bakhtak replies. Start creates it from BakhtakuPrefab as a child of the
    /// player, so it follows the player character.
    /// </summary>
    private TextMesh BakhtakuTut;
    public GameObject BakhtakuPrefab;
    public float TimeForEachline;
    public AudioClip[] Clips;
    /// <summary>
    /// Objects the tutorial moves to a fixed depth while a hint overlay is up. Index 0 is the
    /// player, 1 the IdentificationDevice, 2 the cabinet suit and 3 GunAndCapsule; Start fills them
    /// in this order and every step relies on it.
    /// </summary>
    private Transform[] Hand_Object_Tut;

    /// <summary>
    /// Overlays shown during the guided steps. The first is a SpriteRenderer switched through
    /// enabled (Hand_Tut, TapAndHoldToHotspot). The others are GameObjects switched with SetActive,
    /// one per step.
    /// </summary>
    public SpriteRenderer Transparent_layer;
    public GameObject Transparent_layer2;
    public GameObject Transparent_layer3;
    public GameObject Transparent_layer4;
    public GameObject Transparent_layer5;
    public GameObject Transparent_layer6;
    public GameObject Transparent_layer7;
    public GameObject Transparent_layer8;

    /// <summary>
    /// Each pointing hand has a start anchor and an end anchor. MoveObject slides the hand between
    /// the anchors' x and y and keeps the hand's own z, which the steps set to -49.
    /// </summary>
    public Transform Hand;
    public Transform EndPosHand;
    public Transform StartPosHand;

    public Transform Hand2;
    public Transform EndPosHand2;
    public Transform StartPosHand2;

    public Transform Hand3;
    public Transform EndPosHand3;
    public Transform StartPosHand3;

    
    /// <summary>
    /// The combine step uses two hands: Hand4CAP first, then Hand4GUN once CapsulPickUP runs. Their
    /// start anchors are private and are taken from Hand4StartCap and Hand4Gunstart when each
    /// animation starts.
    /// </summary>
    public Transform Hand4CAP;
    public Transform Hand4GUN;
    public Transform EndPosHand4GUN;
    private Transform StartPosHand4GUN;
    public Transform EndPosHand4CAP;
    private Transform StartPosHand4CAP;

    /// <summary>
    /// Prefabs for the inventory hints. Start instantiates them as children of the camera and
    /// stores them in Hand5 and Hand6, so they keep a fixed place in view.
    /// </summary>
    public GameObject Hand5Prefab;
    public GameObject Hand6Prefab;
    private Transform Hand5;
    private Transform Hand6;

    public Transform Hand7;
    public Transform EndPosHand7;
    public Transform StartPosHand7;

    /// <summary>
    /// Hint for the tap-and-hold step. It is only shown and hidden; no motion coroutine runs for
    /// it.
    /// </summary>
    public Transform HandHold;


    /// <summary>
    /// Positions saved before objects are moved to a fixed depth, so the Off and completion methods
    /// can put them back. Every step that moves the player overwrites BakhtakBackUpPos, so a
    /// restore returns the player to where it stood when the latest step began.
    /// </summary>
    private Vector3 deviceBackUpPos;
    private Vector3 BakhtakBackUpPos;
    private Vector3 CabinetBackUpPos;
    private Vector3 GunsBackUpPos;

    /// <summary>
    /// Running delay in seconds for the current dialogue batch. Each stage resets it (to 0, 2, 3 or
    /// a passed delay), invokes a line at SumTime and then adds that line's duration. With
    /// Speaker[1]=3 and Speaker[2]=2, Tut_0_1, Tut_0_2 and Tut_N0 fire at 0, 3 and 5 seconds.
    /// </summary>
    private float SumTime;

    /// <summary>
    /// Prepares a line for a TextMesh. DialogManager.FixNonWidthOptionalBreak handles the text
    /// first, then NBidi reorders it from logical to visual order so the right-to-left lines appear
    /// in the right order in a mesh that does no bidirectional layout itself.
    /// </summary>
    private static string ToDrawable(string text) {
        return NBidi.NBidi.LogicalToVisual(DialogManager.FixNonWidthOptionalBreak(text));
    }

    /// <summary>
    /// Allocates the line arrays, resets the voice counters, hooks the pause and resume messages,
    /// tags scene objects with Identity, spawns the Bakhtak text and the camera-bound hands, fills
    /// the dialogue, wires the hint callbacks and fills in missing durations. It must finish before
    /// any stage method runs, because all of them read the fields set here.
    /// </summary>
    void Start() {

        // Jonior's monologue item stays disabled until TapOnHotSpotOff enables it again.
        Identity.GetObject<MonolougeItem>("Jonior", false).enabled = false;
        ExtraLines = new string[25];
        ExtraBakhtakLines = new string[5];
        isInTapOnHotSpotMode = false;
        // -1 rather than 0 because SpeakerVoice and BakhtakVoice increment before indexing the
        // time tables.
        SpeakerCount = -1;
        BakhtakCount = -1;

        // On pause, only audio that is actually playing is paused, and isAudioPlaying records
        // this. The resume handler therefore restarts only audio that the pause interrupted, not a
        // clip that had already stopped.
        Messenger.AddListener(Constants.Game_Paused, new Callback(() => {
            if (audio.isPlaying) {
                isAudioPlaying = true;
                audio.Pause();
            }
        }));
        // Clears the flag before resuming, so a second resume message without a pause in between
        // does nothing.
        Messenger.AddListener(Constants.Game_Played, new Callback(() => {
            if (isAudioPlaying) {
                isAudioPlaying = false;
                audio.Play();
            }
        }));
        // Each delegate is created once and kept in a field, so the same object can be passed to
        // both AddListener and RemoveListener.
        popupOpenedCallback = new Callback(PopUpOpened);
        popupDoneCallback = new Callback(PopUpCompleted);
        tapAndHoldCallback = new Callback(TapAndHoldCompleted);

        // Identity components are added at runtime and given names, so Identity lookups by name,
        // like the Jonior lookup above, can find these objects.
        GameObject identificationDevice;
        identificationDevice = GameObject.Find("IdentificationDevice");
        MonoBehaviour.print(identificationDevice);
        identificationDevice.AddComponent<Identity>();
        identificationDevice.GetComponent<Identity>().SetName("IdentificationDevice");
        GameObject.Find("Suit").AddComponent<Identity>().SetName("Suit");
        GameObject.Find("GunAndCapsule").AddComponent<Identity>().SetName("GunAndCapsule");
        Transform TempTransform;

        // Spawns the Bakhtak text mesh and parents it to the player at local (0, 15, -2), above
        // the player's origin. FontStrock.Initiate is called only after parenting and positioning
        // are done.
        TempTransform = (Instantiate(BakhtakuPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject).GetComponent<Transform>();
        TempTransform.parent = GameController.Player.transform;
        TempTransform.localPosition = new Vector3(0, 15, -2);
        BakhtakuTut = TempTransform.GetComponent<TextMesh>();
        TempTransform.GetComponent<FontStrock>().Initiate();


        // The inventory hint hands are parented to the camera at fixed local offsets, so they stay
        // at the same spot on screen while the camera moves.
        TempTransform = (Instantiate(Hand5Prefab, new Vector3(0, 0, 0), Hand5Prefab.transform.rotation) as GameObject).GetComponent<Transform>();
        TempTransform.parent = CameraController.Instance.transform;
        TempTransform.localPosition = new Vector3(-36.05527f, 19.70639f, 0f);
        Hand5 = TempTransform;

        TempTransform = (Instantiate(Hand6Prefab, new Vector3(0, 0, 0), Hand5Prefab.transform.rotation) as GameObject).GetComponent<Transform>();
        TempTransform.parent = CameraController.Instance.transform;
        TempTransform.localPosition = new Vector3(-25, 20, 0);
        Hand6 = TempTransform;

        // The order of this array is relied on by index everywhere, so a change here must change
        // every use of Hand_Object_Tut as well.
        Hand_Object_Tut = new Transform[4];
        Hand_Object_Tut[0] = GameObject.Find("Player").transform;
        Hand_Object_Tut[1] = GameObject.Find("IdentificationDevice").transform;
        Hand_Object_Tut[2] = GameObject.Find("SceneObjects/Cabinet/Items/Suit").transform;
        Hand_Object_Tut[3] = GameObject.Find("GunAndCapsule").transform;

        #region UltraBullet
        // Assignment follows the order of the conversation, so ExtraLines and BakhtakLine entries
        // sit between the LineN fields at the point where they are spoken.
        Line0 = "سوسمارپدرِ سمسارمادر...";
        Line1 = "زود باش اون تنِ لش \u200Cتو، بکش رو نقاله\u200Cی عزیز من...";
        Line2 = "تا زحمت بردن\u200Cات رو بکشه...";
        ExtraLines[0] = "کول به سرِ پشمک به بغل!";
        BakhtakLine0 = "ببخشید با منین؟";
        Line3 = "با تو؟";
        Line4 = "نه!";
        Line5 = "آره! با تو هم هستم کمر پشموی\u200Cِ کله فله\u200C!...";
        Line6 = "امروز روز جهانی بچه ننه\u200Cهاس نه؟...";
        Line7 = "این\u200C جا با کلاس مِلاسات فرق داره بچه \u200Cجون. ...";
        Line8 = " این\u200Cجا میدون جنگه!...";
        ExtraLines[1] = "این\u200Cجا بچه ننه لازم نداره، سرباز لازم داره... ";
        ExtraLines[2] = "فهمیدی پیخموله\u200Cی استولوک\u200Cکِش؟";
        BakhtakLine1 = "بله!";
        Line9 = "آها حالا شد...";
        Line10 = "یالا اون دست دراز بی\u200Cمصرف\u200Cتو بکش،...";
        Line11 = "بذار رو دکمه\u200Cی قرمزی که جلوی چشای کورته!";
        Line12 = "پس بلدی اون سُم زشت\u200Cتو تکون بدی!...";
        Line13 = "قیافه\u200Cی کثیفتو تو مونیتور نیگا کن!... ";
        Line14 = "این قیافه\u200Cی یه بچه ننه است...";
        Line15 = "می\u200Cدونی عاقبت بچه ننه\u200Cها تو میدون جنگ چیه؟";
        BakhtakLine2 = "بله!";
        Line16 = "\u200Cبله\u200Cی خالی نداریم دماغ قالی\u200Cِ کله تِرمالی!...";
        Line17 = " بله قربان بله!";
        BakhtakLine3 = "بله قربان بله!";
        Line18 = "معلومه که نمی\u200Cدونی عاقبت\u200Cشون چیه!... ";
        Line19 = "بچه ننه\u200Cها تو جنگ جِر می\u200Cخورن!... ";
        Line20 = "مثه کاغذ ساندویچ...!";
        Line21 = "واسه این که جر نخوری نعش\u200Cتو تکون بده...";
        Line22 = "ببینم چقدر سریع می\u200Cتونی این سطل پر از زباله\u200Cی بدبو رو تکون بدی؟";
        Line23 = " اون لباس رو می\u200Cبینی اون بالا،... ";
        Line24 = "لباس فُرم رفتن\u200Cات به میدون جنگه!... ";
        Line25 = "هیچ بختکی با پوشیدن لباس جنگ، جنگجو نمی\u200Cشه... ";
        Line26 = "ولی دست دراز بی\u200Cمصرف تو بکش بالا تا ورش داری و بپوشی\u200Cاش. ...";
        Line27 = "موهام تراشیده شدن ازم خجالت نکشی... ";
        Line28 = "دارم میام به دیدن\u200Cات با این لباس خِش\u200Cخِشی... ";
        Line29 = "روزای سخت ما گذشت چند ساله این روزو می\u200Cخوام... ";
        Line30 = "شب برسم بالا سرت یواشکی تو رو بپام... ";
        Line31 = "چقد ساکته کوچه\u200Cتون، چقد تو راحت خوابیدی... ";
        Line32 = "من قاتل خواب توام، من بختک\u200Cام، من بی\u200Cصدام!";
        Line33 = "تکون بخور... ";
        Line34 = "یالا یالا یالا... ";
        Line35 = "مثه اون احمق قبلی برو از نقاله\u200Cی عزیز من آویزون شو تا اول پوشک\u200Cات کنیم، ...";
        Line36 = "بعدشم شلوار رزم\u200Cات رو پات کنیم بچه ننه! ";
        Line37 = "آها... ";
        Line38 = "حالا یه سطل زباله می\u200Cبینم که دورش پلاستیک کشیدن!...";
        Line39 = "یک دو سه چهار... یک دو سه چهار... ";
        Line40 = "بختک یعنی کسی که صبحا باید به صف شه... ";
        Line41 = "بختک یعنی کسی که بیداره وقتی شب شه... ";
        Line42 = "بختک یعنی یه کوله، جادار به قد سوله... ";
        Line43 = "بختک یعنی تفنگی که آدمُ بِسوله!... ";
        Line44 = "\u200Cمی\u200Cدونی سولیدن آدمیزاد یعنی چی بچه ننه؟";
        BakhtakLine4 = "نه قربان نه!";
        Line45 = "یعنی بیفتی روشون... ";
        Line46 = "لوله\u200Cی تفنگ\u200Cتو بکنی تو دهن\u200Cشون... ";
        Line47 = "ماشه رو بکشی و انرژی زور زدن\u200Cشون واسه پا شدن از زیرت رو،...";
        Line48 = "جمع کنی تو کپسولات. ... ";
        Line49 = "به این می\u200Cگن سولیدن آدمیزاد!...";
        ExtraLines[3] = "بدو اسلحه\u200Cتو وردار. ... ";
        Line50 = "یالا یالا یالا دیر شد!";
        Line51 = "تِرمال\u200C کله \u200Cی دغل \u200Cبینی!... ";
        Line52 = "چه غلطی می\u200Cکنی؟...";
        Line53 = "نادون شلوارک\u200Cپوش دهن\u200Cفرنچ کله قلنج!...";
        Line54 = "دیدی چیکار کردی؟...";
        Line55 = "این\u200Cطوری قراره تفنگ\u200Cات رو نگه داری بچه ننه؟... ";
        Line56 = "دیدی چه گندی زدی؟... ";
        Line57 = "تفنگِ بختک مقدسه!...";
        ExtraLines[4] = "با من تکرار کن موکولوک سوسه\u200Cکش... ";
        Line58 = "من تفنگ\u200Cام، تفنگ من\u200Cام!";
        BakhtakLine5 = "من تفنگ\u200Cام، تفنگ من\u200Cام!";
        Line59 = " من تفنگ\u200Cام، تفنگ من\u200Cام!";
        BakhtakLine6 = "من تفنگ\u200Cام، تفنگ من\u200Cام!";
        Line60 = "بی \u200Cتفنگ نیا به دیدن\u200Cام!";
        BakhtakLine7 = "بی\u200C تفنگ نیا به دیدن\u200Cام!";
        Line61 = "ورش دار یالا... ";
        Line62 = "بعدش تو کوله\u200Cپشتی\u200Cات کپسول\u200Cشو وصل کن بهش... ";
        Line63 = "شانس بیاری نشکسته باشه وگرنه نابودت می\u200Cکنم!... ";
        ExtraLines[5] = "دودت می\u200Cکنم!...";
        Line64 = "سوت\u200Cات می\u200Cکنم بری هوا!";
        Line65 = "نشکسته بود که؟";
        BakhtakLine8 = "نه قربان نه!";
        Line66 = "ها؟";
        BakhtakLine9 = "نه قربان نه!";
        Line67 = "راست می\u200Cگی؟";
        BakhtakLine10 = "نه قربان نه!";
        Line68 = "چی؟";
        BakhtakLine11 = "«نه قربان نه» نه قربان!...";
        ExtraBakhtakLines[0] = "«بله قربان بله» بله قربان!...";
        Line69 = "درست بنال ببینم چی می\u200Cگی؟...";
        ExtraLines[6] = "شکسته بود یا نشکسته بود؟...";
        ExtraLines[7] = "وای به حالت اگه بگی شکسته بود!...";
        BakhtakLine12 = "نشکسته بود قربان نشکسته بود!";
        Line70 = "این رفیق\u200Cات رو می\u200Cبینی توی قفس کنار من نشسته؟...";
        ExtraLines[8] = "می\u200Cدونی جریمه\u200Cاش چیه؟...";
        BakhtakLine13 = "نه قربان نه!";
        Line71 = "دو ماهه دست\u200Cشویی\u200Cشو نگه داشته،...";
        ExtraLines[9] = "یه ماه دیگه هم این باید این کارو بکنه!...";
        ExtraLines[10] = "می\u200Cدونی چرا؟...";
        BakhtakLine14 = "نه قربان نه!";
        Line72 = "چون آچارشو شکسته!...";
        Line73 = "تازه آچارشو، نه اسلحه\u200Cشو... ";
        Line74 = "توی میدون جنگ به اطراف\u200Cات درست نیگا کن بچه ننه!...";
        Line75 = "هر گوشه\u200Cاش یه نشونه\u200Cای هست که مثه آینه بهت نشون بده";
        ExtraLines[11] = "چقدر تو سوسول و بچه ننه\u200Cای...";
        ExtraLines[12] = "\u200Cو چقدر مونده تا ساندویچ\u200Cات خورده بشه!";
        BakhtakLine15 = "چشم قربان چشم.";
        Line76 = "به شهردار شختک اعتقاد داری بچه؟";
        BakhtakLine16 = "بله قربان بله.";
        Line77 = "چند تا؟";
        BakhtakLine17 = "اِ... اِ... صد درصد!";
        Line78 = "مگه گفتم درصد بگو؟";
        BakhtakLine18 = "نه قربان نه!";
        Line79 = "پس واسه\u200Cچی درصد گفتی؟";
        BakhtakLine19 = "چون نمی\u200Cدونستم چی باید بگم قربان، نمی\u200Cدونستم!";
        Line80 = " چند تا اعتقاد داری درصده؟ ";
        Line81 = "چند تا اعتقاد داری یعنی یه عددی اعتقاد داری،...";
        ExtraLines[13] = "اونو بگو!";
        BakhtakLine20 = "از چند  قربان؟";
        Line82 = "اونی که این\u200Cجا سوال می\u200Cپرسه منم،...";
        Line83 = "اونی هم که زبون\u200Cاش نقش تِی کف زمین رو بازی می\u200Cکنه،..";
        Line84 = "\u200Cهیکل\u200Cاش نقش سطل زباله\u200Cی مرکزی ساختمون...";
        ExtraLines[14] = "و فقط به سوالای من جواب می\u200Cده، تویی!";
        BakhtakLine21 = "چهل و دو تا قربان چهل و دو تا!";
        Line85 = "چهل و دو چیه؟";
        BakhtakLine22 = "اعتقاد قربان!";
        ExtraBakhtakLines[1] = "چهل و دو تا اعتقاد دارم.";
        Line86 = "از چندتا؟";
        BakhtakLine23 = "از کل";
        Line87 = "از کل چی؟ ";
        BakhtakLine24 = "از کل زندگی و جهان هستی و همه\u200Cچی قربان!";
        Line88 = "چی می\u200Cگی؟ ";
        Line89 = "حرف اضافه نزن!...";
        Line90 = "ساکت شو!...";
        ExtraLines[15] = "پس اعتقاد داری. ...";
        ExtraLines[16] = "همون\u200Cقدر که به شختک و سولیدن آدما اعتقاد داری، ...";
        Line91 = "به خودت معتقد باش بچه!";
        Line92 = "حیف که من فقط یه دهن ساده\u200Cام!...";
        Line94 = "اگه بدن داشتم الان با پاهام یه لگد محکم می\u200Cزدم تو باسن\u200Cات تا بفهمی!";
        BakhtakLine25 = "چیو بفهمم قربان؟";
        Line95 = "اینو که اعتماد بنفس کاذب تو رو ...";
        Line96 = "آروغ اگه داشت، رعد و برق می\u200Cزد!";
        BakhtakLine26 = "مگه چیکار کردم قربان؟";
        Line97 = "اوه اوه ببخشید شب بود سیبیلاتو ندیدم!...";
        Line98 = "چیکار کردی؟...";
        Line99 = "چیکار نکردی؟...";
        Line100 = "اگه من بدن داشتم تو رو رد می\u200Cکردم. ... ";
        Line101 = "تو صلاحیت رفتن به باشگاه تار عنکبوت رو هم نداری...";
        Line102 = "چه برسه به میدون جنگ!...";
        Line103 = "حیف که من فقط یه دهن ساده\u200Cام!...";
        Line104 = "فقط می\u200Cتونم داد بزنم، ...";
        Line105 = "لیس بزنم، ...";
        Line106 = "بوس بفرستم.";
        BakhtakLine27 = "من الان باید چیکار کنم قربان؟";
        Line107 = "من الان چیکار باید کنم قربان؟ .... ";
        Line108 = "باید نعش\u200Cتو بکشی باز روی نقاله\u200Cی عزیز من... ";
        Line109 = "و از جلوی چشمام گم شی. ... ";
        Line110 = "رفتی سالن اصلی، ... ";
        Line111 = "مختصات محل اون آدمی که تو این ماموریت باس بیفتی روش رو...";
        Line112 = "از اون مرتیکه\u200Cی گرازخور شلوارک\u200Cپوش بگیر و برو شهر آدما...!";
        Line113 = "از اون\u200Cجا هم که دیگه برنمی\u200Cگردی بچه ننه! ...";
        Line114 = "ساندویچ\u200Cات خورده می\u200Cشه... من می\u200Cدونم! ...";
        Line117 = "آماده\u200Cای؟";
        BakhtakLine28 = "بله قربان بله!";
        Line118 = "پس راست وایسا!";
        Line119 = "با من تکرار کن...";
        ExtraLines[17] = "یک دو سه چار...";
        BakhtakLine29 = "یک دو سه چار…";
        Line120 = "باید همه پاشیم به کار... ";
        BakhtakLine30 = "باید همه پاشیم به کار... ";
        Line121 = "کلاغ می\u200Cگه می\u200Cرم تو غار... ";
        Line122 = "با قار و قار... با قار و قار";
        BakhtakLine31 = "کلاغ می\u200Cگه می\u200Cرم تو غار... ";
        BakhtakLine32 = "با قار و قار... با قار و قار";
        Line123 = "الاغ می\u200Cگه به گل با خار... ";
        Line124 = "زار می\u200Cزنن سگ\u200Cهای هار";
        BakhtakLine33 = "الاغ می\u200Cگه به گل با خار... ";
        BakhtakLine34 = "زار می\u200Cزنن سگ\u200Cهای هار";
        Line125 = "هیچ احمقی پیدا نشده که یه دهن جدید واسه من توی این اتاق لامصب نصب کنه؟ ...";
        Line128 = "کله\u200Cپوکا من مسؤول این دو تا اتاق\u200Cام ولی دهن\u200Cام فقط تو یکی از اتاق\u200Cهاس...";
        Line129 = "اگه من نباشم کی این بچه\u200Cننه\u200Cها رو براتون می\u200Cفرسته تا آدم بسولن؟";
        Line130 = "ها؟";
        Line131 = "چی تو مغز پوکته بُشقساهی؟...";
        Line132 = "تفنگ بی\u200Cصاحاب\u200Cتو رو اون نمونه\u200Cی مصنوعی «تستِ سولِش» کن. ...";
        Line136 = "سی برابر از تو مفیدتره این نمونه\u200Cی مصنوعی!";
        Line137 = "بچه\u200Cننه تو فکر کردی این\u200Cجا مهمونیه...";
        Line138 = "که یه تفنگ با شارژ کامل بهت بدیم؟... ";
        Line140 = "تو کی\u200Cای؟ ";
        Line141 = "آقای قهرمان جنگ جن\u200Cها و بختک\u200Cها؟";
        BakhtakLine35 = "نه قربان نه!";
        Line142 = "پس یه باطری کوفتی از اون دستگاه کوفتی بگیر...";
        ExtraLines[18] = "و تفنگ کوفتی\u200Cات رو شارژ کن! ...";
        Line143 = "کوفتی!";
        BakhtakLine36 = "چشم قربان چشم! ...";
        ExtraBakhtakLines[2] = "فقط یه سوالی دارم قربان؟";
        Line144 = "بِنال!";
        BakhtakLine37 = "شما تو این اتاق چشم دارین قربان؟";
        Line145 = "من یه دهن ساده\u200Cام بچه، ...";
        Line146 = "اما وصل\u200Cام به شبکه\u200Cی دوربینای مدار بسته\u200Cی این ساختمون...";
        ExtraLines[19] = "یه چیزی تو مایه\u200Cهای هوش مصنوعی و اینام! ...";
        Line147 = "همیشه و همه\u200Cجا ناظر رفتارت هستم کله\u200Cپوک!";
        Line148 = "انتظار داشتی برات فرش قرمز پهن کرده باشن بچه جون؟ ...";
        Line149 = "فکرت در حد دوران گروهبان یکی هیتلره! ... ";
        Line150 = "این تشکیلات و خرابی\u200Cهاش باعث می\u200Cشه... ";
        Line151 = "امثال تو بچه سوسول، بالغ شن!";
        BakhtakLine38 = "قربان صدای ذهنمو هم می\u200Cشنوید قربان؟";
        Line152 = "صدای روده\u200Cهات رو هم می\u200Cشنوم چه برسه به ذهن\u200Cات... ";
        Line153 = "آهای شهردار شختک! ...";
        Line154 = "من باید یه بدن داشته باشم...";
        Line155 = "من نباید فقط یه دهن ساده باشم!";
        Line156 = "این\u200Cقدر زِرزِر نکن بچه... ";
        Line158 = "یالا با اون اسلحه\u200Cی شارژ شده\u200Cات بسول ببینم چند مَرده سوسولی! ";
        BakhtakLine39 = "چشم قربان چشم!";
        Line159 = "ای که ویز ویز می\u200Cکنی، پس کو عسل؟ ...";
        Line160 = "ادعا بسیار کردی، کو عمل؟ ...";
        Line161 = "این تویی، بیمار درمانگاه من...  ";
        Line162 = "فارغ\u200Cالتحصیل دانشگاه من... ";
        Line163 = "تو به جای قرص شبدر می\u200Cخوری... ";
        Line164 = "جای دارو ارزنِ تر می\u200Cخوری! ";
        Line165 = "خب دیگه بچه\u200Cجون... ";
        ExtraLines[20] = "گم\u200Cشو بیرون از فضای من! ";
        Line166 = "آموزشات تموم شد... ";
        Line167 = "امیدوارم زودتر خبر جر خوردن\u200Cات تو میدون جنگ رو، برام بیارن! ... ";
        Line168 = "برو بیرون! ...";
        Line169 = "دیشب پریشب اشکنه خوردم... ";
        Line170 = "تو بازار تنه خوردم... ";
        Line171 = "خدا خواست که نمردم...";
        Line172 = "مامان جون، بابا جون...";
        Line173 = "دیگه نمیام خونه\u200Cتون... ";
        Line174 = "لحاف\u200Cاش جوجو داره... ";
        Line175 = "آدم شاخ درمیاره... ";
        Line176 = "می\u200Cرم صحرا می\u200Cخوابم... ";
        Line177 = "لب دریا می\u200Cخوابم... ";
        Line178 = "لب دریا که دوره... ";
        Line179 = "بابا جونم سوار اسب کوره... ";
        Line180 = "به دور اسب کور مخمل کشیدن... ";
        Line181 = "طناب ابریشم بر سر کشیدن... ";
        Line182 = "طناب ابریشم شد پاره پاره...";
        Line184 = "دل من طاقت دوری نداره!";

        #endregion

        // Passes false to InputManager.SetAllow for the movement and hand layers, so the opening
        // stays scripted until a step opens input again.
        DisableMovement(false);
        DisableDrag(false);
        // HintSystem callbacks drive the hint stage: clicking the icon leads to HintDevice1, the
        // red button to HintDevice2, and closing the device to ToDressingRoom. Each of these
        // guards itself with a once-only flag.
        HintSystem.Instance.IconClicked = HintDevice1;
        HintSystem.Instance.DeviceClosed = ToDressingRoom;
        HintSystem.Instance.RedButtonClicked = HintDevice2;

        // A zero duration would make consecutive Invoke calls fire in the same frame, so every 0
        // becomes 2 seconds. For example, Speaker = {0, 3} becomes {2, 3}.
        for (int i = 0; i < Speaker.Length; i++) {
            if (Speaker[i] == 0) {
                Speaker[i] = 2f;
            }
        }
        for (int i = 0; i < Bakhtak.Length; i++) {
            if (Bakhtak[i] == 0) {
                Bakhtak[i] = 2f;
            }
        }

        // Cubejonior is attached to Jonior at its origin. DisableMonolog(false) then sets the
        // monologue system's IsLock to true during the scripted opening.
        Radical.SetParent(Cubejonior, GameObject.Find("Jonior").transform);
        Cubejonior.localPosition = new Vector3(0, 0, 0);
        DisableMonolog(false);
    }
    public Transform Cubejonior;
    /// <summary>
    /// Last mouth sprite chosen. It starts at 0, so the first pick of ChangeSpeakerSprite is never
    /// Sprite1.
    /// </summary>
    private int LastSprite;
    /// <summary>
    /// Animates the speaker's mouth. InvokeRepeating calls it every IterativeTimeForAnimation
    /// seconds; it hides all four sprites and shows one chosen at random. DefaultMouth stops the
    /// cycle.
    /// </summary>
    private void ChangeSpeakerSprite() {

        Sprite1.SetActive(false);
        Sprite2.SetActive(false);
        Sprite3.SetActive(false);
        Sprite4.SetActive(false);

        int TempRand = Random.Range(0, 4);
        // Random.Range with int arguments excludes the upper bound, so values run 0 to 3. The loop
        // draws again until the value differs from the previous one, so each roll has a 3 in 4
        // chance of ending it, and the mouth changes on every tick.
        for (; TempRand == LastSprite; TempRand = Random.Range(0, 4)) {

        }
        LastSprite = TempRand;
        switch (TempRand) {
            case 0:
                Sprite1.SetActive(true);
                break;
            case 1:
                Sprite2.SetActive(true);
                break;
            case 2:
                Sprite3.SetActive(true);
                break;
            case 3:
                Sprite4.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Set when Jonior is first tapped during the hotspot step, so the tap handling in Update runs
    /// once, even though a touch may be reported on many frames.
    /// </summary>
    private bool firstTouchJonior;
    Transform Jonior;
    private bool isAudioPlaying;


    /// <summary>
    /// Handles the two steps that need per-frame work: keeping the suit step's objects at their
    /// depths, and detecting the tap on Jonior.
    /// </summary>
    void Update() {
        // Re-applied every frame while WaitForSuit is set, so any other change to the z of the
        // player or the suit during the step is undone on the next frame.
        if (WaitForSuit) {
            Hand_Object_Tut[0].position = new Vector3(Hand_Object_Tut[0].position.x, Hand_Object_Tut[0].position.y, -48);
            Hand_Object_Tut[2].position = new Vector3(Hand_Object_Tut[2].position.x, Hand_Object_Tut[2].position.y, -45);
        }
        // Only a fresh touch that hits a transform counts, and only during the hotspot step and
        // before the first success.
        if (isInTapOnHotSpotMode && !firstTouchJonior && InputManager.IsThereTouchDown && InputRay.Instance.Transform) {
            // Exact float comparison of x and y, so the hit counts only when its transform shares
            // Jonior's position exactly, in practice Jonior itself or an object sitting at its
            // origin.
            if (InputRay.Instance.Transform.position.y == Jonior.position.y)
                if (InputRay.Instance.Transform.position.x == Jonior.position.x) {
                    Transparent_layer7.SetActive(false);
                    TapOnHotSpotHand.SetActive(false);
                    Hand_Object_Tut[0].position = BakhtakBackUpPos;
                    MonolougeSystem.Instance.Show("Nini", false, null);
                    // The resume is delayed 8 seconds so the Nini monologue can play.
                    // TapOnHotSpotOff checks isInTapOnHotSpotMode, so a call from CubeInteract
                    // during that wait makes this later call do nothing.
                    Invoke("TapOnHotSpotOff", 8);
                    firstTouchJonior = true;
                }
        }
    }


    #region NMono
    /// <summary>
    /// Lines with no numbered field. Only Tut_N15 changes visibility or audio; the rest only swap
    /// text inside a block that an earlier method has already shown and voiced.
    /// </summary>
    void Tut_N0() {
        SpeakerTut.text = ToDrawable(ExtraLines[0]);
    }
    void Tut_N1() {
        SpeakerTut.text = ToDrawable(ExtraLines[1]);
    }
    void Tut_N2() {
        SpeakerTut.text = ToDrawable(ExtraLines[2]);
    }
    void Tut_N3() {
        SpeakerTut.text = ToDrawable(ExtraLines[3]);
    }
    void Tut_N4() {
        SpeakerTut.text = ToDrawable(ExtraLines[4]);
    }
    void Tut_N5() {
        SpeakerTut.text = ToDrawable(ExtraLines[5]);
    }
    void Tut_N6() {
        SpeakerTut.text = ToDrawable(ExtraLines[6]);
    }
    void Tut_N7() {
        SpeakerTut.text = ToDrawable(ExtraLines[7]);
    }
    void Tut_N8() {
        SpeakerTut.text = ToDrawable(ExtraLines[8]);
    }
    void Tut_N9() {
        SpeakerTut.text = ToDrawable(ExtraLines[9]);
    }
    void Tut_N10() {
        SpeakerTut.text = ToDrawable(ExtraLines[10]);
    }
    void Tut_N11() {
        SpeakerTut.text = ToDrawable(ExtraLines[11]);
    }
    void Tut_N12() {
        SpeakerTut.text = ToDrawable(ExtraLines[12]);
    }
    void Tut_N13() {
        SpeakerTut.text = ToDrawable(ExtraLines[13]);
    }
    void Tut_N14() {
        SpeakerTut.text = ToDrawable(ExtraLines[14]);
    }
    /// <summary>
    /// Starts a new voiced block. It advances both counters by 2 to step over the segments of lines
    /// that this route does not schedule, then plays the next speaker segment and shows the speaker
    /// text.
    /// </summary>
    void Tut_N15() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerCount += 2;
        BakhtakCount += 2;
        SpeakerVoice();
        SpeakerTut.text = ToDrawable(ExtraLines[15]);
    }
    void Tut_N16() {
        SpeakerTut.text = ToDrawable(ExtraLines[16]);
    }
    void Tut_N17() {
        SpeakerTut.text = ToDrawable(ExtraLines[17]);
    }
    void Tut_N18() {
        SpeakerTut.text = ToDrawable(ExtraLines[18]);
    }
    void Tut_N19() {
        SpeakerTut.text = ToDrawable(ExtraLines[19]);
    }
    void Tut_N20() {
        SpeakerTut.text = ToDrawable(ExtraLines[20]);
    }
    #endregion

    /// <summary>
    /// These extra replies only set text and call Talk(false) on the player. They do not advance
    /// BakhtakCount, so they play no voice segment of their own.
    /// </summary>
    void Tut_BN0() {
        GameController.Player.Talk(false);
        BakhtakuTut.text = ToDrawable(ExtraBakhtakLines[0]);
    }
    void Tut_BN1() {
        GameController.Player.Talk(false);
        BakhtakuTut.text = ToDrawable(ExtraBakhtakLines[1]);
    }
    void Tut_BN2() {
        GameController.Player.Talk(false);
        BakhtakuTut.text = ToDrawable(ExtraBakhtakLines[2]);
    }

    /// <summary>
    /// Plain line methods only change the text. They rely on the method before them in the batch
    /// having shown SpeakerTut and started the voice and the mouth cycle.
    /// </summary>
    public void Tut_0_1() {
        SpeakerTut.text = ToDrawable(Line1);
    }
    public void Tut_0_2() {
        SpeakerTut.text = ToDrawable(Line2);
    }
    /// <summary>
    /// Pattern for a Bakhtak reply: it plays the next Bakhtak segment, puts the speaker mouth back
    /// to rest with its cycle cancelled, then shows the reply text and hides the speaker text.
    /// </summary>
    public void Tut_B0_0() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine0);
    }
    /// <summary>
    /// Pattern for the speaker answering a reply: it sets the player to idle, restarts the mouth
    /// cycle that the reply cancelled, plays the next speaker segment and switches the visible text
    /// mesh back.
    /// </summary>
    public void Tut_0_3() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(true);
        SpeakerTut.text = ToDrawable(Line3);
    }
    public void Tut_0_4() {
        SpeakerTut.text = ToDrawable(Line4);
    }
    public void Tut_0_5() {
        SpeakerTut.text = ToDrawable(Line5);
    }
    public void Tut_0_6() {
        SpeakerTut.text = ToDrawable(Line6);
    }
    public void Tut_0_7() {
        SpeakerTut.text = ToDrawable(Line7);
    }
    public void Tut_0_8() {
        SpeakerTut.text = ToDrawable(Line8);
    }
    public void Tut_B0_1() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine1);
    }
    public void Tut_0_9() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(true);
        SpeakerTut.text = ToDrawable(Line9);
    }
    public void Tut_0_10() {
        SpeakerTut.text = ToDrawable(Line10);
    }
    public void Tut_0_11() {
        SpeakerTut.text = ToDrawable(Line11);
    }

    /// <summary>
    /// First line of a stage that can follow an interactive step. It forces the speaker text on and
    /// the reply text off, whatever state the step left behind.
    /// </summary>
    public void Tut_1_12() {
        SpeakerTut.text = ToDrawable(Line12);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_1_13() {
        SpeakerTut.text = ToDrawable(Line13);
    }
    public void Tut_1_14() {
        SpeakerTut.text = ToDrawable(Line14);
    }
    public void Tut_1_15() {
        SpeakerTut.text = ToDrawable(Line15);
    }
    public void Tut_B1_2() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine2);
    }
    public void Tut_1_16() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.text = ToDrawable(Line16);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_1_17() {
        SpeakerTut.text = ToDrawable(Line17);
    }
    public void Tut_B1_3() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine3);
    }
    public void Tut_1_18() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.text = ToDrawable(Line18);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_1_19() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line19);
    }
    public void Tut_1_20() {
        SpeakerTut.text = ToDrawable(Line20);
    }
    public void Tut_1_21() {
        SpeakerTut.text = ToDrawable(Line21);
    }
    /// <summary>
    /// Moves the speaker text 9 units along its own x. Swipe_tut_off later reparents the text and
    /// sets its local position, which replaces this offset.
    /// </summary>
    public void Tut_1_22() {
        SpeakerTut.transform.Translate(9, 0, 0);
        SpeakerTut.text = ToDrawable(Line22);
    }

    public void Tut_2_23() {
        SpeakerTut.text = ToDrawable(Line23);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_2_24() {
        SpeakerTut.text = ToDrawable(Line24);
    }
    public void Tut_2_25() {
        SpeakerTut.text = ToDrawable(Line25);
    }
    public void Tut_2_26() {
        SpeakerTut.text = ToDrawable(Line26);
    }
    public void Tut_2_27() {
        SpeakerTut.text = ToDrawable(Line27);
    }
    public void Tut_2_28() {
        SpeakerTut.text = ToDrawable(Line28);
    }
    public void Tut_2_29() {
        SpeakerTut.text = ToDrawable(Line29);
    }
    public void Tut_2_30() {
        SpeakerTut.text = ToDrawable(Line30);
    }
    public void Tut_2_31() {
        SpeakerTut.text = ToDrawable(Line31);
    }
    public void Tut_2_32() {
        SpeakerTut.text = ToDrawable(Line32);
    }

    public void Tut_3_33() {
        SpeakerTut.text = ToDrawable(Line33);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_3_34() {
        SpeakerTut.text = ToDrawable(Line34);
    }
    public void Tut_3_35() {
        SpeakerTut.text = ToDrawable(Line35);
    }
    public void Tut_3_36() {
        SpeakerTut.text = ToDrawable(Line36);
    }

    public void Tut_4_37() {
        SpeakerTut.text = ToDrawable(Line37);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_4_38() {
        SpeakerTut.text = ToDrawable(Line38);
    }
    public void Tut_4_39() {
        SpeakerTut.text = ToDrawable(Line39);
    }
    public void Tut_4_40() {
        SpeakerTut.text = ToDrawable(Line40);
    }
    public void Tut_4_41() {
        SpeakerTut.text = ToDrawable(Line41);
    }
    public void Tut_4_42() {
        SpeakerTut.text = ToDrawable(Line42);
    }
    public void Tut_4_43() {
        SpeakerTut.text = ToDrawable(Line43);
    }
    public void Tut_4_44() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line44);
    }
    public void Tut_B4_4() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine4);
    }
    public void Tut_4_45() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.text = ToDrawable(Line45);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_4_46() {
        SpeakerTut.text = ToDrawable(Line46);
    }
    public void Tut_4_47() {
        SpeakerTut.text = ToDrawable(Line47);
    }
    public void Tut_4_48() {
        SpeakerTut.text = ToDrawable(Line48);
    }
    public void Tut_4_49() {
        SpeakerTut.text = ToDrawable(Line49);
    }
    public void Tut_4_50() {
        SpeakerTut.text = ToDrawable(Line50);
    }

    public void Tut_5_51() {
        SpeakerTut.text = ToDrawable(Line51);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_5_52() {
        SpeakerTut.text = ToDrawable(Line52);
    }
    public void Tut_5_53() {
        SpeakerTut.text = ToDrawable(Line53);
    }
    public void Tut_5_54() {
        SpeakerTut.text = ToDrawable(Line54);
    }
    public void Tut_5_55() {
        SpeakerTut.text = ToDrawable(Line55);
    }
    public void Tut_5_56() {
        SpeakerTut.text = ToDrawable(Line56);
    }
    public void Tut_5_57() {
        SpeakerTut.text = ToDrawable(Line57);
    }
    public void Tut_5_58() {
        SpeakerTut.text = ToDrawable(Line58);
    }
    public void Tut_B5_5() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine5);
    }
    public void Tut_5_59() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.text = ToDrawable(Line59);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_B5_6() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine6);
    }
    public void Tut_5_60() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.text = ToDrawable(Line60);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_B5_7() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine7);
    }
    public void Tut_5_61() {
        DisableBakhtakAnimation();
        SpeakerVoice();
        SpeakerTut.text = ToDrawable(Line61);
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
    }
    public void Tut_5_62() {
        SpeakerTut.text = ToDrawable(Line62);
    }
    public void Tut_5_63() {
        SpeakerTut.text = ToDrawable(Line63);
    }
    public void Tut_5_64() {
        SpeakerTut.text = ToDrawable(Line64);
    }
    public void Tut_6_65() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line65);
    }
    public void Tut_B6_8() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine8);
    }
    public void Tut_6_66() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line66);
    }
    public void Tut_B6_9() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine9);
    }
    public void Tut_6_67() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line67);
    }
    public void Tut_B6_10() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine10);
    }
    public void Tut_6_68() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line68);
    }
    public void Tut_B6_11() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine11);
    }
    public void Tut_6_69() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line69);
    }
    public void Tut_B6_12() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine12);
    }
    /// <summary>
    /// Adds 4 to both counters before playing. Tut_6_66 to Tut_6_69 each play a speaker segment and
    /// Tut_B6_9 to Tut_B6_12 each play a reply segment, and PopUpCompleted schedules none of them,
    /// so this line plays the segment after those eight.
    /// </summary>
    public void Tut_6_70() {
        SpeakerCount += 4;
        BakhtakCount += 4;
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line70);

    }
    public void Tut_B6_13() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine13);
    }
    public void Tut_6_71() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line71);
    }
    public void Tut_B6_14() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine14);
    }
    public void Tut_6_72() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line72);
    }
    public void Tut_6_73() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line73);
    }
    public void Tut_6_74() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line74);
    }
    public void Tut_6_75() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line75);
    }
    public void Tut_B6_15() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine15);
    }
    public void Tut_6_76() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line76);
    }
    public void Tut_B6_16() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine16);
    }
    public void Tut_6_77() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line77);
    }
    public void Tut_B6_17() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine17);
    }
    public void Tut_6_78() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line78);
    }
    public void Tut_B6_18() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine18);
    }
    public void Tut_6_79() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line79);
    }
    public void Tut_B6_19() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine19);
    }
    public void Tut_6_80() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line80);
    }
    public void Tut_6_81() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line81);
    }
    public void Tut_B6_20() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine20);
    }
    public void Tut_6_82() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line82);
    }
    public void Tut_6_83() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line83);
    }
    public void Tut_6_84() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line84);
    }
    /// <summary>
    /// The same kind of skip: Tut_6_78, 6_79, 6_80 and 6_82 each play a speaker segment, and
    /// Tut_B6_17 to Tut_B6_20 each play a reply segment. None are scheduled after Tut_6_77, so both
    /// counters advance by 4 before this reply's voice.
    /// </summary>
    public void Tut_B6_21() {
        BakhtakCount += 4;
        SpeakerCount += 4;
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine21);
    }
    public void Tut_6_85() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line85);
    }
    public void Tut_B6_22() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine22);
    }
    public void Tut_6_86() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line86);
    }
    public void Tut_B6_23() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine23);
    }
    public void Tut_6_87() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line87);
    }
    public void Tut_B6_24() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine24);
    }
    public void Tut_6_88() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line88);
    }
    public void Tut_6_89() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line89);
    }
    public void Tut_6_90() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line90);
    }
    public void Tut_6_91() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line91);
    }
    public void Tut_6_92() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line92);
    }
    public void Tut_6_93() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line93);
    }
    public void Tut_6_94() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line94);
    }
    public void Tut_B6_25() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine25);
    }
    public void Tut_6_95() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line95);
    }

    public void Tut_6_96() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line96);
    }
    public void Tut_B6_26() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine26);
    }
    public void Tut_6_97() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line97);
    }
    public void Tut_6_98() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line98);
    }
    public void Tut_6_99() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line99);
    }
    public void Tut_6_100() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line100);
    }
    public void Tut_6_101() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line101);
    }
    public void Tut_6_102() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line102);
    }
    public void Tut_6_103() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line103);
    }
    public void Tut_6_104() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line104);
    }
    public void Tut_6_105() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line105);
    }
    public void Tut_6_106() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line106);
    }
    /// <summary>
    /// Speaker advances by 3 and Bakhtak by 2 before the reply plays, to line up with the segments
    /// that follow TapOnHotSpotOff.
    /// </summary>
    public void Tut_B6_27() {
        SpeakerCount += 3;
        BakhtakCount += 2;
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine27);
    }
    public void Tut_6_107() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line107);
    }
    public void Tut_6_108() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line108);
    }
    public void Tut_6_109() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line109);
    }
    public void Tut_6_110() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line110);
    }
    public void Tut_6_111() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line111);
    }
    public void Tut_6_112() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line112);
    }
    public void Tut_6_113() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line113);
    }
    public void Tut_6_114() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line114);
    }
    public void Tut_6_115() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line115);
    }
    public void Tut_6_116() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line116);
    }
    public void Tut_6_117() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line117);
    }
    /// <summary>
    /// Ends the ToDressingRoom batch. After Bakhtak[30] seconds FixDisable hides both texts and
    /// passes true for drag and movement to SetAllow. The counters are raised by 4 only after this
    /// reply's own voice has been chosen.
    /// </summary>
    public void Tut_B6_28() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine28);
        Invoke("FixDisable", Bakhtak[30]);
        SpeakerCount += 4;
        BakhtakCount += 4;
    }
    public void Tut_6_118() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line118);
    }
    public void Tut_6_119() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line119);
    }
    public void Tut_B6_29() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine29);
    }
    public void Tut_6_120() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line120);
    }
    public void Tut_B6_30() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine30);
    }
    public void Tut_6_121() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line121);
    }
    public void Tut_6_122() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line122);
    }
    public void Tut_B6_31() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine31);
    }
    /// <summary>
    /// Continues the previous reply's voice. It only calls Talk(false) and does not advance
    /// BakhtakCount.
    /// </summary>
    public void Tut_B6_32() {
        GameController.Player.Talk(false);
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine32);
    }
    public void Tut_6_123() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line123);
    }
    public void Tut_6_124() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line124);
    }
    public void Tut_B6_33() {
        DefaultMouth();
        BakhtakVoice();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine33);
    }
    /// <summary>
    /// Second half of a two-part reply. It plays no new segment, and after Bakhtak[34] seconds it
    /// hands input back through FixDisable.
    /// </summary>
    public void Tut_B6_34() {
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine34);
        Invoke("FixDisable", Bakhtak[34]);
    }

    /// <summary>
    /// Shared end of a reply-driven batch: sets the player to idle, passes true for the hand and
    /// movement layers to SetAllow, hides both texts and rests the mouth.
    /// </summary>
    void FixDisable() {
        DisableBakhtakAnimation();
        DisableDrag(true);
        DisableMovement(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);
        DefaultMouth();
    }

    public void Tut_B6_35() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine35);
    }
    /// <summary>
    /// After its own segment, this reply advances the speaker counter by 2 and the Bakhtak counter
    /// by 1, past segments whose lines are not scheduled next.
    /// </summary>
    public void Tut_B6_36() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine36);
        SpeakerCount += 2;
        BakhtakCount += 1;

    }
    public void Tut_B6_37() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine37);

    }
    public void Tut_B6_38() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine38);
    }
    public void Tut_B6_39() {
        BakhtakVoice();
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(true);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakuTut.text = ToDrawable(BakhtakLine39);
    }
    public void Tut_6_125() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line125);
    }
    public void Tut_6_126() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line126);
    }
    public void Tut_6_127() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line127);
    }
    public void Tut_6_128() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line128);
    }
    public void Tut_6_129() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line129);
    }
    public void Tut_6_130() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line130);
    }
    public void Tut_6_131() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line131);
    }
    public void Tut_6_132() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line132);
    }
    public void Tut_6_133() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line133);
    }
    public void Tut_6_134() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line134);
    }
    public void Tut_6_135() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line135);
    }
    public void Tut_6_136() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line136);
    }
    public void Tut_6_137() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line137);
    }
    public void Tut_6_138() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line138);
    }
    public void Tut_6_139() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line139);

    }
    public void Tut_6_140() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line140);

    }
    public void Tut_6_141() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line141);

    }
    public void Tut_6_142() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line142);

    }
    public void Tut_6_143() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line143);

    }
    public void Tut_6_144() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line144);

    }
    public void Tut_6_145() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line145);

    }
    public void Tut_6_146() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line146);

    }
    public void Tut_6_147() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line147);
    }
    public void Tut_6_148() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line148);

    }
    public void Tut_6_149() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line149);

    }
    public void Tut_6_150() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line150);

    }
    public void Tut_6_151() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line151);
    }
    public void Tut_6_152() {
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line152);
    }
    public void Tut_6_153() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line153);

    }
    public void Tut_6_154() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line154);

    }
    public void Tut_6_155() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line155);
    }
    public void Tut_6_156() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line156);

    }
    public void Tut_6_157() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line157);
    }
    /// <summary>
    /// Right-aligns the speaker text and its child text meshes, and shifts it by an amount scaled
    /// to screen width. The expression is integer arithmetic, so a 1280 pixel wide screen gives
    /// 25*1280/1920 = 16 units and a 1920 pixel wide screen gives 25.
    /// </summary>
    public void Tut_6_158() {
        SpeakerTut.anchor = TextAnchor.MiddleRight;
        SpeakerTut.transform.Translate(25 * Screen.width / 1920, 0, 0);
        for (int i = 0; i < SpeakerTut.transform.childCount; i++) {
            SpeakerTut.transform.GetChild(i).GetComponent<TextMesh>().anchor = TextAnchor.MiddleRight;
        }

        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line158);

    }
    /// <summary>
    /// Puts back the alignment and offset set by Tut_6_158. Integer division truncates toward zero,
    /// so at 1280 pixels -32000/1920 gives -16, which cancels the +16 exactly; any change to one of
    /// the pair must be made to the other.
    /// </summary>
    public void Tut_6_159() {
        SpeakerTut.anchor = TextAnchor.MiddleCenter;
        SpeakerTut.transform.Translate(-25 * Screen.width / 1920, 0, 0);
        for (int i = 0; i < SpeakerTut.transform.childCount; i++) {
            SpeakerTut.transform.GetChild(i).GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
        }
        DisableBakhtakAnimation();
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line159);

    }
    public void Tut_6_160() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line160);

    }
    public void Tut_6_161() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line161);

    }
    public void Tut_6_162() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line162);

    }
    public void Tut_6_163() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line163);

    }
    public void Tut_6_164() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line164);

    }
    public void Tut_6_165() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line165);

    }
    public void Tut_6_166() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line166);

    }
    public void Tut_6_167() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line167);

    }
    public void Tut_6_168() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line168);

    }
    /// <summary>
    /// Clears IsBusy when this line is shown, even though the speaker text stays visible.
    /// </summary>
    public void Tut_6_169() {
        IsBusy = false;
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line169);

    }
    public void Tut_6_170() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line170);

    }
    public void Tut_6_171() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line171);

    }
    public void Tut_6_172() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line172);

    }
    public void Tut_6_173() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line173);

    }
    public void Tut_6_174() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line174);

    }
    public void Tut_6_175() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line175);

    }
    public void Tut_6_176() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line176);

    }
    public void Tut_6_177() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line177);
    }
    public void Tut_6_178() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line178);

    }
    public void Tut_6_179() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line179);

    }
    public void Tut_6_180() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line180);

    }
    public void Tut_6_181() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line181);

    }
    public void Tut_6_182() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line182);

    }
    public void Tut_6_183() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line183);

    }
    public void Tut_6_184() {
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.text = ToDrawable(Line184);

    }


    /// <summary>
    /// Rest state of the mouth: Sprite4 shown, the others hidden, and the repeating
    /// ChangeSpeakerSprite cancelled. The interactive steps and Bakhtak replies call it so the
    /// mouth stops moving while the speaker is silent.
    /// </summary>
    public void DefaultMouth() {
        Sprite4.SetActive(true);
        Sprite1.SetActive(false);
        Sprite2.SetActive(false);
        Sprite3.SetActive(false);
        CancelInvoke("ChangeSpeakerSprite");
    }

    /// <summary>
    /// Interval in seconds between mouth sprite changes, passed to every InvokeRepeating of
    /// ChangeSpeakerSprite.
    /// </summary>
    public float IterativeTimeForAnimation;
    public GameObject Sprite1;
    public GameObject Sprite2;
    public GameObject Sprite3;
    public GameObject Sprite4;

    /// <summary>
    /// Entry point of the tutorial. It hides the hint icon, starts the voice and mouth cycle, locks
    /// monologues, movement and hand input, and queues the opening lines, ending with Hand_Tut.
    /// </summary>
    public void Tut_InsertYourHand() {
       
        IsBusy = true;
        HintSystem.Instance.ShowIcon = false;
        SumTime = 0;
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        DisableMonolog(false);
        DisableMovement(false);
        DisableDrag(false);

        SpeakerTut.gameObject.SetActive(true);
        #region monologue 0 to 1
        // Speaker lines use Speaker[k] and replies use Bakhtak[k] for the gap after them, so the
        // time before each Invoke is the sum of every earlier entry in the batch.
        Invoke("Tut_0_1", SumTime);
        SumTime += Speaker[1];
        Invoke("Tut_0_2", SumTime);
        SumTime += Speaker[2];
        Invoke("Tut_N0", SumTime);
        SumTime += Speaker[3];
        Invoke("Tut_B0_0", SumTime);
        SumTime += Bakhtak[0];
        Invoke("Tut_0_3", SumTime);
        SumTime += Speaker[4];
        Invoke("Tut_0_4", SumTime);
        SumTime += Speaker[5];
        Invoke("Tut_0_5", SumTime);
        SumTime += Speaker[6];
        Invoke("Tut_0_6", SumTime);
        SumTime += Speaker[7];
        Invoke("Tut_0_7", SumTime);
        SumTime += Speaker[8];
        Invoke("Tut_0_8", SumTime);
        SumTime += Speaker[9];
        Invoke("Tut_N1", SumTime);
        SumTime += Speaker[10];
        Invoke("Tut_N2", SumTime);
        SumTime += Speaker[11];
        Invoke("Tut_B0_1", SumTime);
        SumTime += Bakhtak[1];
        Invoke("Tut_0_9", SumTime);
        SumTime += Speaker[12];
        Invoke("Tut_0_10", SumTime);
        SumTime += Speaker[13];
        Invoke("Tut_0_11", SumTime);
        SumTime += Speaker[14];
        #endregion
        // Hand_Tut fires after the last line's duration, once the queued dialogue has run its
        // course.
        Invoke("Hand_Tut", SumTime);
    }
    /// <summary>
    /// True while the first guided step waits. Hand_tut_off clears it; nothing in this class
    /// schedules that method.
    /// </summary>
    [HideInInspector]
    public bool Tut1;
    /// <summary>
    /// First guided step: passes true for the hand layer to SetAllow, saves the player and device
    /// positions, moves them to z -48 and -44, shows the overlay and puts the hand at z -49 looping
    /// between its anchors.
    /// </summary>
    public void Hand_Tut() {

        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);

        DisableDrag(true);
        // Saved before the z changes below. Swipe_tut_on restores the device and Swipe_tut_off
        // restores the player.
        deviceBackUpPos = Hand_Object_Tut[1].position;
        BakhtakBackUpPos = Hand_Object_Tut[0].position;
        Hand_Object_Tut[0].position = new Vector3(Hand_Object_Tut[0].position.x, Hand_Object_Tut[0].position.y, -48);
        Hand_Object_Tut[1].position = new Vector3(Hand_Object_Tut[1].position.x, Hand_Object_Tut[1].position.y, -44);

        Transparent_layer.enabled = true;
        Hand.active = true;
        Hand.position = new Vector3(Hand.position.x, Hand.position.y, -49);

        StartCoroutine(MoveObject(Hand.transform,
                new Vector2(StartPosHand.position.x, StartPosHand.position.y), new Vector2(EndPosHand.position.x, EndPosHand.position.y), 2, 1));

        Tut1 = true;
    }
    /// <summary>
    /// Ends the first guided step and starts stage 1. It stops every coroutine on this behaviour,
    /// which ends the hand loop. Both counters advance by 2 because Tut_1_16, Tut_1_18, Tut_B1_2
    /// and Tut_B1_3, which each play a segment, are not scheduled here.
    /// </summary>
    public void Hand_tut_off() {

        SumTime = 0;
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        Tut1 = false;
        DisableDrag(false);
        Transparent_layer.enabled = false;
        Hand.active = false;
        // StopAllCoroutines stops every coroutine this behaviour runs, not only the hand loop, so
        // anything else started with StartCoroutine here would end too.
        StopAllCoroutines();
        BakhtakCount += 2;
        SpeakerCount += 2;
        SpeakerVoice();

        Invoke("Tut_1_19", SumTime);
        SumTime += Speaker[22];
        Invoke("Tut_1_20", SumTime);
        SumTime += Speaker[23];
        Invoke("Tut_1_21", SumTime);
        SumTime += Speaker[24];
        Invoke("Tut_1_22", SumTime);
        SumTime += Speaker[25];

        Invoke("Swipe_tut_on", SumTime);
    }

    [HideInInspector]
    public bool WaitForSwipe;
    /// <summary>
    /// Swipe step: restores the device, passes false for hand input and true for movement to
    /// SetAllow, and loops Hand2 until Swipe_tut_off clears WaitForSwipe.
    /// </summary>
    public void Swipe_tut_on() {
        DefaultMouth();
        Hand_Object_Tut[1].position = deviceBackUpPos;
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);

        DisableDrag(false);
        DisableMovement(true);
        Transparent_layer2.SetActive(true);
        Hand2.active = true;
        Hand2.position = new Vector3(Hand2.position.x, Hand2.position.y, -49);

        StartCoroutine(MoveObject(Hand2.transform,
                new Vector2(StartPosHand2.position.x, StartPosHand2.position.y), new Vector2(EndPosHand2.position.x, EndPosHand2.position.y), 2, 2));
        WaitForSwipe = true;

    }
    void StopBakhtakAnim() {
    }
    /// <summary>
    /// Ends the swipe step. It attaches the speaker text to the player and sets SumTime to 3, so
    /// the voice, the mouth cycle and every line of stage 2 start 3 seconds later.
    /// </summary>
    public void Swipe_tut_off() {
        SpeakerTut.transform.parent = Hand_Object_Tut[0];
        SpeakerTut.transform.localPosition = new Vector3(0, 25, -15);
        SumTime = 3;
        Hand_Object_Tut[0].position = BakhtakBackUpPos;
        InvokeRepeating("ChangeSpeakerSprite", SumTime, IterativeTimeForAnimation);
        Invoke("SpeakerVoice", SumTime);
        WaitForSwipe = false;
        StopAllCoroutines();
        DisableDrag(false);
        DisableMovement(false);
        Hand2.active = false;
        Transparent_layer2.SetActive(false);
        Invoke("Tut_2_23", SumTime);
        SumTime += Speaker[26];
        Invoke("Tut_2_24", SumTime);
        SumTime += Speaker[27];
        Invoke("Tut_2_25", SumTime);
        SumTime += Speaker[28];
        Invoke("Tut_2_26", SumTime);
        SumTime += Speaker[29];

        Invoke("DragToPickUP_ON", SumTime);
    }
    [HideInInspector]
    public bool WaitForSuit;
    /// <summary>
    /// Suit step: saves and pulls forward the player and the cabinet suit, which Update then keeps
    /// at z -48 and -45 while WaitForSuit is set, and loops Hand3 over them.
    /// </summary>
    public void DragToPickUP_ON() {

        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);

        DisableDrag(true);
        DisableMovement(false);

        CabinetBackUpPos = Hand_Object_Tut[2].position;
        BakhtakBackUpPos = Hand_Object_Tut[0].position;
        Hand_Object_Tut[0].position = new Vector3(Hand_Object_Tut[0].position.x, Hand_Object_Tut[0].position.y, -48);
        Hand_Object_Tut[2].position = new Vector3(Hand_Object_Tut[2].position.x, Hand_Object_Tut[2].position.y, -45);


        Transparent_layer3.SetActive(true);
        Hand3.active = true;
        Hand3.position = new Vector3(Hand3.position.x, Hand3.position.y, -49);

        StartCoroutine(MoveObject(Hand3.transform,
                new Vector2(StartPosHand3.position.x, StartPosHand3.position.y), new Vector2(EndPosHand3.position.x, EndPosHand3.position.y), 2, 3));
        WaitForSuit = true;
    }
    /// <summary>
    /// Ends the suit step, restores both saved positions, stops the hand loop and queues the last
    /// two lines of stage 3 before GoToNaghaleOn.
    /// </summary>
    public void DragToPickUP_Off() {
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        Hand_Object_Tut[0].position = BakhtakBackUpPos;
        Hand_Object_Tut[2].position = CabinetBackUpPos;

        WaitForSuit = false;
        StopAllCoroutines();
        DisableDrag(false);
        DisableMovement(false);
        Hand3.active = false;
        Transparent_layer3.SetActive(false);

        SumTime = 0;
        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);
        Invoke("Tut_3_35", SumTime);
        SumTime += Speaker[38];
        Invoke("Tut_3_36", SumTime);
        SumTime += Speaker[39];

        Invoke("GoToNaghaleOn", SumTime);
    }
    /// <summary>
    /// Opens movement and blocks hand input with no hint hand and no wait flag. The stage continues
    /// only when GoToNaghaleOff is called.
    /// </summary>
    public void GoToNaghaleOn() {
        DisableMonolog(false);
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);

        DisableDrag(false);
        DisableMovement(true);
    }
    /// <summary>
    /// Delays the voice, the mouth cycle and the first line by 3 seconds, re-attaches the speaker
    /// text to the player and queues stage 4 through Tut_N3, then hands over to GetGunOn.
    /// </summary>
    public void GoToNaghaleOff() {
        DisableMonolog(false);
        InvokeRepeating("ChangeSpeakerSprite", 3, IterativeTimeForAnimation);
        Invoke("SpeakerVoice", 3);
        Invoke("StopBakhtakAnim", 3);
        SpeakerTut.transform.parent = Hand_Object_Tut[0];
        SpeakerTut.transform.localPosition = new Vector3(0, 25, -15);
        DisableDrag(false);
        DisableMovement(false);

        SumTime = 3;

        Invoke("Tut_4_44", SumTime);
        SumTime += Speaker[47];
        Invoke("Tut_B4_4", SumTime);
        SumTime += Bakhtak[4];
        Invoke("Tut_4_45", SumTime);
        SumTime += Speaker[48];
        Invoke("Tut_4_46", SumTime);
        SumTime += Speaker[49];
        Invoke("Tut_4_47", SumTime);
        SumTime += Speaker[50];
        Invoke("Tut_4_48", SumTime);
        SumTime += Speaker[51];
        Invoke("Tut_4_49", SumTime);
        SumTime += Speaker[52];
        Invoke("Tut_N3", SumTime);
        SumTime += Speaker[53];

        Invoke("GetGunOn", SumTime);

    }

    [HideInInspector]
    public bool WaitForGun;

    /// <summary>
    /// Passes true for hand input and false for movement to SetAllow and raises WaitForGun. No hand
    /// or overlay is shown for this step.
    /// </summary>
    public void GetGunOn() {
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);

        DisableDrag(true);
        DisableMovement(false);
        WaitForGun = true;
    }
    /// <summary>
    /// Resumes stage 5. The eMoselh adjustment adds 2 to the speaker counter and 3 to the Bakhtak
    /// counter at scheduling time, matching the unscheduled Tut_5_59, Tut_5_60 and Tut_B5_5 to
    /// Tut_B5_7, so Tut_5_61 plays the segment after them.
    /// </summary>
    public void GetGunOff() {

        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        WaitForGun = false;
        DisableDrag(false);
        DisableMovement(false);

        SumTime = 0;

        SpeakerTut.gameObject.SetActive(true);
        BakhtakuTut.gameObject.SetActive(false);

        Invoke("Tut_5_54", SumTime);
        SumTime += Speaker[58];
        Invoke("Tut_5_55", SumTime);
        SumTime += Speaker[59];
        Invoke("Tut_5_56", SumTime);
        SumTime += Speaker[60];
        Invoke("Tut_5_57", SumTime);
        SumTime += Speaker[61];
        #region eMoselh
        BakhtakCount += 3;
        SpeakerCount += 2;

        #endregion
        Invoke("Tut_5_61", SumTime);
        SumTime += Speaker[66];
        Invoke("Tut_5_62", SumTime);
        SumTime += Speaker[67];
        Invoke("Tut_5_63", SumTime);
        SumTime += Speaker[68];
        Invoke("Tut_N5", SumTime);
        SumTime += Speaker[69];
        Invoke("Tut_5_64", SumTime);
        SumTime += Speaker[70];

        Invoke("DragAndDropToCombine", SumTime);

    }
    [HideInInspector]
    public bool WaitForGUNPURe;
    [HideInInspector]
    public bool WaitForTap;
    private Callback popupOpenedCallback;
    private Callback popupDoneCallback;
    private Callback tapAndHoldCallback;
    /// <summary>
    /// Combine step: passes false to Inventory AutoOpen, saves the player and GunAndCapsule
    /// positions, moves both forward and loops Hand4CAP toward the capsule until CapsulPickUP.
    /// </summary>
    public void DragAndDropToCombine() {

        DefaultMouth();
        DisableInventory(false);
        SpeakerTut.gameObject.SetActive(false);
        BakhtakBackUpPos = Hand_Object_Tut[0].position;
        DisableDrag(true);
        DisableMovement(false);
        GunsBackUpPos = Hand_Object_Tut[3].position;
        Hand_Object_Tut[0].position = new Vector3(Hand_Object_Tut[0].position.x, Hand_Object_Tut[0].position.y, -48);
        // Calls Sleep on the Rigidbody of the first two children before the parent's z changes.
        // GunAndCapsule must have at least two children, each with a Rigidbody, or this loop
        // throws.
        for (int i = 0; i < 2; i++) {
            Hand_Object_Tut[3].GetChild(i).GetComponent<Rigidbody>().Sleep();
        }
        Hand_Object_Tut[3].position = new Vector3(Hand_Object_Tut[3].position.x, Hand_Object_Tut[3].position.y, -45);

        Transparent_layer4.SetActive(true);

        Hand4CAP.gameObject.SetActive(true);

        Hand4CAP.position = new Vector3(Hand4CAP.position.x, Hand4CAP.position.y, -49);
        StartPosHand4CAP = Hand4StartCap.transform;
        StartCoroutine(MoveObject(Hand4CAP.transform,
                new Vector2(StartPosHand4CAP.position.x, StartPosHand4CAP.position.y), new Vector2(EndPosHand4CAP.position.x, EndPosHand4CAP.position.y), 2, 4));
        WaitForCapsul = true;
    }
    [HideInInspector]
    public bool WaitForCapsul;
    public GameObject Hand4StartCap;
    public GameObject Hand4Gunstart;
    /// <summary>
    /// Second half of combining: stops the capsule hand loop and switches the pointer to Hand4GUN,
    /// whose start anchor is read from Hand4Gunstart now.
    /// </summary>
    public void CapsulPickUP() {
        
        DefaultMouth();
        StopAllCoroutines();
        WaitForCapsul = false;
        WaitForGUNPURe = true;

        Hand4CAP.active = false;
        Hand4GUN.active = true;

        Hand4GUN.position = new Vector3(Hand4GUN.position.x, Hand4GUN.position.y, -49);
        StartPosHand4GUN = Hand4Gunstart.transform;
        StartCoroutine(MoveObject(Hand4GUN.transform,
              new Vector2(StartPosHand4GUN.position.x, StartPosHand4GUN.position.y), new Vector2(EndPosHand4GUN.position.x, EndPosHand4GUN.position.y), 2, 5));

    }
    /// <summary>
    /// Clears both combine flags, hides the gun hand and its overlay, and shows the inventory
    /// overlay with Hand5, waiting for InventoryTapped.
    /// </summary>
    public void GUNPickUP() {
        
        DefaultMouth();
        WaitForCapsul = false;
        WaitForGUNPURe = false;
        StopAllCoroutines();
        Hand4GUN.active = false;
        Transparent_layer4.SetActive(false);

        Transparent_layer5.SetActive(true);
        Hand5.active = true;
        WaitForTap = true;
    }
    /// <summary>
    /// Holds the inventory open by turning AutoClose off, shows Hand6, and waits for a popup
    /// through the Popup_Activated listener. It sets AutoOpen back to true.
    /// </summary>
    public void InventoryTapped() {

        DefaultMouth();
        Inventory.Instance.AutoClose = false;
        WaitForTap = false;
        Hand6.active = true;
        Transparent_layer5.SetActive(true);
        DisableDrag(false);
        DisableMovement(false);
        Hand5.active = false;


        // Registered only now, so popups opened earlier in the tutorial do not trigger
        // PopUpOpened.
        Messenger.AddListener(Constants.Popup_Activated, popupOpenedCallback);
        DisableInventory(true);
    }
    /// <summary>
    /// Runs when a popup opens. It restores the player's position and AutoClose, swaps the
    /// popup-opened listener for a popup-done listener and loops Hand7 until the popup completes.
    /// </summary>
    public void PopUpOpened() {
        DisableMonolog(false);
        DefaultMouth();
        Hand_Object_Tut[0].position = BakhtakBackUpPos;
        Inventory.Instance.AutoClose = true;
        Messenger.RemoveListener(Constants.Popup_Activated, popupOpenedCallback);
        Messenger.AddListener(Constants.Popup_Done, new Callback(PopUpCompleted));

        Hand6.active = false;
        Hand5.active = false;
        Hand7.active = true;

        Transparent_layer6.SetActive(true);
        Transparent_layer5.SetActive(false);
        StartCoroutine(MoveObject(Hand7,
             new Vector2(StartPosHand7.position.x, StartPosHand7.position.y), new Vector2(EndPosHand7.position.x, EndPosHand7.position.y), 2, 6));

    }
    /// <summary>
    /// After the popup is done, closes the combine hints and queues stage 6 up to the tap-and-hold
    /// step. Tut_6_70's counter jump accounts for the replies between Tut_B6_8 and it that are not
    /// scheduled.
    /// </summary>
    public void PopUpCompleted() {
        DisableMonolog(false);
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        Messenger.RemoveListener(Constants.Popup_Done, new Callback(PopUpCompleted));
        DisableDrag(false);
        DisableMovement(false);
        Hand7.active = false;
        Transparent_layer6.SetActive(false);

        SumTime = 0;
        DisableMonolog(false);
        Invoke("Tut_6_65", SumTime);
        SumTime += Speaker[71];
        Invoke("Tut_B6_8", SumTime);
        SumTime += Bakhtak[8];
        Invoke("Tut_6_70", SumTime);
        SumTime += Speaker[78];
        Invoke("Tut_N8", SumTime);
        SumTime += Speaker[79];
        Invoke("Tut_B6_13", SumTime);
        SumTime += Bakhtak[14];
        Invoke("Tut_6_71", SumTime);
        SumTime += Speaker[80];
        Invoke("Tut_N9", SumTime);
        SumTime += Speaker[81];
        Invoke("Tut_N10", SumTime);
        SumTime += Speaker[82];
        Invoke("Tut_B6_14", SumTime);
        SumTime += Bakhtak[15];
        Invoke("Tut_6_72", SumTime);
        SumTime += Speaker[83];
        Invoke("Tut_6_73", SumTime);
        SumTime += Speaker[84];
        Invoke("Tut_6_74", SumTime);
        SumTime += Speaker[85];
        Invoke("Tut_6_75", SumTime);
        SumTime += Speaker[86];
        Invoke("Tut_N11", SumTime);
        SumTime += Speaker[87];
        Invoke("Tut_B6_15", SumTime);
        SumTime += Bakhtak[16];
        Invoke("TapAndHoldToHotspot", SumTime);
        DisableMovement(false);
        DisableMonolog(false);
    }
    public GameObject HandHint;
    /// <summary>
    /// Tap-and-hold step: registers the stored callback with TapAndHoldSystem, moves the player
    /// forward, shows the first overlay and the HandHold hint. TapAndHoldCompleted undoes all of
    /// this.
    /// </summary>
    public void TapAndHoldToHotspot() {
        DisableMonolog(false);
        DisableBakhtakAnimation();
        DefaultMouth();
       
        DisableDrag(false);
        DisableMovement(false);
        TapAndHoldSystem.Instance.AddListener(tapAndHoldCallback);
        BakhtakuTut.gameObject.SetActive(false);
        BakhtakBackUpPos = Hand_Object_Tut[0].position;
        Hand_Object_Tut[0].position = new Vector3(Hand_Object_Tut[0].position.x, Hand_Object_Tut[0].position.y, -48);
        Transparent_layer.enabled = true;
        HandHold.gameObject.SetActive(true);

    }
    /// <summary>
    /// Removes the same delegate that was registered, restores the device and player positions and
    /// queues the next exchange, which ends with TapOnHotSpot.
    /// </summary>
    public void TapAndHoldCompleted() {
        DisableMonolog(false);
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        TapAndHoldSystem.Instance.RemoveListener(tapAndHoldCallback);
        Hand_Object_Tut[1].position = deviceBackUpPos;
        Hand_Object_Tut[0].position = BakhtakBackUpPos;
        Transparent_layer.enabled = false;
        HandHold.gameObject.SetActive(false);
        DisableDrag(false);
        DisableMovement(false);

        SumTime = 0;
        Invoke("Tut_6_76", SumTime);
        SumTime += Speaker[89];
        Invoke("Tut_B6_16", SumTime);
        SumTime += Bakhtak[17];
        Invoke("Tut_6_77", SumTime);
        SumTime += Speaker[90];
        Invoke("Tut_B6_21", SumTime);
        SumTime += Bakhtak[22];
        Invoke("Tut_6_85", SumTime);
        SumTime += Speaker[100];
        Invoke("Tut_B6_22", SumTime);
        SumTime += Bakhtak[23];
        Invoke("Tut_BN1", SumTime);
        SumTime += Bakhtak[24];
        Invoke("Tut_N15", SumTime);
        SumTime += Speaker[106];
        Invoke("Tut_N16", SumTime);
        SumTime += Speaker[107];
        Invoke("Tut_6_91", SumTime);
        SumTime += Speaker[108];
        Invoke("TapOnHotSpot", SumTime);


    }

    public GameObject TapOnHotSpotHand;
    private bool isTapOnHotSpot = false;
    /// <summary>
    /// Hotspot step: unlocks monologues, moves Jonior 45 units toward negative z, attaches the
    /// pointing hand to it and enables Update's tap check. isTapOnHotSpot makes any later call
    /// return at once.
    /// </summary>
    public void TapOnHotSpot() {
        if (isTapOnHotSpot)
            return;
        IsBusy = false;
        DisableMonolog(true);
        TapOnHotSpotHand.SetActive(true);
        DefaultMouth();
        // TapOnHotSpotOff moves Jonior back by +45, so the two translations must stay equal and
        // opposite.
        GameObject.Find("Jonior").transform.Translate(0, 0, -45);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);

        BakhtakBackUpPos = Hand_Object_Tut[0].position;
        Hand_Object_Tut[0].position = new Vector3(Hand_Object_Tut[0].position.x, Hand_Object_Tut[0].position.y, -48);
        Transparent_layer7.SetActive(true);

        DisableDrag(false);
        Jonior = GameObject.Find("Jonior").transform;
        // Parented to Jonior, so the hand follows it at local (0, -1.7, -5).
        Radical.SetParent(TapOnHotSpotHand, Jonior.gameObject);
        TapOnHotSpotHand.transform.localPosition = new Vector3(0, -1.7f, -5f);
        isInTapOnHotSpotMode = true;
        isTapOnHotSpot = true;

    }
    /// <summary>
    /// Ends the hotspot step once, through the mode flag. It sets IsBusy again, moves Jonior back,
    /// enables its monologue item and queues Tut_B6_27 and then TapToHint.
    /// </summary>
    public void TapOnHotSpotOff() {
        if (!isInTapOnHotSpotMode)
            return;
        IsBusy = true;
        isInTapOnHotSpotMode = false;
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        GameObject.Find("Jonior").transform.Translate(0, 0, 45);
        Identity.GetObject<MonolougeItem>("Jonior", false).enabled = true;
        SumTime = 0;
        Invoke("Tut_B6_27", SumTime);
        SumTime += Bakhtak[29];
        Invoke("TapToHint", SumTime);
        DisableMovement(false);
        DisableDrag(false);
    }
    public bool isTapToHint;
    /// <summary>
    /// Hint step: shows the hint icon, moves BagPack 5 units along z, shows overlay 8 and attaches
    /// HandHint to the IconBar. The HintSystem callbacks wired in Start carry it on.
    /// </summary>
    public void TapToHint() {
        if (isTapToHint)
            return;
        DisableMonolog(false);
        HandHint.SetActive(true);
        DefaultMouth();
        HintSystem.Instance.ShowIcon = true;
        GameObject.Find("BagPack").transform.Translate(0, 0, 5);
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);
        Transparent_layer8.SetActive(true);

        BakhtakBackUpPos = Hand_Object_Tut[0].position;
        Hand_Object_Tut[0].position = new Vector3(Hand_Object_Tut[0].position.x, Hand_Object_Tut[0].position.y, -48);

        Radical.SetParent(HandHint, GameObject.Find("IconBar"));
        HandHint.transform.localPosition = new Vector3(0f, 0.8f, -0.5f);
        isTapToHint = true;
    }

    /// <summary>
    /// Calls TapOnHotSpotOff, whose guard makes a call outside the hotspot step do nothing.
    /// </summary>
    void CubeInteract() {
        TapOnHotSpotOff();
    }
    public GameObject TransparentLAyerDEvice;
    public GameObject HandDEvice1;
    public GameObject HandDEvice2;

    private bool isHintDevice1 = false;
    /// <summary>
    /// Called once the hint icon is clicked: swaps overlay 8 for the device overlay, restores the
    /// player's position and points HandDEvice1 at the red button.
    /// </summary>
    public void HintDevice1() {
        if (isHintDevice1)
            return;

        TransparentLAyerDEvice.SetActive(true);
        Transparent_layer8.SetActive(false);
        HandHint.SetActive(false);
        Hand_Object_Tut[0].position = BakhtakBackUpPos;


        Radical.SetParent(HandDEvice1, GameObject.Find("RedButton"));
        HandDEvice1.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        HandDEvice1.SetActive(true);

        isHintDevice1 = true;
    }
    private bool isHintDevice2 = false;
    /// <summary>
    /// Called once the red button is clicked: moves the pointer to HandDEvice2, attached to the red
    /// button at a fixed local offset.
    /// </summary>
    public void HintDevice2() {
        if (isHintDevice2)
            return;

        HandDEvice1.SetActive(false);
        HandDEvice2.SetActive(true);

        Radical.SetParent(HandDEvice2, GameObject.Find("RedButton"));
        HandDEvice2.transform.localPosition = new Vector3(-8.075106f, -2.291595f, -1.019999f);

        isHintDevice2 = true;
    }

    private bool ToDressingRoomFirstTime = false;
    private bool FirstUseHint = true;
    /// <summary>
    /// Called when the device closes. It hides the device hints, moves BagPack back by -5 to undo
    /// TapToHint, and queues the dressing-room instructions ending with Tut_B6_28. The flag set at
    /// the end makes later calls return at once.
    /// </summary>
    public void ToDressingRoom() {
        if (ToDressingRoomFirstTime)
            return;

        HandDEvice2.SetActive(false);
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        TransparentLAyerDEvice.SetActive(false);
        GameObject.Find("BagPack").transform.Translate(0, 0, -5);
        if (!FirstUseHint)
            return;

        FirstUseHint = false;

        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);
        DisableMovement(false);
        Transparent_layer8.SetActive(false);
        HandHint.SetActive(false);
        Hand_Object_Tut[0].position = BakhtakBackUpPos;
        SumTime = 0;
        Invoke("Tut_6_107", SumTime);
        SumTime += Speaker[123];
        Invoke("Tut_6_108", SumTime);
        SumTime += Speaker[124];
        Invoke("Tut_6_109", SumTime);
        SumTime += Speaker[125];
        Invoke("Tut_6_110", SumTime);
        SumTime += Speaker[126];
        Invoke("Tut_6_111", SumTime);
        SumTime += Speaker[127];
        Invoke("Tut_6_112", SumTime);
        SumTime += Speaker[128];
        Invoke("Tut_6_113", SumTime);
        SumTime += Speaker[129];
        Invoke("Tut_6_114", SumTime);
        SumTime += Speaker[130];
        Invoke("Tut_6_117", SumTime);
        SumTime += Speaker[131];
        Invoke("Tut_B6_28", SumTime);
        SumTime += Bakhtak[30];
        ToDressingRoomFirstTime = true;
    }
    /// <summary>
    /// Starts the dressing-room dialogue 2 seconds in. It moves the reply text to local z -15 and
    /// queues three lines before handing control to the player.
    /// </summary>
    public void InDressingRoom() {
        BakhtakuTut.transform.localPosition = new Vector3(BakhtakuTut.transform.localPosition.x, BakhtakuTut.transform.localPosition.y, -15);
        DisableMovement(false);
        Invoke("SpeakerVoice", 2);
        SumTime = 2;
        Invoke("Tut_6_131", SumTime);
        SumTime += Speaker[144];
        Invoke("Tut_6_132", SumTime);
        SumTime += Speaker[145];
        Invoke("Tut_6_136", SumTime);
        SumTime += Speaker[146];
        Invoke("InDressingRoomBeforeFirstUse", SumTime);
    }
    /// <summary>
    /// Releases the player: clears IsBusy, unlocks monologues, rests the mouth and hides both
    /// texts.
    /// </summary>
    public void InDressingRoomBeforeFirstUse() {
        IsBusy = false;
        DisableMonolog(true);
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);
    }
    /// <summary>
    /// Sets the counters to 40 and 32, so the SpeakerVoice invoked at 0 plays segment 41 however
    /// many lines earlier stages played. It queues the exchange that ends with
    /// InDressingRoomBeforeCharge.
    /// </summary>
    public void InDressingRoomAfterFirstUse() {

        DisableMonolog(false);
        DisableDrag(false);
        DisableMovement(false);
        IsBusy = true;
        SpeakerCount = 40;
        BakhtakCount = 32;
        SumTime = 0;
        InvokeRepeating("ChangeSpeakerSprite", SumTime, IterativeTimeForAnimation);
        Invoke("SpeakerVoice", SumTime);
        Invoke("Tut_6_137", SumTime);
        SumTime += Speaker[147];
        Invoke("Tut_6_138", SumTime);
        SumTime += Speaker[148];
        Invoke("Tut_6_140", SumTime);
        SumTime += Speaker[149];
        Invoke("Tut_6_141", SumTime);
        SumTime += Speaker[150];
        Invoke("Tut_B6_35", SumTime);
        SumTime += Bakhtak[37];
        Invoke("Tut_6_142", SumTime);
        SumTime += Speaker[151];
        Invoke("Tut_N18", SumTime);
        SumTime += Speaker[152];
        Invoke("Tut_6_143", SumTime);
        SumTime += Speaker[153];
        Invoke("Tut_B6_36", SumTime);
        SumTime += Bakhtak[38];
        Invoke("InDressingRoomBeforeCharge", SumTime);
    }
    /// <summary>
    /// Hands control to the player for charging: clears IsBusy, unlocks monologues and passes true
    /// for drag and movement to SetAllow.
    /// </summary>
    public void InDressingRoomBeforeCharge() {
        IsBusy = false;
        DisableMonolog(true);
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);
        DisableDrag(true);
        DisableMovement(true);

    }
    /// <summary>
    /// Same resume pattern with a caller-supplied start delay. With DelayTime 1.5 and
    /// Speaker[159]=3, Tut_6_148 fires at 1.5 s and Tut_6_149 at 4.5 s; the counters set to 44 and
    /// 35 make the first voice segment 45.
    /// </summary>
    public void InDressingRoomAfterCharge(float DelayTime) {
        SpeakerCount = 44;
        BakhtakCount = 35;
        IsBusy = true;
        DisableDrag(false);
        DisableMovement(false);
        SumTime = DelayTime;
        InvokeRepeating("ChangeSpeakerSprite", SumTime, IterativeTimeForAnimation);
        Invoke("SpeakerVoice", SumTime);
        Invoke("StopBakhtakAnim", SumTime);
        Invoke("Tut_6_148", SumTime);
        SumTime += Speaker[159];
        Invoke("Tut_6_149", SumTime);
        SumTime += Speaker[160];

        Invoke("Tut_6_150", SumTime);

        SumTime += Speaker[161];
        Invoke("Tut_6_151", SumTime);
        SumTime += Speaker[162];
        Invoke("Tut_B6_38", SumTime);
        SumTime += Bakhtak[41];
        Invoke("Tut_6_152", SumTime);
        SumTime += Speaker[163];
        Invoke("Tut_6_153", SumTime);
        SumTime += Speaker[164];
        Invoke("Tut_6_154", SumTime);
        SumTime += Speaker[165];
        Invoke("Tut_6_155", SumTime);
        SumTime += Speaker[166];
        Invoke("InDressingRoomBeforeSoolidan", SumTime);
    }
    /// <summary>
    /// Hands control back before the next action: clears IsBusy and passes true for drag and
    /// movement to SetAllow, but leaves the monologue lock as it is.
    /// </summary>
    public void InDressingRoomBeforeSoolidan() {
        IsBusy = false;
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);
        DisableDrag(true);
        DisableMovement(true);

    }
    /// <summary>
    /// Counters set to 46 and 36, so SpeakerVoice plays segment 47. Tut_6_158 and Tut_B6_39 follow,
    /// then InDressingRoomBeforeSoolidan3.
    /// </summary>
    public void InDressingRoomBeforeSoolidan2() {

        SpeakerCount = 46;
        BakhtakCount = 36;
        IsBusy = true;
        DisableMonolog(false);
        DisableDrag(false);
        DisableMovement(false);
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
       
        SumTime = 0;
        Invoke("Tut_6_158", SumTime);
        SumTime += Speaker[168];

        Invoke("Tut_B6_39", SumTime);
        SumTime += Bakhtak[42];

        Invoke("InDressingRoomBeforeSoolidan3", SumTime);

    }
    /// <summary>
    /// Advances the speaker counter by one and releases the player.
    /// InDressingRoomAfterBanafshShodan later sets the counter to 48 directly.
    /// </summary>
    public void InDressingRoomBeforeSoolidan3() {
        
        SpeakerCount ++;
        IsBusy = false;
        DisableMovement(true);
        DisableMonolog(true);
        DefaultMouth();
        BakhtakuTut.gameObject.SetActive(false);
        SpeakerTut.gameObject.SetActive(false);
        DisableDrag(true);
        DisableDrag(true);

    }
    /// <summary>
    /// Final exchange. The counter set to 48 makes SpeakerVoice play segment 49, the one the debug
    /// prints in SpeakerVoice and StopAudio watch. LastFunction follows.
    /// </summary>
    public void InDressingRoomAfterBanafshShodan() {

        SpeakerCount = 48;
        BakhtakCount = 37;
        IsBusy = true;
        DisableMonolog(false);
        InvokeRepeating("ChangeSpeakerSprite", 0, IterativeTimeForAnimation);
        SpeakerVoice();
        SumTime = 0;
        Invoke("Tut_6_165", SumTime);
        SumTime += Speaker[175];
        Invoke("Tut_N20", SumTime);
        SumTime += Speaker[176];
        Invoke("Tut_6_166", SumTime);
        SumTime += Speaker[177];
        Invoke("LastFunction", SumTime);

    }
    /// <summary>
    /// Ends the tutorial: clears IsBusy, hides the speaker text and unlocks monologues.
    /// </summary>
    public void LastFunction() {
        
        IsBusy = false;
        SpeakerTut.gameObject.SetActive(false);
        DisableMonolog(true);
       }
    /// <summary>
    /// Slides thisTransform in x and y from startPos to endPos over time seconds, keeping its z.
    /// When the pass ends it starts a fresh pass for the hand chosen by index (1 to 6), reading the
    /// anchors again, so the hand loops until StopAllCoroutines. Any other index stops after one
    /// pass.
    /// </summary>
    private IEnumerator MoveObject(Transform thisTransform, Vector2 startPos, Vector2 endPos, float time, int index) {
        float i = 0.0f;
        // With time 2, rate is 0.5, so i gains half of each frame's delta; at 60 frames per second
        // a pass takes about 120 frames. The last step may push i above 1, but Vector2.Lerp clamps
        // t, so the hand still ends exactly on endPos.
        float rate = 1.0f / time;
        while (i < 1.0f) {
            i += Time.deltaTime * rate;
            Vector2 position = Vector2.Lerp(startPos, endPos, i);
            thisTransform.position = new Vector3(position.x, position.y, thisTransform.position.z);
            yield return null;
        }
        if (index == 1)
            StartCoroutine(MoveObject(Hand.transform,
               new Vector2(StartPosHand.position.x, StartPosHand.position.y), new Vector2(EndPosHand.position.x, EndPosHand.position.y), 2, 1));
        else if (index == 2) {
            StartCoroutine(MoveObject(Hand2.transform,
                new Vector2(StartPosHand2.position.x, StartPosHand2.position.y), new Vector2(EndPosHand2.position.x, EndPosHand2.position.y), 2, 2));
        } else if (index == 3) {
            StartCoroutine(MoveObject(Hand3.transform,
                new Vector2(StartPosHand3.position.x, StartPosHand3.position.y), new Vector2(EndPosHand3.position.x, EndPosHand3.position.y), 2, 3));
        } else if (index == 4) {
            StartCoroutine(MoveObject(Hand4CAP.transform,
                new Vector2(StartPosHand4CAP.position.x, StartPosHand4CAP.position.y), new Vector2(EndPosHand4CAP.position.x, EndPosHand4CAP.position.y), 2, 4));
        } else if (index == 5) {
            StartCoroutine(MoveObject(Hand4GUN.transform,
                new Vector2(StartPosHand4GUN.position.x, StartPosHand4GUN.position.y), new Vector2(EndPosHand4GUN.position.x, EndPosHand4GUN.position.y), 2, 5));
        } else if (index == 6) {
            StartCoroutine(MoveObject(Hand7,
                new Vector2(StartPosHand7.position.x, StartPosHand7.position.y), new Vector2(EndPosHand7.position.x, EndPosHand7.position.y), 2, 6));
        }
    }

    /// <summary>
    /// Passes Trigger unchanged as the allow value of the Movement input layer, so true permits and
    /// false blocks despite the method name.
    /// </summary>
    public void DisableMovement(bool Trigger) {
        InputManager.SetAllow(InputManager.InputLayer.Movement, Trigger);
    }
    /// <summary>
    /// Same as DisableMovement, for the Hand input layer that drag uses.
    /// </summary>
    public void DisableDrag(bool trigger) {
        InputManager.SetAllow(InputManager.InputLayer.Hand, trigger);
    }
    /// <summary>
    /// Writes Trigger straight into Inventory.AutoOpen.
    /// </summary>
    public void DisableInventory(bool Trigger) {
        Inventory.Instance.AutoOpen = Trigger;
    }
    /// <summary>
    /// Inverts the flag: false locks the monologue system and true unlocks it.
    /// </summary>
    public void DisableMonolog(bool Trigger) {
        MonolougeSystem.Instance.IsLock = !Trigger;
    }

    /// <summary>
    /// Plays the next speaker segment. It increments SpeakerCount, seeks the shared AudioSource to
    /// speakerTiems[SpeakerCount].x and schedules StopAudio after .y seconds. speakerTiems must be
    /// longer than the highest count reached, or indexing throws.
    /// </summary>
    public void SpeakerVoice() {

        SpeakerCount++;
        print(SpeakerCount);
        var StartAudioPos = speakerTiems[SpeakerCount].x;
        // Debug output limited to segment 49.
        if (SpeakerCount == 49) {
            print(StartAudioPos);
        }
        var AudioLength = speakerTiems[SpeakerCount].y;
        if (SpeakerCount == 49) {
            print(AudioLength);
        }

        audio.time = StartAudioPos;
        // With dialogue audio turned off, nothing plays, but StopAudio is still scheduled, so the
        // Inventory input layer is still blocked and then released on the same timing.
        if (SoundSystem.Instance.PlayDialogAllow)
            audio.Play();
        Invoke("StopAudio", AudioLength);
        // Blocks inventory input while a voice segment plays. StopAudio releases it.
        InputManager.SetAllow(InputManager.InputLayer.Inventory, false);
    }
    /// <summary>
    /// Ends a segment: allows inventory input again and stops the AudioSource. Speaker and Bakhtak
    /// segments share this one stop method.
    /// </summary>
    void StopAudio() {
        if (SpeakerCount == 49) {
            print("Stop");
        }
        InputManager.SetAllow(InputManager.InputLayer.Inventory, true);
        audio.Stop();
    }
    /// <summary>
    /// Bakhtak counterpart of SpeakerVoice. It blocks inventory input, calls Talk(false) on the
    /// player and plays BakhtakTimes[BakhtakCount] after the increment, with the same requirement
    /// on array length.
    /// </summary>
    public void BakhtakVoice() {
        InputManager.SetAllow(InputManager.InputLayer.Inventory, false);
        GameController.Player.Talk(false);
        BakhtakCount++;
        print(BakhtakCount);
        float StartAudioPos = BakhtakTimes[BakhtakCount].x;
        float AudioLength = BakhtakTimes[BakhtakCount].y;
        
        audio.time = StartAudioPos;
        if (SoundSystem.Instance.PlayDialogAllow)
            audio.Play();
        Invoke("StopAudio", AudioLength);
    }
    /// <summary>
    /// Puts the player character into its idle state. Speaker lines call it so the player stops its
    /// talking pose once a reply ends.
    /// </summary>
    public void DisableBakhtakAnimation() {
        GameController.Player.Idle(true);
    }
    /// <summary>
    /// Start time (x) and length (y) in seconds of each voice segment within the AudioSource clip,
    /// indexed by SpeakerCount and BakhtakCount respectively.
    /// </summary>
    public Vector2[] speakerTiems;
    public Vector2[] BakhtakTimes;
}
