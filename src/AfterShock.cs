/*
 * Finds a row of ground points ahead of the player with downward rays. It then walks those points
 * one at a time, 0.05 seconds apart. At each point it spawns a rock effect and calls Die on the
 * DestroyableObject parent of any enemy or enemy-bullet collider in a 3 by 3 box. Awake fills the
 * point list before starting the coroutine. The object is destroyed after 5 seconds, which also
 * stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AfterShock : MonoBehaviour
{
	List<Vector2> shockPoints;
	int raycount = 10;
	Vector2 collisionBoxSize = new Vector2(3, 3);
	float delay = 0.05f;

	/// <summary>
	/// The ray count starts at 10 and is halved when SMASH isn't unlocked, then scaled by 1.5 for a
	/// large player: 10 becomes 15, and 5 becomes 7 because the cast truncates 7.5.
	/// </summary>
	void Awake()
	{
		shockPoints = new List<Vector2>();
		Vector3 rayOffset = new Vector3(3, 10);
		if (PlayerData.powerUpsData[PowerUpData.PowerUpType.SMASH].UnlockedLevel < 1)
		{
			raycount = raycount / 2;
		}

		if (PersistentSingleton<GameManager>.Instance.Player.MushroomScale > 1)
		{
			raycount = (int)(raycount * 1.5f);
		}

		for (int i = 0; i < raycount; i++)
		{
            // Points start 3 units ahead and 10 up, spaced 2 apart; a ray that misses the ground
            // gives no point.
            var hit = Physics2D.Raycast(PersistentSingleton<GameManager>.Instance.Player.transform.position + rayOffset, Vector2.down, 50, 1 << LayerMask.NameToLayer("GROUND"));
            if (hit.collider != null)
                shockPoints.Add(hit.point);
			rayOffset.x += 2;
		}

		StartCoroutine(ApplyShock());
		// Destruction is scheduled here rather than when the coroutine ends, so the object lives 5
		// seconds however long the shock takes.
		Destroy(gameObject, 5);
	}

	IEnumerator ApplyShock()
	{
		for (int i = 0; i < raycount; i++)
		{
			var explosion = Instantiate(PersistentSingleton<EffectsManager>.Instance.SmashRocks, shockPoints[i], Quaternion.identity);
			// Each rock effect takes this object's scale, so a scaled aftershock spawns scaled
			// rocks.
			explosion.transform.localScale = transform.localScale;

			// The box is unrotated (angle 0), and the mask ORs the enemy and enemy-bullet layers
			// so both are hit in one query.
			var collidedEnemies = Physics2D.OverlapBoxAll(shockPoints[i], collisionBoxSize, 0, 1 << LayerMask.NameToLayer("ENEMY") | 1 << LayerMask.NameToLayer("ENEMY_BULLET"));
			for (int j = 0; j < collidedEnemies.Length; j++)
			{
                var dyingObject = collidedEnemies[j].GetComponentInParent<DestroyableObject>();
                if (dyingObject != null)
                {
                    dyingObject.Die();
                }
			}

			// This wait spaces out the points, so the shock travels along the row instead of
			// striking all points in one frame.
			yield return new WaitForSeconds(delay);
		}
	}

	void Update()
	{

	}
}
