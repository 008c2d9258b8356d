// Stand-in for NGUI's input pieces (EventDelegate, UIEventListener, UIButton, UIToggle, UIProgressBar, UISlider, UIScrollBar, UIInput, UICamera): values and callbacks, no touch.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    Callback mCached;
    public bool oneShot;

    public EventDelegate() { }

    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }
    public bool isValid { get { return mCached != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

    public bool Execute()
    {
        if (mCached == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            for (Type t = mTarget.GetType(); t != null && mCached == null; t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null) mCached = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mi);
            }
            // A method with parameters gets their unset values, as a prefab wiring that gives none.
            MethodInfo m = mCached == null ? mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            if (m != null) { ParameterInfo[] ps = m.GetParameters(); object[] a = new object[ps.Length]; for (int i = 0; i < a.Length; i++) if (ps[i].ParameterType.IsValueType) a[i] = Activator.CreateInstance(ps[i].ParameterType); MonoBehaviour t = mTarget; mCached = () => m.Invoke(t, a); }
        }
        if (mCached == null) return false;
        mCached();
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        // oneShot is ignored: every delegate stays in the list, where NGUI removes a oneShot
        // delegate from the list after it runs.
        foreach (EventDelegate d in list.ToArray()) if (d != null) d.Execute();
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null) foreach (EventDelegate d in list) if (d != null && d.isValid) return true;
        return false;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        // Matches only a delegate that has already run, by its cached callback, and removes every
        // match; NGUI also matches by target and method name and removes only the first match.
        return list != null && list.RemoveAll(d => d != null && d.mCached == callback) > 0;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool mEnabled = true;

    public bool isEnabled
    {
        // Without a collider the button counts as enabled here; NGUI's isEnabled answers false
        // unless the button has an enabled collider or 2D collider.
        get { return enabled && mEnabled; }
        set { mEnabled = value; Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; }
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group;
    public bool startsActive;
    public UIWidget activeSprite;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mIsActive = true, mStarted;

    public bool value { get { return mStarted ? mIsActive : startsActive; } set { Set(value, true); } }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive, false);
    }

    public void Set(bool state, bool notify = true)
    {
        if (!mStarted) { mIsActive = startsActive = state; Show(); return; }
        if (mIsActive == state) return;
        if (group != 0 && state)
            foreach (UIToggle t in list.ToArray()) if (t != this && t.group == group) t.Set(false, notify);
        mIsActive = state;
        Show();
        if (notify && current == null)
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    void Show() { if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f; }
    /// <summary>
    /// A click turns off an active toggle even in a group; NGUI keeps it on unless optionCanBeNone
    /// is set, a field this stub lacks.
    /// </summary>
    void OnClick() { if (enabled) Set(!value, true); }
}

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;

    public Transform cachedTransform { get { return transform; } }

    public float value { get { return mValue; } set { Set(value, true); } }

    public void Set(float val, bool notify = true)
    {
        val = Mathf.Clamp01(val);
        if (mValue == val) return;
        mValue = val;
        UIBasicSprite s = foregroundWidget as UIBasicSprite;
        // Only a filled sprite shows the value; NGUI also resizes a foreground widget of any other
        // kind to match the value.
        if (s != null && s.type == UIBasicSprite.Type.Filled) s.fillAmount = value;
        if (notify && current == null)
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mValue = "", mDefaultText = "";

    public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? ""; Show(); } }
    public string value { get { return mValue; } set { Set(value, true); } }

    public void Set(string val, bool notify = true)
    {
        val = val ?? "";
        if (characterLimit > 0 && val.Length > characterLimit) val = val.Substring(0, characterLimit);
        bool changed = val != mValue;
        mValue = val;
        Show();
        if (changed && notify) Fire(onChange);
    }

    public void Submit() { Fire(onSubmit); }

    void Fire(List<EventDelegate> handlers)
    {
        if (current != null) return;
        current = this;
        EventDelegate.Execute(handlers);
        current = null;
    }

    void Show() { if (label != null) label.text = mValue.Length > 0 ? mValue : mDefaultText; }
}

public class UICamera : MonoBehaviour
{
    public static RaycastHit lastHit;
    public static Vector2 lastEventPosition;

    // The UI camera that the scene held; where no scene made one, one is set up under a "UI Root" object.
    public static Camera mainCamera
    {
        get
        {
            UICamera ui = FindObjectOfType<UICamera>();
            if (ui == null)
            {
                GameObject cam = new GameObject("Camera");
                cam.transform.SetParent(new GameObject("UI Root").transform, false);
                cam.AddComponent<Camera>();
                ui = cam.AddComponent<UICamera>();
            }
            Camera c = ui.GetComponent<Camera>();
            return c != null ? c : ui.gameObject.AddComponent<Camera>();
        }
    }
}
