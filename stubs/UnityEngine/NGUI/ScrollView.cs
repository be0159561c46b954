// Stand-in for the NGUI plug-in (plain: only what the game calls), written from the game's
// calls and NGUI's documented behaviour. Global namespace, as the real plug-in is.
// Scrolling: a scroll view moves its panel's transform and its clipOffset in opposite
// directions, so the clipped window stays in place while the content slides under it.
using UnityEngine;

/// <summary>
/// A draggable panel (on the object of the UIPanel). The host drags it through a
/// UIDragScrollView child (UICamera.Press/Drag/Release). The first Drag of a touch calls
/// onDragStarted; lifting the finger after dragging calls onDragFinished, and the
/// UICenterOnChild of the content then recenters.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Custom }
    public delegate void OnDragNotification();

    /// <summary>Which axes a drag moves.</summary>
    public Movement movement = Movement.Horizontal;
    /// <summary>Axis weights for Movement.Custom.</summary>
    public Vector2 customMovement = new Vector2(1f, 0f);

    /// <summary>Called on the first drag of a touch.</summary>
    public OnDragNotification onDragStarted;
    /// <summary>Called when the finger is lifted after a drag.</summary>
    public OnDragNotification onDragFinished;
    /// <summary>Called when a spring that moves the panel comes to rest.</summary>
    public OnDragNotification onStoppedMoving;

    private bool mPressed;
    private bool mDragStarted;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    /// <summary>The finger goes down (true) or up (false) on the view's content.</summary>
    public void Press(bool pressed)
    {
        if (pressed)
        {
            mPressed = true;
            mDragStarted = false;
            // A touch stops a spring that is moving the panel.
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null) sp.enabled = false;
            return;
        }
        bool dragged = mPressed && mDragStarted;
        mPressed = false;
        mDragStarted = false;
        if (dragged)
        {
            if (onDragFinished != null) onDragFinished();
            UICenterOnChild[] centers = GetComponentsInChildren<UICenterOnChild>();
            if (centers != null)
            {
                foreach (UICenterOnChild c in centers)
                    if (c != null && c.enabled) c.Recenter();
            }
        }
    }

    /// <summary>
    /// The finger moves by delta (a touch starts when none is down): the content moves with it
    /// along the view's movement; the first move of a touch calls onDragStarted.
    /// </summary>
    public void Drag(Vector2 delta)
    {
        if (!mPressed) Press(true);
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null) onDragStarted();
        }
        float dx = delta.x, dy = delta.y;
        switch (movement)
        {
            case Movement.Horizontal: dy = 0f; break;
            case Movement.Vertical: dx = 0f; break;
            case Movement.Custom: dx *= customMovement.x; dy *= customMovement.y; break;
        }
        MoveRelative(new Vector3(dx, dy, 0f));
    }

    /// <summary>Moves the content by relative: the transform by it, the clip offset against it.</summary>
    public void MoveRelative(Vector3 relative)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x + relative.x, p.y + relative.y, p.z + relative.z);
        UIPanel pl = panel;
        if (pl != null)
            pl.clipOffset = new Vector2(pl.clipOffset.x - relative.x, pl.clipOffset.y - relative.y);
    }
}

/// <summary>
/// Put on the content of a scroll view (with a collider): the touch messages it gets
/// (OnPress, OnDrag) drag the scroll view above it.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    /// <summary>The view to drag; null finds the nearest one up the parent chain.</summary>
    public UIScrollView scrollView;

    private UIScrollView Find()
    {
        if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
        return scrollView;
    }

    void OnPress(bool pressed)
    {
        UIScrollView sv = Find();
        if (sv != null) sv.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        UIScrollView sv = Find();
        if (sv != null) sv.Drag(delta);
    }
}

/// <summary>
/// Moves a panel's local position toward a target over frames (its clip offset moves against
/// it, as a scroll view's does), then calls onFinished.
/// </summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    /// <summary>The local position to reach.</summary>
    public Vector3 target = new Vector3(0f, 0f, 0f);
    /// <summary>How fast: each frame covers 1 - e^(-strength * dt) of the distance left.</summary>
    public float strength = 10f;
    /// <summary>Called when the target is reached.</summary>
    public OnFinished onFinished;

    void Update()
    {
        float delta = Time.unscaledDeltaTime;
        Vector3 before = transform.localPosition;
        float t = 1f - (float)System.Math.Exp(-strength * delta);
        Vector3 after = UITweener.Lerp(before, target, t);
        float dx = target.x - after.x, dy = target.y - after.y, dz = target.z - after.z;
        bool done = dx * dx + dy * dy + dz * dz < 0.01f || strength <= 0f;
        if (done) after = target;
        Move(before, after);
        if (done)
        {
            enabled = false;
            OnFinished call = onFinished;
            if (call != null) call();
            UIScrollView sv = GetComponent<UIScrollView>();
            if (sv != null && sv.onStoppedMoving != null) sv.onStoppedMoving();
        }
    }

    private void Move(Vector3 before, Vector3 after)
    {
        transform.localPosition = after;
        UIPanel pl = GetComponent<UIPanel>();
        if (pl != null)
            pl.clipOffset = new Vector2(pl.clipOffset.x - (after.x - before.x), pl.clipOffset.y - (after.y - before.y));
    }

    /// <summary>Starts (or retargets) the spring on go: to pos at strength; onFinished is cleared.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

/// <summary>
/// Put on the content (a grid) of a scroll view: centres the view on a child. Recenter() picks
/// the child nearest to the panel's centre; it runs when a drag of the view ends. The panel
/// springs to the child, then onFinished is called.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    /// <summary>Called when the panel has reached the centred child.</summary>
    public SpringPanel.OnFinished onFinished;

    private GameObject mCenteredObject;

    /// <summary>The child centred last (null before the first centring).</summary>
    public GameObject centeredObject { get { return mCenteredObject; } }

    /// <summary>Centres on the active child nearest to the panel's centre.</summary>
    public void Recenter()
    {
        UIPanel pl = FindPanel();
        Vector3 centre = PanelCentre(pl);
        Transform best = null;
        float bestDist = float.MaxValue;
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child == null || !child.gameObject.activeInHierarchy) continue;
            Vector3 p = child.position;
            float dx = p.x - centre.x, dy = p.y - centre.y;
            float d = dx * dx + dy * dy;
            if (d < bestDist)
            {
                bestDist = d;
                best = child;
            }
        }
        if (best != null) CenterOn(best);
    }

    /// <summary>Springs the panel so that target sits at its centre, then calls onFinished.</summary>
    public void CenterOn(Transform target)
    {
        if (target == null) return;
        mCenteredObject = target.gameObject;
        UIPanel pl = FindPanel();
        if (pl == null)
        {
            if (onFinished != null) onFinished();
            return;
        }
        Vector3 centre = PanelCentre(pl);
        Vector3 p = target.position;
        float ox = p.x - centre.x, oy = p.y - centre.y;
        UIScrollView sv = pl.GetComponent<UIScrollView>();
        if (sv != null)
        {
            if (sv.movement == UIScrollView.Movement.Horizontal) oy = 0f;
            else if (sv.movement == UIScrollView.Movement.Vertical) ox = 0f;
        }
        Vector3 lp = pl.transform.localPosition;
        SpringPanel sp = SpringPanel.Begin(pl.gameObject, new Vector3(lp.x - ox, lp.y - oy, lp.z), springStrength);
        sp.onFinished = onFinished;
    }

    private UIPanel FindPanel()
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        if (sv != null && sv.panel != null) return sv.panel;
        return GetComponentInParent<UIPanel>();
    }

    // The centre of the panel's clip region in world space (no rotation or scale here).
    private static Vector3 PanelCentre(UIPanel pl)
    {
        if (pl == null) return new Vector3(0f, 0f, 0f);
        Vector3 p = pl.transform.position;
        return new Vector3(p.x + pl.baseClipRegion.x + pl.clipOffset.x, p.y + pl.baseClipRegion.y + pl.clipOffset.y, p.z);
    }
}

/// <summary>The tooltip. Show keeps the text shown, readable in shownText.</summary>
public class UITooltip : MonoBehaviour
{
    /// <summary>The text shown now (null when hidden).</summary>
    public static string shownText;

    /// <summary>Shows the text (an empty text hides the tooltip).</summary>
    public static void Show(string text)
    {
        shownText = string.IsNullOrEmpty(text) ? null : text;
    }
}
