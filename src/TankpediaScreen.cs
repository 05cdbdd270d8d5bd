/*
 * Builds a grid with one icon per enemy type and shows details for the selected type. Details
 * appear in two info pages used alternately: one hides while the other shows the new entry. Types
 * the player has not yet seen show an unknown sprite in place of their preview and details.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TankpediaScreen : UIScreen
{
    private GridLayoutGroup gridLayout;

    public TankpediaIcon TankpediaIconPrefab;
    public Sprite UnknownSprite;
    public InfoPage[] InfoPages;
    private int pageIterator;
    private bool isSomethingSelected;
    private EnemyManager.EnemyType currentSelection;

    private void Awake()
    {
        ScreenType = Type.SubScreen;
    }

    private void Start()
    {
        gridLayout = transform.GetComponentInChildren<GridLayoutGroup>();
        GenerateCards();
    }

    private void GenerateCards()
    {
        foreach (var enemyType in Singleton<EnemyManager>.Instance.enemyDataDict.Keys)
        {
            var card = Instantiate(TankpediaIconPrefab, Vector3.zero, Quaternion.Euler(0f, 0f, 0f), gridLayout.transform);

            card.EnemyType = enemyType;

            // Unseen types keep the prefab's default sprite.
            if (PlayerData.SeenEnemyTypes[enemyType] > 0)
            {
                card.icon.sprite = Resources.Load<Sprite>("Textures/EnemyPreviews/ico_preview_enemy_" + EnemyManager.Instance.enemyDataDict[enemyType].IndexNumber);
            }
        }

        StartCoroutine(SelectFirst());
    }

    private IEnumerator SelectFirst()
    {
        // Waits one frame after the cards are created, then selects the TANK entry.
        yield return null;
        SelectEntry(EnemyManager.EnemyType.TANK);
    }

    public void SelectEntry(EnemyManager.EnemyType enemyType)
    {
        // Reselecting the current entry does nothing; otherwise the visible page hides and the
        // other one receives the new entry.
        if (currentSelection != enemyType || !isSomethingSelected)
        {
            InfoPages[pageIterator].Hide();
            pageIterator = (pageIterator + 1) % 2;
            if (PlayerData.SeenEnemyTypes[enemyType] > 0)
                InfoPages[pageIterator].SetPage(Singleton<EnemyManager>.Instance.enemyDataDict[enemyType],
                            Resources.Load<Sprite>("Textures/EnemyPreviews/ico_enemy_" + Singleton<EnemyManager>.Instance.enemyDataDict[enemyType].IndexNumber));
            else InfoPages[pageIterator].SetUnknown(UnknownSprite);
            InfoPages[pageIterator].Show();
            currentSelection = enemyType;
            isSomethingSelected = true;
        }
    }
}
