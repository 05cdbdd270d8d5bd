/*
 * Runs screen transitions. CrossFade, FadeIn and FadeOut each start a coroutine that removes
 * earlier fade objects, waits the delay and spawns the chosen prefab. The coroutine then fades the
 * full-screen image either in to opaque or out to clear. It relies on the fadeObjects list that
 * Start creates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TransitionManager : PersistentSingleton<TransitionManager>
{
	// Prefabs
	public GameObject FadeInObject;
	public GameObject FadeOutObject;
	public GameObject CrossFadeObject;
    public Image ScreenFadeImage;

    public float ScreenFadeDelay;

	// Field
	List<GameObject> fadeObjects;

    public override void Awake ()
    {
        base.Awake ();
    }

    public void Start ()
    {
		fadeObjects = new List<GameObject>();

    }

    public IEnumerator InstantiateWithDelay (GameObject go, float delay, bool fadeScreen)
    {
		// Old fade objects are removed before the wait, so a new transition clears the previous
		// one at once, even if its own delay is long.
		foreach (GameObject fadeObject in fadeObjects) {
			Destroy (fadeObject);
		}
		fadeObjects.Clear ();

        yield return new WaitForSeconds (delay);

        fadeObjects.Add (Instantiate (go));

        // The image's own alpha is kept at 1, and what shows on screen is set by the canvas
        // renderer alpha that CrossFadeAlpha animates.
        Color black = ScreenFadeImage.color;
        black.a = 1;
        ScreenFadeImage.color = black;

        if (fadeScreen)
        {
            // Fading the screen starts from transparent and reaches opaque in 0.5 seconds of
            // unscaled time. Otherwise it fades from its current alpha to clear in 0.75 seconds.
            ScreenFadeImage.canvasRenderer.SetAlpha (0);
            ScreenFadeImage.CrossFadeAlpha (1f, 0.5f, true);
        }
        else
        {
            ScreenFadeImage.CrossFadeAlpha (0f, 0.75f, true);
        }
    }

    public void CrossFade (float delay)
    {
        StartCoroutine (InstantiateWithDelay (CrossFadeObject, delay, false));
    }

    public void FadeIn (float delay = 0f)
    {
        StartCoroutine (InstantiateWithDelay (FadeInObject, delay, false));
    }

    public void FadeOut (float delay = 0f)
    {
        StartCoroutine (InstantiateWithDelay (FadeOutObject, delay, true));
    }
}
