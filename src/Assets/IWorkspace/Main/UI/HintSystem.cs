/*
 * Runs an in-game hint device. Hint texts loaded from a resource are parsed into
 * code-to-language-to-text maps, filtered by the saved start code and removed codes, and shown one
 * at a time from CurrentCode. Start builds the icon, device, red button, bars, light and text,
 * mostly as sprites under the camera. Update fills the icon bar over time, opens the device on an
 * icon tap, closes it on a tap on the device, and reveals the hint when the red button is
 * released. Progress is saved through GameSaveSystem, and callers remove hints with RemoveHint.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

class HintSystem : MonoBehaviourInstance<HintSystem>
{
    #region Attribute
    /// <summary>
    /// Save keys for the first hint code still to show, the splitter-joined list of removed codes
    /// and the icon bar's fill fraction, so progress survives a restart.
    /// </summary>
    private const string StartHintCode_Key = "StartHintCode";
    private const string RemovedHintsCode_Key = "RemovedHintCode";
    private const string LastPercent_Key = "LastPercent";
    private const char RemovedHintsCode_Splitter = ';';
    public System.Action IconClicked, RedButtonClicked, DeviceClosed;
    private bool isLock = false;
    private Tweener tweener;
    private Vector2 iconSize = new Vector2(68, 68);
    private Vector2 frameSize = new Vector2(412, 268);
    private GameObject iconGlass, iconBar;
    private Transform iconTransform, iconBarTransform;
    private bool isIconActive;
    private static int languageKey;
    /// <summary>
    /// Seconds the icon bar takes to fill from empty. It starts at 180, and each close resets it to
    /// 180 if the red button was used or to 1 otherwise.
    /// </summary>
    private float ShowIconDelay = 3.0F * 60; //3M
    private bool fillIcon = true;
    private bool iconInputDown;
    private GUIText hintText;
    private Font font;
    private int fontSize = 14;
    private Color hintTextColor;
    private GUIStyle guiStyle;
    private string removedHintsCode = string.Empty;
    private float frameUpScreen;
    private float frameLeftScreen;
    private float frameRightScreen;
    private float frameLeftViewport;
    private float frameRightViewport;
    private GameObject device;
    private Transform deviceTransform;
    private GameObject redButton;
    private bool redButtonPressed;
    private bool RedButtonPressed
    {
        get
        {
            return this.redButtonPressed;
        }
        set
        {
            this.redButtonPressed = value;
            this.redButton.GetComponent<SpriteRenderer>().sprite = this.redButtonPressed ? this.rbSpriteDown : this.rbSpriteUp;
        }
    }
    private Transform redButtonTransform;
    private bool emptyBar;
    private Sprite rbSpriteDown, rbSpriteUp;
    private GameObject bar;
    private Transform barTransform;
    private GameObject light;
    private bool isShowHintDevice;
    private bool isHintDeviceActive;
    private Vector3 devicePos;
    private static bool rtl = false;

    /// <summary>
    /// LanguageList, languageKey and rtl are static, so they are set up once and shared by every
    /// HintSystem.
    /// </summary>
    private static Dictionary<int, string> LanguageList;
    private Dictionary<string, Dictionary<int, string>> hintInfos;
    private List<string> codeList;
    #endregion

    public bool IsLock
    {

        get
        {
            return isLock;
        }
        set
        {
            isLock = value;
        }
    }

    public bool ShowIcon
    {
        get
        {
            if (iconGlass == null)
            {
                return false;
            }
            return iconGlass.activeInHierarchy;
        }

        set
        {
            if (iconGlass != null)
            {
                iconGlass.SetActive(value);
            }
        }
    }

    /// <summary>
    /// The next hint is the first code left in codeList; null when none remain.
    /// </summary>
    public string CurrentCode
    {
        get
        {
            if (codeList != null && codeList.Count > 0)
            {
                return codeList[0];
            }

            return null;
        }
    }

    #region Methods
    void Start()
    {
        font = ResourcesManager.LoadFont("B Yekan_p30download.com");
        // Integer arithmetic scales 26 px at 1280 wide; for example, a 1920 wide screen gives 39
        // and an 800 wide one gives 16.
        fontSize = 26 * Screen.width / 1280;
        hintTextColor = Color.green;
        guiStyle = new GUIStyle();
        guiStyle.font = font;
        guiStyle.fontSize = fontSize;

        // Language defaults must be set before Parse, which reads languageKey. Key 0 with rtl true
        // makes shown text right-aligned and reordered with NBidi.
        if (LanguageList == null)
        {
            LanguageList = new Dictionary<int, string>();
            if (LanguageList.Count == 0)
            {
                LanguageList.Add(0, "Farsi");
            }

            languageKey = 0;
            rtl = true;
        }

        hintInfos = new Dictionary<string, Dictionary<int, string>>();

        string text = ResourcesManager.LoadText("Hints/GameHints");
        // Without hint text the component disables itself and none of the device objects are
        // built.
        if (text == string.Empty)
        {
            enabled = false;
        }
        else
        {
            Parse(text);
            codeList = new List<string>(hintInfos.Keys);

            tweener = Tweener.Create(gameObject);
            int code = 0;

            code = GameSaveSystem.Instance.GetInt(StartHintCode_Key, code);
            // Drops every hint before the saved start code. For example, codes 3, 7, 9 with 7
            // saved give find 1 and remove 3. An unknown code gives -1 and removes nothing, and 0
            // is used when nothing is saved.
            int find = codeList.IndexOf(code.ToString());
            for (int i = 0; i < find; i++)
            {
                hintInfos.Remove(codeList[i]);
            }
            if (find > 0)
            {
                codeList.RemoveRange(0, find);
            }
            removedHintsCode = GameSaveSystem.Instance.GetString(RemovedHintsCode_Key, string.Empty);
            // The saved list ends with a splitter, so the split yields a trailing empty entry
            // after the removed codes.
            string[] codes = removedHintsCode.Split(RemovedHintsCode_Splitter);
            for (int i = 0; i < codes.Length; i++)
            {
                hintInfos.Remove(codes[i]);
                codeList.Remove(codes[i]);
            }
            if (codeList.Count == 0)
            {
                isIconActive = false;
            }

            iconGlass = new GameObject("IconGlass");
            var spriteRenderer = iconGlass.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = ResourcesManager.LoadSprite("HintSystem/button_glass");

            // Places the icon at 1250/1280 of the screen width and 698/768 of the height,
            // converted to world space with z set to camera z + 6. It is parented to the camera so
            // it follows it.
            var iconPosition = 1250F * Screen.width / 1280;
            var iconHeight = 698F * Screen.height / 768;
            Vector3 iconWorldPosition = CameraController.Camera.ScreenToWorldPoint(new Vector3(iconPosition, iconHeight, 0));
            iconWorldPosition.z = MonoBehaviourInstance<CameraController>.Instance.transform.position.z + 6;

            iconTransform = iconGlass.transform;
            iconTransform.transform.parent = MonoBehaviourInstance<CameraController>.Instance.transform;
            iconTransform.position = iconWorldPosition;
            iconTransform.transform.localScale = new Vector3(3, 3, 1);

            iconBar = new GameObject("IconBar");
            iconBar.transform.parent = iconGlass.transform;
            spriteRenderer = iconBar.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = ResourcesManager.LoadSprite("HintSystem/button_bar");
            iconBar.transform.localPosition = new Vector3(0, -0.86F, 0.1F);
            // A y scale of 0 shows an empty bar; the fill tween in Update grows it to 1.
            iconBar.transform.localScale = new Vector3(1, 0, 1);
            iconBarTransform = iconBar.transform;

            ShowIcon = false;

            var barCollider = iconBar.AddComponent<BoxCollider>();
            barCollider.size = new Vector3(0.5F, 1.7F, 1);
            barCollider.center = new Vector3(0, 0.87F, 0);

            AddRigidbody(iconGlass);

            device = new GameObject("Device");
            deviceTransform = device.transform;
            deviceTransform.parent = iconGlass.transform;
            deviceTransform.localPosition = Vector3.zero;
            deviceTransform.localScale = Vector3.one;
            spriteRenderer = device.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = ResourcesManager.LoadSprite("HintSystem/device");
            devicePos = MonoBehaviourInstance<CameraController>.Instance.transform.position;
            devicePos.z += 3;
            var collider = device.AddComponent<BoxCollider>();
            collider.center = new Vector3(-3, -4.3F, 0);
            collider.size = new Vector3(1.2F, 1.2F, 1);
            AddRigidbody(device);

            redButton = new GameObject("RedButton");
            redButton.transform.parent = deviceTransform;
            rbSpriteDown = ResourcesManager.LoadSprite("HintSystem/device_button_Down");
            rbSpriteUp = ResourcesManager.LoadSprite("HintSystem/device_button_up");
            spriteRenderer = redButton.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = rbSpriteUp;
            redButton.transform.localPosition = new Vector3(5.06F, -1.96F, -0.1F);
            redButton.transform.localScale = Vector3.one;
            collider = redButton.AddComponent<BoxCollider>();
            collider.center = new Vector3(0, 0, 0);
            collider.size = new Vector3(1.79F, 2.45F, 1);
            AddRigidbody(redButton);

            var barGlass = new GameObject("BarGlass");
            barGlass.transform.parent = deviceTransform;
            spriteRenderer = barGlass.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = ResourcesManager.LoadSprite("HintSystem/bar_glass");
            barGlass.transform.localPosition = new Vector3(6.98F, -0.02F, -0.2F);
            barGlass.transform.localScale = Vector3.one;

            bar = new GameObject("Bar");
            bar.transform.parent = deviceTransform;
            spriteRenderer = bar.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = ResourcesManager.LoadSprite("HintSystem/bar");
            bar.transform.localPosition = new Vector3(7.12F, -2, -0.1F);
            bar.transform.localScale = new Vector3(1, 1, 1);

            light = new GameObject("Light");
            light.transform.parent = deviceTransform;
            spriteRenderer = light.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = ResourcesManager.LoadSprite("HintSystem/light");
            // The light starts fully transparent and fades in only when the red button is used.
            spriteRenderer.color = new Color(1, 1, 1, 0);
            light.transform.localPosition = new Vector3(1.22F, -5.76F, -0.1F);
            light.transform.localScale = Vector3.one;

            GameObject hintTextObj = new GameObject("HintText");
            hintText = hintTextObj.AddComponent<GUIText>();
            // Hint text starts transparent and inactive; the red button tweens it to green, which
            // reveals the hint.
            Color color = Color.white;
            color.a = 0;
            hintText.color = color;
            hintText.transform.position = new Vector3(0, 0, 1);
            hintText.anchor = TextAnchor.MiddleCenter;
            if (font != null)
            {
                hintText.font = font;
            }
            hintText.fontSize = fontSize;
            hintText.gameObject.SetActive(false);

            device.SetActive(false);
            redButtonTransform = redButton.transform;
            barTransform = bar.transform;

            // Screen x of the frame edges; these are recomputed relative to the device when the
            // slide-in finishes.
            frameLeftScreen = CameraController.Camera.WorldToScreenPoint(new Vector3(-4.48F, 0, 0)).x;
            frameRightScreen = CameraController.Camera.WorldToScreenPoint(new Vector3(1.32F, 0, 0)).x;
            frameLeftViewport = CameraController.Camera.WorldToViewportPoint(new Vector3(-4.48F, 0, 0)).x;
            frameRightViewport = CameraController.Camera.WorldToViewportPoint(new Vector3(1.32F, 0, 0)).x;
        }

        // A saved fraction of 1 or more restores a full, clickable icon, and clearing fillIcon
        // stops Update from starting a new fill. The default of -1 keeps this off when nothing is
        // saved.
        float pct = GameSaveSystem.Instance.GetFloat(LastPercent_Key, -1);
        if (pct >= 1 && codeList.Count > 0)
        {
            iconBarTransform.localScale = Vector3.one;
            isIconActive = true;
            emptyBar = false;
            fillIcon = false;
        }
    }

    /// <summary>
    /// Opens the device for a given code like an icon tap, but without raising IconClicked. The
    /// code must still be present or the lookup throws KeyNotFoundException. Update starts the
    /// slide on its next run.
    /// </summary>
    public void ShowDevice(string HintCode)
    {
        hintText.text = hintInfos[HintCode][languageKey];
        if (rtl)
        {
            hintText.anchor = TextAnchor.UpperRight;
            hintText.alignment = TextAlignment.Right;
        }
        else
        {
            hintText.anchor = TextAnchor.UpperLeft;
            hintText.alignment = TextAlignment.Left;
        }

        isIconActive = false;
        isShowHintDevice = true;
        hintText.gameObject.SetActive(true);
        device.SetActive(true);
    }

    void Update()
    {
        #region Fill Glass //this part fill glass icon
        // Starts one tween per fill, from the saved fraction to 1 over the remaining share of
        // ShowIconDelay; for example, 0.5 saved with 180 s gives 90 s. Saving every step lets
        // progress survive a restart, and clearing fillIcon keeps the tween from restarting each
        // frame.
        if (codeList.Count > 0 && !isIconActive && fillIcon)
        {
            float pct = GameSaveSystem.Instance.GetFloat(LastPercent_Key, 0);
            iconBarTransform.localScale = new Vector3(1, pct, 1);

            tweener.Tween(pct, 1, ShowIconDelay - (ShowIconDelay * pct)).UpdateWithValue(
                value =>
                {
                    GameSaveSystem.Instance.SetFloat(LastPercent_Key, value);//save last value on game manager
                    iconBarTransform.localScale = new Vector3(1, value, 1);
                }).Complete(
                () =>
                {
                    isIconActive = true;
                    emptyBar = false;
                }
                );
            fillIcon = false;
        }
        #endregion

        //Input for hint LightBulb -> "glass"
        if (!isLock && isIconActive && !isShowHintDevice)
        {
            // A tap opens the device only when both the press and the release hit the icon; any
            // release clears the press.
            if (InputManager.IsThereTouchDown && MonoBehaviourSingleton<InputRay>.Instance.Transform == iconTransform)
            {
                iconInputDown = true;
            }

            if (InputManager.IsThereTouchUp)
            {
                if (iconInputDown && MonoBehaviourSingleton<InputRay>.Instance.Transform == iconTransform)
                {
                    hintText.text = hintInfos[CurrentCode][languageKey];
                    if (rtl)
                    {
                        hintText.anchor = TextAnchor.UpperRight;
                        hintText.alignment = TextAlignment.Right;
                    }
                    else
                    {
                        hintText.anchor = TextAnchor.UpperLeft;
                        hintText.alignment = TextAlignment.Left;
                    }
                    isIconActive = false;
                    isShowHintDevice = true;
                    hintText.gameObject.SetActive(true);
                    device.SetActive(true);
                    if (IconClicked != null)
                    {
                        IconClicked();
                    }
                }
                iconInputDown = false;
            }
        }

        // Blocks general input and the monologue system while the device is up. Clearing
        // isShowHintDevice at the end keeps this from starting a second slide.
        if (isShowHintDevice && !isHintDeviceActive)
        {
            InputManager.SetAllowAll(false);
            MonoBehaviourSingleton<MonolougeSystem>.Instance.IsLock = true;
            tweener.Tween(0, 1, 0.5F).UpdateWithPercent(
                (percent) =>
                {
                    // Each step recomputes the target from the camera, 2 units along z, and lerps
                    // from 70 units to its right, so the device tracks a moving camera.
                    devicePos = MonoBehaviourInstance<CameraController>.Instance.transform.position;
                    devicePos.z += 2;
                    deviceTransform.position = devicePos + new Vector3(70, 0, 0);
                    deviceTransform.position = Vector3.Lerp(deviceTransform.position, devicePos, percent);
                }).Complete(
                () =>
                {
                    isHintDeviceActive = true;
                    // Frame edges in screen pixels: the top is 7.5 units above the device, the
                    // left 4.48 units beside it and the right 3.8 units beside it. Right-to-left
                    // text is anchored at the top-right corner, wrapped to the frame width and
                    // then put into visual order.
                    frameUpScreen = CameraController.Camera.WorldToScreenPoint(new Vector3(0, deviceTransform.position.y + 7.5F, 0)).y;
                    frameLeftScreen = CameraController.Camera.WorldToScreenPoint(new Vector3(deviceTransform.position.x - 4.48F, 0, 0)).x;
                    frameRightScreen = CameraController.Camera.WorldToScreenPoint(new Vector3(deviceTransform.position.x + 3.8F, 0, 0)).x;
                    if (rtl)
                    {
                        hintText.transform.position = new Vector3(0, 0, 0);
                        hintText.pixelOffset = new Vector2(frameRightScreen, frameUpScreen);
                        hintText.text = BreakLongLines(frameRightScreen, frameLeftScreen, hintText.text, guiStyle);
                        hintText.text = NBidi.NBidi.LogicalToVisual(hintText.text);
                    }
                }
                );

            isShowHintDevice = false;
        }

        if (isHintDeviceActive)
        {
            if (InputManager.IsThereTouch)
            {
                // Any touch on the device body closes it; isHintDeviceActive is cleared at once so
                // the close tween starts only once.
                if (MonoBehaviourSingleton<InputRay>.Instance.Transform == deviceTransform)
                {
                    hintText.color = new Color(0, 0, 0, 0);
                    tweener.ColorTo(light.GetComponent<SpriteRenderer>(), 0.5F, new Color(1, 1, 1, 0));
                    tweener.MoveTo(deviceTransform, 0.5F, devicePos + new Vector3(70, 0, 0)).Complete(
                        () =>
                        {
                            hintText.gameObject.SetActive(false);
                            device.SetActive(false);
                            // Closing restarts the fill from 0. It takes 180 s after the hint was
                            // revealed and 1 s if it was not, so an unread hint's icon returns
                            // almost at once.
                            fillIcon = true;
                            GameSaveSystem.Instance.SetFloat(LastPercent_Key, 0);
                            ShowIconDelay = (emptyBar) ? 3 * 60 : 1;
                            InputManager.SetAllowAll(true);
                            MonoBehaviourSingleton<MonolougeSystem>.Instance.IsLock = false;
                            if (DeviceClosed != null)
                            {
                                DeviceClosed();
                            }
                        }
                        );
                    isHintDeviceActive = false;
                }

                // The button counts as held while the InputRay transform is the button; the
                // RedButtonPressed setter swaps its sprite to match.
                if (MonoBehaviourSingleton<InputRay>.Instance.Transform == redButtonTransform)
                {
                    RedButtonPressed = true;
                }
                else
                {
                    RedButtonPressed = false;
                }
            }
            if (RedButtonPressed)
            {
                if (InputManager.IsThereTouchUp)
                {
                    RedButtonPressed = false;
                    // Releasing the button reveals the hint once per fill: the light comes on,
                    // both bars drain over 0.5 s and the text fades to green. emptyBar then blocks
                    // repeats until the icon fill completes again.
                    if (!emptyBar)
                    {
                        tweener.ColorTo(light.GetComponent<SpriteRenderer>(), 0.25F, Color.white);
                        tweener.ScaleTo(iconBarTransform, 0.5F, new Vector3(1, 0, 1));
                        tweener.ScaleTo(bar.transform, 0.5F, new Vector3(1, 0, 1));
                        tweener.ColorTo(hintText, 0.5F, hintTextColor);
                        emptyBar = true;
                        if (RedButtonClicked != null)
                        {
                            RedButtonClicked();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits entries on '|' and fields on ';'. The first field is the code and the rest are pairs
    /// of language id and text, so the example yields 3 mapped to {1: CCCCC, 2: EEEEE}. Empty
    /// entries are skipped, a duplicate code makes Add throw, and a pair missing its text throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void Parse(string Text)
    {
        // Example Text = 3;1;CCCCC;2;EEEEE|7;1;AAAAA;2;BBBB

        string[] hints = Text.Split('|');

        for (int i = 0; i < hints.Length; i++)
        {
            if (hints[i] != string.Empty)
            {
                string[] info = hints[i].Split(';');
                string code = info[0];
                hintInfos.Add(code, new Dictionary<int, string>());

                for (int j = 1; j < info.Length; j += 2)
                {
                    string hint = info[j + 1];
                    if (languageKey == 0)//farsi
                    {
                        hint =  DialogManager.FixNonWidthOptionalBreak(hint);
                    }
                    hintInfos[code].Add(int.Parse(info[j]), hint);
                }
            }
        }
    }

    #region Public Methods
    /// <summary>
    /// Removing the last code stops every tween and drains the icon bar; otherwise the next code is
    /// saved as the start code. In both cases the code is appended to the persisted removed list,
    /// so 3; becomes 3;7; after removing 7.
    /// </summary>
    public void RemoveHint(string Code)
    {
        hintInfos.Remove(Code);
        codeList.Remove(Code);
        if (codeList.Count == 0)
        {
            isIconActive = false;
            tweener.CancelAll();
            tweener.ScaleTo(iconBarTransform, 0.5F, new Vector3(1, 0, 1));
        }
        else
        {
            GameSaveSystem.Instance.SetString(StartHintCode_Key, codeList[0]);
        }
        removedHintsCode = removedHintsCode + Code + RemovedHintsCode_Splitter;
        GameSaveSystem.Instance.SetString(RemovedHintsCode_Key, removedHintsCode);
        Debug.Log(Code + " removed from hint system, now it's the time to show " + CurrentCode);
    }
    public void RemoveHintFromStartTo(string Code)
    {
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// At each space, measures the current line plus the next word with the given style. If StartX
    /// minus that width falls below EndX, a line break goes after the space so the word starts a
    /// new line. It is called with the right edge as StartX and the left as EndX; for example, 900
    /// and 500 allow 400 px, and a 420 px line gives 480 &lt; 500 and breaks.
    /// </summary>
    private string BreakLongLines(float StartX, float EndX, string Text, GUIStyle Style)
    {
        int selectStart = 0;
        StringBuilder finalText = new StringBuilder(Text);
        for (int i = 0; i < finalText.Length; i++)
        {
            if (finalText[i] == ' ')
            {
                int next = finalText.ToString().IndexOf(' ', i + 1);
                Vector2 size = Style.CalcSize(new GUIContent(finalText.ToString(selectStart, (next < 0 ? finalText.Length : next) - selectStart)));

                if (StartX - size.x < EndX)
                {
                    finalText.Insert(i + 1, "\r\n");
                    // Steps over the inserted characters so the loop resumes after the break;
                    // selectStart marks where the new line starts.
                    i++;
                    selectStart = i;
                }
            }
        }

        return finalText.ToString();
    }

    /// <summary>
    /// Adds a kinematic rigidbody without gravity, so physics forces never move the sprite objects
    /// that carry colliders.
    /// </summary>
    private static void AddRigidbody(GameObject Target)
    {
        var body = Target.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.isKinematic = true;
    }

    #endregion
    #endregion
}
