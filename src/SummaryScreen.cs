/*
 * Fills the end-of-run summary with distances, intel and record flags, then animates progress
 * toward power-up unlocks and queues popups through the notifier screen. Show prepares the map,
 * restart button and reward timer, calls UpdateValues, and decides which tutorial or rater popups
 * apply. OnShown then starts AnimateProgress, which walks the power-up list built by UpdateValues.
 * The click blocker raised during setup is released only when that coroutine ends. The coroutine
 * also sets AnimationPlayed, so later showings skip both the value update and the animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SummaryScreen : UIScreen
{
    public Text distanceText;
    public Text nemesisText;
    public Text bestRunText;
    public Text totalDistanceText;
    public Text intelCollectedText;

    public GameObject newBestElement;

    public LeaderboardsElement lbElementPrefab;
    public GameObject lbContainer;

    public Text nextPowerupNameText;
    public NGTextReplacer nextPowerupStatusText;
    public Image nextPowerupImage;
    public Slider powerupProgressSlider;

    public GameObject inProgressContainer;
    public GameObject progressFullContainer;

    public GameObject rewardAdButton;
    public Image rewardTimerFill;
    public GameObject rewardTimer;

    public CanvasGroup MapCanvasGroup;
    public List<MapPanel> MapPanels;
    public float MapAlphaConquered = 0.25f;
    public GameObject ConqueredObject;

    /// <summary>
    /// AnimateProgress polls this every frame and starts only once it is true; NonSerialized, so it
    /// always begins true instead of loading a saved value.
    /// </summary>
    [NonSerialized, HideInInspector]
    public bool CanAnimate = true;
    /// <summary>
    /// Set when AnimateProgress finishes; while true, Show skips UpdateValues and OnShown skips the
    /// animation, so texts and slider keep their last state.
    /// </summary>
    [HideInInspector]
    public bool AnimationPlayed;
    private DateTime nextRewardTime;
    private List<LeaderboardsElement> lbList;
    private List<PowerUpUnlockData> powerupUnlockList;
    private bool showAdTutorial;
    private bool showIntelTutorial;
    private bool showAppRater;

    private void Awake()
    {
        ScreenType = Type.SubScreen;
    }

    public override void Show()
    {
        if (!IsVisible)
        {
            foreach (var mapPanel in MapPanels)
            {
                // Only the panel whose Level matches the current level stays active.
                mapPanel.gameObject.SetActive(mapPanel.Level == LevelManager.CurrentLevel);
            }
            if (lbList != null) foreach (var element in lbList) Destroy(element.gameObject);
            lbList = new List<LeaderboardsElement>();
            // Coming from a run, or reshowing the summary, moves the game into SUMMARY and offers
            // restart; opened from the menu, the state is left alone.
            if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME
                || PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.SUMMARY)
            {
                ScreenManager.GetScreen<OverlaySubScreen>().ShowRestartButton();
                PersistentSingleton<GameManager>.Instance.state = GameManager.GameState.SUMMARY;
            }
            UpdateRewardButton();

            // The level counts as conquered once the saved checkpoint index has reached the last
            // checkpoint, and always in endless mode; the map is then dimmed to MapAlphaConquered
            // (0.25 by default).
            if (LevelManager.Checkpoints.Last().Index <= PersistentSingleton<PlayerData>.Instance.CheckpointIndex[LevelManager.CurrentLevel]
                || PersistentSingleton<GameManager>.Instance.Mode == GameManager.GameMode.ENDLESS)
            {
                ConqueredObject.SetActive(true);
                MapCanvasGroup.alpha = MapAlphaConquered;
            }
            else
            {
                ConqueredObject.SetActive(false);
                MapCanvasGroup.alpha = 1;
            }
            
            base.Show();
            // Values are computed only before the first animation; afterwards the earlier results
            // stay on screen.
            if (!AnimationPlayed) UpdateValues();
            // Ad Tutorial check
            showAdTutorial = false;
            // Needs the booster unlocked, the intel held before this run still below
            // BoosterUnlockIntel, and AdsPlayed below zero.
            if (PersistentSingleton<GameManager>.Instance.IsBoosterUnlocked && PlayerData.TotalStatistics.intelCollected - PlayerData.intelCollected < GlobalSettings.BoosterUnlockIntel
                && PersistentSingleton<PlayerData>.Instance.AdsPlayed < 0)
            {
                PersistentSingleton<UnityAdsManager>.Instance.LastAdGameCount = PlayerData.TotalStatistics.gamesPlayed;
                showAdTutorial = true;
            }
            showIntelTutorial = PlayerData.TotalStatistics.gamesPlayed == 1 && !PersistentSingleton<PlayerData>.Instance.IntelTutorialShown;
            // The rater is skipped whenever a tutorial is due this time, and needs more than
            // GamesBeforeFirstRater games plus AppRaterInterval minutes since
            // LastRateReminderTime; with an interval of 60, a reminder 45 minutes ago still blocks
            // it.
            showAppRater = !PersistentSingleton<PlayerData>.Instance.AppRated && !showAdTutorial && !showIntelTutorial && PlayerData.TotalStatistics.gamesPlayed > GlobalSettings.GamesBeforeFirstRater
                && PersistentSingleton<PlayerData>.Instance.LastRateReminderTime.Add(TimeSpan.FromMinutes(GlobalSettings.AppRaterInterval)) < DateTime.Now;

            // Input is blocked until the animation ends, because every queued popup waits on the
            // notifier. Outside a run OnShown plays no animation, so nothing is blocked there.
            if ((showAdTutorial || showIntelTutorial || showAppRater) && PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.SUMMARY)
            {
                ScreenManager.GetScreen<OverlaySubScreen>().ShowClickBlocker();
            }
            rewardAdButton.SetActive(!PersistentSingleton<PlayerData>.Instance.PermanentBoostMode && PersistentSingleton<GameManager>.Instance.IsBoosterUnlocked);
        }
    }

    protected override void OnShown()
    {
        if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME
            || PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.SUMMARY)
        {
            if (!AnimationPlayed) ShowProgressAnimation();
        }

        base.OnShown();
    }

    public void ShowProgressAnimation()
    {
        StartCoroutine(AnimateProgress());
    }

    private IEnumerator AnimateProgress()
    {
        while (!CanAnimate) yield return null;

        var notifierScreen = ScreenManager.GetScreen<NotifierScreen>();
        float t = 0;
        int intelTillNextPowerUp = 0;
        for (var i = 0; i < powerupUnlockList.Count; i++)
        {
            UpdateUnlock(i);
            powerupProgressSlider.value = powerupUnlockList[i].startProgress;

            // t is shared by all steps and SmoothStep clamps its third argument to 0..1, so step i
            // moves while t lies between i/Count and (i+1)/Count; with two steps, the first fills
            // over t 0 to 0.5 and the second over 0.5 to 1.
            while (powerupProgressSlider.value < powerupUnlockList[i].currentProgress) 
            {
                yield return null;
                t += Time.deltaTime;
                powerupProgressSlider.value = Mathf.SmoothStep(powerupUnlockList[i].startProgress, powerupUnlockList[i].currentProgress, t * powerupUnlockList.Count - i);
                // The counter eases down from intel still needed at the step's start to intel
                // still needed at its end, on the same curve as the slider.
                intelTillNextPowerUp = (int)Mathf.SmoothStep(
                    powerupUnlockList[i].unlockValue - powerupUnlockList[i].startValue,
                    powerupUnlockList[i].unlockValue - powerupUnlockList[i].endValue, t * powerupUnlockList.Count - i);
                nextPowerupStatusText.SetInsertValues(new[] { intelTillNextPowerUp.ToString() });
            }

            // For every step but the last, a popup for the power-up's next level is shown and
            // waited on, provided that level exists.
            if (powerupUnlockList.Count > 1 
                && i < powerupUnlockList.Count - 1
                && powerupUnlockList[i].powerup.UnlockedLevel + 1 < powerupUnlockList[i].powerup.levelData.Count)
            {
                notifierScreen.ShowNewPowerUp(powerupUnlockList[i].powerup.levelData[powerupUnlockList[i].powerup.UnlockedLevel + 1]);
                while (notifierScreen.IsVisible) yield return null;
            }

            // The last step's popup is not waited on; the panel switches straight to the
            // all-unlocked view.
            if (powerupUnlockList[i].isLast)
            {
                notifierScreen.ShowNewPowerUp(powerupUnlockList[i].powerup.levelData[powerupUnlockList[i].powerup.UnlockedLevel + 1]);
                SetUnlockedAll();
            }
        }

        if (showAdTutorial)
        {
            notifierScreen.ShowAdTutorial();
            // Raised as the tutorial opens; from -1 it becomes 0, so the check in Show no longer
            // passes.
            PersistentSingleton<PlayerData>.Instance.AdsPlayed++;
            while (notifierScreen.IsVisible) yield return null;
        }

        if (showIntelTutorial)
        {
            notifierScreen.ShowIntelTutorial();
            while (notifierScreen.IsVisible) yield return null;
            PersistentSingleton<PlayerData>.Instance.IntelTutorialShown = true;
        }

        if (showAppRater)
        {
            notifierScreen.ShowAppRater();
            while (notifierScreen.IsVisible) yield return null;
        }

        // Releases the blocker raised by Show or UpdateValues and allows restart again.
        ScreenManager.GetScreen<OverlaySubScreen>().HideClickBlocker();
        PersistentSingleton<GameManager>.Instance.restartDisabled = false;
        AnimationPlayed = true;
    }

    public void UpdateValues()
    {
        // The invariant culture's NumberFormatInfo is read-only, so it is cloned before the
        // separator changes; with the space separator, 12345 formats as "12 345".
        NumberFormatInfo formatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        formatInfo.NumberGroupSeparator = " ";

        if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU)
            distanceText.text = PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel].ToString("#,0", formatInfo);
        else distanceText.text = PlayerData.currentDistance.ToString("#,0", formatInfo);
        intelCollectedText.text = "+" + PlayerData.intelCollected.ToString();
        bestRunText.text = PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel].ToString("#,0", formatInfo);
        totalDistanceText.text = PlayerData.TotalStatistics.distanceTraveled.ToString("#,0", formatInfo);
        newBestElement.SetActive(Statistics.Instance.newRecord);
        nemesisText.text = EnemyManager.Instance.enemyDataDict[Statistics.Instance.nemesis].Name;

        powerupUnlockList = PowerUpsManager.GetPowerupsBetween(PlayerData.TotalStatistics.intelCollected - PlayerData.intelCollected, PlayerData.TotalStatistics.intelCollected);
        // More than one step means the animation will show unlock popups, so input is blocked and
        // the second-to-last step's type becomes newlyUnlockedPowerup; with one or no step it is
        // cleared.
        if (powerupUnlockList.Count > 1)
        {
            ScreenManager.GetScreen<OverlaySubScreen>().ShowClickBlocker();
            PersistentSingleton<GameManager>.Instance.newlyUnlockedPowerup = powerupUnlockList[powerupUnlockList.Count - 2].powerup.type;
        }
        else
        {
            PersistentSingleton<GameManager>.Instance.newlyUnlockedPowerup = null;
        }
        InitializeUnlock();
    }

    private void InitializeUnlock()
    {
        if (powerupUnlockList.Count > 0)
        {
            // Intel still needed as of before the run: with unlockValue 500 and a total of 420
            // after collecting 70, this is 500 - 350 = 150.
            int intelLeft = powerupUnlockList[0].unlockValue - (PlayerData.TotalStatistics.intelCollected - PlayerData.intelCollected);
            nextPowerupNameText.text = powerupUnlockList[0].powerup.name;
            // powerupLevel 0 shows the bare name, and 1 shows the name plus " 2".
            if (powerupUnlockList[0].powerupLevel > 0)
                nextPowerupNameText.text += " " + (powerupUnlockList[0].powerupLevel + 1);
            nextPowerupStatusText.SetInsertValues(new[] { intelLeft.ToString() });
            nextPowerupImage.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[powerupUnlockList[0].powerup.levelData[powerupUnlockList[0].powerupLevel].IconName];
            powerupProgressSlider.value = powerupUnlockList[0].startProgress;
        }
        else SetUnlockedAll();
    }

    private void UpdateUnlock(int i)
    {
        if (powerupUnlockList.Count > 0)
        {
            int intelLeft = powerupUnlockList[i].unlockValue - powerupUnlockList[i].endValue;
            nextPowerupNameText.text = powerupUnlockList[i].powerup.name;
            if (powerupUnlockList[i].powerupLevel > 0)
                nextPowerupNameText.text += " " + (powerupUnlockList[i].powerupLevel + 1);
            nextPowerupStatusText.SetInsertValues(new[] { intelLeft.ToString() });
            nextPowerupImage.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[powerupUnlockList[i].powerup.levelData[powerupUnlockList[i].powerupLevel].IconName];
            powerupProgressSlider.value = powerupUnlockList[i].startProgress;
        }
        else SetUnlockedAll();
    }

    private void SetUnlockedAll()
    {
        inProgressContainer.SetActive(false);
        progressFullContainer.SetActive(true);
    }

    public void UpdateRewardButton()
    {
        nextRewardTime = PersistentSingleton<PlayerData>.Instance.LastRewardedAdTime.AddMinutes(GlobalSettings.RewardTimer);
        // Fraction of the cooldown elapsed: with RewardTimer 10 and the last reward 4 minutes ago,
        // 360 of 600 seconds remain, giving 0.4.
        float timerValue = (1f - (float)(nextRewardTime.Subtract(DateTime.Now).TotalSeconds / (GlobalSettings.RewardTimer * 60)));

        // While the cooldown runs the fill is capped at 0.9, so a full ring appears only once it
        // has ended; a value of 0 or less leaves the fill unchanged.
        if (timerValue > 0 && timerValue < 1) rewardTimerFill.fillAmount = Mathf.Clamp(timerValue, 0, .9f);
        else if (timerValue >= 1) rewardTimerFill.fillAmount = 1;
    }
}
