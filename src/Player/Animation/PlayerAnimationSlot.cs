/*
 * Holds one animation set for the player: a Spine skeleton asset plus a table that maps each
 * animation name to this set's clip name. The table is indexed by the name's position in the
 * AnimationDef's name list. The slot can also move its own GameObject under a given parent.
 */
using System;
using UnityEngine;

[Serializable, RequireComponent(typeof(SkeletonAnimation))]
[ExecuteInEditMode]
public class PlayerAnimationSlot : MonoBehaviourBase
{
    #region Fields/Properties

    [SerializeThis]
    public SkeletonDataAsset SkeletonData;
    public String name;

    public GameObject AnimationDefObject;

    private AnimationDef def;

    public String[] Clips = new String[0];

    #endregion

    #region Functions

    private void Awake()
    {
        def = AnimationDefObject.GetComponent<AnimationDef>();
    }

    /// <summary>
    /// def is assigned only in Awake, so lookups need Awake to have run.
    /// </summary>
    private Int32 GetAnimationIndex(String AnimationName)
    {
        return def.animationNames.IndexOf(AnimationName);
    }

    private void ResizeClipsArray(Int32 NewLength)
    {
        // Only grows. Entries past the old length become empty strings, which HasAnimation reads
        // as no clip.
        int oldLength = Clips.Length;
        String[] newArray = new String[NewLength];
        int i = 0;
        for (; i < oldLength; i++)
            newArray[i] = Clips[i];
        for (; i < NewLength; i++)
            newArray[i] = String.Empty;
        Clips = newArray;
    }

    public void SetSkinClip(String AnimationName, String ClipName)
    {
        var index = GetAnimationIndex(AnimationName);
        
        // Example: with three clips and an index of 5, the array grows to six entries before entry
        // 5 is written. The name must be in the definition's list, because a negative index would
        // fail on the write.
        if (index >= Clips.Length)
            ResizeClipsArray(index + 1);

        Clips[index] = ClipName;
    }

    public Boolean HasAnimation(String AnimationName)
    {
        var index = GetAnimationIndex(AnimationName);

        if (index < 0 || index >= Clips.Length || String.IsNullOrEmpty(Clips[index]))
            return false;

        return true;
    }

    public String GetSkinClip(String AnimationName)
    {
        if (!HasAnimation(AnimationName))
            return String.Empty;

        return Clips[GetAnimationIndex(AnimationName)];
    }

    public void CreateGameObject(Transform Parent)
    {
        // The public field name hides the inherited one, so base.name sets the GameObject's name.
        base.name = name;

        gameObject.SetActive(false);
        gameObject.SetActive(true);

        // Changing the parent keeps the world position by default, so the local position is saved
        // and restored; scale is reset to one.
        var pos = transform.localPosition;
        transform.parent = Parent;
        transform.localPosition = pos;
        transform.localScale = Vector3.one;
    }

    #endregion
}
