/*
 * Screen distortion whose strength rises while StartEffect keeps being called and falls after the
 * calls stop. Update raises actualStrength toward Strength and then clears effectEnabled, so the
 * effect must be started again each frame to keep rising. Once wearoffTime has passed since the
 * last start, strength decreases at the same rate, and the component disables itself at zero.
 */
using UnityEngine;

public class PoisonImageEffect : MonoBehaviour
{
    public Material EffectMaterial;

    [Range(0, .1f)]
    public float Strength;

    private float actualStrength;
    /// <summary>
    /// Units per second, so rising from 0 to 0.02 takes 2 seconds.
    /// </summary>
    private float decreaseSpeed = 0.01f;

    private float startTime;
    public float wearoffTime = 1;

    private float previousStrength = 0;
    private bool effectEnabled = false;

    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        if (actualStrength > 0 && EffectMaterial != null)
        {
            // The shader value is written only when Update changed the strength.
            if (previousStrength != actualStrength)
            {

                EffectMaterial.SetFloat(Shader.PropertyToID("_Strenght"), actualStrength);
            }
            if (EffectMaterial != null && actualStrength > 0)
            {

                Graphics.Blit(src, dst, EffectMaterial);
            }
        }
        else
        {
            // Without the effect the image is copied as it is.
            Graphics.Blit(src, dst);
        }
   
    }
    void Update()
    {
        if (!effectEnabled)
        {
            // startTime stays 0 until StartEffect runs, which blocks the fade-out before any
            // start.
            if (Time.time - startTime > wearoffTime && startTime > 0)
            {
                previousStrength = actualStrength;

                actualStrength = Mathf.Clamp(actualStrength - Time.deltaTime * decreaseSpeed, 0, 0.1f);
            }

            if (actualStrength <= 0)
            {
                // Disabling the component stops both Update and OnRenderImage until StartEffect
                // enables it again.
                enabled = false;
            }
        }
        else
        {
            previousStrength = actualStrength;

            actualStrength = Mathf.Clamp(actualStrength + Time.deltaTime * decreaseSpeed, 0, Strength);
        }

        // Cleared every frame, so the strength stops rising unless StartEffect is called again.
        effectEnabled = false;

    }

    /// <summary>
    /// Because Update clears effectEnabled, each call made after an Update restarts startTime, so
    /// the wear-off delay counts from the latest call.
    /// </summary>
    public void StartEffect()
    {
        enabled = true;
        Strength = 0.02f;
        if (!effectEnabled)
        {
            effectEnabled = true;
            startTime = Time.time;
        }
    }
}
