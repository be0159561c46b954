// Stand-in for the Unity engine (not Unity's code): the scene build list and its loading, the
// data path, reachability and quitting. The host registers one builder per scene name.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static readonly string[] buildList = { "Logo", "Loading", "UI", "Shooting2D" };
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string pendingScene;
        private static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        private static string dataPath;

        public static int loadedLevel { get; private set; } = -1;
        public static string loadedLevelName { get; private set; }
        public static bool isQuitRequested { get; private set; }
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The folder of saved data: the host sets it (a temporary folder by default).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Path.GetTempPath(), "game-data");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            set { dataPath = value; if (value != null) Directory.CreateDirectory(value); }
        }

        public static void LoadLevel(string name) { pendingScene = name; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation { scene = name };
            loading.Add(op);
            return op;
        }
        public static void Quit() { isQuitRequested = true; }

        internal static void EndOfFrame()
        {
            foreach (AsyncOperation op in loading.ToArray())
            {
                // Progress climbs a fixed tenth each frame rather than with real loading as in
                // Unity, so with activation allowed the scene switch comes at the ninth end of
                // frame.
                op.progress = Math.Min(0.9f, op.progress + 0.1f);
                if (op.progress > 0.89f) op.progress = 0.9f;
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    loading.Remove(op);
                    op.progress = 1f;
                    op.isDone = true;
                    pendingScene = op.scene;
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Switch(name);
            }
        }

        internal static void Switch(string name)
        {
            Action build;
            // A name with no registered builder throws here, where Unity logs an error and keeps
            // the current scene.
            if (!builders.TryGetValue(name, out build)) throw new ArgumentException("No scene named " + name + " is registered");
            Engine.ClearScene();
            loading.Clear();
            loadedLevel = Array.IndexOf(buildList, name);
            loadedLevelName = name;
            Time.levelLoadTime = Time.time;
            build();
        }

        internal static void Reset()
        {
            pendingScene = null;
            loading.Clear();
            loadedLevel = -1;
            loadedLevelName = null;
            isQuitRequested = false;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }
}
