/*
 * A toggle button: sprites[0] shows on and sprites[1] shows off. It flips on a press over its own
 * transform and reports the new state through Switch. Start reports the initial on state only if
 * Switch is already assigned. Setting On changes the sprite but does not call Switch.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour {
    public System.Action<bool> Switch;
    public Sprite[] sprites;
    private SpriteRenderer spriteRenderer;
    private bool on;

    public bool On {
        get { return on; }
        set {
            on = value;
            if (on) {
                spriteRenderer.sprite = sprites[0];
            }
            else {
                spriteRenderer.sprite = sprites[1];
            }
        }
    }


    void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        on = true;
        if (sprites.Length > 0) {
            spriteRenderer.sprite = sprites[0];

        }
        if(Switch != null) {
            Switch(on);
        }

        
    }

    void Update() {
        if (InputManager.IsThereTouchDown && InputRay.Instance.Transform == transform) {
            if (on) {
                on = false;
                spriteRenderer.sprite = sprites[1];
                if (Switch != null) {
                    Switch(on);
                }
            }
            else if (!on) {
                on = true;
                spriteRenderer.sprite = sprites[0];
                if (Switch != null) {
                    Switch(on);
                }
            }
        }
    }
}
