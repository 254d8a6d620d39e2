// Stand-in for 2D Toolkit (tk2d): sprites, clipped sprites and the sprite animator, holding the state a renderer would
// draw. There is no sprite collection data: a sprite is known by its name alone (SetSprite(name) makes it current,
// whatever the name) and its mesh is the unit quad the MeshRenderer stands for; animation clips are known by name.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    static Dictionary<string, tk2dSpriteDefinition> definitions = new Dictionary<string, tk2dSpriteDefinition>();
    tk2dSpriteDefinition current;

    public Color color = Color.white;

    public tk2dSpriteDefinition CurrentSprite
    {
        get { return current ?? Definition(""); }
    }

    static tk2dSpriteDefinition Definition(string Name)
    {
        tk2dSpriteDefinition Found;
        if (!definitions.TryGetValue(Name, out Found))
        {
            Found = new tk2dSpriteDefinition();
            Found.name = Name;
            definitions[Name] = Found;
        }
        return Found;
    }

    public void SetSprite(string SpriteName)
    {
        current = Definition(SpriteName);
    }

    // A sprite id of the missing collection is known by its number.
    public void SetSprite(int SpriteId)
    {
        current = Definition(SpriteId.ToString());
    }

    // Local-space bounds of the sprite mesh.
    public Bounds GetBounds()
    {
        return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    // The visible part of the sprite, in fractions of its width and height.
    public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}

public class tk2dSpriteAnimationClip
{
    public string name;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimationClip DefaultClip;
    public bool playAutomatically;
    tk2dSpriteAnimationClip current;

    public tk2dSpriteAnimationClip CurrentClip { get { return current; } }

    void Start()
    {
        if (playAutomatically) Play();
    }

    // Plays the last clip played, else the default one.
    public void Play()
    {
        tk2dSpriteAnimationClip Clip = current ?? DefaultClip;
        if (Clip == null) return;
        current = Clip;
    }

    public void Play(string ClipName)
    {
        if (current == null || current.name != ClipName)
        {
            current = new tk2dSpriteAnimationClip();
            current.name = ClipName;
        }
    }

    public void Stop()
    {
    }
}
