/*
 * Keeps a pool of world-space popups under PopupParent. The static ShowIntelCounter spawns one at
 * a given position unless GameManager turns intel popups off.
 */
using UnityEngine;

public class WorldSpacePopupManager : Singleton<WorldSpacePopupManager>
{
    public Transform PopupParent;

    ObjectPool IntelPopupPool;

    public override void Awake()
    {
        base.Awake();

        IntelPopupPool = new ObjectPool(PersistentSingleton<ResourcesManager>.Instance.WorldSpacePopupPrefab.gameObject, PopupParent, 2, true);
    }

    public static void ShowIntelCounter(int count, Vector3 position)
    {
        if (PersistentSingleton<GameManager>.Instance.DisableIntelPopups)
            return;

        WorldSpacePopup popup = Singleton<WorldSpacePopupManager>.Instance.IntelPopupPool.Spawn().GetComponent<WorldSpacePopup>();
        // A count of 3 shows the text "+3".
        popup.Initialize(position, "+" + count);
    }

}
