// Stand-in for the Unity engine (not Unity's code): Resources.Load over the folder Host.ResourcesPath.
// A GameObject comes from <path>.prefab (the text form that PrefabLoader reads) as a template that is
// not in the world; art (Sprite, Material, AudioClip) is a blank placeholder named after
// the file where a file <path>.* exists; a TextAsset holds <path>.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && !Object.IsNull(found)) return found;
            found = Find(path, type);
            if (found != null) cache[key] = found;
            return found;
        }

        private static Object Find(string path, Type type)
        {
            string full = Path.Combine(Host.ResourcesPath, path.Replace('/', Path.DirectorySeparatorChar));
            if ((type == typeof(GameObject) || type == typeof(Object)) && File.Exists(full + ".prefab"))
                return PrefabLoader.Load(path, full + ".prefab");
            if (type == typeof(GameObject)) return null;
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                if (File.Exists(full + ".txt")) return new TextAsset(File.ReadAllText(full + ".txt")) { name = Path.GetFileName(path) };
                if (type == typeof(TextAsset)) return null;
            }
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(f) != Path.GetFileName(full) || f.EndsWith(".prefab")) continue;
                Type t = type == typeof(Object) ? typeof(Sprite) : type;
                Object art = (Object)Activator.CreateInstance(t, true);
                art.name = Path.GetFileName(path);
                return art;
            }
            return null;
        }
    }

    /// <summary>Blank art: only its name.</summary>
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object { }
    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }
}
