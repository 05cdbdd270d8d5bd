/*
 * Reports the chassis's trigger contacts with ENEMY-layer colliders to the player tank, using the
 * repeat filter kept in the player's lastCollider.
 */
using UnityEngine;

public class Chassis : MonoBehaviour
{
	PlayerTank player;

	void Awake()
	{
		player = FindObjectOfType<PlayerTank> ();
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (player.lastCollider == null || player.lastCollider != collider)
		{
			player.lastCollider = collider;
			if (collider.gameObject.layer == LayerMask.NameToLayer ("ENEMY")) 
			{
				// The first argument is true only for non-Spikes colliders while
				// distanceFromGround is at least zero.
				player.Collision(!collider.tag.Equals("Spikes") && 
						player.distanceFromGround >= 0, collider.transform.root.gameObject.GetComponent<Enemy>());
			}

		}
	}
}
