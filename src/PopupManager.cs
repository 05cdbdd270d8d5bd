using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Manages popups. Allows to create and destroy any kind of popup in code.
/// </summary>
public class PopupManager : BaseScreen
{
    #region StaticMembers
    /// <summary>
    /// Class instance.
    /// </summary>
    public static PopupManager Instance;
    #endregion

    #region Prefabs
    /// <summary>
    /// Binary question popup prefab.
    /// </summary>
    public GenericPopup popupPrefab;
    /// <summary>
    /// Generic page prefab for the content.
    /// </summary>
    public GenericContentScreen genericContentPrefab;
    #endregion

    /// <summary>
    /// Cached list of all content objects.
    /// </summary>
    private List<GenericContentScreen> currentContentList;

    /// <summary>
    /// Whether a content page is being shown at the moment.
    /// </summary>
    public static bool IsShowingPage;


    /// <summary>
    /// The instance is set in the constructor, so static calls work before Awake has run.
    /// </summary>
    public PopupManager()
    {
        Instance = this;
    }

    private void Awake()
    {
        currentContentList = new List<GenericContentScreen>();
    }

    /// <summary>
    /// Creates a new dialog.
    /// </summary>
    /// <param name="header">Dialog title.</param>
    /// <param name="message">Message.</param>
    /// <param name="onYes">Callback for yes button click.</param>
    /// <param name="onNo">Callback for no button click.</param>
    public static void ShowDialog(string header, string message, UnityAction onYes = null, UnityAction onNo = null)
    {
        GenericPopup popup = Instantiate(Instance.popupPrefab, Instance.transform, false);
        popup.parentScreen = Instance;
        popup.Set(header, message, onYes, onNo);
    }

    /// <summary>
    /// Creates a static content page.
    /// </summary>
    /// <param name="content">Content to show.</param>
    public static void ShowContentPage(GameObject content, Transform parent)
    {
        GenericContentScreen page = Instantiate(Instance.genericContentPrefab, parent, false);
        page.parentScreen = Instance;
        page.Set(content);
        // IsShowingPage stays true while at least one page is cached; removing the last one clears
        // it.
        Instance.currentContentList.Add(page);
        IsShowingPage = true;
    }

    /// <summary>
    /// Removes the cached last page.
    /// </summary>
    public void RemoveLastPage()
    {
        if (currentContentList.Count > 0)
        {
            if (currentContentList.Count == 1)
            {
                IsShowingPage = false;
            }

            currentContentList.RemoveAt(currentContentList.Count - 1);
        }
    }

    /// <summary>
    /// Go to the previous screen.
    /// </summary>
    public void PreviousContentPage()
    {
        // Hides the newest page. When no pages are left, it hides the popup layer itself.
        if (currentContentList.Count > 0)
        {
            if (currentContentList.Count == 1)
            {
                IsShowingPage = false;
            }
            currentContentList.Last().Hide();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Android back button callback.
    /// </summary>
    public override void Back()
    {
        PreviousContentPage();
    }

    public void ShowProcessingError()
    {
        ScreenManager.GetScreen<ProcessingScreen>().ShowError();
    }

    public void ShowProcessing()
    {
        ScreenManager.GetScreen<ProcessingScreen>().ShowProcessing();
    }
}
