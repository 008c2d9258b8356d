/*
 * Shows one rival character's card: name, rarity frame, texture, and either a star row or a hero
 * badge. It also caches the character id for the rewards button. A character that is not new
 * appears at once, with its rewards button unless bRewardsEmpty is set. A new character is
 * revealed by a timed coroutine, during which the close label is hidden and OnButton_Close ignores
 * presses. The coroutine finishes by showing the rewards button and allowing closing again.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using I2.Loc;

public class PanelPopupRivalInfo : PopUpBase
{
	// Character
	[Header("Character")]
	public GameObject	objCharacter;
	
	public UILabel		labelName;
	public UISprite		spriteFrame;
	public UITexture	textureCharacter;
	public UIGrid		gridStars;
	public UISprite[]	spriteStars;
	public GameObject	objHero;
	public UISprite		spriteHero;

	// Info
	[Header("Info")]
	public GameObject	buttonRewards;
	public UILabel		labelClose;

	// VFXs
	[Header("VFX")]
	public ParticleSpawnner vfxNew;
	public ParticleSpawnner vfxRewards;

	// Cache
	private eCharacterNames _id;

	
	public void ShowPopup(eCharacterNames id, eRarity rarity, bool isNew, bool bRewardsEmpty = false)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);

		// Get character
		LoadCharacter(GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(id, rarity, false));

		
		// If not new
		if(!isNew)
		{
			// Show
			objCharacter.SetActive(true);

			// Show button
			if(!bRewardsEmpty)
				buttonRewards.SetActive(true);
		}
		else
		{
			labelClose.enabled			= false;
			restrictBackbutton			= true;
			// The coroutine is started by name, so renaming DelayedShowCharacter breaks this call
			// without a compile error.
			StartCoroutine("DelayedShowCharacter");
		}
	}
	private void LoadCharacter(CharacterDetails details)
	{
		// Cache
		_id									= details.CharNameEnum;

		// Info
		labelName.text						= details.NameDisplay.ToUpper();
		spriteFrame.spriteName				= PanelMenuSquadObject.GetCharacterFrame(details.CharacterRarity, true);
		spriteFrame.MakePixelPerfect();

		// Texture
		textureCharacter.mainTexture		= details.GetCharacterTexture();

		// Stars
		int stars							= details.GetCharacterStars();
		// A negative star count selects the hero badge; otherwise the first stars sprites are
		// shown. For example, 3 stars with five sprites activates indices 0 to 2 and hides 3 and
		// 4.
		if(stars >= 0)
		{
			// Set stars
			for(int i = 0; i <spriteStars.Length; i++)
			{
				spriteStars[i].cachedGameObject.SetActive(i < stars);
				spriteStars[i].spriteName	= ((int)details.OverDriveLevel > 0)? "SquadStarOverdrive" : "SquadStar";
			}
			// The hero sprite's parent object is toggled, not the sprite itself.
			spriteHero.cachedTransform.parent.gameObject.SetActive(false);
			gridStars.gameObject.SetActive(true);
			
			// Reposition
			gridStars.Reposition();
		}
		else
		{
			// Hero
			spriteHero.spriteName	= ((int)details.OverDriveLevel > 0)? "StarHeroOverdrive" : "StarHero";
			spriteHero.cachedTransform.parent.gameObject.SetActive(true);
			gridStars.gameObject.SetActive(false);
		}
	}
	// Preview new
	private IEnumerator DelayedShowCharacter()
	{
		// Reveal timeline: the card and particles appear at 0.25 s, scaling from 1.25 down to 1
		// over 0.125 s. The rewards button and closing follow at 1.0 s.
		yield return new WaitForSeconds(0.25f);

		vfxNew.PlayParticle();
		objCharacter.SetActive(true);
		// ScaleIn effect
		objCharacter.transform.localScale	= Vector3.one * 1.25f;
		TweenScale.Begin(objCharacter, 0.125f, Vector3.one);

		yield return new WaitForSeconds(0.75f);

		// Reveal rewards
		vfxRewards.PlayParticle();
		buttonRewards.SetActive(true);
		restrictBackbutton			= false;
		labelClose.enabled			= true;
	}
	// Block back
	protected override void OnButton_Close()
	{
		if(restrictBackbutton)
			return;

		base.OnButton_Close();
	}

	// Get rewards
	private void OnButton_Rewards()
	{
		// Get rewards
		Reward rewards = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentRivalChoice.GetReward(_id);
		
		// Nothing
		if(rewards == null || rewards.ItemList == null || rewards.ItemList.Count <= 0)
			return;

		// Open popup
		PopupManager.GetInstance.ActivatePopUp<PanelPopupRewards>().ShowPopup(ScriptLocalization.Get("k_STORY_SEASON_RIVAL_REWARDS"), rewards.ItemList);
	}
}
