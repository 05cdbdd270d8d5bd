/*
 * Draws a level's progress on a map. Checkpoints are marked Unlocked, Current or Locked by
 * comparing their index with the player's saved checkpoint index, and roads are filled completely,
 * partly or not at all. Each refresh gathers the child checkpoints and roads again, sorted by
 * CheckpointIndex, and reads the level's checkpoint data from GameDataManager. Enabling the panel
 * refreshes it for the current level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SimplifiedMapPanel : MonoBehaviour
{
    private List<MapCheckpoint> mapCheckpoints;
    private List<MapRoad> mapRoads;
    
    public void Refresh(Level level)
    {
        SetProgress(level, PersistentSingleton<PlayerData>.Instance.CheckpointIndex[level], PersistentSingleton<PlayerData>.Instance.TopDistance[level]);
    }

    void OnEnable()
    {
        Refresh(LevelManager.CurrentLevel);
    }

    void SetProgress(Level level, int checkpointIndex, int distance)
    {
        mapCheckpoints = new List<MapCheckpoint>(GetComponentsInChildren<MapCheckpoint>().OrderBy(s => s.CheckpointIndex));
        mapRoads = new List<MapRoad>(GetComponentsInChildren<MapRoad>().OrderBy(s => s.CheckpointIndex));


        var checkpoints = PersistentSingleton<GameDataManager>.Instance.Levels[level].Checkpoints;


        foreach(MapCheckpoint point in mapCheckpoints)
        {
            // Map checkpoints past the level's data are left untouched.
            if(point.CheckpointIndex < checkpoints.Count)
            {
                point.checkpointData = checkpoints[point.CheckpointIndex];
                if(point.CheckpointIndex < checkpointIndex)
                {
                    point.SetState(MapCheckpoint.CheckpointState.Unlocked);
                }
                else if(point.CheckpointIndex == checkpointIndex)
                {
                    point.SetState(MapCheckpoint.CheckpointState.Current);
                }
                else
                {
                    point.SetState(MapCheckpoint.CheckpointState.Locked);
                }
            }
        }

        foreach(MapRoad road in mapRoads)
        {
            if(road.CheckpointIndex < checkpointIndex)
            {
                road.SetProgress(1);
            }
            else if(road.CheckpointIndex == checkpointIndex)
            {
                // The road from the last checkpoint has no next checkpoint to measure against, so
                // its fill is left as it was.
                if(road.CheckpointIndex + 1 < checkpoints.Count)
                {
                    int start = checkpoints[road.CheckpointIndex].Distance;
                    int end = checkpoints[road.CheckpointIndex + 1].Distance;

                    // The fill is the fraction of the way between the two checkpoints: start 100,
                    // end 300 and distance 250 give (250-100)/(300-100) = 0.75. The value is not
                    // clamped, so a distance outside that span gives a value outside 0 to 1.
                    road.SetProgress((float)(distance - start) / (float)(end - start));
                }
            }
            else
            {
                road.SetProgress(0);
            }
        }
    }
}
