// Stand-in for the Unity engine (not Unity's code): reads the plain text form of a prefab
// (shared/DESIGN.md, "Prefabs") into a template tree that is not in the world.
//   Name [off] [layer=3DUI] [tag=Player]: Type(field=value, list+=value) Type2
// Two spaces of indent make a child; `variant: Path` as the first line copies another prefab, and
// the lines after it, `Node/Path: Type(field=value)`, set fields of the copy's components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject Load(string path, string file)
        {
            string[] lines = File.ReadAllLines(file);
            int first = Array.FindIndex(lines, l => l.Trim().Length > 0);
            if (first >= 0 && lines[first].Trim().StartsWith("variant:"))
            {
                GameObject baseTemplate = Resources.Load<GameObject>(lines[first].Trim().Substring(8).Trim());
                GameObject copy = Cloner.CloneTree(baseTemplate, new Dictionary<object, object>(), true);
                copy.name = Path.GetFileName(path);
                List<Action> later = new List<Action>();
                foreach (string raw in lines.Skip(first + 1).Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")))
                {
                    int colon = TopLevelIndex(raw, ':');
                    string node = raw.Substring(0, colon).Trim();
                    GameObject go = node == copy.name ? copy : copy.transform.Find(node).gameObject;
                    Components(go, raw.Substring(colon + 1), raw, later, true);
                }
                foreach (Action a in later) a();
                return copy;
            }
            GameObject outer = Current;
            Dictionary<object, Dictionary<string, IList>> outerArrays = arrays;
            List<Action> outerSets = arraySets;
            arrays = new Dictionary<object, Dictionary<string, IList>>();
            arraySets = new List<Action>();
            List<Action> deferred = new List<Action>();
            List<GameObject> stack = new List<GameObject>();
            GameObject root = null;
            foreach (string raw in lines)
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                int indent = (raw.Length - raw.TrimStart(' ').Length) / 2;
                GameObject parent = indent > 0 && indent <= stack.Count ? stack[indent - 1] : null;
                GameObject go = ParseNode(raw.Trim(), parent, deferred);
                if (stack.Count > indent) stack.RemoveRange(indent, stack.Count - indent);
                stack.Add(go);
                if (root == null) root = go;
                else if (parent == null) throw new FormatException(file + ": a second root or a bad indent at '" + raw + "'");
            }
            Current = root;
            foreach (Action a in deferred) a();
            foreach (Action a in arraySets) a();
            Current = outer;
            arrays = outerArrays;
            arraySets = outerSets;
            return root;
        }

        private static GameObject Current;
        /// <summary>The elements of array fields (`field+=value`) being read, set once the tree is built.</summary>
        private static Dictionary<object, Dictionary<string, IList>> arrays = new Dictionary<object, Dictionary<string, IList>>();
        private static List<Action> arraySets = new List<Action>();

        private static GameObject ParseNode(string line, GameObject parent, List<Action> deferred)
        {
            int colon = TopLevelIndex(line, ':');
            string head = colon < 0 ? line : line.Substring(0, colon);
            string body = colon < 0 ? string.Empty : line.Substring(colon + 1);
            int br = head.IndexOf('[');
            string name = (br < 0 ? head : head.Substring(0, br)).Trim();
            GameObject go = new GameObject(name, false);
            if (parent != null)
            {
                go.layer = parent.layer;
                go.transform._parent = parent.transform;
                parent.transform.children.Add(go.transform);
            }
            for (; br >= 0; br = head.IndexOf('[', br + 1))
            {
                string flag = head.Substring(br + 1, head.IndexOf(']', br) - br - 1).Trim();
                if (flag == "off") go.activeSelfField = false;
                else if (flag.StartsWith("layer=")) go.layer = LayerMask.NameToLayer(flag.Substring(6));
                else if (flag.StartsWith("tag=")) go.tag = flag.Substring(4);
            }
            Components(go, body, line, deferred, false);
            return go;
        }

        /// <summary>Reads a list of components with their fields: new ones, or those the node has.</summary>
        private static void Components(GameObject go, string body, string line, List<Action> deferred, bool existing)
        {
            int i = 0;
            while (i < body.Length)
            {
                if (char.IsWhiteSpace(body[i])) { i++; continue; }
                int start = i;
                while (i < body.Length && (char.IsLetterOrDigit(body[i]) || body[i] == '_' || body[i] == '.')) i++;
                string typeName = body.Substring(start, i - start);
                if (typeName.Length == 0) throw new FormatException("Bad component list: " + line);
                string args = null;
                if (i < body.Length && body[i] == '(')
                {
                    int end = Matching(body, i);
                    args = body.Substring(i + 1, end - i - 1);
                    i = end + 1;
                }
                Type type = FindType(typeName);
                if (type == null) throw new FormatException("Unknown component type " + typeName + " in: " + line);
                Component c;
                if (type == typeof(Transform)) c = go.transform;
                else if (existing) c = go.GetComponent(type);
                else
                {
                    c = (Component)Activator.CreateInstance(type, true);
                    c.Attach(go);
                    go.components.Add(c);
                }
                if (args != null)
                    foreach (string arg in SplitTop(args, ','))
                        Assign(c, go, arg.Trim(), deferred);
            }
        }

        private static void Assign(object target, GameObject node, string arg, List<Action> deferred)
        {
            if (arg.Length == 0) return;
            int eq = TopLevelIndex(arg, '=');
            if (eq < 0) throw new FormatException("Expected field=value: " + arg);
            bool append = eq > 0 && arg[eq - 1] == '+';
            string key = arg.Substring(0, append ? eq - 1 : eq).Trim();
            string value = arg.Substring(eq + 1).Trim();
            Type t = target.GetType();
            FieldInfo f = null; PropertyInfo p = null;
            for (Type b = t; b != null && f == null && p == null; b = b.BaseType)
            {
                f = b.GetField(key, All | BindingFlags.DeclaredOnly);
                if (f == null) { p = b.GetProperty(key, All | BindingFlags.DeclaredOnly); if (p != null && !p.CanWrite) p = null; }
            }
            if (f == null && p == null) throw new FormatException(t.Name + " has no field or property " + key);
            Type ft = f != null ? f.FieldType : p.PropertyType;
            Func<object> get = () => f != null ? f.GetValue(target) : p.GetValue(target);
            Action<object> set = v => { if (f != null) f.SetValue(target, v); else p.SetValue(target, v); };

            Type elem = ft.IsArray ? ft.GetElementType() : (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null);
            if (elem != null)
            {
                IList list;
                bool pending = ft.IsArray && arrays.TryGetValue(target, out Dictionary<string, IList> fields) && fields.TryGetValue(key, out list);
                if (!pending || !append)
                {
                    list = ft.IsArray ? null : get() as IList;
                    if (list == null || !append) list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                    if (ft.IsArray)
                    {
                        if (!arrays.ContainsKey(target)) arrays[target] = new Dictionary<string, IList>();
                        arrays[target][key] = list;
                        IList items = list;
                        arraySets.Add(() =>
                        {
                            Array a = Array.CreateInstance(elem, items.Count);
                            items.CopyTo(a, 0);
                            set(a);
                        });
                    }
                    else set(list);
                }
                else list = arrays[target][key];
                int index = list.Count;
                list.Add(elem.IsValueType ? Activator.CreateInstance(elem) : null);
                IList target2 = list;
                Convert(value, elem, node, deferred, v => target2[index] = v);
                return;
            }
            Convert(value, ft, node, deferred, set);
        }

        /// <summary>Converts a value's text to the type, at once or (for @references) once the tree is built.</summary>
        private static void Convert(string value, Type type, GameObject node, List<Action> deferred, Action<object> set)
        {
            if (type.Name == "EventDelegate")
            {
                string method = value, param = null;
                int c = value.IndexOf(':');
                if (c >= 0) { method = value.Substring(0, c); param = value.Substring(c + 1); }
                deferred.Add(() =>
                {
                    MonoBehaviour owner = FindOwner(node, method);
                    if (owner == null) throw new FormatException("No behaviour above " + node.name + " has a public method " + method);
                    object ed = Activator.CreateInstance(type, owner, method);
                    object arg = param == null ? null : param.StartsWith("@") ? (object)ResolveNode(node, param.Substring(1)) : Unquote(param);
                    type.GetField("parameter").SetValue(ed, arg);
                    set(ed);
                });
                return;
            }
            if (value.StartsWith("@"))
            {
                string path = value.Substring(1);
                deferred.Add(() =>
                {
                    GameObject go = ResolveNode(node, path);
                    if (go == null) throw new FormatException("No node " + path + " in the prefab of " + node.name);
                    if (type == typeof(GameObject) || type == typeof(object)) set(go);
                    else if (type == typeof(Component)) set(go.components.Count > 1 ? go.components[1] : go.transform);
                    else set(go.GetComponent(type) ?? throw new FormatException(path + " has no " + type.Name));
                });
                return;
            }
            set(Parse(value, type, node, deferred));
        }

        private static object Parse(string value, Type type, GameObject node, List<Action> deferred)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            if (value == "null") return null;
            if (type == typeof(string) || type == typeof(object)) return Unquote(value);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type == typeof(int)) return int.Parse(value, ci);
            if (type == typeof(float)) return float.Parse(value, ci);
            if (type == typeof(double)) return double.Parse(value, ci);
            if (type == typeof(long)) return long.Parse(value, ci);
            if (type.IsEnum) return Enum.Parse(type, value.Replace('|', ','));
            if (type == typeof(Color)) return ParseColor(value);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Quaternion))
            {
                float[] n = SplitTop(value.Trim('(', ')'), ',').Select(s => float.Parse(s.Trim(), ci)).ToArray();
                float Z(int k) => k < n.Length ? n[k] : 0f;
                if (type == typeof(Vector2)) return new Vector2(Z(0), Z(1));
                if (type == typeof(Vector3)) return new Vector3(Z(0), Z(1), Z(2));
                if (type == typeof(Vector4)) return new Vector4(Z(0), Z(1), Z(2), Z(3));
                return Quaternion.Euler(Z(0), Z(1), Z(2));
            }
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(Unquote(value), type);
            if (value.StartsWith("(") && type.IsClass)
            {
                object o = Activator.CreateInstance(type, true);
                foreach (string arg in SplitTop(value.Substring(1, value.Length - 2), ','))
                    Assign(o, node, arg.Trim(), deferred);
                return o;
            }
            throw new FormatException("Cannot read '" + value + "' as " + type.Name);
        }

        private static Color ParseColor(string v)
        {
            if (v.StartsWith("#"))
            {
                Func<int, float> h = k => int.Parse(v.Substring(1 + 2 * k, 2), NumberStyles.HexNumber) / 255f;
                return new Color(h(0), h(1), h(2), v.Length >= 9 ? h(3) : 1f);
            }
            float[] n = v.Trim('(', ')').Split(',').Select(s => float.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
            return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
        }

        /// <summary>The nearest behaviour from the node up its parents with that public method.</summary>
        private static MonoBehaviour FindOwner(GameObject node, string method)
        {
            for (Transform t = node.transform; t != null; t = t._parent)
                foreach (Component c in t.gameObject.components)
                    if (c is MonoBehaviour mb && c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Any(m => m.Name == method && m.GetParameters().Length <= 1))
                        return mb;
            return null;
        }

        /// <summary>A path from the prefab's root, else from the node, else any node whose path ends so.</summary>
        private static GameObject ResolveNode(GameObject node, string path)
        {
            GameObject root = Current;
            if (path == root.name) return root;
            Transform t = root.transform.Find(path) ?? node.transform.Find(path);
            if (t != null) return t.gameObject;
            foreach (Transform c in Descendants(root.transform))
            {
                string full = c.name;
                for (Transform p = c._parent; p != null && full.Length < path.Length; p = p._parent) full = p.name + "/" + full;
                if (full == path || full.EndsWith("/" + path)) return c.gameObject;
            }
            return null;
        }

        private static IEnumerable<Transform> Descendants(Transform t)
        {
            foreach (Transform c in t.children)
            {
                yield return c;
                foreach (Transform d in Descendants(c)) yield return d;
            }
        }

        internal static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            try { System.Reflection.Assembly.Load("Game"); } catch (Exception) { }
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
                if (t != null && typeof(Component).IsAssignableFrom(t)) break;
                t = null;
            }
            types[name] = t;
            return t;
        }

        private static string Unquote(string v)
        {
            v = v.Trim();
            return v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"' ? v.Substring(1, v.Length - 2).Replace("\\n", "\n") : v;
        }

        private static int Matching(string s, int open)
        {
            int depth = 0; bool q = false;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '"') q = !q;
                else if (!q && s[i] == '(') depth++;
                else if (!q && s[i] == ')' && --depth == 0) return i;
            }
            throw new FormatException("Unbalanced brackets: " + s);
        }

        private static int TopLevelIndex(string s, char ch)
        {
            int depth = 0; bool q = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') q = !q;
                else if (q) continue;
                else if (c == '(' || c == '[') depth++;
                else if (c == ')' || c == ']') depth--;
                else if (c == ch && depth == 0) return i;
            }
            return -1;
        }

        private static List<string> SplitTop(string s, char sep)
        {
            List<string> parts = new List<string>();
            int depth = 0; bool q = false; StringBuilder cur = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '"') q = !q;
                if (!q && c == '(') depth++;
                if (!q && c == ')') depth--;
                if (!q && depth == 0 && c == sep) { parts.Add(cur.ToString()); cur.Clear(); continue; }
                cur.Append(c);
            }
            if (cur.ToString().Trim().Length > 0) parts.Add(cur.ToString());
            return parts;
        }
    }
}
