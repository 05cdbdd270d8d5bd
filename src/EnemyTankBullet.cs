/*
 * Tank shell that is pushed once along its z rotation with force speed when enabled, and that
 * turns to face its velocity on each physics step.
 */
using UnityEngine;

public class EnemyTankBullet : Bullet {
    private Rigidbody2D rigidBody;
    public float speed = 1200;

    protected override void Awake() {
        base.Awake();
        rigidBody = GetComponent<Rigidbody2D>();
    }
    protected override void OnEnable() {
        base.OnEnable();
        Vector3 fwd = Quaternion.AngleAxis(transform.rotation.eulerAngles.z, Vector3.forward) * Vector3.right;

        rigidBody.AddForce(fwd * speed);
    }
    protected void FixedUpdate() {
        // When x velocity is zero, the current rotation is kept.
        if (rigidBody.velocity.x != 0)
        {
            rigidBody.rotation = Mathf.Atan2(rigidBody.velocity.y, rigidBody.velocity.x) * 180 / Mathf.PI;
        }
    }
	public override bool Die () {
        return base.Die();
	}
}
