using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the power-ups active on the player with their remaining time, turns their effects on and
/// off in PlayerTank, places pickups ahead of the tank during a run and answers the unlock
/// questions of the menu and the summary.
/// </summary>
public class PowerUpsManager : Singleton<PowerUpsManager>
{
    /// <summary>
    /// Active power-ups, oldest first. activePowerUpTimes holds the remaining seconds of the entry
    /// with the same index.
    /// </summary>
    [HideInInspector] public List<PowerUpData.PowerUpType> activePowerUps = new List<PowerUpData.PowerUpType>();
    [HideInInspector] public List<float> activePowerUpTimes = new List<float>();

    /// <summary>
    /// Enemies lifted by the mass effect gun. EnemyManager takes them out again on death, or counts
    /// them as kills when they leave the screen.
    /// </summary>
    public HashSet<Enemy> objectsHitByMEGun = new HashSet<Enemy>();

    /// <summary>
    /// Distance between two pickups along the level.
    /// </summary>
    [Header("Pickups")]
    public float spawnInterval = 80f;

    private bool generating;
    private bool firstSpawn;
    private float nextSpawnDistance;
    private Vector3 playerScale = Vector3.one;
    private List<PowerUpLevelData> sortedPowerupLevelData;

    /// <summary>
    /// Every level of every power-up, ordered by the lifetime intel that unlocks it. Levels with the
    /// same requirement keep their data order.
    /// </summary>
    public List<PowerUpLevelData> SortedPowerupLevelData
    {
        get
        {
            if (sortedPowerupLevelData == null)
            {
                sortedPowerupLevelData = PlayerData.powerUpsData.Values.SelectMany(s => s.levelData).OrderBy(s => s.RequiredIntel).ToList();
            }
            return sortedPowerupLevelData;
        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    void Update()
    {
        if (PersistentSingleton<GameManager>.Instance.state != GameManager.GameState.GAME) return;

        // Timers run on scaled time, so a pause or a tutorial (timeScale 0) stops them.
        for (int i = activePowerUps.Count - 1; i >= 0; i--)
        {
            activePowerUpTimes[i] -= Time.deltaTime;
            if (activePowerUpTimes[i] <= 0)
            {
                RemovePowerUp(activePowerUps[i]);
                ShowEndAnimation();
            }
        }

        if (generating)
        {
            UpdateSpawning();
        }
    }

    /// <summary>
    /// Index in SortedPowerupLevelData of the first level not yet reached by lifetime intel, or -1
    /// when every level is unlocked.
    /// </summary>
    public int GetNextPowerupIndex()
    {
        return SortedPowerupLevelData.FindIndex(s => s.RequiredIntel > PlayerData.TotalStatistics.intelCollected);
    }

    /// <summary>
    /// The levels passed when lifetime intel went from fromIntel to toIntel, followed by the next
    /// level to reach. Empty when everything was unlocked before. The last entry is marked isLast
    /// when it was passed and nothing is left to unlock.
    /// </summary>
    public static List<PowerUpUnlockData> GetPowerupsBetween(int fromIntel, int toIntel)
    {
        List<PowerUpLevelData> levels = Instance.SortedPowerupLevelData;
        List<PowerUpUnlockData> result = new List<PowerUpUnlockData>();

        for (int i = 0; i < levels.Count; i++)
        {
            int unlockValue = levels[i].RequiredIntel;
            if (unlockValue <= fromIntel) continue;

            int previousValue = i == 0 ? 0 : levels[i - 1].RequiredIntel;
            int startValue = Mathf.Max(fromIntel, previousValue);
            int endValue = Mathf.Min(toIntel, unlockValue);
            // Levels sharing a requirement give a zero range; such an entry counts as complete.
            float range = unlockValue - previousValue;

            PowerUpUnlockData data = new PowerUpUnlockData();
            data.powerup = levels[i].PowerUpData;
            data.powerupLevel = levels[i].Level - 1;
            data.unlockValue = unlockValue;
            data.previousValue = previousValue;
            data.startValue = startValue;
            data.endValue = endValue;
            data.startProgress = range > 0 ? Mathf.Clamp01((startValue - previousValue) / range) : 1;
            data.currentProgress = range > 0 ? Mathf.Clamp01((endValue - previousValue) / range) : 1;
            result.Add(data);

            // The first level not reached is the next target, and the list ends with it.
            if (unlockValue > toIntel) break;

            data.isLast = i == levels.Count - 1;
        }

        return result;
    }

    /// <summary>
    /// Starts a power-up, or gives an active one its full time again. A locked power-up (level -1)
    /// is not applied. With disableTutorial the first-pickup tutorial is neither shown nor marked
    /// as seen (the booster uses it at the start of a run).
    /// </summary>
    public void ApplyPowerUp(PowerUpData.PowerUpType type, int level, bool disableTutorial)
    {
        if (level < 0) return;

        PowerUpData data = PlayerData.powerUpsData[type];
        int index = activePowerUps.IndexOf(type);

        if (index >= 0)
        {
            activePowerUpTimes[index] = data.CurrentDuration();
        }
        else
        {
            // The HUD has maxPowerUpsCount slots, so the oldest power-up makes room.
            if (activePowerUps.Count >= PlayerData.maxPowerUpsCount)
            {
                RemovePowerUp(activePowerUps[0]);
            }

            activePowerUps.Add(type);
            activePowerUpTimes.Add(data.CurrentDuration());
        }

        SetEffect(type, true);

        HUDScreen hudScreen = ScreenManager.GetScreen<HUDScreen>();
        hudScreen.UpdatePowerUps();

        // Checked before ShowPowerUpName, which marks the tutorial as seen.
        if (!disableTutorial && PersistentSingleton<GameManager>.Instance.settings.Tutorials && PlayerData.PowerUpTutorial[type] == 0)
        {
            ScreenManager.GetScreen<PowerUpTutorialScreen>().ShowTutorial(data);
        }

        hudScreen.ShowPowerUpName(data, disableTutorial);
    }

    /// <summary>
    /// Ends a power-up after delay seconds. With no delay it ends at once, before the first yield,
    /// and ending a power-up that is not active does nothing.
    /// </summary>
    public IEnumerator DisablePowerUp(PowerUpData.PowerUpType type, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        RemovePowerUp(type);
    }

    public static void StartGeneratingPowerUps()
    {
        Instance.generating = true;
        Instance.firstSpawn = true;
    }

    private void RemovePowerUp(PowerUpData.PowerUpType type)
    {
        int index = activePowerUps.IndexOf(type);
        if (index < 0) return;

        activePowerUps.RemoveAt(index);
        activePowerUpTimes.RemoveAt(index);

        SetEffect(type, false);

        ScreenManager.GetScreen<HUDScreen>().UpdatePowerUps();
    }

    /// <summary>
    /// Turns a power-up's effect on or off on the player. Values come from the unlocked level's
    /// special value.
    /// </summary>
    private void SetEffect(PowerUpData.PowerUpType type, bool active)
    {
        PlayerTank player = PersistentSingleton<GameManager>.Instance.Player;
        // The tank is gone after its death; its effects go with it.
        if (player == null) return;

        float value = PlayerData.powerUpsData[type].CurrentSpecialValue();

        switch (type)
        {
            case PowerUpData.PowerUpType.DOUBLE_JUMP:
                player.maxJumpCount = active ? 2 : 1;
                player.EnableDoubleJumpFX(active);
                if (!active)
                {
                    player.EnableDoubleJumpFX(false, true);
                }
                break;
            case PowerUpData.PowerUpType.BALLOONS:
                player.activeBaloons = active;
                break;
            case PowerUpData.PowerUpType.SMASH:
                player.activeSmash = active;
                break;
            case PowerUpData.PowerUpType.BOMBARD:
                player.activeDropBomb = active;
                break;
            case PowerUpData.PowerUpType.BIG_BULLET:
                player.activeBigBullet = active;
                break;
            case PowerUpData.PowerUpType.RAPID_FIRE:
                player.rapidFire = active ? value : 0;
                if (!active)
                {
                    for (int i = 0; i < player.rapidAlfa.Count; i++)
                    {
                        player.rapidAlfa[i] = 0;
                        player.rapidPenality[i] = false;
                    }
                }
                break;
            case PowerUpData.PowerUpType.MULTI_BARREL:
                player.NumberOfBarrels = active ? (int)value : 1;
                break;
            case PowerUpData.PowerUpType.MASS_EFFECT:
                player.ActiveMassEffectGun = active;
                if (!active)
                {
                    AudioManager.StopLoopingSound("powerup_mass_effect_charge");
                }
                break;
            case PowerUpData.PowerUpType.LASER:
                player.EnableLaser(active);
                break;
            case PowerUpData.PowerUpType.GUNBLADE:
                player.GunBlade = active;
                break;
            case PowerUpData.PowerUpType.FORCE_FIELD:
                if (active)
                {
                    player.shieldLife = value;
                }
                // The setter plays the break effect when the field goes off.
                if (player.ForceField != active)
                {
                    player.ForceField = active;
                }
                break;
            case PowerUpData.PowerUpType.MUSHROOM:
                // MushroomScale only rescales the effects, so the body is scaled here. Its normal
                // scale is kept from before the growth.
                if (active && player.MushroomScale <= 1)
                {
                    playerScale = player.transform.localScale;
                }
                Instantiate(PersistentSingleton<EffectsManager>.Instance.MushroomFx, player.transform.position, Quaternion.identity);
                player.MushroomScale = active ? value : 1;
                player.transform.localScale = playerScale * player.MushroomScale;
                break;
            case PowerUpData.PowerUpType.DASH:
                // PlayerTank reads DASH straight from activePowerUps.
                break;
        }
    }

    private void ShowEndAnimation()
    {
        PlayerTank player = PersistentSingleton<GameManager>.Instance.Player;
        if (player == null) return;

        Instantiate(PersistentSingleton<ResourcesManager>.Instance.PowerupEndAnimation, player.fxCenter.position, Quaternion.identity, player.fxCenter);
    }

    #region Pickups
    private void UpdateSpawning()
    {
        // The first pickup is placed one interval after the distance at which play starts.
        if (firstSpawn)
        {
            nextSpawnDistance = PlayerData.currentDistance + spawnInterval;
            firstSpawn = false;
        }

        // Same window as the checkpoints: 15 to 30 units ahead. A missed ground hit is retried on
        // the next frame until the spot falls behind the window.
        if (nextSpawnDistance < PlayerData.currentDistance + 15)
        {
            nextSpawnDistance += spawnInterval;
        }
        else if (nextSpawnDistance < PlayerData.currentDistance + 30)
        {
            if (SpawnPickup(nextSpawnDistance))
            {
                nextSpawnDistance += spawnInterval;
            }
        }
    }

    private bool SpawnPickup(float distance)
    {
        List<PowerUpData.PowerUpType> types = GlobalSettings.DebugSpawnList;
        if (types == null || types.Count == 0)
        {
            types = PlayerData.powerUpsData.Values.Where(s => s.UnlockedLevel >= 0).Select(s => s.type).ToList();
        }
        // Nothing unlocked yet: the spot is skipped.
        if (types.Count == 0) return true;

        // Distances are displayed distances; the ground is found the way checkpoints find it.
        Vector2 point;
        float angle;
        if (!Singleton<InteractablesManager>.Instance.GetPointOnGround(distance - PlayerData.startCheckpointPosition, out point, out angle)) return false;

        GameObject pickup = Instantiate(PersistentSingleton<ResourcesManager>.Instance.PowerupPickup, point + Vector2.up * 1.5f, Quaternion.identity);
        pickup.GetComponent<PowerUpPickup>().type = types[Random.Range(0, types.Count)];
        return true;
    }
    #endregion
}
