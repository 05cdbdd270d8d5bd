/*
 * Plays story and endless runs over the Industrial level and checks what progress stores and
 * shows: checkpoints, the finish line, the endless spawn rate, the record sign and the maps on the
 * menu and summary. Instead of driving, tests shift the tank's x and let Program.Run step the host
 * until the managers react to the new distance. Triggers are delivered by hand through Pass, since
 * no physics runs. Checkpoint distances come from LevelManager.Checkpoints, whose last entry is
 * the finish line at 1000.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunProgressTests : SceneTest
{
    /// <summary>From 40 units before the level's checkpoint <paramref name="index"/>, drives on until InteractablesManager has placed it ahead.</summary>
    static Checkpoint Reach(int index)
    {
        // Adds the gap between the current distance and 40 units short of the checkpoint: from 10,
        // with a checkpoint at 250, it shifts the tank by 200, to 210.
        Game.Player.transform.position += new Vector3(LevelManager.Checkpoints[index].Distance - 40 - PlayerData.currentDistance, 0, 0);
        // Only a checkpoint not yet touched counts, so one already passed behind the tank isn't
        // returned.
        return RunUntil(() => Object.FindObjectsOfType<Checkpoint>().FirstOrDefault(c => !c.Touched));
    }

    /// <summary>The tank (or <paramref name="collider"/>) enters the trigger collider of a checkpoint or sign.</summary>
    static void Pass(Interactable interactable, Collider2D collider = null)
    {
        // The message goes to the game object holding the interactable's collider, with the tank's
        // collider as the one entering unless another is given.
        EngineHost.Send(interactable.GetComponent<Collider2D>().gameObject, "OnTriggerEnter2D", collider ?? Game.Player.GetComponent<Collider2D>());
    }

    /// <summary>The enemies that come into play in the frames of a drive (those already in play don't count).</summary>
    static int EnemiesSpawnedDriving(float seconds)
    {
        int spawned = 0;
        // Starts from the enemies already active, so those are never counted.
        var alive = new HashSet<Enemy>(Object.FindObjectsOfType<Enemy>());
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            Program.Run(1f / 60f);
            // FindObjectsOfType skips inactive objects, so an enemy that is deactivated and later
            // reappears counts as new again.
            var now = new HashSet<Enemy>(Object.FindObjectsOfType<Enemy>());
            // Counts those present now that were absent in the previous frame.
            spawned += now.Count(e => !alive.Contains(e));
            alive = now;
        }
        return spawned;
    }

    [Fact]
    public void PassingACheckpointStoresItRewardsIntelAndTheNextRunStartsThere()
    {
        StartStoryRun();
        var checkpoint = Reach(1);
        // Checkpoint 1 sits 2 units past the 250 mark from the run's start, to three decimal
        // places.
        Assert.Equal(PlayerData.startDistance + 250 + 2, checkpoint.transform.position.x, 3);
        Pass(checkpoint);
        Program.Run(0.1f);

        Assert.Equal(1, PlayerData.Instance.CurrentLevelCheckpointIndex);
        // Checkpoint 1 pays 10 intel and floats a +10 popup.
        Assert.Equal(10, PlayerData.intelCollected);
        Assert.Contains(Object.FindObjectsOfType<WorldSpacePopup>(), p => p.TextMesh.text == "+10");
        Assert.True(checkpoint.TouchedStateObject.activeSelf);

        Quit();
        StartStoryRun();
        Assert.Equal(1, PlayerData.startCheckpointIndex);
        // The next run starts from checkpoint 1, at 236, which is 14 short of its 250.
        Assert.Equal(250 - 14, PlayerData.startCheckpointPosition);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CrossingTheFinishLineEndsTheRunAtTheLevelsLengthAndRestartLeadsToTheMenusSwampUnlockSequence()
    {
        StartStoryRun();
        // The last checkpoint is the finish line.
        var finish = Reach(LevelManager.Checkpoints.Count - 1);
        Assert.True(finish.IsFinishLine);
        Pass(finish);

        Assert.Equal(GameManager.GameState.ENDGAMESEQUENCE, Game.state);
        // Crossing it writes Swamp as recently unlocked to the prefs at once.
        Assert.Equal((int)UnlockState.RecentlyUnlocked, PlayerPrefs.GetInt("LevelUnlockState_Swamp"));
        // No intel is paid at the finish.
        Assert.Equal(0, PlayerData.intelCollected);

        Program.Run(4f);
        Assert.Equal(GameManager.GameState.SUMMARY, Game.state);
        // The distance is the level's full length, 1000; it becomes the top distance and shows
        // with a space between the thousands.
        Assert.Equal(1000, PlayerData.currentDistance);
        Assert.Equal(1000, PlayerData.Instance.TopDistance[Level.Industrial]);
        Assert.True(Screen<SummaryScreen>().IsVisible);
        Assert.Equal("1 000", Screen<SummaryScreen>().distanceText.text);

        Program.Run(10f);
        // Restart from the summary leads to the menu with Swamp selected and its unlock announced.
        Screen<OverlaySubScreen>().OnButton_Restart();
        Program.Run(5f);
        var notifier = Screen<NotifierScreen>();
        Assert.Equal(GameManager.GameState.MENU, Game.state);
        Assert.Equal(Level.Swamp, LevelManager.CurrentLevel);
        Assert.True(notifier.IsVisible);
        Assert.Equal("New level unlocked!", notifier.infoTextReplacer.GetComponent<Text>().text);
        Assert.Equal(UnlockState.RecentlyUnlocked, PlayerData.Instance.LevelUnlockStates[Level.Swamp]);
        notifier.ButtonContinue();
        Program.Run(1f);
        // Continuing past the notifier turns RecentlyUnlocked into Unlocked, so the unlock is
        // announced only once.
        Assert.Equal(UnlockState.Unlocked, PlayerData.Instance.LevelUnlockStates[Level.Swamp]);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FromTheLastCheckpointTheRunIsEndlessAndItsSpawnRateRisesWithDistance()
    {
        // Starting at the last checkpoint makes the run endless at the base rate of 1.
        PlayerData.Instance.CurrentLevelCheckpointIndex = LevelManager.Checkpoints.Count - 1;
        StartStoryRun();
        Assert.Equal(GameManager.GameMode.ENDLESS, Game.Mode);
        Assert.Equal(1f, EnemyManager.Instance.spawnRate);

        // 500 units on, at least one enemy comes within 0.1 s.
        Game.Player.transform.position += new Vector3(500, 0, 0);
        Assert.NotEqual(0, EnemiesSpawnedDriving(0.1f));
        // The rate grows by 2 for each 2000 units past 1000: at 1500 it is 1 + 2 × 500 / 2000 =
        // 1.5.
        float expected = 1f + 2f * (PlayerData.currentDistance - 1000) / 2000f;
        Assert.Equal(expected, EnemyManager.Instance.spawnRate, 3);

        Game.Player.transform.position += new Vector3(5000, 0, 0);
        Program.Run(0.1f);
        // 5000 units further the formula would give well over 3, yet the rate is held at 2.
        Assert.Equal(2f, EnemyManager.Instance.spawnRate);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnEndlessRunFromTheMenuDrivesPastTheLevelsEndWithEnemiesStillPlacedAhead()
    {
        MeetEveryEnemyType();
        Screen<MenuScreen>().OnButton_PlayEndless();
        Program.Run(0.5f);
        Assert.Equal(GameManager.GameMode.ENDLESS, Game.Mode);

        // Twelve jumps of 100 units, each followed by a second of play, carry the tank past the
        // 1000 where the story run ends.
        for (int i = 0; i < 12; i++)
        {
            Game.Player.transform.position += new Vector3(100, 0, 0);
            Program.Run(1f);
        }
        Assert.True(PlayerData.currentDistance > 1100);
        // Waits for the nearest enemy ahead of the tank.
        var ahead = RunUntil(() => Object.FindObjectsOfType<Enemy>().Where(e => e.transform.position.x > Game.Player.transform.position.x).OrderBy(e => e.transform.position.x).FirstOrDefault());
        Program.Run(0.5f);
        // Enemies far from the camera are taken out of play, so one that stays shows the camera still follows.
        Assert.True(ahead && ahead.gameObject.activeInHierarchy);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheRecordSignStandsAtTheBestDistanceAndPassingItShowsTheNewBestText()
    {
        // The best is set before going back to the menu, and the run started from there places the
        // sign by it.
        PlayerData.Instance.TopDistance[Level.Industrial] = 120;
        Game.BackToMenu();
        Program.Run(1f);
        StartStoryRun();
        // Eighty units on brings the 120 mark near enough for the sign to be placed.
        Game.Player.transform.position += new Vector3(80, 0, 0);
        var sign = RunUntil(() => Object.FindObjectOfType<ScorePole>());
        // The sign stands at the best distance from the run's start, to whole units.
        Assert.Equal(PlayerData.startDistance + 120, sign.transform.position.x, 0);
        Pass(sign);

        var text = Screen<BackgroundPopupScreen>().achievementText;
        Assert.Equal("New best!", text.text);
        Assert.True(text.gameObject.activeInHierarchy);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OnlyThePlayerTriggersACheckpointAndTheOneARunStartsFromGivesNothingButTheHud()
    {
        // Saved at checkpoint 1, so the run starts from that checkpoint.
        PlayerData.Instance.CurrentLevelCheckpointIndex = 1;
        StartStoryRun();
        // The HUD stays hidden until the start checkpoint is passed.
        Assert.False(Screen<HUDScreen>().IsVisible);

        Pass(Object.FindObjectOfType<Checkpoint>());
        Assert.True(Screen<HUDScreen>().IsVisible);
        // Passing the checkpoint a run starts from pays no intel.
        Assert.Equal(0, PlayerData.intelCollected);

        var next = Reach(2);
        // The Chassis collider entering doesn't trigger the checkpoint, so the index stays at 1.
        Pass(next, Game.Player.GetComponentInChildren<Chassis>().GetComponent<Collider2D>());
        Assert.Equal(1, PlayerData.Instance.CurrentLevelCheckpointIndex);
        Pass(next);
        // A second pass is ignored: checkpoint 2 pays its 15 intel once.
        Pass(next);
        Assert.Equal(2, PlayerData.Instance.CurrentLevelCheckpointIndex);
        Assert.Equal(15, PlayerData.intelCollected);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void InStoryModeEnemiesStopComingFortyUnitsBeforeTheFinish()
    {
        // Starts at the second-to-last checkpoint, so the run is still in story mode.
        PlayerData.Instance.CurrentLevelCheckpointIndex = LevelManager.Checkpoints.Count - 2;
        StartStoryRun();
        // Shifts the tank to 961, 39 units before the finish at 1000 and inside the last forty.
        Game.Player.transform.position += new Vector3(1000 - 39 - PlayerData.currentDistance, 0, 0);
        // Three seconds of driving there must spawn nothing.
        Assert.Equal(0, EnemiesSpawnedDriving(3f));
        Assert.Equal(GameManager.GameMode.STORY, Game.Mode);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheMenuMapShowsTheSavedCheckpointAndTheSummaryMapFillsTheRoadToANewBestBeforeItsCountUp()
    {
        PlayerData.Instance.CurrentLevelCheckpointIndex = 2;
        PlayerData.Instance.TopDistance[Level.Industrial] = 600;
        Game.BackToMenu();
        Program.Run(1f);
        var menuMap = Screen<MenuScreen>().SimplifiedMapPanel;
        // Of the map's five checkpoints, the first two show unlocked and the third as the current
        // one.
        Assert.Equal(new[] { true, true, false, false, false }, menuMap.GetComponentsInChildren<MapCheckpoint>().Select(c => c.UnlockedStateParent.activeSelf));
        Assert.Equal(new[] { false, false, true, false, false }, menuMap.GetComponentsInChildren<MapCheckpoint>().Select(c => c.CurrentStateParent.activeSelf));
        // Road segments fill by the best: the third runs from 500 to 750, so a best of 600 gives
        // (600 - 500) / 250 = 0.4, with the segments before it full and those after it empty.
        Assert.Equal(new[] { 1f, 1f, 0.4f, 0f, 0f }, menuMap.GetComponentsInChildren<MultiObjectProgress>().Select(r => r.Progress));

        StartStoryRun();
        // Moves the tank to 700 before the crash, beyond the old best.
        Game.Player.transform.position += new Vector3(700 - PlayerData.currentDistance, 0, 0);
        Program.Run(0.1f);
        Touch("Body", Create(EnemyManager.EnemyType.TANK, 2));
        var summary = RunUntil(() => Screen<SummaryScreen>().IsVisible ? Screen<SummaryScreen>() : null);
        var road = summary.MapPanels.Single(p => p.gameObject.activeSelf && p.Level == Level.Industrial).GetComponentsInChildren<MultiObjectProgress>()[2];
        // When the summary first shows, the road still reflects the old best and the count-up is
        // held back.
        Assert.Equal(0.4f, road.Progress);
        Assert.False(summary.CanAnimate);

        Program.Run(2f);
        // Two seconds later the road is filled to the new best, beyond 687.5 and so over 0.75, and
        // the count-up may start.
        Assert.Equal((PlayerData.Instance.TopDistance[Level.Industrial] - 500) / 250f, road.Progress, 3);
        Assert.True(road.Progress > 0.75f);
        Assert.True(summary.CanAnimate);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ANewBestFromTheLastCheckpointPutsTheSummaryMapInItsFinalStateAndLetsTheCountUpGoOn()
    {
        // From the last checkpoint with a best of 1000 already, the new best lies past every map
        // checkpoint.
        PlayerData.Instance.CurrentLevelCheckpointIndex = LevelManager.Checkpoints.Count - 1;
        PlayerData.Instance.TopDistance[Level.Industrial] = 1000;
        StartStoryRun();
        Game.Player.transform.position += new Vector3(100, 0, 0);
        Program.Run(0.1f);
        Touch("Body", Create(EnemyManager.EnemyType.TANK, 2));
        var summary = RunUntil(() => Screen<SummaryScreen>().IsVisible ? Screen<SummaryScreen>() : null);

        Program.Run(2f);
        var last = summary.MapPanels.Single(p => p.gameObject.activeSelf).GetComponentsInChildren<MapCheckpoint>().Last();
        // The summary map marks the last checkpoint as current and still lets the count-up go on.
        Assert.True(last.CurrentStateParent.activeSelf);
        Assert.True(summary.CanAnimate);
        Assert.Empty(EngineHost.Errors);
    }
}
