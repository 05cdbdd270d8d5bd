using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows information about a new level/powerup being unlocked, or asks the player to rate the game.
/// </summary>
public class NotifierScreen : UIScreen
{
    /// <summary>
    /// Container object for the text objects.
    /// </summary>
    public GameObject mainObjectParent;
    /// <summary>
    /// Powerup unlock info object.
    /// </summary>
    public GameObject powerupInfoContainer;
    /// <summary>
    /// Powerup icon component.
    /// </summary>
    public GameObject powerupIcon;
    /// <summary>
    /// Info text component.
    /// </summary>
    public NGTextReplacer infoTextReplacer;
    /// <summary>
    /// Ask for app rating object.
    /// </summary>
    public GameObject appRaterParent;
    /// <summary>
    /// Color of the powerups icons.
    /// </summary>
    public Color color = Color.black;

    /// <summary>
    /// Overrides the default hide on screen-tap behaviour.
    /// </summary>
    private bool hideOnTap = true;

    /// <summary>
    /// Every Show* method calls this first so that nothing from an earlier notice stays on screen,
    /// and a tap hides the notice again.
    /// </summary>
    private void Initialize()
    {
        HideAll();
        hideOnTap = true;

        AudioManager.PlayJingle("unlock_powerup");
    }

    /// <summary>
    /// Hides all objects.
    /// </summary>
    private void HideAll()
    {
        infoTextReplacer.gameObject.SetActive(false);
        powerupInfoContainer.SetActive(false);
        appRaterParent.SetActive(false);
        mainObjectParent.SetActive(true);
    }

    /// <summary>
    /// Sets the text component's entry.
    /// </summary>
    /// <param name="entryIndex">Entry index</param>
    private void SetText(int entryIndex)
    {
        infoTextReplacer.gameObject.SetActive(true);
        infoTextReplacer.SwitchEntry(entryIndex);
    }

    /// <summary>
    /// Shows a new powerup being unlocked.
    /// </summary>
    /// <param name="powerupData">Powerup data</param>
    public void ShowNewPowerUp(PowerUpLevelData powerupData)
    {
        Initialize();

        // Set text
        mainObjectParent.SetActive(true);
        powerupInfoContainer.SetActive(true);
        powerupIcon.GetComponent<Image>().sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[powerupData.IconName];

        // Delete all hints
        foreach (Transform child in powerupInfoContainer.transform)
        {
            if (child != powerupIcon.transform)
            {
                Destroy(child.gameObject);
            }
        }

        // Instantiate new hint
        GameObject hint = PersistentSingleton<ResourcesManager>.Instance.GetPowerupHint(powerupData.Type);
        if (hint != null)
        {
            GameObject hintInstance = Instantiate(hint, powerupInfoContainer.transform);
            // Tints every image in the new hint with the screen's icon color.
            hintInstance.GetComponentsInChildren<Image>().ToList().ForEach(s => s.color = color);
        }

        SetText(0);

        Show();
    }

    /// <summary>
    /// Shows the app rater screen.
    /// </summary>
    public void ShowAppRater()
    {
        Initialize();

        // The rating prompt needs an explicit choice, so tapping the background won't close it.
        hideOnTap = false;

        appRaterParent.SetActive(true);

        Show();
    }

    /// <summary>
    /// Shows a new level being unlocked.
    /// </summary>
    public void ShowUnlockedLevel()
    {
        Initialize();

        SetText(1);

        Show();
    }

    /// <summary>
    /// Shows the hello text for intel tutorial.
    /// </summary>
    public void ShowIntelTutorial()
    {
        Initialize();

        SetText(2);

        Show();
    }

    /// <summary>
    /// Shows the hello text for ad tutorial.
    /// </summary>
    public void ShowAdTutorial()
    {
        Initialize();

        SetText(3);

        Show();
    }

    #region Button callbacks
    /// <summary>
    /// Press any button.
    /// </summary>
    public void ButtonContinue()
    {
        // Overriden in calls to this function
        if (hideOnTap)
        {
            Hide();
        }
    }

    /// <summary>
    /// Android back button callback.
    /// </summary>
    public override void Back()
    {
        Hide();
        base.Back();
    }

    /// <summary>
    /// Rate the game button.
    /// </summary>
    public void RateNow()
    {
        SocialManager.RateApp();
        Hide();
    }

    /// <summary>
    /// Ask to rate later button.
    /// </summary>
    public void RateLater()
    {
        // Storing the time lets the next reminder be spaced from this refusal.
        PlayerData.Instance.LastRateReminderTime = DateTime.Now;
        Hide();
    }

    /// <summary>
    /// Ask to never rate, usually after rating.
    /// </summary>
    public void RateNever()
    {
        PlayerData.Instance.AppRated = true;
        Hide();
    }
    #endregion
}
