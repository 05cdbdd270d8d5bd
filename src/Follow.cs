/*
 * Moves its GameObject to a target's position plus an offset on each physics step; the target is
 * set in the Inspector or through Initialize.
 */
using UnityEngine;

public class Follow : MonoBehaviour {

    public Vector3 offset, axes;
    public Transform followTransform;

    private Transform transform;
    private bool initialized;
    private Vector3 targetPosition;
    bool destroy = true;

	void Awake () {
        transform = gameObject.transform;
		if(followTransform != null) {
            initialized = true;
        }
	}

    public void Initialize(Transform followObject, Vector3 offset, Vector3 axes, bool destroy = true)
    {
        followTransform = followObject;
        initialized = true;
        this.axes = axes;
        this.offset = offset;
        this.destroy = destroy;
    }
	
	void FixedUpdate () {
		if (initialized) {
            if (followTransform != null) {
                targetPosition = followTransform.position;
                // An axis of 0 pins that coordinate to 0 before the offset is added, and z is
                // never pinned: target (3, 5, 0), axes (1, 0, 0) and offset (0, 2, 0) give (3, 2,
                // 0).
                if(axes.x == 0) {
                    targetPosition.x = 0;
                }
                if(axes.y == 0) {
                    targetPosition.y = 0;
                }
                transform.position = targetPosition + offset;
            } else if(destroy) {
                Destroy(gameObject);
            }
        }
	}
}
