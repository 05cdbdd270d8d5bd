/*
 * Base tank that moves its root rigidbody's center of mass to (0, -2).
 */
using UnityEngine;

public class EnemyTank : Enemy {
	protected override void Awake()
	{
		base.Awake();

		Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
		if (rigidbody != null) {
			rigidbody.centerOfMass = new Vector2 (0, -2);
		}
	}
}
