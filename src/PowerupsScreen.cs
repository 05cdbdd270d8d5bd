/*
 * Lists every powerup as a PowerupSelector and shows the picked one on one of two info pages that
 * take turns. Start builds the list and selects its first entry a frame later. Selector buttons
 * call SelectEntry, which swaps pages only when the choice changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerupsScreen : UIScreen
{
    public InfoPage[] infoPages;

    public PowerupSelector powerupSelector;
    public Transform powerupListTransform;

    private int pageIterator;
    private bool isSomethingSelected = false;
    private PowerUpData.PowerUpType currentSelection;
    private List<PowerupSelector> powerupSelectorList;

    public void Awake()
    {
        ScreenType = Type.SubScreen;
    }

    public void Start()
    {
        CreatePowerupList();
    }

    /// <summary>
    /// Creates powerup selector prefabs for all powerup data.
    /// </summary>
    private void CreatePowerupList()
    {
        // Old selectors are destroyed so a rebuild leaves no duplicates.
        if (powerupSelectorList != null)
        {
            foreach (var selector in powerupSelectorList)
            {
                Destroy(selector.gameObject);
            }
        }
        powerupSelectorList = new List<PowerupSelector>();

        PowerupSelector ps;
        foreach (var key in PlayerData.powerUpsData.Keys)
        {
            ps = Instantiate(powerupSelector, powerupListTransform);
            ps.Set(key);
            powerupSelectorList.Add(ps);
        }
        StartCoroutine(SelectFirst());
    }

    /// <summary>
    /// Int overload for UI events; the value is cast straight to PowerUpType.
    /// </summary>
    public void SelectEntry(int enumIndex)
    {
        SelectEntry((PowerUpData.PowerUpType)enumIndex);
    }

    /// <summary>
    /// Sets powerup info on the left side.
    /// </summary>
    public void SelectEntry(PowerUpData.PowerUpType powerupType)
    {
        PowerUpData powerupData = PlayerData.powerUpsData[powerupType];

        // Max with 0 makes a locked powerup (UnlockedLevel -1) use its first level's icon, as
        // PowerupSelector does.
        var iconName = powerupData.levelData[Mathf.Max(powerupData.UnlockedLevel, 0)].IconName;

        // The flag is needed because currentSelection starts at the enum's default value, which
        // would otherwise block the first pick of that type. Picking the shown powerup again does
        // nothing.
        if (currentSelection != powerupType || !isSomethingSelected)
        {
            infoPages[pageIterator].gameObject.SetActive(false);
            // Flips between pages 0 and 1, so infoPages needs at least two entries.
            pageIterator = (pageIterator + 1) % 2;

            Sprite powerupIcon = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[iconName];
            infoPages[pageIterator].SetPage(powerupType, powerupIcon);
            infoPages[pageIterator].gameObject.SetActive(true);

            currentSelection = powerupType;
            isSomethingSelected = true;
        }
    }

    /// <summary>
    /// Selects the first available powerup.
    /// </summary>
    private IEnumerator SelectFirst()
    {
        yield return null;
        SelectEntry(powerupSelectorList[0].PowerupType);
    }
}
