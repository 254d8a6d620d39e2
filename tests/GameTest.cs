using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine, empty settings and saves, and the start scenes of the host.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new file per test, so settings and saves written by one test never reach another.
    /// </summary>
    private readonly string prefsPath = Path.Combine(Path.GetTempPath(), "bakhtak-test-" + Guid.NewGuid().ToString("N") + ".txt");

    protected GameTest()
    {
        // Shared static state is cleared here, so tests must run one at a time, as the assembly
        // attribute sets.
        UnityHost.Reset();
        UnityHost.PlayerPrefsPath = prefsPath;
        SettingsSaveSystem.Instance.Load();
        GameSaveSystem.Instance.Load();
        Identity.ClearObjects();
        Messenger.Cleanup();
        StartScenes.Register();
    }

    public void Dispose()
    {
        UnityHost.Reset();
        File.Delete(prefsPath);
    }

    /// <summary>Runs frames at 30 per second for that much game time.</summary>
    protected static void Wait(float Seconds)
    {
        StartScenes.Wait(Seconds);
    }
}
