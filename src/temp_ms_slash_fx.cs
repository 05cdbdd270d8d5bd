/*
 * When B is pressed, sets the slash particles' start rotation from the parent controller's z angle
 * plus a random offset between degOffset.x and degOffset.y, then plays them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class temp_ms_slash_fx : MonoBehaviour {

    public Transform parentController;
    public Vector2 degOffset;

    private ParticleSystem slashFX;
    private ParticleSystem.MainModule slashFXMain;
    private ParticleSystem.RotationOverLifetimeModule slashFXRotation;

	// Use this for initialization
	void Start () {
        slashFX = GetComponent<ParticleSystem>();
        slashFXMain = slashFX.main;
        slashFXRotation = slashFX.rotationOverLifetime;

    }
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown(KeyCode.B))
        {

            // The angle is negated and converted to radians: 90° plus 10° gives about -1.745.
            slashFXMain.startRotation = - (parentController.rotation.eulerAngles.z + Random.Range(degOffset.x,degOffset.y)) * Mathf.Deg2Rad; 
            slashFX.Play();
        }
	}
}
