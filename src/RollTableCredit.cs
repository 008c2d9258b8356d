/*
 * Auto-scrolls a content block inside its parent with LerpPanel, moving by the content size along
 * direction. Pressing the listener pauses the scroll, and releasing resumes it after a second.
 * When a run finishes, the scroll view is shifted by 550 and the scroll resumes after a second.
 */
using System.Collections;
using UnityEngine;

public class RollTableCredit : MonoBehaviour
{
	public bool startBlank;

	public float speed = 0.1f;

	private float maxDistance;

	public Vector2 direction;

	private Vector2 parentSize = new Vector2(100f, 100f);

	private Vector2 size;

	public UIRect parent;

	public UIPanel panel;

	public UIScrollView scrollView;

	public UIEventListener listener;

	private Transform thisTransform;

	private Transform panelTransform;

	private LerpPanel lerpPanel;

	private void Awake()
	{
		// Replaces any assigned scrollView with the parent's UIScrollView component.
		scrollView = parent.GetComponent<UIScrollView>();
		panelTransform = panel.transform;
	}

	private void OnEnable()
	{
		if ((bool)listener)
		{
			listener.onPress += onPress;
		}
		if ((bool)scrollView)
		{
			// Puts the clipping and the scroll view back at the origin each time the object is
			// enabled.
			panel.clipOffset = Vector3.zero;
			scrollView.transform.localPosition = Vector3.zero;
		}
	}

	public void Start()
	{
		InitBoundSize();
		InitParentBoundSize();
		// The scroll distance is direction scaled by the content size. For example, (0, 1) with a
		// size of (400, 2000) scrolls 2000 upward.
		lerpPanel = LerpPanel.Begin(parent.gameObject, Vector3.Scale(direction, size), speed);
		lerpPanel.onFinished += OnFinished;
	}

	private void OnFinished()
	{
		if ((bool)scrollView)
		{
			// The clip offset and the view position move by opposite amounts. In NGUI this keeps
			// the clipped region fixed on screen while the content shifts by 550.
			panel.clipOffset = Vector3.up * 550f;
			scrollView.transform.localPosition = Vector3.up * -550f;
		}
		StartCoroutine(DelayedStart(1f));
	}

	private IEnumerator DelayedStart(float delay)
	{
		yield return new WaitForSeconds(delay);
		if ((bool)lerpPanel)
		{
			lerpPanel.enabled = true;
		}
	}

	private void onPress(GameObject go, bool state)
	{
		if (state)
		{
			lerpPanel.enabled = false;
		}
		else
		{
			// Restarts the one-second resume on every release, cancelling a pending string-started
			// resume.
			StopCoroutine("DelayedStart");
			StartCoroutine("DelayedStart", 1f);
		}
	}

	private void OnDisable()
	{
		if ((bool)listener)
		{
			listener.onPress -= onPress;
		}
	}

	private void InitBoundSize()
	{
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(thisTransform = base.transform);
		size = bounds.size;
	}

	private void InitParentBoundSize()
	{
		if (parent is UIWidget)
		{
			UIWidget uIWidget = (UIWidget)parent;
			parentSize = uIWidget.localSize;
		}
		else if (parent is UIPanel)
		{
			UIPanel uIPanel = (UIPanel)parent;
			parentSize = uIPanel.GetViewSize();
		}
		else
		{
			parentSize = size;
		}
		// Adds the content and parent extents along direction. For example, (0, 1) with 2000 of
		// content and a 600-high parent gives 2600.
		Vector2 v = Vector2.Scale(direction, size + parentSize);
		maxDistance = Vector2.Distance(v, Vector2.zero);
	}
}
