/*
 * Lets the player preview, select and buy tank riders. Start builds one selector per rider type in
 * the resource list and, one frame later, previews the current rider. Two info pages alternate:
 * previewing a different rider hides the shown page, then fills and shows the other one. Selecting
 * applies a rider only when it is unlocked or the permanent boost is owned, and Buy passes the
 * rider's product ID to IAPManager. Show refreshes the coin count, the selectors and the visible
 * page's buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomizationScreen : UIScreen
{
    public SkinInfoPage infoPage;
    private SkinInfoPage[] infoPages;
    public SkinSelector skinSelector;
    public Transform skinListTransform;
    public Text coinCountText;
    public Text riderPriceText;

    public GameObject unlockButton;
    public GameObject selectButton;

    private int pageIterator;
    private bool isSomethingSelected;
    private TankRider.Type currentSelection;
    List<SkinSelector> skinSelectorList;

    public void Awake()
    {
        ScreenType = Type.SubScreen;
        // The second page is a clone of the first, so each new preview fills the page other than
        // the one last shown.
        infoPages = new SkinInfoPage[2];
        infoPages[0] = infoPage;
        infoPages[1] = Instantiate(infoPage, infoPage.transform.parent);
        foreach (InfoPage p in infoPages)
        {
            p.gameObject.SetActive(true);
        }
    }

    public void Start()
    {
        CreateList();
        UpdateCoins();
    }

    public override void Show()
    {
        UpdateCoins();
        RefreshList();
        base.Show();
    }

    private void CreateList()
    {
        // Clears earlier selectors so a repeated CreateList does not duplicate entries.
        if (skinSelectorList != null)
        {
            foreach (SkinSelector p in skinSelectorList)
            {
                Destroy(p.gameObject);
            }
        }
        skinSelectorList = new List<SkinSelector>();
        SkinSelector newSkinSelector;
        foreach (TankRider.Type tankRiderType in PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList.Keys)
        {
            newSkinSelector = Instantiate(skinSelector, skinListTransform);
            newSkinSelector.Set(tankRiderType);
            skinSelectorList.Add(newSkinSelector);
        }
        StartCoroutine(SelectFirst());
    }

    public void RefreshList()
    {
        if (skinSelectorList != null)
        {
            foreach (SkinSelector p in skinSelectorList)
            {
                p.Refresh();
            }
            // pageIterator always points at the page currently shown.
            infoPages[pageIterator].RefreshButtons();
        }
    }

    private void UpdateCoins()
    {
        coinCountText.text = PersistentSingleton<PlayerData>.Instance.Coins.ToString();
    }

    /// <summary>
    /// The int overload lets UI events pass the enum's numeric value.
    /// </summary>
    public void PreviewTankRider(int enumIndex)
    {
        PreviewTankRider((TankRider.Type)enumIndex);
    }

    public void PreviewTankRider(TankRider.Type tankRiderType)
    {
        var tankRiderData = PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[tankRiderType];

        // Previewing the rider already shown does nothing. isSomethingSelected forces the first
        // preview even when currentSelection's default value equals the requested type.
        if (currentSelection != tankRiderType || !isSomethingSelected)
        {
            infoPages[pageIterator].gameObject.SetActive(false);
            // Alternates between 0 and 1: page 0 gives page 1, and the next preview gives page 0
            // again.
            pageIterator = (pageIterator + 1) % 2;
            infoPages[pageIterator].SetPage(tankRiderType);
            infoPages[pageIterator].gameObject.SetActive(true);
            currentSelection = tankRiderType;
            isSomethingSelected = true;
        }
    }

    public void SelectTankRider()
    {
        var tankRiderType = currentSelection;

        // A count above zero in UnlockedRiders counts as owned. RefreshList runs whether or not
        // the rider changed.
        if (PersistentSingleton<PlayerData>.Instance.UnlockedRiders[tankRiderType] > 0 || PersistentSingleton<PlayerData>.Instance.PermanentBoostMode)
        {
            PersistentSingleton<GameManager>.Instance.ChangeTankRider(tankRiderType);
        }

        RefreshList();
    }
    public void Buy()
    {
        var tankRiderType = currentSelection;
        PersistentSingleton<IAPManager>.Instance.PurchaseProduct(PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[tankRiderType].ID);
    }

    /// <summary>
    /// Runs one frame after the list is built and previews the rider stored in
    /// PlayerData.TankRiderType.
    /// </summary>
    private IEnumerator SelectFirst()
    {
        yield return null;
        PreviewTankRider(PlayerData.TankRiderType);
    }
}
