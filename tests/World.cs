using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>Starts scenes through play/'s tables and runs frames, from an empty world each time.</summary>
static class World
{
    static string saveDir;

    /// <summary>Loads the scene into an empty world; with a fresh save folder unless the test
    /// checks what a save keeps.</summary>
    public static void Load(string scene, bool keepSave = false)
    {
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
            Object.DestroyImmediate(go);
        if (!keepSave)
        {
            // The last test's save folder goes when the next one is made.
            if (saveDir != null && Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
            saveDir = Path.Combine(Path.GetTempPath(), "platformer-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
        }
        Input.ReleaseAll();
        Time.timeScale = 1f;
        Engine.quitRequested = false;
        Program.Start(1);
        SceneManager.LoadNow(scene);
    }

    /// <summary>Runs frames for the given seconds of unscaled time, pressing the keys given as
    /// "time key hold" lines, times counted from now.</summary>
    public static void Run(float seconds, params string[] keys)
    {
        Program.Run(null, Program.ReadKeys(keys), seconds);
    }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }
}
