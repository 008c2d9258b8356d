/*
 * Lists season rewards as table rows: first a row for completing the whole season list, then one
 * row per season, each showing the completion and full-completion rewards. The table is
 * repositioned and the scroll view reset only after all rows exist.
 */
using UnityEngine;

using System;

using I2.Loc;

public class PanelPopupSeasonRewards : PopUpBase
{
	[Header("Rewards")]
	public UILabel labelTitle;
	public UIPanel panelScroll;
	public UITable tableRewards;
	
	[Header("NPC")]
	public UISprite		spriteNPC;


	public void ShowPopup(string title, SeasonDataList seasonList)
	{
		// Set title
		labelTitle.text = title;

		int i;
		int count						= seasonList.Count;
	
		// Button list
		GameObject rewardsObj			= null;
		GameObject origRewardsObj		= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupSeasonRewardsObject");
		PanelPopupSeasonRewardsObject rewardsItem = null;

		// Add reward season complete
		rewardsItem				= NGUITools.AddChild(tableRewards.gameObject, origRewardsObj).GetComponent<PanelPopupSeasonRewardsObject>();
		rewardsItem.EnableRewards(ScriptLocalization.Get("k_POP_REWARDS_SEASON_TOUR_TITLE"), seasonList.m_completionReward, seasonList.m_completionReward100);

		// For each season
		for(i = 0; i < count; i++)
		{
			// Null seasons are skipped, but titles use i + 1, so season 0 is titled 1 and a
			// skipped season leaves a gap in the numbering.
			SeasonData season = seasonList.GetSeason(i);
			if(season == null)
				continue;

			// Create reward
			rewardsItem			= NGUITools.AddChild(tableRewards.gameObject, origRewardsObj).GetComponent<PanelPopupSeasonRewardsObject>();

			rewardsItem.EnableRewards(String.Format(ScriptLocalization.Get("k_POP_REWARDS_SEASON_TITLE"), (i + 1)), season.m_completionReward, season.m_completionReward100);
		}

		// Reposition
		tableRewards.Reposition();
		panelScroll.GetComponent<UIScrollView>().ResetPosition();

		// Hide big NPC if small display
		if(UIManager.LowWidth)
			spriteNPC.enabled		= false;
	}
}
