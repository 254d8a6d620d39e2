/*
 * Runs a ten-digit code guessing game in which a hidden shuffle of 0 to 9 must be matched cell by
 * cell within seven rows. Cells cycle through digits via Tap, and the button submits the row;
 * correct cells turn green and carry into the next row while wrong ones are cleared. State is
 * shared through currentNum (the row being built), isNumberFound and isNumberEnteredInline, which
 * Tap uses to skip digits. Start resets all of it and is run again after a seventh failed row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CodeBoxButton : MonoBehaviour {
	int[] correctNumber = new int[] { 0,1,2,3,4,5,6,7,8,9};
	bool[] isNumberFound = new bool[10];
	bool[] isNumberEnteredInline = new bool[10];
	bool[] isNumBoxDone = new bool[10];
	
	
	/// <summary>
	/// 10 stands for an empty cell and maps to the sprite named "10".
	/// </summary>
	int[] currentNum = new int[] {10,10,10,10,10,10,10,10,10,10};
	int currentLine = 1;
	
	Transform lines;
	Transform backGrounds;
	
	bool lockAnimation;
	
	IEnumerator Start (){
		
		
		currentLine =1;
		
		isNumberFound = new bool[10];	
		isNumberEnteredInline = new bool[10];
		isNumBoxDone = new bool[10];
		
		
		for (int i=0 ; i<10 ; i++){
			correctNumber[i] = i;
		}

		
		for (int i=0 ; i<currentNum.Length ; i++){
			currentNum[i] = 10;
		}
		
		
		
       
		lines = transform.parent.FindChild("Lines");
		backGrounds = transform.parent.FindChild("NumbersBack");
  
		for (int i=0 ; i<lines.childCount ; i++){
			for (int j=0 ; j<lines.GetChild(i).childCount ;j++){
				lines.GetChild(i).GetChild(j).GetComponent<tk2dSprite>().SetSprite("10");
				lines.GetChild(i).GetChild(j).GetComponent<tk2dSprite>().color = Color.white;				
				lines.GetChild(i).GetChild(j).collider.enabled = true;
			}
			lines.GetChild(i).gameObject.SetActive(false);
			backGrounds.GetChild(i).gameObject.SetActive(false);
		}
		
		lines.FindChild("1").gameObject.SetActive(true);
		backGrounds.FindChild("1").gameObject.SetActive(true);

		
		List<int> numbers = new List<int>{
			0,
			1,
			2,	
			3,
			4,
			5,
			6,
			7,
			8,
			9
		};
		
		// Takes two distinct remaining positions, swaps their digits and drops both, so ten
		// positions give five disjoint swaps and no digit stays at its own index; the list shrinks
		// by two each pass, so it is never left with one entry and the rnd1 == rnd2 retry always
		// has another index to reach.
		while (numbers.Count>0){
			int rnd1 = Random.Range(0,numbers.Count);
			int rnd2 = Random.Range(0,numbers.Count);
			while (rnd1 == rnd2){
				rnd2 = Random.Range(0,numbers.Count);
			}
			
			rnd1 = numbers[rnd1];
			rnd2 = numbers[rnd2];
			
			numbers.Remove(rnd1);
			numbers.Remove(rnd2);
			int temp = correctNumber[rnd1];
			correctNumber[rnd1] = correctNumber[rnd2];
			correctNumber[rnd2] = temp;
		}
		
		// The intro is skipped when no Animation child exists, for example on a restart after it
		// was destroyed 4 s in.
		if (transform.parent.FindChild("Animation")){
			transform.parent.FindChild("Animation/LeftDoor/Lock/Light").GetComponent<FadeTween>().Fade(1.5f,0,1); 
			transform.parent.FindChild("Animation/LeftDoor/Lock/Glow").GetComponent<FadeTween>().Fade(1.5f,0,1); 
			
			yield return new WaitForSeconds(1f);
			
			transform.parent.FindChild("Animation/LeftDoor/Lock/Glow").GetComponent<FadeTween>().Fade(1.5f,1,0);
			transform.parent.FindChild("Animation").GetComponent<Animator>().enabled = true;
			Destroy(transform.parent.FindChild("Animation").gameObject,4);
			
		}	
	}
	
	/// <summary>
	/// Cycles one cell, named by its index, to the next digit that is not already found and not
	/// used elsewhere in the row, wrapping through 10 (empty). Example: the cell shows 3, digit 4
	/// is found and 5 is in another cell; 4 and 5 are skipped, the cell shows 6, 6 is marked as
	/// entered and 3 is released.
	/// </summary>
	void Tap (Transform sender){
		int i = int.Parse(sender.name);
		int lastnum = currentNum[i];
		currentNum[i] = (++currentNum[i])%11;
		while (currentNum[i] != 10 && (isNumberFound[currentNum[i]] || isNumberEnteredInline[currentNum[i]])){
			currentNum[i] = (++currentNum[i])%11;
		}
		if (currentNum[i] != 10){
			isNumberEnteredInline[currentNum[i]] = true;
		}
		if (lastnum != 10){		
			isNumberEnteredInline[lastnum] = false;
		}
		sender.GetComponent<tk2dSprite>().SetSprite(currentNum[i].ToString());
	}	
	
	
	void OnMouseDown () {
		iTween.ScaleTo(gameObject,new Vector3(0.9f,0.9f,1),0.3f);
	}
	
	void OnMouseUp () {
		iTween.ScaleTo(gameObject,new Vector3(1,1,1),0.3f);
		
	}
	
	
	IEnumerator OnMouseUpAsButton (){
		bool isEmptyCell = false;
		for (int i=0 ; i<10 ; i++){
			if (currentNum[i]==10){
				isEmptyCell = true;
				StartCoroutine(PlayEmptyCellAnimation());
				break;
			}
		}
		
		// A row is judged only when every cell has a digit; rows past the seventh are ignored.
		if (currentLine > 7 ||isEmptyCell){
			yield break;
		}
		
		
		bool isAllDone = true;
		
		
		// Locks each cell of the row and colours it green if it matches, red otherwise; matched
		// digits go into isNumberFound so Tap can no longer offer them.
		for (int i=0 ; i<10 ; i++){
			Transform T = lines.FindChild(currentLine.ToString()).FindChild(i.ToString());
			T.collider.enabled = false;
			if (correctNumber[int.Parse(T.name)] == currentNum[int.Parse(T.name)]){
				isNumberFound[currentNum[int.Parse(T.name)]] = true;
				isNumBoxDone[int.Parse(T.name)] = true;
				T.GetComponent<tk2dSprite>().color = Color.green;
			}else{
				isAllDone = false;
				T.GetComponent<tk2dSprite>().color = Color.red;
			}
		}
		
		// On a full match the backgrounds flash green three times before the parent is told
		// PopUpDone.
		if (isAllDone){
			for (int i=0 ; i<3 ; i++){
				for (int j=0 ; j<backGrounds.childCount ; j++){
					for (int k=0 ; k<backGrounds.GetChild(j).childCount ; k++){
						backGrounds.GetChild(j).GetChild(k).GetComponent<FadeTween>().ChangeColor(Color.green,0.3f);
					}
				}
				yield return new WaitForSeconds(0.3f);
	
				for (int j=0 ; j<backGrounds.childCount ; j++){
					for (int k=0 ; k<backGrounds.GetChild(j).childCount ; k++){
						backGrounds.GetChild(j).GetChild(k).GetComponent<FadeTween>().ChangeColor(Color.white,0.3f);
					}
				}
				yield return new WaitForSeconds(0.3f);
			}
			
			yield return new WaitForSeconds(1f);
			transform.parent.SendMessage("PopUpDone");				
			yield break;
			}
		
		currentLine++;
		// Entered flags restart for the new row; carried-over correct digits stay blocked through
		// isNumberFound.
		isNumberEnteredInline = new bool[10];
		
		// After the seventh wrong row, the backgrounds flash red three times and Start deals a new
		// code.
		if (currentLine>7){
			for (int i=0 ; i<3 ; i++){
				for (int j=0 ; j<backGrounds.childCount ; j++){
					for (int k=0 ; k<backGrounds.GetChild(j).childCount ; k++){
						backGrounds.GetChild(j).GetChild(k).GetComponent<FadeTween>().ChangeColor(Color.red,0.3f);
					}
				}
				yield return new WaitForSeconds(0.3f);
	
				for (int j=0 ; j<backGrounds.childCount ; j++){
					for (int k=0 ; k<backGrounds.GetChild(j).childCount ; k++){
						backGrounds.GetChild(j).GetChild(k).GetComponent<FadeTween>().ChangeColor(Color.white,0.3f);
					}
				}
				yield return new WaitForSeconds(0.3f);
			}
			StartCoroutine(Start());
		}else{
			lines.FindChild(currentLine.ToString()).gameObject.SetActive(true);
			backGrounds.FindChild(currentLine.ToString()).gameObject.SetActive(true);
			for (int i=0 ; i<10 ; i++){
				Transform T = lines.FindChild(currentLine.ToString()).FindChild(i.ToString());
				T.GetComponent<tk2dSprite>().SetSprite(currentNum[int.Parse(T.name)].ToString());
				// Correct cells are copied into the new row locked and green; wrong ones are reset
				// to empty, so the empty-cell check forces a full new guess.
				if (correctNumber[int.Parse(T.name)] == currentNum[int.Parse(T.name)]){
					T.collider.enabled = false;
					isNumBoxDone[int.Parse(T.name)] = true;
					T.GetComponent<tk2dSprite>().color = Color.green;
				}else{
					currentNum[int.Parse(T.name)] = 10;
					T.GetComponent<tk2dSprite>().SetSprite(currentNum[int.Parse(T.name)].ToString());
				}
			}
		}
		}
		
	/// <summary>
	/// Flashes the current row's empty cells red three times; lockAnimation keeps repeated clicks
	/// from starting overlapping flashes.
	/// </summary>
	IEnumerator PlayEmptyCellAnimation () {
		if (lockAnimation){
			yield break;
		}
		lockAnimation = true;
		for (int i=0 ; i<10 ; i++){
			if (currentNum[i] ==10){
				backGrounds.FindChild(currentLine.ToString() + "/" + i.ToString()).GetComponent<FadeTween>().ChangeColor(Color.red,0.3f);
			}
		}
		yield return new WaitForSeconds(0.3f);
		for (int i=0 ; i<10 ; i++){
				backGrounds.FindChild(currentLine.ToString() + "/" + i.ToString()).GetComponent<FadeTween>().ChangeColor(Color.white,0.3f);
		}
		yield return new WaitForSeconds(0.3f);
		for (int i=0 ; i<10 ; i++){
			if (currentNum[i] ==10){
				backGrounds.FindChild(currentLine.ToString() + "/" + i.ToString()).GetComponent<FadeTween>().ChangeColor(Color.red,0.3f);
			}
		}
		yield return new WaitForSeconds(0.3f);
		for (int i=0 ; i<10 ; i++){
				backGrounds.FindChild(currentLine.ToString() + "/" + i.ToString()).GetComponent<FadeTween>().ChangeColor(Color.white,0.3f);
		}
		yield return new WaitForSeconds(0.3f);
		for (int i=0 ; i<10 ; i++){
			if (currentNum[i] ==10){
				backGrounds.FindChild(currentLine.ToString() + "/" + i.ToString()).GetComponent<FadeTween>().ChangeColor(Color.red,0.3f);
			}
		}
		yield return new WaitForSeconds(0.3f);
		for (int i=0 ; i<10 ; i++){
				backGrounds.FindChild(currentLine.ToString() + "/" + i.ToString()).GetComponent<FadeTween>().ChangeColor(Color.white,0.3f);
		}
		
		lockAnimation = false;
	}
}
