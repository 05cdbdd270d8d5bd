/*
 * A bomb that hits any non-magnetic trigger and then damages the root DestroyableObject unless the
 * collider is tagged Armor. It spawns a new visible bomb explosion whose end scale comes from the
 * BOMBARD power-up, shakes the camera and damages itself.
 */
using UnityEngine;

/// <summary>
/// Drop bomb.
/// </summary>
public class DropBomb : Bullet {
    protected override void Awake() {
        base.Awake();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Each enable multiplies the current scale by the player's MushroomScale and sets damage
        // to 2.
        transform.localScale *= PersistentSingleton<GameManager>.Instance.Player.MushroomScale;
		damageAmount = 2;
	}
    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer != LayerMask.NameToLayer("MAGNETIC"))
        {
            DestroyableObject destroyableObject = collider.transform.root.GetComponent<DestroyableObject>();

            if (destroyableObject != null && !collider.tag.Equals("Armor"))
            {
                destroyableObject.TakeDamage(damageAmount);
            }
            Explosion dropBombExplosion = Instantiate(PersistentSingleton<ResourcesManager>.Instance.explosion).GetComponent<Explosion>();
            dropBombExplosion.Initialize(this.transform.position, 1, PlayerData.powerUpsData[PowerUpData.PowerUpType.BOMBARD].CurrentSpecialValue(), 0.2f, true, Explosion.ExplosionType.BOMB);
			CameraScript.Shake (0.002f, 0.1f);
            TakeDamage();
        }
    }
}
