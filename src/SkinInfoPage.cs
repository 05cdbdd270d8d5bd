/*
 * Detail page for one tank rider. SetPage fills the name, description, preview sprite and coin
 * price from ResourcesManager, then RefreshButtons uses PlayerData to choose between the unlock,
 * select and selected controls. The press button either selects the rider or buys it through
 * CustomizationScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinInfoPage : InfoPage
{
    private Sprite defaultSprite;

    public Text priceText;
    public GameObject topButtonParent;
    public GameObject unlockContainer;
    public GameObject selectContainer;
    public GameObject selectedContainer;

    private bool unlocked;
    private bool isSkinSelected;

    private TankRider.Type riderType;
    private TankRiderData tankRiderData;

    public void SetPage(TankRider.Type tankRiderType)
    {
        riderType = tankRiderType;

        if(defaultSprite == null)
        {
            // The first preview sprite is kept as the fallback for riders whose preview icon is
            // not found.
            defaultSprite = preview.sprite;
        }

        tankRiderData = PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[riderType];
        nameText.text = tankRiderData.Name;
        descText.text = tankRiderData.Description;
        if (PersistentSingleton<ResourcesManager>.Instance.tankRiderSprites.TryGetValue(tankRiderData.PreviewIconName, out Sprite sprite))
        {
            preview.sprite = sprite;
        }
        else
        {
            preview.sprite = defaultSprite;
        }

        priceText.text = tankRiderData.PriceCoins.ToString();

        RefreshButtons();
    }

    public void RefreshButtons()
    {
        // PermanentBoostMode makes every rider count as unlocked.
        unlocked = PersistentSingleton<PlayerData>.Instance.UnlockedRiders[riderType] > 0 || PersistentSingleton<PlayerData>.Instance.PermanentBoostMode;
        unlockContainer.SetActive(!unlocked);

        isSkinSelected = PlayerData.TankRiderType == riderType;
        selectedContainer.SetActive(isSkinSelected);

        selectContainer.SetActive(unlocked && !isSkinSelected);

        // Disabled riders hide the whole top button row, whatever their unlock state.
        if(tankRiderData.Disabled)
        {
            topButtonParent.SetActive(false);
        }
        else
        {
            topButtonParent.SetActive(true);
        }
    }

    public void OnButton_Press()
    {
        if(unlocked)
        {
            ScreenManager.GetScreen<CustomizationScreen>().SelectTankRider();
            // Only the select and selected controls are recomputed, since selecting does not
            // change the unlocked state.
            isSkinSelected = PlayerData.TankRiderType == riderType;
            selectedContainer.SetActive(isSkinSelected);
            selectContainer.SetActive(unlocked && !isSkinSelected);
        }
        else
        {
            ScreenManager.GetScreen<CustomizationScreen>().Buy();
        }
    }


}
