using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the current level. Its data and checkpoints come from GameDataManager, its art from the
/// inspector list levelResources (one entry per Level, in enum order). The current level is
/// static, so it survives the scene reloads of restart and back to menu; each launch starts on
/// Industrial.
/// </summary>
public class LevelManager : PersistentSingleton<LevelManager>
{
    [SerializeField] List<LevelResources> levelResources = new List<LevelResources>();

    public static Level CurrentLevel { get; private set; }

    public static LevelData LevelData
    {
        get { return PersistentSingleton<GameDataManager>.Instance.Levels[CurrentLevel]; }
    }

    public static List<CheckpointData> Checkpoints
    {
        get { return LevelData.Checkpoints; }
    }

    public static LevelResources LevelResources
    {
        get { return Instance.levelResources[(int)CurrentLevel]; }
    }

    /// <summary>
    /// True from ChangeLevel until the screen has faded back in on the new level.
    /// </summary>
    public bool IsLevelLoading { get; private set; }

    /// <summary>
    /// The level changes at once; the ground is rebuilt with its art behind a fade out and in.
    /// </summary>
    public void ChangeLevel(Level level)
    {
        CurrentLevel = level;
        IsLevelLoading = true;
        StartCoroutine(LoadLevelArt());
    }

    IEnumerator LoadLevelArt()
    {
        CameraScript.Instance.TransitionEffectOut();
        while (CameraScript.Instance.isTransitioning)
        {
            yield return null;
        }

        Singleton<GroundGenerator>.Instance.Refresh();

        CameraScript.Instance.TransitionEffectIn();
        while (CameraScript.Instance.isTransitioning)
        {
            yield return null;
        }

        IsLevelLoading = false;
    }
}
