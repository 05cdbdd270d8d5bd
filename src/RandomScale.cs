/*
 * Scales the object once on Awake by one random factor from scaleMin to scaleMax: (1, 2, 1) at a
 * factor of 2 becomes (2, 4, 1).
 */
using UnityEngine;

public class RandomScale : MonoBehaviour {
    private Vector3 originalScale;
    public float scaleMin = 1f;
    public float scaleMax = 3f;

    void Awake() {
        originalScale = transform.localScale;
        transform.localScale = originalScale * Random.Range(scaleMin, scaleMax);
    }
}
