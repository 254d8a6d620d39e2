/*
 * Scrolls this renderer's texture vertically by 0.1 per second of game time.
 */
using UnityEngine;

public class BookCaseOffset : MonoBehaviour 
{
	
	private float yOffset = .25f;
	
	void Update () 
	{
		yOffset = Time.time / 10;
		renderer.material.mainTextureOffset = new Vector2 (0, yOffset);
	}
}
