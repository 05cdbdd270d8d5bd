using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunProgressTests : SceneTest
{
    /// <summary>Places a checkpoint at the tank as InteractablesManager.SpawnCheckpoint does (its ground raycast finds nothing here).</summary>
    static Checkpoint Place(Checkpoint prefab, int index)
    {
        var checkpoint = Object.Instantiate(prefab);
        checkpoint.transform.position = Game.Player.transform.position;
        checkpoint.SetData(LevelManager.Checkpoints[index]);
        return checkpoint;
    }

    static void Pass(Checkpoint checkpoint, Collider2D collider = null)
    {
        EngineHost.Send(checkpoint.gameObject, "OnTriggerEnter2D", collider ?? Game.Player.GetComponent<Collider2D>());
    }

    /// <summary>The enemies seen in the frames of a drive (the far ones leave at once).</summary>
    static int EnemiesSeenDriving(float seconds)
    {
        var seen = new HashSet<Enemy>();
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            Program.Run(1f / 60f);
            seen.UnionWith(Object.FindObjectsOfType<Enemy>());
        }
        return seen.Count;
    }

    [Fact]
    public void PassingACheckpointStoresItRewardsIntelAndTheNextRunStartsThere()
    {
        StartStoryRun();
        var checkpoint = Place(ResourcesManager.Instance.Checkpoint, 1);
        Program.Run(0.1f);
        Pass(checkpoint);
        Program.Run(0.1f);

        Assert.Equal(1, PlayerData.Instance.CurrentLevelCheckpointIndex);
        Assert.Equal(10, PlayerData.intelCollected);
        Assert.Contains(Object.FindObjectsOfType<WorldSpacePopup>(), p => p.TextMesh.text == "+10");
        Assert.True(checkpoint.TouchedStateObject.activeSelf);

        Game.Pause();
        Screen<PauseScreen>().OnButton_Quit();
        Program.Run(1f);
        StartStoryRun();
        Assert.Equal(1, PlayerData.startCheckpointIndex);
        Assert.Equal(250 - 14, PlayerData.startCheckpointPosition);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CrossingTheFinishLineEndsTheRunAtTheLevelsLengthUnlocksSwampAndShowsTheSummary()
    {
        StartStoryRun();
        Pass(Place(ResourcesManager.Instance.FinishLine, LevelManager.Checkpoints.Count - 1));

        Assert.Equal(GameManager.GameState.ENDGAMESEQUENCE, Game.state);
        var swamp = PlayerData.Instance.LevelUnlockStates[Level.Swamp];
        Assert.NotEqual(UnlockState.Locked, swamp);
        Assert.Equal((int)swamp, PlayerPrefs.GetInt("LevelUnlockState_Swamp"));
        Assert.Equal(0, PlayerData.intelCollected);

        Program.Run(4f);
        Assert.Equal(GameManager.GameState.SUMMARY, Game.state);
        Assert.Equal(1000, PlayerData.currentDistance);
        Assert.Equal(1000, PlayerData.Instance.TopDistance[Level.Industrial]);
        Assert.True(Screen<SummaryScreen>().IsVisible);
        Assert.Equal("1 000", Screen<SummaryScreen>().distanceText.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FromTheLastCheckpointTheRunIsEndlessAndItsSpawnRateRisesWithDistance()
    {
        PlayerData.Instance.CurrentLevelCheckpointIndex = LevelManager.Checkpoints.Count - 1;
        StartStoryRun();
        Assert.Equal(GameManager.GameMode.ENDLESS, Game.Mode);
        Assert.Equal(1f, EnemyManager.Instance.spawnRate);

        Game.Player.transform.position += new Vector3(500, 0, 0);
        Assert.NotEqual(0, EnemiesSeenDriving(0.1f));
        float expected = 1f + 2f * (PlayerData.currentDistance - 1000) / 2000f;
        Assert.Equal(expected, EnemyManager.Instance.spawnRate, 3);

        Game.Player.transform.position += new Vector3(5000, 0, 0);
        Program.Run(0.1f);
        Assert.Equal(2f, EnemyManager.Instance.spawnRate);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OnlyThePlayerTriggersACheckpointAndTheOneARunStartsFromGivesNothingButTheHud()
    {
        PlayerData.Instance.CurrentLevelCheckpointIndex = 1;
        StartStoryRun();
        Assert.False(Screen<HUDScreen>().IsVisible);

        var first = Place(ResourcesManager.Instance.Checkpoint, 1);
        Pass(first);
        Assert.True(Screen<HUDScreen>().IsVisible);
        Assert.Equal(0, PlayerData.intelCollected);

        var next = Place(ResourcesManager.Instance.Checkpoint, 2);
        Pass(next, Game.Player.GetComponentInChildren<Chassis>().GetComponent<Collider2D>());
        Assert.Equal(1, PlayerData.Instance.CurrentLevelCheckpointIndex);
        Pass(next);
        Pass(next);
        Assert.Equal(2, PlayerData.Instance.CurrentLevelCheckpointIndex);
        Assert.Equal(15, PlayerData.intelCollected);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void InStoryModeEnemiesStopComingFortyUnitsBeforeTheFinish()
    {
        PlayerData.Instance.CurrentLevelCheckpointIndex = LevelManager.Checkpoints.Count - 2;
        StartStoryRun();
        Game.Player.transform.position += new Vector3(1000 - 39 - PlayerData.currentDistance, 0, 0);
        Assert.Equal(0, EnemiesSeenDriving(3f));
        Assert.Equal(GameManager.GameMode.STORY, Game.Mode);
        Assert.Empty(EngineHost.Errors);
    }
}
