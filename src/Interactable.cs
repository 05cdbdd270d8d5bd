/*
 * Base class for pickups and markers. It moves itself to the ITEMS layer on Start, destroys itself
 * once it is far from the camera, and calls the virtual Touch when a collider tagged "Player"
 * enters its trigger.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Interactable : MonoBehaviour
{
    /// <summary>
    /// Compared against the full 3D distance to the camera, including z, and subclasses can change
    /// it.
    /// </summary>
    protected float MAX_DISTANCE_FROM_CAMERA = 35;
    private const string LAYER_NAME = "ITEMS";
    public bool Touched;

    private void Start()
    {
        gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
    }

    void Update()
    {
        if (Vector3.Distance(CameraScript.Instance.transform.position, transform.position) >= MAX_DISTANCE_FROM_CAMERA)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Touch();
        }
    }

    /// <summary>
    /// The base only sets Touched, and overrides call it to mark the object.
    /// </summary>
    public virtual void Touch()
    {
        Touched = true;
    }
}
