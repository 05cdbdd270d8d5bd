/*
 * Top-level screen with an optional close button and summary button. Show hides the close button
 * when disableCloseButton is set. It shows and focuses the summary button only outside the menu
 * state. Back only hides the screen while in the menu, otherwise returns the game to the menu, and
 * then runs the base Back.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseScreen : UIScreen
{
    public bool AutoHideChildren;
    public Button closeButton;
    public GameObject summaryButton;

    [HideInInspector]
    public bool disableCloseButton;

    void Awake()
    {
        ScreenType = Type.BaseScreen;
    }

    public override void Show()
    {
        base.Show();

        if (closeButton != null)
            closeButton.gameObject.SetActive(!disableCloseButton);

        if (summaryButton)
        {
            if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU)
            {
                summaryButton.SetActive(false);
            }
            else
            {
                summaryButton.SetActive(true);
                // Gives the summary button UI focus so it is the active selection for navigation.
                summaryButton.GetComponent<Button>().Select();
            }
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Back()
    {
        if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU)
            Hide();
        else
            PersistentSingleton<GameManager>.Instance.BackToMenu();

        base.Back();
    }

    public void OnButton_Close()
    {
        Back();
    }
}
