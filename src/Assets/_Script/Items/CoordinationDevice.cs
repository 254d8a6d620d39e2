/*
 * Slides a paper out of the device. Print finds the chosen paper by identity, hides the EyeClosed
 * object and tweens the paper by (-0.5, -2.5) over one second. PrintCompleteHandler then runs the
 * stored callback and shows EyeClosed again.
 */
using System;
using UnityEngine;

internal class CoordinationDevice : MonoBehaviour
{
    public GameObject PrintedPaper;

    /// <summary>
    /// Kept from Print until the tween completes; when it is null, nothing is called.
    /// </summary>
    private Action _printCallback;
    private Tweener tweener;

    void Awake()
    {
        tweener = Tweener.Create(this.gameObject);
    }

    public void PrintWrongPapers(Action callback = null)
    {
        Print(Identity.GetObject<Transform>("WrongCoordinates"), callback);
    }

    public void PrintCorrectPapers(Action callback = null)
    {
        Print(Identity.GetObject<Transform>("CorrectCoordinates"), callback);
    }

    private void Print(Transform paper, Action callback = null)
    {
        PrintedPaper = paper.gameObject;        
        _printCallback = callback;
        Identity.GetObject("EyeClosed").SetActive(false);
        tweener.MoveRelative(paper, 1f, new Vector3(-0.5f, -2.5f)).Complete(() => PrintCompleteHandler());
    }

    public void PrintCompleteHandler()
    {
        if (_printCallback != null)
            _printCallback();

        Identity.GetObject("EyeClosed").SetActive(true);
    }
}
