/*
 * Makes a sprite pulse by sliding its alpha between minAlpha and 1 each frame, reversing direction
 * whenever alpha leaves that range.
 */
using UnityEngine;

public class Blinking : MonoBehaviour
{
	SpriteRenderer sr;
	float fading = -1f, alpha = 1f;
	public float fadeTime = 1f;
	public float minAlpha = 0.2f;

	void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
		if (sr == null)
		{
			Debug.LogError("Blinking script not attached to SpriteRenderer");
			Destroy(this);
		}
	}

	void Update()
	{
		// fadeTime acts as a rate: at 1, alpha moves by 1 per second, so a fall from 1 to 0.2
		// takes 0.8 s.
		alpha += (fadeTime * Time.deltaTime) * fading;
		if (alpha < minAlpha || alpha > 1)
		{
			fading *= -1;
		}
		Utils.alpha(sr, alpha);
	}
}
