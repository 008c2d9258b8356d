/*
 * Shows one animated tooltip next to a target transform when OnShowTooltipEvent is raised, and
 * hides it on menu UI transitions. Each request cancels the running sequence and places the label
 * and arrow below or above the target, depending on how near the target is to the top of the
 * screen. It then pops the tooltip in, holds it and fades it out before disabling the panel. With
 * follow set, a second coroutine keeps the tooltip at a fixed world offset from the target.
 */
using System;
using System.Collections;
using UnityEngine;

public class PanelTooltip : PanelBase
{
	public static Action<Transform, bool, string, float> OnShowTooltipEvent;

	private const float OFFSET_ARROW = 26f;

	private const float OFFSET_LABEL_TOP = 64f;

	private const float OFFSET_LABEL_BOTTOM = 56f;

	private const float OFFSET_ABOVE = 292f;

	private const float TIME_TWEEN = 0.25f;

	public UIWidget widgetTooltip;

	public UIWidget widgetArrow;

	public UILabel labelTooltip;

	public UISprite m_DownArrow;

	public override void InitializePanel()
	{
		OnShowTooltipEvent = (Action<Transform, bool, string, float>)Delegate.Combine(OnShowTooltipEvent, new Action<Transform, bool, string, float>(OnShowTooltip));
		UIManager.OnMenuUITransitionEvent = (Action<UIManager.MenuState>)Delegate.Combine(UIManager.OnMenuUITransitionEvent, new Action<UIManager.MenuState>(OnMenuUITransition));
	}

	public override void DestroyPanel()
	{
		OnShowTooltipEvent = (Action<Transform, bool, string, float>)Delegate.Remove(OnShowTooltipEvent, new Action<Transform, bool, string, float>(OnShowTooltip));
		UIManager.OnMenuUITransitionEvent = (Action<UIManager.MenuState>)Delegate.Remove(UIManager.OnMenuUITransitionEvent, new Action<UIManager.MenuState>(OnMenuUITransition));
	}

	private void OnShowTooltip(Transform t, bool follow, string text, float offset)
	{
		if (!Active)
		{
			Enable(false);
		}
		// Stopping all coroutines first cancels the previous tooltip's timing and follow loop, so
		// only the newest request drives the widget.
		StopAllCoroutines();
		StartCoroutine(DelayedShowTooltip(t, follow, text, offset));
	}

	private IEnumerator DelayedShowTooltip(Transform t, bool follow, string text, float offset)
	{
		Vector3 newPos = base.transform.InverseTransformPoint(t.position);
		// Targets in the top 292 units count as above. For example, with a relative height of 1080
		// the threshold is 540 - 292 = 248, so a target at y 300 gets the tooltip offset units
		// below it.
		bool above = newPos.y >= UIManager.RelativeSize.y / 2f - 292f;
		newPos.y += ((!above) ? offset : (0f - offset));
		newPos.z = 0f;
		if (above)
		{
			labelTooltip.pivot = UIWidget.Pivot.Top;
			labelTooltip.cachedTransform.localPosition = new Vector3(0f, -56f);
			widgetArrow.cachedTransform.localRotation = Quaternion.Euler(0f, 0f, 90f);
			widgetArrow.cachedTransform.localPosition = new Vector3(0f, -26f);
			m_DownArrow.color = new Color(0.259f, 0.263f, 0.278f);
		}
		else
		{
			labelTooltip.pivot = UIWidget.Pivot.Bottom;
			labelTooltip.cachedTransform.localPosition = new Vector3(0f, 64f - labelTooltip.spacingY);
			widgetArrow.cachedTransform.localRotation = Quaternion.Euler(0f, 0f, -90f);
			widgetArrow.cachedTransform.localPosition = new Vector3(0f, 26f);
			m_DownArrow.color = new Color(0.082f, 0.082f, 0.082f);
		}
		labelTooltip.text = text;
		widgetTooltip.cachedTransform.localPosition = newPos;
		widgetTooltip.cachedTransform.localScale = Vector3.one * 0.1f;
		widgetTooltip.alpha = 0f;
		if (follow)
		{
			// The offset is measured in world space from the placed position, so the follow loop
			// repeats the same displacement every frame.
			StartCoroutine(DelayedFollow(t, base.transform.TransformPoint(newPos) - t.position));
		}
		TweenScale.Begin(widgetTooltip.cachedGameObject, 0.25f, Vector3.one * 1.1f).method = UITweener.Method.EaseOut;
		TweenAlpha.Begin(widgetTooltip.cachedGameObject, 0.25f, 1f);
		// The settle back to scale 1.0 overlaps the 1.5 s hold, so the whole show lasts about 2 s.
		yield return StartCoroutine(Utility.WaitForRealSeconds(0.25f));
		TweenScale.Begin(widgetTooltip.cachedGameObject, 0.25f, Vector3.one).method = UITweener.Method.EaseInOut;
		yield return StartCoroutine(Utility.WaitForRealSeconds(1.5f));
		TweenScale.Begin(widgetTooltip.cachedGameObject, 0.25f, Vector3.one * 0.1f);
		TweenAlpha.Begin(widgetTooltip.cachedGameObject, 0.25f, 0f);
		yield return StartCoroutine(Utility.WaitForRealSeconds(0.25f));
		Disable(false);
		if (follow)
		{
			StopAllCoroutines();
		}
	}

	private IEnumerator DelayedFollow(Transform t, Vector3 offset)
	{
		while (true)
		{
			// Loops until it is stopped at the end of the sequence or by the next tooltip request.
			widgetTooltip.cachedTransform.position = t.position + offset;
			yield return 0;
		}
	}

	private void OnMenuUITransition(UIManager.MenuState newState)
	{
		if (Active)
		{
			Disable(false);
		}
	}
}
