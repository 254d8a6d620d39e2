/*
 * Shows the first sprite of the array on this object's SpriteRenderer at start, if there is one.
 */
using UnityEngine;

public class EpizodName : MonoBehaviour {

    public Sprite[] sprites;
    SpriteRenderer spriteRenderer;

    void Start() {
        spriteRenderer = this.GetComponent<SpriteRenderer>();
        if (sprites.Length > 0) {
            spriteRenderer.sprite = sprites[0];

        }
    }
}
