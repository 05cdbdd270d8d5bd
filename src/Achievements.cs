/*
 * Achievements loads achievement definitions from the "AchievementsData" sheet when Start runs and
 * then checks player progress against them. Checkachievement reads progress through
 * GetAchievementCurrentValue, which maps each type to a player statistic. When the progress
 * reaches the target, it records the type in PlayerData.CompletedAchievements and in
 * newAchievements and shows an unlock popup. achievementData stays null until Start has called
 * LoadAchievementsData, so both public methods throw if they are called before that.
 */
using System.Collections.Generic;
using UnityEngine;

public class Achievements : PersistentSingleton<Achievements>
{
    public enum AchievementType
    {
        None = 0,
        Gunner,
        DestroyTanks,
        DestroyHelis,
        Distance,
        Gunblade,
        Jump,
        Fly,
        Sonic,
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
        Farmed,
        Mirror,
        Smash,
        OneJump,
        COUNT

    }
    /// <summary>
    /// One sheet row, where count is the target value that unlock and progress clamping use, and
    /// the same number is substituted into the description.
    /// </summary>
    public struct AchievementData
    {
        public int count;
        public string name;
        public string description;
        public string id;
        public int reward;
        public int gc_points;
        public string spriteName;

        public AchievementData(int count, string name, string description, string id, int reward, int gc_points, string spriteName)
        {
            this.count = count;
            this.name = name;
            this.description = description;
            this.id = id;
            this.reward = reward;
            this.gc_points = gc_points;
            this.spriteName = spriteName;
        }
    }

    /// <summary>
    /// Keyed by the type parsed from the row, so types without a row are absent; Checkachievement
    /// returns false for them and GetAchievementCurrentValue returns 0.
    /// </summary>
    public Dictionary<AchievementType, AchievementData> achievementData;
    /// <summary>
    /// A flag is set here for each type unlocked through Checkachievement after Start created the
    /// mask, and nothing in this class clears it.
    /// </summary>
    public CommonTypes.FlagMask<AchievementType> newAchievements;

    private BackgroundPopupScreen achievementPopupScreen;

    public override void Awake()
    {
        base.Awake();

    }
    // Start is called before the first frame update
    public void Start()
    {
        achievementPopupScreen = ScreenManager.GetScreen<BackgroundPopupScreen>();
        newAchievements = new CommonTypes.FlagMask<AchievementType>();
        LoadAchievementsData();
    }


    /// <summary>
    /// Returns true only on the call that performs the unlock. For example, with a target of 100
    /// and a value of 100 it sets the flags and returns true, and every later call returns false
    /// because the completed flag is already set.
    /// </summary>
    public bool Checkachievement(AchievementType type)
    {

        if (!achievementData.ContainsKey(type))
        {
            return false;
        }
        if (!PlayerData.CompletedAchievements.IsSet(type))
        {
            if (GetAchievementCurrentValue(type) >= achievementData[type].count)
            {
                PlayerData.CompletedAchievements.SetFlag(type);

                // The popup screen is looked up again here in case the lookup in Start returned
                // null.
                if (achievementPopupScreen == null)
                {
                    achievementPopupScreen = ScreenManager.GetScreen<BackgroundPopupScreen>();
                }

                achievementPopupScreen.ShowText("Achievement Unlocked:\n" + achievementData[type].name);

                newAchievements.SetFlag(type);
                return true;

            }
        }
        return false;
    }

    public int GetAchievementCurrentValue(AchievementType type)
    {
        if (!achievementData.ContainsKey(type))
        {
            return 0;
        }
        // Every branch writes into val, and val is clamped at the end, so the result always lies
        // between 0 and the target.
        int val = 0;
        switch (type)
        {
            case AchievementType.Gunner:
                val = PlayerData.TotalStatistics.bulletsFired;
                break;
            case AchievementType.Distance:
                val = PlayerData.TotalStatistics.distanceTraveled;
                break;
            case AchievementType.DestroyHelis:
                // Helicopter progress is the sum of kills across these four enemy types.
                val += PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI];
                val += PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI_BULDOGER];
                val += PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MOVING_HELI];
                val += PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MINER_HELI];
                break;
            case AchievementType.DestroyTanks:
                // Tank kills are derived as all kills minus every helicopter kill, not the
                // helicopter value clamped to its own target.
                val = PlayerData.TotalStatistics.killedEnemies;
                val -= PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI];
                val -= PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI_BULDOGER];
                val -= PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MOVING_HELI];
                val -= PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MINER_HELI];
                break;
            case AchievementType.Jump:
                val = PlayerData.TotalStatistics.jumpsOnEnemies;
                break;
            case AchievementType.Gunblade:
                val = PlayerData.TotalStatistics.gunbladeKills;
                break;
            case AchievementType.Fly:
                val = PlayerData.timeInAir;
                break;
            // Sonic reads no statistic, so its value stays 0 and it cannot unlock here if its
            // target is above 0.
            case AchievementType.Sonic:
                break;
            default:

                // A type whose enum name matches a StreakManager.StreakType member reads the
                // streak count with that name. Any other type keeps the value 0.
                if (System.Enum.IsDefined(typeof(StreakManager.StreakType), type.ToString()))
                {
                    val = PlayerData.TotalStatistics.streaks[(StreakManager.StreakType)System.Enum.Parse(typeof(StreakManager.StreakType), type.ToString())];
                }

               

                break;
        }
        // For example, with bulletsFired at 250 and a target of 100, the method returns 100, and a
        // negative tank difference returns 0.
        return Mathf.Clamp(val, 0, achievementData[type].count);
    }

    private void LoadAchievementsData()
    {
        achievementData = new Dictionary<AchievementType, AchievementData>();
        // Column layout read below: 0 is the name reference, 1 the description reference, 3 the
        // count, 4 the reward, 5 gc_points, 6 the id, 8 the type name and 9 the sprite name.
        Dictionary<string, string[]> AchievsDic = SheetManager.Dictionaries["AchievementsData"];
        foreach (var achiev in AchievsDic)
        {
				// int.Parse throws on a non-numeric cell, Enum.Parse throws on an unknown type
				// name, and Add throws if two rows share a type, so one bad row stops the whole
				// load.
				AchievementData newAchiev = new AchievementData(int.Parse(achiev.Value[3]), SheetManager.GetTextFromReference(achiev.Value[0]), SheetManager.GetTextFromReference(achiev.Value[1]), achiev.Value[6], int.Parse(achiev.Value[4]), int.Parse(achiev.Value[5]), achiev.Value[9]);
				// "%d" becomes the target value, so with a count of 50, "Destroy %d tanks" reads
				// "Destroy 50 tanks".
				newAchiev.description = newAchiev.description.Replace("%d", newAchiev.count.ToString());
				AchievementType type = (AchievementType)System.Enum.Parse(typeof(AchievementType), achiev.Value[8]);

				achievementData.Add(type, newAchiev);
		}
    }

}
