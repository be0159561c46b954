// Stand-in for the NGUI plug-in (plain: only what the game calls), written from the game's
// calls and NGUI's documented behaviour. Global namespace, as the real plug-in is.
// Widgets draw nothing here: they keep the values (size, colour, sprite name, text) that the
// game sets and reads.
using UnityEngine;

/// <summary>Base of widgets and panels: something with an alpha.</summary>
public abstract class UIRect : MonoBehaviour
{
    /// <summary>Alpha of this rectangle (0..1).</summary>
    public abstract float alpha { get; set; }
}

/// <summary>A rectangle of the UI: size, colour and pivot.</summary>
public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    /// <summary>Tint of the widget; its a is the widget's alpha.</summary>
    public Color color = new Color(1f, 1f, 1f, 1f);
    /// <summary>Width in pixels.</summary>
    public int width = 100;
    /// <summary>Height in pixels.</summary>
    public int height = 100;
    /// <summary>The point of the rectangle that sits at the transform's position.</summary>
    public Pivot pivot = Pivot.Center;

    /// <summary>The colour's alpha.</summary>
    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    /// <summary>The pivot as a fraction of the size: x 0 left .. 1 right, y 0 bottom .. 1 top.</summary>
    public Vector2 pivotOffset { get { return GetPivotOffset(pivot); } }

    /// <summary>
    /// Sets the rectangle: x, y is its bottom-left corner in the parent's space, w and h its
    /// size. The transform moves to the pivot's place in that rectangle.
    /// </summary>
    public void SetRect(float x, float y, float w, float h)
    {
        Vector2 po = pivotOffset;
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(x + po.x * w, y + po.y * h, pos.z);
        width = (int)System.Math.Round(w);
        height = (int)System.Math.Round(h);
    }

    /// <summary>
    /// Snaps the widget to whole pixels (its local x and y are rounded). There is no atlas here,
    /// so the size stays as it is.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3((float)System.Math.Round(pos.x), (float)System.Math.Round(pos.y), pos.z);
    }

    /// <summary>The fraction of the size at which the pivot sits.</summary>
    public static Vector2 GetPivotOffset(Pivot pv)
    {
        float x = 0.5f, y = 0.5f;
        switch (pv)
        {
            case Pivot.TopLeft: x = 0f; y = 1f; break;
            case Pivot.Top: x = 0.5f; y = 1f; break;
            case Pivot.TopRight: x = 1f; y = 1f; break;
            case Pivot.Left: x = 0f; y = 0.5f; break;
            case Pivot.Center: x = 0.5f; y = 0.5f; break;
            case Pivot.Right: x = 1f; y = 0.5f; break;
            case Pivot.BottomLeft: x = 0f; y = 0f; break;
            case Pivot.Bottom: x = 0.5f; y = 0f; break;
            case Pivot.BottomRight: x = 1f; y = 0f; break;
        }
        return new Vector2(x, y);
    }
}

/// <summary>Base of the sprite widgets: how the sprite is drawn and filled.</summary>
public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Filled }

    public Type type = Type.Simple;
    /// <summary>How much of a Filled sprite shows (0..1).</summary>
    public float fillAmount = 1f;
}

/// <summary>A sprite of an atlas, named by spriteName.</summary>
public class UISprite : UIBasicSprite
{
    public string spriteName;
}

/// <summary>A widget that shows a Unity Sprite.</summary>
public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
}

public class UILabel : UIWidget
{
    public string text = "";
}

/// <summary>A panel: the clipped area that holds widgets.</summary>
public class UIPanel : UIRect
{
    [SerializeField] private float mAlpha = 1f;
    /// <summary>Offset of the clip region; a scroll view moves it against the transform.</summary>
    public Vector2 clipOffset = new Vector2(0f, 0f);
    /// <summary>Clip region in the panel's space: x, y its centre, z, w its size.</summary>
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 0f, 0f);

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }
}
