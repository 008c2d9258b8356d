/*
 * Fills one season row with two reward grids and hides the whole row when both are empty. Both
 * backgrounds are sized to the fuller grid so the two columns match in height.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;


public class PanelPopupSeasonRewardsObject : MonoBehaviour
{
	[Header("Base")]
	public UILabel		labelTitle;

	[Header("Complete")]
	public GameObject	objComplete;
	public UIGrid		gridComplete;
	public UISprite		spriteCompleteBkg;

	[Header("Complete Full")]
	public GameObject	objCompleteFull;
	public UIGrid		gridCompleteFull;
	public UISprite		spriteCompleteFullBkg;

	public void EnableRewards(string title, Reward rewardsComplete, Reward rewardsCompleteFull)
	{
		// Set title
		labelTitle.text					= title;

		// Load rewards
		int countComplete				= LoadRewards(gridComplete, (rewardsComplete == null)? null : rewardsComplete.ItemList);
		int countCompleteFull			= LoadRewards(gridCompleteFull, (rewardsCompleteFull == null)? null : rewardsCompleteFull.ItemList);

		// Enable if not empty
		if(countComplete == 0 && countCompleteFull == 0)
		{
			this.gameObject.SetActive(false);
			return;
		}

		// Set background size - (number of rewards / max by line) * item height
		int height						= 64 + Mathf.CeilToInt((float)Mathf.Max(countComplete, countCompleteFull) / (float)gridComplete.maxPerLine) * 212;
		// Height is 64 plus 212 per row of the fuller grid, using gridComplete's maxPerLine for
		// both. For example, 5 and 3 items with 4 per line give 64 + 2 * 212 = 488.
		spriteCompleteBkg.height		= spriteCompleteFullBkg.height = height;
	}
	/// <summary>
	/// Instantiates one item per reward, unsorted, and returns the count. A null list adds nothing
	/// and returns 0, though the grid is still repositioned.
	/// </summary>
	private int LoadRewards(UIGrid grid, List<RewardItem> rewards)
	{
		int i;
		int resultsMax			= 0;
		int rewardCount			= (rewards == null)? 0 : rewards.Count;

		GameObject rewardObj	= null;
		GameObject origRewardObj= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		PanelMenuItemObject rewardItem = null;		

		for(i = 0; i < rewardCount; i++)
		{
			// Create reward
			rewardItem	= NGUITools.AddChild(grid.gameObject, origRewardObj).GetComponent<PanelMenuItemObject>();

			rewardItem.InitItem(false);
			rewardItem.EnableItem(new ItemInfo(rewards[i]));

			resultsMax++;
		}

		grid.Reposition();
		return resultsMax;
	}
}
