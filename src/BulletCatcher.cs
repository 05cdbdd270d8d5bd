/*
 * Invokes OnCatch when a player bullet enters this trigger while the object is horizontally close
 * enough to the camera.
 */
using UnityEngine;
using UnityEngine.Events;

public class BulletCatcher : MonoBehaviour
{
    public UnityEvent OnCatch;
    public int MinDistanceFromCamera = 4;
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.layer != LayerMask.NameToLayer("PLAYER_BULLET"))
        {
            return;
        }

        // Only the x distance is compared, and the limit is inclusive.
        if(Mathf.Abs(CameraScript.Instance.transform.position.x - transform.position.x) <= MinDistanceFromCamera)
        {
            OnCatch.Invoke();
        }
    }
}
