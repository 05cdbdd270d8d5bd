/*
 * Fades and transitions the camera image through EffectMaterial. It pushes FadeAmount and
 * TransitionAmount to the shader only when they change and skips the material entirely when both
 * are zero.
 */
using UnityEngine;

public class TransitionImageEffect : MonoBehaviour
{
    public Material EffectMaterial;

    [Range(0, 1)]
    public float FadeAmount;

    [Range(-1, 1)]
    public float TransitionAmount;

    /// <summary>
    /// Both previous values start at 0, so the shader is not written until a value differs from
    /// zero, and until then the material keeps its own settings.
    /// </summary>
    private float previousFadeAmount;
    private float previousTransitionAmount;
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (FadeAmount != previousFadeAmount)
        {
            EffectMaterial.SetFloat(Shader.PropertyToID("_FadeAmount"), FadeAmount);
            previousFadeAmount = FadeAmount;
        }

        if(TransitionAmount != previousTransitionAmount)
        {
            EffectMaterial.SetFloat(Shader.PropertyToID("_TransitionAmount"), TransitionAmount);
            previousTransitionAmount = TransitionAmount;
        }

        // With both amounts at zero, the image is copied unchanged without running the shader.
        if (FadeAmount != 0 || TransitionAmount != 0)
        {
            Graphics.Blit(source, destination, EffectMaterial);
        }
        else
        {
            Graphics.Blit(source, destination);
        }
    }

}
