/*
 * Shooting tank that sets its attack interval to 2 after base setup.
 */
using UnityEngine;

public class EnemyMissileTank : EnemyShootingTank {
	protected override void Awake()
	{
		base.Awake();
		atackInterval = 2;
	}
}
