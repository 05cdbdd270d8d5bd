using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The player's progress. Instance members hold per-level progress, unlocks, purchases and the
/// ad / rater fields; statics hold the lifetime statistics, achievements, power-ups and the values
/// of the current run. Everything loads once, at the first Awake, and SaveAllData writes what
/// persists to PlayerPrefs. "TimesLaunched" and "SettingsData" belong to GameManager.
/// </summary>
public class PlayerData : PersistentSingleton<PlayerData>
{
    #region Statics
    public static LifetimeStatistics TotalStatistics;
    public static CommonTypes.FlagMask<Achievements.AchievementType> CompletedAchievements;
    /// <summary>
    /// Power-ups in PowerUpsData sheet order.
    /// </summary>
    public static Dictionary<PowerUpData.PowerUpType, PowerUpData> powerUpsData;
    /// <summary>
    /// 1 once the power-up's tutorial was shown, else 0.
    /// </summary>
    public static Dictionary<PowerUpData.PowerUpType, int> PowerUpTutorial;
    /// <summary>
    /// Frames each enemy type was seen near the camera; the enemy introduction shows at 1.
    /// </summary>
    public static Dictionary<EnemyManager.EnemyType, int> SeenEnemyTypes;
    public static TankRider.Type TankRiderType;
    public static int maxPowerUpsCount = 3;
    #endregion

    #region Current run
    // Set to zero at every scene load, so each run starts from zero.
    public static int intelCollected;
    public static int currentDistance;
    public static float currentFloatDistance;
    public static int currentTraveledDistance;
    public static int currentCheckpointsInaRow;
    public static int previousBestDistance;
    public static int startCheckpointIndex;
    public static float startCheckpointPosition;
    public static float startDistance;
    public static int timeInAir;
    #endregion

    public Dictionary<Level, int> TopDistance;
    /// <summary>
    /// The checkpoint each level restarts from; the last index means the level is finished.
    /// </summary>
    public Dictionary<Level, int> CheckpointIndex;
    public Dictionary<Level, UnlockState> LevelUnlockStates;
    /// <summary>
    /// 1 for an owned rider, else 0.
    /// </summary>
    public Dictionary<TankRider.Type, int> UnlockedRiders;
    /// <summary>
    /// Tiers in TankTiersData sheet order.
    /// </summary>
    public List<TankTier> TankTierList;
    public int Coins;
    /// <summary>
    /// Best distance since launch; not saved.
    /// </summary>
    public int TodaysBest;
    public bool PermanentBoostMode;
    public DateTime LastRewardedAdTime;
    public DateTime LastRateReminderTime;
    public bool AppRated;
    /// <summary>
    /// -1 until the ad tutorial has been shown.
    /// </summary>
    public int AdsPlayed;
    public bool IntelTutorialShown;
    public SocialStatus SocialStatus;

    public int CurrentLevelCheckpointIndex
    {
        get { return CheckpointIndex[LevelManager.CurrentLevel]; }
        set { CheckpointIndex[LevelManager.CurrentLevel] = value; }
    }

    public CheckpointData CurrentLevelCheckpoint
    {
        get { return LevelManager.Checkpoints[CurrentLevelCheckpointIndex]; }
    }

    public override void Awake()
    {
        // Loading runs before base.Awake, and only while no instance exists, so a duplicate object
        // does not overwrite the live data with the saved one.
        if (Instance == null)
        {
            LoadPowerUpsData();
            LoadTankTiers();
            SetDefaults();
            LoadData();
            UpdatePowerUpLevels();
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        base.Awake();
    }

    /// <summary>
    /// Every run starts with a scene load (restart and back to menu both reload), so the run
    /// values start again from zero, and power-up levels catch up with the intel of the last run
    /// only after its summary was shown.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        ResetRun();
        UpdatePowerUpLevels();
    }

    public void AddIntel(int amount, Vector3 position)
    {
        intelCollected += amount;
        TotalStatistics.intelCollected += amount;

        WorldSpacePopupManager.ShowIntelCounter(amount, position);
    }

    /// <summary>
    /// Clears the progress in memory: distances, checkpoints, level unlocks, statistics,
    /// achievements, seen enemies and tutorials. Purchases, the chosen rider, the sign-in state,
    /// the ad and rater times and the settings stay. The next SaveAllData writes the reset.
    /// </summary>
    public void ResetAllData()
    {
        ResetProgress();
        UpdatePowerUpLevels();
    }

    public void ProcessPermanentBoostUnlock()
    {
        PermanentBoostMode = true;
        SaveAllData();
    }

    public void DisablePermaBoost()
    {
        PermanentBoostMode = false;
        SaveAllData();
    }

    /// <summary>
    /// The product id is the rider's ID (its TankRidersData row key).
    /// </summary>
    public void ProcessTankRiderUnlock(string productId)
    {
        foreach (TankRiderData data in PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList.Values)
        {
            if (data.ID == productId)
            {
                UnlockedRiders[data.RiderType] = 1;
            }
        }
        SaveAllData();
    }

    #region Defaults
    void SetDefaults()
    {
        ResetProgress();

        UnlockedRiders = NewTable<TankRider.Type>();
        TankRiderType = TankRider.Type.DEFAULT;
        PermanentBoostMode = false;
        LastRewardedAdTime = DateTime.MinValue;
        LastRateReminderTime = DateTime.MinValue;
        AppRated = false;
        SocialStatus = SocialStatus.LoggedOut;
    }

    void ResetProgress()
    {
        TopDistance = NewTable<Level>();
        CheckpointIndex = NewTable<Level>();
        // Industrial and Tundra are open from the start; finishing either unlocks Swamp.
        LevelUnlockStates = new Dictionary<Level, UnlockState>
        {
            { Level.Industrial, UnlockState.Unlocked },
            { Level.Tundra, UnlockState.Unlocked },
            { Level.Swamp, GameManager.UNLOCKALL ? UnlockState.Unlocked : UnlockState.Locked }
        };
        TodaysBest = 0;
        AdsPlayed = -1;
        IntelTutorialShown = false;

        TotalStatistics = new LifetimeStatistics();
        CompletedAchievements = new CommonTypes.FlagMask<Achievements.AchievementType>();
        SeenEnemyTypes = NewTable<EnemyManager.EnemyType>();
        PowerUpTutorial = NewTable<PowerUpData.PowerUpType>();

        ResetRun();
    }

    static void ResetRun()
    {
        intelCollected = 0;
        currentDistance = 0;
        currentFloatDistance = 0;
        currentTraveledDistance = 0;
        currentCheckpointsInaRow = 0;
        previousBestDistance = 0;
        startCheckpointIndex = 0;
        startCheckpointPosition = 0;
        startDistance = 0;
        timeInAir = 0;
    }

    /// <summary>
    /// A table with every value of the enum T, each at 0, in enum order.
    /// </summary>
    public static Dictionary<T, int> NewTable<T>()
    {
        var table = new Dictionary<T, int>();
        foreach (T key in Enum.GetValues(typeof(T)))
        {
            table[key] = 0;
        }
        return table;
    }
    #endregion

    #region Sheets
    /// <summary>
    /// PowerUpsData: one row per power-up level, the levels of a power-up in order. Columns after
    /// the key: 0 type, 1 name ref, 2 description ref, 3 tutorial ref, 4 icon, 5 required intel,
    /// 6 duration, 7 special value. Name and tutorial come from the power-up's first row.
    /// </summary>
    static void LoadPowerUpsData()
    {
        powerUpsData = new Dictionary<PowerUpData.PowerUpType, PowerUpData>();
        foreach (var row in SheetManager.Dictionaries["PowerUpsData"])
        {
            var type = (PowerUpData.PowerUpType)Enum.Parse(typeof(PowerUpData.PowerUpType), row.Value[0]);
            PowerUpData data;
            if (!powerUpsData.TryGetValue(type, out data))
            {
                data = new PowerUpData
                {
                    type = type,
                    name = SheetManager.GetTextFromReference(row.Value[1]),
                    tutorialText = SheetManager.GetTextFromReference(row.Value[3]),
                    levelData = new List<PowerUpLevelData>()
                };
                powerUpsData.Add(type, data);
            }

            data.levelData.Add(new PowerUpLevelData
            {
                PowerUpData = data,
                Type = type,
                Level = data.levelData.Count + 1,
                Description = SheetManager.GetTextFromReference(row.Value[2]),
                IconName = row.Value[4],
                RequiredIntel = int.Parse(row.Value[5]),
                Duration = float.Parse(row.Value[6], CultureInfo.InvariantCulture),
                SpecialValue = float.Parse(row.Value[7], CultureInfo.InvariantCulture)
            });
        }
    }

    /// <summary>
    /// TankTiersData: column 0 is the number of power-up levels in the tier. The counts add up to
    /// the rows of PowerUpsData.
    /// </summary>
    void LoadTankTiers()
    {
        TankTierList = new List<TankTier>();
        int firstIndex = 0;
        foreach (var row in SheetManager.Dictionaries["TankTiersData"])
        {
            var tier = new TankTier { PowerupCount = int.Parse(row.Value[0]), FirstPowerupIndex = firstIndex };
            firstIndex += tier.PowerupCount;
            TankTierList.Add(tier);
        }
    }

    /// <summary>
    /// A power-up's unlocked level is its last level whose required intel the lifetime intel has
    /// reached; levels require more intel as they go up.
    /// </summary>
    static void UpdatePowerUpLevels()
    {
        foreach (PowerUpData data in powerUpsData.Values)
        {
            data.UnlockedLevel = data.levelData.Count(s => s.RequiredIntel <= TotalStatistics.intelCollected) - 1;
        }
    }
    #endregion

    #region Saving
    /// <summary>
    /// Writes everything that persists. Tables are saved one key per entry, named after the table
    /// and the enum value, e.g. "TopDistance_Swamp".
    /// </summary>
    public void SaveAllData()
    {
        SaveTable("TopDistance", TopDistance);
        SaveTable("CheckpointIndex", CheckpointIndex);
        foreach (var pair in LevelUnlockStates)
        {
            PlayerPrefs.SetInt("LevelUnlockState_" + pair.Key, (int)pair.Value);
        }
        SaveTable("UnlockedRiders", UnlockedRiders);
        PlayerPrefs.SetInt("TankRiderType", (int)TankRiderType);

        PlayerPrefs.SetInt("PermanentBoostMode", PermanentBoostMode ? 1 : 0);
        PlayerPrefs.SetString("LastRewardedAdTime", LastRewardedAdTime.Ticks.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("AdsPlayed", AdsPlayed);
        PlayerPrefs.SetInt("IntelTutorialShown", IntelTutorialShown ? 1 : 0);
        PlayerPrefs.SetInt("AppRated", AppRated ? 1 : 0);
        PlayerPrefs.SetString("LastRateReminderTime", LastRateReminderTime.Ticks.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("SocialStatus", (int)SocialStatus);

        PlayerPrefs.SetInt("Stats_bulletsFired", TotalStatistics.bulletsFired);
        PlayerPrefs.SetInt("Stats_killedEnemies", TotalStatistics.killedEnemies);
        PlayerPrefs.SetInt("Stats_distanceTraveled", TotalStatistics.distanceTraveled);
        PlayerPrefs.SetInt("Stats_jumpsOnEnemies", TotalStatistics.jumpsOnEnemies);
        PlayerPrefs.SetInt("Stats_gunbladeKills", TotalStatistics.gunbladeKills);
        PlayerPrefs.SetInt("Stats_gamesPlayed", TotalStatistics.gamesPlayed);
        PlayerPrefs.SetFloat("Stats_timePlayed", TotalStatistics.timePlayed);
        PlayerPrefs.SetInt("Stats_intelCollected", TotalStatistics.intelCollected);
        SaveTable("Stats_killedEnemiesTypes", TotalStatistics.killedEnemiesTypes);
        SaveTable("Stats_streaks", TotalStatistics.streaks);
        SaveTable("Stats_nemesis", TotalStatistics.nemesis);

        PlayerPrefs.SetString("CompletedAchievements", CompletedAchievements.Mask.ToString(CultureInfo.InvariantCulture));
        SaveTable("SeenEnemyTypes", SeenEnemyTypes);
        SaveTable("PowerUpTutorial", PowerUpTutorial);
    }

    /// <summary>
    /// Reads the saved values over the defaults; a value never saved keeps its default.
    /// </summary>
    void LoadData()
    {
        LoadTable("TopDistance", TopDistance);
        LoadTable("CheckpointIndex", CheckpointIndex);
        foreach (Level level in LevelUnlockStates.Keys.ToList())
        {
            LevelUnlockStates[level] = (UnlockState)PlayerPrefs.GetInt("LevelUnlockState_" + level, (int)LevelUnlockStates[level]);
        }
        LoadTable("UnlockedRiders", UnlockedRiders);
        TankRiderType = (TankRider.Type)PlayerPrefs.GetInt("TankRiderType", (int)TankRiderType);

        PermanentBoostMode = PlayerPrefs.GetInt("PermanentBoostMode", 0) == 1;
        LastRewardedAdTime = LoadDate("LastRewardedAdTime", LastRewardedAdTime);
        AdsPlayed = PlayerPrefs.GetInt("AdsPlayed", AdsPlayed);
        IntelTutorialShown = PlayerPrefs.GetInt("IntelTutorialShown", 0) == 1;
        AppRated = PlayerPrefs.GetInt("AppRated", 0) == 1;
        LastRateReminderTime = LoadDate("LastRateReminderTime", LastRateReminderTime);
        SocialStatus = (SocialStatus)PlayerPrefs.GetInt("SocialStatus", (int)SocialStatus);

        TotalStatistics.bulletsFired = PlayerPrefs.GetInt("Stats_bulletsFired", 0);
        TotalStatistics.killedEnemies = PlayerPrefs.GetInt("Stats_killedEnemies", 0);
        TotalStatistics.distanceTraveled = PlayerPrefs.GetInt("Stats_distanceTraveled", 0);
        TotalStatistics.jumpsOnEnemies = PlayerPrefs.GetInt("Stats_jumpsOnEnemies", 0);
        TotalStatistics.gunbladeKills = PlayerPrefs.GetInt("Stats_gunbladeKills", 0);
        TotalStatistics.gamesPlayed = PlayerPrefs.GetInt("Stats_gamesPlayed", 0);
        TotalStatistics.timePlayed = PlayerPrefs.GetFloat("Stats_timePlayed", 0f);
        TotalStatistics.intelCollected = PlayerPrefs.GetInt("Stats_intelCollected", 0);
        LoadTable("Stats_killedEnemiesTypes", TotalStatistics.killedEnemiesTypes);
        LoadTable("Stats_streaks", TotalStatistics.streaks);
        LoadTable("Stats_nemesis", TotalStatistics.nemesis);

        if (PlayerPrefs.HasKey("CompletedAchievements"))
        {
            CompletedAchievements.Mask = long.Parse(PlayerPrefs.GetString("CompletedAchievements"), CultureInfo.InvariantCulture);
        }
        LoadTable("SeenEnemyTypes", SeenEnemyTypes);
        LoadTable("PowerUpTutorial", PowerUpTutorial);
    }

    static void SaveTable<T>(string name, Dictionary<T, int> table)
    {
        foreach (var pair in table)
        {
            PlayerPrefs.SetInt(name + "_" + pair.Key, pair.Value);
        }
    }

    static void LoadTable<T>(string name, Dictionary<T, int> table)
    {
        foreach (T key in table.Keys.ToList())
        {
            table[key] = PlayerPrefs.GetInt(name + "_" + key, table[key]);
        }
    }

    static DateTime LoadDate(string key, DateTime defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        return new DateTime(long.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture));
    }
    #endregion
}
