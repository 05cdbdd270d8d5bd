using System.Collections.Generic;

/// <summary>
/// One level from the LevelData sheet, with its checkpoints sorted by distance (filled by
/// GameDataManager).
/// </summary>
public class LevelData
{
    public Level LevelType;
    public string Name;
    public string Description;
    public string Difficulty;
    public bool Playable;
    public string LeaderboardsID;
    public string LeaderboardsGCID;
    public float EndlessMaxSpawnRate;
    public float EndlessMaxSRDistance;
    public List<CheckpointData> Checkpoints;

    /// <summary>
    /// Game Center id on iOS, the Google Play id elsewhere.
    /// </summary>
    public string GetLeaderboardsID()
    {
#if UNITY_IOS
        return LeaderboardsGCID;
#else
        return LeaderboardsID;
#endif
    }
}
