using UnityEngine;

// A horizontal list over a pool of cells (the children), cellSize apart. As the scroll view
// moves, cells that leave the view go to the other end and the callback fills them:
// (pool index, index in the whole list).
public class UIListWrap : MonoBehaviour
{
    public delegate void OnWrapItem(int wrapIndex, int realIndex);

    public float cellSize = 256f;
    public UIScrollBarWrap scrollBar;

    private float _size;
    private int _count;
    private int _first = -1;
    private int[] _shown;
    private OnWrapItem _callback;
    private UIPanel _panel;

    public void Init(int maxIndex, float size, OnWrapItem callback)
    {
        _size = size;
        _callback = callback;
        _shown = new int[maxIndex + 1];
        _panel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    public void Reposition(int count)
    {
        _count = count;
        Wrap(0, true);
    }

    private float Scrolled()
    {
        if (_panel == null) return 0f;
        Vector4 c = _panel.finalClipRegion;
        Vector3 p = _panel.cachedTransform.InverseTransformPoint(transform.position);
        return (c.x - c.z * 0.5f) - p.x + cellSize * 0.5f;
    }

    private void LateUpdate()
    {
        if (_shown == null || _count <= 0) return;
        int f = Mathf.FloorToInt(Scrolled() / cellSize);
        if (Mathf.Clamp(f, 0, Mathf.Max(0, _count - _shown.Length)) != _first) Wrap(f, false);
    }

    private void Wrap(int first, bool force)
    {
        // The pool is the cells that Init counted; other children (the scroll bar) are not cells.
        int pool = _shown == null ? 0 : Mathf.Min(_shown.Length, transform.childCount);
        if (pool <= 0) return;
        first = Mathf.Clamp(first, 0, Mathf.Max(0, _count - pool));
        for (int r = first; r < first + pool; r++)
        {
            int p = r % pool;
            if (!force && _shown[p] == r) continue;
            transform.GetChild(p).localPosition = new Vector3(r * cellSize, 0f, 0f);
            _shown[p] = r;
            if (_callback != null) _callback(p, r);
        }
        _first = first;
        if (scrollBar != null)
        {
            float total = _count * cellSize, range = total - _size;
            scrollBar.SetScroll(range > 0f ? Scrolled() / range : 0f, total > 0f ? _size / total : 1f);
        }
    }
}
