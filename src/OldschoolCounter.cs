/*
 * Rolls a row of digit wheels like a mechanical counter, driven by the public count, by scrolling
 * each RawImage's uvRect.y on every physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class OldschoolCounter : MonoBehaviour
{
    public float count;
    public RawImage[] rawImages;

    private Rect[] uvRects;

    private void Awake()
    {
        CacheUvRects();
    }

    private void CacheUvRects()
    {
        // Copies of the rects keep each image's x, width and height, so only y is rewritten.
        uvRects = new Rect[rawImages.Length];
        for (int i = 0; i < rawImages.Length; i++)
        {
            uvRects[i] = rawImages[i].uvRect;
        }
    }

    private void UpdateRect()
    {
        float lowerDigitFraction = 0;
        float lowerWheelRemainder = 0;

        for (int i = 0; i < rawImages.Length; i++)
        {
            if (i == 0)
            {
                uvRects[i].y = count / Mathf.Pow(10, i + 1);
            }
            else if (lowerDigitFraction > 0.9f && lowerDigitFraction < 1f)
            {
                // While the lower wheel passes its last tenth it drags this wheel along; for
                // example, count 9.5 puts wheel 0 at 0.95 and wheel 1 at 0 + 0.05.
                lowerWheelRemainder = uvRects[i - 1].y % 1;
                uvRects[i].y = (int)(count / Mathf.Pow(10, i + 1) * 10) / 10f + (lowerWheelRemainder - 0.9f);
            }
            else
            {
                // Otherwise the higher wheels move only in whole 0.1 steps.
                uvRects[i].y = (int)(count / Mathf.Pow(10, i + 1) * 10) / 10f;
            }

            lowerDigitFraction = (count / Mathf.Pow(10, i + 1)) % 1;

            if (rawImages[i].uvRect.y != uvRects[i].y)
            {
                rawImages[i].uvRect = uvRects[i];
            }
        }
    }

    private void FixedUpdate()
    {
        UpdateRect();
    }
}
