/*
 * On each enable, waits delay seconds of scaled time, then plays the named sound if soundByName is
 * set, otherwise the sound from soundFromCollection.
 */
using System.Collections;
using UnityEngine;

public class PlayAudioOnEnable : MonoBehaviour
{
    [SerializeField] private SoundCollection soundFromCollection = default;
    [SerializeField] private string soundByName = null;
    [SerializeField] private float delay = 0;

    public void OnEnable()
    {
        StartCoroutine(PlayWithDelay());
    }

    IEnumerator PlayWithDelay()
    {
        // The first check already subtracts the current frame, so a delay at or below one frame's
        // deltaTime plays during OnEnable itself.
        for(var t = delay; (t -= Time.deltaTime) > 0; ) { yield return null; }

        if (string.IsNullOrEmpty(soundByName))
        {
            AudioManager.PlaySound(soundFromCollection, false);
        }
        else
        {
            AudioManager.PlaySound(soundByName, false);
        }
    }
}
