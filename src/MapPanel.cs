/*
 * Renders level progress on a map of checkpoints and the roads between them. When enabled, it
 * draws the state from the previous best run, then animates the roads forward to the new top
 * distance. SummaryScreen animation is held off until that finishes. Checkpoints and roads are
 * matched by CheckpointIndex after sorting the child components.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapPanel : MonoBehaviour
{
	public Level Level;

	private List<MapCheckpoint> mapCheckpoints;
	private List<MapRoad> mapRoads;
	private bool isAnimating;
	void Awake()
	{

	}

	void OnEnable()
	{
		isAnimating = true;
		// Starts from the pre-run checkpoint and best distance so the coroutine can animate up to
		// the new record.
		SetProgress(PlayerData.startCheckpointIndex, PlayerData.previousBestDistance);
		StartCoroutine(AnimateProgress());
	}

	private void SetProgress(int checkpointIndex, int distance)
	{
		// Children are sorted by CheckpointIndex, so list positions line up with indices when the
		// indices run 0, 1, 2 and so on.
		mapCheckpoints = new List<MapCheckpoint>(GetComponentsInChildren<MapCheckpoint>().OrderBy(s => s.CheckpointIndex));
		mapRoads = new List<MapRoad>(GetComponentsInChildren<MapRoad>().OrderBy(s => s.CheckpointIndex));
		foreach (var mapCheckpoint in mapCheckpoints)
		{
			// Map checkpoints whose index is past the level's checkpoint list are left untouched.
			if (mapCheckpoint.CheckpointIndex < LevelManager.Checkpoints.Count)
			{
				mapCheckpoint.checkpointData = LevelManager.Checkpoints[mapCheckpoint.CheckpointIndex];
				if (mapCheckpoint.CheckpointIndex < checkpointIndex)
				{
					mapCheckpoint.SetState(MapCheckpoint.CheckpointState.Unlocked);
				}
				else if (mapCheckpoint.CheckpointIndex == checkpointIndex)
				{
					mapCheckpoint.SetState(MapCheckpoint.CheckpointState.Current);
					CenterScrollRect(mapCheckpoint.CheckpointIndex);
				}
				else
				{
					mapCheckpoint.SetState(MapCheckpoint.CheckpointState.Locked);
				}
			}
		}

		foreach (var mapRoad in mapRoads)
		{
			if (mapRoad.CheckpointIndex < checkpointIndex)
			{
				mapRoad.SetProgress(1f);
			}
			else if (mapRoad.CheckpointIndex == checkpointIndex)
			{
				// A road at the current index is filled only if a next checkpoint exists. For
				// example, with a start of 1000, an end of 2000 and a distance of 1500, it is
				// filled to 0.5. On the last checkpoint it keeps its previous fill.
				if (mapRoad.CheckpointIndex + 1 < LevelManager.Checkpoints.Count)
				{
					var distanceStart = LevelManager.Checkpoints[mapRoad.CheckpointIndex].Distance;
					var distanceEnd = LevelManager.Checkpoints[mapRoad.CheckpointIndex + 1].Distance;
					mapRoad.SetProgress((distance - distanceStart) / (float)(distanceEnd - distanceStart));
					CenterScrollRect(mapRoad.CheckpointIndex);
				}
			}
			else
			{
				mapRoad.SetProgress(0f);
			}
		}
	}

	IEnumerator AnimateProgress()
	{
		ScreenManager.GetScreen<SummaryScreen>().CanAnimate = false;
		float time = 0;

		float previousDistance = PlayerData.previousBestDistance;
		float currentDistance = previousDistance;
		float targetDistance = PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel];
		// Without a new record there is nothing to animate, so the summary is released at once.
		if (previousDistance >= targetDistance)
		{
			ScreenManager.GetScreen<SummaryScreen>().CanAnimate = true;
			yield break;
		}
        yield return new WaitForSeconds(1f);
		// Walks each road from the starting checkpoint up to the newly reached one, filling them
		// in order.
		for (int i = PlayerData.startCheckpointIndex; i <= PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex; i++)
		{
			if (i >= mapRoads.Count || i >= mapCheckpoints.Count || mapRoads[i].CheckpointIndex + 1 >= LevelManager.Checkpoints.Count)
			{
				Debug.Log("MapPanel: Checkpoint Index out of range or last checkpoint reached");
				// Running out of roads, or reaching the road past the last checkpoint, which has no end
				// distance, jumps the map straight to its final state.
				SetProgress(mapCheckpoints.Count - 1, PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]);
				break;
			}
			var startDistance = LevelManager.Checkpoints[mapRoads[i].CheckpointIndex].Distance;
			var endDistance = LevelManager.Checkpoints[mapRoads[i].CheckpointIndex + 1].Distance;

			// This works out as the smaller of the top distance and the road's end distance, so
			// each road stops at its own end.
			targetDistance = Mathf.Clamp(PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel], PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel], endDistance);
			// Moves the previous best up to the road's start when it lies on an earlier road, so
			// later roads animate from their beginning.
			previousDistance = Mathf.Clamp(PlayerData.previousBestDistance, LevelManager.Checkpoints[mapRoads[i].CheckpointIndex].Distance, PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]);

			time = 0f;
			// Earlier checkpoints are set to Unlocked only when the run actually advanced a
			// checkpoint, which triggers their pass effect.
			if (mapCheckpoints[i].CheckpointIndex <= PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex && PlayerData.startCheckpointIndex != PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex)
			{
				mapCheckpoints[i].SetState(MapCheckpoint.CheckpointState.Unlocked);
			}


			while (currentDistance < targetDistance)
			{
				// Lerp time is scaled by the fraction of the road being covered, so a full road
				// takes about 1 s. For example, covering 120 to 170 on a 100 to 200 road gives a
				// fraction of 0.5 and takes about 0.5 s.
				currentDistance = Mathf.Lerp(previousDistance, targetDistance, time / ((targetDistance - previousDistance) / (endDistance - startDistance)));
				mapRoads[i].SetProgress((currentDistance - startDistance) / (endDistance - startDistance));

				time += Time.deltaTime;
				CenterScrollRect(i);
				yield return null;
			}

			if (mapCheckpoints[i].CheckpointIndex == PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex)
			{
				mapCheckpoints[i].SetState(MapCheckpoint.CheckpointState.Current);
			}
		}

		isAnimating = false;
		ScreenManager.GetScreen<SummaryScreen>().CanAnimate = true;
	}

	private void CenterScrollRect(int index)
	{
	}

	void Update()
	{
		if (isAnimating)
		{
		}
	}
}
