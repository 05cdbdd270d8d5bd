/////////////////////////////
// Particle Cleaner
// Auto-destroy particles that are no longer alive or are too far from camera.
/////////////////////////////

using System.Collections;
using UnityEngine;

/// <summary>
/// Removes a particle effect once it has finished or is more than 40 units from the camera in x and
/// y. With DisableOnly, it deactivates the object instead, whatever the particles' state. Neither
/// happens before Delay seconds have passed since the object was enabled.
/// </summary>
public class ParticleCleaner : MonoBehaviour {

    ParticleSystem particles;
    const float MAX_DISTANCE_FROM_CAMERA = 40f;
    Transform cameraTransform;
	
    public float Delay; // min time to exist
    public bool DisableOnly;

    float enableTime;

    void Awake() {
        particles = GetComponent<ParticleSystem>();
        if (CameraScript.Instance != null)
        {
            cameraTransform = CameraScript.Instance.transform;
        }
        else
        {
            cameraTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;
        }
    }

    void OnEnable()
    {
        enableTime = Time.time;
        // Deactivating the GameObject stops this coroutine, so each enable starts a fresh check
        // with a new enableTime.
        StartCoroutine(CleanerUpdate());
    }

	IEnumerator CleanerUpdate () {
        while (true)
        {
            if (cameraTransform == null)
            {
                // Re-fetches the camera if the cached one has been destroyed.
                cameraTransform = CameraScript.Instance.transform;
            }
            if (!particles.IsAlive() || Vector2.Distance(transform.position, cameraTransform.position) > MAX_DISTANCE_FROM_CAMERA || DisableOnly)
            {
                // With Delay 2 and an enable at t=10, nothing happens before t=12; checks run
                // every 0.3 s of scaled time, so removal waits for the first check after that.
                if (Time.time - Delay > enableTime)
                {
                    if (DisableOnly)
                    {
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                    break;
                }
            }

            // Run check based on time interval
            yield return new WaitForSeconds(0.3f);
        }
    }
}
