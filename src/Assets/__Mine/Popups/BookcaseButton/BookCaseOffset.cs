using UnityEngine;

public class BookCaseOffset : MonoBehaviour 
{
	
	private float yspeed = .25f;
	
	void Update () 
	{
		yspeed = Time.time / 10;
		renderer.material.mainTextureOffset = new Vector2 (0, yspeed);
	}
}
