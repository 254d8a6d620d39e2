/*
 * Plays the credits music and shows the first logo sprite. After FrameTime seconds it hides the
 * CreditLogo renderer and enables the Credit component registered as CreditManager.
 */
using UnityEngine;

/// <summary>
/// At First we show the credit logo in this GameObject.
/// </summary>
public class CreditLogoManager : MonoBehaviour
{
    public Sprite[] sprites;
    public float FrameTime = 5;

    private int curSprite = -1;
    private float counter;
    private SpriteRenderer spriteRenderer;

    void Start()
    {
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = ResourcesManager.LoadAudio("Musics/Credits");
        audioSource.Play();
        spriteRenderer = GetComponent<SpriteRenderer>();
        curSprite = 0;
        spriteRenderer.sprite = sprites[0];
    }

    void Update()
    {
        counter += Time.deltaTime;
        if (counter >= FrameTime)
        {
            Identity.GetObject<SpriteRenderer>("CreditLogo").enabled = false;
            // Credit's Start and Update run only after it is enabled here, so the scrolling and
            // the skip button begin at this point.
            Identity.GetObject<Credit>("CreditManager").enabled = true;
        }
    }
}
