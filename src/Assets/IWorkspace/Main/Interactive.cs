/*
 * Turns hover, leave and grab events on an object into three effects: the matching C# event, a
 * Unity message named after the object, and removal of a configured hint. Messages go to
 * callbackTarget when it is set and otherwise to GameController's scene script. All three handlers
 * do nothing while the enabled field is false. A grab also notifies a waiting Tutorial.
 */
using UnityEngine;

/// <summary>
/// Represent a GameObject (ex. a door) that player can interact.
/// </summary>
class Interactive : MonoBehaviourBase
{
    public System.Action Over, Out, Grab;

    public GameObject callbackTarget;
    public bool enabled = true;
    public string overHintCode = string.Empty;
    public string outHintCode = string.Empty;
    public string grabHintCode = string.Empty;
    public bool RegisterInTapAndHold = true;//Add gameObject to TapAndHoldSystem list

    void Awake()
    {
        if (RegisterInTapAndHold)
        {
            MonoBehaviourInstance<TapAndHoldSystem>.Instance.RegisterObject(gameObject);
        }
    }

    public void OnOver()
    {
        if (!enabled)
        {
            return;
        }

        if (Over != null)
        {
            Over();
        }
        // For an object named Door the message is DoorHandOn, and OnOut and OnGrab use the
        // suffixes HandOff and Interact. The object's transform is passed as the argument, and a
        // missing receiver is not an error.
        SendMessage(name + "HandOn");

        if (!string.IsNullOrEmpty(overHintCode))
        {
            MonoBehaviourInstance<HintSystem>.Instance.RemoveHint(overHintCode);
        }
    }

    public void OnOut()
    {
        if (!enabled)
        {
            return;
        }

        if (Out != null)
        {
            Out();
        }
        SendMessage(name + "HandOff");

        if (!string.IsNullOrEmpty(outHintCode))
        {
            MonoBehaviourInstance<HintSystem>.Instance.RemoveHint(outHintCode);
        }
    }

    public void OnGrab()
    {
        if (!enabled)
        {
            return;
        }

        if (Grab != null)
        {
            Grab();
        }
        SendMessage(name + "Interact");
        // Only when a Tutorial object exists and is waiting for the gun does a grab call GetGunOff
        // on it.
        Tutorial tut = Identity.GetObject<Tutorial>("Tutorial", false);
        if (tut != null && tut.WaitForGun)
        {
            tut.GetGunOff();
        }
        if (!string.IsNullOrEmpty(grabHintCode))
        {
            MonoBehaviourInstance<HintSystem>.Instance.RemoveHint(grabHintCode);
        }
    }
    private void SendMessage(string MessageName)
    {
        if (callbackTarget == null)
        {
            MonoBehaviourInstance<GameController>.Instance.Scene.SendMessage(MessageName, transform, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            callbackTarget.SendMessage(MessageName, transform, SendMessageOptions.DontRequireReceiver);
        }
    }
}
