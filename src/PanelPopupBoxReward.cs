/*
 * Runs a two-step box reward popup on top of PanelPopupItemReward. Boxes and rewards are cached
 * statically by CacheRewards, and ShowPopup animates the boxes in. The close button then reveals
 * each box's reward, and a later press claims. stateAnim, stateReveal and stateClaim decide what a
 * press does.
 */
using System.Collections;
using BriviTec;
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupBoxReward : PanelPopupItemReward
{
	public ParticleSpawnner vfxReveal;

	private bool stateReveal;

	private static List<ItemInfo> _boxes; // is cached using CacheRewards

	private static List<ItemInfo> _rewards;// is cached using CacheRewards


	/// <summary>
	/// The lists are parallel, with box i revealing reward i. They are copied only when both are
	/// non-empty and of equal length; otherwise both caches become null and ShowPopup closes
	/// straight away.
	/// </summary>
	public static void CacheRewards(List<RewardItem> boxes, List<RewardItem> rewards)
	{
		if (boxes != null && rewards != null && boxes.Count > 0 && boxes.Count == rewards.Count)
		{
			if (_boxes == null)
			{
				_boxes = new List<ItemInfo>();
			}
			else
			{
				_boxes.Clear();
			}

			if (_rewards == null)
			{
				_rewards = new List<ItemInfo>();
			}
			else
			{
				_rewards.Clear();
			}

			for (int i = 0; i < boxes.Count; ++i)
			{
				_boxes.Add(new ItemInfo(boxes[i]));
				_rewards.Add(new ItemInfo(rewards[i]));
			}
		}
		else
		{
			_boxes = null;
			_rewards = null;
		}
	}

	public static bool CachedRewardsValid()
	{
		return _boxes != null && _rewards != null && _boxes.Count > 0 && _boxes.Count == _rewards.Count;
	}

	public void ShowPopup(string title)
	{
		if (_boxes == null || _rewards == null)
		{
			ClosePopup(true);
			return;
		}

		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);

		labelTitle.text = title;
		// The timer stays hidden, while the close label and drag collider stay off until a reveal
		// re-enables them.
		objTime.SetActive(false);
		labelClose.enabled = false;
		widgetDrag.GetComponent<Collider>().enabled = false;
		vfxReveal.InitParticle();
		navActive = UIManager.Instance.NavigationActive;
		LoadItems(_boxes, false);
	}

	protected override IEnumerator DelayedLoadItems()
	{
		stateInit = true;
		for (int i = 0; i < itemCount; ++i)
		{
			// Items start 0.075s apart, so four items take 0.3s plus the final 0.125s wait before
			// stateAnim clears.
			StartCoroutine("DelayedLoadItem", itemObjects[i].gameObject);
			yield return new WaitForSeconds(0.075f);
		}
		yield return new WaitForSeconds(0.125f);
		stateAnim = false;
		stateClaim = false;
		yield break;
	}

	private IEnumerator DelayedRevealItems()
	{
		stateReveal = (stateAnim = true);
		for (int i = 0; i < itemCount; ++i)
		{
			// Each box is replaced by the reward at the same index, with particle and sound, 0.15s
			// apart.
			itemObjects[i].EnableItem(_rewards[i]);
			vfxReveal.PlayParticle(itemObjects[i].transform.position);
			AudioManager.Instance.PlayAudio(eAudioSource.UI, "Upgrade_Level", false);
			yield return new WaitForSeconds(0.15f);
		}
		yield return new WaitForSeconds(0.125f);
		for (int i = 0; i < itemCount; ++i)
		{
			itemObjects[i].GetComponent<Collider>().enabled = true;
		}
		labelClose.enabled = true;
		widgetDrag.GetComponent<Collider>().enabled = true;
		stateAnim = false;
		stateClaim = false;
		yield break;
	}

	private IEnumerator DelayedRevealItem(GameObject obj)
	{
		// Scale starts at 0.2, tweens to 1.2 over 0.125s, then settles back to 1, with a 0.25s
		// alpha tween alongside.
		obj.transform.localScale = Vector3.one * 0.2f;
		TweenScale.Begin(obj, 0.125f, Vector3.one * 1.2f);
		TweenAlpha.Begin(obj, 0.25f, 1f, 0f);
		yield return new WaitForSeconds(0.125f);
		TweenScale.Begin(obj, 0.125f, Vector3.one);
		yield break;
	}

	private void ForceRevealItems()
	{
		// Stopping every coroutine cuts the reveal loop short. Items then get their rewards and
		// snap to full scale and alpha through zero-length tweens.
		StopAllCoroutines();
		int i = 0;
		GameObject gameObject;
		for (i = 0; i < itemObjects.Count; i++)
		{
			if (i < itemCount)
			{
				itemObjects[i].EnableItem(_rewards[i]);
			}
			gameObject = itemObjects[i].gameObject;
			gameObject.GetComponent<Collider>().enabled = true;
			TweenScale.Begin(gameObject, 0f, Vector3.one);
			TweenAlpha.Begin(gameObject, 0f, 1f, 0f);
		}
		labelClose.enabled = true;
		widgetDrag.GetComponent<Collider>().enabled = true;
		stateAnim = false;
		stateClaim = false;
	}

	protected override void OnButton_Close()
	{
		// While animating, a press skips to the end of the current step. When idle and not
		// claiming, the first press reveals and the press after the reveal claims.
		if (stateAnim)
		{
			if (stateReveal)
			{
				ForceRevealItems();
			}
			else
			{
				ForceLoadItems(false);
			}
		}
		else if (!stateClaim)
		{
			if (stateReveal)
			{
				StartCoroutine(DelayedClaimItems());
			}
			else
			{
				StartCoroutine(DelayedRevealItems());
			}
		}
	}
}
