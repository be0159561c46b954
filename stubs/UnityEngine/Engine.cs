// Stand-in for the Unity engine (not Unity's code): the player loop that the host drives frame
// by frame: lifecycle messages, coroutines, delayed Destroy and scene switches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int frameCount;

        /// <summary>Live objects, depth first from the roots; only active ones unless asked.</summary>
        internal static IEnumerable<GameObject> AllLive(bool includeInactive)
        {
            foreach (GameObject r in roots.ToArray())
                foreach (GameObject g in Walk(r, includeInactive)) yield return g;
        }
        private static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go.destroyed || (!includeInactive && !go.activeSelf)) yield break;
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject g in Walk(c.gameObject, includeInactive)) yield return g;
        }

        // ---- lifecycle ----
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (GameObject g in Walk(go, false))
                foreach (Component c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (now) Wake(c);
                    else Sleep(c);
                }
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (!c.awoken)
            {
                c.awoken = true;
                if (mb != null) CallMessage(mb, "Awake", null);
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabledField && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnabled = true;
                if (mb != null) CallMessage(mb, "OnEnable", null);
            }
        }

        private static void Sleep(Component c)
        {
            if (c is Behaviour b && b.onEnabled)
            {
                b.onEnabled = false;
                if (b is MonoBehaviour mb) CallMessage(mb, "OnDisable", null);
            }
            if (c is MonoBehaviour m) StopCoroutines(m, co => true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy) return;
            if (b.enabledField) Wake(b);
            else if (b.onEnabled)
            {
                b.onEnabled = false;
                if (b is MonoBehaviour mb) CallMessage(mb, "OnDisable", null);
            }
        }

        /// <summary>Calls a message (any access, base classes too) with no argument or one.</summary>
        internal static object CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; if (m.GetParameters().Length == 0) break; }
            methods[key] = found;
            return found;
        }

        // ---- frame ----
        internal static void Frame()
        {
            frameCount++;
            Time.Advance();
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            List<Animator> animators = new List<Animator>();
            foreach (GameObject go in AllLive(false))
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.enabledField && !mb.destroyed) list.Add(mb);
                    else if (c is Animator a) animators.Add(a);
            foreach (MonoBehaviour mb in list)
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    if (CallMessage(mb, "Start", null) is IEnumerator e) StartCoroutine(mb, e);
                }
            Run(list, "Update");
            // FixedUpdate runs exactly once per frame and after Update here, while Unity runs it
            // before Update, zero or more times a frame as fixed steps fall due; coroutines that
            // yield null also resume only after physics.
            Run(list, "FixedUpdate");
            Physics.Step();
            RunCoroutines();
            foreach (Animator a in animators)
                if (a.isActiveAndEnabled && !a.destroyed) a.Step();
            Run(list, "LateUpdate");
            EndOfFrame();
            Input.EndFrame();
        }

        private static void Run(List<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour mb in list)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) CallMessage(mb, message, null);
        }

        private static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> p in pendingDestroy.ToArray())
                if (p.Value <= Time.time + 1e-4f) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
            Application.EndOfFrame();
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
        }

        private static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                co.yieldFrame = frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            object w = co.waitFor;
            if (w is WaitForSeconds) return Time.time + 1e-4f >= co.resumeAt;
            if (w is Coroutine c) return c.done;
            if (w is WWW www) { www.Wait(); return true; }
            if (w is AsyncOperation op) return op.isDone;
            // WaitForEndOfFrame, WaitForFixedUpdate and any other value yielded here all resume in
            // the next frame's coroutine pass, while Unity resumes WaitForEndOfFrame at the end of
            // the same frame and WaitForFixedUpdate after the next FixedUpdate.
            return frameCount > co.yieldFrame;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (!Ready(co)) continue;
                Step(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged2(go);
                foreach (GameObject g in Walk(go, true))
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken) CallMessage(mb, "OnDestroy", null);
                foreach (GameObject g in Walk(go, true))
                {
                    foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour m) StopCoroutines(m, co => true); }
                    g.destroyed = true;
                }
                Transform p = go.transform._parent;
                if (p != null) p.children.Remove(go.transform);
                else roots.Remove(go);
                return;
            }
            if (obj is Component comp && !(obj is Transform))
            {
                Sleep(comp);
                if (comp is MonoBehaviour mb && mb.awoken) CallMessage(mb, "OnDestroy", null);
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                return;
            }
            // A Transform also lands here and is only flagged destroyed, while Unity refuses to
            // destroy a Transform and logs an error.
            obj.destroyed = true;
        }

        private static void ActiveChanged2(GameObject go)
        {
            foreach (GameObject g in Walk(go, false))
                foreach (Component c in g.components.ToArray()) Sleep(c);
        }

        /// <summary>Ends every object of the current scene but those kept on load.</summary>
        internal static void ClearScene()
        {
            foreach (GameObject r in roots.ToArray())
                if (!r.keepOnLoad) DestroyNow(r);
            pendingDestroy.RemoveAll(p => Object.IsNull(p.Key));
        }

        internal static void Reset()
        {
            foreach (GameObject r in roots.ToArray()) DestroyNow(r);
            roots.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
        }
    }
}
