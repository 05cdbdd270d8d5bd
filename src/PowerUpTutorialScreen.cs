/*
 * Shows a powerup's name and tutorial text as a pause. ShowTutorial locks input and sets time
 * scale to 0. OnButton_Continue undoes both and hides the screen, so each show must be closed
 * through it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpTutorialScreen : UIScreen
{
    public Image highlightImage;
    
    public Text headerText;
    public Text descriptionText;
    public Text nameText;

    private bool initialized;

    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        initialized = true;
    }

    /// <summary>
    /// Opens the popup.
    /// </summary>
    public void ShowTutorial(PowerUpData data)
    {
        ScreenManager.ShowScreen<PowerUpTutorialScreen>();

        if (!initialized)
        {
            Initialize();
        }

        descriptionText.text = data.tutorialText;
        nameText.text = data.name;
        
        InputManager.Lock();

        // Stops scaled time, FixedUpdate included, until Continue is pressed.
        Time.timeScale = 0;

        AudioManager.PlaySound("show_hint");
    }


    #region ButtonCallbacks

    public void OnButton_Continue()
    {
        InputManager.Unlock();

        Time.timeScale = 1;

        ScreenManager.HideScreen<PowerUpTutorialScreen>();
    }

    #endregion
}
