/*
 * Handles Google Play Games sign-in, score reporting and leaderboard loading, and reports results
 * through static events. Start calls LogIn, which activates the platform and authenticates. LogIn
 * mirrors the result into PlayerData.SocialStatus and raises Initialized or InitializationFailed.
 * GetScores loads a player-centred page of scores into LeaderboardData, then GetUserDataFromScores
 * loads those players' profiles into UserProfiles and raises ScoresRecieved. AuthCheck runs before
 * each network call so that a saved LoggedIn status is dropped once the platform is no longer
 * authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using System.Linq;


public delegate void SocialManagerEventHandler();

public class SocialManager : PersistentSingleton<SocialManager>
{
	/// <summary>
	/// Holds the latest page from GetScores and is replaced on every load callback, valid or not.
	/// </summary>
	public IScore[] LeaderboardData;
    /// <summary>
    /// Keyed by user id. Profiles are only ever added, never replaced or removed, so the table
    /// grows across leaderboard loads.
    /// </summary>
    public Dictionary<string, IUserProfile> UserProfiles;

	/// <summary>
	/// The events are static, so subscribers need no instance. Each raiser checks for null first,
	/// so an event with no subscribers is simply skipped.
	/// </summary>
	public static event SocialManagerEventHandler Initialized;
	public static event SocialManagerEventHandler InitializationFailed;
	public static event SocialManagerEventHandler ScoresRecieved;

	public override void Awake()
	{
		base.Awake();
	}

	public void Start()
	{
		LogIn();
    }

    public static void RateApp()
    {
        Application.OpenURL("https://rate.example/app");
        // The rated flag is set as soon as the page is opened, whether or not the user goes on to
        // rate.
        PersistentSingleton<PlayerData>.Instance.AppRated = true;
    }

	static void OnInitialized(bool success)
	{
		if (success)
		{
			if (Initialized != null)
			{
				Initialized();
			}
		}
		else
		{
			if (InitializationFailed != null)
			{
				InitializationFailed();
			}
		}
	}

	static void OnScoresRecieved()
	{
		if (ScoresRecieved != null)
		{
			ScoresRecieved();
		}
	}

	/// <summary>
	/// Must run before Authenticate. InitializeInstance applies the default configuration, and
	/// Activate makes PlayGamesPlatform the active Social platform, so the Social.localUser calls
	/// below go to Google Play Games.
	/// </summary>
	private void Initialize() {
        UserProfiles = new Dictionary<string, IUserProfile>();
        // recommended for debugging:
        PlayGamesPlatform.InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
	}

    public void AuthCheck()
    {
        // This check only lowers the status from LoggedIn to LoggedOut. Setting LoggedIn is left
        // to LogIn.
        if((PersistentSingleton<PlayerData>.Instance.SocialStatus == SocialStatus.LoggedIn) && (!PlayGamesPlatform.Instance.IsAuthenticated()))
        {
            PersistentSingleton<PlayerData>.Instance.SocialStatus = SocialStatus.LoggedOut;
        }
    }

	public void LogIn()
	{
		Debug.Log("Trying to log in.");

        // An already signed-in user raises Initialized at once and is not signed in again, so
        // handlers fire once.
        if (Social.localUser.authenticated)
        {
            PersistentSingleton<PlayerData>.Instance.SocialStatus = SocialStatus.LoggedIn;
            OnInitialized(true);
            return;
        }   

		Initialize();

		// The callback runs later. It sets SocialStatus before raising the event so that handlers
		// read the updated status.
		Social.localUser.Authenticate((bool success) => {
            Debug.Log("Authentication success: " + success);
            PersistentSingleton<PlayerData>.Instance.SocialStatus = success ? SocialStatus.LoggedIn : SocialStatus.LoggedOut;

            OnInitialized(success);
        });
	}

	public void LogOut()
	{
		PlayGamesPlatform.Instance.SignOut();
        PersistentSingleton<PlayerData>.Instance.SocialStatus = SocialStatus.LoggedOut;
    }

	public void SubmitScore(Level level, int score)
	{
        AuthCheck();
        // The leaderboard id is looked up before the sign-in check, so the level must exist in
        // Levels even when the user is signed out. The score is reported only while authenticated,
        // and its result is only logged.
        var leaderboardkey = PersistentSingleton<GameDataManager>.Instance.Levels[level].GetLeaderboardsID();
        
        if (Social.localUser.authenticated) {
            Social.ReportScore(score, leaderboardkey, (bool success) => {
                Debug.Log(string.Format("ReportScore success: {0}", success));
            });
        }
		
	}


    /// <summary>
    /// Loads the friend list and only logs the friends' names; nothing is stored.
    /// </summary>
    void RefreshFriendsData()
    {
        AuthCheck();
        Social.localUser.LoadFriends(ok =>
        {
            Debug.Log(string.Format("Friends loaded OK: {0}", ok));
            foreach (IUserProfile user in Social.localUser.friends)
            {
                Debug.Log(user.userName + " is a friend");
            }
          
        });

    }

    public void GetScores(Level level, LeaderboardCollection collection = LeaderboardCollection.Public)
    {
        AuthCheck();
        Debug.Log("GETTING SCORES");
        string status;
        string leaderboardkey = PersistentSingleton<GameDataManager>.Instance.Levels[level].GetLeaderboardsID();
        if (!Social.localUser.authenticated)
        {
            return;
        }

        // Requests up to 20 all-time scores centred on the player's own rank. Invalid data raises
        // InitializationFailed, the same event as a failed sign-in, and ScoresRecieved is not
        // raised in that case.
        PlayGamesPlatform.Instance.LoadScores(
            leaderboardkey,
            LeaderboardStart.PlayerCentered,
            20,
            collection,
            LeaderboardTimeSpan.AllTime,
            (data) =>
            {
                LeaderboardData = data.Scores;
                status = string.Format("Leaderboard data valid: {0}", data.Valid);
                status += string.Format("\n approx: {0} have {1}",
                    data.ApproximateCount, data.Scores.Length);
                Debug.Log(status);
                if (data.Valid)
                {
                    Debug.Log(string.Format("Player Score: {0} {1}", data.PlayerScore.date, data.PlayerScore.value));                   
                    GetUserDataFromScores(data.Scores);
                }
                else
                {
                    if (InitializationFailed != null)
                    {
                        InitializationFailed();
                    }
                }
            });
    }

    void GetUserDataFromScores(IScore[] scores)
    {
        AuthCheck();
        if (scores.Length > 0)
        {
            Debug.Log("Getting user data from scores");
            // Requests all score owners' profiles in one call. Ids already stored are skipped, so
            // a repeat load does not throw. ScoresRecieved is raised only after the profiles are
            // stored, and it is also raised at once for an empty page, so listeners get one
            // callback per valid load.
            Social.LoadUsers(scores.Select((s) => { return s.userID; }).ToArray(), (users) =>
            {
                foreach (var user in users) {
                    if (!this.UserProfiles.ContainsKey(user.id))
                    {
                        Debug.Log("Adding User:" + user.id + " " + user.userName);
                        this.UserProfiles.Add(user.id, user);
                    }
                }
                OnScoresRecieved();
            });
        }
        else
        {
            OnScoresRecieved();
        }
    }
}
