/*
 * Rebuilds the achievements grid each time the screen is shown and drives its detail panel.
 * GenerateIcons destroys the previous medals and spawns one icon per achievement key, skipping
 * None, COUNT and Sonic. It pairs each icon with the medal sprite at the same running index and
 * selects the first one. Clicking an icon calls SelectAchievement, which fills in the name,
 * description, progress and large image. The grand prize object is shown only when every listed
 * achievement is completed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsScreen : UIScreen
{
    public GameObject medalPrefab;

    private GridLayoutGroup gridLayout;

    List<Sprite> medalSprites;

    public Text achievementNameText;
    public Text achievementDescriptionText;
    public Text achievementProgressText;

    public Image achievementImage;

    public GameObject GrandPrizeAchievementObject;

    private List<GameObject> medals;

    private void Awake()
    {
        gridLayout = transform.GetComponentInChildren<GridLayoutGroup>();
        // Sprites are matched to achievements by position, so the loaded order must line up with
        // the order of the achievementData keys after skips. Having fewer sprites than icons makes
        // medalSprites[medalIndex] throw.
        medalSprites = new List<Sprite>(Resources.LoadAll<Sprite>("Textures/medals"));
        ScreenType = Type.SubScreen;
    }

    public override void Show()
    {
        base.Show();
        GenerateIcons();
    }

    public void OnButton_Back()
    {
        ScreenManager.HideScreen<AchievementsScreen>();
    }

    public void SelectAchievement(Achievements.AchievementType aType, int index)
    {
        achievementNameText.text = PersistentSingleton<Achievements>.Instance.achievementData[aType].name;
        achievementDescriptionText.text = PersistentSingleton<Achievements>.Instance.achievementData[aType].description;
        // Progress reads as current over target, e.g. "3/10".
        achievementProgressText.text = PersistentSingleton<Achievements>.Instance.GetAchievementCurrentValue(aType) + "/" + PersistentSingleton<Achievements>.Instance.achievementData[aType].count;
        achievementImage.sprite = medalSprites[index];

        if (PlayerData.CompletedAchievements.IsSet(aType))
        {
            achievementImage.color = Vector4.one;
        }
        else
        {
            achievementImage.color = new Vector4(0.14f, 0.11f, 0.219f, 0.2f);
        }
    }

    public void GenerateIcons()
    {
        var medalIndex = 0;
        // Starts true and becomes false at the first incomplete achievement, after which the check
        // is skipped. With no keys at all, the prize stays shown.
        var grandPrizeCompleted = true;
        
        if (medals != null)
            foreach (GameObject medal in medals)
            {
                Destroy(medal);
            }


        // Looked up again in case it is still unset, for example when this public method runs
        // before Awake.
        if (gridLayout == null)
            gridLayout = transform.GetComponentInChildren<GridLayoutGroup>();

        medals = new List<GameObject>();
        foreach (Achievements.AchievementType m in PersistentSingleton<Achievements>.Instance.achievementData.Keys)
        {
            if (m == Achievements.AchievementType.None || m == Achievements.AchievementType.COUNT || m == Achievements.AchievementType.Sonic)
                continue;


            var newIcon = Instantiate(medalPrefab, Vector3.zero, Quaternion.Euler(0, 0, 0), gridLayout.transform).GetComponent<AchievementIcon>();
            newIcon.AchievementType = m;
            newIcon.AchievementIndex = medalIndex;
            newIcon.SetAchievement(medalSprites[medalIndex], PlayerData.CompletedAchievements.IsSet(m));
            if(grandPrizeCompleted)
                grandPrizeCompleted = PlayerData.CompletedAchievements.IsSet(m);

            // Selecting the first generated medal gives the detail panel a default entry.
            if (medalIndex == 0)
            {
                SelectAchievement(m, medalIndex);
            }

            medalIndex++;
            medals.Add(newIcon.gameObject);
        }

        GrandPrizeAchievementObject.SetActive(grandPrizeCompleted);
    }
}
