/*
 * Grid button for one enemy type that opens its tankpedia entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class TankpediaIcon : MonoBehaviour
{
    public EnemyManager.EnemyType EnemyType;
    public Image icon;

    public void OnButton_Icon()
    {
        ScreenManager.GetScreen<TankpediaScreen>().SelectEntry(EnemyType);
    }
}
