/// <summary>
/// Keeps four graphics-option labels in step with GameManager's settings. On enable, each
/// NGTextReplacer switches to the entry matching the current value of its setting. Each button asks
/// GameManager to change that one setting, then reads the value back and switches the label. The
/// label therefore shows whatever the manager stored instead of computing the next option itself.
/// The order matters: reading the setting before the Change call would show the previous value.
/// </summary>
public class VideoOptionsContent : UnityEngine.MonoBehaviour
{
    public NGTextReplacer backgroundText;
    public NGTextReplacer postProcessText;
    public NGTextReplacer filmEffectText;
    public NGTextReplacer visualQualityText;

    private void OnEnable()
    {
        backgroundText.SwitchEntry(PersistentSingleton<GameManager>.Instance.settings.BackgroundQuality);
        visualQualityText.SwitchEntry(PersistentSingleton<GameManager>.Instance.settings.VisualQuality);
        postProcessText.SwitchEntry(PersistentSingleton<GameManager>.Instance.settings.PostProcessQuality);
        filmEffectText.SwitchEntry(PersistentSingleton<GameManager>.Instance.settings.FilmEffect);
    }

    public void OnButton_BackgroundQuality()
    {
        PersistentSingleton<GameManager>.Instance.ChangeBackgroundQuality();
        backgroundText.SwitchEntry(PersistentSingleton<GameManager>.Instance.settings.BackgroundQuality);
    }

    public void OnButton_VisualQuality()
    {
        PersistentSingleton<GameManager>.Instance.ChangeVisualQuality();
        visualQualityText.SwitchEntry(PersistentSingleton<GameManager>.Instance.settings.VisualQuality);
    }

    public void OnButton_PostProcessQuality()
    {
        PersistentSingleton<GameManager>.Instance.ChangePostProcessQuality();
        postProcessText.SwitchEntry(PersistentSingleton<GameManager>.Instance.settings.PostProcessQuality);
    }

    public void OnButton_FilmEffect()
    {
        PersistentSingleton<GameManager>.Instance.ChangeFilmEffect();
        filmEffectText.SwitchEntry(PersistentSingleton<GameManager>.Instance.settings.FilmEffect);
    }
}
