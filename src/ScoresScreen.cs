/*
 * Shows a leaderboard list for the chosen level and collection (public or otherwise). Show runs an
 * auth check and then RefreshLeaderboards. When the local user is authenticated, TryGetScores
 * subscribes once to ScoresRecieved and asks SocialManager for scores, and the callback starts the
 * CreateLeaderboards coroutine, which waits for each profile image before adding a row. Otherwise
 * a login button or an unable-to-connect message appears, with showLogin choosing which one, and a
 * later successful social initialization triggers a delayed refresh. The isLoadingLeaderboards
 * flag and the leaderboardsBuild handle are shared between the refresh and the coroutine so a
 * stale build can be stopped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class ScoresScreen : UIScreen
{
    [SerializeField]
    private Sprite GameCenterIcon;
    [SerializeField]
    private Sprite PlayServicesIcon;

    public List<Image> SocialServicesImages;

    [SerializeField]
    private LeaderboardsElement lbElementPrefab;

    [SerializeField]
    private GameObject lbContainer;

    [SerializeField]
    private GameObject waitingSpinner;

    [SerializeField]
    private GameObject facebookButton;

    [SerializeField]
    private GameObject UnableToConnectParent;

    [SerializeField]
    private GameObject NoScoresParent;

    [SerializeField]
    private GameObject ActiveTabHighlightPrefab;

    [SerializeField]
    private List<Transform> TopTabs;

    [SerializeField]
    private List<Transform> BottomTabs;
    private GameObject PreviousHighlightTop;
    private GameObject PreviousHighlightBottom;

    private bool isLoadingLeaderboards;
    private Coroutine leaderboardsBuild;
    /// <summary>
    /// Set to Public in Awake and replaced by SetCollection, which casts a button's integer to the
    /// enum.
    /// </summary>
    private GooglePlayGames.BasicApi.LeaderboardCollection selectedCollection;
    private Level selectedLevel;
    /// <summary>
    /// Null until the first ClearLeaderboards call, which always leaves a fresh empty list.
    /// </summary>
    private List<LeaderboardsElement> lbList;
    /// <summary>
    /// While true, the next failure shows the login button instead of the unable-to-connect
    /// message; Show sets it again, and a failure or a successful initialization clears it.
    /// </summary>
    private bool showLogin = true;

    void Awake()
    {
        // Removing before adding keeps at most one subscription of each handler.
        SocialManager.Initialized -= OnSocialInitialized;
        SocialManager.Initialized += OnSocialInitialized;
        SocialManager.InitializationFailed -= OnSocialInitializationFailed;
        SocialManager.InitializationFailed += OnSocialInitializationFailed;

        selectedCollection = GooglePlayGames.BasicApi.LeaderboardCollection.Public;

        selectedLevel = LevelManager.CurrentLevel;
        SetTopTab(0);
        // The level's integer value doubles as the tab index, so BottomTabs must be ordered like
        // the Level values.
        SetBottomTab((int)LevelManager.CurrentLevel);

        ScreenType = UIScreen.Type.SubScreen;

        foreach(var image in SocialServicesImages)
        {
            image.sprite = PlayServicesIcon;
        }
    }

    void OnDestroy()
    {
        SocialManager.Initialized -= OnSocialInitialized;
        SocialManager.InitializationFailed -= OnSocialInitializationFailed;
        // TryGetScores may still be subscribed if no scores arrived before destruction.
        SocialManager.ScoresRecieved -= OnScoresRecieved;
    }

    public override void Show()
    {
        showLogin = true;
        PersistentSingleton<SocialManager>.Instance.AuthCheck();
        waitingSpinner.SetActive(false);
        // Shown only while not authenticated; the RefreshLeaderboards call below can hide it again
        // through HideMessages.
        facebookButton.SetActive(!Social.localUser.authenticated);
        base.Show();
        RefreshLeaderboards();
    }

    public override void Hide()
    {
        base.Hide();
    }

    void HideMessages()
    {
        waitingSpinner.SetActive(false);
        facebookButton.SetActive(false);
        UnableToConnectParent.SetActive(false);
        NoScoresParent.SetActive(false);
    }

    void RefreshLeaderboards()
    {
        lbContainer.SetActive(true);

        // A build still waiting on profile images holds the previous level's or collection's
        // scores, so it is stopped; one cut off by hiding the screen is let go too.
        if (isLoadingLeaderboards) StopCoroutine(leaderboardsBuild);
        isLoadingLeaderboards = false;
        ClearLeaderboards();

        if(Social.localUser.authenticated)
        {
            TryGetScores();
        }
        else
        {
            // An unauthenticated user takes the same path as a failed initialization: login button
            // first, unable-to-connect afterwards.
            OnSocialInitializationFailed();
        }
    }

    void ClearLeaderboards()
    {
        if (lbList != null)
        {
            foreach (var element in lbList)
            {
                Destroy(element.gameObject);
            }
        }

        lbList = new List<LeaderboardsElement>();
    }

    System.Collections.IEnumerator CreateLeaderboards()
    {

        // A second scores callback during a build returns here instead of adding a duplicate set
        // of rows.
        if (isLoadingLeaderboards)
            yield break;

        HideMessages();

        isLoadingLeaderboards = true;
        waitingSpinner.SetActive(true);

        lbContainer.SetActive(true);

        IScore[] scores = PersistentSingleton<SocialManager>.Instance.LeaderboardData;

        ClearLeaderboards();


        float timeout = 5f;
        // The login status is checked before the empty case, so a logged-out player sees the
        // unable-to-connect message even if old scores exist.
        if (PersistentSingleton<PlayerData>.Instance.SocialStatus != SocialStatus.LoggedIn)
        {
            HideMessages();
            UnableToConnectParent.SetActive(true);
            isLoadingLeaderboards = false;
            yield break;
        }
        else if (scores.Length == 0)
        {
            HideMessages();
            NoScoresParent.SetActive(true);
            isLoadingLeaderboards = false;
            yield break;
        }


        for (int i = 0; i < scores.Length; i++)
        {
            // Each row gets its own 20-second budget of scaled frame time; for example, at 60 fps
            // that is about 1200 frames of waiting, after which the row is built with whatever
            // image the profile holds.
            timeout = 20;

            var profile = PersistentSingleton<SocialManager>.Instance.UserProfiles[scores[i].userID] as GooglePlayGames.PlayGamesUserProfile;
            while (profile.image == null && (timeout -= Time.deltaTime) > 0)
            {
                yield return null;
            }

            LeaderboardsElement lbElement = Instantiate(lbElementPrefab, lbContainer.transform, false);
            // The rank is the array position plus one, so scores are shown in the order
            // SocialManager stored them, and the value is truncated to an int.
            lbElement.Set(i + 1, profile.userName, (int)scores[i].value, profile.image);

            Debug.LogError("User " + profile.userName + ": " + scores[i].formattedValue + " " + scores[i].value);
            
            lbList.Add(lbElement);
        }

        // Clears the spinner once every row exists.
        HideMessages();
        isLoadingLeaderboards = false;
    }

    public void OnButton_Facebook()
    {
        PersistentSingleton<SocialManager>.Instance.LogIn();
    }

    public void OnButton_SocialLeaderboards()
    {
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Waits in real time, so a paused or scaled timeScale does not stretch the delay.
    /// </summary>
    System.Collections.IEnumerator DelayRefresh(float seconds)
    {
        HideMessages();
        waitingSpinner.SetActive(true);
        yield return new WaitForSecondsRealtime(seconds);
        waitingSpinner.SetActive(false);
        RefreshLeaderboards();
    }

    void OnSocialInitialized()
    {
        StartCoroutine(DelayRefresh(2));
        // A failure after a successful initialization shows the unable-to-connect message, not the
        // login button.
        showLogin = false;
    }

    void OnSocialInitializationFailed()
    {
        HideMessages();
        // Exactly one of the two is shown: the login button on the first failure after Show, the
        // unable-to-connect message after that.
        UnableToConnectParent.SetActive(!showLogin);
        facebookButton.SetActive(showLogin);
        showLogin = false;
    }

    void TryGetScores()
    {
        HideMessages();
        waitingSpinner.SetActive(true);

        // Repeated refreshes before the reply arrive would otherwise add the handler several times
        // and start several builds.
        SocialManager.ScoresRecieved -= OnScoresRecieved;
        SocialManager.ScoresRecieved += OnScoresRecieved;
        PersistentSingleton<SocialManager>.Instance.GetScores(selectedLevel, selectedCollection);
    }

    void OnScoresRecieved()
    {
        leaderboardsBuild = StartCoroutine(CreateLeaderboards());
        // The handler removes itself, so each GetScores request starts at most one build.
        SocialManager.ScoresRecieved -= OnScoresRecieved;
    }

    // Callable from unity buttons, but doesn't fix buttons not actually showing as selected.
    public void SetLevel(int level)
    {
        selectedLevel = (Level)level;
        RefreshLeaderboards();
    }

    // Callable from unity buttons, but doesn't fix buttons not actually showing as selected.
    public void SetCollection(int collection)
    {
        selectedCollection = (GooglePlayGames.BasicApi.LeaderboardCollection)collection;
        RefreshLeaderboards();
    }

    public void SetTopTab(int index)
    {
        // The old highlight is destroyed first, so each tab row has only one highlight, parented
        // under the tab at the given index.
        Destroy(PreviousHighlightTop);
        GameObject highlight = Instantiate(ActiveTabHighlightPrefab, TopTabs[index]);
        PreviousHighlightTop = highlight;
    }

    public void SetBottomTab(int index)
    {
        Destroy(PreviousHighlightBottom);
        GameObject highlight = Instantiate(ActiveTabHighlightPrefab, BottomTabs[index]);
        PreviousHighlightBottom = highlight;
    }
}
