// Stand-in for the NGUI plug-in (plain: only what the game calls), written from the game's
// calls and NGUI's documented behaviour. Global namespace, as the real plug-in is.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out its children in cells. Reposition() does it at once; an enabled grid does it on its
/// next Update and then disables itself (so `enabled = true` asks for a new layout).
/// </summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
    public delegate void OnReposition();

    /// <summary>Horizontal: rows of maxPerLine columns.</summary>
    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    /// <summary>Where the laid-out block sits against the grid's origin (TopLeft: it starts there).</summary>
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    /// <summary>Cells on a line before the next line starts; 0 is one endless line.</summary>
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Inactive children take no cell.</summary>
    public bool hideInactive = true;
    /// <summary>Set to lay out the children on the grid's next Update.</summary>
    public bool repositionNow = false;
    public OnReposition onReposition;
    /// <summary>The order for Sorting.Custom.</summary>
    public System.Comparison<Transform> onCustomSort;

    private bool mRepositionPending = true;

    void OnEnable()
    {
        mRepositionPending = true;
    }

    void Update()
    {
        if (mRepositionPending || repositionNow) Reposition();
        enabled = false;
    }

    /// <summary>The children that take cells (active ones when hideInactive), in layout order.</summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child == null) continue;
            if (hideInactive && !child.gameObject.activeSelf) continue;
            list.Add(child);
        }
        switch (sorting)
        {
            case Sorting.Alphabetic:
                Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
                break;
            case Sorting.Horizontal:
                Sort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
                break;
            case Sorting.Vertical:
                Sort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
                break;
            case Sorting.Custom:
                if (onCustomSort != null) Sort(list, onCustomSort);
                break;
        }
        return list;
    }

    /// <summary>
    /// Lays out the children now: the i-th at (column * cellWidth, -row * cellHeight), its z kept,
    /// then the block is moved for the pivot.
    /// </summary>
    public void Reposition()
    {
        repositionNow = false;
        mRepositionPending = false;
        List<Transform> list = GetChildList();

        int x = 0, y = 0, maxX = 0, maxY = 0;
        for (int i = 0; i < list.Count; i++)
        {
            Transform t = list[i];
            float z = t.localPosition.z;
            int col = arrangement == Arrangement.Horizontal ? x : y;
            int row = arrangement == Arrangement.Horizontal ? y : x;
            t.localPosition = new Vector3(cellWidth * col, row == 0 ? 0f : -cellHeight * row, z);
            if (x > maxX) maxX = x;
            if (y > maxY) maxY = y;
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                y++;
            }
        }

        if (pivot != UIWidget.Pivot.TopLeft && list.Count > 0)
        {
            // The block spans columns 0..cols and rows 0..rows; TopLeft leaves it in place.
            int cols = arrangement == Arrangement.Horizontal ? maxX : maxY;
            int rows = arrangement == Arrangement.Horizontal ? maxY : maxX;
            Vector2 po = UIWidget.GetPivotOffset(pivot);
            float fx = po.x * cols * cellWidth;
            float fy = (po.y - 1f) * rows * cellHeight;
            for (int i = 0; i < list.Count; i++)
            {
                Vector3 p = list[i].localPosition;
                list[i].localPosition = new Vector3(p.x - fx, p.y - fy, p.z);
            }
        }

        if (onReposition != null) onReposition();
    }

    // A stable sort (List.Sort is not), so equal keys keep their sibling order.
    private static void Sort(List<Transform> list, System.Comparison<Transform> cmp)
    {
        for (int i = 1; i < list.Count; i++)
        {
            Transform cur = list[i];
            int j = i - 1;
            while (j >= 0 && cmp(list[j], cur) > 0)
            {
                list[j + 1] = list[j];
                j--;
            }
            list[j + 1] = cur;
        }
    }
}
