/*
 * Tank that fires from a randomly chosen spawner at random waits of 0.5 to 2.4 s, for as long as
 * attack stays true. A shot is fired only while the game state is GAME.
 */
using UnityEngine;
using System.Collections;

public class EnemyShootingTank : EnemyTank {
	public Transform[] bulletSpawners;
	private GameObject bullet;
	protected float atackInterval = 2;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnEnable() {
		base.OnEnable();
		StopCoroutine (IntervalAttack ());
		// Unity stops a GameObject's coroutines when it is deactivated, so each enable begins a
		// fresh firing loop.
		StartCoroutine (IntervalAttack ());
	}

	IEnumerator IntervalAttack() {
		while (attack) {
			// The integer range 5 to 24 divided by 10 gives waits of 0.5 to 2.4 s.
			yield return new WaitForSeconds (Random.Range (5, 25)/10f);
			// Checked again after the wait, because a mass effect may have cleared attack during
			// it. A false attack ends the loop until the next enable.
			if (attack && PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME) {
				Attack();
			}
		}
	}

	public override void Attack()
	{
		int spawnerIndex = Random.Range(0, bulletSpawners.Length);

		if (enemyType.Equals (EnemyManager.EnemyType.MISSILE_TANK)) {
			bullet = ProjectileManager.Spawn<GameObject>(BulletType.EnemyMissile, bulletSpawners[spawnerIndex].position, bulletSpawners[spawnerIndex].rotation);
			// Missile launch pushes the spawner's parent body right with an impulse of 10.
			bulletSpawners[spawnerIndex].parent.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 10, ForceMode2D.Impulse);
			AudioManager.PlaySound(TankRigidbody.position, "enemy_missile_launch", false);
		} else {
			bullet = ProjectileManager.Spawn<GameObject>(BulletType.EnemyDefault, bulletSpawners[spawnerIndex].position, bulletSpawners[spawnerIndex].rotation);
			if (enemyType.Equals (EnemyManager.EnemyType.MINI_SHOOTING_TANK)) {
				// Mini tanks shrink both the shell and its particles to 40%.
				bullet.transform.localScale = new Vector3 (0.4f, 0.4f, 1);
				bullet.GetComponentInChildren<ParticleSystem> ().startSize *= 0.4f;
			}
			AudioManager.PlaySound(TankRigidbody.position, "shoot_std_shell", false);
		}
	}
}
