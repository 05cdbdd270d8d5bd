/*
 * Re-raises this GameObject's 2D trigger and collision callbacks from Unity as C# events, so other
 * scripts can react by subscribing instead of adding their own component here. Each callback first
 * checks for subscribers and does nothing when there are none; otherwise every subscribed handler
 * receives the same Collider2D or Collision2D that Unity passed in.
 */
using UnityEngine;

public class CollisionInfo : MonoBehaviour {
    /// <summary>
    /// Handler shape shared by the three trigger events.
    /// </summary>
    public delegate void colliderDelegate2D (Collider2D other);
    public event colliderDelegate2D onTriggerEnter2D;

    void OnTriggerEnter2D (Collider2D other) {
        if (onTriggerEnter2D != null) {
            onTriggerEnter2D (other);
        }
    }

    public event colliderDelegate2D onTriggerExit2D;

    void OnTriggerExit2D (Collider2D other) {
        if (onTriggerExit2D != null) {
            onTriggerExit2D (other);
        }
    }

    public event colliderDelegate2D onTriggerStay2D;

    void OnTriggerStay2D (Collider2D other) {
        if (onTriggerStay2D != null) {
            onTriggerStay2D (other);
        }
    }

    public delegate void collisionDelegate2D (Collision2D other);
    public event collisionDelegate2D onCollisionEnter2D;

    void OnCollisionEnter2D (Collision2D other) {
        if (onCollisionEnter2D != null) {
            onCollisionEnter2D (other);
        }
    }

    public event collisionDelegate2D onCollisionExit2D;

    void OnCollisionExit2D (Collision2D other) {
        if (onCollisionExit2D != null) {
            onCollisionExit2D (other);
        }
    }

    public event collisionDelegate2D onCollisionStay2D;

    void OnCollisionStay2D (Collision2D other) {
        if (onCollisionStay2D != null) {
            onCollisionStay2D (other);
        }
    }
}
