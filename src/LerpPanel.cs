/*
 * Slides a UIPanel's transform toward a target local position at a constant velocity. It moves the
 * panel's clip offset the opposite way, so the clipping window stays put while the content scrolls
 * under it. Begin adds or reuses the component, sets the target and computes the velocity once.
 * Each Update then steps the transform and clip offset and refreshes any UIScrollView's
 * scrollbars. On arrival it snaps to the target, disables itself and calls onFinished.
 */
using UnityEngine;
using BriviTec;

[AddComponentMenu("NGUI/Internal/Lerp Panel")]
[RequireComponent(typeof(UIPanel))]

public class LerpPanel : MonoBehaviour
{
    /// <summary>
    /// Non-null only while onFinished runs, so the listener can read which panel finished.
    /// </summary>
    public static LerpPanel current;

    public Vector3 target = Vector3.zero;
    public float speed = 10f;

    /// <summary>
    /// Velocity in local units per second, fixed by Begin; setting speed or target afterwards does
    /// not change it.
    /// </summary>
    Vector3 offsetDistance;
    public OnFinished onFinished;
    UIPanel mPanel;
    UnityEngine.Transform mTrans;
    UIScrollView mDrag;

    void Start()
    {
        mPanel = GetComponent<UIPanel>();
        mDrag = GetComponent<UIScrollView>();
        mTrans = transform;
    }

    void Update()
    {
        AdvanceTowardsPosition();
    }

    protected virtual void AdvanceTowardsPosition()
    {
        float delta = RealTime.deltaTime;

        bool trigger = false;
        Vector3 before = mTrans.localPosition;
        Vector3 after = mTrans.localPosition + (offsetDistance * delta);
        float remainingDistance = Vector3.Distance(after, target);

        // Stops once this step reaches or passes the target, in any direction.
        if (Vector3.Distance(before, target) <= (after - before).magnitude)
        {
            after = target;

            // Disable this component
            enabled = false;
            trigger = true;
        }

        mTrans.localPosition = after;

        Vector3 offset = after - before;
        Vector2 co = mPanel.clipOffset;
        co.x -= offset.x;
        co.y -= offset.y;
        mPanel.clipOffset = co;

        if (mDrag != null) mDrag.UpdateScrollbars(false);

        // Notify the listener when the lerping is finished
        if (trigger && onFinished != null)
        {
            current = this;
            onFinished.Invoke();
            current = null;
        }
    }

    static public LerpPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        LerpPanel comp = go.GetComponent<LerpPanel>();
        if (comp == null)
        {
            comp = go.AddComponent<LerpPanel>();
        }

        comp.target = pos;
        comp.speed = strength;
        // Clears any listener left from an earlier run, so callers must assign onFinished after
        // Begin returns.
        comp.onFinished = null;
        comp.enabled = true;

        Vector3 _dis = pos - go.transform.localPosition;
        float _mag = _dis.magnitude;
        // A target equal to the current position gives a zero direction here, and the next update
        // finishes at once.
        Vector3 _nor = _dis.normalized;
        // Example: from (0, 0, 0) to (0, 200, 0) with strength 50 gives (0, 50, 0), so a 0.02
        // second frame moves the panel 1 unit up and lowers clipOffset.y by 1.
        comp.offsetDistance = _nor * comp.speed;

        return comp;
    }

    public delegate void OnFinished();
}
