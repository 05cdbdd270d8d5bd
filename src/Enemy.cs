/*
 * Base for pooled enemies. Awake records every child collider's layer and every child rigidbody's
 * kinematic flag and local pose, and OnEnable writes them back, so a reused instance starts each
 * life as it was built. Each frame Update reports the enemy to its manager when it is too far from
 * the camera, counts sightings for the introduction panel, and drives the bodies upward while a
 * mass effect is active. Update, TakeDamage and Die all read enemyManager, so Initialize has to
 * run before them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : DestroyableObject {
	protected Transform transform;
	protected EnemyManager enemyManager;

	[HideInInspector]
	public EnemyManager.EnemyType enemyType;

	[HideInInspector]
	public bool destroyed;

	[HideInInspector]
	public bool Pooled = true;

	/// <summary>
	/// World units. Update reports the enemy out of bounds at this distance from the camera or
	/// more, or at a vertical gap of 22 or more.
	/// </summary>
	protected float MAX_DISTANCE_FROM_CAMERA = 28;

	[HideInInspector]
	public bool attack = true;
	/// <summary>
	/// Copy of attack as it stood in Awake. ApplyMassEffect clears attack, and OnEnable restores it
	/// from this copy.
	/// </summary>
	private bool canAttack = true;

	protected bool hitByMassEffect;
	private float massEffectAmount;

	/// <summary>
	/// Original layer of each child collider. OnEnable writes these back, so layer changes made
	/// during one life do not carry into the next.
	/// </summary>
	private Dictionary<Collider2D, int> colliderLayers;
	public Vector3 lastPosition;

	public Rigidbody2D _tankRigidbody;
	public Rigidbody2D TankRigidbody { get { return _tankRigidbody; } set { _tankRigidbody = value; } }

	private Vector3 rigidBodyStartingLocalPosition;
	private Quaternion rigidBodyStartingLocalRotation;

	private RaycastHit2D hit;
	private float currentFrameDistanceFromGround;
	private int lastDistanceCheckFrame;

	public float DistanceFromGround {
		get {
			if (TankRigidbody != null)
			{
				// The raycast runs at most once per frame. The first read casts down up to 10
				// units against GROUND, and later reads in the same frame return the stored
				// distance.
				if (lastDistanceCheckFrame != Time.frameCount)
				{
					hit = Physics2D.Raycast(TankRigidbody.position, -Vector2.up, 10, (1 << LayerMask.NameToLayer("GROUND")));
					lastDistanceCheckFrame = Time.frameCount;
					currentFrameDistanceFromGround = Vector2.Distance(TankRigidbody.position, hit.point);
					return currentFrameDistanceFromGround;
				}
				else
				{
					return currentFrameDistanceFromGround;
				}
			}
			else
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// Parallel arrays with the same indexing as rigidBodies. They are filled once in Awake.
	/// </summary>
	protected Rigidbody2D[] rigidBodies;
	protected bool[] isRigidBodyKinematic;
	protected Vector3[] rigidBodyPositions;
	protected Quaternion[] rigidBodyRotations;

	protected virtual void Awake () {
		transform = gameObject.transform;

		canAttack = attack;

		// search the whole tank rigidbody (including dettached parts) in case it was not set in the inspector
		if (TankRigidbody == null)
		{
			TankRigidbody = GetComponentInChildren<Rigidbody2D>();
			if (TankRigidbody)
			{
				rigidBodyStartingLocalPosition = TankRigidbody.transform.localPosition;
				rigidBodyStartingLocalRotation = TankRigidbody.transform.localRotation;
			}
		}
		// Contacts on child colliders are routed to this object's virtual handlers. This happens
		// only in Awake, so pooled reuse does not add duplicate subscriptions.
		CollisionInfo[] collidersInfo = GetComponentsInChildren<CollisionInfo>();
		for (int i = 0; i < collidersInfo.Length; i++) {
			collidersInfo[i].onCollisionEnter2D += OnCollisionEnter2D;
			collidersInfo[i].onTriggerEnter2D += OnTriggerEnter2D;
		}

		Collider2D[] colliders = GetComponentsInChildren<Collider2D>();
		colliderLayers = new Dictionary<Collider2D, int>();
		for (int i = 0; i < colliders.Length; i++)
			colliderLayers.Add(colliders[i], colliders[i].gameObject.layer);

		rigidBodies = GetComponentsInChildren<Rigidbody2D>();
		isRigidBodyKinematic = new bool[rigidBodies.Length];
		rigidBodyPositions = new Vector3[rigidBodies.Length];
		rigidBodyRotations = new Quaternion[rigidBodies.Length];
		for (int i = 0; i < rigidBodies.Length; i++)
		{
			isRigidBodyKinematic[i] = rigidBodies[i].isKinematic;
			rigidBodyPositions[i] = rigidBodies[i].transform.localPosition;
			rigidBodyRotations[i] = rigidBodies[i].transform.localRotation;
		}
	}

	protected virtual void OnEnable() {
		destroyed = false;
		attack = canAttack;

		for (int i = 0; i < rigidBodies.Length; i++) 
		{
			if (rigidBodies[i])
			{
				// Kinematic flags only need restoring after a mass effect, because ApplyMassEffect
				// is what made the bodies kinematic.
				if (hitByMassEffect)
					rigidBodies[i].isKinematic = isRigidBodyKinematic[i];

				// The root's own pose is left as it was set; only child bodies go back to their
				// recorded local poses.
				if (rigidBodies[i].transform != transform)
				{
					rigidBodies[i].transform.localPosition = rigidBodyPositions[i];
					rigidBodies[i].transform.localRotation = rigidBodyRotations[i];
				}
			}	
		}

		hitByMassEffect = false;

		foreach (Collider2D collider in colliderLayers.Keys) {
			// Skips entries whose collider has been destroyed since Awake.
			if (collider != null) {
				collider.gameObject.layer = colliderLayers[collider];
			}
		}
	}

	protected virtual void OnCollisionEnter2D(Collision2D other)
	{

	}

	protected virtual void OnTriggerEnter2D(Collider2D other)
	{

	}

	public virtual void Initialize(EnemyManager manager, EnemyManager.EnemyType type) {
		enemyType = type;
		enemyManager = manager;
	}

	public virtual void Attack()
	{

	}

	/// <summary>
	/// Kills the enemy
	/// </summary>
	/// <returns>True of the enemy was killed, false if the enemy was already dead</returns>
	public override bool Die ()
	{
		if (destroyed == false) {
			destroyed = true;
			// The manager is notified only once per life; later calls return false until OnEnable
			// clears destroyed.
			enemyManager.EnemyDied (this);
			return true;
		}
		return false;
	}
		
	/// <summary>
	/// Removes the enemy from the world
	/// </summary>
	public void CleanKill (bool delayed = true) {

		// Pooled instances are deactivated, after 0.1 s unless delayed is false, so that OnEnable
		// can reset them. Non-pooled instances are destroyed.
		if (Pooled) {
			if (delayed)
				StartCoroutine (DelayedCleanKill (0.1f));
			else
				gameObject.SetActive (false);
		}
		else
			Destroy (gameObject);
	}

	IEnumerator DelayedCleanKill (float time) {
		yield return new WaitForSeconds (time);
		gameObject.SetActive (false);
	}

	protected virtual void Update()
	{
		if (TankRigidbody)
			lastPosition = TankRigidbody.position;
		else
			lastPosition = transform.position;

		// Runs every frame, so the manager is told again on each frame the enemy stays out of
		// range.
		if (Vector3.Distance(enemyManager.cameraTransform.position, transform.position) >= MAX_DISTANCE_FROM_CAMERA || Mathf.Abs(enemyManager.cameraTransform.position.y - transform.position.y) >= 22) {
			enemyManager.EnemyOutOfBounds(this);
		}

		// Show an enemy introduction panel the first time the player sees an enemy
		if (Mathf.Abs(enemyManager.cameraTransform.position.x - transform.position.x) < 10) {
			if (Mathf.Abs(enemyManager.cameraTransform.position.y - transform.position.y) < 7) {
				// The count rises on every frame the enemy is inside the 10 by 7 box, so the panel
				// opens only on the frame the count first reaches 1.
				PlayerData.SeenEnemyTypes[enemyType]++;
				if (PlayerData.SeenEnemyTypes[enemyType] == 1 && enemyType != EnemyManager.EnemyType.BULDOGER 
					&& enemyType != EnemyManager.EnemyType.TELEPORT_TANK)
					enemyManager.ShowEnemyIntroduction(this);
			}
		}
			
		if (hitByMassEffect) {
			// Eases toward endMeForce. At 60 fps the step factor is 5/60, so a start of 25 with an
			// end of 1 becomes 25 - 24 * 0.083 = 23 after one frame.
			meForce = Mathf.Lerp(meForce, endMeForce, Time.deltaTime * 5);
			foreach (Rigidbody2D rigidBody in rigidBodies) {
				if (rigidBody) {
					// Spin scales with the force and is floored at 1. A force of 25 gives about
					// 417 degrees per second, and a force of 1 or less gives about 16.7.
					rigidBody.angularVelocity = 50 * Mathf.Clamp (meForce, 1, float.MaxValue) / 3;
					rigidBody.velocity = new Vector2(0, meForce);
					if (rigidBody.angularVelocity == 0) {
						int sign = Random.Range(0, 2);
						float spin = Random.Range(0f, 30) + 50;
						if (sign == 1)
							spin *= -1;
						rigidBody.angularVelocity = spin;
					}
				}
			}
		}
	}
	/// <summary>
	/// Current upward speed written to every body while a mass effect is active.
	/// </summary>
	private float meForce;
	private float startMeForce;
	private float endMeForce;
	
	public void ApplyMassEffect(float amount) {
		// Intel is granted only on the first hit in a life, because hitByMassEffect stays true
		// until OnEnable.
		if (! hitByMassEffect)
		{
			PersistentSingleton<PlayerData>.Instance.AddIntel(1, lastPosition);
		}
		
		massEffectAmount = amount;
		hitByMassEffect = true;
		meForce = 20;

		if (PlayerData.powerUpsData[PowerUpData.PowerUpType.MASS_EFFECT].UnlockedLevel >= 1)
			meForce = 25f;

		// Example: an amount of 0.5 with MASS_EFFECT unlocked starts at 25 * 0.5 = 12.5 and eases
		// toward 0.5.
		meForce *= massEffectAmount;
		startMeForce = meForce;
		endMeForce = 1 * massEffectAmount;


		foreach (Rigidbody2D rigidBody in rigidBodies) {
			if (rigidBody) {
				// Kinematic bodies ignore gravity and forces, so Update's velocity writes alone
				// move them. Clearing attack stops subclass attacks for the rest of this life.
				rigidBody.isKinematic = true;
				attack = false;
			}
		}
	}

	public override void TakeDamage()
	{
		// A hit counts only when the enemy is horizontally within half of screenW plus 2 of the
		// camera. Otherwise it is ignored.
		if (Mathf.Abs(enemyManager.cameraTransform.position.x - transform.position.x) < enemyManager.screenW / 2 + 2) 
		{
			HP--;
			if (HP <= 0)
				Die();
		}
	}
	
	// take x damage for massive weapons hits
	public override void TakeDamage(float damage)
	{
		if (Mathf.Abs(enemyManager.cameraTransform.position.x - transform.position.x) < enemyManager.screenW / 2 + 2) 
		{
			// Same horizontal window as TakeDamage(). HP can become fractional here.
			HP -= damage;
			if (HP <= 0)
				Die();
		}
	}
}
