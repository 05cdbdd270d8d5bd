/*
 * Shows a text popup unless the game manager disables the HUD. Switching the text object off and
 * on again fires its disable and enable events, so anything driven by them replays on each call.
 */
using UnityEngine;
using TMPro;

public class BackgroundPopupScreen : UIScreen
{
    public TextMeshProUGUI achievementText;
    public bool ForceHidden = false;

    void Awake()
    {
    }

    public void ShowText(string text)
    {
        if (PersistentSingleton<GameManager>.Instance.DisableHud)
            return;

        achievementText.text = text;
        achievementText.gameObject.SetActive(false);
        achievementText.gameObject.SetActive(true);
    }
}
