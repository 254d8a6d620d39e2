/*
 * Shows the intro text after the logos. Start enables LogoManager, which sets CanShow to true when
 * it finishes. The setter wraps the text to the screen, prepares it for right-to-left display,
 * loads the narration audio and, depending on a saved flag, builds a skip button. Update fades the
 * text in over 3 seconds, plays the audio, waits FirstTimeTextDelay seconds, stops the audio,
 * fades the text out and loads the main menu. A tap on the skip button loads the menu sooner.
 */
using UnityEngine;
using NBidi;
using System.Text;

public class SplashScreen : MonoBehaviour
{
    Tweener tweener;
    bool startSplash;


    GUIText firstTimeText;
    bool firstTimeTextTimerOn;
    public float FirstTimeTextDelay = 5;
    string firstTimeText_Text = @"بختک در افسانه‌ها و داستان‌های عامیانه‌ی ایرانی، موجودی است وحشتناک که شب‌ها روی سینه‌ی انسان می‌نشیند و قصد خفه کردن آدمی را دارد. به عقیده‌ی عوام، «بختک» کنیز اسکندر بود. هنگامی که اسکندر از ظلمات با خود آب حیات را بالا آورد، کلاغی به مشک اسکندر منقار زد و آن را درید.آب حیات بر زمین ریخت و کنیز بی‌درنگ مشتی از آن آب را برداشته و نوشید. اسکندر که سخت خشمگین شده بود به ضرب شمشیر، بینی کنیز را بینداخت.بختک گریخت، از گِل بینی‌ای برای خود ساخت و به سبب نوشیدن آب حیات، آواره‌ی جاودانه‌ی دشت‌ها و جنگل‌ها شد. بختک از آن‌پس هر کس را که به پشت خفته بیند، بر سینه‌اش می‌جهد. اگر در آن حال، خفته بیدار شود و بینی این هیولای کابوس را بگیرد،بختک از بیم کنده شدن بینی گلی‌اش، جای گنجی از گنج‌های اسکندر را که می‌شناسد، لو خواهد داد... اما چه کسی جرات گرفتن بینی بختک را دارد؟";

    GameObject skipButton;
    bool firstShow = true;

    private new AudioSource audio;
    private float frameTime;

    bool canShow;
    public bool CanShow
    {
        get { return canShow; }
        set
        {
            canShow = value;
            if (value == true)
            {
                firstTimeText = Identity.GetObject<GUIText>("FirstTimeText");
                // The text starts fully transparent, so the tween to opaque black in Update fades
                // it in from invisible.
                firstTimeText.color = new Color(1, 1, 1, 0);

                // Uses the same width-based font scaling as the credits: 26 at 1280 wide.
                firstTimeText.fontSize = 26 * Screen.width / 1280;
                StringBuilder builder = new StringBuilder(firstTimeText_Text);
                GUIStyle style = new GUIStyle();
                style.font = firstTimeText.font;
                style.fontSize = firstTimeText.fontSize;
                style.fontStyle = firstTimeText.fontStyle;
                // from is the index where the current line starts in the builder.
                int from = 0;
                for (int i = 1; i < builder.Length; i++)
                {
                    // Measures the line from its start up to, but not including, index i.
                    float lineWidth = style.CalcSize(new GUIContent(builder.ToString(from, i - from))).x;
                    // A break goes at a space once half the screen width minus half the line width
                    // is 10 or less. That means the line is within 20 pixels of the screen width;
                    // at 1280 wide, a line of 1260 pixels or more.
                    if (builder[i] == ' ' && Screen.width / 2 - lineWidth / 2 <= 10)
                    {
                        builder.Insert(i, "\r\n");
                        // After the insert, i++ points at the new \n, and from is set there. The
                        // next line is measured from the \n, with the original space kept after
                        // it.
                        i++;
                        from = i;
                    }
                }
                firstTimeText.text = builder.ToString();
                // Wrapping is done on the logical text before NBidi reorders each line for
                // display.
                firstTimeText.text = DialogManager.FixNonWidthOptionalBreak(firstTimeText.text);
                firstTimeText.text = NBidi.NBidi.LogicalToVisual(firstTimeText.text);
                audio = gameObject.AddComponent<AudioSource>();
                audio.clip = ResourcesManager.LoadAudio("Splash/ravi");
                // Replaces the inspector value with a fixed wait after the fade-in.
                FirstTimeTextDelay = 65.5f;
                // When the stored flag reads true, no button is built and the flag is cleared, so
                // a later read returns false and builds the button.
                firstShow = SettingsSaveSystem.Instance.GetBool("Show_Skip");
                if (!firstShow)
                {
                    //skip button
                    skipButton = new GameObject("SkipButton");
                    //---- render the button
                    SpriteRenderer spriteRenderer = skipButton.AddComponent<SpriteRenderer>();
                    spriteRenderer.sprite = ResourcesManager.LoadSprite("Comic/skip_button");
                    //---- collider
                    skipButton.AddComponent<BoxCollider>();
                    skipButton.transform.localScale = new Vector3(4f, 4f, 1f);
                    //---- position the button
                    float xPos = 1220f * Screen.width / 1280f;
                    Vector3 buttonPos = Camera.main.ScreenToWorldPoint(new Vector2(xPos, 70 * Screen.height / 768f));
                    buttonPos.z = Camera.main.transform.position.z + .5f;
                    skipButton.transform.position = buttonPos;
                }
                else
                {
                    SettingsSaveSystem.Instance.SetBool("Show_Skip", false);
                }
                
            }
        }
    }

    private bool firstTimeTextPass;

    void Start()
    {
        SceneScript.CommonToDo();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        tweener = Tweener.Create(new GameObject("Tweener"));
        Identity.GetObject<SpriteRenderer>("LogoManager").enabled = true;
        Identity.GetObject<LogoManager>("LogoManager").enabled = true;
        // Marks the fade-in as pending. Update acts on it only after canShow is set.
        startSplash = true;
    }

    void Update()
    {
        if (canShow)
        {
            if (startSplash)
            {
                startSplash = false;
                // When the fade-in completes, the narration starts and the display timer begins.
                tweener.ColorTo(firstTimeText, 3, new Color(0, 0, 0, 1)).Complete(() => { audio.Play(); firstTimeTextTimerOn = true;});
            }
            else
                if (firstTimeTextTimerOn)
                {
                    frameTime += Time.deltaTime;
                    if (frameTime >= FirstTimeTextDelay)
                    {
                        frameTime = 0;
                        firstTimeTextTimerOn = false;
                        audio.Stop();
                        // When the fade-out completes, the main menu loads.
                        tweener.ColorTo(firstTimeText, .5f, new Color(1, 1, 1, 0)).Complete(() => { firstTimeTextPass = true; SceneLoader.LoadMainMenu(); });
                    }
                }

            // A firstShow of true means no skip button was built. The check comes first, so
            // skipButton is never read in that case.
            if (!this.firstShow && (InputManager.IsThereTouchUp && InputRay.Instance.Transform == this.skipButton.transform))
            {
                SceneLoader.LoadMainMenu();
            }
        }


    }
}
