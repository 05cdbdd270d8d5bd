using UnityEngine;

/// <summary>
/// The player's shell. Its flight matches PlayerTank's trajectory prediction: 700 along the barrel
/// (14 units per second), the tank's forward speed added to arcs, upgraded rapid fire straight at
/// 1200, and big bullets at 3/4 speed with half gravity.
/// </summary>
public class PlayerTankBullet : Bullet {
	private const float SPEED = 700f;
	private const float STRAIGHT_SPEED_BONUS = 500f;
	/// <summary>
	/// Big bullets pierce: every victim costs one HP, so the third one ends the shot.
	/// </summary>
	private const int BIG_BULLET_HP = 3;

	private Rigidbody2D body;

	protected override void Awake() {
		base.Awake();
		body = GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// Launches the bullet along its spawn rotation. Call after spawning; the type set by
	/// ProjectileManager picks the flight.
	/// </summary>
	public void Initialize(Rigidbody2D tankBody) {
		isBig = BulletType == BulletType.BigBullet || BulletType == BulletType.BigBullet2 || BulletType == BulletType.BigRapidFire;
		isStraight = (BulletType == BulletType.RapidFire || BulletType == BulletType.BigRapidFire)
			&& PlayerData.powerUpsData[PowerUpData.PowerUpType.RAPID_FIRE].UnlockedLevel >= 1;

		float speed = SPEED;
		float gravityScale = 1f;
		if (isStraight) {
			speed += STRAIGHT_SPEED_BONUS;
		}
		if (isBig) {
			speed = speed * 3f / 4f;
			gravityScale *= 0.5f;
			HP = BIG_BULLET_HP;
		}

		Vector2 velocity = (Vector2)(transform.rotation * Vector3.right) * speed / 50f;
		if (isStraight) {
			gravityScale = 0;
		} else {
			velocity += new Vector2(tankBody.velocity.x, 0f);
		}

		body.gravityScale = gravityScale;
		body.velocity = velocity;
	}
}
