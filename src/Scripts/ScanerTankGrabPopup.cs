using System.Collections;
using UnityEngine;

public class ScanerTankGrabPopup : MonoBehaviour
{
    private bool canGrab;
    private bool isGrabed;
    private bool isScanerHited;
    private tk2dSprite EndSprite;
    private Transform controller;

    private void Start()
    {
        controller = transform.parent.FindChild("Controller");
        EndSprite = transform.parent.FindChild("RopeEndSprite").GetComponent<tk2dSprite>();
    }

    private void ResetState()
    {
        Start();
    }

    private void Update()
    {
        if (isGrabed && canGrab)
        {
            canGrab = false;
            isGrabed = false;
            EndSprite.SetSprite("RopeHeadOpen");
            transform.GetChild(0).rigidbody.isKinematic = false;
            transform.GetChild(0).collider.isTrigger = false;
            transform.GetChild(0).parent = transform.parent.FindChild("Scaners");
        }
        else if (canGrab && !isScanerHited)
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
            && !isGrabed
            && col.name.Contains("Scaner"))
        {
            canGrab = false;
            isGrabed = true;

            EndSprite.SetSprite("RopeHeadClose");
            col.transform.position = transform.position;
            col.transform.parent = transform;
            col.collider.isTrigger = true;
            col.rigidbody.isKinematic = true;
            controller.FindChild("RedButton").SendMessage("CanMoveDown");
        }

        if (col.name.Contains("Scaner")
        && col.transform.parent != transform)
        {
            isScanerHited = true;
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
            isScanerHited = false;
            controller.FindChild("RedButton").SendMessage("CanMoveDown");
        }
    }

    private void Grab()
    {
        canGrab = true;
    }
}
