/*
 * Drives the in-game HUD: distance, checkpoint progress bar, booster timer, active power-up icons
 * with countdown rings, and tutorial hints for those power-ups. Start and the throttled
 * UpdateTimed read checkpoint progress from PlayerData and LevelManager. UpdateIcons reads
 * remaining power-up times from PowerUpsManager. Both run only while the screen is visible and the
 * game is in the GAME state. UpdatePowerUps builds the icon list on its first call and must run
 * before UpdateIcons does anything, since the icons stay null until then. Hints are created and
 * destroyed in step with the active power-up list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HUDScreen : UIScreen
{

    #region Components
    [Header("Stats")]
    public Text distanceText;
    public Text coinsText;
    public Text bestText;
    public Text todaysBestText;
    public Text boosterTimerText;
    public GameObject boosterTimerParent;
    [Header("Checkpoint Bar")]
    public GameObject sliderParent;
    public Slider checkpointSlider;
    public Text checkpointText;
    public GameObject endlessStateObject;

    [Header("Powerups")]
    public Image PowerUpIconPrefab;
    public Text powerUpNameText;
    public GridLayoutGroup powerUpGrid;
    public OldschoolCounter distanceCounter;
    public Image[] powerupTimers;

    [Header("Hints")]
    public Transform hintParent;
    /// <summary>
    /// Created lazily by UpdatePowerUps with one entry per power-up slot and indexed in step with
    /// powerupTimers and powerupWarning.
    /// </summary>
    private List<Image> powerUpIcons;
    /// <summary>
    /// Holds at most one spawned hint per power-up type and is kept only while tutorials are
    /// enabled.
    /// </summary>
    private Dictionary<PowerUpData.PowerUpType, GameObject> hints;
    #endregion


    /// <summary>
    /// Per-slot flag so the timeout animation and sound fire once per slot until its remaining time
    /// rises above the threshold again.
    /// </summary>
    private bool[] powerupWarning = new bool[3];

    #region Properties
    private float lastBarsUpdateTime;
    private float lastDistanceUpdateTime;
    private bool forceUpdateBars;
    #endregion

    #region Checkpoint Bar
    private int currentlyShownCheckpointDistance;
    /// <summary>
    /// Starts at -100 so the first check compares against a value that differs from a starting
    /// distance of 0, which forces the first slider write.
    /// </summary>
    private int previousSliderDistance = -100;
    private int prevCheckpointDistance;
    private int nextCheckpointDistance;
    #endregion

    #region Event Functions


    private void Awake()
    {
        ScreenType = Type.HUD;
        // Hints stay hidden until AddPowerupHint spawns one.
        hintParent.gameObject.SetActive(false);
    }

    private void Start()
    {

        // The bar appears only if a checkpoint exists after the current one; on the last
        // checkpoint the endless indicator is shown instead.
        if (PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex + 1 < LevelManager.Checkpoints.Count)
        {
            sliderParent.SetActive(true);
            endlessStateObject.SetActive(false);
        }
        else
        {
            sliderParent.SetActive(false);
            endlessStateObject.SetActive(true);
        }

        boosterTimerParent.SetActive(PersistentSingleton<GameManager>.Instance.IsBoosterActive);
        if (PersistentSingleton<GameManager>.Instance.IsBoosterActive)
        {
            boosterTimerText.text = PersistentSingleton<GameManager>.Instance.BoosterTimer;
        }
    }


    private void Update()
    {
        if (IsVisible && PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME)
        {
            UpdateIcons();
        }
    }

    private void FixedUpdate()
    {
        if (IsVisible && PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME)
        {
            UpdateTimed();
        }
    }

    public void UpdateTimed()
    {
        // Throttles the body to at most once every 0.025 s of game time, even though FixedUpdate
        // may call it more often.
        if (lastDistanceUpdateTime + 0.025f < Time.time)
        {
            lastDistanceUpdateTime = Time.time;
        }
        else
        {
            return;
        }
        distanceCounter.count = PlayerData.currentFloatDistance;

        if (PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex + 1 < LevelManager.Checkpoints.Count)
        {
            prevCheckpointDistance = PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpoint.Distance;
            nextCheckpointDistance = LevelManager.Checkpoints[PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex + 1].Distance;

            // Rewrites the label only when the target checkpoint changes, avoiding a string
            // allocation on every tick.
            if (currentlyShownCheckpointDistance != nextCheckpointDistance)
            {
                checkpointText.text = nextCheckpointDistance.ToString();
                currentlyShownCheckpointDistance = nextCheckpointDistance;
            }
            // The slider is recomputed only when the whole-number distance changes.
            if ((int)PlayerData.currentFloatDistance != previousSliderDistance)
            {
                // Gives the fraction of the current segment already covered. For example, with
                // checkpoints at 500 and 1000 and a distance of 750, the value is
                // (750-500)/(1000-500) = 0.5.
                checkpointSlider.value = ((PlayerData.currentFloatDistance - prevCheckpointDistance) / (nextCheckpointDistance - prevCheckpointDistance));
                previousSliderDistance = (int)PlayerData.currentFloatDistance;
            }
            sliderParent.SetActive(true);
        }
        else
        {
            sliderParent.SetActive(false);
        }

        boosterTimerParent.SetActive(PersistentSingleton<GameManager>.Instance.IsBoosterActive);
        if (PersistentSingleton<GameManager>.Instance.IsBoosterActive)
        {
            boosterTimerText.text = PersistentSingleton<GameManager>.Instance.BoosterTimer;
        }

    }
    private void UpdateIcons()
    {
        if (powerUpIcons == null) return;

        float currentTime = 0;
        float maxTime = 0;
        bool hasValuesUpdated = false;

        // Ring fills refresh every 0.5 s, or right away after UpdatePowerUps sets forceUpdateBars.
        // The warning checks below still run every frame.
        if ((lastBarsUpdateTime + 0.5f) < Time.time || forceUpdateBars)
        {
            hasValuesUpdated = true;
            lastBarsUpdateTime = Time.time;
        }
        for (int i = 0; i < PlayerData.maxPowerUpsCount; i++)
        {
            // A slot counts as active only if PowerUpsManager lists a power-up for it and that
            // power-up has time left. Otherwise it falls to the reset branch.
            if (i < Singleton<PowerUpsManager>.Instance.activePowerUps.Count && Singleton<PowerUpsManager>.Instance.activePowerUpTimes[i] > 0)
            {
                PowerUpData.PowerUpType currentPowerupType = Singleton<PowerUpsManager>.Instance.activePowerUps[i];
                currentTime = Singleton<PowerUpsManager>.Instance.activePowerUpTimes[i];
                maxTime = PlayerData.powerUpsData[currentPowerupType].CurrentDuration();
                if (hasValuesUpdated)
                {
                    // Reduces to currentTime / maxTime. For example, with 4 s left of a 10 s
                    // duration, 1 - (10-4)/10 = 0.4.
                    powerupTimers[i].fillAmount = 1 - ((maxTime - currentTime) / maxTime);
                }
                // When under 3.4 s remain, the fade animation and timeout sound play once. Going
                // back above the threshold clears the flag, so a refreshed power-up can warn
                // again.
                if (Singleton<PowerUpsManager>.Instance.activePowerUpTimes[i] < 3.4f)
                {
                    if (!powerupWarning[i])
                    {
                        powerUpIcons[i].GetComponent<Animator>().SetTrigger("PowerUpFade");
                        AudioManager.PlaySound("powerup_timeout", false);
                        powerupWarning[i] = true;
                    }
                }
                else
                {
                    powerupWarning[i] = false;
                    if (powerUpIcons[i].color != Color.white)
                    {
                        powerUpIcons[i].color = Color.white;
                    }
                }
            }
            else
            {
                // Inactive slots are reset to white with an empty ring. The checks avoid redundant
                // UI writes each frame.
                if (powerUpIcons[i].color != Color.white)
                {
                    powerUpIcons[i].color = Color.white;
                }
                if (powerupTimers[i].fillAmount > 0)
                {
                    powerupTimers[i].fillAmount = 0;
                }
            }
        }
    }

    public void UpdatePowerUps()
    {
        // On the first call, creates maxPowerUpsCount hidden icon instances under the grid. Later
        // calls reuse them.
        if (powerUpIcons == null)
        {
            powerUpIcons = new List<Image>();
            Image image;
            for (int i = 0; i < PlayerData.maxPowerUpsCount; i++)
            {
                image = Instantiate(PowerUpIconPrefab, Vector3.zero, Quaternion.identity, powerUpGrid.transform);
                image.gameObject.SetActive(false);
                powerUpIcons.Add(image);
            }

        }
        PowerUpData powerupData;
        for (int i = 0; i < PlayerData.maxPowerUpsCount; i++)
        {
            if (i < Singleton<PowerUpsManager>.Instance.activePowerUps.Count)
            {
                powerupData = PlayerData.powerUpsData[Singleton<PowerUpsManager>.Instance.activePowerUps[i]];
                // The icon comes from the power-up's currently unlocked level. If ResourcesManager
                // has no sprite under that name, the slot keeps its previous sprite and
                // visibility, and no hint is added.
                string iconName = powerupData.levelData[powerupData.UnlockedLevel].IconName;
                if (PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites.ContainsKey(iconName))
                {
                    powerUpIcons[i].sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[iconName];
                    powerUpIcons[i].gameObject.SetActive(true);

                    AddPowerupHint(powerupData.type);
                }
            }
            else
            {
                powerUpIcons[i].gameObject.SetActive(false);
            }
        }
        // Runs after the loop, so hints for power-ups no longer active are dropped once all
        // current ones have been added.
        RemoveUnusedHints();
        forceUpdateBars = true;
    }

    private void AddPowerupHint(PowerUpData.PowerUpType powerupType)
    {
        if (!PersistentSingleton<GameManager>.Instance.settings.Tutorials)
        {
            return;
        }
        if (hints == null)
        {
            hints = new Dictionary<PowerUpData.PowerUpType, GameObject>();
        }
        if (!hints.ContainsKey(powerupType))
        {
            // If ResourcesManager returns no hint prefab, nothing is stored, but the hint parent
            // below is still shown.
            GameObject hintObject = PersistentSingleton<ResourcesManager>.Instance.GetPowerupHint(powerupType);
            if (hintObject != null)
            {
                hints.Add(powerupType, Instantiate(hintObject, hintParent));
            }
        }
        hintParent.gameObject.SetActive(true);
    }

    private void RemoveUnusedHints()
    {
        if (!PersistentSingleton<GameManager>.Instance.settings.Tutorials)
        {
            return;
        }
        if (hints == null)
        {
            hints = new Dictionary<PowerUpData.PowerUpType, GameObject>();
            return;
        }

        // Copies the keys first, because removing entries while enumerating the dictionary
        // directly would throw.
        List<PowerUpData.PowerUpType> keyList = hints.Keys.ToList<PowerUpData.PowerUpType>();
        foreach (PowerUpData.PowerUpType currentPowerUpType in keyList)
        {
            if (!Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(currentPowerUpType))
            {
                Destroy(hints[currentPowerUpType]);
                hints.Remove(currentPowerUpType);
            }
        }

        if (hints.Count == 0)
        {
            hintParent.gameObject.SetActive(false);
        }
    }

    public void ShowPowerUpName(PowerUpData data, bool disableTutorial = false)
    {
        powerUpNameText.text = data.name;

        // Marks the power-up's tutorial as seen by moving its entry from 0 to 1, unless the caller
        // suppresses it.
        if (!disableTutorial && PlayerData.PowerUpTutorial[data.type] == 0)
        {
            PlayerData.PowerUpTutorial[data.type] = 1;
        }
    }

    public void OnButton_Pause()
    {
        PersistentSingleton<GameManager>.Instance.Pause();
    }

    public override void Show()
    {
        // While GameManager.DisableHud is set, the HUD and its background popup are not shown.
        if (PersistentSingleton<GameManager>.Instance.DisableHud)
        {
            return;
        }
        base.Show();
        ScreenManager.ShowScreen<BackgroundPopupScreen>();
    }


    #endregion
}
