/*
 * Shifts a tk2dClippedSprite's clip rectangle by X and Y and keeps its size. For example, (0, 0,
 * 1, 1) moved by (0.5, 0) becomes (0.5, 0, 1, 1).
 */
using UnityEngine;

internal static class AnimationUtils
{
    public static void TranslateClipRect(tk2dClippedSprite Sprite, float X, float Y)
    {
        Rect rect = Sprite.ClipRect;
        Sprite.ClipRect = new Rect(rect.x + X, rect.y + Y, rect.width, rect.height);
    }
}
