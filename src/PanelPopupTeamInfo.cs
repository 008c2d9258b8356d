/*
 * Fills a character info popup with the title, rarity frame, portrait, a star row or hero badge,
 * class icon, rating, health and power. Both ShowPopup overloads play the popup sound and call
 * LoadCharacter. The overload that takes a game mode also decides whether the swap or heal button
 * appears, then repositions the button grid.
 */
using System;
using I2.Loc;
using UnityEngine;

public class PanelPopupTeamInfo : PopUpBase
{
	public UILabel labelTitle;

	public UISprite spriteFrame;

	public UITexture textureCharacter;

	public UIGrid gridStars;

	public UISprite[] spriteStars;

	public UISprite spriteHero;

	public UISprite spriteClass;

	public UILabel labelRating;

	public UIProgressBar barHealth;

	public UILabel labelHealth;

	public UILabel labelPower;

	public UIGrid gridButtons;

	public GameObject buttonHeal;

	public GameObject buttonSwap;

	public void ShowPopup(CharacterDetails details)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
		LoadCharacter(details);
	}

	public void ShowPopup(eGameMode mode, CharacterDetails details, bool teamSelect = false)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
		LoadCharacter(details);
		// Heal is allowed by default. In alliance and PvE events it is allowed only when there is
		// no current event or that event enables heal and revive, and PvP events never allow it.
		bool flag = true;
		switch (mode)
		{
		case eGameMode.ALLIANCE_EVENT:
		case eGameMode.PVE_EVENT:
			flag = GameManager.Instance.CurrentEvent == null || GameManager.Instance.CurrentEvent.IsHealReviveEnabled;
			break;
		case eGameMode.PVP_EVENT:
			flag = false;
			break;
		}
		// During team selection only the swap button shows; otherwise the heal button shows when
		// healing is allowed.
		buttonSwap.SetActive(teamSelect);
		buttonHeal.SetActive(!teamSelect && flag);
		gridButtons.Reposition();
	}

	private void LoadCharacter(CharacterDetails details)
	{
		labelTitle.text = details.NameDisplay.ToUpper();
		spriteFrame.spriteName = PanelMenuSquadObject.GetCharacterFrame(details.CharacterRarity, true);
		spriteFrame.MakePixelPerfect();
		textureCharacter.mainTexture = details.GetCharacterTexture();
		int characterStars = details.GetCharacterStars();
		// A negative star count shows the hero badge in place of the star row. Otherwise stars
		// below the count are shown: with 3 stars and 5 sprites, indices 0 to 2 are active. An
		// overdrive level above zero switches stars and badge to their overdrive sprites.
		if (characterStars >= 0)
		{
			for (int i = 0; i < spriteStars.Length; i++)
			{
				spriteStars[i].cachedGameObject.SetActive(i < characterStars);
				spriteStars[i].spriteName = (((int)details.OverDriveLevel > 0) ? "SquadStarOverdrive" : "SquadStar");
			}
			spriteHero.cachedTransform.parent.gameObject.SetActive(false);
			gridStars.gameObject.SetActive(true);
			gridStars.Reposition();
		}
		else
		{
			spriteHero.spriteName = (((int)details.OverDriveLevel > 0) ? "StarHeroOverdrive" : "StarHero");
			spriteHero.cachedTransform.parent.gameObject.SetActive(true);
			gridStars.gameObject.SetActive(false);
		}
		int num = Mathf.CeilToInt(details.m_CharRatingClassBonus);
		labelRating.text = num.ToString();
		spriteClass.spriteName = PanelMenuSquadObject.GetTypeSprite(details.CharacterColor);
		spriteClass.MakePixelPerfect();
		// Current health is the class-bonus health times the current health factor, rounded up and
		// clamped at zero; for example, 1000 × 0.455 gives 455, shown as "455 / 1000". Without a
		// progress bar, only the maximum is shown.
		int num2 = Mathf.Max(Mathf.CeilToInt((float)details.m_HealthClassBonus * (float)details.CurrentHealthFactor), 0);
		int num3 = Mathf.CeilToInt(details.m_HealthClassBonus);
		if (barHealth != null)
		{
			barHealth.value = (float)num2 / (float)num3;
			labelHealth.text = string.Format("{0} / {1}", num2, num3);
		}
		else
		{
			labelHealth.text = string.Format("{0}", num3);
		}
		// Power shows the synergy damage rounded up, followed by the class-bonus damage minus the
		// synergy damage, each truncated to an int, in NGUI colour tags. For example, synergy
		// 120.4 and class bonus 110 give "121 [FF0000] -10"; a zero difference shows only the
		// number.
		int num4 = Mathf.CeilToInt(details.m_DamageSynergy);
		int num5 = (int)details.m_DamageClassBonus - (int)details.m_DamageSynergy;
		if (num5 == 0)
		{
			labelPower.text = num4.ToString();
		}
		else
		{
			labelPower.text = num4.ToString() + " " + ((num5 <= 0) ? ("[FF0000] -" + Mathf.Abs(num5)) : ("[00FF00] +" + Mathf.Abs(num5)));
		}
	}
}
