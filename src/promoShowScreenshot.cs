/*
 * Shows one child at a time, starting at a random child and cycling in order, switching every
 * delay seconds of real time; an assigned animation clip replaces delay with its length.
 */
using System.Collections;
using UnityEngine;

public class promoShowScreenshot : MonoBehaviour
{
    [Tooltip("Id defined overrides the numeric delay")]
	public AnimationClip animation;
    public float delay=1f;
   
    void OnEnable()
    {
        if (animation != null)
        {
            delay = animation.length ; 
        }

        StartCoroutine(ActivateChildrenWithDelay(delay));
    }

    IEnumerator ActivateChildrenWithDelay(float delay=1f)
    {
        var screenshot = Random.Range(0, transform.childCount);

        while (true)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
            // Repeat wraps the index: three children starting at 2 show 2, 0, 1, 2 and so on.
            transform.GetChild((int)Mathf.Repeat(screenshot++, transform.childCount)).gameObject.SetActive(true);
            yield return new WaitForSecondsRealtime(delay);
        }

    }
}
