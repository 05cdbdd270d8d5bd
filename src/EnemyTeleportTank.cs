/*
 * Tank that acts once per life when the player comes within spawnDistanceFromPlayer. It plays
 * particles and a sound, then after spawnDelay asks the manager to create an enemy of a random
 * type from spawnedEnemies at spawnTransform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyTeleportTank : Enemy {
	public Transform spawnTransform;
	public ParticleSystem spawnParticles;
	public List<EnemyManager.EnemyType> spawnedEnemies;
	private bool atacked;

	public float spawnDelay = 1.5f;
	public float spawnDistanceFromPlayer = 15;
	public float spawnDistanceRandomOffset = 1;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Each life gets 15 plus a random amount up to spawnDistanceRandomOffset.
		spawnDistanceFromPlayer = 15 + Random.Range(0, spawnDistanceRandomOffset);
		atacked = false;
	}

	protected override void Update()
	{
		base.Update();

		if (!attack || enemyManager.player == null || destroyed) {
			return;
		}

		if (gameObject.activeInHierarchy)
		{
			// The coroutine sets atacked before its first yield, so the sound and the spawn are
			// triggered once per life.
			if (transform.position.x - enemyManager.player.transform.position.x <= spawnDistanceFromPlayer && ! atacked) {
				StartCoroutine(SpawnTank());
				AudioManager.PlaySound(transform.position, "enemy_teleport_in", false);
			}
		}
	}

	IEnumerator SpawnTank()
	{
		atacked = true;
		spawnParticles.Play();
		yield return new WaitForSeconds(spawnDelay);
		// With no list assigned, only the particles play and nothing is created.
		if (spawnedEnemies != null) {
			enemyManager.CreateEnemy(spawnedEnemies[UnityEngine.Random.Range(0, spawnedEnemies.Count)], spawnTransform.position, true);
		}
	}
}
