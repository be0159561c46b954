// Stand-in for the Unity engine (not Unity's code): Instantiate as a deep copy of an object tree
// and of its components' serialized fields; references inside the copied tree point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Keep = new object();

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // An Object that is neither a GameObject nor a Component comes back uncopied here,
            // where Unity's Instantiate returns a new copy.
            if (src == null) return original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CloneTree(src, map, false);
            copy.name = src.name + "(Clone)";
            // Position and rotation go in as local values and SetParent(parent, false) keeps them
            // local, so with a parent the copy ends up placed relative to it, while Unity's
            // Instantiate with a parent puts it at that world position and rotation.
            if (position.HasValue) copy.transform.localPosition = position.Value;
            if (rotation.HasValue) copy.transform.localRotation = rotation.Value;
            MakeLive(copy, parent);
            if (original is GameObject) return copy;
            return (Object)map[original];
        }

        /// <summary>A copy that is not in the world (a prefab template) or goes live later.</summary>
        internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map, bool keepName)
        {
            GameObject copy = Build(src, map);
            foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
                if (p.Key is Component c && !(c is Transform)) CopyFields(c, p.Value, c.GetType(), map);
            return copy;
        }

        private static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.activeSelfField = src.activeSelfField;
            Transform st = src.transform, dt = dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            map[src] = dst;
            map[st] = dt;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(dst);
                dst.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
                map[c] = n;
            }
            foreach (Transform ch in st.children)
            {
                if (ch.destroyed) continue;
                GameObject cc = Build(ch.gameObject, map);
                cc.transform._parent = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        internal static void MakeLive(GameObject root, Transform parent)
        {
            SetLive(root);
            Engine.roots.Add(root);
            if (parent != null) root.transform.SetParent(parent, false);
            if (root.activeInHierarchy) Engine.ActiveChanged(root, false);
        }

        private static void SetLive(GameObject go)
        {
            go.live = true;
            foreach (Transform c in go.transform.children) SetLive(c.gameObject);
        }

        /// <summary>Serialized fields: public or [SerializeField], or any field of the stand-ins' own classes.</summary>
        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.DeclaringType.Assembly == typeof(Object).Assembly;
        }

        private static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    object v = Copy(f.GetValue(src), map);
                    if (v != Keep) f.SetValue(dst, v);
                }
        }

        private static object Copy(object v, Dictionary<object, object> map)
        {
            // A null list, array or [Serializable] object stays null in the copy here, where
            // Unity's serializer gives the copy an empty one.
            if (v == null) return null;
            if (v is Object o) { object r; return map.TryGetValue(o, out r) ? r : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate) return Keep;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), map); n.SetValue(e == Keep ? null : e, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object c = Copy(e, map); n.Add(c == Keep ? null : c); }
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                object n = Activator.CreateInstance(t, true);
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!Serialized(f)) continue;
                        object e = Copy(f.GetValue(v), map);
                        if (e != Keep) f.SetValue(n, e);
                    }
                return n;
            }
            return Keep;
        }
    }
}
