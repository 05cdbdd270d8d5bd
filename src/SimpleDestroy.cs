using UnityEngine;

/// <summary>
/// Damages whatever destroyable object enters its trigger. It never removes itself; its owner
/// decides its lifetime.
/// </summary>
public class SimpleDestroy : MonoBehaviour
{
    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        // Searched from the root, so hits on child colliders reach the owner.
        DestroyableObject destroyableObject = collider.transform.root.GetComponentInChildren<DestroyableObject>();
        if (destroyableObject != null)
        {
            destroyableObject.TakeDamage();
        }
    }
}
