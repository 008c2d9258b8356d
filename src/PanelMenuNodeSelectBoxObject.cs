/*
 * Shows the player's reward box count and animates a newly won box flying from a map node into
 * that count. SetRewardBoxes sets the count without animation and hides the box at zero or below.
 * AddRewardBox places a flying label and icon above the node and restarts the flight coroutine,
 * which updates the count to the new total only on arrival. TweenActive reports whether a flight
 * is still running, and InitBox prepares the collect effect that plays when the box arrives.
 */
using UnityEngine;
using System.Collections;

public class PanelMenuNodeSelectBoxObject : MonoBehaviour
{
	public UILabel labelCount;
	public GameObject objTween;
	public UILabel labelTween;
	public UISprite spriteTween;
	public ParticleSpawnner vfxCollect;

	bool tweenActive;

	#region --- PROPERTIES ---

	public bool TweenActive
	{
		get
		{
			return tweenActive;
		}
	}

	#endregion

	#region --- PUBLIC METHODS ---

	public void InitBox()
	{
		vfxCollect.InitParticle();
	}

	public void SetRewardBoxes(int count)
	{
		labelCount.text = string.Format("x{0}", count);

		objTween.SetActive(false);
		// A zero-duration alpha tween makes the flying object transparent at once.
		TweenAlpha.Begin(objTween, 0, 0, 0f);

		if (count <= 0)
		{
			gameObject.SetActive(false);
			TweenAlpha.Begin(gameObject, 0, 0, 0);
		}
	}

	public void AddRewardBox(PanelMenuNodeSelectObject nodeObj, eTierType tier, int amt, int total)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			TweenAlpha.Begin(gameObject, .5f, 1, 0);
		}

		// Converts the node's world position into this object's local space and lifts it 64 units,
		// so the flight starts above the node.
		Vector3 nodePos = transform.InverseTransformPoint(nodeObj.transform.position) + new Vector3(0, 64f);

		objTween.transform.localPosition = nodePos;
		labelTween.text = string.Format("x{0}", amt);
		spriteTween.spriteName = PanelMenuItemObject.GetIcon(eItemCategory.REWARD_BOX, (int)tier);
		spriteTween.MakePixelPerfect();

		// Restarting by name drops any flight still in progress, and the new total replaces the
		// old one.
		StopCoroutine("DelayedAddRewardBox");
		StartCoroutine("DelayedAddRewardBox", total);
	}

	IEnumerator DelayedAddRewardBox(int total)
	{
		objTween.SetActive(true);
		objTween.transform.localScale = Vector3.one;
		tweenActive = true;

		// Waits a frame so that printedSize reflects the new label text.
		yield return new WaitForEndOfFrame();

		// Centers the label and icon as a pair: a label width of 40 and a sprite width of 60 give
		// 120, which places the label at 60 and the icon at -60.
		float width = labelTween.printedSize.x + spriteTween.width + 20;

		labelTween.cachedTransform.localPosition = new Vector3(width / 2, 0);
		spriteTween.cachedTransform.localPosition = new Vector3(-width / 2, 6);

		objTween.transform.localScale = Vector3.one * .2f;

		TweenPosition.Begin(objTween, .5f, objTween.transform.localPosition + new Vector3(0, 96f)).method = UITweener.Method.EaseInOut;
		TweenAlpha.Begin(objTween, .25f, 1, 0);
		TweenScale.Begin(objTween, .25f, Vector3.one);

		yield return new WaitForSeconds(.75f);

		// Targets the count label's world position, and the true flag makes the tween use world
		// space.
		TweenPosition.Begin(objTween, .5f, labelCount.cachedTransform.position, true).method = UITweener.Method.EaseIn;
		TweenScale.Begin(objTween, .5f, Vector3.one * .2f);
		TweenAlpha.Begin(objTween, .5f, 0, 0);

		yield return new WaitForSeconds(.5f);

		vfxCollect.PlayParticle();

		// The count changes only after the effect plays, so it updates when the box arrives.
		labelCount.text = string.Format("x{0}", total);
		tweenActive = false;
	}

	#endregion

	#region --- HANDLER METHODS ---

	void OnButton_Select()
	{
	}

	#endregion
}
