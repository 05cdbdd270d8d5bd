using UnityEngine;

/// <summary>
/// Power-up pickup placed ahead of the tank. Touching it starts its power-up at the unlocked level.
/// </summary>
public class PowerUpPickup : Interactable
{
    public PowerUpData.PowerUpType type;

    public override void Touch()
    {
        // Several player colliders can enter in the same frame; only the first touch counts.
        if (!Touched)
        {
            Singleton<PowerUpsManager>.Instance.ApplyPowerUp(type, PlayerData.powerUpsData[type].UnlockedLevel, false);
            Instantiate(PersistentSingleton<EffectsManager>.Instance.PowerupCollectedFx, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
        base.Touch();
    }
}
