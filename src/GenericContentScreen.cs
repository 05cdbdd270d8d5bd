/*
 * Shows a copy of a content prefab inside this screen. Once hidden, it removes the last
 * PopupManager page and destroys itself, so each instance is used only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericContentScreen : UIScreen
{
    private GameObject currentContent;

    public float randomRotation = 40;
    public float randomPosition = 1;

    public void Set(GameObject content)
    {
        currentContent = Instantiate(content, transform);
        currentContent.SetActive(true);
        Show();
    }

    protected override void OnHidden()
    {
        base.OnHidden();
        PopupManager.Instance.RemoveLastPage();
        Destroy(this.gameObject);
    }
}
