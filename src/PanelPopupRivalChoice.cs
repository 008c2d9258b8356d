/*
 * Builds a list of rival choices, one row per character found in the character collection, with
 * each row holding a squad card inside its button. Choosing a row stores its index in callbackTag
 * and calls OnButton_Center. The row's rewards button opens PanelPopupRewards with the current
 * rival choice reward for that index. When exactly one character is shown, it is chosen at once
 * without user input.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

using I2.Loc;

public class PanelPopupRivalChoice : PopUpBase
{
	// Menu
	public UIGrid		gridRivals;
	
	public void ShowPopup(List<SquadInfo> info)
	{
		int i;
		int count				= 0;
		int countMax			= info.Count;
		int shownIndex			= 0;

		GameObject rivalObj		= null;
		GameObject origRivalObj	= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupRivalChoiceObject");
		GameObject squadObj		= null;
		GameObject origSquadObj	= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadListObject");

		PanelPopupRivalChoiceObject rivalItem = null;
		PanelMenuSquadObject squadItem = null;

		CharacterDetails character = null;


		// For all characters
		for(i = 0; i < countMax; i++)
		{
			// Get character
			character = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(info[i].ID, info[i].Rarity, true);
			// Characters missing from the collection are skipped, but later rows keep their index
			// i into info, so callbacks always refer back to the list position.
			if(character == null)
				continue;

			// Set character info
			character.InitCharacterDetailsForRankAndLevel(0, 0, 1.0f, 0);

			// Create rival choice object
			rivalItem = NGUITools.AddChild(gridRivals.gameObject, origRivalObj).GetComponent<PanelPopupRivalChoiceObject>();
			squadItem = NGUITools.AddChild(rivalItem.buttonRival, origSquadObj).GetComponent<PanelMenuSquadObject>();

			squadItem.InitSquad(info[i].ID, info[i].Rarity, false);
			squadItem.EnableSquadInfo(character);
			// The last flag hides the "or" label on the final entry of info.
			rivalItem.Init(i, OnSelectRival, OnRewardRival, i == countMax - 1);

			// Show and increment count
			shownIndex = i;
			count++;;
		}

		// If there was just 1 character
		if(count == 1)
			OnSelectRival(shownIndex);
	}

	private void OnSelectRival(int index)
	{
		callbackTag = index.ToString();
		OnButton_Center();
	}
	private void OnRewardRival(int index)
	{
		// Get rewards
		Reward rewards = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentRivalChoice.GetReward(index);
		
		// Nothing
		if(rewards == null || rewards.ItemList == null || rewards.ItemList.Count <= 0)
			return;

		// Open popup
		PopupManager.GetInstance.ActivatePopUp<PanelPopupRewards>().ShowPopup(ScriptLocalization.Get("k_STORY_SEASON_RIVAL_REWARDS"), rewards.ItemList);
	}
}
