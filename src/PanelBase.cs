using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every screen: Initialize once, then Enable/Disable show and hide it, calling the
/// Prepare step at once and the Complete step when the transition time has passed.
/// </summary>
public class PanelBase : MonoBehaviour
{
    public float delayOn = 0.25f;
    public float delayOff = 0.25f;
    public Vector3 posOn;
    public Vector3 posOff;

    private bool _active;
    private bool _inTransition;
    private bool _initialized;
    private Coroutine _transition;
    private float _transitionEnd;

    public bool Active { get { return _active; } }
    // A panel's own StopAllCoroutines stops the transition's coroutine too; its time still ends it.
    public bool InTransition { get { return _inTransition && Time.realtimeSinceStartup < _transitionEnd; } }
    public bool Init { get { return _initialized; } }

    public virtual void InitializePanel() { }
    public virtual void DestroyPanel() { }
    public virtual void PrepareEnablePanel(bool instant) { }
    public virtual void CompleteEnablePanel() { }
    public virtual void PrepareDisablePanel(bool instant) { }
    public virtual void CompleteDisablePanel() { }

    /// <summary>
    /// Runs InitializePanel once; with hide the panel starts inactive.
    /// </summary>
    public void Initialize(bool hide = true)
    {
        if (!_initialized)
        {
            _initialized = true;
            InitializePanel();
        }
        if (hide)
        {
            _active = false;
            _inTransition = false;
            gameObject.SetActive(false);
        }
    }

    public void Enable(bool instant = false)
    {
        if (!_initialized) Initialize(false);
        _active = true;
        gameObject.SetActive(true);
        StopTransition();
        PrepareEnablePanel(instant);
        Slide(posOff, posOn, instant ? 0f : delayOn);
        if (instant || delayOn <= 0f || !gameObject.activeInHierarchy)
        {
            _inTransition = false;
            CompleteEnablePanel();
        }
        else
        {
            _inTransition = true;
            _transitionEnd = Time.realtimeSinceStartup + delayOn;
            _transition = StartCoroutine(TransitionOn());
        }
    }

    public void Disable(bool instant = false)
    {
        if (!_initialized) Initialize(false);
        _active = false;
        StopTransition();
        PrepareDisablePanel(instant);
        Slide(posOn, posOff, instant ? 0f : delayOff);
        if (instant || delayOff <= 0f || !gameObject.activeInHierarchy)
        {
            FinishDisable();
        }
        else
        {
            _inTransition = true;
            _transitionEnd = Time.realtimeSinceStartup + delayOff;
            _transition = StartCoroutine(TransitionOff());
        }
    }

    /// <summary>
    /// A panel with on and off positions slides between them.
    /// </summary>
    void Slide(Vector3 from, Vector3 to, float time)
    {
        if (posOn == posOff) return;
        transform.localPosition = from;
        if (time > 0f && gameObject.activeInHierarchy) TweenPosition.Begin(gameObject, time, to);
        else transform.localPosition = to;
    }

    void StopTransition()
    {
        if (_transition != null) StopCoroutine(_transition);
        _transition = null;
    }

    IEnumerator TransitionOn()
    {
        yield return new WaitForSecondsRealtime(delayOn);
        _transition = null;
        _inTransition = false;
        CompleteEnablePanel();
    }

    IEnumerator TransitionOff()
    {
        yield return new WaitForSecondsRealtime(delayOff);
        _transition = null;
        FinishDisable();
    }

    void FinishDisable()
    {
        _inTransition = false;
        CompleteDisablePanel();
        // A panel enabled again from CompleteDisablePanel stays up.
        if (!_active) gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (_initialized) DestroyPanel();
    }
}
