// Stand-in for Unity's Input, Debug, Application, Screen, Cursor, Resources and GUI: keys are
// pressed by a start program, logs go to one sink, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Tab, C, F, Q, Z, F1, F5, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8 }

    public static class Input
    {
        /// <summary>The one key map: each Input Manager axis or button, and each Rewired action,
        /// with the keys that push it negative and positive.</summary>
        public static readonly Dictionary<string, (string[] negative, string[] positive)> keyMap =
            new Dictionary<string, (string[], string[])>
            {
                { "Horizontal", (new[] { "left" }, new[] { "right" }) },
                { "Vertical", (new[] { "down" }, new[] { "up" }) },
                { "Jump", (new string[0], new[] { "z", "space" }) },
                { "Shoot", (new string[0], new[] { "x" }) },
                { "Reload", (new string[0], new[] { "c" }) },
                { "Confirm", (new string[0], new[] { "return", "space" }) },
                { "Cancel", (new string[0], new[] { "escape", "backspace" }) },
                { "Back", (new string[0], new[] { "escape" }) },
            };

        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly HashSet<string> pressedSinceFrame = new HashSet<string>(), releasedSinceFrame = new HashSet<string>();
        static readonly HashSet<string> heldLastFrame = new HashSet<string>();
        public static Vector3 mousePosition;

        /// <summary>Presses a key by Unity's name ("space", "left", "a", "mouse 0"...).</summary>
        public static void Press(string key) { if (held.Add(key)) pressedSinceFrame.Add(key); }
        public static void Release(string key) { if (held.Remove(key)) releasedSinceFrame.Add(key); }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            down.UnionWith(pressedSinceFrame);
            up.UnionWith(releasedSinceFrame);
            pressedSinceFrame.Clear(); releasedSinceFrame.Clear();
            heldLastFrame.Clear(); heldLastFrame.UnionWith(held);
        }

        static string Name(KeyCode key)
        {
            string s = key.ToString();
            return s.StartsWith("Alpha") ? s.Substring(5) : s.ToLowerInvariant();
        }

        public static bool GetKey(string name) { return held.Contains(name) || down.Contains(name); }
        public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
        public static bool GetKeyUp(string name) { return up.Contains(name); }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse " + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp("mouse " + button); }

        static (string[] negative, string[] positive) Keys(string name)
        {
            return keyMap.TryGetValue(name, out var keys) ? keys : (new string[0], new string[0]);
        }
        public static float GetAxis(string name)
        {
            var keys = Keys(name);
            // Gives only -1, 0 or 1 at once, where Unity smooths keyboard axes toward the target
            // over several frames.
            return (keys.positive.Any(GetKey) ? 1f : 0f) - (keys.negative.Any(GetKey) ? 1f : 0f);
        }
        public static bool GetButton(string name) { return Keys(name).positive.Any(GetKey); }
        public static bool GetButtonDown(string name) { return Keys(name).positive.Any(GetKeyDown); }
    }

    public static class Debug
    {
        /// <summary>Where every log line goes; a start program or test may replace it.</summary>
        public static Action<string> sink = Console.WriteLine;

        public static void Log(object message) { sink(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Goes to the same sink as Log with no error marking, unlike Unity, which logs it at error
        /// level.
        /// </summary>
        public static void LogError(object message) { Log(message); }
        /// <summary>The exception with the scripts' part of its stack, as Unity's console shows it.</summary>
        public static void LogException(Exception exception)
        {
            sink(string.Join(Environment.NewLine, exception.ToString().Split('\n')
                .Select(l => l.TrimEnd('\r')).Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" InvokeStub_"))));
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum RuntimePlatform { LinuxPlayer, OSXPlayer, WindowsPlayer }

    public static class Application
    {
        /// <summary>The save folder: $GAME_SAVE_DIR, or ~/.local/share/platformer.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "platformer");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// Gives the save folder here, where Unity's dataPath is the game's own data folder.
        /// </summary>
        public static string dataPath { get { return persistentDataPath; } }
        public static string productName = "platformer";
        /// <summary>
        /// Fixed values here; Unity reports true inside the editor and gives the platform the game
        /// actually runs on.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate = -1;
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static void Quit() { Engine.quitRequested = true; }

        /// <summary>Nothing is drawn, so the screenshot is a blank file.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            // superSize is ignored; Unity writes a PNG image of the screen.
            File.WriteAllBytes(filename, new byte[0]);
            Debug.Log("screenshot written: " + filename);
        }
    }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() { return width + " x " + height; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height follow currentResolution here, so SetResolution changes both; in Unity,
        /// Screen.width is the window's size and currentResolution is the display's, and the two
        /// differ in windowed mode.
        /// </summary>
        public static int width { get { return currentResolution.width; } }
        public static int height { get { return currentResolution.height; } }
        public static bool fullScreen { get { return full; } set { full = value; Keep(); } }
        static bool full = true;
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
        public static Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 },
        };
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }

        /// <summary>The player keeps the resolution and full screen between runs: screen.txt in the
        /// save folder holds "width height fullscreen", written on each change.</summary>
        static string KeptPath { get { return Path.Combine(Application.persistentDataPath, "screen.txt"); } }
        static void Keep() { File.WriteAllText(KeptPath, currentResolution.width + " " + currentResolution.height + " " + full); }

        /// <summary>At the player's start: the kept settings, or 1920x1080 full screen.</summary>
        public static void Load()
        {
            string[] v = File.Exists(KeptPath) ? File.ReadAllText(KeptPath).Split(' ') : new[] { "1920", "1080", "True" };
            currentResolution = new Resolution { width = int.Parse(v[0]), height = int.Parse(v[1]) };
            full = bool.Parse(v[2]);
        }
    }

    public static class Cursor { public static bool visible = true; }

    public static class Resources
    {
        /// <summary>How many blank frames a sprite sheet holds: enough for the scripts' indices;
        /// and how many silent clips a sound folder holds: one for each sound the scripts name.</summary>
        public static int sheetFrames = 256, folderClips = 1024;
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Blank(typeof(T), path);
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            // The count is fixed whatever the path holds, where Unity returns only the assets
            // found there, or an empty array.
            int count = typeof(T) == typeof(AudioClip) ? folderClips : sheetFrames;
            return Enumerable.Range(0, count).Select(i => (T)Blank(typeof(T), path + "_" + i)).ToArray();
        }
        static Object Blank(Type type, string path)
        {
            // Every path gives an AudioClip or Sprite, cached by type and path, where Unity gives
            // null for a missing asset; other types give null here.
            if (loaded.TryGetValue(type.Name + ":" + path, out Object o)) return o;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(AudioClip)) o = new AudioClip { name = name };
            if (type == typeof(Sprite)) o = new Sprite { name = name };
            return loaded[type.Name + ":" + path] = o;
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public partial class GUIStyle { }

    public static class GUI
    {
        static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
        public static void Label(Rect position, string text) { Label(position, text, null); }
        /// <summary>Logs a label once each time its text changes.</summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            string key = position.x + "," + position.y;
            if (shown.TryGetValue(key, out string old) && old == text) return;
            shown[key] = text;
            Debug.Log(text);
        }
    }
}
