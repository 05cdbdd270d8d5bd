using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared world, its own PlayerPrefs file and the same random sequence, as a fresh start of the game.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "tankgame-tests", Guid.NewGuid() + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
        EngineHost.Reset();
        UnityEngine.Random.InitState(0);
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        if (File.Exists(prefsPath)) File.Delete(prefsPath);
    }

    /// <summary>Runs frames of 1/60 s for the given game time.</summary>
    protected static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 60f) EngineHost.Frame(1f / 60f);
    }
}

/// <summary>
/// Starts from the game's one scene as the host builds it, after the intro, on the main menu.
/// </summary>
public abstract class SceneTest : GameTest
{
    protected SceneTest()
    {
        Program.Start();
        Program.PlayIntro();
    }

    protected static GameManager Game { get { return GameManager.Instance; } }

    protected static T Screen<T>() where T : UIScreen { return ScreenManager.GetScreen<T>(); }

    /// <summary>The processing screen's header text (its "Processing" or "Error" entry).</summary>
    protected static string ProcessingHeader()
    {
        return Screen<ProcessingScreen>().GetComponentsInChildren<NGTextReplacer>(true)
            .First(r => r.name == "HeaderReplacer").GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>Runs frames of 1/60 s, ten seconds at most, until <paramref name="found"/> gives a live object, and returns it (null when none comes).</summary>
    protected static T RunUntil<T>(Func<T> found) where T : UnityEngine.Object
    {
        for (int i = 0; i < 600; i++)
        {
            Program.Run(1f / 60f);
            var result = found();
            if (result) return result;
        }
        return null;
    }

    /// <summary>A player who has met every enemy type, so no introduction holds the run.</summary>
    protected static void MeetEveryEnemyType()
    {
        foreach (var type in PlayerData.SeenEnemyTypes.Keys.ToList()) PlayerData.SeenEnemyTypes[type] = 1;
    }

    /// <summary>From the menu through the tutorial's play button into a story run, as a player who has met every enemy type.</summary>
    protected static void StartStoryRun()
    {
        MeetEveryEnemyType();
        Screen<MenuScreen>().OnButton_Play();
        Program.Run(0.5f);
        Screen<TutorialScreen>().OnButton_Play();
        Program.Run(0.5f);
    }

    protected static Enemy Create(EnemyManager.EnemyType type, float dx)
    {
        return EnemyManager.Instance.CreateEnemy(type, Game.Player.transform.position + new Vector3(dx, 0, 0), true);
    }

    /// <summary>The enemy's collider enters one of the tank's trigger children: "Chassis" (its top) or "Body" (its side).</summary>
    protected static void Touch(string part, Enemy enemy)
    {
        EngineHost.Send(Game.Player.transform.Find(part).gameObject, "OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
    }

    /// <summary>Pause, and the pause screen's quit back to the menu.</summary>
    protected static void Quit()
    {
        Game.Pause();
        Screen<PauseScreen>().OnButton_Quit();
        Program.Run(1f);
    }
}
