/// <summary>
/// Holds callbacks for the pause screen.
/// </summary>
public class PauseScreen : UIScreen
{
    /// <summary>
    /// Android back button callback.
    /// </summary>
    public override void Back()
    {
        OnButton_Resume();
        base.Back();
    }

    /// <summary>
    /// Resume button callback.
    /// </summary>
    public void OnButton_Resume()
    {
        GameManager.Instance.Resume();
    }

    /// <summary>
    /// Quit button callback.
    /// </summary>
    public void OnButton_Quit()
    {
        GameManager.Instance.BackToMenu();
    }

    public override void Show()
    {
        AudioManager.PlaySound("ui_pause");
        base.Show();
    }
}
