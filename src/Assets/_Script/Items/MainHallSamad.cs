/*
 * Runs a character's cycled animations. Awake builds the controller and adds one animation set per
 * child slot, Start loops Idle, and GetSucked plays the Sucked clip a single time.
 */
using UnityEngine;

internal class MainHallSamad : MonoBehaviour
{
    private CycledAnimations animations;
    private bool alreadySucked;
    
    void Awake()
    {
        animations = new CycledAnimations(GetComponent<AnimationDef>(), null);
                
        PlayerAnimationSlot[] slots = transform.GetComponentsInChildren<PlayerAnimationSlot>();
        foreach (var playerAnimationSlot in slots)
        {
            playerAnimationSlot.CreateGameObject(transform);
            animations.AddSet(playerAnimationSlot);
        }
    }

    void Start ()
    {
       PlayClip("Idle", true);
    }
    
    private AnimationCallbackPromise PlayClip(string name, bool loop = false)
    {
        return animations.SetCycle(name, loop);
    }

    public AnimationCallbackPromise GetSucked()
    {
        // Later calls return null, so callers must check the result before chaining Complete.
        if (alreadySucked)
            return null;
        
        alreadySucked = true;
        return PlayClip("Sucked");
    }
}
