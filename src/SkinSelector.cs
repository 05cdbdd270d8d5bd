/*
 * List entry for one tank rider. Set stores the type and shows its name and icon, and Refresh
 * shows the lock overlay and a status line from PlayerData. Pressing the entry previews the rider
 * on CustomizationScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinSelector : MonoBehaviour
{
    public Text NameText;
    public Text DescriptionText;
    public Image TankRiderImage;
    public Image LockedImage;
    public TankRider.Type TankRiderType;

    private bool unlocked;

    public void Set(TankRider.Type tankRiderType)
    {
        TankRiderType = tankRiderType;

        var tankRiderData = PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[tankRiderType];
        NameText.text = tankRiderData.Name;

        // A missing icon leaves the previous sprite in place.
        if (PersistentSingleton<ResourcesManager>.Instance.tankRiderSprites.TryGetValue(tankRiderData.IconName, out Sprite sprite))
        {
            TankRiderImage.sprite = sprite;
        }
        TankRiderImage.color = new Color(1, 1, 1, 1);

        Refresh();
    }

    public void OnButton_Select()
    {
        ScreenManager.GetScreen<CustomizationScreen>().PreviewTankRider(TankRiderType);
    }

    public void Refresh()
    {
        unlocked = PersistentSingleton<PlayerData>.Instance.UnlockedRiders[TankRiderType] > 0 || PersistentSingleton<PlayerData>.Instance.PermanentBoostMode;

        LockedImage.gameObject.SetActive(!unlocked);
        // Locked riders read "Locked", an unlocked rider that is the current one reads "Selected",
        // and any other unlocked rider shows nothing.
        DescriptionText.text = unlocked ? PlayerData.TankRiderType == TankRiderType ? "Selected" : string.Empty : "Locked";
    }
}
