/*
 * Runs a passcode entry screen whose child sprites, named "0", "1" and so on, are the digit slots.
 * KeyDown fills the slots left to right and keeps text and cursor in step. When the last slot
 * fills, it compares text with password: a match reports PopUpDone after 1 s, and a mismatch
 * flashes "Error" and clears the entry. The lockKeyDown flag keeps key presses out during a check
 * or a reset.
 */
using System.Collections;
using UnityEngine;

public class TellephoneMonitorPopup : MonoBehaviour
{
    public string password;
    private string text;
    private bool lockKeyDown;
    /// <summary>
    /// Index of the last filled slot, or -1 when no slot is filled.
    /// </summary>
    private int cursor = -1;

    public void SetPassword(string value)
    {
        password = value;
    }

    /// <summary>
    /// Moves the sibling "Phone" by (10, 5) over 1 s after a 1 s pause, then by (20, -50) over the
    /// next second.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        iTween.MoveAdd(transform.parent.FindChild("Phone").gameObject, iTween.Hash("x", 10, "y", 5, "time", 1f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(1);
        iTween.MoveAdd(transform.parent.FindChild("Phone").gameObject, iTween.Hash("x", 20, "y", -50, "time", 1, "easetype", iTween.EaseType.linear));
    }

    private void KeyDown(string key)
    {
        if (lockKeyDown)
        {
            return;
        }

        if (key == "delete")
        {
            if (cursor > -1)
            {
                StartCoroutine(ResetText());
            }
        }
        else if (key == "Back")
        {
            if (cursor > -1)
            {
                text = text.Remove(text.Length - 1, 1);
                transform.FindChild(cursor.ToString()).GetComponent<tk2dSprite>().SetSprite("line");
                cursor--;
            }
        }
        else
        {
            // With 4 slots, four keys move the cursor from 0 to 3 and set each slot's sprite to
            // the key name. The fourth key reaches childCount - 1 and starts the check in this
            // same call. Appending to the initial null text gives just the key.
            if (cursor < transform.childCount - 1)
            {
                cursor++;
                text += key;
                transform.FindChild(cursor.ToString()).GetComponent<tk2dSprite>().SetSprite(key);
            }

            if (cursor >= transform.childCount - 1)
            {
                lockKeyDown = true;
                // After a match, input stays locked; only the error path unlocks it, through
                // ResetText.
                if (password == text)
                {
                    StartCoroutine(PopupDone());
                }
                else
                {
                    StartCoroutine(Error());
                }
            }
        }
    }

    private IEnumerator PopupDone()
    {
        yield return new WaitForSeconds(1f);
        transform.parent.SendMessage("PopUpDone");
    }

    private IEnumerator Error()
    {
        transform.parent.FindChild("Error").gameObject.SetActive(true);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        transform.parent.FindChild("Error").gameObject.SetActive(false);
        StartCoroutine(ResetText());
    }

    private IEnumerator ResetText()
    {
        lockKeyDown = true;
        text = string.Empty;
        cursor = -1;
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<tk2dSprite>().SetSprite("line");
        }
        lockKeyDown = false;
    }
}
