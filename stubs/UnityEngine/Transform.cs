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
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform p = _parent; p != null; p = p._parent) s = Vector3.Scale(s, p.localScale);
                return s;
            }
        }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 eulers, Space relativeTo) { if (relativeTo == Space.World) rotation = Quaternion.Euler(eulers) * rotation; else Rotate(eulers); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public void Translate(Vector3 translation) { localPosition += translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(Vector3 translation, Space relativeTo) { Translate(translation); }
        public void LookAt(Transform target) { }

        public void SetParent(Transform p) { SetParent(p, true); }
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

        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null, true); }

        /// <summary>A child by name, or a path "A/B" of names, inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
    }
}
