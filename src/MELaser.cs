using UnityEngine;

/// <summary>
/// Mass effect shot. It flies straight through enemies and lifts each one it touches; lifted
/// enemies count as kills once they leave the screen.
/// </summary>
public class MELaser : Bullet {
	private const float SPEED = 700f;

	/// <summary>
	/// Seconds the fire side was held before the shot. Two seconds give the strongest lift.
	/// </summary>
	[HideInInspector] public float Charge;

	private Rigidbody2D body;

	protected override void Awake() {
		base.Awake();
		body = GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// The pool sets position and rotation before enabling, so the shot starts along its rotation.
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable();
		isStraight = true;
		Charge = 0;
		body.gravityScale = 0;
		body.velocity = (Vector2)(transform.rotation * Vector3.right) * SPEED / 50f;
	}

	protected override void Effect(Collider2D collider, bool isTrigger) {
		Enemy enemy = collider.transform.root.GetComponent<Enemy>();
		if (enemy == null) {
			return;
		}
		// Megahog is not lifted; it stops the shot as it stops other bullets.
		if (collider.tag.Equals("Megahog")) {
			Die();
			return;
		}

		enemy.ApplyMassEffect(1f + Mathf.Clamp01(Charge / 2f));
		Singleton<PowerUpsManager>.Instance.objectsHitByMEGun.Add(enemy);
	}
}
