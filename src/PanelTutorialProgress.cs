/*
 * Shows a tutorial progress counter driven by three static events: enable or disable, set up, and
 * update. Set up chooses between a title with a count over a stored maximum and a single text
 * label. Updates reuse that stored maximum.
 */
using System;
using UnityEngine;

public class PanelTutorialProgress : PanelBase
{
	public static Action<bool, bool> OnProgressEnableEvent;

	public static Action<string, int, int> OnProgressInitEvent;

	public static Action<int> OnProgressUpdateEvent;

	public UILabel labelTitle;

	public UILabel labelCount;

	public UILabel labelProgress;

	private int progressMax;

	public override void InitializePanel()
	{
		OnProgressEnableEvent = (Action<bool, bool>)Delegate.Combine(OnProgressEnableEvent, new Action<bool, bool>(OnProgressEnable));
		OnProgressInitEvent = (Action<string, int, int>)Delegate.Combine(OnProgressInitEvent, new Action<string, int, int>(OnProgressInit));
		OnProgressUpdateEvent = (Action<int>)Delegate.Combine(OnProgressUpdateEvent, new Action<int>(OnProgressUpdate));
	}

	public override void DestroyPanel()
	{
		OnProgressEnableEvent = (Action<bool, bool>)Delegate.Remove(OnProgressEnableEvent, new Action<bool, bool>(OnProgressEnable));
		OnProgressInitEvent = (Action<string, int, int>)Delegate.Remove(OnProgressInitEvent, new Action<string, int, int>(OnProgressInit));
		OnProgressUpdateEvent = (Action<int>)Delegate.Remove(OnProgressUpdateEvent, new Action<int>(OnProgressUpdate));
	}

	private void OnProgressEnable(bool enable, bool instant)
	{
		if (enable)
		{
			Enable(instant);
		}
		else
		{
			Disable(instant);
		}
	}

	private void OnProgressInit(string title, int count, int max)
	{
		// A maximum of zero or less switches to text-only mode and leaves progressMax unchanged.
		if (max > 0)
		{
			labelTitle.text = title;
			labelCount.text = $"{count} / {max}";
			labelTitle.enabled = (labelCount.enabled = true);
			labelProgress.enabled = false;
			progressMax = max;
		}
		else
		{
			labelProgress.text = title;
			labelTitle.enabled = (labelCount.enabled = false);
			labelProgress.enabled = true;
		}
	}

	private void OnProgressUpdate(int count)
	{
		// The counter jumps to 1.25 scale and shrinks back over 0.125 s. It then reads, for
		// example, "3 / 10" with a stored maximum of 10.
		labelCount.cachedTransform.localScale = Vector3.one * 1.25f;
		TweenScale.Begin(labelCount.cachedGameObject, 0.125f, Vector3.one);
		labelCount.text = $"{count} / {progressMax}";
	}
}
