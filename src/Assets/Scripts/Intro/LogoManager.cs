/*
 * Steps through logo sprites, showing each for FrameTime seconds. After the last one it disables
 * its own renderer and itself, and sets CanShow on the SplashScreen, which begins the intro text.
 */
using UnityEngine;

public class LogoManager : MonoBehaviour
{
    public Sprite[] sprites;
    public SplashScreen splashScreen;
    public float FrameTime = 5;

    private int curSprite = -1;
    private float counter;
    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // No sprite is assigned here, so the renderer shows its existing sprite first. The first
        // increment then moves to index 1.
        curSprite = 0;
    }

    void Update()
    {
        counter += Time.deltaTime;
        if (counter >= FrameTime)
        {
            curSprite++;
            if (curSprite < sprites.Length)
            {
                counter = 0;
                spriteRenderer.sprite = sprites[curSprite];
            }
            else
            {
                Identity.GetObject<SpriteRenderer>("LogoManager").enabled = false;
                // Disabling this component stops Update, so CanShow is set only once.
                Identity.GetObject<LogoManager>("LogoManager").enabled = false;
                FindObjectOfType<SplashScreen>().CanShow = true;
            }
        }
    }
}
