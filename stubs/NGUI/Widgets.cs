// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UIBasicSprite, UISprite, UITexture, UIPanel): headless, they keep their values and draw nothing.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    Color mColor = Color.white;
    int mWidth = 100, mHeight = 100;
    public Pivot pivot = Pivot.Center;
    public int depth;
    public bool applyGradient;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
    public int width { get { return mWidth; } set { mWidth = Math.Max(2, value); } }
    public int height { get { return mHeight; } set { mHeight = Math.Max(2, value); } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
    public Vector3 localCenter { get { Vector2 p = NGUIMath.GetPivotOffset(pivot); return new Vector3((0.5f - p.x) * mWidth, (0.5f - p.y) * mHeight, 0f); } }
    public Vector3 worldCenter { get { return transform.TransformPoint(localCenter); } }

    public void SetDimensions(int w, int h) { width = w; height = h; }
    // Nothing is drawn or anchored, so there is nothing to rebuild.
    public void MarkAsChanged() { }
    public void SetDirty() { }
    public void UpdateAnchors() { }

    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null) { box.center = localCenter; box.size = new Vector3(mWidth, mHeight, box.size.z); }
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    string mText = "";
    public int fontSize = 20;
    public int spacingY;
    public int maxLineCount;
    public bool supportEncoding = true;
    public Effect effectStyle;
    public Overflow overflowMethod;
    public NGUIText.Alignment alignment;

    public string text { get { return mText; } set { mText = value ?? ""; } }

    // No font here: a glyph is taken as half the font size wide, a line as the font size plus spacing high.
    public Vector2 printedSize
    {
        get
        {
            string[] lines = (supportEncoding ? NGUIText.StripSymbols(mText) : mText).Split('\n');
            int n = (maxLineCount > 0) ? Math.Min(maxLineCount, lines.Length) : lines.Length, longest = 0;
            for (int i = 0; i < n; i++) longest = Math.Max(longest, lines[i].Length);
            float w = longest * fontSize * 0.5f;
            if (overflowMethod != Overflow.ResizeFreely) w = Mathf.Min(w, width);
            return new Vector2(w, mText.Length == 0 ? 0f : n * (fontSize + spacingY) - spacingY);
        }
    }

    // Nothing is laid out on a screen, so no link lies under any point.
    public string GetUrlAtPosition(Vector3 worldPos) { return null; }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    float mFillAmount = 1f;
    public Type type;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    /// <summary>
    /// UISprite keeps this empty body, so MakePixelPerfect on a sprite leaves its size as it is.
    /// NGUI instead sizes a sprite to its atlas image.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UISprite : UIBasicSprite
{
    public string spriteName = "";
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Material material = new Material();

    public override void MakePixelPerfect()
    {
        if (mainTexture != null && mainTexture.width > 0 && mainTexture.height > 0) SetDimensions(mainTexture.width, mainTexture.height);
    }
}

public class UIPanel : UIRect
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

    float mAlpha = 1f;
    public int depth;
    public Clipping clipping;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public Vector4 finalClipRegion { get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); } }

    public void SetRect(float x, float y, float width, float height)
    {
        baseClipRegion = new Vector4(Mathf.Floor(x + 0.5f), Mathf.Floor(y + 0.5f), Mathf.Max(2f, Mathf.Round(width)), Mathf.Max(2f, Mathf.Round(height)));
    }

    public Vector2 GetViewSize()
    {
        return clipping != Clipping.None ? new Vector2(baseClipRegion.z, baseClipRegion.w) : new Vector2(Screen.width, Screen.height);
    }
}
