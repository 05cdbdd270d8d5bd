/*
 * Eases the camera toward CameraTarget each frame with a Perlin-noise drift on all three axes,
 * after snapping to the target in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class temp_ms_camera : MonoBehaviour {

    public Transform CameraTarget;

    public float cameraSpeed = 5f; 

    public float camNoiseAmplitude = 5f;
    public float camNoiseFreq = 1f;

    // additional noise
    private Vector3 camNoise = Vector3.zero;

    void Start ()
    {
        transform.position = CameraTarget.position; 
    }

    void Update ()
    {
        // procedural camera noise
        camNoise = new Vector3((0.5f - Mathf.PerlinNoise(0, Time.time * camNoiseFreq)) * camNoiseAmplitude,
                               (0.5f - Mathf.PerlinNoise(0.5f, Time.time * camNoiseFreq)) * camNoiseAmplitude,
                               (0.5f - Mathf.PerlinNoise(1f, Time.time * camNoiseFreq)) * camNoiseAmplitude);
        
        // Each frame covers deltaTime × cameraSpeed of the remaining gap, about 8% at 60 fps and
        // speed 5; Lerp clamps the factor, so a value of 1 or more snaps straight to the target.
        transform.position = Vector3.Lerp(transform.position , CameraTarget.position + camNoise, Time.deltaTime * cameraSpeed);
    }

    public void shake ()
    {
    
    }
}
