using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One power-up from the PowerUpsData sheet, with its levels in order. UnlockedLevel is the index
/// of the highest level the player's lifetime intel has reached, or -1 while it is locked.
/// PlayerData sets it at load and at each scene load, so it keeps its value for the rest of a run
/// and its summary.
/// </summary>
public class PowerUpData
{
    public enum PowerUpType
    {
        BIG_BULLET,
        RAPID_FIRE,
        SMASH,
        MASS_EFFECT,
        FORCE_FIELD,
        DOUBLE_JUMP,
        BALLOONS,
        LASER,
        GUNBLADE,
        DASH,
        BOMBARD,
        MUSHROOM,
        MULTI_BARREL
    }

    public PowerUpType type;
    public string name;
    public string tutorialText;
    public List<PowerUpLevelData> levelData;
    public int UnlockedLevel = -1;

    /// <summary>
    /// Seconds the power-up lasts at the unlocked level; a locked one uses its first level.
    /// </summary>
    public float CurrentDuration()
    {
        return levelData[Mathf.Max(UnlockedLevel, 0)].Duration;
    }

    /// <summary>
    /// The level's own value, such as an explosion size or a barrel count; a locked power-up
    /// uses its first level.
    /// </summary>
    public float CurrentSpecialValue()
    {
        return levelData[Mathf.Max(UnlockedLevel, 0)].SpecialValue;
    }
}
