using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu screen.
/// </summary>
public class MenuScreen : UIScreen
{
    /// <summary>
    /// Tap to play text.
    /// </summary>
    public GameObject TapToPlayObject;
    /// <summary>
    /// Current level name text.
    /// </summary>
    public Text LevelNameText;
    /// <summary>
    /// Current level progress text.
    /// </summary>
    public Text LevelProgressText;
    /// <summary>
    /// Current level score text.
    /// </summary>
    public Text LevelScoreText;
    /// <summary>
    /// Level locked info.
    /// </summary>
    public GameObject LevelLockedParent;
    /// <summary>
    /// Level coming soon info.
    /// </summary>
    public GameObject LevelComingSoonParent;
    /// <summary>
    /// Level unlocking info.
    /// </summary>
    public GameObject LevelUnlockingParent;
    /// <summary>
    /// Map panel.
    /// </summary>
    public SimplifiedMapPanel SimplifiedMapPanel;

    /// <summary>
    /// Click blocker shown while a new level is being unlocked.
    /// </summary>
    public GameObject clickBlocker;

    public GameObject BoostModeButton;

    /// <summary>
    /// Whether a new level was unlocked.
    /// </summary>
    private bool newLevelUnlocked;
    private bool started;

    /// <summary>
    /// Both info panels start hidden; SetLevelInfo turns them on again when the shown level needs
    /// them.
    /// </summary>
    private void Awake()
    {
        LevelLockedParent.SetActive(false);
        LevelComingSoonParent.SetActive(false);
    }

    /// <summary>
    /// Looks for the first level marked RecentlyUnlocked and stores it for Start, or changes to it
    /// at once when Start has already run. The lookup must run before SetLevelInfo so the click
    /// blocker stays up for the unlock sequence.
    /// </summary>
    public override void Show()
    {
        newLevelUnlocked = false;
        foreach (KeyValuePair<Level, UnlockState> levelStatePair in PlayerData.Instance.LevelUnlockStates)
        {
            if (levelStatePair.Value == UnlockState.RecentlyUnlocked)
            {
                newLevelUnlocked = true;
                newLevel = levelStatePair.Key;
                break;
            }
        }

        clickBlocker.SetActive(newLevelUnlocked);
        // With no pending unlock, a locked current level falls back to Industrial so the menu
        // never lands on a level the player can't start.
        if (!newLevelUnlocked)
        {
            if (PlayerData.Instance.LevelUnlockStates[LevelManager.CurrentLevel] == UnlockState.Locked)
            {
                ChangeLevel(Level.Industrial);
            }
            else
            {
                SetLevelInfo(LevelManager.CurrentLevel);
            }
        }
        // The boost button shows only when the booster is unlocked and permanent boost mode is
        // off.
        BoostModeButton.SetActive(!PlayerData.Instance.PermanentBoostMode && GameManager.Instance.IsBoosterUnlocked);
        base.Show();
        if (newLevelUnlocked && started)
        {
            ChangeLevel(newLevel);
        }
    }

    /// <summary>
    /// The change to the newly unlocked level waits for Start, after Show has already run once;
    /// ChangeLevel then starts the unlock sequence through SetLevelInfo.
    /// </summary>
    private void Start()
    {
        started = true;
        if (newLevelUnlocked)
        {
            ChangeLevel(newLevel);
        }
    }

    public override void Back()
    {
        // Make it possible to quit the game with Android back button
        OnButton_Quit();
        base.Back();
    }

    #region Button Callbacks
    /// <summary>
    /// Play button click callback.
    /// </summary>
    public void OnButton_Play()
    {
        // Check if we are in the menu
        if (GameManager.Instance.state == GameManager.GameState.MENU && !ScreenManager.GetScreen<MenuScreen>().IsTransitioning)
        {
            ScreenManager.HideScreen<MenuScreen>();
            ScreenManager.ShowScreen<TutorialScreen>();

            GameManager.Instance.state = GameManager.GameState.TUTORIAL;
        }
    }

    public void OnButton_PlayEndless()
    {
        ScreenManager.HideScreen<MenuScreen>();
        GameManager.Instance.StartGame(GameManager.GameMode.ENDLESS);
    }

    /// <summary>
    /// Achievements button click callback.
    /// </summary>
    public void OnButton_Achievements()
    {
        // Check if we are in the menu
        if (GameManager.Instance.state == GameManager.GameState.MENU)
        {
            ScreenManager.ShowScreen<TankProgressScreen>();
        }
    }

    /// <summary>
    /// Quit button click callback.
    /// </summary>
    public void OnButton_Quit()
    {
        if (GameManager.Instance.state == GameManager.GameState.MENU)
        {
            PopupManager.ShowDialog("Quitting", "Are you sure?", GameManager.Instance.QuitGame, null);
        }
    }

    #region Debug buttons
    public void OnButton_DisableHUD(Text enabledText)
    {
        GameManager.Instance.DisableHud = !GameManager.Instance.DisableHud;
        enabledText.text = "HUD " + !GameManager.Instance.DisableHud;
    }
    public void OnButton_DisableIntelPopups(Text enabledText)
    {
        GameManager.Instance.DisableIntelPopups = !GameManager.Instance.DisableIntelPopups;
        enabledText.text = "Intel Popups " + !GameManager.Instance.DisableIntelPopups;
    }
    public void OnButton_DisableSkwarki(Text enabledText)
    {
        GameManager.Instance.DisableSkwarki = !GameManager.Instance.DisableSkwarki;
        enabledText.text = "Skwarki " + !GameManager.Instance.DisableSkwarki;
    }
    public void OnButton_DisablePostProcess()
    {
        CameraScript.Instance.DisablePostProcess();
    }
    #endregion

    /// <summary>
    /// Next level button click callback.
    /// </summary>
    public void OnButton_LevelNext()
    {
        // Level indexes wrap over 0 to 2 inclusive; the maximum is fixed here rather than taken
        // from the level data.
        if (GameManager.Instance.state == GameManager.GameState.MENU)
        {
            int currentLevelIndex = (int)LevelManager.CurrentLevel;
            int nextLevelIndex = Utils.Wrap(currentLevelIndex + 1, 0, 2);

            ChangeLevel((Level)nextLevelIndex);
        }
    }

    /// <summary>
    /// Previous level button click callback.
    /// </summary>
    public void OnButton_LevelPrevious()
    {
        // Check if we are in the menu
        if (GameManager.Instance.state == GameManager.GameState.MENU)
        {
            int currentLevelIndex = (int)LevelManager.CurrentLevel;
            // Going back from index 0 wraps round to index 2.
            int previousLevelIndex = Utils.Wrap(currentLevelIndex - 1, 0, 2);

            ChangeLevel((Level)previousLevelIndex);
        }
    }

    public void OnButton_ShowBoostModeScreen()
    {
        if (!PlayerData.Instance.PermanentBoostMode)
        {
            ScreenManager.ShowScreen<BoostModeScreen>();
        }
    }

    /// <summary>
    /// Open a link to a user interest survey.
    /// </summary>
    public void OnButton_Survey()
    {
        Application.OpenURL("https://survey.example/menu");
    }
    #endregion

    /// <summary>
    /// Does nothing while a level is still loading, so fast taps don't queue several level changes.
    /// An inactive screen can't run coroutines, so in that case the info is set at once.
    /// </summary>
    private void ChangeLevel(Level level)
    {
        if (!LevelManager.Instance.IsLevelLoading)
        {
            LevelManager.Instance.ChangeLevel(level);

            if (isActiveAndEnabled)
            {
                StartCoroutine(WaitAndSetLevelInfo(level));
            }
            else
            {
                SetLevelInfo(level);
            }
        }
    }

    /// <summary>
    /// Waits for the camera move to end so the labels change only after the new level is in view.
    /// </summary>
    private IEnumerator WaitAndSetLevelInfo(Level level)
    {
        while (CameraScript.Instance.isTransitioning)
        {
            yield return null;
        }

        SetLevelInfo(level);
    }

    /// <summary>
    /// Sets the level info based on the current level.
    /// </summary>
    /// <param name="level">Current level</param>
    private void SetLevelInfo(Level level)
    {
        // Invariant culture makes the group separator always a comma, whatever the device locale.
        NumberFormatInfo nf = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();

        LevelNameText.text = GameDataManager.Instance.Levels[level].Name;
        LevelScoreText.text = PlayerData.Instance.TopDistance[level].ToString("#,0", nf);

        // Progress is the top distance as a percentage of the last checkpoint's distance, clamped
        // to 0 to 100. For example, 1500 out of 3000 gives "50%".
        float levelProgress = PlayerData.Instance.TopDistance[level] / (float)GameDataManager.Instance.Levels[level].Checkpoints.Last().Distance * 100.0f;
        levelProgress = Mathf.Clamp(levelProgress, 0.0f, 100.0f);

        LevelProgressText.text = levelProgress.ToString("#,0", nf) + "%";

        var isPlayable = GameDataManager.Instance.Levels[level].Playable;
        LevelComingSoonParent.SetActive(!isPlayable);
        // Locked, tap-to-play and unlocking panels only apply to playable levels; an unplayable
        // level shows only "coming soon".
        LevelLockedParent.SetActive(PlayerData.Instance.LevelUnlockStates[level] == UnlockState.Locked && isPlayable);
        TapToPlayObject.SetActive(PlayerData.Instance.LevelUnlockStates[level] != UnlockState.Locked && isPlayable);
        LevelUnlockingParent.SetActive(PlayerData.Instance.LevelUnlockStates[level] == UnlockState.RecentlyUnlocked && isPlayable);
        if (PlayerData.Instance.LevelUnlockStates[level] == UnlockState.RecentlyUnlocked && isPlayable)
        {
            StartCoroutine(UnlockLevelSequence(level));
        }

        SimplifiedMapPanel.Refresh(level);
    }

    /// <summary>
    /// After 4 seconds the unlock notice appears, and the loop waits while it is visible. Only
    /// after that does the click blocker lift and the state become Unlocked, so the sequence won't
    /// run again.
    /// </summary>
    private IEnumerator UnlockLevelSequence(Level level)
    {
        NotifierScreen notifierScreen = ScreenManager.GetScreen<NotifierScreen>();
        yield return new WaitForSeconds(4.0f);
        notifierScreen.ShowUnlockedLevel();
        while (notifierScreen.IsVisible)
        {
            yield return null;
        }

        clickBlocker.SetActive(false);
        PlayerData.Instance.LevelUnlockStates[level] = UnlockState.Unlocked;
    }

    private Level newLevel;

    public void BuyPermaBoost()
    {
        IAPManager.Instance.PurchasePermaBoost();
    }
    public void DisablePermaBoost()
    {
        PlayerData.Instance.DisablePermaBoost();
    }
}
