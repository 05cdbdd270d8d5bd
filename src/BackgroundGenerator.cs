using UnityEngine;

/// <summary>
/// Background of the level. Its detail objects are shown only at high background quality; the
/// setting is applied when the background is enabled and whenever it changes.
/// </summary>
public class BackgroundGenerator : MonoBehaviour
{
    /// <summary>
    /// Layers hidden at low background quality.
    /// </summary>
    public GameObject[] detailObjects = new GameObject[0];

    private static BackgroundGenerator instance;

    void OnEnable()
    {
        instance = this;
        ApplySetttings();
    }

    public static void ApplySetttings()
    {
        if (PersistentSingleton<GameManager>.Instance != null && instance != null)
        {
            switch (PersistentSingleton<GameManager>.Instance.settings.BackgroundQuality)
            {
                case 0:
                    instance.SetDetail(false);
                    break;
                case 1:
                    instance.SetDetail(true);
                    break;
                default:
                    break;
            }
        }
    }

    private void SetDetail(bool active)
    {
        foreach (GameObject detail in detailObjects)
        {
            detail.SetActive(active);
        }
    }
}
