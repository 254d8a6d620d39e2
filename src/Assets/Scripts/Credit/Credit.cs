/*
 * Scrolls a right-to-left credits block up the screen and loads the main menu when the block has
 * passed or the skip button is tapped. Start prepares the text for display, measures its height in
 * viewport units and builds a sprite skip button near the lower right corner. Update moves the
 * object up each frame and checks both exit conditions.
 */
using NBidi;
using UnityEngine;

public class Credit : MonoBehaviourBase
{
    private float textHeight;
    protected GameObject skipButton;
    public float Speed = .5f;
    
    private string creditText = 
@"مدیر استودیو
	
کاوه رحیمی




مدیر پروژه	

بهرام نوری




نویسندگان	

آرش کیانی

نگار صادقی




طراحان بازی	

نگار صادقی

آرش کیانی





برنامه نویس ارشد

سامان یزدانی




برنامه نویسان

داریوش مرادی

پرهام جلالی

سینا کاظمی

رضا فاضلی



و با تشکر از  بابک شریفی




طراحان هنری

کامران امینی

مریم توانا




انیماتور 	

مجید رستمی




موشن کامیک	

مریم توانا

فرهاد نیکو




موسیقی و صداگذاری	

کیوان اکبری

سهراب قاسمی




سایت	

لیلا حیدری




مدیر بازاریابی

یاسر خلیلی




پشتیبانی 	

شهرام موسوی




طراح تیزر و تریلر 	

فرهاد نیکو



	
با تشکر ویژه از 	

جواد ملکی

بنیاد ملّی بازیهای رایانه ای
 
منصور قربانی

ناصر ابراهیمی

";

    void Start()
    {
        // The text goes through DialogManager.FixNonWidthOptionalBreak before NBidi turns logical
        // order into the visual order the GUIText draws.
        creditText = DialogManager.FixNonWidthOptionalBreak(creditText);
        guiText.text = NBidi.NBidi.LogicalToVisual(creditText);
        // Font size scales from 26 at a width of 1280. At 640 wide it is 13, and integer division
        // truncates.
        guiText.fontSize = 26 * Screen.width / 1280;
        GUIStyle style = new GUIStyle();
        style.font = guiText.font;
        style.fontSize = guiText.fontSize;
        style.fontStyle = guiText.fontStyle;
        // A GUIStyle with the same font settings measures the whole block in pixels. Converting
        // that to viewport units gives the height used by the end test in Update.
        textHeight = Camera.main.ScreenToViewportPoint(style.CalcSize(new GUIContent(guiText.text))).y;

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
        // x is 1220/1280 of the screen width and y is 70/768 of the height, so the button keeps
        // its corner placement at any resolution.
        Vector3 buttonPos = Camera.main.ScreenToWorldPoint(new Vector2(xPos, 70 * Screen.height / 768f));
        buttonPos.z = Camera.main.transform.position.z + .5f;
        skipButton.transform.position = buttonPos;
        skipButton.transform.localScale = new Vector3(0.5f,0.5f, 0f);
    }

	void Update () {
        if (InputManager.IsThereTouchUp && InputRay.Instance.Transform == this.skipButton.transform)
        {
            SceneLoader.LoadMainMenu();
        }
	    transform.Translate(new Vector3(0, Time.deltaTime * Speed));
        // The credits end once the object's y, less the measured text height, goes above 1.
        if(transform.position.y - textHeight > 1)
        {
            SceneLoader.LoadMainMenu();  
        }
	}
}
