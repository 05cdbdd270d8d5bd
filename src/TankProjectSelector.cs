/*
 * Tier list entry: Select asks the tank progress screen to show the page at this entry's Index.
 */
using UnityEngine;
using UnityEngine.UI;

public class TankProjectSelector : MonoBehaviour
{
    public int Index;
    public Text LevelNameLabel;
    public GameObject StatusLockedParent;
    public GameObject StatusResearchingParent;
    public GameObject StatusCompletedParent;

    public void Select()
    {
        ScreenManager.GetScreen<TankProgressScreen>().ChangePage(Index);
    }
}
