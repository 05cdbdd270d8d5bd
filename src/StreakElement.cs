/*
 * Streak popup that removes itself and its parent object 5 seconds after Start, or at once when
 * Clear is called.
 */
using TMPro;
using UnityEngine;

public class StreakElement : MonoBehaviour
{
    private float timeFired;

    private void Start()
    {
        timeFired = Time.time;
    }

    void Update()
    {
        if (Time.time - timeFired > 5)
        {
            Destroy(gameObject);
            Destroy(transform.parent.gameObject);
        }
    }

    public void Clear()
    {
        // The trigger is reset so it cannot stay set on the Animator while the object is
        // destroyed.
        GetComponent<Animator>().ResetTrigger("ShowStreak");
        Destroy(gameObject);
        Destroy(transform.parent.gameObject);
    }
}
