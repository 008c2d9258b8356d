/*
 * Shows the Google Play services entry and plays a pop-up animation on a toggle widget.
 * ToggleServices restarts a coroutine that grows and fades the widget in, settles it, holds it,
 * then shrinks and fades it out; ResetServices puts the widget back in its small, transparent
 * starting state.
 */
using UnityEngine;
using System.Collections;

public class PanelMenuHomeGameServices : MonoBehaviour
{
	// ------------------------------------------------------------------------
	// VARIABLES
	// ------------------------------------------------------------------------
	private const float TIME_TWEEN = 0.3f;
	
	public UISprite spriteServices;
	public UIWidget widgetToggle;
	public UILabel labelServices;

	// ------------------------------------------------------------------------
	// FUNCTIONS
	// ------------------------------------------------------------------------
	public void InitServices()
	{
		gameObject.SetActive(true);
		if (labelServices != null)
		{
			// The label text comes from the localization table, so it follows the current
			// language.
			labelServices.text = I2.Loc.ScriptLocalization.Get("k_GOOGLE_PLAY_SERVICES");
		}
	}
	
	public void ResetServices()
	{
		widgetToggle.cachedTransform.localScale = Vector3.one * 0.1f;
		widgetToggle.alpha = 0f;
	}
	
	public void ToggleServices()
	{
		// Stopping by name before starting restarts the animation from the beginning if toggled
		// again mid-play; the string form is needed for StopCoroutine to find it.
		StopCoroutine("DelayedToggleServices");
		StartCoroutine("DelayedToggleServices");
	}

	/// <summary>
	/// Timeline: 0.3 s growing to 1.1 scale while fading in, 0.3 s settling to 1, a 1.5 s hold,
	/// then a 0.3 s shrink and fade out, with waits from Utility.WaitForRealSeconds.
	/// </summary>
	IEnumerator DelayedToggleServices()
	{
		// Set
		widgetToggle.cachedTransform.localScale = Vector3.one * 0.1f;
		widgetToggle.alpha = 0f;
		TweenScale.Begin(widgetToggle.cachedGameObject, TIME_TWEEN, Vector3.one * 1.1f).method = UITweener.Method.EaseOut;
		TweenAlpha.Begin(widgetToggle.cachedGameObject, TIME_TWEEN, 1f, 0f);
		
		yield return StartCoroutine(Utility.WaitForRealSeconds(TIME_TWEEN));
		TweenScale.Begin(widgetToggle.cachedGameObject, TIME_TWEEN, Vector3.one).method = UITweener.Method.EaseInOut;
		
		yield return StartCoroutine(Utility.WaitForRealSeconds(1.5f));
		TweenScale.Begin(widgetToggle.cachedGameObject, TIME_TWEEN, Vector3.one * 0.1f);
		TweenAlpha.Begin(widgetToggle.cachedGameObject, TIME_TWEEN, 0f, 0f);
	}
}
