/*
 * Shows one tank tier as a page of power-up cards. Each card is marked completed, locked or in
 * progress by comparing its place in the sorted power-up levels with the next upgrade index. The
 * cards are created lazily, one per slot, on the first ShowPage. The page counter and slider count
 * completed cards plus the fraction of the card in progress.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TankProgressPage : UIScreen
{
    public Text VersionText;
    public Text ProgressText;
    public Slider ProgressSlider;
    public Image TankImage;
    public Transform[] PowerupSlots;

    [HideInInspector]
    public ProjectCard ProjectCardPrefab;
    private ProjectCard[] ProjectCards;
    private bool initialized;

    /// <summary>
    /// Runs once per page and creates one card under each slot.
    /// </summary>
    private void Initialize()
    {
        ProjectCards = new ProjectCard[PowerupSlots.Length];
        for (int i = 0; i < PowerupSlots.Length; i++)
        {
            ProjectCards[i] = Instantiate(ProjectCardPrefab, PowerupSlots[i]);
        }
        initialized = true;
    }

    public void ShowPage(int pageIndex)
    {
        int completedNumber = 0;
        float inProgressFill = 0;
        if (!initialized) Initialize();
        int nextUpgradeIndex = Singleton<PowerUpsManager>.Instance.GetNextPowerupIndex();

        // Cards of earlier tiers are skipped: with tier counts 4, 5 and 6, page 2 starts at 9 and
        // covers indices 9 to 14.
        int offset = PersistentSingleton<PlayerData>.Instance.TankTierList.Take(pageIndex).Sum(s => s.PowerupCount);
        int powerupCount = PersistentSingleton<PlayerData>.Instance.TankTierList[pageIndex].PowerupCount;

        for (int i = 0; i < ProjectCards.Length; i++)
        {
            int upgradeIndex = offset + i;

            // Cards beyond the tier's count or the sorted level list are hidden.
            if (upgradeIndex < Singleton<PowerUpsManager>.Instance.SortedPowerupLevelData.Count && i < powerupCount)
            {
                PowerUpLevelData level = Singleton<PowerUpsManager>.Instance.SortedPowerupLevelData[upgradeIndex];
                ProjectCards[i].gameObject.SetActive(true);
                ProjectCards[i].Icon.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[level.IconName];
                ProjectCards[i].NameText.text = level.PowerUpData.name;
                if (level.Level > 1) ProjectCards[i].NameText.text += " " + level.Level;
            }
            else
            {
                ProjectCards[i].gameObject.SetActive(false);
            }

            ProjectCards[i].ProgressParent.SetActive(false);

            // A negative next index counts every card as completed; continue skips the locked and
            // in-progress checks.
            if (upgradeIndex < nextUpgradeIndex || nextUpgradeIndex < 0)
            {
                if (i < powerupCount)
                {
                    ProjectCards[i].ProgressImage.fillAmount = 1;
                    ProjectCards[i].UnlockedParent.SetActive(true);
                    ProjectCards[i].LockedParent.SetActive(false);
                    completedNumber++;
                    continue;
                }
            }

            if (upgradeIndex > nextUpgradeIndex)
            {
                ProjectCards[i].ProgressImage.fillAmount = 0;
                ProjectCards[i].UnlockedParent.SetActive(false);
                ProjectCards[i].LockedParent.SetActive(true);
            }

            if (upgradeIndex == nextUpgradeIndex)
            {
                // In progress
                float previousUpgradeRequiredIntel = upgradeIndex == 0 ? 0
                    : Singleton<PowerUpsManager>.Instance.SortedPowerupLevelData[upgradeIndex - 1].RequiredIntel;
                // Fill measures intel since the previous level's requirement: with 200 before, 500
                // required and 320 collected, it is 120 / 300 = 0.4, then mapped between the
                // card's MinFill and MaxFill.
                inProgressFill = (float)(PlayerData.TotalStatistics.intelCollected - previousUpgradeRequiredIntel)
                    / (Singleton<PowerUpsManager>.Instance.SortedPowerupLevelData[upgradeIndex].RequiredIntel - previousUpgradeRequiredIntel);
                ProjectCards[i].ProgressImage.fillAmount = Mathf.Lerp(ProjectCards[i].MinFill, ProjectCards[i].MaxFill, inProgressFill);
                ProjectCards[i].UnlockedParent.SetActive(true);
                ProjectCards[i].LockedParent.SetActive(false);
                ProjectCards[i].ProgressParent.SetActive(true);
            }
        }
        // Page 0 reads "1.0".
        VersionText.text = (pageIndex + 1).ToString("0.0");
        ProgressText.text = completedNumber + "/" + powerupCount;
        // Completed cards plus the partial fill, over the tier's count; with 2 done, 0.4 in
        // progress and 5 cards, this is 0.48.
        ProgressSlider.value = ((float)completedNumber + inProgressFill) / powerupCount;
    }
}
