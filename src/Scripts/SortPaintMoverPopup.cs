/*
 * Makes each child piece of a sliding puzzle move one step into a free neighbouring space when
 * clicked. The popup ends once every piece sits on a trigger of its own name. Pieces share state
 * only through their isDone flags, which the last piece to arrive checks across all its siblings.
 */
using System.Collections;
using UnityEngine;

public class SortPaintMoverPopup : MonoBehaviour
{
    public bool isDone;

    private void Start()
    {
        isDone = false;
    }

    private void OnMouseUpAsButton()
    {
        if (transform.parent.parent.GetComponent<PopUp>().popUpState == PopUp.PopupState.Unfinised &&
            !transform.GetComponent<iTween>())
        {
            // Directions are tried in the order right, left, up, down. The first whose probe ray
            // hits nothing wins, and the piece moves 12.76 units sideways or 10.34 units
            // vertically over 0.5 s. A click during a move is ignored while the iTween is still on
            // the piece.
            if (!Physics.Raycast(transform.position, transform.right, 7))
            {
                iTween.MoveTo(gameObject, transform.position + Vector3.right * 12.76f, 0.5f);
            }
            else if (!Physics.Raycast(transform.position, -transform.right, 7f))
            {
                iTween.MoveTo(gameObject, transform.position - Vector3.right * 12.76f, 0.5f);
            }
            else if (!Physics.Raycast(transform.position, transform.up, 6f))
            {
                iTween.MoveTo(gameObject, transform.position + Vector3.up * 10.34f, 0.5f);
            }
            else if (!Physics.Raycast(transform.position, -transform.up, 6f))
            {
                iTween.MoveTo(gameObject, transform.position - Vector3.up * 10.34f, 0.5f);
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.name == transform.name)
        {
            isDone = true;
            // Every sibling must carry this component. Any piece not yet on its target ends the
            // check.
            for (int i = 0; i < transform.parent.childCount; i++)
            {
                if (!transform.parent.GetChild(i).GetComponent<SortPaintMoverPopup>().isDone)
                {
                    return;
                }
            }
            StartCoroutine(SendDone());
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.name == transform.name)
        {
            isDone = false;
        }
    }

    private IEnumerator SendDone()
    {
        // Moves "Main" 2 units toward negative z and fades it out, then reports PopUpDone 3 s
        // later.
        transform.parent.parent.FindChild("Main").position += Vector3.forward * -2;
        transform.parent.parent.FindChild("Main").GetComponent<FadeTween>().FadeOut(1.5f);
        yield return new WaitForSeconds(3);
        transform.parent.parent.SendMessage("PopUpDone");
    }
}
