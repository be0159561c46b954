// Stand-in for the NGUI plug-in (plain: only what the game calls), written from the game's
// calls and NGUI's documented behaviour. Global namespace, as the real plug-in is.
// EventDelegate, the touch messages (UICamera) and the behaviours that answer them
// (UIButton, UIEventTrigger).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One entry of an event list: a callback, or a method named on a target behaviour (with an
/// optional argument: a string or a GameObject). The prefab loader makes the second kind with
/// `new EventDelegate(target, methodName) { parameter = ... }`.
/// </summary>
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>The behaviour whose method is called.</summary>
    public MonoBehaviour target;
    /// <summary>The name of the public method called on target.</summary>
    public string methodName;
    /// <summary>The method's argument: null (no argument), a string or a GameObject.</summary>
    public object parameter;
    /// <summary>Removed from its list after it runs once.</summary>
    public bool oneShot;

    [System.NonSerialized] private Callback mCallback;
    [System.NonSerialized] private MethodInfo mMethod;
    [System.NonSerialized] private System.Type mMethodType;
    [System.NonSerialized] private string mMethodName;
    [System.NonSerialized] private System.Type mArgType;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    /// <summary>Whether there is something to call (a live callback, or a live target and a name).</summary>
    public bool isValid
    {
        get
        {
            if (mCallback != null)
            {
                UnityEngine.Object o = mCallback.Target as UnityEngine.Object;
                return !(mCallback.Target is UnityEngine.Object) || o != null;
            }
            return target != null && !string.IsNullOrEmpty(methodName);
        }
    }

    /// <summary>
    /// Calls the callback, else the method named methodName on target (with no argument, or with
    /// parameter when the method takes one). False when there was nothing to call; a callback whose
    /// target behaviour was destroyed is not called.
    /// </summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            if (!isValid) return false;
            mCallback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;

        MethodInfo mi = FindMethod();
        if (mi == null)
        {
            System.Console.Error.WriteLine("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
            return false;
        }
        ParameterInfo[] ps = mi.GetParameters();
        object[] args = ps.Length == 0 ? null : new object[] { ConvertArgument(parameter, ps[0].ParameterType) };
        try
        {
            mi.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            if (e.InnerException != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
        return true;
    }

    // The method named methodName on target's type: one taking the argument when parameter is
    // set (the one whose parameter type takes it as it is, if several), else one taking none;
    // public methods first, then the nearest class first.
    private MethodInfo FindMethod()
    {
        System.Type type = target.GetType();
        System.Type argType = parameter != null ? parameter.GetType() : null;
        if (mMethod != null && mMethodType == type && mMethodName == methodName && mArgType == argType) return mMethod;

        MethodInfo none = null, one = null, exact = null;
        BindingFlags[] passes =
        {
            BindingFlags.Instance | BindingFlags.Public,
            BindingFlags.Instance | BindingFlags.NonPublic,
        };
        foreach (BindingFlags flags in passes)
        {
            for (System.Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && none == null) none = m;
                    else if (ps.Length == 1)
                    {
                        if (one == null) one = m;
                        if (exact == null && parameter != null && ps[0].ParameterType.IsInstanceOfType(parameter)) exact = m;
                    }
                }
            }
            if (none != null || one != null) break;
        }
        MethodInfo pick = parameter != null ? (exact ?? one ?? none) : (none ?? one);
        mMethod = pick;
        mMethodType = type;
        mMethodName = methodName;
        mArgType = argType;
        return pick;
    }

    private static object ConvertArgument(object value, System.Type type)
    {
        if (value == null)
            return type.IsValueType ? System.Activator.CreateInstance(type) : null;
        if (type.IsInstanceOfType(value)) return value;
        if (type == typeof(string)) return value.ToString();
        if (type == typeof(GameObject))
        {
            Component c = value as Component;
            return c != null ? c.gameObject : null;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = value as GameObject;
            if (go == null && value is Component) go = ((Component)value).gameObject;
            return go != null ? go.GetComponent(type) : null;
        }
        if (value is string && (type.IsPrimitive || type == typeof(decimal)))
            return System.Convert.ChangeType((string)value, type, System.Globalization.CultureInfo.InvariantCulture);
        if (value is string && type.IsEnum)
            return System.Enum.Parse(type, (string)value);
        return value;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        if (obj is Callback)
        {
            Callback cb = (Callback)obj;
            return mCallback != null && mCallback.Equals(cb);
        }
        EventDelegate del = obj as EventDelegate;
        if (del == null) return false;
        if (ReferenceEquals(del, this)) return true;
        if (mCallback != null || del.mCallback != null)
            return mCallback != null && del.mCallback != null && mCallback.Equals(del.mCallback);
        return target == del.target && methodName == del.methodName && Equals(parameter, del.parameter);
    }

    public override int GetHashCode()
    {
        if (mCallback != null) return mCallback.GetHashCode();
        return methodName != null ? methodName.GetHashCode() : 0;
    }

    /// <summary>
    /// Runs every delegate of the list (those that were in it when the call began and are still
    /// in it); one-shot ones are removed after they run.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null || list.Count == 0) return;
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            EventDelegate del = copy[i];
            if (del == null || !ContainsSame(list, del)) continue;
            del.Execute();
            if (del.oneShot) list.Remove(del);
        }
    }

    /// <summary>Adds the callback unless an equal one is already there; returns the list's entry.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(callback)) return d;
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    /// <summary>Adds the delegate unless an equal one is already there.</summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(ev)) return;
        list.Add(ev);
    }

    private static bool ContainsSame(List<EventDelegate> list, EventDelegate del)
    {
        for (int i = 0; i < list.Count; i++)
            if (ReferenceEquals(list[i], del)) return true;
        return false;
    }
}

/// <summary>
/// A button: a click runs onClick while the button is enabled. A disabled button (its
/// behaviour disabled, or its collider disabled) ignores clicks.
/// </summary>
public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>
    /// Whether the button takes clicks: the behaviour is enabled and, when the object has a
    /// collider, that collider is enabled. Setting it enables or disables the collider (the
    /// behaviour itself when there is no collider).
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}

/// <summary>Runs its lists on touch messages: onPress/onRelease from OnPress(bool), onClick from OnClick().</summary>
public class UIEventTrigger : MonoBehaviour
{
    /// <summary>The trigger whose list is running.</summary>
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnPress(bool pressed)
    {
        Run(pressed ? onPress : onRelease);
    }

    void OnClick()
    {
        Run(onClick);
    }

    private void Run(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = null;
        }
    }
}

/// <summary>
/// The UI camera's touch. Here the host tells it what the finger does, one object at a time:
/// Press, Drag, Release, Click. It sends the messages NGUI sends (OnPress(bool), OnClick(),
/// OnDragStart(), OnDrag(Vector2), OnDragEnd()) and keeps lastHit, the hit of the object under
/// the finger.
/// </summary>
public class UICamera : MonoBehaviour
{
    /// <summary>The hit of the object last touched (collider null when it has none).</summary>
    public static RaycastHit lastHit;

    // One finger a pressed object, in the order pressed; the dragged ones among them.
    private static readonly List<GameObject> mPressed = new List<GameObject>();
    private static readonly List<GameObject> mDragged = new List<GameObject>();

    /// <summary>A finger goes down on go: lastHit is go's, and go gets OnPress(true).</summary>
    public static void Press(GameObject go)
    {
        SetHit(go);
        mPressed.Remove(go);
        mDragged.Remove(go);
        if (go == null) return;
        mPressed.Add(go);
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The finger pressed last drags by delta over go (pressing go first when nothing is
    /// pressed; a destroyed object's finger is gone): it gets OnDragStart() on the first drag of
    /// the touch, then OnDrag(delta).
    /// </summary>
    public static void Drag(GameObject go, Vector2 delta)
    {
        mPressed.RemoveAll(p => p == null);
        if (mPressed.Count == 0) Press(go);
        else SetHit(go);
        if (mPressed.Count == 0) return;
        GameObject target = mPressed[mPressed.Count - 1];
        if (!mDragged.Contains(target))
        {
            mDragged.Add(target);
            target.SendMessage("OnDragStart", null, SendMessageOptions.DontRequireReceiver);
        }
        if (target != null) target.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The finger on go is lifted: lastHit becomes go's, and go alone gets OnDragEnd() (when it
    /// was dragged) and OnPress(false); nothing when go is not pressed.
    /// </summary>
    public static void Release(GameObject go)
    {
        SetHit(go);
        bool dragged = mDragged.Remove(go);
        if (go == null || !mPressed.Remove(go)) return;
        if (dragged) go.SendMessage("OnDragEnd", null, SendMessageOptions.DontRequireReceiver);
        if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>A tap on go: Press(go), Release(go), then OnClick() to go.</summary>
    public static void Click(GameObject go)
    {
        Press(go);
        Release(go);
        if (go != null) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

    private static void SetHit(GameObject go)
    {
        RaycastHit hit = new RaycastHit();
        if (go != null)
        {
            hit.collider = go.GetComponent<Collider>();
            hit.point = go.transform.position;
            hit.distance = 0f;
        }
        lastHit = hit;
    }
}
