/*
 * Shows one day of a daily-reward calendar. InitReward stores and prepares the item view, then
 * calls EnableReward, which needs that item. EnableReward sets the icon, dim state, highlight,
 * claimed mark and day number from the reward's status and key, and PlayClaimAnimation dims the
 * item and animates the claimed mark.
 */
using UnityEngine;

public class PanelMenuDailyRewardObject : PanelMenuRewardObject
{
	[Header("Daily Rewards")]
	public UILabel labelDay;
	public UISprite spriteHighlight;

	public GameObject objInfo;

	public Color Day7Color = Color.green;
	public Color ActiveColor = Color.yellow;


	private RG_DailyRewards.RG_RawRewardData _reward;

	public void InitReward(PanelMenuItemObject item, int index, int indexNext, int indexFull, int row, int max,
	                       RG_DailyRewards.RG_RawRewardData reward)
	{
		_item = item;
		_item.InitItem(false);

		EnableReward(index, indexNext, indexFull, row, max, reward);
	}

	public void EnableReward(int index, int indexNext, int indexFull, int row, int max,
	                         RG_DailyRewards.RG_RawRewardData reward)
	{
		_reward = reward;
		_item.EnableItem(new ItemInfo(reward.RewardItem));

		spriteHighlight.cachedTransform.parent = _item.transform;
		
		// Claimed and locked rewards are drawn inactive; the highlight shows on an unlocked reward
		// or on the next one to claim.
		_item.Inactive = reward.status == RG_DailyRewards.RewardStatus.CLAIMED || reward.status == RG_DailyRewards.RewardStatus.LOCKED;
		spriteHighlight.enabled = reward.status == RG_DailyRewards.RewardStatus.UNLOCKED || index == indexNext;
		
		objClaimed.SetActive(reward.status == RG_DailyRewards.RewardStatus.CLAIMED);

		// Example: key "Day 14" parses to 14, a multiple of 7, so it gets Day7Color; an unlocked
		// "Day 3" gets ActiveColor. A key that does not parse leaves day at 0, which the label
		// then shows.
		string str = reward.key.Replace("Day ", string.Empty);
		int day = 0;
		if(int.TryParse(str, out day))
		{
			if(day > 0 && (day % 7) == 0)
				spriteHighlight.color = Day7Color;
			else spriteHighlight.color = reward.status == RG_DailyRewards.RewardStatus.UNLOCKED ? ActiveColor : Color.white;
		}
		else spriteHighlight.color = reward.status == RG_DailyRewards.RewardStatus.UNLOCKED ? ActiveColor : Color.white;

		labelDay.text = day.ToString();

	}

	public void PlayClaimAnimation()
	{
		_item.Inactive = true;
				
		// The mark starts at 1.5 scale and tweens back to 1 over 0.25 seconds, alongside an alpha
		// tween.
		objClaimed.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

		TweenAlpha.Begin(objClaimed, 0.5f, 1.0f, 0.0f);
		TweenScale.Begin(objClaimed, 0.25f, Vector3.one);
	}
}
