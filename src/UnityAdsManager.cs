using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Starts the ads SDK and shows its ads. Every request calls its callback exactly once: with the
/// ad's result when one was shown, with Failed when no ad was ready in time, and with Skipped when
/// no restart ad is due.
/// </summary>
public class UnityAdsManager : PersistentSingleton<UnityAdsManager>
{
    [SerializeField] private string gameId;
    [SerializeField] private bool testMode;
    [SerializeField] private string rewardedPlacementId = "rewardedVideo";
    [SerializeField] private string restartPlacementId = "video";
    [SerializeField] private float restartAdTimeout = 2f;

    /// <summary>
    /// TotalStatistics.gamesPlayed when the last ad was shown (or the ad tutorial was shown), so
    /// GamesBetweenAds counts the games since then.
    /// </summary>
    public int LastAdGameCount { get; set; }

    // Real time of the last ad shown; below zero while no ad has been shown in this session.
    private float lastAdTime = -1f;

    public override void Awake()
    {
        // Nothing else starts the SDK; only the first instance does, before a duplicate is
        // destroyed by base.Awake.
        if (Instance == null)
        {
            Advertisement.Initialize(gameId, testMode);
        }

        base.Awake();
    }

    /// <summary>
    /// Shows the processing screen and waits up to timeout real seconds for the ad. When no ad is
    /// ready by then, the callback gets Failed and the processing screen stays for the caller's
    /// error.
    /// </summary>
    public void ShowAdWhenReady(AdType adType, Action<ShowResult, AdType, PlacementState> onResult, float timeout)
    {
        StartCoroutine(ShowWhenReady(adType, onResult, timeout));
    }

    /// <summary>
    /// The restart ad is due once GamesBetweenAds games have been played since LastAdGameCount and
    /// MinutesBetweenAds have passed since the last ad, or MinutesBeforeFirstAd since the start
    /// while no ad has been shown. Otherwise the callback gets Skipped at once.
    /// </summary>
    public void ShowRestartAdWhenReady(Action<ShowResult, AdType, PlacementState> onResult)
    {
        if (IsRestartAdDue())
        {
            ShowAdWhenReady(AdType.Restart, onResult, restartAdTimeout);
        }
        else
        {
            onResult(ShowResult.Skipped, AdType.Restart, Advertisement.GetPlacementState(restartPlacementId));
        }
    }

    bool IsRestartAdDue()
    {
        if (PlayerData.TotalStatistics.gamesPlayed - LastAdGameCount < GlobalSettings.GamesBetweenAds)
            return false;

        if (lastAdTime < 0)
            return Time.realtimeSinceStartup >= GlobalSettings.MinutesBeforeFirstAd * 60f;

        return Time.realtimeSinceStartup - lastAdTime >= GlobalSettings.MinutesBetweenAds * 60f;
    }

    IEnumerator ShowWhenReady(AdType adType, Action<ShowResult, AdType, PlacementState> onResult, float timeout)
    {
        string placementId = adType == AdType.Restart ? restartPlacementId : rewardedPlacementId;

        ScreenManager.GetScreen<ProcessingScreen>().ShowProcessing();

        // Counts unscaled time, because a revive asks for its ad at timeScale 0.
        for (float waited = 0f; !Advertisement.IsReady(placementId) && waited < timeout; waited += Time.unscaledDeltaTime)
        {
            yield return null;
        }

        PlacementState state = Advertisement.GetPlacementState(placementId);
        if (!Advertisement.IsReady(placementId))
        {
            onResult(ShowResult.Failed, adType, state);
            yield break;
        }

        // The ad covers the screen, so the processing screen goes before it plays.
        ScreenManager.GetScreen<ProcessingScreen>().Kill();
        Advertisement.Show(placementId, new ShowOptions
        {
            resultCallback = result =>
            {
                // A shown ad, finished or skipped, starts the pacing of the next restart ad again.
                if (result != ShowResult.Failed)
                {
                    lastAdTime = Time.realtimeSinceStartup;
                    LastAdGameCount = PlayerData.TotalStatistics.gamesPlayed;
                }

                onResult(result, adType, state);
            }
        });
    }
}
