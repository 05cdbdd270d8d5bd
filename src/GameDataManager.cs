/*
 * Loads level definitions and their checkpoints from sheet data into Levels, keyed by Level.
 * LoadLevelData creates each level with an empty checkpoint list and then calls
 * LoadCheckpointData, which attaches checkpoint rows to those levels and orders them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class GameDataManager : PersistentSingleton<GameDataManager> {

	public Dictionary<Level, LevelData> Levels;

	public override void Awake() {
		// Loads only while Instance is still null, checked before base.Awake runs.
		if (Instance == null) {
			LoadLevelData();
		}

		base.Awake();
	}

	/// <summary>
	/// Load and define Level Datas
	/// </summary>
	private void LoadLevelData() {
		var rows = SheetManager.Dictionaries["LevelData"];

		Levels = new Dictionary<Level, LevelData>();
		foreach (KeyValuePair<string, string[]> row in rows) {
			Level levelName = (Level)Enum.Parse(typeof(Level), row.Value[0]);
			// Reads columns 0 to 8 in order; Playable is true only for the value 1, and the float
			// columns use invariant culture.
			Levels.Add(levelName, new LevelData {
				LevelType = levelName,
				Name = row.Value[1],
				Description = row.Value[2],
				Difficulty = row.Value[3],
				Playable = int.Parse(row.Value[4]) == 1,
				LeaderboardsID = row.Value[5],
				LeaderboardsGCID = row.Value[6],
				EndlessMaxSpawnRate = float.Parse(row.Value[7], CultureInfo.InvariantCulture),
				EndlessMaxSRDistance = float.Parse(row.Value[8], CultureInfo.InvariantCulture),
				Checkpoints = new List<CheckpointData>()
			});
		}

		LoadCheckpointData();
	}

	private void LoadCheckpointData() {
		var rows = SheetManager.Dictionaries["CheckpointData"];

		foreach (KeyValuePair<string, string[]> row in rows) {
			Level levelName = (Level)Enum.Parse(typeof(Level), row.Value[0]);
			// The row's level must already exist from the level rows, or the indexer throws
			// KeyNotFoundException; column 3 is not read.
			Levels[levelName].Checkpoints.Add(new CheckpointData {
				Distance = int.Parse(row.Value[1]),
				IntelReward = int.Parse(row.Value[2]),
				EnemySpawnRate = float.Parse(row.Value[4], CultureInfo.InvariantCulture)
			});
		}

		foreach (var level in Levels.Values) {
			// Sorts by distance, then numbers from 0: rows at 1000 then 500 give Index 0 to 500
			// and 1 to 1000.
			level.Checkpoints = level.Checkpoints.OrderBy(s => s.Distance).ToList();
			for (int i = 0; i < level.Checkpoints.Count; i++) {
				level.Checkpoints[i].Index = i;
			}
		}
	}

}
