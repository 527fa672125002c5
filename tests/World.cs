using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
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

    /// <summary>A Cave level with the player out of the entrance and in control.</summary>
    public static void Cave()
    {
        Load("Cave");
        Run(3f, "1.5 space");
    }

    /// <summary>Drops an item on the player, who takes it once its pickup cooldown is over.</summary>
    public static T Give<T>(GameObject prefab) where T : Component
    {
        T got = PlayerItemSpawner.Spawn(GameControls.player.POSITION, prefab, false).GetComponent<T>();
        Run(0.8f);
        Assert.True(got.GetComponent<CarryItem>().ONPLAYER);
        return got;
    }

    /// <summary>Every UI text shown.</summary>
    public static string[] Texts() { return Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray(); }

    /// <summary>The lines the scripts log while act runs; they still reach the output.</summary>
    public static List<string> Logged(Action act)
    {
        var lines = new List<string>();
        Action<string> sink = Debug.sink;
        Debug.sink = l => { lines.Add(l); sink(l); };
        try { act(); } finally { Debug.sink = sink; }
        return lines;
    }
}
