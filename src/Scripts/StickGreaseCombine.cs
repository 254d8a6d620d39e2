/*
 * Lets a dragged stick take grease in three dips before the popup finishes. Entering
 * "CanStick2GreaseCol" arms canGrease and brings the stick to z -0.1. Entering
 * "DontStick2GreaseCol" pushes it back to -0.7 and blocks dipping until that zone is left. Leaving
 * "Grease" disarms the stick, so each dip must come through the allowed zone again.
 */
using System.Collections;
using UnityEngine;

public class StickGreaseCombine : MonoBehaviour
{
    public string MonologeCode;
    private bool canGrease;
    private bool dontCollided;
    /// <summary>
    /// Counts the dips still left. At 2 and 1 a dip swaps to the Wood1 or Wood2 sprite and plays a
    /// sound; the dip made at 0 completes the task.
    /// </summary>
    public int live = 2;

    private void Start()
    {
        transform.parent.FindChild("Grease/GreaseSplash").gameObject.SetActive(false);
    }

    /// <summary>
    /// The zone flags set by earlier contacts decide whether a "Grease" contact counts. Running as
    /// a coroutine lets a dip wait out its splash.
    /// </summary>
    private IEnumerator OnTriggerEnter(Collider col)
    {
        if (col.name == "CanStick2GreaseCol")
        {
            canGrease = true;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.1f);

        }

        if (col.name == "DontStick2GreaseCol")
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.7f);
            dontCollided = true;
        }
        if (canGrease && !dontCollided)
        {
            // Trace with live 2: the first dip shows Wood1 and leaves 1, and the second shows
            // Wood2 and leaves 0. The third lands here: it ends dragging, shows Wood3, fades in
            // the grease, runs the combine check and sends PopUpDone after about 2.3 s.
            if (live <= 0 && col.name == "Grease")
            {
                transform.GetComponent<DragAndDropInPopUP>().enabled = false;
                transform.GetComponent<tk2dSprite>().SetSprite("Wood3");
                col.GetComponent<FadeTween>().FadeIn(1f);
                col.transform.FindChild("SarGrease").GetComponent<FadeTween>().FadeIn(1f);
                col.transform.FindChild("GreaseSplash").gameObject.SetActive(true);
                col.transform.FindChild("GreaseSplash").GetComponent<tk2dSpriteAnimator>().Play();
                PopUp.CheckCombine(transform, col.transform, MonologeCode);
                yield return new WaitForSeconds(0.3f);
                col.transform.FindChild("GreaseSplash").GetComponent<FadeTween>().FadeIn(1f);
                yield return new WaitForSeconds(2);
                transform.parent.GetComponent<PopUp>().SendMessage("PopUpDone");
            }
            else if (col.name == "Grease")
            {
                col.transform.FindChild("GreaseSplash").gameObject.SetActive(true);
                col.transform.FindChild("GreaseSplash").GetComponent<tk2dSpriteAnimator>().Play();
                if (live == 2)
                {
                    transform.GetComponent<tk2dSprite>().SetSprite("Wood1");
                    MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject("StickGreaseCombin", false).transform, "DressingRoom/rangkardanecheshm", 0);
                }
                else if (live == 1)
                {
                    transform.GetComponent<tk2dSprite>().SetSprite("Wood2");
                    MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject("StickGreaseCombin", false).transform, "DressingRoom/rangkardanecheshm", 0);
                }
                live--;
                yield return new WaitForSeconds(0.3f);
                // The splash is hidden 0.3 s after each dip that is not the last, so the next dip
                // can show it again.
                col.transform.FindChild("GreaseSplash").gameObject.SetActive(false);
            }
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (canGrease && col.name == "Grease")
        {
            canGrease = false;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.7f);
        }

        if (col.name == "DontStick2GreaseCol")
        {
            dontCollided = false;
        }
    }
}
