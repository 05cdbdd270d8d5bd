/*
 * Keeps counters for the current run and mirrors each change into PlayerData.TotalStatistics. The
 * setters add only the change from the old value to the totals. In GAME state, each physics step
 * writes the total distance as the run-start total plus the current distance, and the whole
 * seconds since inAirTime. The distance and fly achievements are checked on each of those steps.
 * Initialize resets the run counters and captures the starting total distance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// <para>Keeps the bullets fired, enemies killed, distance traveled, time in air
/// and other statistics, and checks the related achievements.</para>
/// </summary>
public class Statistics : Singleton<Statistics>
{
    [HideInInspector]
    public int bulletsHit;
    [HideInInspector]
    public float inAirTime;
    [HideInInspector]
    public bool newRecord;
    [HideInInspector]
    public EnemyManager.EnemyType nemesis;

    public Dictionary<EnemyManager.EnemyType, int> enemiesKilledList;

    int startTotalDistance;

    int _bulletsFired;
    int _enemiesKilled;

    public int BulletsFired
    {
        get
        {
            return _bulletsFired;
        }
        set
        {
            // Only the difference goes into the total: going from 4 to 7 adds 3, and setting a
            // lower value subtracts.
            PlayerData.TotalStatistics.bulletsFired += (value - _bulletsFired);
            _bulletsFired = value;

            PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.Gunner);
        }
    }

    public int EnemiesKilled
    {
        get
        {
            return _enemiesKilled;
        }
        set
        {
            PlayerData.TotalStatistics.killedEnemies += (value - _enemiesKilled);
            _enemiesKilled = value;
        }
    }

    public int Accuracy
    {
        get
        {
            if (BulletsFired == 0)
            {
                return 0;
            }

            // Accuracy is truncated to a whole percent: 3 hits from 8 shots gives 37. Zero shots
            // returns 0 rather than dividing by zero.
            return (int)((float)bulletsHit / BulletsFired * 100f);
        }
    }

    public override void Awake()
    {
        base.Awake();
        Initialize();
    }

    public void Initialize()
    {
        // The total is captured at the start, so FixedUpdate can write start plus current distance
        // without counting this run twice.
        startTotalDistance = PlayerData.TotalStatistics.distanceTraveled;
        
        enemiesKilledList = new Dictionary<EnemyManager.EnemyType, int>();
        // Every EnemyType value below COUNT (0 to 19) gets an entry; COUNT itself gets none.
        for (int i = 0; i < (int)EnemyManager.EnemyType.COUNT; i++)
        {
            enemiesKilledList[(EnemyManager.EnemyType)i] = 0;
        }

        _bulletsFired = 0;
        _enemiesKilled = 0;
        // inAirTime is reset to now, so the fly time of a new run starts at zero.
        inAirTime = Time.time;
    }

    void FixedUpdate()
    {
        if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME)
        {
            
            PlayerData.TotalStatistics.distanceTraveled = startTotalDistance + PlayerData.currentDistance;
            PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.Distance);

            PlayerData.timeInAir = Mathf.FloorToInt(Time.time - inAirTime);
            PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.Fly);
        }
    }

    public StreakManager.StreakType MostStreak()
    {
        // Aggregate keeps the entry with the larger value, and on a tie the earlier entry wins.
        // With no streaks it throws InvalidOperationException.
        return PlayerData.TotalStatistics.streaks.Aggregate((l, r) => l.Value > r.Value ? l : r).Key;
    }

    public EnemyManager.EnemyType Nemesis()
    {
        // Same rule as MostStreak: ties go to the earlier enemy type, and an empty record throws.
        return PlayerData.TotalStatistics.nemesis.Aggregate((l, r) => l.Value > r.Value ? l : r).Key;
    }
}
