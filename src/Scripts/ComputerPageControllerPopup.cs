/*
 * Drives a small computer screen whose pages are child objects: after a two-stage boot it shows
 * PassPage, then routes KeyDown keys by the current page. currentPage names both the active child
 * and the Back sprite. On PassPage every key goes to the Monitor; MainPage opens MailPage or Map,
 * MailPage picks one of three mails or returns with delete, and on Map word1 ends the popup with
 * PopUpDone while word2 to word4 send PopUpFail.
 */
using UnityEngine;
using System.Collections;

public class ComputerPageControllerPopup : MonoBehaviour {
	string currentPage;
	
	tk2dSprite back;
	
	void Start () {
		// The coroutine runs up to its first 2 s wait at once, so back is already assigned when
		// BootUp first uses it.
		StartCoroutine(BootUp());
		back = transform.FindChild("Back").GetComponent<tk2dSprite>();
	}
	
	/// <summary>
	/// currentPage stays null until the boot finishes, so a reset restarts only a boot that has not
	/// finished.
	/// </summary>
	void ResetState () { if (currentPage == null) StartCoroutine(BootUp()); }
	
	IEnumerator BootUp () {
		yield return new WaitForSeconds(2f);
		back.SetSprite("Boot 2");
		
		yield return new WaitForSeconds(2f);
		back.SetSprite("PasswordPage");
		transform.FindChild("PassPage").gameObject.SetActiveRecursively(true);
		currentPage = "PassPage";
	}
	
	/// <summary>
	/// key must name both a child page and a sprite for Back; the old page is deactivated first,
	/// which needs currentPage to be set.
	/// </summary>
	void ChangePage (string key) {
		transform.FindChild(currentPage).gameObject.SetActiveRecursively(false);
		currentPage = key;
		back.SetSprite(key);
		transform.FindChild(key).gameObject.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Within this class it is set true only by word1 on the Map page, and false by word2 to word4
	/// there.
	/// </summary>
	public bool isCorrectPrint ;
	/// <summary>
	/// Keys with no case for the current page do nothing, e.g. word4 on MainPage.
	/// </summary>
	void KeyDown (string key){
		switch (key){
			case"delete":
			switch (currentPage){
				case "PassPage" :
					transform.FindChild("PassPage/Monitor").SendMessage("KeyDown",key);
					break;
				case "MailPage" :
					ChangePage("MainPage");
					break;
				case "Map" :
					ChangePage("MainPage");
					break;
			}
			break;
			
			case "word1":
			switch (currentPage){
				case "PassPage" :
					transform.FindChild("PassPage/Monitor").SendMessage("KeyDown",key);
					break;
				case "MainPage" :
					ChangePage("MailPage");
					break;
				case "MailPage" :
					// Moves the chosen mail to local z -0.1 and the other two to 0, so only the
					// chosen one is offset in depth.
					transform.FindChild("MailPage/Mail1").localPosition = new Vector3(transform.FindChild("MailPage/Mail1").localPosition.x,transform.FindChild("MailPage/Mail1").localPosition.y,-0.1f);
					transform.FindChild("MailPage/Mail2").localPosition = new Vector3(transform.FindChild("MailPage/Mail2").localPosition.x,transform.FindChild("MailPage/Mail2").localPosition.y,0);
					transform.FindChild("MailPage/Mail3").localPosition = new Vector3(transform.FindChild("MailPage/Mail3").localPosition.x,transform.FindChild("MailPage/Mail3").localPosition.y,0);
					break;
				case "Map" :
					isCorrectPrint = true;
			  		transform.parent.SendMessage("PopUpDone");
					break;
			}
			break;
			
			case "word2":
			switch (currentPage){
				case "PassPage" :
					transform.FindChild("PassPage/Monitor").SendMessage("KeyDown",key);
					break;
				case "MailPage" :
					transform.FindChild("MailPage/Mail2").localPosition = new Vector3(transform.FindChild("MailPage/Mail2").localPosition.x,transform.FindChild("MailPage/Mail2").localPosition.y,-0.1f);
					transform.FindChild("MailPage/Mail1").localPosition = new Vector3(transform.FindChild("MailPage/Mail1").localPosition.x,transform.FindChild("MailPage/Mail1").localPosition.y,0f);
					transform.FindChild("MailPage/Mail3").localPosition = new Vector3(transform.FindChild("MailPage/Mail3").localPosition.x,transform.FindChild("MailPage/Mail3").localPosition.y,0f);
					break;
				case "Map" :
					isCorrectPrint = false;
			  		transform.parent.SendMessage("PopUpFail");
					break;
			}
			break;
			
			case "word3":
			switch (currentPage){
				case "PassPage" :
					transform.FindChild("PassPage/Monitor").SendMessage("KeyDown",key);
					break;
				case "MainPage" :
					ChangePage("Map");
					break;
				case "MailPage" :
					transform.FindChild("MailPage/Mail3").localPosition = new Vector3(transform.FindChild("MailPage/Mail3").localPosition.x,transform.FindChild("MailPage/Mail3").localPosition.y,-0.1f);
					transform.FindChild("MailPage/Mail2").localPosition = new Vector3(transform.FindChild("MailPage/Mail2").localPosition.x,transform.FindChild("MailPage/Mail2").localPosition.y,0f);
					transform.FindChild("MailPage/Mail1").localPosition = new Vector3(transform.FindChild("MailPage/Mail1").localPosition.x,transform.FindChild("MailPage/Mail1").localPosition.y,0f);
					break;
				case "Map" :
					isCorrectPrint = false;
			  		transform.parent.SendMessage("PopUpFail");
					break;
			}
			break;
			
			case "word4":
			switch (currentPage){
				case "PassPage" :
					transform.FindChild("PassPage/Monitor").SendMessage("KeyDown",key);
					break;
				case "Map" :
					isCorrectPrint = false;
			  		transform.parent.SendMessage("PopUpFail");
					break;
			}
			break;
		}
	}
}
