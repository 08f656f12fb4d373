using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh stand-in engine with its own persistent data folder, removed after
/// the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath;

    protected GameTest()
    {
        Engine.Reset();
        dataPath = Path.Combine(Path.GetTempPath(), "gametest_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Engine.PersistentDataPath = dataPath;
        GoogleIAB.Reset();
        AGSAchievementsClient.Progress.Clear();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    /// <summary>A new temporary folder under this test's data folder.</summary>
    protected string NewFolder(string name)
    {
        string path = Path.Combine(dataPath, name);
        Directory.CreateDirectory(path);
        return path;
    }
}
