/*
 * Burrowing tank that waits on kinematic bodies with trigger colliders until the player is within
 * a random distance. It then tilts each frame up to maxAngle, switches to dynamic physics, and
 * launches with one of four random impulses. After launch the drill follows the velocity
 * direction. It ignores damage and death while still low in its tilt.
 */
using UnityEngine;

public class EnemyMoleTank : Enemy {
	public Rigidbody2D drillBody;
	private Rigidbody2D mainBody;
	private float jumpDistance;
	private int angle;
    private Vector2 force;
	int maxAngle = 45;
	int angleStep = 1;
	float gravity = 1;
	private float isTop = 1.0f;
	Quaternion startingDrillRotation;

	protected override void Awake() {
		base.Awake();

		// Every child collider becomes a trigger, so the buried tank does not collide physically.
		Collider2D[] colliders = GetComponentsInChildren<Collider2D>();
		foreach (Collider2D collider in colliders) {
			collider.isTrigger = true;
		}
		foreach (Rigidbody2D rigidBody in rigidBodies) {
			rigidBody.isKinematic = true;
		}
		mainBody = GetComponent<Rigidbody2D> ();
		startingDrillRotation = drillBody.transform.localRotation;
	}

	protected override void OnEnable() {
		base.OnEnable();

		angle = 0;
		jumpDistance = UnityEngine.Random.Range(7f, 25f);
		// Picks a random launch. Case 3 is straight up with a 90-degree tilt at double speed.
		// Gravity, maxAngle and angleStep start from their defaults in every life.
		maxAngle = 45;
		angleStep = 1;
		gravity = 1;
		// Example: case 2 gives an impulse of (-200, 1000) / 5 = (-40, 200) with gravity scale 2.
		switch (Random.Range (0, 4)) {
			case 0:
			force = new Vector2(-200, 600);
			break;
			case 1:
			force = new Vector2 (-200, 800);
			break;
			case 2:
			force = new Vector2 (-200, 1000);
			gravity = 2;
			break;
			case 3:
			force = new Vector2 (0, 1200);
			maxAngle = 90;
			angleStep = 2;
			gravity = 2;
			break;
		}
		// Applied again after base.OnEnable, which may restore the flags recorded before Awake
		// made the bodies kinematic.
		foreach (Rigidbody2D rigidBody in rigidBodies) {
			rigidBody.isKinematic = true;
		}
		drillBody.transform.localRotation = startingDrillRotation;
	}

	protected override void Update()
	{
		base.Update();

		// The angle passes maxAngle only once the launch has incremented it, so the drill is aimed
		// only in flight, along the velocity plus 190 degrees.
		if (angle > maxAngle) {
			drillBody.transform.rotation = Quaternion.Euler (0, 0, Mathf.Atan2(mainBody.velocity.y, mainBody.velocity.x) * Mathf.Rad2Deg  + 190);
		}

		if (attack && enemyManager.player && !destroyed) {
			if (transform.position.x - enemyManager.player.transform.position.x <= jumpDistance) {
				// Tilts by angleStep each frame. With the default step of 1 and a limit of 45,
				// launch comes after 45 frames; case 3 reaches 90 in 45 steps of 2.
				if (angle < maxAngle)
				{
					TankRigidbody.transform.Rotate(0, 0, -angleStep * isTop);
					angle += angleStep;
				}
				else if (angle == maxAngle)
				{
					foreach (Rigidbody2D rigidBody in rigidBodies) {
						rigidBody.isKinematic = false;
					}
					mainBody.gravityScale = gravity;
					// The force is divided by 5. Case 0 gives (-40, 120).
					mainBody.AddForce(force / 5, ForceMode2D.Impulse);
					angle++;
					AudioManager.PlaySound(TankRigidbody.position, "enemy_mole_tank", false);
				}
			}
		}

	}

	public override void TakeDamage(float damage)
	{
		// Damage counts from an angle of 35, or once attack is cleared. Die needs only 25, so
		// between 25 and 34 only a direct Die call kills the tank.
		if (angle >= 35 || !attack)
			base.TakeDamage(damage);
	}

	public override bool Die()
	{
		if (angle >= 25 || !attack)
			return base.Die();
		else
			return false;
	}
}
