// Stand-in for the Unity engine (not Unity's code): the base of every engine object, with
// Unity's null semantics for destroyed objects, Destroy and Instantiate.
namespace UnityEngine
{
    public class Object
    {
        private string _name = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && IsNull(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }
        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        /// <summary>Destroys at the end of the frame, or once t seconds have passed.</summary>
        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, null, null, parent); }
    }
}
