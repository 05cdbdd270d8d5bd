/*
 * Hides all direct children on each enable, then re-activates them one at a time. The waits use
 * real time, so a Time.timeScale of zero does not stall the reveal. Disabling stops the reveal and
 * hides the children again, except while the application is quitting.
 */
using System.Collections;
using UnityEngine;

public class EnableChildrenWithDelay : MonoBehaviour {

    public float StartDelay = 0.5f;
    public float DelayInBetween = 0.05f;

    /// <summary>
    /// Makes a second reveal exit at once while one is running; DisableAllChildren clears it so the
    /// next reveal can start.
    /// </summary>
    private bool isCoroutineRunning;

    private RectTransform rectTransform;
    private bool isApplicationQuitting = false;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        DisableAllChildren();
        // Start runs after the first OnEnable, so the reveal OnEnable began is stopped before the
        // reveal starts again, and only one runs.
        StopAllCoroutines();
        StartCoroutine(EnableOneByOne());
    }

    void OnEnable()
    {
        DisableAllChildren();
        StartCoroutine(EnableOneByOne());
    }

    void OnApplicationQuit()
    {
        isApplicationQuitting = true;
    }

    void OnDisable()
    {
        if (!isApplicationQuitting)
        {
            StopAllCoroutines();
            DisableAllChildren();
        }
    }

    void DisableAllChildren()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }

        isCoroutineRunning = false;
    }

    IEnumerator EnableOneByOne()
    {
        if (isCoroutineRunning)
            yield break;

        isCoroutineRunning = true;

        // With StartDelay 0.5 and DelayInBetween 0.05, four children appear at 0.5, 0.55, 0.6 and
        // 0.65 s.
        yield return new WaitForSecondsRealtime(StartDelay);

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
            yield return new WaitForSecondsRealtime(DelayInBetween);
        }

        isCoroutineRunning = false;
    }
}
