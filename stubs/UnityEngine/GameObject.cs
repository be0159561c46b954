// Stand-in for the Unity engine (not Unity's code): GameObject with its components, activation,
// lookup by name and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        /// <summary>True once the object is in the running world; prefab templates never are.</summary>
        internal bool live;
        internal bool keepOnLoad;
        private readonly Transform _transform;

        public int layer;
        /// <summary>
        /// The tag is a plain field here and takes any string, while Unity's setter rejects a tag
        /// not defined in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool live)
        {
            this.name = name;
            _transform = new Transform();
            _transform.Attach(this);
            components.Add(_transform);
            if (live) { this.live = true; Engine.roots.Add(this); }
        }

        public Transform transform { get { return _transform; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!live || destroyed || !activeSelfField) return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return Collect<T>(this, false, true, false).ToArray(); }
        public T GetComponentInChildren<T>()
        {
            List<T> all = Collect<T>(this, true, false, true);
            return all.Count > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(this, true, includeInactive, false).ToArray(); }
        public T GetComponentInParent<T>()
        {
            // Parents are searched here whether they are active or not, whereas Unity's
            // GetComponentInParent without includeInactive skips inactive GameObjects.
            for (Transform t = _transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        private static List<T> Collect<T>(GameObject go, bool deep, bool includeInactive, bool firstOnly)
        {
            List<T> list = new List<T>();
            Walk(go, deep, includeInactive, firstOnly, list);
            return list;
        }
        private static void Walk<T>(GameObject go, bool deep, bool includeInactive, bool firstOnly, List<T> list)
        {
            if (go.destroyed || (!includeInactive && deep && !go.activeSelfField)) return;
            foreach (Component c in go.components)
            {
                if (!c.destroyed && c is T t) { list.Add(t); if (firstOnly) return; }
            }
            if (!deep) return;
            foreach (Transform ch in go.transform.children.ToArray())
            {
                Walk(ch.gameObject, true, includeInactive, firstOnly, list);
                if (firstOnly && list.Count > 0) return;
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        /// <summary>
        /// The options are ignored, so RequireReceiver does not log the error Unity gives when no
        /// script has the method.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) Engine.CallMessage(mb, methodName, value);
        }

        /// <summary>An active object by name, or by a path "Root/Child" from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject r in Engine.roots.ToArray())
                    if (r.name == parts[0] && r.activeInHierarchy)
                    {
                        Transform t = r.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (GameObject go in Engine.AllLive(false))
                if (go.name == name) return go;
            return null;
        }
    }
}
