/*
 * Runs a swat-the-fly popup. The fly wanders along one of three iTween paths, chosen at random and
 * jittered each time, and must be hit three times before the timer bar empties. Start waits until
 * the parent PopUp is Unfinised, then resets state and shifts the paths. Update drains the bar,
 * picks the next path shortly before the current one ends, and calls Fail on timeout. A press
 * pauses the fly; each counted release refills the timer and speeds the fly up by 1.5, until the
 * third hit kills it.
 */
using System.Collections;
using UnityEngine;
public class FlyRandomWalk : MonoBehaviour
{
    /// <summary>
    /// The time the current path ends. OnMouseDown turns it into the seconds remaining, and the
    /// release turns it back into a time.
    /// </summary>
    private float startTime;
    private float waveStartTime;
    private float randomTimeFreq;
    private float randomCurveAmount;
    public float failTime = 20;
    private float lastCheckTime;
    private Vector2 randomDirection;
    private float speed = 50;
    private iTweenPath path;
    private iTweenPath path1;
    private iTweenPath path2;

    private int smashCount;
    private bool isDone;
    private bool beginUpdate;
    private Transform border;
    private tk2dClippedSprite timerBar;
    private bool isMouseDown;
    private bool lockMouseUp;

    private IEnumerator Start()
    {

        Transform calibrate = transform.parent.FindChild("Calibrate");
        Vector3 lastCalPos = calibrate.position;
        // Calibrate's position is recorded before waiting, so that its movement during the wait
        // can be applied to the path nodes.
        while (transform.parent.GetComponent<PopUp>().popUpState != PopUp.PopupState.Unfinised)
        {
            yield return new WaitForSeconds(0.5f);
        }
        // No yield follows this call, so the paths are assigned before the first Update that
        // ResetState enables.
        ResetState();
        
        path = transform.GetComponent<iTweenPath>();
        path1 = transform.parent.FindChild("path1").GetComponent<iTweenPath>();
        path2 = transform.parent.FindChild("path2").GetComponent<iTweenPath>();
        // Each node is shifted by Calibrate's movement and set to the fly's z. path1 and path2
        // must have at least path.nodeCount nodes.
        for (int i = 0; i < path.nodeCount; i++)
        {
            path.nodes[i] = new Vector3(calibrate.position.x - lastCalPos.x + path.nodes[i].x, calibrate.position.y - lastCalPos.y + path.nodes[i].y, transform.position.z);
            path1.nodes[i] = new Vector3(calibrate.position.x - lastCalPos.x + path1.nodes[i].x, calibrate.position.y - lastCalPos.y + path1.nodes[i].y, transform.position.z);
            path2.nodes[i] = new Vector3(calibrate.position.x - lastCalPos.x + path2.nodes[i].x, calibrate.position.y - lastCalPos.y + path2.nodes[i].y, transform.position.z);
        }
    }

    private void MoveFinished()
    {
        // The integer Range excludes its upper bound, so 1, 2 and 3 are equally likely.
        int rand = Random.Range(1, 4);
        if (rand == 1)
        {
            for (int i = 0; i < path.nodeCount; i++)
            {
                // The offsets are written back into the node arrays, so a path drifts further with
                // every use. It is kept inside the Border's LeftDown–RightUp rectangle.
                path.nodes[i] = path.nodes[i] + new Vector3(Random.Range(-3f, 3f), Random.Range(-2f, 2f), 0);
                path.nodes[i] = new Vector3(Mathf.Clamp(path.nodes[i].x, border.FindChild("LeftDown").position.x, border.FindChild("RightUp").position.x), Mathf.Clamp(path.nodes[i].y, border.FindChild("LeftDown").position.y, border.FindChild("RightUp").position.y), path.nodes[i].z);
            }
            path.nodes[0] = path.nodes[path.nodeCount - 1];
            iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(path.pathName), "speed", speed, "easetype", iTween.EaseType.linear, "orienttopath", true, "islocal", false, "lookTime", 0, "loop", false));
        }
        else if (rand == 2)
        {
            for (int i = 0; i < path1.nodeCount; i++)
            {
                path1.nodes[i] = path1.nodes[i] + new Vector3(Random.Range(-3f, 3f), Random.Range(-2f, 2f), 0);
                path1.nodes[i] = new Vector3(Mathf.Clamp(path1.nodes[i].x, border.FindChild("LeftDown").position.x, border.FindChild("RightUp").position.x), Mathf.Clamp(path1.nodes[i].y, border.FindChild("LeftDown").position.y, border.FindChild("RightUp").position.y), path1.nodes[i].z);
            }
            path1.nodes[0] = path1.nodes[path1.nodeCount - 1];
            iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(path1.pathName), "speed", speed, "easetype", iTween.EaseType.linear, "orienttopath", true, "islocal", false, "lookTime", 0, "loop", false));
        }
        else
        {
            for (int i = 0; i < path2.nodeCount; i++)
            {
                path2.nodes[i] = path2.nodes[i] + new Vector3(Random.Range(-3f, 3f), Random.Range(-2f, 2f), 0);
                path2.nodes[i] = new Vector3(Mathf.Clamp(path2.nodes[i].x, border.FindChild("LeftDown").position.x, border.FindChild("RightUp").position.x), Mathf.Clamp(path2.nodes[i].y, border.FindChild("LeftDown").position.y, border.FindChild("RightUp").position.y), path2.nodes[i].z);
            }
            path2.nodes[0] = path2.nodes[path2.nodeCount - 1];
            iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(path2.pathName), "speed", speed, "easetype", iTween.EaseType.linear, "orienttopath", true, "islocal", false, "lookTime", 0, "loop", false));
        }

        // Uses the duration iTween set for the new tween, so Update picks another path 0.5 s
        // before this one ends.
        startTime = Time.time + transform.GetComponent<iTween>().time;
    }

    private void Update()
    {
        if (beginUpdate)
        {
            // The bar width is the fraction of time left. With failTime 20 and 5 s since the last
            // hit or reset, it is 0.75.
            timerBar.ClipRect = new Rect(0, 0, 1 - (Time.time - waveStartTime) / failTime, 1);
        }

        if (beginUpdate && !isDone && !isMouseDown && startTime - Time.time < 0.5f)
        {
            MoveFinished();
        }

        // Fail clears beginUpdate before its first yield, so this starts it only once.
        if (beginUpdate && Time.time > failTime + waveStartTime)
        {
            StartCoroutine(Fail());
        }
    }

    private IEnumerator Fail()
    {
        beginUpdate = false;
        isDone = true;
        lockMouseUp = true;
        iTween.Stop(gameObject);
        yield return new WaitForSeconds(1);
        transform.parent.SendMessage("PopUpFail");
    }

    private void OnMouseDown()
    {
        if (!isDone && !lockMouseUp)
        {
            // Stores the seconds left on the current path while the tween is paused.
            startTime = startTime - Time.time;
            isMouseDown = true;
            iTween.Pause(gameObject);
        }
    }

    private IEnumerator OnMouseUp()
    {
        if (!lockMouseUp)
        {
            lockMouseUp = true;
            waveStartTime = Time.time;
            smashCount++;
            StartCoroutine(HitReaction());
            if (smashCount != 3)
            {
                // The remaining time is divided by 1.5 and 0.4 s is taken off. With 3 s left, the
                // path now ends 1.6 s ahead, and the next path is picked after 1.1 s.
                startTime = startTime / 1.5f + Time.time - 0.4f;
                isMouseDown = false;
                speed *= 1.5f;
                transform.GetComponent<iTween>().time /= 1.5f;
                iTween.Resume(gameObject);
            }
            else
            {
                StartCoroutine(HitReaction());
                isDone = true;
                // On the third hit the animation stops, the dead sprite shows, and the fly turns
                // and drops to local y -18 over 2 s. PopUpDone is sent after that.
                transform.FindChild("Fly").GetComponent<tk2dSpriteAnimator>().Stop();
                transform.FindChild("Fly").GetComponent<tk2dSprite>().SetSprite("Fly Dead");
                transform.rotation = Quaternion.Euler(0, -90, 0);
                iTween.MoveTo(gameObject, iTween.Hash("y", -18, "islocal", true, "time", 2));
                yield return new WaitForSeconds(2);
                transform.parent.SendMessage("PopUpDone");
            }
            // Clicks are ignored for 2 s after each hit.
            yield return new WaitForSeconds(2);
            lockMouseUp = false;
        }
    }

    private IEnumerator HitReaction()
    {
        // Flashes the Hit child and grows it to 0.7 scale. It then fades the child and sets its
        // scale to zero, so it stays hidden until the next hit.
        transform.FindChild("Hit").GetComponent<FadeTween>().Fade(0, 1, 1);
        iTween.ScaleTo(transform.FindChild("Hit").gameObject, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 0.7f), "time", 0.1f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.15f);
        transform.FindChild("Hit").GetComponent<FadeTween>().Fade(0.2f, 1, 0);
        yield return new WaitForSeconds(0.2f);
        transform.FindChild("Hit").localScale = Vector3.zero;
    }

    private void ResetState()
    {
        timerBar = transform.parent.FindChild("Timer").FindChild("TimerBack").GetComponent<tk2dClippedSprite>();
        border = transform.parent.FindChild("Border");
        transform.collider.enabled = false;
        transform.collider.enabled = true;
        
        // Restarts the timer and the hit count, and unlocks input.
        beginUpdate = true;
        waveStartTime = Time.time;
        startTime = Time.time;
        isDone = false;
        smashCount = 0;
        lockMouseUp = false;
    }
}
