// Stand-in for Unity's SceneManager: a load takes effect at the end of the frame, destroys what
// DontDestroyOnLoad does not keep, and has the start program's builder make the named scene.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Builds the root objects of the named scene; set by the start program.</summary>
        public static Action<string> builder;
        /// <summary>Called after each scene load with its name.</summary>
        public static Action<string> loaded;
        static Scene active = new Scene { name = string.Empty };
        static string pending;
        static int loads;

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { pending = sceneName; }

        /// <summary>Loads the named scene now, as at the end of a frame.</summary>
        public static void LoadNow(string sceneName)
        {
            pending = null;
            Engine.ClearScene();
            var survivors = Engine.Survivors();
            active = new Scene { name = sceneName, buildIndex = ++loads };
            loaded?.Invoke(sceneName);
            Engine.Build(() => builder?.Invoke(sceneName));
            foreach (GameObject go in survivors)
                if (!go.destroyed) go.SendMessage("OnLevelWasLoaded", active.buildIndex, SendMessageOptions.DontRequireReceiver);
        }

        internal static void FinishLoad()
        {
            if (pending != null) LoadNow(pending);
        }
    }
}
