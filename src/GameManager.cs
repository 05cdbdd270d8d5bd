/*
 * Runs the game's lifecycle as a persistent singleton. State moves from INTRO or MENU into GAME,
 * can go to PAUSE and back, and ends through ENDGAMESEQUENCE into SUMMARY; each step locks or
 * unlocks input, sets Time.timeScale and shows or hides screens. StartGame stores the run's
 * starting checkpoint and distance in PlayerData statics and then starts enemy, power-up and
 * checkpoint spawning; EndGame adds to the totals, submits the score, sends analytics and saves.
 * Restarting or going back to the menu reloads the active scene and registers a sceneLoaded
 * handler that removes itself once it has run.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class GameManager : PersistentSingleton<GameManager>
{
    static string versionPrefix = "Alpha";
    public static string Version = "0.8.3";

    public const bool UNLOCKALL = false;
    public enum GameMode { STORY, ENDLESS }
    public GameMode Mode { get; private set; }
    public enum GameState { INTRO, MENU, TUTORIAL, GAME, SUMMARY, PAUSE, ENDGAMESEQUENCE }
    public GameState state;
    public GameObject playerPrefab;
    public bool isFirstRun = false;
    public bool restartDisabled = false;
    bool playerRevived;
    public bool PlayerRevived
    {
        get { return playerRevived; }
        set { playerRevived = value; }
    }
    public PowerUpData.PowerUpType? newlyUnlockedPowerup = null;
    public bool DisableHud { get; set; }
    public bool DisableIntelPopups { get; set; }
    public bool DisableSkwarki { get; set; }
    /// <summary>
    /// Unlocked once lifetime intel reaches the sheet-driven threshold in GlobalSettings.
    /// </summary>
    public bool IsBoosterUnlocked { get { return PlayerData.TotalStatistics.intelCollected >= GlobalSettings.BoosterUnlockIntel; } }
    /// <summary>
    /// Active in permanent boost mode, or while fewer than BoosterDurationMinutes have passed since
    /// the last rewarded ad. With a 5 minute duration and an ad 3 minutes ago, it is active.
    /// </summary>
    public bool IsBoosterActive { get { return PlayerData.Instance.PermanentBoostMode || DateTime.Now.Subtract(PlayerData.Instance.LastRewardedAdTime).TotalMinutes < GlobalSettings.BoosterDurationMinutes; } }
    public string BoosterTimer
    {
        get
        {
            if (PlayerData.Instance.PermanentBoostMode) return string.Empty;

            // Remaining time is the full duration minus the time elapsed since the ad. For
            // example, 5:00 minus 3:20 elapsed leaves 1:40.
            TimeSpan ts = new TimeSpan(0, (int)GlobalSettings.BoosterDurationMinutes, 0) - DateTime.Now.Subtract(PlayerData.Instance.LastRewardedAdTime);
            // Minutes are floored from TotalMinutes and seconds come from the Seconds component,
            // both padded to two digits, so 1:40 becomes "01:40".
            return (Mathf.FloorToInt((float)ts.TotalMinutes)).ToString("00") + ":" + ts.Seconds.ToString("00");
        }
    }

    [HideInInspector]
    public static Resolution DefaultResolution;
    /// <summary>
    /// Static, so the native resolution is captured only once per app session, even though
    /// Initialize runs again after each return to the menu. Later scaling then always starts from
    /// the native size and never from an already reduced one.
    /// </summary>
    static bool isDefaultResolutionSet = false;

    [HideInInspector]
    public static string CurrentDate;

    [HideInInspector]
    public float spawnDistanceBeforeFirstCheckpoint = 24f;

    [HideInInspector]
    public PlayerTank Player;

    [HideInInspector]
    public SettingsData settings;

    HUDScreen hud;

    /// <summary>
    /// Holds the Time.time at which the run started. EndGame subtracts it from the current time to
    /// get the run's length.
    /// </summary>
    float timePlayed = 0f;
    float StartGameTime;

    void OnGUI()
    {
    }

    public override void Awake()
    {
        base.Awake();

        // Manual object respawn
        if (GameManager.Instance != null)
            GameManager.Instance.InitializePlayer();

        // OnSceneLoaded is subscribed on every Awake and stays registered for all later scene
        // loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Prevent memory leaks
        Resources.UnloadUnusedAssets();
        Debug.Log("Removed unused assets");
    }

    // Use this for initialization
    void Start()
    {
        // Counts launches in PlayerPrefs. The key is absent only on the very first launch, and
        // that is the case that marks isFirstRun.
        if (PlayerPrefs.HasKey("TimesLaunched"))
        {
            PlayerPrefs.SetInt("TimesLaunched", PlayerPrefs.GetInt("TimesLaunched") + 1);
        }
        else
        {
            PlayerPrefs.SetInt("TimesLaunched", 1);
            isFirstRun = true;
        }

        state = GameState.INTRO;
        Mode = GameMode.STORY;

        // Set current date
        GameManager.CurrentDate = MyUtils.DateToString(DateTime.Now);

        // Set data / player / touch
        InitializePlayer();
        // Called after InitializePlayer. It loads settings before camera and background settings
        // are applied, since both read them.
        Initialize();

        // Disable player features
        Player.DisableFunctions(true);

        // Set the version number
        Version = versionPrefix + " " + Version;

        // Get HUD reference
        hud = ScreenManager.GetScreen<HUDScreen>();

        // Show intro screen
        ScreenManager.ShowScreen<IntroScreen>();
    }

    void Initialize()
    {
        // Set target framerate
        Application.targetFrameRate = 60;

        // Set default resolution
        if (!isDefaultResolutionSet)
        {
            // Captured before any scaling is applied, so UpdateResolution can scale from the
            // native size.
            DefaultResolution = Screen.currentResolution;
            isDefaultResolutionSet = true;

            UpdateResolution();
        }

        // Load settings
        settings = SettingsData.DeserializeData(PlayerPrefs.GetString("SettingsData"), PlayerPrefs.GetInt("SettingsDataVersion", -1));


        // Applies the resolution again using the VisualQuality just loaded from PlayerPrefs.
        UpdateResolution();




        // Post
        CameraScript.ApplySettings();
        BackgroundGenerator.ApplySetttings();
    }

    void InitializePlayer()
    {
        // The player is looked up in the current scene. It has to be found again after each scene
        // reload because the previous object no longer exists.
        Player = FindObjectOfType<PlayerTank>();
        Physics2D.gravity = new Vector2(0, -9.81f);

        GC.Collect();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
    }

    private void OnApplicationQuit()
    {
        SaveAll();
    }

    public void StartGame(GameMode mode)
    {
        // Calling StartGame while a run is already in GAME does nothing. RestartLevel relies on
        // this and sets SUMMARY before reloading.
        if (state == GameState.GAME) return;

        // Set game mode
        Mode = mode;

        // If the saved checkpoint is the last one, the requested mode is replaced by ENDLESS. With
        // 10 checkpoints, a saved index of 9 forces ENDLESS.
        if (PlayerData.Instance.CurrentLevelCheckpointIndex == LevelManager.Checkpoints.Count - 1)
        {
            Mode = GameMode.ENDLESS;
        }

        // Set current date
        GameManager.CurrentDate = MyUtils.DateToString(DateTime.Now);

        InputManager.Unlock();

        // The camera switches to game mode only when starting from the menu or tutorial. A restart
        // from SUMMARY keeps the current camera mode.
        if (state == GameState.MENU || state == GameState.TUTORIAL)
        {
            CameraScript.ChangeMode(CameraScript.CameraMode.Game);
        }

        AudioManager.PlayJingle("game_new");

        ScreenManager.HideScreen<TutorialScreen>();
        ScreenManager.ShowScreen<StreakScreen>();
        ScreenManager.ShowScreen<SpeechBubblesScreen>();

        GameManager.Instance.PlayerRevived = false;

        PlayerData.currentCheckpointsInaRow = 0;
        // The best distance is stored before the run changes it, so the previous record stays
        // available for comparison.
        PlayerData.previousBestDistance = PlayerData.Instance.TopDistance[LevelManager.CurrentLevel];

        PlayerData.startCheckpointIndex = PlayerData.Instance.CurrentLevelCheckpointIndex;
        PlayerData.startDistance = Player.transform.position.x;
        PlayerData.startCheckpointPosition = LevelManager.Checkpoints[PlayerData.startCheckpointIndex].Distance;

        // Start where first checkpoint should be
        if (PlayerData.startCheckpointIndex > 0)
        {
            // Coming from the menu or tutorial, the start point moves back by 24 - 10 = 14 units;
            // otherwise it moves back by the full 24. For a checkpoint at distance 300, this gives
            // 286 or 276.
            if (state == GameState.MENU || state == GameState.TUTORIAL)
                PlayerData.startCheckpointPosition -= spawnDistanceBeforeFirstCheckpoint - 10;
            else
                PlayerData.startCheckpointPosition -= spawnDistanceBeforeFirstCheckpoint;
        }
        // HUD
        else
        {
            // The HUD is shown right away only when the run starts at checkpoint 0.
            ScreenManager.ShowScreen<HUDScreen>();
        }

        if (state == GameState.MENU || state == GameState.TUTORIAL)
            EnemyManager.StartGeneratingEnemies(-2);
        else
            EnemyManager.StartGeneratingEnemies(15);

        PowerUpsManager.StartGeneratingPowerUps();
        // Builds the checkpoint queue and spawns the resume checkpoint. It must run after
        // startCheckpointPosition and startDistance are set, because checkpoint placement is
        // measured from them.
        InteractablesManager.Initialize();

        // GAME is set only after setup is done. InteractablesManager.Update spawns checkpoints
        // only while in this state.
        state = GameState.GAME;

        timePlayed = Time.time;

        // If a record exists on this level, show it
        if (PlayerData.Instance.TopDistance[LevelManager.CurrentLevel] > 0)
        {
            FindObjectOfType<GroundGenerator>().CheckRecord();
        }

        // Booster
        if (IsBoosterActive)
        {
            // Each booster power-up is applied at the level the player has unlocked for it.
            foreach (var t in GlobalSettings.BoosterPowerupsOnStart)
            {
                Singleton<PowerUpsManager>.Instance.ApplyPowerUp(t, PlayerData.powerUpsData[t].UnlockedLevel, true);
            }

            ApplyBonusHP();
        }

        StartGameTime = Time.time;

        PersistentSingleton<SocialManager>.Instance.GetScores(LevelManager.CurrentLevel);
    }

    public void ActivateBooster()
    {
        // Setting the ad time to now starts the window that IsBoosterActive and BoosterTimer
        // measure.
        PlayerData.Instance.LastRewardedAdTime = DateTime.Now;
        ApplyBonusHP();
    }

    public void ApplyBonusHP()
    {
        // Bonus HP is given only when HP is 1 or lower, so HP 1 becomes 2 and HP 3 is left as it
        // is.
        if (GlobalSettings.BoosterBonusHP && Player.HP <= 1)
        {
            Player.HP++;
        }
    }

    public void FinishGame()
    {
        // The coroutine runs only until its first wait before returning control, so UnlockLevel
        // runs before the camera and distance steps of the end sequence.
        StartCoroutine(EndGameSequence());

        // Unlocking level
        UnlockLevel();
    }

    void UnlockLevel()
    {
        switch (LevelManager.CurrentLevel)
        {
            // Finishing either Tundra or Industrial unlocks Swamp, and the unlock is saved
            // straight away. RecentlyUnlocked makes the menu play the unlock sequence.
            case Level.Tundra:
            case Level.Industrial:
                PlayerData.Instance.LevelUnlockStates[Level.Swamp] = UnlockState.RecentlyUnlocked;
                SaveAll();
                break;
        }
    }

    IEnumerator EndGameSequence()
    {
        state = GameState.ENDGAMESEQUENCE;

        yield return new WaitForSeconds(2f);

        CameraScript.ChangeMode(CameraScript.CameraMode.End);

        Player.DisableFunctions(true);

        // Finishing the level counts as covering its full length, which is the distance of the
        // last checkpoint.
        PlayerData.currentDistance = LevelManager.Checkpoints.Last().Distance;

        // The comparison uses >=, so an equal distance also overwrites the record.
        if (PlayerData.currentDistance >= PlayerData.Instance.TopDistance[LevelManager.CurrentLevel])
            PlayerData.Instance.TopDistance[LevelManager.CurrentLevel] = PlayerData.currentDistance;

        EndGame();
    }

    public void EndGame()
    {
        InputManager.Lock();

        state = GameState.SUMMARY;
        PlayerData.TotalStatistics.gamesPlayed++;

        // The length of the run in scaled seconds. It is added to the lifetime total and sent in
        // analytics as minutes.
        float gameTime = Time.time - timePlayed;
        PlayerData.TotalStatistics.timePlayed += gameTime;

        SocialManager.Instance.SubmitScore(LevelManager.CurrentLevel, PlayerData.Instance.TopDistance[LevelManager.CurrentLevel]);

        // Analytics are sent only in non-debug builds. gamesPlayed has already been incremented,
        // so <= 1 picks the first finished run.
        if (!Debug.isDebugBuild)
        {
            if (PlayerData.TotalStatistics.gamesPlayed <= 1)
            {
                Analytics.CustomEvent("firstGame", new Dictionary<string, object>
                {
                    { "gameTimeMinutes", gameTime / 60 },
                    { "intelCollected", PlayerData.intelCollected },
                    { "score",  PlayerData.currentDistance },
                    { "traveledDistance",  PlayerData.currentTraveledDistance },
                    { "killedBy",  Statistics.Instance.nemesis.ToString() },
                    { "gameMode", Mode.ToString() },
                    { "reviveUsed", PlayerRevived },
                    { "boostEnabled", IsBoosterActive},
                    { "gamesPlayed", PlayerData.TotalStatistics.gamesPlayed },
                });
            }

            Analytics.CustomEvent("gameSummary", new Dictionary<string, object>
            {
                { "gameTimeMinutes", gameTime / 60 },
                { "intelCollected", PlayerData.intelCollected },
                { "score",  PlayerData.currentDistance },
                { "traveledDistance",  PlayerData.currentTraveledDistance },
                { "killedBy",  Statistics.Instance.nemesis.ToString() },
                { "gameMode", Mode.ToString() },
                { "reviveUsed", PlayerRevived },
                { "boostEnabled", IsBoosterActive},
                { "gamesPlayed", PlayerData.TotalStatistics.gamesPlayed },
            });

        }

        // Saves before the summary is shown, so the new totals and record are kept even if the app
        // quits on the summary screen.
        SaveAll();

        StartCoroutine(ShowSummary());
    }

    public void SetCheckpoint(int index)
    {
        // Counts checkpoints reached in this run; StartGame resets it to 0.
        PlayerData.currentCheckpointsInaRow++;
        // The saved index is where the next StartGame resumes and where the checkpoint queue
        // starts.
        PlayerData.Instance.CurrentLevelCheckpointIndex = index;

        if (!Debug.isDebugBuild)
        {
            Analytics.CustomEvent("checkpointReached", new Dictionary<string, object>
            {
                { "level", LevelManager.CurrentLevel.ToString() },
                { "checkpointIndex", index.ToString() },
                { "checkpointsInARow", PlayerData.currentCheckpointsInaRow  },
                { "reviveUsed", PlayerRevived },
                { "boostEnabled", IsBoosterActive},
                { "gamesPlayed", PlayerData.TotalStatistics.gamesPlayed },
            });
        }
    }

    IEnumerator ShowSummary()
    {
        AudioManager.PlayJingle("game_summary");

        yield return new WaitForSeconds(1.5f);

        ScreenManager.ShowScreen<SummaryScreen>();
    }

    public void BackToMenu()
    {
        StartCoroutine(BackToMenu_Coroutine());
    }

    /// <summary>
    /// Time.timeScale is reset because a pause leaves it at 0.
    /// </summary>
    IEnumerator BackToMenu_Coroutine()
    {
        SaveAll();
        InputManager.Unlock();

        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        // LoadScene finishes on the next frame, so subscribing after the call still catches this
        // reload.
        SceneManager.sceneLoaded += OnBackToMenu;

        AudioManager.StopAllLoopingSounds();
        yield return null;
    }

    /// <summary>
    /// Waits time plus 0.5 seconds, then reloads the scene without registering a menu or restart
    /// handler.
    /// </summary>
    public IEnumerator DelayedBack(float time)
    {
        Time.timeScale = 1;
        yield return new WaitForSeconds(time);

        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void RestartGame()
    {
        // The restart waits for the ad callback. OnAdResult restarts the level whatever the ad's
        // result.
        PersistentSingleton<UnityAdsManager>.Instance.ShowRestartAdWhenReady(OnAdResult);
        SaveAll();
    }

    void OnAdResult(ShowResult result, AdType adType, PlacementState placement)
    {
        RestartLevel();
    }

    void RestartLevel()
    {
        ScreenManager.GetScreen<ProcessingScreen>().Hide();
        // Clear current events
        GameManager.Instance.Resume();
        // The run being left ends here, as it has at the summary, so a restart from the pause
        // screen doesn't leave the state at GAME, where the reload's StartGame would return.
        state = GameState.SUMMARY;
        SaveAll();
        // Reload current scene
        Time.timeScale = 1;

        // The handler is added after starting the async load, which finishes in a later frame, so
        // it still catches the load.
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        SceneManager.sceneLoaded += OnGameRestarted;

        Debug.Log("Loading level...");
    }

    /// <summary>
    /// Removes itself at the end, so it runs once per restart. StartGame reuses the previous Mode
    /// and, because the state is SUMMARY, starts enemies with the non-menu argument and keeps the
    /// camera.
    /// </summary>
    void OnGameRestarted(Scene scene, LoadSceneMode loadSceneMode)
    {
        TransitionManager.Instance.FadeIn();
        InitializePlayer();
        StartGame(Mode);

        Time.timeScale = 1;
        ScreenManager.HideScreen<MenuScreen>();

        SceneManager.sceneLoaded -= OnGameRestarted;
        Debug.Log("Level loaded!");
    }

    /// <summary>
    /// Runs Initialize again after the reload. The default resolution is not captured again, but
    /// settings are reloaded and reapplied.
    /// </summary>
    void OnBackToMenu(Scene scene, LoadSceneMode loadSceneMode)
    {
        SaveAll();

        // Initialize managers
        Initialize();

        // Set state
        state = GameState.MENU;

        // Show menu
        ScreenManager.ShowScreen<MenuScreen>();

        SceneManager.sceneLoaded -= OnBackToMenu;
    }

    /// <summary>
    /// Pausing works only from GAME. It freezes scaled time and input, which Resume later restores.
    /// </summary>
    public void Pause()
    {
        if (state == GameState.GAME)
        {
            ScreenManager.ShowScreen<PauseScreen>();
            Time.timeScale = 0;
            InputManager.Lock();
            state = GameState.PAUSE;
        }
    }

    public void DelayedResume(float delay)
    {
        StartCoroutine(DelayResume(delay));
    }

    /// <summary>
    /// Ramps timeScale from 0 up to 1 over delay real seconds, using unscaledTime because scaled
    /// time may be frozen. With delay 2, after 0.5 s the scale is 1 - 1.5/2 = 0.25. Resume then
    /// restores input only if the state is still PAUSE.
    /// </summary>
    IEnumerator DelayResume(float delay)
    {
        ScreenManager.HideScreen<PauseScreen>();
        var resumeTime = Time.unscaledTime + delay;

        while (Time.unscaledTime < resumeTime)
        {
            Time.timeScale = Mathf.Clamp01(1 - ((resumeTime - Time.unscaledTime) / delay));
            yield return null;
        }

        Time.timeScale = 1;
        Resume();
    }

    public void Resume()
    {
        if (state == GameState.PAUSE)
        {
            ScreenManager.HideScreen<PauseScreen>();
            Time.timeScale = 1;
            InputManager.Unlock();
            state = GameState.GAME;
        }
    }

    public void QuitGame()
    {
        Debug.Log("Quitting");

        Application.Quit();
    }

    public void ChangeTankRider(TankRider.Type tankRiderType)
    {
        // A rider can be chosen if at least one is unlocked or permanent boost mode is on.
        // Otherwise the call changes nothing.
        if (PlayerData.Instance.UnlockedRiders[tankRiderType] > 0 || PlayerData.Instance.PermanentBoostMode)
        {
            PlayerData.TankRiderType = tankRiderType;

            // Apply on live player
            if (Player != null)
                Player.ChangeRider(tankRiderType);
        }
    }

    public void SaveAll()
    {
        // Player data and settings are saved together. Every exit path (quit, menu, restart, end
        // of run) calls this.
        PlayerData.Instance.SaveAllData();

        PlayerPrefs.SetString("SettingsData", settings.SerializeData());
    }

    /// <summary>
    /// Visual quality 0 renders at 75% of the native size, so 1920x1080 becomes 1440x810. Any other
    /// value uses the full size.
    /// </summary>
    public void UpdateResolution()
    {
        float scale = 1f;
        if (settings.VisualQuality == 0)
        {
            scale = 0.75f;
        }

        Screen.SetResolution(
                (int)(DefaultResolution.width * scale),
                (int)(DefaultResolution.height * scale),
                true);
    }

    public void ChangeVisualQuality()
    {
        settings.VisualQuality++;

        UpdateResolution();
    }

    // Separation of post process and visual quality
    public void ChangePostProcessQuality()
    {
        settings.PostProcessQuality++;

        CameraScript.ApplySettings();
    }

    public void ChangeBackgroundQuality()
    {
        settings.BackgroundQuality++;

        BackgroundGenerator.ApplySetttings();
    }

    public void ChangeFilmEffect()
    {
        settings.FilmEffect++;

        CameraScript.ApplySettings();
    }
}
