using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Setup
{
    /// <summary>Every test run saves into a fresh temporary folder.</summary>
    [ModuleInitializer]
    internal static void SaveToTemp()
    {
        string dir = Path.Combine(Path.GetTempPath(), "platformer-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir);
    }
}
