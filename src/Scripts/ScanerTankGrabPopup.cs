/*
 * Drives a rope hook that picks up and drops objects whose names contain "Scaner", and tells the
 * "RedButton" under the sibling "Controller" which moves are blocked. Grab only arms the one-shot
 * canGrab flag. Update or OnTriggerStay then uses it up, either grabbing a touching scanner,
 * releasing the held one, or just snapping the "RopeEndSprite" shut and open.
 */
using System.Collections;
using UnityEngine;

public class ScanerTankGrabPopup : MonoBehaviour
{
    private bool canGrab;
    private bool isGrabbed;
    private bool isScanerHit;
    private tk2dSprite EndSprite;
    private Transform controller;

    private void Start()
    {
        controller = transform.parent.FindChild("Controller");
        EndSprite = transform.parent.FindChild("RopeEndSprite").GetComponent<tk2dSprite>();
    }

    private void ResetState()
    {
        // Looks up the controller and the end sprite again from the current parent.
        Start();
    }

    private void Update()
    {
        if (isGrabbed && canGrab)
        {
            canGrab = false;
            isGrabbed = false;
            EndSprite.SetSprite("RopeHeadOpen");
            transform.GetChild(0).rigidbody.isKinematic = false;
            transform.GetChild(0).collider.isTrigger = false;
            transform.GetChild(0).parent = transform.parent.FindChild("Scaners");
        }
        else if (canGrab && !isScanerHit)
        {
            canGrab = false;
            StartCoroutine(OpenCloseHook());
        }
    }


    private IEnumerator OpenCloseHook()
    {
        EndSprite.SetSprite("RopeHeadClose");
        yield return new WaitForSeconds(0.2f);
        EndSprite.SetSprite("RopeHeadOpen");
    }

    private void OnTriggerStay(Collider col)
    {
        if (canGrab
            && !isGrabbed
            && col.name.Contains("Scaner"))
        {
            canGrab = false;
            isGrabbed = true;

            EndSprite.SetSprite("RopeHeadClose");
            col.transform.position = transform.position;
            col.transform.parent = transform;
            col.collider.isTrigger = true;
            col.rigidbody.isKinematic = true;
            controller.FindChild("RedButton").SendMessage("CanMoveDown");
        }

        // A scanner grabbed just above now has this transform as its parent, so it is skipped here
        // and never blocks its carrier. Loose scanners block downward movement and also the side
        // they lie on.
        if (col.name.Contains("Scaner")
        && col.transform.parent != transform)
        {
            isScanerHit = true;
            controller.FindChild("RedButton").SendMessage("DontMoveDown");

            if (transform.position.x > col.transform.position.x)
            {
                controller.FindChild("RedButton").SendMessage("DontMoveLeft");
            }
            else if (transform.position.x < col.transform.position.x)
            {
                controller.FindChild("RedButton").SendMessage("DontMoveRight");
            }
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.name.Contains("Scaner"))
        {
            isScanerHit = false;
            controller.FindChild("RedButton").SendMessage("CanMoveDown");
        }
    }

    private void Grab()
    {
        canGrab = true;
    }
}
