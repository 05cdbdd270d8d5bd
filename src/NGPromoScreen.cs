/*
 * Shows one promo prefab each time the screen opens. The first pick is random, and each later Show
 * steps to the next prefab. It also closes the Boost Mode and Continue screens if either is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGPromoScreen : UIScreen
{
    [Header("Content Settings")]
    [SerializeField]
    private Transform contentParent;
    [SerializeField]
    private List<GameObject> contentPrefabs;

    /// <summary>
    /// Static, so the position carries across every Show and all instances; -1 marks that no prefab
    /// has been picked yet.
    /// </summary>
    private static int promoIndex = -1;
    private GameObject currentContent;

    public override void Show()
    {
        base.Show();

        if (promoIndex == -1)
        {
            promoIndex = UnityEngine.Random.Range(0, contentPrefabs.Count);
        }
        else
        {
            promoIndex = Utils.Wrap(promoIndex + 1, 0, contentPrefabs.Count - 1);
        }

        if (currentContent)
        {
            Destroy(currentContent);
        }

        currentContent = Instantiate(contentPrefabs[promoIndex], contentParent);

        // Hide Boost Mode and Continue screens
        if (ScreenManager.GetScreen<BoostModeScreen>().IsVisible || ScreenManager.GetScreen<ContinueScreen>().IsVisible)
        {
            ScreenManager.GetScreen<BoostModeScreen>().Hide();
            ScreenManager.GetScreen<ContinueScreen>().Hide();
        }
    }
}
