using UnityEngine;

/// <summary>
/// Puts a 3D renderer into a 2D sorting layer. While orderFormZ is set, the sorting order follows
/// the object's depth (nearer draws on top) every frame; otherwise sortingOrder is kept as set.
/// </summary>
public class RenderAs2D : MonoBehaviour
{
    public string sortingLayerName = "Default";
    public int sortingOrder;
    public bool orderFormZ = true;
    /// <summary>
    /// Sorting steps per unit of depth.
    /// </summary>
    public float zScale = 100f;

    private Renderer myRenderer;

    void Start()
    {
        UpdateRenderOrder();
    }

    void LateUpdate()
    {
        if (orderFormZ)
        {
            UpdateRenderOrder();
        }
    }

    /// <summary>
    /// With orderFormZ the order is first taken from Z and written back to sortingOrder; then the
    /// layer and order go to the renderer.
    /// </summary>
    public void UpdateRenderOrder()
    {
        if (orderFormZ)
        {
            sortingOrder = (int)(-transform.position.z * zScale);
        }

        if (myRenderer == null)
        {
            myRenderer = GetComponent<Renderer>();
        }
        myRenderer.sortingLayerName = sortingLayerName;
        myRenderer.sortingOrder = sortingOrder;
    }
}
