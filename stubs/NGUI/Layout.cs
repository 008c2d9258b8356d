// Stand-in for NGUI's layout pieces (UIGrid, UITable, UIScrollView, UIDragScrollView, SpringPanel, UICenterOnChild): they place children and move clipped panels.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public Comparison<Transform> onCustomSort;

    public bool repositionNow { set { if (value) enabled = true; } }

    protected virtual void Start() { Reposition(); enabled = false; }
    protected virtual void Update() { Reposition(); enabled = false; }

    // Children in order; a grid given onCustomSort sorts by it (its prefab set the custom sorting).
    public List<Transform> GetChildList()
    {
        List<Transform> list = UITable.Children(transform, hideInactive);
        if (onCustomSort != null) list.Sort(onCustomSort);
        return list;
    }

    public virtual void Reposition()
    {
        List<Transform> list = GetChildList();
        int x = 0, y = 0, maxX = 0, maxY = 0;
        bool h = arrangement == Arrangement.Horizontal;
        foreach (Transform t in list)
        {
            t.localPosition = h ? new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z) : new Vector3(cellWidth * y, -cellHeight * x, t.localPosition.z);
            maxX = Math.Max(maxX, x);
            maxY = Math.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (pivot == UIWidget.Pivot.TopLeft) return;
        Vector2 po = NGUIMath.GetPivotOffset(pivot);
        Vector3 shift = new Vector3(Mathf.Lerp(0f, (h ? maxX : maxY) * cellWidth, po.x), Mathf.Lerp(-(h ? maxY : maxX) * cellHeight, 0f, po.y), 0f);
        foreach (Transform t in list) t.localPosition -= shift;
    }
}

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }

    public int columns;
    public Direction direction;
    public bool hideInactive = true;
    public Vector2 padding;

    public bool repositionNow { set { if (value) enabled = true; } }

    protected virtual void Start() { Reposition(); enabled = false; }
    protected virtual void Update() { Reposition(); enabled = false; }

    public static List<Transform> Children(Transform parent, bool activeOnly)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform t = parent.GetChild(i);
            if (!activeOnly || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    // Cells sized by the widest child of their column and the tallest of their row, rows of `columns` (or one row).
    public virtual void Reposition()
    {
        List<Transform> list = Children(transform, hideInactive);
        int cols = columns > 0 ? columns : Math.Max(1, list.Count);
        Bounds[] b = new Bounds[list.Count];
        float[] colW = new float[cols], rowH = new float[list.Count / cols + 1];
        for (int i = 0; i < list.Count; i++)
        {
            b[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], !hideInactive);
            b[i].SetMinMax(Vector3.Scale(b[i].min, list[i].localScale), Vector3.Scale(b[i].max, list[i].localScale));
            colW[i % cols] = Mathf.Max(colW[i % cols], b[i].size.x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], b[i].size.y);
        }
        float x = 0f, y = 0f;
        for (int i = 0; i < list.Count; i++)
        {
            Vector3 p = list[i].localPosition;
            p.x = x + padding.x - b[i].min.x;
            p.y = direction == Direction.Up ? y + padding.y - b[i].min.y : -y - padding.y - b[i].max.y;
            list[i].localPosition = p;
            x += colW[i % cols] + padding.x * 2f;
            if ((i + 1) % cols == 0) { x = 0f; y += rowH[i / cols] + padding.y * 2f; }
        }
    }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public UIProgressBar verticalScrollBar;
    public Vector3 currentMomentum;
    UIPanel mPanel;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }
    bool canMoveX { get { return movement != Movement.Vertical; } }
    bool canMoveY { get { return movement != Movement.Horizontal; } }

    public void ResetPosition()
    {
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
        SetDragAmount(pv.x, 1f - pv.y, true);
    }

    /// <summary>
    /// Always goes back to the contentPivot end; NGUI's UpdatePosition moves the view to where the
    /// scroll bars' values point, and does nothing without scroll bars.
    /// </summary>
    public void UpdatePosition() { ResetPosition(); }

    // Puts the view over the content: 0 is the left/top end, 1 the right/bottom end.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        Bounds b = bounds;
        // A SpringPanel already moving this view keeps moving, where NGUI's SetDragAmount stops it
        // first.
        if (p == null || b.size.x == 0f || b.size.y == 0f) return;
        Vector4 c = p.finalClipRegion;
        float ox = Mathf.Lerp(b.min.x + c.z * 0.5f, b.max.x - c.z * 0.5f, x);
        float oy = Mathf.Lerp(b.max.y - c.w * 0.5f, b.min.y + c.w * 0.5f, y);
        if (!canMoveX) ox = c.x;
        if (!canMoveY) oy = c.y;
        if (!updateScrollbars) transform.localPosition += new Vector3(c.x - ox, c.y - oy, 0f);
        p.clipOffset = new Vector2(ox - p.baseClipRegion.x, oy - p.baseClipRegion.y);
        if (updateScrollbars) UpdateScrollbars(false);
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel != null) panel.clipOffset -= new Vector2(relative.x, relative.y);
        UpdateScrollbars(false);
    }

    public bool RestrictWithinBounds(bool instant)
    {
        UIPanel p = panel;
        Bounds b = bounds;
        if (p == null || b.size == Vector3.zero) return false;
        Vector4 c = p.finalClipRegion;
        Vector3 d = new Vector3(Overshoot(b.min.x, b.max.x, c.x, c.z), Overshoot(b.min.y, b.max.y, c.y, c.w), 0f);
        if (!canMoveX) d.x = 0f;
        if (!canMoveY) d.y = 0f;
        if (d.sqrMagnitude < 0.001f) return false;
        if (instant) { MoveRelative(d); currentMomentum = Vector3.zero; }
        else SpringPanel.Begin(gameObject, transform.localPosition + d, 13f);
        return true;
    }

    static float Overshoot(float min, float max, float center, float size)
    {
        float lo = center - size * 0.5f, hi = center + size * 0.5f;
        if (max - min <= size) return (lo + hi) * 0.5f - (min + max) * 0.5f;
        return min > lo ? lo - min : (max < hi ? hi - max : 0f);
    }

    public void UpdateScrollbars(bool recalculateBounds = true)
    {
        UIPanel p = panel;
        Bounds b = bounds;
        if (p == null) return;
        Vector4 c = p.finalClipRegion;
        // Only a vertical bar is driven, and it keeps its value when the content fits the view;
        // NGUI also drives a horizontal bar and sets a UIScrollBar's barSize.
        if (verticalScrollBar != null && b.size.y > c.w) verticalScrollBar.Set((b.max.y - c.y - c.w * 0.5f) / (b.size.y - c.w), false);
    }
}

/// <summary>
/// Only holds the scroll view: drags on this object move nothing, where NGUI passes presses, drags
/// and wheel scrolls on to scrollView.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
    public static SpringPanel current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;
    static readonly List<SpringPanel> moving = new List<SpringPanel>();

    // The host counts the game as busy while a panel springs (Host is the engine stand-in's player side).
    static SpringPanel() { Host.AddBusyCheck(() => moving.Exists(s => s != null && s.gameObject.activeInHierarchy)); }
    void OnEnable() { if (!moving.Contains(this)) moving.Add(this); }
    void OnDisable() { moving.Remove(this); }

    protected virtual void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, RealTime.deltaTime);
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) { after = target; enabled = false; }
        transform.localPosition = after;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null) p.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
        UIScrollView sv = GetComponent<UIScrollView>();
        if (sv != null) sv.UpdateScrollbars(false);
        if (done && onFinished != null) { current = this; onFinished(); current = null; }
    }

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

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public OnCenterCallback onCenter;

    /// <summary>
    /// Centring happens only through CenterOn; NGUI's component also recentres on the child nearest
    /// the view's middle when it starts and after a drag.
    /// </summary>
    public void CenterOn(Transform target)
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        UIPanel p = sv != null ? sv.panel : null;
        // With no scroll view or panel onCenter is not called, where NGUI still calls it with the
        // target; the spring started below gets no onFinished either.
        if (p == null || target == null) return;
        Vector4 c = p.finalClipRegion;
        Vector3 offset = p.transform.InverseTransformPoint(target.position) - new Vector3(c.x, c.y, 0f);
        if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
        if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
        offset.z = 0f;
        SpringPanel.Begin(p.gameObject, p.transform.localPosition - offset, springStrength);
        if (onCenter != null) onCenter(target.gameObject);
    }
}
