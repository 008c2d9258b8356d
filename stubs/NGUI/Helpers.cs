// Stand-in for NGUI's helpers (NGUITools, NGUIText, NGUIMath, RealTime): the parts the game calls, over the engine stand-in.
using System;
using System.Text;
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        // The copy keeps the name Instantiate gave it and its own layer; NGUI's AddChild renames
        // it to the prefab's name and puts it on the parent's layer.
        if (go == null || parent == null) return go;
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return go;
    }

    // Nothing is drawn, so there is no geometry to rebuild.
    public static void MarkParentAsChanged(GameObject go) { }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = (go != null) ? go.transform : null; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }

    static readonly string[] Tags = { "-", "b", "i", "u", "s", "c", "sub", "sup", "/b", "/i", "/u", "/s", "/c", "/sub", "/sup", "/url" };

    // Steps index past an encoding symbol ([b], [-], [ff0000], [url=...], ...) standing at it.
    public static bool ParseSymbol(string text, ref int index)
    {
        if (text == null || index < 0 || index + 2 >= text.Length || text[index] != '[') return false;
        int end = text.IndexOf(']', index + 1);
        if (end < 0) return false;
        string s = text.Substring(index + 1, end - index - 1);
        bool ok = Array.IndexOf(Tags, s) >= 0 || (s.StartsWith("url=") && s.Length > 4) || ((s.Length == 2 || s.Length == 6 || s.Length == 8) && IsHex(s));
        if (ok) index = end + 1;
        return ok;
    }

    static bool IsHex(string s)
    {
        foreach (char c in s) if (!Uri.IsHexDigit(c)) return false;
        return true;
    }

    public static string StripSymbols(string text)
    {
        // A null text gives an empty string here, where NGUI's StripSymbols gives back null.
        if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0) return text ?? "";
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length;)
        {
            if (ParseSymbol(text, ref i)) continue;
            sb.Append(text[i++]);
        }
        return sb.ToString();
    }
}

public static class NGUIMath
{
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        int p = (int)pv;
        return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
    }

    // Share of the way a spring of this strength closes in deltaTime (1 ms steps of 0.001*strength each).
    public static float SpringLerp(float strength, float deltaTime)
    {
        int ms = Mathf.RoundToInt(Mathf.Min(deltaTime, 1f) * 1000f);
        return 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans, false); }
    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive); }

    // Bounds of the widgets under content, in relativeTo's local space (zero size when there are none).
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive = false)
    {
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        if (relativeTo == null || content == null) return b;
        bool any = false;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (!considerInactive && !w.enabled) continue;
            Vector2 p = GetPivotOffset(w.pivot);
            float x0 = -p.x * w.width, y0 = -p.y * w.height;
            for (int i = 0; i < 4; i++)
            {
                Vector3 c = new Vector3(x0 + ((i & 1) != 0 ? w.width : 0), y0 + ((i & 2) != 0 ? w.height : 0), 0f);
                c = relativeTo.InverseTransformPoint(w.transform.TransformPoint(c));
                if (any) b.Encapsulate(c); else { b = new Bounds(c, Vector3.zero); any = true; }
            }
        }
        return b;
    }
}

public static class RealTime
{
    public static float time { get { return Time.unscaledTime; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
