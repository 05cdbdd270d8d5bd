/*
 * Plays whole story runs in the scene host and checks what fights feed: kill statistics, intel,
 * streaks, achievements, the continue and summary screens and the first-sighting intro. Each test
 * starts a run and gets enemies from EnemyManager through Spawned or Create. It puts them where
 * contact would happen and hands the scripts their collision or trigger messages directly, since
 * no physics step moves anything. Program.Run then advances the host by the given seconds so
 * timers, coroutines and screen changes play out before the asserts. Every test ends by checking
 * that the host logged no errors.
 */
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Type = EnemyManager.EnemyType;
using Streak = StreakManager.StreakType;

/// <summary>
/// A run's fights through the host's scene: enemies spawned by EnemyManager, the contacts the physics
/// engine would deliver (a shell's collision, the tank's trigger children), and what they feed.
/// </summary>
public class RunCombatTests : SceneTest
{
    /// <summary>Runs the run until EnemyManager has spawned a live enemy.</summary>
    static Enemy Spawned()
    {
        // FirstOrDefault gives null while every enemy found is flagged destroyed or none exists
        // yet, so RunUntil has nothing to return until a live one is in play.
        return RunUntil(() => Object.FindObjectsOfType<Enemy>().FirstOrDefault(e => !e.destroyed));
    }

    /// <summary>Moves the enemy next to the tank, as it would drive there (nothing moves by physics here).</summary>
    static Enemy Near(Enemy enemy, float dx, float dy = 0f)
    {
        // Sets the position outright, relative to the tank: dx 6 with dy left at 0 puts the enemy
        // six units ahead at the same height.
        enemy.transform.position = Game.Player.transform.position + new Vector3(dx, dy, 0);
        return enemy;
    }

    /// <summary>A click on the fire side fires a shell; it then collides with the enemy.</summary>
    static void Shoot(Enemy enemy)
    {
        // Aims three quarters of the way across the screen and halfway up, on the right-hand half.
        var aim = new Vector3(UnityEngine.Screen.width * 0.75f, UnityEngine.Screen.height / 2f, 0);
        // Press in one 1/60 s frame and release in the next, so the button goes down and up as a
        // click.
        EngineHost.Mouse(0, true, aim);
        Program.Run(1f / 60f);
        EngineHost.Mouse(0, false, aim);
        Program.Run(1f / 60f);
        // Takes the last shell found, then delivers the collision the engine would report, with
        // the enemy's own collider as the one hit.
        var shell = Object.FindObjectsOfType<PlayerTankBullet>().Last();
        EngineHost.Send(shell.gameObject, "OnCollisionEnter2D", new Collision2D { collider = enemy.GetComponent<Collider2D>() });
    }

    [Fact]
    public void EnemiesSpawnAheadAndAShellOrAJumpKillsThemForStatisticsIntelAndStreaks()
    {
        StartStoryRun();
        var tank = Spawned();
        // A new spawn must appear more than 20 units ahead of the tank's x.
        Assert.True(tank.transform.position.x > Game.Player.transform.position.x + 20);

        // Six units ahead keeps the target close; this shell kill is the run's first and is
        // counted under TANK.
        Shoot(Near(tank, 6));
        Assert.True(tank.destroyed);
        Assert.Equal(1, PlayerData.TotalStatistics.killedEnemiesTypes[Type.TANK]);

        // Three mini tanks, created at offsets 2, 3 and 4, are each stomped through the tank's
        // Chassis trigger, which brings the run to four kills.
        for (int i = 0; i < 3; i++) Touch("Chassis", Create(Type.MINI_TANK, 2 + i));
        var stats = PlayerData.TotalStatistics;
        Assert.Equal(3, stats.jumpsOnEnemies);
        Assert.Equal(3, stats.killedEnemiesTypes[Type.MINI_TANK]);
        Assert.Equal(4, stats.killedEnemies);
        // One intel per kill: four kills give four intel.
        Assert.Equal(4, PlayerData.intelCollected);
        // The stomps leave the tank moving upward.
        Assert.True(Game.Player.GetComponent<Rigidbody2D>().velocity.y > 0);
        // After these four kills the totals hold one Double, and the three stomps one
        // ItalianPlumber.
        Assert.Equal(1, stats.streaks[Streak.Double]);
        Assert.Equal(1, stats.streaks[Streak.ItalianPlumber]);

        // Half a second lets the streak label come up on screen.
        Program.Run(0.5f);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "Double Kill");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EveryEnemyTypeFightsInARunAndFallsToAShell()
    {
        StartStoryRun();
        Program.Run(1f);
        // Walks every type EnemyManager holds data for, so a type added to that dictionary is
        // covered without editing the test.
        foreach (var type in EnemyManager.Instance.enemyDataDict.Keys)
        {
            var enemy = Create(type, 10);
            // Each enemy gets 1.1 s of live updates before the shell, so its own behaviour runs
            // first.
            Program.Run(1.1f);
            Shoot(enemy);
            Assert.True(enemy.destroyed, type.ToString());
            // Exactly one kill per type shows that each shell landed on the new enemy and was
            // counted once.
            Assert.Equal(1, PlayerData.TotalStatistics.killedEnemiesTypes[type]);
        }
        // After every type has fought, the run is still on: none of them ended it.
        Assert.Equal(GameManager.GameState.GAME, Game.state);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnEnemyTakenAgainFromThePoolStartsItsNewLifeAfresh()
    {
        StartStoryRun();
        // A fixed seed makes each life's random launch and call-in distance repeat from one test
        // run to the next.
        Random.InitState(1);
        for (int life = 0; life < 8; life++)
        {
            // A mole tank tilts up and launches; only its two highest launches fall at double gravity.
            var body = Create(Type.MOLE_TANK, 5).GetComponent<Rigidbody2D>();
            float before = body.velocity.y;
            Program.Run(1f);
            // Expected gravity follows from how much upward speed the second added: a rise from 0
            // to 180 is over 160 and expects 2, a rise of 120 expects 1.
            Assert.Equal(body.velocity.y - before > 160 ? 2f : 1f, body.gravityScale);
            // A teleport tank calls its tank in from 15 to 16 units before the player.
            var teleport = (EnemyTeleportTank)Create(Type.TELEPORT_TANK, 40);
            Assert.InRange(teleport.spawnDistanceFromPlayer, 15f, 16f);
            // Deactivating both ends this life, so the following pass works on a reused enemy.
            body.gameObject.SetActive(false);
            teleport.gameObject.SetActive(false);
        }

        // A miner helicopter that reaches the tank drops a mine every 3 s, in a later life too.
        for (int life = 0; life < 4; life++)
        {
            var heli = Create(Type.MINER_HELI, 5);
            // Mines present before the wait are noted, so only one dropped during this life
            // counts.
            var mines = Object.FindObjectsOfType<EnemyBomb>();
            // 3.2 s is just past one 3 s drop interval.
            Program.Run(3.2f);
            Assert.Contains(Object.FindObjectsOfType<EnemyBomb>(), mine => !mines.Contains(mine));
            heli.gameObject.SetActive(false);
        }
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AKillChainAwardsEachTierOnceAGapOverASecondStartsAFreshOneAndOneShellsKillsAddUp()
    {
        StartStoryRun();
        var streaks = PlayerData.TotalStatistics.streaks;
        // kills reports count TANK kills to StreakManager and runs gap seconds after each; shot is
        // passed as the kill's shell time.
        System.Action<int, float, float> kills = (count, gap, shot) =>
        {
            for (int i = 0; i < count; i++)
            {
                StreakManager.Instance.EnemyKillNotice(Type.TANK, KillStreak.KilledBy.NULL, false, shot);
                Program.Run(gap);
            }
        };

        // Nine kills at 1.1 s spacing, with an extra 0.2 s between the two batches, leave two
        // Doubles and no Triple.
        kills(5, 1.1f, -1);
        Program.Run(0.2f);
        kills(4, 1.1f, -1);
        Assert.Equal(2, streaks[Streak.Double]);
        Assert.Equal(0, streaks[Streak.Triple]);

        // 1.3 s without a kill comes before the shell kills.
        Program.Run(1.3f);
        // Time.time is read once, so all three kills land in the same frame with the same shot
        // time: one Synchro and one HatTrick, and the Double count stays at 2.
        kills(3, 0f, Time.time);
        Assert.Equal(1, streaks[Streak.Synchro]);
        Assert.Equal(1, streaks[Streak.HatTrick]);
        Assert.Equal(2, streaks[Streak.Double]);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AHitTakesTheTanksOneHpAndTheContinueScreenLeadsOnCancelToGameOverAndTheSummary()
    {
        // Lifetime intel is set exactly at the revive threshold before the run starts, so the
        // death below offers a continue.
        PlayerData.TotalStatistics.intelCollected = GlobalSettings.ReviveUnlockIntel;
        StartStoryRun();
        Program.Run(2f);
        Assert.Equal(1, Game.Player.HP);
        Touch("Body", Create(Type.TANK, 2));
        // The distance left to checkpoint 1, read at death; the text rounds it to whole metres, so
        // 187.6 shows as 188.
        var next = LevelManager.Checkpoints[1].Distance - PlayerData.currentFloatDistance;
        var offer = Screen<ContinueScreen>();
        Assert.True(offer.IsVisible);
        // The offer slows the game to a hundredth of normal speed rather than stopping it.
        Assert.Equal(0.01f, Time.timeScale);
        Assert.Equal(next.ToString("0") + " m to the next checkpoint", offer.ReviveInfoText.GetComponent<Text>().text);

        Program.Run(1f);
        // Cancelling ends the run at once; the played game is counted and saved under the
        // Stats_gamesPlayed pref.
        offer.OnButton_Cancel();
        var stats = PlayerData.TotalStatistics;
        Assert.Equal(GameManager.GameState.SUMMARY, Game.state);
        Assert.Equal(1, stats.gamesPlayed);
        Assert.True(stats.timePlayed > 2f);
        Assert.Equal(1, PlayerPrefs.GetInt("Stats_gamesPlayed"));
        // -1 stays if the callback never runs; the assert right after needs LoadScores to have
        // called back before it returned.
        long submitted = -1;
        // Reads the player's own entry for Industrial (one row, player-centred, all-time public
        // board); the score sent at game over must equal the saved top distance.
        PlayGamesPlatform.Instance.LoadScores(GameDataManager.Instance.Levels[Level.Industrial].GetLeaderboardsID(), LeaderboardStart.PlayerCentered, 1,
            LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => submitted = data.PlayerScore.value);
        Assert.True(submitted > 0);
        Assert.Equal(PlayerData.Instance.TopDistance[Level.Industrial], submitted);

        Program.Run(2f);
        var summary = Screen<SummaryScreen>();
        Assert.True(summary.IsVisible);
        Assert.Equal(PlayerData.currentDistance.ToString(), summary.distanceText.text);
        // The run's intel shows as +1, and the TANK type, under its display name, as the nemesis.
        Assert.Equal("+1", summary.intelCollectedText.text);
        Assert.Equal("Grunt Tank", summary.nemesisText.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(-1, false)]
    [InlineData(0, true)]
    public void DeathOffersTheContinueScreenOnlyWithEnoughLifetimeIntelAndItsCountdownEndsTheRun(int intelOverNeed, bool offered)
    {
        // -1 leaves lifetime intel one short of the revive threshold; 0 meets it exactly.
        PlayerData.TotalStatistics.intelCollected = GlobalSettings.ReviveUnlockIntel + intelOverNeed;
        StartStoryRun();
        Touch("Body", Create(Type.TANK, 2));
        Assert.Equal(offered, Screen<ContinueScreen>().IsVisible);
        // Without an offer the run goes straight to the summary; with one it waits in GAME behind
        // the screen.
        Assert.Equal(offered ? GameManager.GameState.GAME : GameManager.GameState.SUMMARY, Game.state);

        // Twelve seconds let the offer's countdown end the run without any button, and in both
        // cases the game is counted once.
        Program.Run(12f);
        Assert.Equal(GameManager.GameState.SUMMARY, Game.state);
        Assert.Equal(1, PlayerData.TotalStatistics.gamesPlayed);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(-1, false)]
    public void TheRunThatReachesTheBoosterUnlockIntelShowsTheAdTutorialAndTheBoostButtons(int intelOverNeed, bool unlocked)
    {
        // The run's one intel reaches BoosterUnlockIntel exactly when intelOverNeed is 0, and
        // stops one short when it is -1.
        PlayerData.TotalStatistics.intelCollected = (int)GlobalSettings.BoosterUnlockIntel - 1 + intelOverNeed;
        StartStoryRun();
        // The kill brings the run's one intel.
        Touch("Body", Create(Type.TANK, 2));
        Screen<ContinueScreen>().OnButton_Cancel();
        Program.Run(8f);

        var notifier = Screen<NotifierScreen>();
        // Unlocked means the notifier is up with this exact text; a hidden notifier or other text
        // counts as not unlocked.
        Assert.Equal(unlocked, notifier.IsVisible && notifier.infoTextReplacer.GetComponent<Text>().text == "Watch an ad to boost your tank.");
        Assert.Equal(unlocked, Screen<SummaryScreen>().rewardAdButton.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheSummaryAnnouncesAPowerUpUnlockedInTheRunAndItsAnimationGoesOn()
    {
        // Starts one intel short of the first rapid fire level, so the shelled tank's intel
        // unlocks it during the run.
        PlayerData.TotalStatistics.intelCollected = PlayerData.powerUpsData[PowerUpData.PowerUpType.RAPID_FIRE].levelData[0].RequiredIntel - 1;
        PlayerData.Instance.IntelTutorialShown = true;
        StartStoryRun();
        Shoot(Create(Type.TANK, 5));
        Program.Run(1f);
        Touch("Body", Create(Type.TANK, 2));
        // The crash ends the run; 8 s bring the notifier up ahead of the summary.
        Program.Run(8f);

        var notifier = Screen<NotifierScreen>();
        Assert.True(notifier.powerupInfoContainer.activeSelf);
        Assert.Equal("ico_powerup_rapid_fire_1", notifier.powerupIcon.GetComponent<Image>().sprite.name);
        // Continuing from the notifier must let the summary's animation run.
        notifier.ButtonContinue();
        Program.Run(2f);
        Assert.True(Screen<SummaryScreen>().AnimationPlayed);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ARevivalByAdBringsTheTankBackOnceAndItsNextDeathEndsTheRun()
    {
        PlayerData.TotalStatistics.intelCollected = GlobalSettings.ReviveUnlockIntel;
        StartStoryRun();
        Touch("Body", Create(Type.TANK, 2));
        // Reviving through the ad restores the tank's one HP and normal time scale.
        Screen<ContinueScreen>().OnButton_Revive();
        Program.Run(2.5f);
        Assert.Equal(1, Game.Player.HP);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameManager.GameState.GAME, Game.state);

        Program.Run(3f);
        // A second death in the same run gets no continue offer and lands on the summary at once.
        Touch("Body", Create(Type.MINI_TANK, 2));
        Assert.False(Screen<ContinueScreen>().IsVisible);
        Assert.Equal(GameManager.GameState.SUMMARY, Game.state);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AStatisticCrossingItsTargetCompletesTheAchievementWithAPopupAndTheListShowsItDone()
    {
        // Starts one jump short; the stomp below takes the count from 29 to 30, across the Jump
        // target.
        PlayerData.TotalStatistics.jumpsOnEnemies = 29;
        StartStoryRun();
        // One unit ahead and one up puts the spawned enemy against the tank's Chassis trigger.
        Touch("Chassis", Near(Spawned(), 1, 1));
        Assert.True(PlayerData.CompletedAchievements.IsSet(Achievements.AchievementType.Jump));
        var popup = Screen<BackgroundPopupScreen>().achievementText;
        Assert.Equal("Achievement Unlocked:\nStomper", popup.text);
        Assert.True(popup.gameObject.activeInHierarchy);

        Quit();
        Screen<AchievementsScreen>().Show();
        Program.Run(0.5f);
        var medal = Object.FindObjectsOfType<AchievementIcon>().Single(m => m.AchievementType == Achievements.AchievementType.Jump);
        // A completed achievement's medal icon is tinted white.
        Assert.Equal(Color.white, medal.icon.color);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheFirstSightingOfAnEnemyTypeIntroducesItAndTheTankpediaThenListsItAsSeen()
    {
        StartStoryRun();
        PlayerData.SeenEnemyTypes[Type.TANK] = 0; // no Grunt Tank met yet
        var intro = Screen<EnemyTutorialScreen>();
        // Steps at most 600 frames of 1/60 s, ten seconds, for the first Grunt Tank to appear and
        // bring up its intro.
        for (int i = 0; i < 600 && !intro.IsVisible; i++) Program.Run(1f / 60f);
        Assert.True(intro.IsVisible);
        Assert.Equal("Grunt Tank", intro.headerText.text);
        // The intro stops game time entirely.
        Assert.Equal(0f, Time.timeScale);

        Program.Run(1f);
        // The camera has panned to the enemy while the game stood still.
        Assert.InRange(CameraScript.Instance.transform.position.x - intro.highlightImage.transform.position.x, -0.5f, 0.5f);
        intro.OnButton_Continue();
        Program.Run(0.5f);
        Assert.False(intro.IsVisible);
        // Continue restores normal speed and the HUD.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Screen<HUDScreen>().gameObject.activeSelf);

        Quit();
        var tankpedia = Screen<TankpediaScreen>();
        tankpedia.Show();
        Program.Run(0.5f);
        var card = Object.FindObjectsOfType<TankpediaIcon>().Single(c => c.EnemyType == Type.TANK);
        // The card's sprite and an open info page with the name show the type as met.
        Assert.Equal("ico_preview_enemy_01", card.icon.sprite.name);
        Assert.Contains(tankpedia.InfoPages, p => p.IsVisible && p.nameText.text == "Grunt Tank");
        Assert.Empty(EngineHost.Errors);
    }
}
