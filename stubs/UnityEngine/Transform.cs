// Stand-in for the Unity engine (not Unity's code): the transform tree. World position is the
// parent's position plus the local one (no rotation or scale in world maths); rotations compose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            Quaternion worldRot = rotation;
            if (_parent != null) _parent.children.Remove(this);
            else if (go.live) Engine.roots.Remove(go);
            _parent = p;
            if (p != null) p.children.Add(this);
            else if (go.live) Engine.roots.Add(go);
            if (worldPositionStays) { position = world; rotation = worldRot; }
            Engine.ActiveChanged(go, was);
        }

        /// <summary>A child by name, or a path "A/B" of names, inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                // Children already destroyed are skipped at once in this stub; in Unity a
                // destroyed child can still be found until the end of the frame.
                foreach (Transform c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
    }
}
