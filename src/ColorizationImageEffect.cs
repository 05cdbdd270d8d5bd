/*
 * Passes each rendered frame through EffectMaterial after setting the shader's "_Strenght"
 * property to Strength, including when Strength is zero.
 */
using UnityEngine;

public class ColorizationImageEffect : MonoBehaviour
{
    public Material EffectMaterial;

    [Range(0, .1f)]
    public float Strength;
    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        EffectMaterial.SetFloat(Shader.PropertyToID("_Strenght"), Strength);
        Graphics.Blit(src, dst, EffectMaterial);
    }

}
