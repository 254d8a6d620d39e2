/*
 * Animates a scanline up and down while the player's hand is over the device. On grab it
 * broadcasts PlayerHandIdentified, unhooks all three handlers so identification happens once, and
 * swaps the red screen for the green one.
 */
using UnityEngine;

internal class IdentificationDevice : MonoBehaviour
{
    private const float Screen_Height = 4.4f;

    Interactive interactive;
    float direction = 1.0f;

    Transform scanline;

    bool handOverScreen;
    bool tweenRunning;

    Tweener tweener;

    private void Start()
    {
        tweener = Tweener.Create(this.gameObject);

        interactive = GetComponent<Interactive>();
        interactive.Grab += GrabHandler;
        interactive.Over += OverHandler;
        interactive.Out += OutHandler;

        scanline = Identity.GetObject<Transform>("ScanlineIdentification");
    }

    private void StartTween()
    {
        tweenRunning = true;
        // Flipped before each tween, so the first pass moves the scanline down by 4.4 and later
        // passes alternate direction.
        direction *= -1;
        tweener.MoveRelative(scanline, 1.4f, new Vector3(0, direction * Screen_Height, 0)).Complete(
            () => {
                tweenRunning = false;
                if (handOverScreen)
                {
                    StartTween();
                }
            }
        );
    }

    private void IdentifyThePlayer()
    {
        Messenger.Broadcast("PlayerHandIdentified");

        interactive.Grab -= GrabHandler;
        interactive.Over -= OverHandler;
        interactive.Out -= OutHandler;
        Identity.GetObject("GreenScreen", true).SetActive(true);
        Identity.GetObject("RedScreen", true).SetActive(false);
    }

    private void GrabHandler()
    {
        handOverScreen = false;
        IdentifyThePlayer();
    }

    private void OutHandler()
    {
        handOverScreen = false;
    }

    private void OverHandler()
    {
        handOverScreen = true;

        // tweenRunning keeps a second tween from starting while one is in flight; the completion
        // callback restarts the tween if the hand is still over.
        if (!tweenRunning)
        {
            StartTween();
        }
    }
}
