/*
 * Rolls textured bookcase columns by one sixth of their texture when the button is clicked, then
 * judges all five columns. Each button lists the columns it moves in col2move. A click records
 * their offsets, Update slides them upward until the first listed column has moved a sixth, and
 * Check4DoneCondition turns each status light green or red from the columns' offsets. When all
 * five are green it sends PopUpDone to the popup.
 */
using UnityEngine;
using System.Collections;

public class BookCaseButtonPopup : MonoBehaviour 
{
	private bool tween;
	private float[] startValue;
	public float speed = 1;
	public int[] col2move;
	private Transform cols;
	private Transform status;

	void Start () 
	{
		cols = transform.parent.parent.FindChild ("Cols");
		status = transform.parent.parent.FindChild("Status");
		// Sized from col2move in Start, so the column list must already be filled when Start runs.
		startValue = new float[col2move.Length];
	}
	
	void Update () 
	{
		if (tween) 
		{
			for( int a = 0 ; a < col2move.Length ; a++)
			{
				cols.FindChild (col2move[a].ToString()).renderer.material.mainTextureOffset += new Vector2 (0,speed * Time.deltaTime);
				// Clamping to [start, start + 1/6] keeps a column from overshooting in the frame
				// where the move ends.
				cols.FindChild (col2move[a].ToString()).renderer.material.mainTextureOffset = new Vector2(0 , Mathf.Clamp(cols.FindChild (col2move[a].ToString()).renderer.material.mainTextureOffset.y , startValue[a] , startValue[a] + .16666666f));
			}
			// Only the first listed column decides when the move stops, so col2move needs at least
			// one entry.
			if( Mathf.Abs(cols.FindChild( col2move[0].ToString()).renderer.material.mainTextureOffset.y - startValue[0]) >= .16666f )
			{
				tween = false;
				StartCoroutine (Check4DoneCondition());
			}
		}
  	}

	void OnMouseUpAsButton()
	{

		// Clicks while columns are moving are ignored, so each move runs a full sixth from the
		// recorded start.
		if( !tween)
		{
			for( int a = 0 ; a < col2move.Length ; a++)
			{
				startValue[a] = cols.FindChild (col2move[a].ToString()).renderer.material.mainTextureOffset.y;
			}
			tween = true;
		}
	}

	IEnumerator Check4DoneCondition()
	{

		// Each column's state is the first decimal digit of its offset, e.g. 0.3333 gives 3, and
		// 1.6667 gives (int)16.667 % 10 = 6.
		int c1 = (int)(cols.GetChild(0).renderer.material.mainTextureOffset.y * 10) % 10 ;
		int c2 = (int)(cols.GetChild(1).renderer.material.mainTextureOffset.y * 10) % 10 ;
		int c3 = (int)(cols.GetChild(2).renderer.material.mainTextureOffset.y * 10) % 10 ;
		int c4 = (int)(cols.GetChild(3).renderer.material.mainTextureOffset.y * 10) % 10 ;
		int c5 = (int)(cols.GetChild(4).renderer.material.mainTextureOffset.y * 10) % 10 ;

		// Digits 0, 3, 6 and 9 count as correct. From offset 0, the steps reach about 0.17, 0.33,
		// 0.5, 0.67 and 0.83, giving digits 1, 3, 5, 6 and 8. Status sprites are the child's name
		// prefixed by "g" or "r".
		if ((c1 == 0 || c1 == 3 || c1 == 6 || c1 == 9))
			status.GetChild(0).GetComponent<tk2dSprite> ().SetSprite ("g" + status.GetChild (0).name);
		else
			status.GetChild(0).GetComponent<tk2dSprite> ().SetSprite ("r" + status.GetChild (0).name);
		
		if ((c2 == 0 || c2 == 3 || c2 == 6 || c2 == 9))
			status.GetChild(1).GetComponent<tk2dSprite> ().SetSprite ("g" + status.GetChild (1).name);
		else
			status.GetChild(1).GetComponent<tk2dSprite> ().SetSprite ("r" + status.GetChild (1).name);
		
		if ((c3 == 0 || c3 == 3 || c3 == 6 || c3 == 9))
			status.GetChild(2).GetComponent<tk2dSprite> ().SetSprite ("g" + status.GetChild (2).name);
		else
			status.GetChild(2).GetComponent<tk2dSprite> ().SetSprite ("r" + status.GetChild (2).name);
		
		if ((c4 == 0 || c4 == 3 || c4 == 6 || c4 == 9))
			status.GetChild(3).GetComponent<tk2dSprite> ().SetSprite ("g" + status.GetChild (3).name);
		else
			status.GetChild(3).GetComponent<tk2dSprite> ().SetSprite ("r" + status.GetChild (3).name);
		
		if ((c5 == 0 || c5 == 3 || c5 == 6 || c5 == 9))
			status.GetChild(4).GetComponent<tk2dSprite> ().SetSprite ("g" + status.GetChild (4).name);
		else
			status.GetChild(4).GetComponent<tk2dSprite> ().SetSprite ("r" + status.GetChild (4).name);
		
		// PopUpDone is sent one second after all five lights turn green.
		if (c1 == 0 || c1 == 3 || c1 == 6 || c1 == 9) 
		{
			if (c2 == 0 || c2 == 3 || c2 == 6 || c2 == 9) 
			{
				if (c3 == 0 || c3 == 3 || c3 == 6 || c3 == 9) 
				{
					if (c4 == 0 || c4 == 3 || c4 == 6 || c4 == 9) 
					{
						if (c5 == 0 || c5 == 3 || c5 == 6 || c5 == 9) 
						{
							yield return new WaitForSeconds(1f);
							transform.parent.parent.SendMessage("PopUpDone");
						}
					}
				}
			}
		}
	}
}
