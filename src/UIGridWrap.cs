using UnityEngine;

// A grid over a pool of rows: the children are the pooled cells, maxPerLine to a row. As the
// scroll view moves, the rows that leave the view are moved to the other end and the callback
// fills them for their new row of the whole list (index = first cell of the pooled row).
public class UIGridWrap : MonoBehaviour
{
    public delegate void OnWrapRow(int index, int row);

    public int maxPerLine = 1;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public UIScrollBarWrap scrollBar;

    private float _size;
    private int _total;
    private int _first = -1;
    private int[] _shown;
    private float _appendTotal;
    private OnWrapRow _callback;
    private UIPanel _panel;

    public int MaxRow { get { return Mathf.CeilToInt(_total / (float)Mathf.Max(1, maxPerLine)); } }
    public float ScrollSize { get { return _size; } }
    public float ScrollTotal { get { return MaxRow * cellHeight; } }

    public void Init(int rows, float size, OnWrapRow callback)
    {
        _size = size;
        _callback = callback;
        _shown = new int[Mathf.Max(1, rows)];
        _panel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    public void Reposition(int total, int row = 0)
    {
        _total = total;
        _appendTotal = 0f;
        Wrap(row, true);
    }

    public void AppendScrollbar(float total, int maxRow, float offset)
    {
        _appendTotal = total + offset;
        UpdateScrollbar();
    }

    private float Scrolled()
    {
        if (_panel == null) return 0f;
        Vector4 c = _panel.finalClipRegion;
        Vector3 p = _panel.cachedTransform.InverseTransformPoint(transform.position);
        return p.y - (c.y + c.w * 0.5f);
    }

    private void LateUpdate()
    {
        if (_shown == null || _total <= 0) return;
        int f = Mathf.FloorToInt(Scrolled() / cellHeight + 0.5f);
        if (Mathf.Clamp(f, 0, Mathf.Max(0, MaxRow - Mathf.Max(1, transform.childCount / Mathf.Max(1, maxPerLine)))) != _first) Wrap(f, false);
    }

    private void Wrap(int first, bool force)
    {
        int per = Mathf.Max(1, maxPerLine);
        // The cells are the children but the scroll bar's object, which may sit under the grid.
        System.Collections.Generic.List<Transform> cells = new System.Collections.Generic.List<Transform>();
        foreach (Transform t in transform) if (scrollBar == null || t != scrollBar.transform) cells.Add(t);
        int n = cells.Count;
        int pool = Mathf.Max(1, n / per);
        if (_shown == null || _shown.Length != pool) { _shown = new int[pool]; force = true; }
        first = Mathf.Clamp(first, 0, Mathf.Max(0, MaxRow - pool));
        for (int r = first; r < first + pool; r++)
        {
            int p = r % pool;
            if (!force && _shown[p] == r) continue;
            for (int c = 0; c < per && p * per + c < n; c++)
                cells[p * per + c].localPosition = new Vector3(c * cellWidth, -r * cellHeight, 0f);
            _shown[p] = r;
            if (_callback != null) _callback(p * per, r);
        }
        _first = first;
        UpdateScrollbar();
    }

    private void UpdateScrollbar()
    {
        if (scrollBar == null) return;
        float total = ScrollTotal + _appendTotal;
        float range = total - _size;
        scrollBar.SetScroll(range > 0f ? Scrolled() / range : 0f, total > 0f ? _size / total : 1f);
    }
}
