/*
 * Detects kill streaks from a running log of enemy kills and awards them. EnemyKillNotice appends
 * a KillStreak record and then runs each pattern check, each of which looks back from the newest
 * record. AwardStreak increments the player's streak statistic, shows the localized streak name on
 * the StreakScreen, and checks an achievement of the same name. The index table stores, for some
 * streak types, the log length at the moment that streak was last awarded. Kills before that point
 * cannot count toward the same streak again. The log only ever grows for the lifetime of this
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class StreakManager : Singleton<StreakManager>
{
    /// <summary>
    /// Member names are matched as strings against column 2 of the StreaksData sheet and against
    /// Achievements.AchievementType names, so renaming a member changes both matches.
    /// </summary>
    public enum StreakType
    {
        None,
        Double,
        Triple,
        Multi,
        Ultra,
        Monster,
        MrTruck,
        Hoop,
        Dunk,
        ItalianPlumber,
        Slasher,
        AngryBird,
        Rampage,
        Synchro,
        HatTrick,
        ClintEastwood,
        Hadouken,
        Spotlight,
        Strike,
        Jousting,
        Farmed,
        Mirror,
        Smash,
        OneJump,
        Achilles,
        Icarus,
        Zatoichi,
        Whack,
        Flea,
        COUNT
    };

    /// <summary>
    /// Holds the localized display text for each type, taken from column 0 of the StreaksData
    /// sheet.
    /// </summary>
    private Dictionary<StreakType, string> streakData;
    /// <summary>
    /// Holds the killedEnemies.Count value at which each type was last reset, starting at 0. Only
    /// types that have a sheet row get an entry, so every type a check reads must appear in
    /// StreaksData, or the lookup throws KeyNotFoundException.
    /// </summary>
    private Dictionary<StreakType, int> index;

    private List<KillStreak> killedEnemies;

    public override void Awake()
    {
        base.Awake();
        killedEnemies = new List<KillStreak>();

        streakData = new Dictionary<StreakType, string>();
        index = new Dictionary<StreakType, int>();
        var raw = SheetManager.Dictionaries["StreaksData"];

        foreach (var kvp in raw)
        {
            // Enum.Parse throws on an unknown type name, and Add throws on a repeated type;
            // neither is caught here.
            StreakType type = (StreakType)System.Enum.Parse(typeof(StreakType), kvp.Value[2]);
            streakData.Add(type, SheetManager.GetTextFromReference(kvp.Value[0]));
            index.Add(type, 0);
        }
    }

    public void EnemyKillNotice(EnemyManager.EnemyType type, System.Enum killedBy, bool playerInTheAir, float firedBulletTime)
    {
        // The record must be added before the checks run, because every check reads the newest
        // entries. The kill is stamped with the current Time.time, so inside the checks Time.time
        // equals the newest kill's time.
        killedEnemies.Add(new KillStreak(type, killedBy, Time.time, playerInTheAir, firedBulletTime));
        CheckBasicStreaks();
        CheckRampage();
        CheckSlasherKill();
        CheckHadouken();
        CheckSpotLight();
        CheckOneJumpKill();
        CheckAngryBirdKill();
        CheckPlumberKill();
        CheckMultiStreaks();

        // Achilles is awarded on every MEGAHOG kill, with no index reset.
        if (type.Equals(EnemyManager.EnemyType.MEGAHOG)) AwardStreak(StreakType.Achilles);

        if (killedBy != null)
        {
            // These cause-based awards are mutually exclusive per kill. Jousting also requires the
            // gunblade's UnlockedLevel to equal exactly 1.
            if (killedBy.Equals(KillStreak.KilledBy.DUNK)) AwardStreak(StreakType.Dunk);
            else if (killedBy.Equals(KillStreak.KilledBy.HOOP)) AwardStreak(StreakType.Hoop);
            else if (killedBy.Equals(KillStreak.KilledBy.LASER) && type.Equals(EnemyManager.EnemyType.BULDOGER)) AwardStreak(StreakType.Mirror);
            else if (killedBy.Equals(KillStreak.KilledBy.REFLECTED)) AwardStreak(StreakType.Strike);
            else if (killedBy.Equals(KillStreak.KilledBy.GUNBLADE) && 
                type.Equals(EnemyManager.EnemyType.LONGNOSE) && 
                PlayerData.powerUpsData[PowerUpData.PowerUpType.GUNBLADE].UnlockedLevel == 1)
                AwardStreak(StreakType.Jousting);
        }
    }

    /// <summary>
    /// Awards fire only when the run length equals a threshold exactly, so each threshold fires
    /// once as the run passes it. With kills 1 second apart, the 4th kill awards Double, and the
    /// 5th awards nothing. At 35, MrTruck moves its reset point to the current count, so the next
    /// kill starts a fresh run at 1.
    /// </summary>
    void CheckBasicStreaks()
    {
        switch (CountStreaks())
        {
            case 4: AwardStreak(StreakType.Double); break;
            case 6: AwardStreak(StreakType.Triple); break;
            case 12: AwardStreak(StreakType.Multi); break;
            case 20: AwardStreak(StreakType.Ultra); break;
            case 30: AwardStreak(StreakType.Monster); break;
            case 35:
                AwardStreak(StreakType.MrTruck);
                index[StreakType.MrTruck] = killedEnemies.Count;
                break;
        }
    }

    void CheckMultiStreaks()
    {
        switch (CountMultiStreaks())
        {
            case 2: AwardStreak(StreakType.Synchro); break;
            case 3: AwardStreak(StreakType.HatTrick); break;
            case 4:
                AwardStreak(StreakType.ClintEastwood);
                index[StreakType.ClintEastwood] = killedEnemies.Count;
                break;
        }
    }

    int CountStreaks()
    {
        // Walks back from the newest kill while each gap is under 1.2 seconds and the walk stays
        // after the MrTruck reset point. For kill times 0.0, 1.0, 3.0 and 3.5: the gap 3.5−3.0 is
        // 0.5, so count becomes 2; the gap 3.0−1.0 is 2.0, so the walk stops and the result is 2.
        int count = 1;
        while (killedEnemies.Count - index[StreakType.MrTruck] >= count + 1 &&
            killedEnemies[killedEnemies.Count - count].time - killedEnemies[killedEnemies.Count - count - 1].time < 1.2f)
        {
            count++;
        }

        return count;
    }

    int CountMultiStreaks()
    {
        // A firedBulletTime of 0 or -1 marks a kill not made by a fired bullet, which can never
        // start a multi-kill.
        if (killedEnemies[killedEnemies.Count - 1].firedBulletTime == -1 || killedEnemies[killedEnemies.Count - 1].firedBulletTime == 0)
        {
            return 0;
        }
        int count = 1;
        // Counts earlier kills sharing the newest kill's firedBulletTime, meaning the same shot.
        // The count stops at a GUARDIAN kill or at the ClintEastwood reset point. Three kills all
        // stamped 5.2 give 3 and award HatTrick; a lone bullet kill gives 1 and awards nothing.
        while (killedEnemies.Count - index[StreakType.ClintEastwood] >= count + 1 &&
            killedEnemies[killedEnemies.Count - count - 1].firedBulletTime == killedEnemies[killedEnemies.Count - 1].firedBulletTime  &&
            !killedEnemies[killedEnemies.Count - count-1].killedBy.Equals(KillStreak.KilledBy.GUARDIAN))
        {
           
            count++;
        }
        return count;
    }

    void CheckRampage()
    {
        // Requires at least 12 kills since the last Rampage, with the 12th-newest kill no more
        // than 10 seconds before now. For example, 12 kills spread over 9 seconds qualify. The
        // reset then requires 12 fresh kills before another Rampage.
        if (killedEnemies.Count - index[StreakType.Rampage] >= 12 && Time.time - killedEnemies[killedEnemies.Count - 12].time <= 10)
        {
            index[StreakType.Rampage] = killedEnemies.Count;
            AwardStreak(StreakType.Rampage);
        }
    }

    void CheckSpotLight()
    {
        // Requires the two newest kills to both be by MULTI_LASER, at most 0.05 seconds apart.
        if(killedEnemies.Count - index[StreakType.Spotlight] >= 2 && 
            killedEnemies[killedEnemies.Count - 1].killedBy.Equals(KillStreak.KilledBy.MULTI_LASER) &&
            killedEnemies[killedEnemies.Count - 2].killedBy.Equals(KillStreak.KilledBy.MULTI_LASER) &&
            Time.time - killedEnemies[killedEnemies.Count - 2].time <= 0.05f)
        {
            index[StreakType.Spotlight] = killedEnemies.Count;
            AwardStreak(StreakType.Spotlight);
        }
    }

    void CheckHadouken()
    {
        int killedCount = 10;
        int time = 15;
        // The 10 newest kills since the last reset must fall within 15 seconds. The loop then
        // returns on the first one not made by FIREBALL.
        if (killedEnemies.Count - index[StreakType.Hadouken] >= killedCount && Time.time - killedEnemies[killedEnemies.Count - killedCount].time <= time)
        {
            for (int i = 1; i <= killedCount; i++)
            {
                if (!killedEnemies[killedEnemies.Count - i].killedBy.Equals(KillStreak.KilledBy.FIREBALL)) return;
            }

            index[StreakType.Hadouken] = killedEnemies.Count;
            AwardStreak(StreakType.Hadouken);
        }
    }

    void CheckOneJumpKill()
    {
        // Looks only at the second and third newest kills, which must both be JUMP kills, with the
        // second newest no more than 0.1 seconds ago. The newest kill's cause is not checked. This
        // streak has no index reset, so it can be awarded again on consecutive kills.
        if (killedEnemies.Count >= 3 && Time.time - killedEnemies[killedEnemies.Count - 2].time <= 0.1f && killedEnemies[killedEnemies.Count - 2].killedBy.Equals(KillStreak.KilledBy.JUMP) && killedEnemies[killedEnemies.Count - 3].killedBy.Equals(KillStreak.KilledBy.JUMP))
        {
            AwardStreak(StreakType.OneJump);
        }
    }

    void CheckSlasherKill()
    {
        // Requires three GUNBLADE kills in a row since the last Slasher award, with no time limit.
        if (killedEnemies.Count - index[StreakType.Slasher] >= 3 && killedEnemies[killedEnemies.Count - 1].killedBy.Equals(KillStreak.KilledBy.GUNBLADE) && killedEnemies[killedEnemies.Count - 2].killedBy.Equals(KillStreak.KilledBy.GUNBLADE) && killedEnemies[killedEnemies.Count - 3].killedBy.Equals(KillStreak.KilledBy.GUNBLADE))
        {
            AwardStreak(StreakType.Slasher);
            index[StreakType.Slasher] = killedEnemies.Count;
        }
    }

    void CheckPlumberKill()
    {
        if (killedEnemies.Count - index[StreakType.ItalianPlumber] >= 3 && killedEnemies[killedEnemies.Count - 1].killedBy.Equals(KillStreak.KilledBy.JUMP) && killedEnemies[killedEnemies.Count - 2].killedBy.Equals(KillStreak.KilledBy.JUMP) && killedEnemies[killedEnemies.Count - 3].killedBy.Equals(KillStreak.KilledBy.JUMP))
        {
            AwardStreak(StreakType.ItalianPlumber);
            index[StreakType.ItalianPlumber] = killedEnemies.Count;
        }
    }

    void CheckAngryBirdKill()
    {
        if (killedEnemies.Count - index[StreakType.AngryBird] >= 3 && killedEnemies[killedEnemies.Count - 1].playerInTheAir && killedEnemies[killedEnemies.Count - 2].playerInTheAir && killedEnemies[killedEnemies.Count - 3].playerInTheAir)
        {
            AwardStreak(StreakType.AngryBird);
            index[StreakType.AngryBird] = killedEnemies.Count;
        }
    }

    public void AwardStreak(StreakType type)
    {
        // The statistics table must already hold an entry for every type that can be awarded.
        PlayerData.TotalStatistics.streaks[type]++;
        ScreenManager.GetScreen<StreakScreen>().DisplayStreak(streakData[type]);
        // Only types whose name also exists in Achievements.AchievementType trigger an achievement
        // check.
        if (System.Enum.IsDefined(typeof(Achievements.AchievementType), type.ToString()))
        {
            PersistentSingleton<Achievements>.Instance.Checkachievement((Achievements.AchievementType)System.Enum.Parse(typeof(Achievements.AchievementType), type.ToString()));
        }
    }
}
