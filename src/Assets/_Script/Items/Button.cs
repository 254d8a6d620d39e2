/*
 * Swaps the sprite for hover feedback. Moving the pointer over shows PressedSpriteName, while
 * moving out or grabbing restores the sprite that was showing at Start.
 */
using UnityEngine;

internal class Button : MonoBehaviour
{
    public string PressedSpriteName;
    
    private string _defaultSpriteName;
    private tk2dSprite _sprite;

    void Start()
    {
        _sprite = GetComponent<tk2dSprite>();
        // Captured only once at Start, so sprite changes made later are not treated as the
        // default.
        _defaultSpriteName = _sprite.CurrentSprite.name;

        Interactive interactive = GetComponent<Interactive>();
        interactive.Over += OverHandler;
        interactive.Out += OutHandler;
        interactive.Grab += GrabHandler;
    }

    private void GrabHandler()
    {
        _sprite.SetSprite(_defaultSpriteName);
    }

    private void OverHandler()
    {
        _sprite.SetSprite(PressedSpriteName);
    }

    private void OutHandler()
    {
        _sprite.SetSprite(_defaultSpriteName);
    }
}
