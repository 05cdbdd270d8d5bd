/*
 * Checks how the game uses ads, boost mode, the promo, restart, streak labels and audio in the
 * scene host. The helpers build shared situations: Tank places an enemy beside the player tank,
 * RamUntilDown drains its HP through Collision, DieWithReviveOffered ends a story run with the
 * revive unlocked, and Results gathers every ShowResult an ad callback receives, so a test can
 * check there was exactly one. Advertisement.SimulateNext sets how the next ad request is
 * answered, and zeroing Time.timeScale separates real time from game time for ad timeouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : SceneTest
{
    static Enemy Tank()
    {
        // One unit to the right of the player tank.
        return EnemyManager.Instance.CreateEnemy(EnemyManager.EnemyType.TANK, Game.Player.transform.position + Vector3.right, true);
    }

    static void RamUntilDown(PlayerTank tank)
    {
        // One rammed enemy per hit point: from HP 2 it calls Collision twice, and the counter
        // stops after the last point.
        for (float hp = tank.HP; hp > 0; hp--) tank.Collision(false, Tank());
    }

    static ContinueScreen DieWithReviveOffered()
    {
        StartStoryRun();
        // Lifetime intel is raised after the run starts and before the death, enough for the offer
        // asserted below.
        PlayerData.TotalStatistics.intelCollected = GlobalSettings.ReviveUnlockIntel;
        RamUntilDown(Game.Player);
        Program.Run(0.1f);
        Assert.True(Screen<ContinueScreen>().IsVisible);
        return Screen<ContinueScreen>();
    }

    static List<ShowResult> Results(out Action<ShowResult, AdType, PlacementState> callback)
    {
        var results = new List<ShowResult>();
        // Records every call, so a second callback for the same ad shows up as a second entry.
        callback = (result, type, state) => results.Add(result);
        return results;
    }

    [Fact]
    public void ReviveWithAFinishedAdRevivesTheTankAndResumes()
    {
        var cont = DieWithReviveOffered();
        var tank = Game.Player;

        cont.OnButton_Revive();
        Program.Run(2f);

        // The same tank object survives rather than being destroyed and replaced.
        Assert.True(tank);
        Assert.True(tank.HP >= 1);
        Assert.Equal(GameManager.GameState.GAME, Game.state);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Screen<ContinueScreen>().IsVisible);
        Assert.False(Screen<ProcessingScreen>().IsVisible);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ReviveWithNoAdAvailableShowsTheProcessingErrorAndEndsTheRun()
    {
        var cont = DieWithReviveOffered();
        // The next ad request is answered as not available.
        Advertisement.SimulateNext(null, PlacementState.NotAvailable);

        cont.OnButton_Revive();
        Program.Run(1.5f);
        // At 1.5 s the processing screen is still waiting; by 3.5 s it shows the error, time runs
        // normally again and the run has ended.
        Assert.Equal("Processing", ProcessingHeader());
        Program.Run(2f);

        Assert.True(Screen<ProcessingScreen>().IsVisible);
        Assert.Equal("Error", ProcessingHeader());
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameManager.GameState.SUMMARY, Game.state);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BoostModeIsOffForANewPlayerOnForTheAdsMinutesAndForAPermanentPurchase()
    {
        var hud = Screen<HUDScreen>();
        StartStoryRun();
        // A new player has no boost: no timer and one HP.
        Assert.False(hud.boosterTimerParent.activeSelf);
        Assert.Equal(1, Game.Player.HP);
        Quit();

        Screen<MenuScreen>().OnButton_ShowBoostModeScreen();
        Program.Run(0.5f);
        // A rewarded ad starts the timed boost for the next run.
        Screen<BoostModeScreen>().OnButton_ShowRewardedAd();
        Program.Run(0.1f);
        StartStoryRun();
        hud = Screen<HUDScreen>();
        Assert.True(hud.boosterTimerParent.activeSelf);
        // The timer counts down from ten minutes, so right after the start it reads 10:00 or
        // 09:5x.
        Assert.Matches("^(10:00|09:5[0-9])$", hud.boosterTimerText.text);
        Assert.Equal(2, Game.Player.HP);

        // Backdating the ad by the boost's full duration expires it; 0.1 s later the live run
        // loses the timer and the extra HP.
        PlayerData.Instance.LastRewardedAdTime = DateTime.Now.AddMinutes(-GlobalSettings.BoosterDurationMinutes);
        Program.Run(0.1f);
        Assert.False(hud.boosterTimerParent.activeSelf);
        Assert.Equal(1, Game.Player.HP);

        PlayerData.Instance.ProcessPermanentBoostUnlock();
        Program.Run(0.1f);
        Assert.True(hud.boosterTimerParent.activeSelf);
        // A permanent boost shows the timer area with no time in it.
        Assert.Equal("", hud.boosterTimerText.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EachPromoShowPutsTheNextPromoInPlaceWhoseScreenshotsTakeTurnsAndHidesTheBoostModeScreen()
    {
        var promo = Screen<NGPromoScreen>();
        promo.Show();
        Program.Run(0.1f);
        // Exactly one screenshot set exists, under a child of the promo screen.
        var first = UnityEngine.Object.FindObjectsOfType<promoShowScreenshot>().Single();
        var parent = first.transform.parent;
        Assert.Same(promo.transform, parent.parent);
        var shown = first.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf);
        Program.Run(1f);
        // After a second a different screenshot is the active one.
        Assert.NotSame(shown, first.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf));

        string firstName = first.name;
        Screen<MenuScreen>().OnButton_ShowBoostModeScreen();
        Program.Run(0.5f);
        promo.Show();
        Program.Run(0.1f);
        var second = UnityEngine.Object.FindObjectsOfType<promoShowScreenshot>().Single();
        Assert.Same(parent, second.transform.parent);
        // Showing it again puts a different promo in the same parent and closes the boost screen
        // opened meanwhile.
        Assert.NotEqual(firstName, second.name);
        Assert.False(Screen<BoostModeScreen>().IsVisible);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RestartFromTheSummaryOrThePauseScreenReloadsTheSceneIntoANewRun()
    {
        StartStoryRun();
        // Objects that must outlive the scene reload.
        var keep = new UnityEngine.Object[] { Game, PersistentSingleton<UnityAdsManager>.Instance, AudioManager.Instance, PlayerData.Instance };
        var oldTank = Game.Player;
        RamUntilDown(oldTank);
        Program.Run(2.5f);
        Assert.Equal(GameManager.GameState.SUMMARY, Game.state);

        Screen<OverlaySubScreen>().OnButton_Restart();
        Program.Run(1f);

        Assert.Equal(GameManager.GameState.GAME, Game.state);
        Assert.True(Game.Player);
        Assert.NotSame(oldTank, Game.Player);
        // The reload keeps the same instances and adds no second GameManager or ads manager.
        Assert.Equal(keep, new UnityEngine.Object[] { Game, PersistentSingleton<UnityAdsManager>.Instance, AudioManager.Instance, PlayerData.Instance });
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameManager>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UnityAdsManager>());

        // Restart also works from the paused game.
        Game.Pause();
        Game.RestartGame();
        Program.Run(1f);
        Assert.Equal(GameManager.GameState.GAME, Game.state);
        Assert.True(Screen<HUDScreen>().gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FourQuickKillsShowTheDoubleKillLabelFromTheSheet()
    {
        StartStoryRun();
        // Four kills within the same frame.
        for (int i = 0; i < 4; i++) Tank().Die();
        Program.Run(0.5f);

        Assert.Equal(1, PlayerData.TotalStatistics.streaks[StreakManager.StreakType.Double]);
        var shown = UnityEngine.Object.FindObjectsOfType<StreakElement>().Select(s => s.GetComponent<Text>().text);
        Assert.Contains("Double Kill", shown);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AudioPlaysEffectsAtTheEffectsVolumeAndNoLaterJingleOrDestroyedOwnerLosesThem()
    {
        var options = Screen<OptionsScreen>();
        // 40 on the effects slider gives a volume of 0.4.
        options.sfxSlider.value = 40;
        options.OnSlider_EffectsVolume(options.sfxSlider);

        AudioManager.PlaySound("ui_btn_press");
        AudioManager.PlaySound(SoundCollection.GunbladeHit);

        var sources = AudioManager.Instance.GetComponentsInChildren<AudioSource>(true);
        // Both the sound named directly and the SoundCollection one must play at that volume.
        foreach (var clip in new[] { "ui_btn_press", "gunblade_hit" })
        {
            var source = sources.Single(s => s.clip != null && s.clip.name == clip);
            Assert.True(source.isPlaying);
            Assert.Equal(0.4f, source.volume, 4);
        }

        // Effects go round the pool after a jingle, its player too; the next jingle cuts none of them.
        AudioManager.PlayJingle("game_summary");
        Program.Run(1f / 60f);
        var effects = new[] { "checkpoint_reached", "explosion_ground", "kill_streak_bonus", "land_on_ground", "new_highscore",
            "player_death", "powerup_timeout", "shoot_std_shell", "show_hint", "std_jump", "ui_change_page", "unlock_powerup" };
        foreach (var effect in effects) AudioManager.PlaySound(effect);
        AudioManager.PlayJingle("game_new");
        Assert.All(sources.Where(s => effects.Contains(s.clip.name)), s => Assert.True(s.isPlaying, s.clip.name));

        // Effects attached to a thing take the pool's players in turn; once it is destroyed with them,
        // the next effect gets a new player.
        var thing = new GameObject("thing");
        // Attaches as many sounds to thing as the pool has players.
        for (int i = 0; i < AudioManager.Instance.maxAudioSourceCount; i++) AudioManager.AttachSound(thing.transform, "ui_btn_press");
        UnityEngine.Object.Destroy(thing);
        Program.Run(1f / 60f);
        // A player is still found after the attached ones went with the destroyed object.
        Assert.True(AudioManager.AttachSound(Game.Player.transform, "ui_btn_press"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnAdCallsBackOnceWithItsResultOrOnceOnTimingOutInRealTime()
    {
        var ads = PersistentSingleton<UnityAdsManager>.Instance;
        Action<ShowResult, AdType, PlacementState> callback;
        var results = Results(out callback);

        // A ready ad that is skipped calls back once, with Skipped.
        Advertisement.SimulateNext(ShowResult.Skipped, PlacementState.Ready);
        ads.ShowAdWhenReady(AdType.Boost, callback, 2f);
        Program.Run(0.5f);
        Assert.Equal(new[] { ShowResult.Skipped }, results);

        results.Clear();
        // With game time stopped, the 2 s timeout has to run on real time.
        Time.timeScale = 0f;
        Advertisement.SimulateNext(null, PlacementState.NotAvailable);
        ads.ShowAdWhenReady(AdType.Revive, callback, 2f);
        Program.Run(1.9f);
        // At 1.9 s the timeout hasn't passed yet.
        Assert.Empty(results);
        Program.Run(3f);
        // By 4.9 s it has: one Failed and no second report.
        Assert.Equal(new[] { ShowResult.Failed }, results);

        results.Clear();
        ads.ShowAdWhenReady(AdType.Revive, callback, 2f);
        Program.Run(1f);
        // The ad becomes available a second into the wait, inside the timeout, so it reports
        // Finished once and no timeout follows.
        Advertisement.SimulateNext(null, PlacementState.Ready);
        Program.Run(3f);
        Assert.Equal(new[] { ShowResult.Finished }, results);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheRestartAdWaitsForGamesAndMinutesSinceTheLastAd()
    {
        var ads = PersistentSingleton<UnityAdsManager>.Instance;
        Action<ShowResult, AdType, PlacementState> callback;
        var results = Results(out callback);
        // restartAfter lets minutes pass in real time while game time is stopped, sets games
        // played that many past the last ad, asks for the restart ad and gives it 0.2 s to report.
        Action<float, int> restartAfter = (minutes, games) =>
        {
            Time.timeScale = 0f;
            EngineHost.Frame(minutes * 60f);
            Time.timeScale = 1f;
            PlayerData.TotalStatistics.gamesPlayed = ads.LastAdGameCount + games;
            ads.ShowRestartAdWhenReady(callback);
            Program.Run(0.2f);
        };

        // First call: enough games but no time elapsed, Skipped; second: MinutesBeforeFirstAd
        // elapsed but one game short, Skipped; third: the same time with enough games, Finished.
        restartAfter(0f, GlobalSettings.GamesBetweenAds);
        restartAfter(GlobalSettings.MinutesBeforeFirstAd, GlobalSettings.GamesBetweenAds - 1);
        restartAfter(0f, GlobalSettings.GamesBetweenAds);
        Assert.Equal(new[] { ShowResult.Skipped, ShowResult.Skipped, ShowResult.Finished }, results);
        // Showing the ad records the game count it was shown at.
        Assert.Equal(PlayerData.TotalStatistics.gamesPlayed, ads.LastAdGameCount);

        results.Clear();
        // Half a minute short of MinutesBetweenAds since that ad gives Skipped; half a minute more
        // reaches it and gives Finished.
        restartAfter(GlobalSettings.MinutesBetweenAds - 0.5f, GlobalSettings.GamesBetweenAds);
        restartAfter(0.5f, GlobalSettings.GamesBetweenAds);
        Assert.Equal(new[] { ShowResult.Skipped, ShowResult.Finished }, results);
        Assert.Empty(EngineHost.Errors);
    }
}
