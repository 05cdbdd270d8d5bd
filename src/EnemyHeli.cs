/*
 * Helicopter carrying a bomb on a joint. While attack is set, each frame checks whether the player
 * is close enough, then drops the bomb by disabling the joint and unparenting it. The bomb is kept
 * out of the base rigidBodies array, and OnEnable reparents and repositions it instead. A looping
 * rotor sound is attached on enable when none is held, restarted in Update when stopped, stopped
 * in Die, and released in OnDisable so the next enable attaches a new one.
 */
using UnityEngine;

public class EnemyHeli : Enemy {
	public Joint2D BombJoint;

	private Rigidbody2D bombBody;
	private bool bombSpawned;
	private Rigidbody2D playerRigidbody;
	private AudioSource audioSource;
	private Transform bombStartingParent;
	private Vector3 bombStartingLocalPosition;
	private Quaternion bombStartingRotation;

	private float bombGravity = 2.0f;

	protected override void Awake()
	{
		base.Awake();

		bombBody = BombJoint.GetComponent<Rigidbody2D>();
		bombStartingParent = bombBody.transform.parent;
		bombStartingLocalPosition = bombBody.transform.localPosition;
		bombStartingRotation = bombBody.transform.localRotation;
		int rigidBodyIndex = System.Array.IndexOf(rigidBodies, bombBody);
		// Nulling the slot rather than removing it keeps the parallel arrays aligned. The base
		// loops skip null entries, so the base reset and mass effect leave the bomb alone.
		rigidBodies[rigidBodyIndex] = null;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (audioSource == null)
		{
			audioSource = AudioManager.AttachSound(transform, "enemy_helicopter", AudioType.LoopingSoundEffect);
		}
		bombSpawned = false;

		// The parent is restored first so that the local pose is relative to the helicopter again.
		bombBody.transform.parent = bombStartingParent;
		bombBody.transform.localPosition = bombStartingLocalPosition;
		bombBody.transform.localRotation = bombStartingRotation;
		bombBody.isKinematic = false;
		BombJoint.enabled = true;
		BombJoint.gameObject.SetActive(true);
	}

	/// <summary>
	/// Attack the player
	/// </summary>
	public override void Attack()
	{
		if (enemyManager.player == null || destroyed || bombSpawned)
		{
			return;
		}

		if (BombJoint != null && ! bombSpawned) {

			if (playerRigidbody == null) {
				playerRigidbody = enemyManager.player.GetComponent<Rigidbody2D>();
			}

			// Drop threshold is the player's x velocity / bombGravity * 1.4. Example: a player
			// moving right at 10 gives a drop within 7 units.
			if (Mathf.Abs(enemyManager.player.transform.position.x - BombJoint.transform.position.x) <= playerRigidbody.velocity.x / bombGravity * 1.4f) {
				BombJoint.enabled = false;
				// Unparenting lets the bomb fall on its own. bombSpawned blocks further drops
				// until the next OnEnable.
				BombJoint.transform.SetParent(null);
				bombSpawned = true;

				AudioManager.PlaySound(transform.position, "enemy_helicopter_bomb", false);
			}
		}

	}

	protected override void Update()
	{
		base.Update();
		if (audioSource != null && !audioSource.isPlaying && audioSource.isActiveAndEnabled)
		{
			audioSource.Play();
		}
		if (attack) {
			Attack();
		}
	}

	public override bool Die()
	{
		if (audioSource != null)
		{
			audioSource.Stop();
		}
		return base.Die();
	}

	public void OnDisable()
	{
		if (audioSource != null) {
			audioSource.Stop();
			audioSource = null;
		}
	}
}
