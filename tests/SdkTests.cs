/*
 * Works the menu screens against the leaderboard, purchase and login calls and checks what the
 * screens show afterwards. Each test starts a flow through a screen button or SocialManager, lets
 * Program.Run step the host until callbacks and screen changes land, then reads the filled
 * leaderboard rows or the ProcessingScreen header.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's jobs on the SDKs: leaderboards, the boost purchase and the revive ad.</summary>
public class SdkTests : SceneTest
{
    static LeaderboardsElement[] Rows()
    {
        // Rows with an empty rank are skipped, so only filled entries count.
        return Screen<ScoresScreen>().GetComponentsInChildren<LeaderboardsElement>().Where(e => e.rank.text != "").ToArray();
    }

    [Fact]
    public void SubmittedScoreComesBackInTheScoresList()
    {
        SocialManager.Instance.SubmitScore(Level.Industrial, 500);

        ScreenManager.ShowScreen<ScoresScreen>();
        Program.Run(1f);

        var row = Assert.Single(Rows());
        // A sole score ranks first, shown with a trailing dot.
        Assert.Equal("1.", row.rank.text);
        Assert.Equal("Player", row.playerName.text);
        Assert.Equal("500", row.score.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ALevelTabChosenWhileTheListWaitsOnPicturesShowsOnlyThatLevelsScores()
    {
        SocialManager.Instance.SubmitScore(Level.Industrial, 500);
        ScreenManager.ShowScreen<ScoresScreen>();
        Program.Run(0.2f);

        // The tab is switched 0.2 s in, before the list has finished loading; the pending
        // Industrial result must not fill the Tundra list.
        Screen<ScoresScreen>().SetLevel((int)Level.Tundra);
        Program.Run(1f);
        Assert.Empty(Rows());
        Assert.True(Screen<ScoresScreen>().transform.Find("NoScoresParent").gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void UnpaidBoostPurchaseShowsTheStoreError()
    {
        Screen<MenuScreen>().OnButton_ShowBoostModeScreen();
        Program.Run(0.5f);
        Screen<BoostModeScreen>().OnButton_UnlockNow();
        Program.Run(0.5f);

        Assert.True(Screen<ProcessingScreen>().IsVisible);
        Assert.Equal("Error", ProcessingHeader());
        Assert.False(PlayerData.Instance.PermanentBoostMode);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DeliveredBoostPurchaseFailingReceiptValidationLeavesTheBoostLocked()
    {
        // The store delivers the next purchase, so the failure here comes from receipt validation.
        UnityPurchasing.DeliverNextPurchase = true;
        Screen<MenuScreen>().OnButton_ShowBoostModeScreen();
        Program.Run(0.5f);
        Screen<BoostModeScreen>().OnButton_UnlockNow();
        Program.Run(0.5f);

        Assert.Equal("Error", ProcessingHeader());
        Assert.False(PlayerData.Instance.PermanentBoostMode);
        Assert.False(Game.IsBoosterActive);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SignedOutPlayerIsOfferedLoginAndScoresSubmittedMeanwhileAreNotKept()
    {
        Screen<OptionsScreen>().OnButton_FacebookLogout();
        SocialManager.Instance.SubmitScore(Level.Industrial, 300);
        ScreenManager.ShowScreen<ScoresScreen>();
        Program.Run(0.5f);
        var scores = Screen<ScoresScreen>().transform;
        Assert.Equal(SocialStatus.LoggedOut, PlayerData.Instance.SocialStatus);
        Assert.True(scores.Find("facebookButton").gameObject.activeSelf);

        Screen<ScoresScreen>().OnButton_Facebook();
        Program.Run(2.5f);

        // After login, the score submitted while logged out is not in the list.
        Assert.Equal(SocialStatus.LoggedIn, PlayerData.Instance.SocialStatus);
        Assert.True(scores.Find("NoScoresParent").gameObject.activeSelf);
        Assert.Empty(Rows());
        Assert.Empty(EngineHost.Errors);
    }
}
