/*
 * Overlay with a restart button and a click blocker. Restart asks the parent screen to hide, then
 * acts through a handler on this screen's ScreenHidden event. It returns to the menu when a level
 * awaits its unlock sequence, or fades out and restarts the game otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlaySubScreen : UIScreen
{
    public GameObject restartButton;

    public GameObject clickBlocker;

    public GameObject boostModeButtonParent;
    public void Awake()
    {
        clickBlocker.SetActive(false);
        restartButton.SetActive(false);
    }

    private bool restartPressed;
    private bool newLevelUnlocked;

    public void ShowRestartButton()
    {
        // Any RecentlyUnlocked level sends the player to the menu, where MenuScreen plays the
        // unlock sequence.
        newLevelUnlocked = false;
        foreach (var levelStatePair in PlayerData.Instance.LevelUnlockStates)
        {
            if (levelStatePair.Value == UnlockState.RecentlyUnlocked)
            {
                newLevelUnlocked = true;
                break;
            }
        }
        Show();
        restartButton.SetActive(true);
        // Re-armed here; OnButton_Restart sets it, so repeated taps before the next show do
        // nothing.
        restartPressed = false;
        boostModeButtonParent.SetActive(!GameManager.Instance.IsBoosterActive);
    }

    public void ShowClickBlocker()
    {
        if (!IsVisible)
        {
            Show();
        }

        clickBlocker.SetActive(true);
    }

    public void HideClickBlocker()
    {
        clickBlocker.SetActive(false);
    }

    protected override void OnHidden()
    {
        restartButton.SetActive(false);
        clickBlocker.SetActive(false);

        base.OnHidden();
    }

    public void OnButton_Restart()
    {
        if (!restartPressed)
        {
            restartPressed = true;

            if (newLevelUnlocked)
            {
                // Removing the handler first keeps it subscribed at most once, however often
                // restart runs.
                ScreenHidden -= GameManager.Instance.BackToMenu;
                ScreenHidden += GameManager.Instance.BackToMenu;
            }
            else
            {
                TransitionManager.Instance.FadeOut();
                ScreenHidden -= GameManager.Instance.RestartGame;
                ScreenHidden += GameManager.Instance.RestartGame;
            }

            AudioManager.PlaySound("ui_btn_restart");
            parentScreen.Hide();
        }
    }
}
