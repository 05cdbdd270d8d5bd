/*
 * Destroys its GameObject once it drifts more than 40 units from the camera, measured in x and y
 * only.
 */
using UnityEngine;

public class DestroyIfOffScreen : MonoBehaviour {
    Transform cameraTransform;
    const float MAX_DISTANCE_FROM_CAMERA = 40f;

	void Start () {
        cameraTransform = CameraScript.Instance.transform;
	}
	
	void Update () {
		if (Vector2.Distance(transform.position, cameraTransform.position) > MAX_DISTANCE_FROM_CAMERA) {
            Destroy(gameObject);
        }
	}
}
