/// <summary>
/// Tutorial screen whose play button starts a story-mode game.
/// </summary>
public class TutorialScreen : UIScreen
{
    public void OnButton_Play()
    {
        PersistentSingleton<GameManager>.Instance.StartGame(GameManager.GameMode.STORY);
    }
}
