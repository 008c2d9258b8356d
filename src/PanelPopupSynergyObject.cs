/*
 * Fills one synergy entry in a popup. A localized description template is picked from the
 * synergy's stat type, and the frame, portrait and labels are tinted depending on whether the
 * synergy is active. The portrait is then laid out from a character's details; when none are
 * passed, EnableSynergy asks the warehouse's character collection for a character matching the
 * synergy's enabling character name. EnableSynergy shows the entry and DisableSynergy hides it.
 */
using System;
using I2.Loc;
using UnityEngine;

public class PanelPopupSynergyObject : MonoBehaviour
{
	public UIWidget widgetCharacter;

	public UITexture textureCharacter;

	public UISprite spriteFrame;

	public UILabel labelCharacter;

	public UILabel labelDescription;

	public UISprite[] spriteStars;

	/// <summary>
	/// Maps the synergy's stat type to a localization key; a stat type with no case yields an empty
	/// template, so the description text ends up empty.
	/// </summary>
	private static string GetSynergyDesc(SynergyConfig synergy)
	{
		switch (synergy.m_SynergyData.m_eStatType)
		{
		case eCharStatTypeID.Health:
			return ScriptLocalization.Get("k_HEALTH_STAT_SYNERGY");
		case eCharStatTypeID.Damage:
			return ScriptLocalization.Get("k_DAMAGE_SYNERGY");
		case eCharStatTypeID.CriticalPerc:
			return ScriptLocalization.Get("k_CRITICAL_PROB_SYNERGY");
		case eCharStatTypeID.CriticalDamage:
			return ScriptLocalization.Get("k_CRITICAL_DAMAGE_SYNERGY");
		case eCharStatTypeID.EnergyGain:
			return ScriptLocalization.Get("k_ENERGYGAIN_SYNERGY");
		case eCharStatTypeID.BlockPrevent:
			return ScriptLocalization.Get("k_BLOCK_PREVENT_SYNERGY");
		default:
			return string.Empty;
		}
	}

	public void EnableSynergy(SynergyConfig synergy, string name, bool active, CharacterDetails details = null)
	{
		if (details == null)
		{
			details = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterOfLowestRarityForSynergy(synergy.m_Requirements.m_eEnablingCharName);
		}
		// Inactive entries get a dark grey tint (0.25 per colour channel, full opacity) and
		// half-alpha labels, while active ones stay white at full alpha.
		Color value = (active ? Color.white : new Color(0.25f, 0.25f, 0.25f, 1f));
		spriteFrame.color = value;
		textureCharacter.color = value;
		float num = (active ? 1f : 0.5f);
		labelDescription.alpha = num;
		labelCharacter.alpha = num;
		textureCharacter.mainTexture = details.GetCharacterTexture();
		// The texture is switched to Simple while MakePixelPerfect sizes it, then set back to
		// Advanced.
		textureCharacter.type = UIBasicSprite.Type.Simple;
		textureCharacter.cachedTransform.localPosition = PanelMenuSquadObject.GetCharacterPosition(details.CharNameEnum, details.CharacterRarity, false);
		textureCharacter.MakePixelPerfect();
		textureCharacter.type = UIBasicSprite.Type.Advanced;
		spriteFrame.spriteName = PanelMenuSquadObject.GetCharacterFrame(details.CharacterRarity, false);
		spriteFrame.MakePixelPerfect();
		labelCharacter.text = details.NameDisplay.ToUpper();
		// In the localized template, {0} receives the character's display name and {1} the
		// synergy's stat boost.
		labelDescription.text = string.Format(GetSynergyDesc(synergy), details.NameDisplay, synergy.m_SynergyData.m_fStatBoost);
		// Every star sprite is hidden, so a synergy entry never shows stars.
		for (int i = 0; i < spriteStars.Length; i++)
		{
			spriteStars[i].cachedGameObject.SetActive(false);
		}
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
	}

	public void DisableSynergy()
	{
		if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(false);
		}
	}
}
