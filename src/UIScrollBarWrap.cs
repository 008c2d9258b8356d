using UnityEngine;

// The scroll bar of a wrapping list: its thumb (foreground) is sized to the part of the content
// that is shown and placed along the track (background) by how far the list has scrolled.
public class UIScrollBarWrap : MonoBehaviour
{
    public UIWidget widgetForeground;
    public UIWidget widgetBackground;

    public void SetScroll(float value, float size)
    {
        if (widgetForeground == null || widgetBackground == null) return;
        int track = widgetBackground.height;
        widgetForeground.height = Mathf.Max(16, Mathf.RoundToInt(track * Mathf.Clamp01(size)));
        Vector3 pos = widgetForeground.cachedTransform.localPosition;
        pos.y = (track - widgetForeground.height) * (0.5f - Mathf.Clamp01(value));
        widgetForeground.cachedTransform.localPosition = pos;
        widgetForeground.alpha = size < 1f ? 1f : 0f;
    }
}
