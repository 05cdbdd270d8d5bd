/*
 * Truck that hops in FixedUpdate. After jumpInterval seconds near the ground, it applies an upward
 * impulse with x motion and rotation frozen. Once it comes back within 1.36 of the ground, it
 * frees x and restarts the timer.
 */
using UnityEngine;

public class EnemyJumpingTruck : EnemyTank {
	private float jumpForce = 80;
	private float jumpInterval = 1.5f;
	private float lastJumpTime;
	private bool jump;

	protected override void Awake()
	{
		base.Awake();
		// Set after base Awake, so it replaces any center of mass that EnemyTank gave the same
		// body.
		TankRigidbody.centerOfMass = new Vector2(0, -3);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		jump = false;
		lastJumpTime = Time.time;
	}

	public override void Initialize(EnemyManager manager, EnemyManager.EnemyType type)
	{
		base.Initialize(manager, type);
	}

	protected override void Update()
	{
		base.Update();
	}

	void FixedUpdate()
	{
		if (attack &&! jump) {
			if (Time.time - lastJumpTime >= jumpInterval && DistanceFromGround <= 1.3f)
			{
				jump = true;
				TankRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;
				TankRigidbody.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
				AudioManager.PlaySound(TankRigidbody.position, "enemy_jumping_jump", false);
			}
		}
		else if (jump && DistanceFromGround <=1.36f){
			TankRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
			jump = false;
			lastJumpTime = Time.time;
		}
	}
}
