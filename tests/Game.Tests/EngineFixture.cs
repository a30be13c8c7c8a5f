using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine, with the repository's Assets/StreamingAssets and its own data folder.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataDir;

    protected static string RepoRoot
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            // Walks up from the test binaries to the folder holding Game.sln. If no folder has it,
            // GetDirectoryName returns null at the root and Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "Game.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    protected EngineTest()
    {
        // Reset comes before the paths are set, so nothing from the last test leaks into this one.
        EngineHost.Reset();
        // A fresh folder per test keeps saves and written files apart. Dispose deletes it.
        dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        EngineHost.SetPaths(Path.Combine(RepoRoot, "Assets", "StreamingAssets"), dataDir);
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dataDir))
            Directory.Delete(dataDir, true);
    }
}
