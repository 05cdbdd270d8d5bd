/*
 * Scrolls a material's texture offset in step with the camera's horizontal movement, with Speed
 * scaling the effect on each axis.
 */
using UnityEngine;

public class AnimUv : MonoBehaviour
{
    public Vector2 Speed;
    public Camera MainCamera;

    private Renderer animRenderer;

    private Vector3 lastCameraPosition;
    private Vector2 offset = Vector2.zero;

    void Awake()
    {
        animRenderer = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Camera travel is divided by 0.14, so a 0.07 move gives a delta of 0.5, and with Speed.x
        // at 0.2 the x offset grows by 0.1. lastCameraPosition starts at zero, so the first
        // frame's delta covers the camera's entire x position.
        float offsetDelta = (MainCamera.transform.position.x - lastCameraPosition.x) / 0.14f;
        lastCameraPosition = MainCamera.transform.position;
        offset.x += offsetDelta * Speed.x;
        offset.y += offsetDelta * Speed.y;

        // The material is written only on frames where the camera moved, and only for axes with a
        // non-zero speed.
        if (offsetDelta != 0)
        {
            if (Speed.x != 0)
            {
                animRenderer.material.SetFloat(Shader.PropertyToID("_OFFSET_X"), offset.x);
            }
            
            if (Speed.y != 0)
            {
                animRenderer.material.SetFloat(
                Shader.PropertyToID("_OFFSET_Y"), offset.y);
            }

        }

    }
}
