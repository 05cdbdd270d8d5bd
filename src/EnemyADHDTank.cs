/*
 * Tank that jumps once per life, when it gets within a random horizontal distance of the player;
 * the distance is picked again on each enable.
 */
using UnityEngine;

public class EnemyADHDTank : EnemyTank {
	private float jumpDistance;
	private bool jumped;
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		jumped = false;
		// A negative value means it jumps only after it has passed the player by that many units.
		jumpDistance = UnityEngine.Random.Range(-2f, 18f);
	}

	protected override void Update()
	{
		base.Update();
		if (enemyManager.player == null || destroyed)
		{
			return;
		}
	
		if (attack && !jumped) {
			if (transform.position.x - enemyManager.player.transform.position.x <= jumpDistance)
			{
				jumped = true;
				GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
				// Impulse goes left and up, with rotation frozen so the jump does not tip the
				// tank.
				GetComponent<Rigidbody2D>().AddForce(new Vector2(-800, 450), ForceMode2D.Impulse);
			}
		}
	}
}
