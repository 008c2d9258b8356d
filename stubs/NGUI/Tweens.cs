// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenPosition, TweenColor, TweenWidth): they run over the engine's frames on its game clock.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;
    static readonly List<UITweener> running = new List<UITweener>();

    // The host counts the game as busy while a one-shot tween plays (Host is the engine stand-in's player side).
    static UITweener() { Host.AddBusyCheck(() => running.Exists(t => t != null && t.style == Style.Once && t.gameObject.activeInHierarchy)); }

    public Method method;
    public Style style;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;

    bool mStarted;
    float mStartTime, mFactor, mSign = 1f;

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    // A tween rests until it is begun or played, as a prefab's tween that nothing started.
    protected UITweener() { enabled = false; }

    protected virtual void OnEnable() { if (!running.Contains(this)) running.Add(this); }
    protected virtual void OnDisable() { running.Remove(this); }
    protected virtual void Start() { Update(); }

    protected virtual void Update()
    {
        float now = ignoreTimeScale ? RealTime.time : Time.time;
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (!mStarted) { mStarted = true; mStartTime = now + delay; delta = 0f; }
        if (now < mStartTime) return;
        mFactor += duration > 0f ? mSign * delta / duration : mSign;
        if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mFactor = Mathf.Clamp01(mFactor);
            mSign = -mSign;
        }
        if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            Finish();
        }
        else Sample(mFactor, false);
    }

    void Finish()
    {
        if (current == this) return;
        UITweener before = current;
        current = this;
        List<EventDelegate> list = new List<EventDelegate>(onFinished);
        EventDelegate.Execute(list);
        foreach (EventDelegate d in list) if (d != null && d.oneShot) onFinished.Remove(d);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        current = before;
    }

    public void Sample(float factor, bool isFinished)
    {
        float v = Mathf.Clamp01(factor);
        if (method == Method.EaseIn) v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
        else if (method == Method.EaseOut) v = Mathf.Sin(0.5f * Mathf.PI * v);
        else if (method == Method.EaseInOut) v -= Mathf.Sin(2f * Mathf.PI * v) / (2f * Mathf.PI);
        OnUpdate(v, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward)
    {
        mSign = forward ? 1f : -1f;
        if (!enabled) { enabled = true; mStarted = false; }
        Update();
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mSign < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

    public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mSign = 1f;
        comp.duration = duration;
        comp.delay = delay;
        comp.style = Style.Once;
        comp.method = Method.Linear;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }

    protected static T Ended<T>(T comp, float duration) where T : UITweener
    {
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    UIRect mRect;

    UIRect rect
    {
        get
        {
            if (mRect == null) mRect = GetComponent<UIRect>();
            if (mRect == null) mRect = GetComponentInChildren<UIRect>(true);
            return mRect;
        }
    }

    public float value { get { return rect != null ? rect.alpha : 1f; } set { if (rect != null) rect.alpha = value; } }
    protected override void OnUpdate(float f, bool done) { value = Mathf.Lerp(from, to, f); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha c = Begin<TweenAlpha>(go, duration, delay);
        c.from = c.value;
        c.to = alpha;
        return Ended(c, duration);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Transform cachedTransform { get { return transform; } }
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float f, bool done) { value = Vector3.Lerp(from, to, f); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale c = Begin<TweenScale>(go, duration);
        c.from = c.value;
        c.to = scale;
        return Ended(c, duration);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float f, bool done) { value = Vector3.Lerp(from, to, f); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace = false)
    {
        TweenPosition c = Begin<TweenPosition>(go, duration);
        c.worldSpace = worldSpace;
        c.from = c.value;
        c.to = pos;
        return Ended(c, duration);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    UIWidget mWidget;

    UIWidget widget { get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget; } }
    public Color value { get { return widget != null ? widget.color : Color.white; } set { if (widget != null) widget.color = value; } }
    protected override void OnUpdate(float f, bool done) { value = Color.Lerp(from, to, f); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor c = Begin<TweenColor>(go, duration);
        c.from = c.value;
        c.to = color;
        return Ended(c, duration);
    }
}

public class TweenWidth : UITweener
{
    public int from = 100, to = 100;
    UIWidget mWidget;

    UIWidget widget { get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget; } }
    public int value { get { return widget != null ? widget.width : 0; } set { if (widget != null) widget.width = value; } }
    protected override void OnUpdate(float f, bool done) { value = Mathf.RoundToInt(from * (1f - f) + to * f); }

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        TweenWidth c = Begin<TweenWidth>(widget.gameObject, duration);
        c.from = widget.width;
        c.to = width;
        return Ended(c, duration);
    }
}
