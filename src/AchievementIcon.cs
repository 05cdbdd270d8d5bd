/*
 * Medal button in the achievements grid. It shows its sprite at full color when the achievement is
 * completed, or dimmed and mostly transparent otherwise. On click it passes its type and index to
 * the achievements screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementIcon : MonoBehaviour
{
    public Achievements.AchievementType AchievementType;
    public Image icon;
    [HideInInspector]
    public int AchievementIndex;

    public void SetAchievement(Sprite sprite, bool completed = false)
    {
        icon.sprite = sprite;
        if (completed)
        {
            icon.color = Vector4.one;
        }
        else
        {
            icon.color = new Vector4(0.14f, 0.11f, 0.219f, 0.2f);
        }
    }

    public void OnButton_Icon()
    {
        ScreenManager.GetScreen<AchievementsScreen>().SelectAchievement(AchievementType, AchievementIndex);
    }
}
