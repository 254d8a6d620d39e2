/*
 * Fades a sprite or mesh by tweening its alpha. It sets the tk2dBaseSprite color when that
 * component exists and the renderer's material color otherwise. Awake can start the object fully
 * transparent and can start an endless pulse between alpha 0.5 and 1. Fade, FadeIn, FadeOut and
 * ChangeColor all use the Tweener made in Awake, so they need Awake to have run.
 */
using UnityEngine;
using System.Collections;

class FadeTween : MonoBehaviour
{
	public bool isFadeAtStart = true;
	public bool animatedFade = false;
	public float animTime = 0.2f;
	
	Renderer renderer;
	tk2dBaseSprite sprite;
	
	Tweener tweener;

	void Awake ()
	{
		tweener = Tweener.Create(gameObject);
		renderer = GetComponent<Renderer> ();
		sprite = GetComponent<tk2dBaseSprite> ();
		// The renderer is forced on so that alpha, not the enabled flag, decides what is seen.
		renderer.enabled = true;
		if (isFadeAtStart)
		{
			if (sprite == null)
				SetMeshAlpha (0);
			else
				SetSpriteAlpha (0);
		}
		if (animatedFade)
			StartCoroutine(AnimatedFade());
	}

	IEnumerator AnimatedFade() {
		transform.renderer.enabled = true;
		// Each half of the loop lasts animTime, so with 0.2 a full rise-and-fall cycle between 0.5
		// and 1 takes 0.4 seconds.
		while (true) {
			Fade(animTime, 0.5f, 1);
			yield return new WaitForSeconds(animTime);
			Fade(animTime, 1, 0.5f);
			yield return new WaitForSeconds(animTime);
		}
	}
	
	void FadeInComplete()
	{
		// Hides the renderer and, if there is a collider, turns it off so the object can't be
		// clicked.
		transform.renderer.enabled = false;
		if (transform.collider)
			transform.collider.enabled = false;
	}
	void FadeOutComplete()
	{
		transform.renderer.enabled = true;
		if (transform.collider)
			transform.collider.enabled = true;
	}
	void SetMeshAlpha (float value)
	{
		Color color = renderer.material.color;
		renderer.material.color = new Color (color.r, color.g, color.b, value);
	}
	void SetSpriteAlpha (float Value)
	{
		Color color = sprite.color;
		sprite.color = new Color (color.r, color.g, color.b, Value);
	}

	public void Fade (float Time, float From, float To)
	{
		tweener
			.Tween (From, To, Time)
			.UpdateWithValue (value => { if (sprite == null) SetMeshAlpha (value); else SetSpriteAlpha (value); });
	}

	/// <summary>
	/// FadeIn runs alpha from 1 down to 0, and FadeOut from 0 up to 1.
	/// </summary>
	public void FadeIn (float Time)
	{
		Fade (Time, 1, 0);
	}

	public void FadeOut (float Time)
	{
		Fade (Time, 0, 1);
	}
	
	public void ChangeColor (Color Color, float Time = 0.1f)
	{
		// Needs a tk2dBaseSprite; it blends from the color at call time to the new color over
		// Time.
		Color start = sprite.color;
		tweener
			.Tween(0, 1, Time)
			.UpdateWithPercent(percent => { sprite.color = Color.Lerp (start, Color, percent); });
	}
}
