using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Options screen controller.
/// </summary>
public class OptionsScreen : UIScreen
{
    /// <summary>
    /// Objects that are disabled on android.
    /// </summary>
    public List<GameObject> DisableOnAndroid;

    public GameObject pageElement;
    public List<GameObject> contentElements;

    public NGTextReplacer TutorialsOnOffReplacer;

    public Slider bgmSlider;
    public Slider sfxSlider;
    public Slider ambientSlider;

    private void Awake()
    {
        foreach (GameObject content in contentElements)
        {
            content.SetActive(false);
        }

#if UNITY_ANDROID
        foreach (GameObject os in DisableOnAndroid)
        {
            os.SetActive(false);
        }
#endif
    }

    public override void Show()
    {
        TutorialsOnOffReplacer.SwitchEntry(GameManager.Instance.settings.Tutorials ? 0 : 1);

        base.Show();
    }

    /// <summary>
    /// Update volume sliders.
    /// </summary>
    private void UpdateContent()
    {
        // Settings store volume from 0 to 1 and the sliders show 0 to 100, cut down to whole
        // numbers. For example, 0.755 shows as 75.
        bgmSlider.value = (int)(GameManager.Instance.settings.BGMVolume * 100);
        sfxSlider.value = (int)(GameManager.Instance.settings.SFXVolume * 100);
        ambientSlider.value = (int)(GameManager.Instance.settings.AmbientVolume * 100);
    }

    public void ChangeContent(int index)
    {
        // Check if sub-screen is shown
        if (!PopupManager.IsShowingPage)
        {
            UpdateContent();
            PopupManager.ShowContentPage(contentElements[index], transform.parent);
        }
    }

    /// <summary>
    /// Awesome button development popup.
    /// </summary>
    public void ShowAwesomePopup()
    {
        PopupManager.ShowDialog("Awesome Popup", "Awesome, isn't it?", ShowAwesomePopup, null);
    }
    #region Sliders
    /// <summary>
    /// Callback for the music volume slider.
    /// </summary>
    /// <param name="slider">Volume slider.</param>
    public void OnSlider_MusicVolume(Slider slider)
    {
        GameManager.Instance.settings.BGMVolume = slider.value / 100f;
    }

    /// <summary>
    /// Callback for the effects volume slider.
    /// </summary>
    /// <param name="slider">Volume slider.</param>
    public void OnSlider_EffectsVolume(Slider slider)
    {
        GameManager.Instance.settings.SFXVolume = slider.value / 100f;
    }

    /// <summary>
    /// Callback for the ambient volume slider.
    /// </summary>
    /// <param name="slider">Volume slider.</param>
    public void OnSlider_AmbientVolume(Slider slider)
    {
        GameManager.Instance.settings.AmbientVolume = slider.value / 100f;
    }
    #endregion

    #region Button Callbacks
    /// <summary>
    /// Restore purchases button callback.
    /// </summary>
    public void OnButton_RestorePurchases()
    {
        IAPManager.Instance.RestorePurchases();
    }

    /// <summary>
    /// Reset all data button callback.
    /// </summary>
    public void OnButton_ResetProgress()
    {
        // After the reset, the open page is closed and the game goes back to the menu to reload
        // its state.
        PlayerData.Instance.ResetAllData();

        PopupManager.Instance.PreviousContentPage();
        GameManager.Instance.BackToMenu();
    }

    /// <summary>
    /// Tutorial toggle.
    /// </summary>
    public void OnButton_TutorialToggle()
    {
        GameManager.Instance.settings.Tutorials = !GameManager.Instance.settings.Tutorials;

        TutorialsOnOffReplacer.SwitchEntry(GameManager.Instance.settings.Tutorials ? 0 : 1);
    }

    /// <summary>
    /// Facebook logout/login button callback.
    /// </summary>
    public void OnButton_FacebookLogout()
    {
        if (PlayerData.Instance.SocialStatus == SocialStatus.LoggedOut)
        {
            SocialManager.Instance.LogIn();
        }
        else
        {
            SocialManager.Instance.LogOut();
        }
    }

    /// <summary>
    /// Any settings changed on this screen are saved whenever it closes.
    /// </summary>
    public override void Hide()
    {
        GameManager.Instance.SaveAll();
        base.Hide();
    }

    /// <summary>
    /// Rate the app button callback.
    /// </summary>
    public void OnButton_RateApp()
    {
        SocialManager.RateApp();
    }
    #endregion
}
