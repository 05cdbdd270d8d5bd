using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared world and its own PlayerPrefs file, as a fresh start of the game.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "tankgame-tests", Guid.NewGuid() + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
        EngineHost.Reset();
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
