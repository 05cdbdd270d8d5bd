/*
 * Drives a 2D orthographic camera that follows the player tank, with framing that changes by mode,
 * screen shake and post-processing settings. Initialize, run from Awake, registers the singleton,
 * finds the tank by its tag and starts Entrance mode; every static method goes through Instance.
 * ChangeMode records the current offset and size and sets new targets, and LateUpdate blends
 * toward them while easing the follow point. FixedUpdate advances the shake and switches to End
 * near the level's end, and LateUpdate adds the shake offset it produces. A coroutine fades a
 * transition overlay in or out, one transition at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

public class CameraScript : MonoBehaviour {

	/// <summary>
	/// Reset to false by each Initialize; nothing in this class sets it true.
	/// </summary>
	public static bool beginPlay;

	/// <summary>
	/// When set, LateUpdate takes the camera height from a ground raycast ahead of the tank instead
	/// of from the tank's own distance from the ground.
	/// </summary>
	public bool smartCamera;

    #region Singleton

    /// <summary>
    /// Null until the first Initialize, so every static method below throws if called before Awake
    /// has run.
    /// </summary>
    private static CameraScript _instance = null;

    /// <summary>
    /// Gets the instance of the Class
    /// </summary>
    public static CameraScript Instance {
        get { return _instance; }
    }

    #endregion

    #region Core Methods

    void Awake () { Initialize(); }

    /// <summary>
    /// Unity calls Awake before OnEnable on the same object, so Instance is already set when
    /// ApplySettings runs here.
    /// </summary>
    void OnEnable () { ApplySettings(); }

	private const string PLAYER_TAG = "Player";

    /// <summary>
    /// init singleton
    /// </summary>
    public void Initialize() {

        // A second instance logs an error and keeps the existing one, yet still runs the setup
        // below, including ChangeMode, which then acts on the existing instance.
        if ( Instance != null ) Debug.LogError("Scene was reloaded, but old manager still exists!");
        else _instance = this;

		//INITIAL CAMERA SETUP
		targetTransform = GameObject.FindGameObjectWithTag( PLAYER_TAG ).transform;
		// The tank is both the first follow target and the target ChangeMode restores for every
		// mode except EnemyIntro.
		tankTransform = targetTransform;

		tankScript = targetTransform.GetComponent<PlayerTank>();

		beginPlay = false;

		// Multiplying by 1f forces float division: 1024x768 gives 1.333, inside the 4:3 window,
		// while 16:9 gives 1.778.
		float ratio = 1f * Screen.width / Screen.height;

		// if the ratio is 4:3, camera will be zoomed out by a little bigger value
		if (ratio > 1.3f && ratio < 1.4f) {
			// Raises the Game offset's x from 8 to 10; cameraOffset.x also shrinks the
			// smart-camera ground buffer in LateUpdate.
			cameraOffsetGame.x = 10.0f;
		}

        postProcessingBehaviour = GetComponent<PostProcessingBehaviour>();

		// previousPos is the SmoothDamp start point; seeding it at the tank keeps the first frame from
		// sweeping in from the origin.
		previousPos = new Vector3( targetTransform.position.x, targetTransform.position.y, targetTransform.position.z );

		isRGBAHalfSupported = SystemInfo.SupportsTextureFormat(TextureFormat.RGBAHalf);

		cameraComponent = GetComponent<Camera>();

		// Offset starts at the Entrance value and size at the Game value, so ChangeMode below
		// blends size from 8 to the Entrance 7.5.
		cameraOffset = cameraOffsetEntrance;
		previousOffset = cameraOffset;

		cameraSize = cameraSizeGame;
		previousCameraSize = cameraSize;

		ChangeMode( CameraMode.Entrance );

		pos = transform.position;

		// The overlay stays off until a transition coroutine turns it on.
		TransitionImageEffect.enabled = false;
    }

    #endregion
	
    /// <summary>
    /// Runs after the tank has moved this frame: blends offset and size, eases pos toward the
    /// target height, sets the orthographic size and places the camera at pos plus offset plus
    /// shake.
    /// </summary>
    private void LateUpdate() {

		// Casting to Object uses Unity's overloaded null check, which also treats a destroyed
		// transform as null.
		if( (Object) targetTransform != null ) {

			if( time <= 1.0f && currentMode != CameraMode.End) {
				// Time rises by 1.2 per real second, so a mode change blends over about 0.83 s
				// regardless of timeScale; SmoothStep eases both ends. In End mode the blend stays
				// frozen where it stopped.
				time += 1.2f * Time.unscaledDeltaTime;

				//interpolate the distance between 2 offsets, when changing the camera mode
				cameraOffset = Vector2.Lerp(previousOffset, targetOffset, Mathf.SmoothStep(0,1,time));
				cameraSize = Mathf.Lerp(previousCameraSize, targetCameraSize, Mathf.SmoothStep(0,1,time));
			}

			// In End mode pos is not updated, so the camera holds its last follow point.
			if( currentMode != CameraMode.End) {
				//if smartCamera is enabled, the camera will take into account rough terrain it's passing throw
				if(smartCamera) {
                    
					// The ray starts 10 units ahead of the tank and 50 above, so with length 100
					// it finds ground down to 50 below the tank. With no ground there, the camera
					// follows the tank's height.
					Vector3 rayPoint = new Vector3(targetTransform.position.x + 10, targetTransform.position.y + 50, targetTransform.position.z);
					// The mask keeps only the GROUND layer. The next lines take the lower of the
					// hit point and a bound below the tank; a missed ray gives float.MaxValue, so
					// the bound wins. Example: tank y 20, distanceFromGround 12 and offset x 8
					// give a bound of 20 - (12 - 4) = 12, so a hit at y 5 yields 5.
					RaycastHit2D hit = Physics2D.Raycast(rayPoint, -Vector2.up, 100, (1 << LayerMask.NameToLayer("GROUND")));

					///the distance between ray hit point and player - buffer
					float distanceYFromGround = Mathf.Clamp(hit.collider != null ? hit.point.y : float.MaxValue, float.MinValue, (targetTransform.position.y - Mathf.Clamp(tankScript.distanceFromGround - cameraOffset.x/2f, float.MinValue, 18f)));
					//the distance between player and the ground - buffer
                    Vector3 smartCameraPos = new Vector3(targetTransform.position.x, distanceYFromGround, targetTransform.position.z);

					// Entrance leaves pos unchanged in this branch, so the camera keeps its
					// current point until the mode changes.
					if(currentMode == CameraMode.Entrance) {

					}
                    else if (currentMode == CameraMode.EnemyIntro) {
                        // Uses real time as the step, so the ease toward the enemy point still
                        // moves while the game is paused; the maximum speed is 100.
                        pos = Vector3.SmoothDamp(previousPos, enemyIntroPosition, ref smoothDamp, 0.3f, 100f ,Time.unscaledDeltaTime);

                    } else {
						// SmoothDamp's default step is scaled delta time, so this follow stops
						// when timeScale is 0.
						pos = Vector3.SmoothDamp(previousPos, smartCameraPos, ref smoothDamp, 0.3f); 
					}
					
				} else {
					// The height is the tank's y minus its distance from the ground, with that
					// distance capped at 18: tank y 30 at distance 25 gives 30 - 18 = 12.
					float distanceY = targetTransform.position.y - Mathf.Clamp(tankScript.distanceFromGround, float.MinValue, 18f);
					Vector3 normalCameraPos = new Vector3(targetTransform.position.x, distanceY, targetTransform.position.z);
					if (currentMode == CameraMode.EnemyIntro) {
						pos = Vector3.SmoothDamp(previousPos, enemyIntroPosition, ref smoothDamp, 0.3f, 100f, Time.unscaledDeltaTime);
					} else {
						pos = Vector3.SmoothDamp(previousPos, normalCameraPos, ref smoothDamp, 0.3f);
					}

				}
			}


			// z is pinned to -10 whatever the target's z, and previousPos carries the result into
			// the next frame's SmoothDamp.
			pos.z = -10;
			previousPos = pos;
			
			//zoom in/out depending on distance between the tank and the ground
			if( currentMode == CameraMode.Entrance ) {
				cameraComponent.orthographicSize = Mathf.Clamp(cameraSize, 6, 12);
					
			} else {
				// Outside Entrance the size grows with height above the ground, then is clamped to
				// 6..12: size 8 at distanceFromGround 12 gives 8 + 2 = 10.
				cameraComponent.orthographicSize = Mathf.Clamp(cameraSize + (tankScript.distanceFromGround / 6f) , 6, 12);
			}
			
			// originPosition is the follow position and shakeOffset the shake FixedUpdate puts on
			// it, so a shake shows in the frame and never drifts the follow position.
			originPosition = pos + cameraOffset;
			transform.position = originPosition + shakeOffset;
        }
    }

    /// <summary>
    /// Advances the shake on each physics step, and LateUpdate adds the resulting shakeOffset.
    /// Decay is applied per step, so intensity 1 with decay 0.05 lasts about 20 steps.
    /// </summary>
    public void FixedUpdate()
    {
        if (shake_intensity > 0)
        {
            // A directional shake gives a fixed offset of direction times the decaying intensity,
            // with no random part and no rotation.
            if (shake_direction != Vector2.zero)
            {
                Vector3 tempPosition = originPosition;

                tempPosition.x += shake_direction.x * shake_intensity;
                tempPosition.y += shake_direction.y * shake_intensity;

                shakeOffset = tempPosition - originPosition;
            }
            else
            {
                // A shake with no direction takes a random offset within a sphere of radius
                // intensity and jitters each quaternion component of the rotation saved at Shake
                // time by up to 0.2 times intensity.
                shakeOffset = UnityEngine.Random.insideUnitSphere * shake_intensity;

                shakeRotation = new Quaternion(
                        originRotation.x + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f,
                        originRotation.y + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f,
                        originRotation.z + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f,
                        originRotation.w + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f);
                transform.rotation = shakeRotation;
            }

            shake_intensity -= shake_decay;
        }
        else
        {
            // Lerp clamps t, and 50 times the usual 0.02 s fixed step is 1, so the rotation
            // returns to identity in one step.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.fixedDeltaTime * 50);
            shakeOffset = Vector3.zero;
        }

        //switch to camera mode end if we are close to the end of the level, except in endless mode
        if(Utils.Last(LevelManager.Checkpoints).Distance < PlayerData.currentDistance + 5 && PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex != LevelManager.Checkpoints.Count - 1 && PersistentSingleton<GameManager>.Instance.Mode != GameManager.GameMode.ENDLESS) {
            // Fires when the last checkpoint is under 5 units past currentDistance, the saved
            // checkpoint index is not the final one and the mode is not ENDLESS. It repeats on
            // every qualifying step, but End skips the blend, so resetting time does not move the
            // camera.
            ChangeMode(CameraMode.End);
        }

    }


    /// <summary>
    /// Snapshots the current offset and size as the blend start, sets the targets for the mode and
    /// resets time, so LateUpdate blends over the next 0.83 s or so.
    /// </summary>
    public static void ChangeMode(CameraMode mode) {
		Instance.previousOffset = Instance.cameraOffset;
		Instance.previousCameraSize = Instance.cameraSize;
		switch(mode) {
			case CameraMode.Entrance: 
				Instance.targetOffset = Instance.cameraOffsetEntrance;
				Instance.targetCameraSize = Instance.cameraSizeGame;
				Instance.targetCameraSize = Instance.cameraSizeEntrance;
				Instance.targetTransform = Instance.tankTransform;
				break;

			case CameraMode.Menu: 
			Instance.targetOffset = Instance.cameraOffsetMenu;
					Instance.targetCameraSize = Instance.cameraSizeMenu;
                    Instance.targetTransform = Instance.tankTransform;
				break;

			case CameraMode.Game: 
				Instance.targetOffset = Instance.cameraOffsetGame;
				Instance.targetCameraSize = Instance.cameraSizeGame;
				Instance.targetTransform = Instance.tankTransform;
				break;
			
			case CameraMode.End: 
				// End reuses the Game framing; the difference is that LateUpdate stops moving the
				// camera.
				Instance.targetOffset = Instance.cameraOffsetGame;
				Instance.targetCameraSize = Instance.cameraSizeGame;
				Instance.targetTransform = Instance.tankTransform;
				break;
            case CameraMode.EnemyIntro:
                // EnemyIntro keeps the existing targetTransform and frames 2 units above the
                // stored point at the menu size.
                Instance.targetOffset = new Vector3(0,2,0);
                Instance.targetCameraSize = Instance.cameraSizeMenu;
                break;
		}

        Instance.currentMode = mode;
		Instance.time = 0f;
	}

    public static void CenterOnEnemy(Vector3 position) {
        ChangeMode(CameraMode.EnemyIntro);
        Instance.enemyIntroPosition = position;
    }
	/// <summary>
	/// Does nothing when no GameManager exists, and values other than 0 or 1 leave the profile and
	/// grain as they are. The grain switch edits the selected profile object in place.
	/// </summary>
	public static void ApplySettings() {
		if(PersistentSingleton<GameManager>.Instance != null) {

			switch(PersistentSingleton<GameManager>.Instance.settings.PostProcessQuality) {
				case 0:
					Instance.postProcessingBehaviour.profile = Instance.PostProcessProfileLow;
					break;
				case 1: 
					Instance.postProcessingBehaviour.profile = Instance.PostProcessProfileHigh;
					break;
	            default:
		            break;
            }

			switch(PersistentSingleton<GameManager>.Instance.settings.FilmEffect) {
				case 0:
					Instance.postProcessingBehaviour.profile.grain.enabled = false;
					Instance.FilmEffectObject.SetActive(false);
					break;
				case 1: 
					Instance.postProcessingBehaviour.profile.grain.enabled = true;
					Instance.FilmEffectObject.SetActive(true);
					break;
				default:
					break;
			}
		}
	}

    #region Settings

    [Header("Settings")]
    public PostProcessingProfile PostProcessProfileHigh;
    public PostProcessingProfile PostProcessProfileLow;
    public PostProcessingProfile PostProcessProfilePC;
    public GameObject FilmEffectObject;

    [HideInInspector]
    public bool isTransitioning;

    PostProcessingBehaviour postProcessingBehaviour;
    BloomModel.Settings bloom; // Bloom reference in settings
    IEnumerator ChangeBloom(float finalIntensity)
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime * 2;
            postProcessingBehaviour.profile.bloom.settings = bloom;
            yield return null;
        }
    }
	#endregion

	#region Camera_Shake 
			
	/// <summary>
	/// shake_intensity is also the on/off flag: FixedUpdate shakes while it is above 0 and
	/// subtracts shake_decay each step.
	/// </summary>
	private float shake_decay;
	private float shake_intensity;
	private Vector2 shake_direction;
	public float shakeAberration = 100f;
	public float shakeNoise = 50f;
	
	
	/// <summary>
	/// Added to the follow point: positive x shifts the view to the right of the tank and y moves
	/// it above; z is 0, so pos.z stays -10.
	/// </summary>
	private Vector3 cameraOffsetMenu = new Vector3(2.0f, 2.5f);
    private Vector3 cameraOffsetGame = new Vector3(8.0f, 3.3f);
    private Vector3 cameraOffsetEntrance = new Vector3(5, 3.5f);

	/// <summary>
	/// cameraSize is the blended value before LateUpdate adds the height term and clamps it.
	/// </summary>
	private float cameraSize = 6;
	private float cameraSizeGame = 8;
	private float cameraSizeEntrance = 7.5f;
	private float cameraSizeMenu = 6;
	
	/// <summary>
	/// A weaker shake never cuts off a stronger one that is running; the directional overload has
	/// no such check and always replaces the current shake.
	/// </summary>
	public static void Shake(float shake_decay, float shakeIntensity) {
		if(shakeIntensity < Instance.shake_intensity) {
			return;
		}
		Instance.originRotation = Instance.transform.rotation;
		Instance.shake_intensity = shakeIntensity;
		Instance.shake_decay = shake_decay;
		Instance.shake_direction = Vector2.zero;
	}

	public static void Shake(Vector2 direction, float shake_decay, float shakeIntensity) {
		Instance.originRotation = Instance.transform.rotation;
		Instance.shake_intensity = shakeIntensity;
		Instance.shake_decay = shake_decay;
		Instance.shake_direction = direction;
	}

    public static void StopShake()
    {
       // With a decay of at least 0.01, the shake ends after one more FixedUpdate step.
       Instance.shake_intensity = 0.01f;
    }

    Quaternion originRotation;
	/// <summary>
	/// The base that the directional shake offsets from, set in the last LateUpdate.
	/// </summary>
	Vector3 originPosition;
	Vector3 shakeOffset;
	#endregion

    #region Camera Movement
		
		[HideInInspector]
		public Camera cameraComponent;
		public Camera ForegroundCamera;
		public Camera BackgroundCamera;
		
		//it holds current camera mode with settings applied
		public enum CameraMode {
			Entrance,
			Menu,
			Game,
			End,
            EnemyIntro
		}
		
		private Transform targetTransform;
		private Transform tankTransform;

		private PlayerTank tankScript;

        private Vector3 enemyIntroPosition;

        //targetOffset result of current mode
        private Vector3 targetOffset;
        private CameraMode currentMode;
        
        Vector3 cameraOffset;
        Vector3 previousOffset;
        
        float targetCameraSize;
        float previousCameraSize;
        
        /// <summary>
        /// The blend parameter: 0 after ChangeMode, then stepped toward 1 in LateUpdate.
        /// </summary>
        float time;

    #endregion

	#region Responsiveness

	private bool isRGBAHalfSupported = true;

	#endregion

	private Vector3 pos;
	/// <summary>
	/// SmoothDamp velocity shared by the follow and enemy-intro paths, so a switch between them
	/// keeps the old velocity.
	/// </summary>
	private Vector3 smoothDamp;
	private Vector3 previousPos;

    #region Transition
    
    public TransitionImageEffect TransitionImageEffect;
    
    /// <summary>
    /// A call made during a transition waits for that transition to finish rather than being
    /// dropped.
    /// </summary>
    public void TransitionEffectOut() {
        StartCoroutine(TransitionEffectCoroutine(false));
    }
    
    public void TransitionEffectIn() {
        StartCoroutine(TransitionEffectCoroutine(true));
    }
    
    /// <summary>
    /// Waits on isTransitioning, claims it, waits one frame, then enables the overlay. A fade out
    /// starts from the current amount, so after a fade in it climbs from 0.
    /// </summary>
    IEnumerator TransitionEffectCoroutine(bool inTransition) {
        while(isTransitioning) {
            yield return null;
        }
        
        isTransitioning = true;

        yield return null;
        
        TransitionImageEffect.enabled = true;
        
        if(inTransition) {
            // A fade in runs from -1 to 0 at 3 per second of real time, about 0.33 s even while
            // paused, then hides the overlay. A fade out runs up to 1 and leaves the overlay on.
            TransitionImageEffect.TransitionAmount = -1.0f;
            while(TransitionImageEffect.TransitionAmount < 0.0f) {
                TransitionImageEffect.TransitionAmount = Mathf.Clamp(TransitionImageEffect.TransitionAmount+Time.unscaledDeltaTime*3, -1, 0);
                yield return null;
            }
            TransitionImageEffect.enabled = false;
        }
        else {
            while(TransitionImageEffect.TransitionAmount < 1.0f) {
                TransitionImageEffect.TransitionAmount = Mathf.Clamp(TransitionImageEffect.TransitionAmount+Time.unscaledDeltaTime*3, 0, 1);
                yield return null;
            }
        }
        isTransitioning = false;
    }
    
    #endregion

    #region Helpers
    
    Quaternion shakeRotation;
    
    public void DisablePostProcess() {
        // Toggles the component, so a second call turns post-processing back on.
        postProcessingBehaviour.enabled = !postProcessingBehaviour.enabled;
    }

        #endregion
    }
