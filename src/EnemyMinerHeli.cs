using UnityEngine;
using System.Collections;

public class EnemyMinerHeli : Enemy {
	private bool activeAtack;
	Transform mineSpawner;
	Vector3 pos;

	protected override void Awake()
	{
		base.Awake();
		// Expects a child named MineSpawner; if it is missing, DropMine fails.
		mineSpawner = gameObject.transform.Find ("MineSpawner");
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		activeAtack = false;
	}

	IEnumerator DropMine() {
		// Started once per life, because activeAtack is reset only on enable. It keeps dropping a
		// mine every 3 s until the heli is destroyed.
		while (! destroyed) {
			yield return new WaitForSeconds (3);
			GameObject mine = GameObject.Instantiate (PersistentSingleton<ResourcesManager>.Instance.mine);
			mine.transform.position = mineSpawner.position;
		}
	}

	protected override void Update()
	{
		base.Update();

		if (!attack || enemyManager.player == null || destroyed) {
			return;
		}

		pos = transform.position;

		// Holds the heli 8.8 units above the ground.
		pos.y += 8.8f - DistanceFromGround;
		if (transform.position.x - enemyManager.player.transform.position.x <= 10) {
			// Within 10 units, the heli stays 10 units ahead of the player.
			pos.x = enemyManager.player.transform.position.x + 10;
			if (!activeAtack) {
				activeAtack = true;
				StartCoroutine (DropMine ());
			}
		}
		transform.position = pos;
	}

}
