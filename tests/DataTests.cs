/*
 * Tests that what the player saves survives a restart, and that the menu and options screens act
 * on that data. Restart resets the host and starts the game again on the same PlayerPrefs, so
 * every value checked afterwards has to come back from storage into new singletons. Screens are
 * driven through their public button and slider handlers, with Program.Run after each step so
 * transitions finish. Most tests end by checking that EngineHost.Errors stayed empty, so a logged
 * error fails a test even when its values are right.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : SceneTest
{
    /// <summary>A new start of the game on the same PlayerPrefs file.</summary>
    static void Restart()
    {
        // The reset must come before Program.Start so the new start builds new singletons; the
        // first test checks this with NotSame on PlayerData.Instance.
        EngineHost.Reset();
        Program.Start();
        Program.PlayIntro();
    }

    /// <summary>The options screen, and on it the video options page.</summary>
    static VideoOptionsContent OpenVideoOptions(OptionsScreen options)
    {
        // Each half-second run lets a screen or page transition finish; ChangeContent(0) is the
        // call that brings up the video page.
        options.Show();
        Program.Run(0.5f);
        options.ChangeContent(0);
        Program.Run(0.5f);
        // Single throws unless exactly one VideoOptionsContent is active and enabled, so an
        // inactive copy of the page is skipped but two shown pages fail the test.
        return Object.FindObjectsOfType<VideoOptionsContent>().Single(v => v.isActiveAndEnabled);
    }

    [Fact]
    public void ProgressSavedBySaveAllComesBackInANewPlayerDataAfterARestart()
    {
        var level = LevelManager.CurrentLevel;
        var before = PlayerData.Instance;
        before.TopDistance[level] = 640;
        Game.SetCheckpoint(2);
        PlayerData.TotalStatistics.jumpsOnEnemies = 30;
        // Thirty jumps on enemies is expected to meet the Jump achievement's condition, so
        // Checkachievement returns true and marks it before the save.
        Assert.True(Achievements.Instance.Checkachievement(Achievements.AchievementType.Jump));
        // FinishGame is the only saving step in this test, so every value asserted after the
        // restart must be stored by it.
        Game.FinishGame();

        Restart();

        var data = PlayerData.Instance;
        Assert.NotSame(before, data);
        Assert.Equal(640, data.TopDistance[level]);
        Assert.Equal(2, data.CheckpointIndex[level]);
        // After the restart Swamp reads RecentlyUnlocked, so finishing the run also records this
        // unlock.
        Assert.Equal(UnlockState.RecentlyUnlocked, data.LevelUnlockStates[Level.Swamp]);
        Assert.Equal(30, PlayerData.TotalStatistics.jumpsOnEnemies);
        Assert.True(PlayerData.CompletedAchievements.IsSet(Achievements.AchievementType.Jump));
        // Gunner was never checked, so it must stay unset; this guards against saving the whole
        // achievement set as completed.
        Assert.False(PlayerData.CompletedAchievements.IsSet(Achievements.AchievementType.Gunner));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ABoughtRiderIsStillOwnedAfterARestart()
    {
        // The rider is unlocked through its product id; after the restart PANDA and the starting
        // DEFAULT rider are owned while SOON is not.
        PlayerData.Instance.ProcessTankRiderUnlock("rider_panda");

        Restart();

        Assert.Equal(1, PlayerData.Instance.UnlockedRiders[TankRider.Type.PANDA]);
        Assert.Equal(1, PlayerData.Instance.UnlockedRiders[TankRider.Type.DEFAULT]);
        Assert.Equal(0, PlayerData.Instance.UnlockedRiders[TankRider.Type.SOON]);
    }

    [Fact]
    public void OptionsAreSavedWhenTheOptionsScreenClosesAndLoadedAtStart()
    {
        // Starting from the default settings makes every changed value below come from this test
        // alone.
        Assert.Equal(SettingsData.Default.SerializeData(), Game.settings.SerializeData());
        var options = Screen<OptionsScreen>();
        var video = OpenVideoOptions(options);
        options.bgmSlider.value = 40;
        // Sliders run from 0 to 100 while settings store 0 to 1, so 40 is read back as 0.4 and 25
        // as 0.25; SFX is untouched and stays 1.
        options.OnSlider_MusicVolume(options.bgmSlider);
        options.ambientSlider.value = 25;
        options.OnSlider_AmbientVolume(options.ambientSlider);
        video.OnButton_VisualQuality();
        video.OnButton_FilmEffect();
        // FilmEffect is pressed twice and VisualQuality once; the values read back after the
        // restart are 1 and 0.
        video.OnButton_FilmEffect();
        PopupManager.Instance.PreviousContentPage();
        // There is no explicit save here: closing the options screen has to write the settings for
        // the restart to see them.
        options.Hide();
        Program.Run(0.5f);

        Restart();

        Assert.Equal(0.4f, Game.settings.BGMVolume);
        Assert.Equal(0.25f, Game.settings.AmbientVolume);
        Assert.Equal(1f, Game.settings.SFXVolume);
        Assert.Equal(0, Game.settings.VisualQuality);
        Assert.Equal(1, Game.settings.FilmEffect);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OffAndroidTheOptionsScreenKeepsTheObjectsItHidesOnAndroid()
    {
        var options = Screen<OptionsScreen>();
        options.Show();
        Program.Run(0.5f);
        // The screen lists exactly one such object, and off Android it must stay active once the
        // screen is shown.
        Assert.True(options.DisableOnAndroid.Single().activeInHierarchy);
    }

    [Fact]
    public void ResetProgressClearsProgressButKeepsTheLaunchCount()
    {
        var level = LevelManager.CurrentLevel;
        PlayerData.Instance.TopDistance[level] = 300;
        PlayerData.TotalStatistics.killedEnemies = 9;
        // Saving first leaves stored progress on disk, so the reset has something real to clear.
        Game.SaveAll();
        var options = Screen<OptionsScreen>();
        options.Show();
        options.ChangeContent(0);
        Program.Run(0.5f);

        options.OnButton_ResetProgress();
        Program.Run(1f);
        // After resetting, the game has to end up back in the menu within a second.
        Assert.Equal(GameManager.GameState.MENU, Game.state);

        Restart();

        Assert.Equal(0, PlayerData.Instance.TopDistance[level]);
        Assert.Equal(0, PlayerData.TotalStatistics.killedEnemies);
        // The launch count survives the reset and counts the restart, giving 2.
        Assert.Equal(2, PlayerPrefs.GetInt("TimesLaunched"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LevelsCarryTheirCheckpointsSortedByDistanceWhateverTheRowOrder()
    {
        var sheets = SheetManager.Dictionaries;
        var rows = sheets["CheckpointData"];
        // Rows are reversed before the game loads them, so sorted checkpoints cannot come from the
        // sheet's own order.
        sheets["CheckpointData"] = rows.Reverse().ToDictionary(r => r.Key, r => r.Value);
        try { Restart(); }
        finally { sheets["CheckpointData"] = rows; }

        foreach (var level in GameDataManager.Instance.Levels.Values)
        {
            var distances = level.Checkpoints.Select(c => c.Distance).ToList();
            // Column 0 of a row holds the level name, so each level must carry exactly as many
            // checkpoints as it has rows.
            Assert.Equal(rows.Values.Count(r => r[0] == level.LevelType.ToString()), distances.Count);
            Assert.Equal(distances.OrderBy(d => d), distances);
            // Indexes are given after sorting: they run 0, 1, 2 and so on in distance order.
            Assert.Equal(Enumerable.Range(0, distances.Count), level.Checkpoints.Select(c => c.Index));
        }
    }

    [Fact]
    public void MenuNextAndPreviousWrapOverTheThreeLevelsAndALockedLevelShowsItsPanel()
    {
        var menu = Screen<MenuScreen>();
        LevelManager.Instance.ChangeLevel(Level.Industrial);
        Program.Run(1f);
        // Starting from Industrial, Next should step Tundra, Swamp, then wrap to Industrial.
        var expected = new[] { Level.Tundra, Level.Swamp, Level.Industrial };

        foreach (var level in expected)
        {
            menu.OnButton_LevelNext();
            Program.Run(1f);
            Assert.Equal(level, LevelManager.CurrentLevel);
            // Only Swamp is locked here, so only it shows the locked panel and hides the
            // tap-to-play object.
            Assert.Equal(level == Level.Swamp, menu.LevelLockedParent.activeSelf);
            Assert.Equal(level != Level.Swamp, menu.TapToPlayObject.activeSelf);
        }

        // Previous walks the same loop backwards, wrapping from Tundra to Industrial.
        menu.OnButton_LevelPrevious();
        Program.Run(1f);
        Assert.Equal(Level.Swamp, LevelManager.CurrentLevel);
        menu.OnButton_LevelPrevious();
        Program.Run(1f);
        Assert.Equal(Level.Tundra, LevelManager.CurrentLevel);
        menu.OnButton_LevelPrevious();
        Program.Run(1f);
        Assert.Equal(Level.Industrial, LevelManager.CurrentLevel);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheSummaryOpenedFromTheMenuWhenTheAppRaterIsDueLeavesNoClickBlockerUp()
    {
        // One game past GamesBeforeFirstRater makes the rater due when the summary opens.
        PlayerData.TotalStatistics.gamesPlayed = GlobalSettings.GamesBeforeFirstRater + 1;
        Screen<SummaryScreen>().Show();
        Program.Run(2f);

        Assert.True(Screen<SummaryScreen>().IsVisible);
        // The click blocker must be down even though the rater was due, otherwise the menu would
        // stay unclickable.
        Assert.False(Screen<OverlaySubScreen>().clickBlocker.activeInHierarchy);
        Assert.Equal(GameManager.GameState.MENU, Game.state);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ReplaceTextFlagsAMissingKeySoTauntsLoadUpToTheFirstGap()
    {
        bool valid;
        // An unknown key is left as written, braces included, and valid is set false.
        Assert.Equal("{lbl_no_such_key} m", SheetManager.ReplaceText("{lbl_no_such_key} m", "locsheet", out valid));
        Assert.False(valid);
        // One known key does not make the text valid when another key in it is missing.
        SheetManager.ReplaceText("{lbl_enemy_taunt_00}{lbl_no_such_key}", "locsheet", out valid);
        Assert.False(valid);

        var taunts = ResourcesManager.Instance.taunts;
        // With no gap in the numbering, every lbl_enemy_taunt_ key in the sheet is loaded,
        // starting from 00.
        Assert.Equal(SheetManager.Dictionaries["locsheet"].Keys.Count(k => k.StartsWith("lbl_enemy_taunt_")), taunts.Count);
        Assert.Equal(SheetManager.GetTextFromReference("lbl_enemy_taunt_00"), taunts[0]);
    }

    [Fact]
    public void AddIntelRaisesTheRunsAndTheLifetimeIntelTogether()
    {
        PlayerData.Instance.AddIntel(4, Vector3.zero);
        PlayerData.Instance.AddIntel(3, Vector3.one);

        Assert.Equal(7, PlayerData.intelCollected);
        // Both calls add to the run's count and the lifetime count alike: 4 + 3 = 7 in each.
        Assert.Equal(7, PlayerData.TotalStatistics.intelCollected);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AVeteransTankProgressPageCountsEveryPowerUpLevelOfTheTierWithItsCard()
    {
        // 3000 lifetime intel is enough to have passed every power-up level of the tier, so the
        // page reads 9/9.
        PlayerData.TotalStatistics.intelCollected = 3000;
        Screen<TankProgressScreen>().Show();
        Program.Run(0.5f);

        var page = Object.FindObjectsOfType<TankProgressPage>().Single(p => p.IsVisible);
        Assert.Equal("9/9", page.ProgressText.text);
        var cards = page.GetComponentsInChildren<ProjectCard>();
        Assert.Equal(new[] { "Big Bullet", "Double Jump", "Rapid Fire", "Balloons", "Smash", "Force Field", "Bombard", "Multi Barrel", "Dash" }, cards.Select(c => c.NameText.text));
        // Every card shows its unlocked part and hides its locked part.
        Assert.All(cards, c => Assert.True(c.UnlockedParent.activeSelf && !c.LockedParent.activeSelf));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LowBackgroundQualityHidesTheBackgroundsDetailLayersAndHighShowsThem()
    {
        var details = Object.FindObjectOfType<BackgroundGenerator>().detailObjects;
        // The detail layers start active, and each press of the button toggles them.
        Assert.All(details, d => Assert.True(d.activeSelf));
        var video = OpenVideoOptions(Screen<OptionsScreen>());

        video.OnButton_BackgroundQuality();
        Assert.All(details, d => Assert.False(d.activeSelf));
        video.OnButton_BackgroundQuality();
        Assert.All(details, d => Assert.True(d.activeSelf));
    }
}
