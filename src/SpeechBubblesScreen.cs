/*
 * Spawns a speech bubble with a random taunt at a target's position, parented under this screen
 * and destroyed after 7 seconds; nothing appears while the HUD is disabled.
 */
using UnityEngine;

public class SpeechBubblesScreen : UIScreen
{
    public GameObject speechBubblePrefab;
    public bool ForceHidden { get; internal set; }

    private float timeFired;

    public void DisplayBubble(Transform target)
    {
        if (PersistentSingleton<GameManager>.Instance.DisableHud)
            return;

        GameObject bubble = Instantiate(speechBubblePrefab, target.position, Quaternion.Euler(Vector3.zero), transform);
        // The upper bound of the integer Random.Range is exclusive, so the index stays within the
        // taunt list.
        int randTauntIndex = Random.Range(0, PersistentSingleton<ResourcesManager>.Instance.taunts.Count);
        string taunt = PersistentSingleton<ResourcesManager>.Instance.taunts[randTauntIndex];
        bubble.GetComponentInChildren<UnityEngine.UI.Text>().text = taunt;
        timeFired = Time.time;

        Destroy(bubble, 7);
    }
}
