/*
 * Drives the tank barrel's visuals and its enemy contacts. The overheat value tints the basic
 * weapon's heat renderer. SetMassEffect swaps the basic weapon model for the mass effect model.
 * ChargeMassEffect, called with a charge time, scales the emitter's particle rate and opens the
 * two claws in mirror image. Collisions and triggers both go through Collision, which shares the
 * player's lastCollider filter so each new contact reaches the player once.
 */
using UnityEngine;

public class Barrel : MonoBehaviour
{
	[Header("General")]
	public Transform bulletSpawner;
	[HideInInspector]	public LineRenderer trajectoryLine;
	float _overheatValue;
	[HideInInspector] public ParticleSystem gunSmokeParticles;

	[Header("Basic Weapon")]
	public GameObject basicWeapon;
	public Renderer basicWeapon_HeatRenderer;

	[Header("Mass Effect")]
	public GameObject massEffect;
	public GameObject massEffectClaw_top;
	public GameObject massEffectClaw_bottom;
	public ParticleSystem massEffectEmitter;
	ParticleSystem.EmissionModule massEffectEmissionModule;
	ParticleSystem.MinMaxCurve massEffectEmissionCurve;
	float maxEmissionRateOverTime;
	Vector3 clawEuler;

	[Header("Gun Blade")]
	public GameObject gunblade;
	public GameObject gunbladeLevel_1;
	public GameObject gunbladeLevel_2;

	[Header("Laser")]
	public GameObject laser;

	PlayerTank player;

	public Rigidbody2D RigidBody;
	public float maxClawRotation = 45f;

	/// <summary>
	/// The setter goes through SetOverheat, so the stored value and the heat renderer's look stay
	/// in step.
	/// </summary>
	public float OverheatValue
	{
		get { return _overheatValue; }
		set { SetOverheat (value); }
	}

	void Awake()
	{
		clawEuler = new Vector3(0,0,0);
		RigidBody = GetComponent<Rigidbody2D> ();

		// The emitter's rate set in the scene is cached as the full-charge ceiling, and
		// ChargeMassEffect scales from 0 up to it.
		massEffectEmissionModule = massEffectEmitter.emission;
		massEffectEmissionCurve = massEffectEmissionModule.rateOverTime;
		maxEmissionRateOverTime = massEffectEmissionCurve.constant;
	}

	void Start()
	{
		// Instantiate gun smoke effect
		gunSmokeParticles = Instantiate (PersistentSingleton<EffectsManager>.Instance.GunSmokeFx, bulletSpawner).GetComponent<ParticleSystem>();
		gunSmokeParticles.transform.position = bulletSpawner.position;
	}

	void SetOverheat(float value)
	{
		// The value acts as an alpha on black and as the shader's "_Alpha" float, so 0 hides the
		// heat tint and 1 shows it fully.
		basicWeapon_HeatRenderer.material.color = new Color(0,0,0,value);
		basicWeapon_HeatRenderer.material.SetFloat ("_Alpha", value);
		_overheatValue = value;
	}

	public void SetMassEffect(bool enabled)
	{
		basicWeapon.SetActive (!enabled);
		massEffect.SetActive (enabled);

		// Rescaling to the player's MushroomScale runs on every toggle, both when enabling and
		// when disabling.
		EffectsManager.RescaleParticles(massEffectEmitter.gameObject, PersistentSingleton<GameManager>.Instance.Player.MushroomScale);
	}

	public void ChargeMassEffect(float time)
	{
		// The emission module and curve are structs, so they are fetched again, edited as copies
		// and assigned back to take effect.
		massEffectEmissionModule = massEffectEmitter.emission;
		massEffectEmissionCurve = massEffectEmissionModule.rateOverTime;

		// Halving time means full rate comes at time 2, for example time 1 gives half of
		// maxEmissionRateOverTime. Lerp clamps, so a larger time stays at the maximum.
		massEffectEmissionCurve.constant = Mathf.Lerp (0, maxEmissionRateOverTime, time/2);

		massEffectEmissionModule.rateOverTime = massEffectEmissionCurve;

		if (time > 0)
		{
			// With maxClawRotation 45, a time of 0.5 gives 27.5 degrees, and time 1 or more gives
			// the full 45.
			clawEuler.z = Mathf.Lerp (10f, maxClawRotation, time);
		}
		else
		{
			// At zero or negative time, the claws ease back toward 10 degrees by a step of
			// deltaTime*15 on each call rather than snapping.
			clawEuler.z = Mathf.Lerp (clawEuler.z, 10f, Time.deltaTime * 15f);	
		}

		massEffectClaw_top.transform.localRotation = Quaternion.Euler (clawEuler);
		massEffectClaw_bottom.transform.localRotation = Quaternion.Euler (-clawEuler);
	}

	void Collision(Collider2D collider)
	{
		player = PersistentSingleton<GameManager>.Instance.Player;
		// A collider equal to lastCollider is ignored, so repeated contacts with the same object
		// count once until something else is hit. Chassis shares this field.
		if (player.lastCollider == null || player.lastCollider != collider)
		{
				// Any new collider is recorded here, including ones on other layers.
				player.lastCollider = collider;
			if (collider.gameObject.layer == LayerMask.NameToLayer ("ENEMY")) 
			{
				Enemy enemy = collider.transform.root.gameObject.GetComponent<Enemy >();

				// The barrel always reports false as the first argument, whereas Chassis works
				// that flag out per hit.
				player.Collision (false, enemy);
			}

		}
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		Collision (collision.collider);
		
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
			Collision (collision);
	}
}
