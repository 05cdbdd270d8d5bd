/*
 * Shows a 0–1 Progress as a row of child Images, drawing reached images in opaque white and the
 * rest at 0.2 alpha. Awake, SetProgress and Inspector edits all run UpdateProgress, which skips
 * the work when Progress or the computed threshold is unchanged. GetCurrentObject returns the
 * image at the last threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiObjectProgress : MonoBehaviour
{
    [Range(0, 1)]
    public float Progress;

    float lastProgress;
    float currentLast;
    Image[] images;

    public bool reverseDirection = false;

    void Awake()
    {
        images = GetComponentsInChildren<Image>();
        // A currentLast of -1 always forces a recolor, as the threshold never drops below -0.001;
        // force is needed because lastProgress starts at 0, so a Progress of 0 would otherwise be
        // skipped.
        currentLast = -1;
        UpdateProgress(true);
    }

    void OnValidate()
    {
        images = GetComponentsInChildren<Image>();
        currentLast = -1;
        UpdateProgress();
    }

    public void SetProgress(float value)
    {
        Progress = value;
        UpdateProgress();
    }

    void UpdateProgress(bool force = false)
    {
        if (lastProgress != Progress || force)
        {
            var progress = Progress;
            if (reverseDirection)
            {
                progress = 1 - Progress;
            }
            if (images == null)
            {
                images = GetComponentsInChildren<Image>();
            }
            // The threshold runs from -0.001 up to the last index: five images at progress 0.5
            // give 1.9995, which lights images 0 and 1, and at 0 none is lit.
            var value = Mathf.Lerp(-0.001f, images.Length - 1, progress);
            if (value != currentLast)
            {
                var white = new Color(1, 1, 1, 1);
                var dark = new Color(1, 1, 1, 0.2f);
                for (var i = 0; i < images.Length; i++)
                {
                    if (reverseDirection)
                    {
                        // In reverse, progress is mirrored and images from value + 0.001 upward
                        // are lit (the mirror of the lower bound), so the bar fills from the last
                        // image and, as forward, none is lit at progress 0.
                        images[i].color = i >= value + 0.001f ? white : dark;
                    }
                    else
                    {
                        images[i].color = i <= value ? white : dark;
                    }
                }
                currentLast = value;
            }
            lastProgress = Progress;
        }
    }

    public GameObject GetCurrentObject()
    {
        // The cast truncates toward zero, so 1.9995 selects image 1 and -0.001 selects image 0.
        return images[Mathf.Clamp((int)currentLast, 0, images.Length - 1)].gameObject;
    }
}
