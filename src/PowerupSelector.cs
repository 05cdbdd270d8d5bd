/*
 * One list entry for a powerup. Set fills its name, level text and icon from
 * PlayerData.powerUpsData, and the select button passes its type to PowerupsScreen.SelectEntry.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupSelector : MonoBehaviour
{
    public Text NameText;
    public Text LevelText;
    public Image PowerupImage;
    public Image LockedImage;

    public PowerUpData.PowerUpType PowerupType;

    public void Set(PowerUpData.PowerUpType powerupType)
    {
        PowerupType = powerupType;
        PowerUpData data = PlayerData.powerUpsData[powerupType];
        NameText.text = data.name;
        // A negative UnlockedLevel marks a locked powerup, shown darkened with the lock image and
        // the first level's icon.
        if (data.UnlockedLevel < 0)
        {
            LockedImage.gameObject.SetActive(true);
            PowerupImage.color = new Color(0.15f, 0.15f, 0.15f, 0.75f);
            LevelText.text = "Research in progress";
            PowerupImage.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[data.levelData[0].IconName];
        }
        else
        {
            PowerupImage.color = new Color(1f, 1f, 1f, 1f);
            LockedImage.gameObject.SetActive(false);
            // Levels are stored from 0 and shown from 1; for example, UnlockedLevel 2 reads "Level
            // 3" and uses the icon from levelData[2].
            LevelText.text = "Level " + (data.UnlockedLevel + 1);
            PowerupImage.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[data.levelData[data.UnlockedLevel].IconName];
        }
    }

    public void OnButton_Select()
    {
        ScreenManager.GetScreen<PowerupsScreen>().SelectEntry(PowerupType);
    }
}
