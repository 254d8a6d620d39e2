/*
 * Fades the tk2dSprite's alpha between 1 and 0, starting from fully opaque. Each full fade takes
 * 1/Speed seconds, which is about 6.7 s at 0.15.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
class Blink : MonoBehaviour {
	tk2dSprite sprite;
	float alpha = 1.0f;
	public float Speed = 0.15f;

	void Awake() {
		sprite = GetComponent<tk2dSprite>();
	}

    void Update()
    {
        Color c = sprite.color;
		alpha += Speed * Time.deltaTime;
		c.a = Mathf.PingPong (alpha, 1.0f);
		sprite.color = c;
	}
}
