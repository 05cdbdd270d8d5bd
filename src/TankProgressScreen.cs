/*
 * Lists the tank tiers as selectors showing each tier's status, and displays one tier at a time
 * through two alternating page instances. Each ChangePage fills and shows one page and hides the
 * other, so the pages' open and close animations can overlap. The current page is kept between
 * showings, and Show refreshes the statuses before redrawing it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TankProgressScreen : UIScreen
{
    public ProjectCard ProjectCardPrefab;
    public TankProjectSelector TankProjectSelector;
    public Transform ResearchLevelsParent;
    private int currentPage;
    private int maxPage;
    public TankProgressPage tankProgressPage;
    private TankProgressPage[] pages;
    private int pageIterator;
    private List<TankProjectSelector> tankProjectSelectors;

    public void Awake()
    {
        ScreenType = UIScreen.Type.SubScreen;
        // Set before the page is cloned, so both page instances carry the card prefab.
        tankProgressPage.ProjectCardPrefab = ProjectCardPrefab;
        pages = new TankProgressPage[] { tankProgressPage, Instantiate(tankProgressPage, tankProgressPage.transform.parent) };
    }

    public void Start()
    {
        maxPage = PersistentSingleton<PlayerData>.Instance.TankTierList.Count - 1;

        tankProjectSelectors = new List<TankProjectSelector>();
        for (int i = 0; i <= maxPage; i++)
        {
            TankProjectSelector researchProject = Instantiate(TankProjectSelector, ResearchLevelsParent);
            researchProject.Index = i;
            researchProject.LevelNameLabel.text = "Level " + (i + 1);
            tankProjectSelectors.Add(researchProject);
        }
        TankProjectSelector.gameObject.SetActive(false);

        // RefreshSelectors skips its work while the selector list is null, that is, before Start
        // has built it.
        RefreshSelectors();
    }

    private void RefreshSelectors()
    {
        if (tankProjectSelectors != null)
        {
            for (int i = 0; i < tankProjectSelectors.Count; i++)
            {
                TankTierStatus status = PersistentSingleton<PlayerData>.Instance.TankTierList[i].Status;
                tankProjectSelectors[i].StatusCompletedParent.SetActive(status == TankTierStatus.Completed);
                tankProjectSelectors[i].StatusResearchingParent.SetActive(status == TankTierStatus.InProgress);
                tankProjectSelectors[i].StatusLockedParent.SetActive(status == TankTierStatus.Locked);
            }
        }
    }

    public override void Show()
    {
        base.Show();
        RefreshSelectors();
        ChangePage(currentPage);
    }

    public void ChangePage(int pageIndex)
    {
        currentPage = Utils.Wrap(pageIndex, 0, maxPage);
        pages[pageIterator].ShowPage(currentPage);
        pages[pageIterator].Show();
        // pageIterator moves to the page not just shown, which is hidden now and will receive the
        // next ShowPage.
        pageIterator = Utils.Wrap(pageIterator + 1, 0, 1);
        pages[pageIterator].Hide();
    }

    public void NextPage()
    {
        ChangePage(currentPage + 1);
    }

    public void PreviousPage()
    {
        ChangePage(currentPage - 1);

    }
}
