/*
 * Enemy bomb with HP 0.1 that dies once it is 16 units left of the camera, and that calls Explode
 * before the base behaviour on every hit, damage and death.
 */
using UnityEngine;

public class EnemyBomb : Bullet {
    protected override void Awake() {
        destroyIfOffScreen = false;
        HP = .1f;

        base.Awake();
    }
    protected override void Update() {
        if (CameraScript.Instance.transform.position.x - transform.position.x >= 16f) {
            Die();
        }
        base.Update();
    }
    protected override void Effect(Collider2D collider, bool isTrigger) {
        Explode();
        base.Effect(collider, isTrigger);
    }
	public override void TakeDamage()
    {
        Explode();
        base.TakeDamage();
    }
    public override bool Die () {
        Explode();
        return base.Die ();   
	}
}
