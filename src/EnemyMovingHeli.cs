/*
 * Helicopter that keeps its x position and bobs between its height at Initialize and up to 4 units
 * above it, staying 1.5 below any CEILING within 30 units overhead. Initialize measures this range
 * from the current position, so the enemy must be placed before it is called. FixedUpdate drives
 * the motion until a mass effect hits. A looping rotor sound is attached on enable, restarted when
 * stopped, and released on disable.
 */
using UnityEngine;

public class EnemyMovingHeli : Enemy {
	private float minHeight;
	private float maxHeight;
	private Vector2 pos;
	private float time;
	private AudioSource audioSource;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (audioSource == null)
		{
			audioSource = AudioManager.AttachSound(transform, "enemy_helicopter", AudioType.LoopingSoundEffect);
		}
	}

	public override void Initialize(EnemyManager manager, EnemyManager.EnemyType type)
	{
		base.Initialize(manager, type);

		minHeight = transform.position.y;
		RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.up, 30, (1 << LayerMask.NameToLayer("CEILING")));
		if (hit.transform != null)
			maxHeight = Mathf.Min(minHeight + 4, hit.point.y - 1.5f);
		else
			maxHeight = minHeight + 4;
		// Example: a start height of 5 with a ceiling at 6 gives min(9, 4.5) = 4.5, which is
		// raised to 5, so the helicopter does not bob.
		if (maxHeight < minHeight)
			maxHeight = minHeight;
	}

	protected override void Update( ) {
		base.Update();

		if (audioSource != null && !audioSource.isPlaying && audioSource.isActiveAndEnabled)
		{
			audioSource.Play();
		}
		if (destroyed || !attack)
		{
			return;
		}
	}
	
	void FixedUpdate () {
		if (! hitByMassEffect) {
			time += Time.fixedDeltaTime / 1.5f;
			// Only the height is driven; x follows the body's own position.
			pos.x = TankRigidbody.position.x;
			// Bobs on a 3-second cycle from the start height, its minimum, up to maxHeight and back.
			pos.y = (1 - Mathf.Cos (time * Mathf.PI)) / 2 * (maxHeight - minHeight) + minHeight;
			TankRigidbody.MovePosition (pos);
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
