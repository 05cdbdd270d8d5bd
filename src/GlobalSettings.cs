/*
 * Holds tuning values as a persistent singleton and exposes them through static properties that
 * read the instance's fields. Awake overwrites the ad, booster, app rater and revive fields with
 * values from the GeneralSettings sheet dictionary, so these getters return sheet values rather
 * than inspector values once Awake has run. A few getters return fixed values instead of reading a
 * field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GlobalSettings : PersistentSingleton<GlobalSettings>
{
    [Header("Debug")]
    [SerializeField] bool simulateNoConnection = false;
    [SerializeField] bool overrideGeneralSettings = false;

    [Header("Player")]
    [Tooltip("Applied in next game")]
    [SerializeField] bool debugImmortal = false;
    [SerializeField] int powerupOnStartLevel;
    [SerializeField] List<PowerUpData.PowerUpType> powerupsOnStart;
    [SerializeField] List<PowerUpData.PowerUpType> debugSpawnList;
    // Get stuff for free
    [SerializeField] bool boosterBonusHP;
    [SerializeField] List<PowerUpData.PowerUpType> boosterPowerupsOnStart;

    [Header("Ads")]
    [SerializeField] int gamesBetweenAds = 5;
    [SerializeField] float minutesBetweenAds = 5f;
    [SerializeField] float minutesBeforeFirstAd = 2f;
    [SerializeField] int promoScreenInterval = 5;
    [SerializeField] int intelReward = 10;
    [SerializeField] double rewardTimer = 5;

    [Header("Booster")]
    [SerializeField] int boosterUnlockIntel = 500;
    [SerializeField] float boosterDurationMinutes = 5f;
    [SerializeField] float boosterSpawnInterval = 0.5f;

    [Header("App rater")]
    [SerializeField] int appRaterInterval = 20;
    [SerializeField] int gamesBeforeFirstRater = 3;

    [Header("Revive")]
    [SerializeField] int reviveUnlockIntel = 3;

    // Getter
    public static bool SimulateNoConnection => false;
    public static bool DebugImmortal => false;
    public static int PowerupOnStartLevel
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.powerupOnStartLevel; }
    }
    public static List<PowerUpData.PowerUpType> PowerupsOnStart
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.powerupsOnStart; }
    }
    public static List<PowerUpData.PowerUpType> DebugSpawnList
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.debugSpawnList; }
    }
    public static int GamesBetweenAds
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.gamesBetweenAds; }
    }
    public static float MinutesBetweenAds
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.minutesBetweenAds; }
    }
    public static float MinutesBeforeFirstAd
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.minutesBeforeFirstAd; }
    }
    public static int PromoScreenInterval
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.promoScreenInterval; }
    }
    public static int IntelReward
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.intelReward; }
    }
    public static double RewardTimer
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.rewardTimer; }
    }
    /// <summary>
    /// Backed by an int field but exposed as float, which IsBoosterUnlocked compares against the
    /// lifetime intel count.
    /// </summary>
    public static float BoosterUnlockIntel
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.boosterUnlockIntel; }
    }
    public static float BoosterDurationMinutes
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.boosterDurationMinutes; }
    }
    /// <summary>
    /// Returns a fixed true, so ApplyBonusHP does not depend on the serialized field.
    /// </summary>
    public static bool BoosterBonusHP
    {
        get { return true; }
    }
    public static List<PowerUpData.PowerUpType> BoosterPowerupsOnStart
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.boosterPowerupsOnStart; }
    }
    public static float BoosterSpawnInterval
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.boosterSpawnInterval; }
    }
    public static int AppRaterInterval
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.appRaterInterval; }
    }
    public static int GamesBeforeFirstRater
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.gamesBeforeFirstRater; }
    }
    public static int ReviveUnlockIntel
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.reviveUnlockIntel; }
    }

    /// <summary>
    /// LoadData runs right after the base setup. The sheet dictionaries must already be filled by
    /// then; if the GeneralSettings entry is missing, the dictionary lookup throws.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        LoadData();
    }

    void LoadData()
    {
        // Each key maps to a list of values, and only the first value of each is used.
        var generalSettings = SheetManager.Dictionaries["GeneralSettings"];
        // Integers are parsed with the current culture, while floats use InvariantCulture so that
        // "0.5" parses in any locale. Text that cannot be parsed throws FormatException and stops
        // the loading.
        gamesBetweenAds = Int32.Parse(generalSettings["gs_ads_games_interval"][0]);
        minutesBetweenAds = Single.Parse(generalSettings["gs_ads_minutes_interval"][0], CultureInfo.InvariantCulture);
        minutesBeforeFirstAd = Single.Parse(generalSettings["gs_ads_first_after_minutes"][0], CultureInfo.InvariantCulture);
        promoScreenInterval = Int32.Parse(generalSettings["gs_ads_promo_interval"][0]);

        // Parsed as an integer, so a fractional duration in the sheet fails to parse instead of
        // being rounded.
        boosterDurationMinutes = Int32.Parse(generalSettings["gs_booster_duration"][0]);
        // The reward timer always follows the booster duration read from the sheet.
        rewardTimer = boosterDurationMinutes;
        boosterUnlockIntel = Int32.Parse(generalSettings["gs_booster_intel_requirement"][0]);
        boosterSpawnInterval = Single.Parse(generalSettings["gs_booster_spawn_rate"][0], CultureInfo.InvariantCulture);
        appRaterInterval = Int32.Parse(generalSettings["gs_apprater_minutes_interval"][0]);
        gamesBeforeFirstRater = Int32.Parse(generalSettings["gs_apprater_games_first_time"][0]);
        reviveUnlockIntel = Int32.Parse(generalSettings["gs_revive_intel_requirement"][0]);
    }
}
