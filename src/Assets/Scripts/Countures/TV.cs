/*
 * Cycles a SpriteRenderer through the sprites array, showing each for FrameTime seconds and
 * wrapping back to the first. With an empty array it never animates.
 */
using UnityEngine;

public class TV : MonoBehaviour
{
    public Sprite[] sprites;
    public float FrameTime = .5f;

    /// <summary>
    /// The value -1 means there are no sprites, and Update checks it before indexing.
    /// </summary>
    private int curSprite = -1;
    private float counter;
    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (sprites.Length > 0)
        {
            curSprite = 0;
            spriteRenderer.sprite = sprites[0];
        }
    }

    void Update()
    {
        if (curSprite > -1)
        {
            counter += Time.deltaTime;
            if (counter >= FrameTime)
            {
                // Subtracting keeps the overshoot. With 0.7s gathered and a FrameTime of 0.5, 0.2
                // carries over toward the next frame.
                counter -= FrameTime;
                curSprite++;
                if (curSprite == sprites.Length)
                    curSprite = 0;
                spriteRenderer.sprite = sprites[curSprite];
            }
        }
    }
}
