using System.Collections.Generic;

/// <summary>
/// Totals over all runs, kept in PlayerData.TotalStatistics and saved with it. The tables hold
/// every value of their enum, COUNT included, from the start.
/// </summary>
public class LifetimeStatistics
{
    public int bulletsFired;
    public int killedEnemies;
    public int distanceTraveled;
    public int jumpsOnEnemies;
    public int gunbladeKills;
    public int gamesPlayed;
    public float timePlayed;
    public int intelCollected;
    public Dictionary<EnemyManager.EnemyType, int> killedEnemiesTypes = PlayerData.NewTable<EnemyManager.EnemyType>();
    public Dictionary<StreakManager.StreakType, int> streaks = PlayerData.NewTable<StreakManager.StreakType>();
    /// <summary>
    /// Deaths by enemy type; COUNT is the key for a death with no enemy.
    /// </summary>
    public Dictionary<EnemyManager.EnemyType, int> nemesis = PlayerData.NewTable<EnemyManager.EnemyType>();
}
