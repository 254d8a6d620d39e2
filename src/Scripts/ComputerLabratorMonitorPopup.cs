/*
 * Collects a four-key password in child sprites named 0 to 3 and checks it against Password once
 * the fourth key arrives. cursor is the index of the last filled slot, -1 when empty. A wrong code
 * runs ResetText, which blocks input while the Lock sprite flashes and then clears everything.
 */
using UnityEngine;
using System.Collections;

public class ComputerLabratorMonitorPopup : MonoBehaviour {
	public string Password;
	string text;
	
	bool lockKeyDown = false;
	
	int cursor = -1;
	
	
	void KeyDown (string key) {
		if (lockKeyDown){
			return;
		}
		if (key == "delete"){
			if (cursor > -1){
				// Removes as many trailing characters as the slot's sprite name has, which equals
				// the key set there, so multi-character keys are deleted whole.
				text = text.Remove(text.Length - transform.FindChild(cursor.ToString()).GetComponent<tk2dSprite>().CurrentSprite.name.Length);
				transform.FindChild(cursor.ToString()).GetComponent<tk2dSprite>().SetSprite("line");
				cursor--;
			}
		}else{
			cursor++;
			if (cursor < 4){
				// Appending to a null text works in C#, since null concatenates as an empty
				// string.
				text += key;
				transform.FindChild(cursor.ToString()).GetComponent<tk2dSprite>().SetSprite(key);
			}
			if (cursor >= 3){
				if (Password == text){
					StartCoroutine(Correct());
				}else{
					StartCoroutine(ResetText());
				}
			}
		}
	}
	
	IEnumerator Correct () {
		transform.parent.FindChild("Lock").GetComponent<tk2dSprite>().SetSprite("Lock2");
		yield return new WaitForSeconds(0.5f);		
		transform.parent.parent.SendMessage("ChangePage","MainPage");
	}

	IEnumerator ResetText () {
		lockKeyDown = true;
		text = string.Empty;
		cursor = -1;
		transform.parent.FindChild("Lock").GetComponent<tk2dSprite>().SetSprite("Lock 1");
		yield return new WaitForSeconds(0.2f);
		transform.parent.FindChild("Lock").GetComponent<tk2dSprite>().SetSprite("Lock");
		yield return new WaitForSeconds(0.2f);
		transform.parent.FindChild("Lock").GetComponent<tk2dSprite>().SetSprite("Lock 1");
		yield return new WaitForSeconds(0.2f);
		transform.parent.FindChild("Lock").GetComponent<tk2dSprite>().SetSprite("Lock");
		yield return new WaitForSeconds(0.2f);
		transform.parent.FindChild("Lock").GetComponent<tk2dSprite>().SetSprite("Lock 1");
		yield return new WaitForSeconds(0.2f);
		transform.parent.FindChild("Lock").GetComponent<tk2dSprite>().SetSprite("Lock");
		for (int i=0 ; i<transform.childCount ; i++){
			transform.GetChild(i).GetComponent<tk2dSprite>().SetSprite("line");
		}
		lockKeyDown = false;
	}
}
