// Stand-in for the Unity engine (not Unity's code): input holds what the host set for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }

        /// <summary>Host: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        /// <summary>Host: the left button goes down at that screen point in the next frame.</summary>
        public static void ClickAt(Vector3 screenPoint) { mousePosition = screenPoint; buttonsDown.Add(0); }

        internal static void EndFrame() { keysDown.Clear(); buttonsDown.Clear(); }
    }
}
