// Stand-in for the Unity engine (not Unity's code): the small API through which the host (the
// example program, and the tests) plays the engine's part: scenes, frames, input and errors.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The folder that stands for Assets/Resources.</summary>
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Everything the engine logged as an error or exception, oldest first.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Registers the builder that makes a scene's root objects.</summary>
        public static void RegisterScene(string name, Action build) { Application.builders[name] = build; }

        /// <summary>Ends the current scene and builds the named one at once.</summary>
        public static void LoadScene(string name) { Application.Switch(name); }

        public static void Frame() { Engine.Frame(); }

        /// <summary>Runs frames for that many unscaled seconds (30 frames a second).</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / Time.FrameSeconds - 1e-3));
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>The live root objects of the world.</summary>
        public static IEnumerable<GameObject> Roots { get { return Engine.roots.ToArray(); } }

        /// <summary>The first live object by name, active only unless asked.</summary>
        public static GameObject Find(string name, bool includeInactive = false)
        {
            foreach (GameObject go in Engine.AllLive(includeInactive)) if (go.name == name) return go;
            return null;
        }

        /// <summary>Ends every object, coroutine and pending load (tests start clean with it).</summary>
        public static void Reset()
        {
            Engine.Reset();
            Application.Reset();
            Input.EndFrame();
            Time.Reset();
            Errors.Clear();
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Host.Errors.Add(Convert.ToString(message));
            Console.Error.WriteLine("error: " + message);
        }
        public static void LogException(Exception ex)
        {
            Host.Errors.Add(ex.ToString());
            Console.Error.WriteLine("exception: " + ex);
        }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
