/*
 * Fills the player and opponent info panels on the pre-fight versus screen. SelectVersusInfo
 * writes the shared labels: class advantage, stars or hero marker, rating, health, power and name.
 * The tag flag skips the advantage, class, star and rating widgets. SelectVersusInfoSingle adds
 * boost badges and one stat line that cycles through level, rank, crit chance, crit damage and
 * special. PanelMenuSquadSelectVersusObject keeps both characters' details, fills both panels, and
 * every TIME_STAT seconds advances both stat lines together with a fade. The ability buttons open
 * popups for whichever details are stored.
 */
using UnityEngine;
using System.Collections;

using CodeStage.AntiCheat.ObscuredTypes;

using I2.Loc;

[System.Serializable]
public class SelectVersusInfo
{
	public enum eInfoStatState
	{
		LEVEL,
		RANK,
		CRITICAL_CHANCE,
		CRITICAL_DAMAGE,
		SPECIAL,
		MAX
	}

	public UISprite spriteAdvantage;
	public UISprite spriteAdvantageGlow;
	public UILabel labelAdvantage;
	public UILabel labelRating;
	public UISprite spriteClass;

	public UIProgressBar barHealth;
	public UILabel labelHealth;
	public UILabel labelPower;
	public UILabel labelName1;
	public UILabel labelName2;

	public GameObject objStars;
	public UISprite[] spriteStars;

	public GameObject objHero;
	public UISprite spriteHero;

	public virtual void SetInfo (CharacterDetails details, int advantage, bool tag)
	{
		// Null details draw the unknown "???" state instead.
		if (details == null)
		{
			SetInfo (tag);

			return;
		}
		
		int stars = details.GetCharacterStars ();
		
		// A health factor above 0.99 snaps to full. For example, a max of 1000 with a factor of
		// 0.995 shows 1000 / 1000 rather than 995.
		float healthPercent = details.CurrentHealthFactor > 0.99f ? 1f : (float)details.CurrentHealthFactor;
		int health = Mathf.Max (Mathf.CeilToInt (details.m_HealthClassBonus * healthPercent), 0);
		
		// Keeps the shown health between 0 and the rounded-up maximum, so the bar value stays
		// within 0 to 1.
		health = Mathf.Min (health, Mathf.CeilToInt (details.m_HealthClassBonus));

		if (!tag)
		{
			// Only 1, -1 and 0 are handled. Any other value leaves the advantage widgets as they
			// were.
			switch (advantage)
			{
				case 1:
				{
					spriteAdvantage.MakePixelPerfect ();
					spriteAdvantage.enabled = labelAdvantage.enabled = spriteAdvantageGlow.enabled = true;

					spriteAdvantage.spriteName = "ClassAdvantageUp";
					spriteAdvantage.color = Color.green;
					spriteAdvantageGlow.color = Color.green;
					break;
				}
				case -1:
				{
					spriteAdvantage.MakePixelPerfect ();
					spriteAdvantage.enabled = true;

					labelAdvantage.enabled = spriteAdvantageGlow.enabled = false;

					spriteAdvantage.spriteName = "ClassAdvantageDown";
					spriteAdvantage.color = Color.red;
					break;
				}
				case 0:
					spriteAdvantage.enabled = labelAdvantage.enabled = spriteAdvantageGlow.enabled = false;
					break;
			}

			spriteClass.spriteName = PanelMenuSquadObject.GetTypeSprite (details.CharacterColor);
			spriteClass.MakePixelPerfect ();
			spriteClass.enabled = true;

			// A star count of -1 or less shows the hero marker instead of stars. In both cases an
			// overdrive level above 0 selects the overdrive sprite.
			if (stars > -1)
			{
				for (int i = 0; i < spriteStars.Length; i++)
				{
					spriteStars[i].spriteName = (int)details.OverDriveLevel > 0 ? "SquadStarOverdrive" : "SquadStar";
					spriteStars[i].cachedGameObject.SetActive (i < stars);
					spriteStars[i].MakePixelPerfect();
				}

				objStars.SetActive (true);
				objHero.SetActive (false);
			}
			else
			{
				spriteHero.spriteName = (int)details.OverDriveLevel > 0 ? "StarHeroOverdrive" : "StarHero";

				objStars.SetActive (false);
				objHero.SetActive (true);
			}

			int rating = Mathf.CeilToInt (details.m_CharRatingClassBonus);
			labelRating.text = rating.ToString ();
		}

		barHealth.value = (float)health / (float)Mathf.CeilToInt (details.m_HealthClassBonus);
		labelHealth.text = health + " / " + Mathf.CeilToInt (details.m_HealthClassBonus);

		int power = Mathf.CeilToInt (details.m_DamageSynergy);
		// The difference is the class bonus damage minus the synergy damage, each rounded up. For
		// example, synergy damage 120.2 and class bonus 130 give "121 [00FF00] +9", using NGUI
		// colour markup. Equal values show only the number.
		int powerClassDifference = Mathf.CeilToInt (details.m_DamageClassBonus) - Mathf.CeilToInt (details.m_DamageSynergy);
		labelPower.text = (powerClassDifference == 0) ? power.ToString () : power.ToString () + " " + ((powerClassDifference > 0) ? "[00FF00] +" + Mathf.Abs (powerClassDifference) : "[FF0000] -" + Mathf.Abs (powerClassDifference));

		// A second name label, when assigned, splits the first and last names. Otherwise one label
		// shows the full display name.
		if (labelName2 != null )
		{
			labelName1.text = details.GetLocalizedFirstName.ToUpper ();
			labelName2.text = details.GetLocalizedLastName.ToUpper ();
		}
		else
		{
			labelName1.text = details.NameDisplay.ToUpper ();
		}
	}

	public void SetInfo (bool tag)
	{
		// In tag mode only health, power and name are cleared. The widgets that tag mode skips are
		// left untouched.
		if (!tag)
		{
			labelRating.text = "???";
			
			spriteClass.enabled = false;
			spriteAdvantage.enabled = spriteAdvantageGlow.enabled = false;
			
			for (int i = 0; i < spriteStars.Length; i++)
			{
				spriteStars [i].spriteName = "SquadStarDisabled";
				spriteStars [i].MakePixelPerfect ();
			}
			
			objStars.SetActive (true);
			objHero.SetActive (false);
		}

		barHealth.Set (0, false);
		labelHealth.text = string.Empty;
		labelPower.text = string.Empty;
		
		if (labelName2 != null)
		{
			labelName1.text = string.Empty;
			// With two labels, "???" goes in the second one and the first is blanked.
			labelName2.text = "???";
		}
		else
			labelName1.text = "???";
	}
}

[System.Serializable]
public class SelectVersusInfoSingle : SelectVersusInfo
{
	[Header ("Single")]
	public UIWidget widgetStat;
	public UILabel labelStatTitle;
	public UILabel labelStat;

	public UIGrid gridBonus;
	
	public PanelMenuSquadSelectVersusBonusObject bonusHealth;
	public PanelMenuSquadSelectVersusBonusObject bonusDamage;
	public PanelMenuSquadSelectVersusBonusObject bonusXP;
	public PanelMenuSquadSelectVersusBonusObject bonusClass;
	public PanelMenuSquadSelectVersusBonusObject bonusSuper;

	eInfoStatState _statState;

	#region PROPERTIES

	public eInfoStatState StatState
	{
		get { return _statState; }
		set { _statState = value; }
	}

	#endregion

	public void ToggleBadges (CharacterDetails details, bool player)
	{
		// The player's badges come from active inventory boosts and are then repositioned in the
		// grid. An opponent gets only the health and damage badges, driven by its override flags,
		// and nothing changes when its details are null.
		if (player)
		{
			bonusHealth.EnableBadge (GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType (eBoostType.HP_BOOST));
			bonusDamage.EnableBadge (GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType (eBoostType.ATK_BOOST));
			bonusXP.EnableBadge (GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType (eBoostType.XP_BOOST));
			bonusClass.EnableBadge (GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveClassBoost (details));
			bonusSuper.EnableBadge (GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveSuperBoost (details));

			gridBonus.Reposition ();
		}
		else if (details != null)
		{
			bonusHealth.EnableBadge (details.HealthOverride);
			bonusDamage.EnableBadge (details.DamageOverride);
		}
	}

	public void ToggleStat (CharacterDetails details, bool increase)
	{
		if (labelStatTitle == null || labelStat == null)
			return;

		// With increase set, the state advances by one and wraps from SPECIAL back to LEVEL.
		// Without it, the current state is redrawn.
		if(increase)
		{
			_statState++;
			if(_statState == eInfoStatState.MAX)
				_statState = eInfoStatState.LEVEL;
		}

		switch (_statState)
		{
			case eInfoStatState.LEVEL: 
				labelStatTitle.text = ScriptLocalization.Get ("k_SQUAD_STAT_LEVEL");
				// Shows the level within the current rank, counting from 1. For example, level
				// index 4 in a rank of 20 levels shows "5/20".
				labelStat.text = (details != null) ? string.Format ("{0}/{1}", (int)details.CurrentLevel + 1, details.CharRankList [(int)details.CurrentRank].LevelList.Count) : "???";
				break;
			case eInfoStatState.RANK: 
				labelStatTitle.text = ScriptLocalization.Get ("k_SQUAD_STAT_RANK");
				labelStat.text = (details != null) ? string.Format ("{0}/{1}", (int)details.CurrentRank + 1, details.CharRankList.Count) : "???";
				break;
			case eInfoStatState.CRITICAL_CHANCE: 
				labelStatTitle.text = ScriptLocalization.Get ("k_SQUAD_STAT_CRIT_CHANCE");
				// The chance is stored as a fraction and shown as a percentage with up to two
				// decimals. For example, 0.125 shows as "12.5%".
				labelStat.text = (details != null) ? string.Format ("{0}%", string.Format ("{0:0.##}", details.m_CritPercentClassBonus * 100.0f)) : "???";
				break;
			case eInfoStatState.CRITICAL_DAMAGE: 
				labelStatTitle.text = ScriptLocalization.Get ("k_SQUAD_STAT_CRIT_DAMAGE");
				labelStat.text = (details != null) ? string.Format ("x{0}", string.Format ("{0:0.##}", details.m_CritDamageClassBonus)) : "???";
				break;
			case eInfoStatState.SPECIAL: 
				labelStatTitle.text = ScriptLocalization.Get ("k_SQUAD_STAT_SPECIAL");
				// Shown as a multiplier on top of 1. For example, an energy gain bonus of 0.25
				// shows as "x1.25".
				labelStat.text = (details != null) ? string.Format ("x{0}", string.Format ("{0:0.##}", 1.0f + details.m_EnergyGainClassBonus)) : "???";
				break;
		}
	}
}

public class PanelMenuSquadSelectVersusObject : MonoBehaviour
{
	/// <summary>
	/// Number of seconds between stat line changes.
	/// </summary>
	const float TIME_STAT = 4.0f;

	public SelectVersusInfoSingle infoPlayer;
	public SelectVersusInfoSingle infoOpponent;

	float statTimer;
	
	CharacterDetails playerDetails;
	CharacterDetails oppDetails;

	#region INFO

	public void EnableVersus (CharacterDetails player, int playerAdv, CharacterDetails opp, int oppAdv)
	{
		playerDetails = player; oppDetails = opp;

		infoPlayer.SetInfo (playerDetails, playerAdv, false);
		infoOpponent.SetInfo (oppDetails, oppAdv, false);

		infoPlayer.ToggleBadges (player, true);
		infoOpponent.ToggleBadges (opp, false);

		// Restarting the timer and setting both panels to LEVEL keeps the two stat lines in step
		// for the rest of the cycle.
		statTimer = TIME_STAT;

		infoPlayer.StatState = infoOpponent.StatState = SelectVersusInfo.eInfoStatState.LEVEL;

		infoPlayer.ToggleStat (playerDetails, false);
		infoOpponent.ToggleStat (oppDetails, false);

		// A zero duration makes the stat widgets fully visible at once, in case a fade was cut off
		// partway.
		TweenAlpha.Begin (infoPlayer.widgetStat.cachedGameObject, 0, 1, 0);
		TweenAlpha.Begin (infoOpponent.widgetStat.cachedGameObject, 0, 1, 0);
	}

	/// <summary>
	/// Unlike EnableVersus, this does not reset the stat state or timer, so the panel keeps showing
	/// whichever stat is current.
	/// </summary>
	public virtual void EnablePlayer (CharacterDetails details, int adv)
	{
		playerDetails = details;

		infoPlayer.SetInfo (details, adv, false);
		infoPlayer.ToggleStat (details, false);
		infoPlayer.ToggleBadges (details, true);
	}

	public virtual void EnableEnemy (CharacterDetails details, int adv)
	{
		oppDetails = details;

		infoOpponent.SetInfo (details, adv, false);
		infoOpponent.ToggleStat (details, false);
		infoOpponent.ToggleBadges (details, false);
	}

	void LateUpdate ()
	{
		statTimer -= Time.deltaTime;

		if(statTimer <= 0)
		{
			// Unity can start a coroutine only on an active GameObject, so an inactive one
			// switches stats immediately without the fade.
			if (gameObject.activeInHierarchy)
				StartCoroutine ("DelayedToggleStat");
			else
			{
				infoPlayer.ToggleStat(playerDetails, true);
				infoOpponent.ToggleStat(oppDetails, true);
			}
			
			// Reset straight away, so the next cycle is timed from now and not from the end of the
			// 0.5 second fade.
			statTimer = TIME_STAT;
		}
	}

	IEnumerator DelayedToggleStat ()
	{
		// Fades out over 0.5 seconds and swaps the text while the line is invisible, then fades it
		// back in over another 0.5 seconds.
		TweenAlpha.Begin (infoPlayer.widgetStat.cachedGameObject, 0.5f, 0, 0);
		TweenAlpha.Begin (infoOpponent.widgetStat.cachedGameObject, 0.5f, 0, 0);
		
		yield return new WaitForSeconds (0.5f);
		
		infoPlayer.ToggleStat(playerDetails, true);
		infoOpponent.ToggleStat(oppDetails, true);
		
		TweenAlpha.Begin (infoPlayer.widgetStat.cachedGameObject, 0.5f, 1, 0);
		TweenAlpha.Begin (infoOpponent.widgetStat.cachedGameObject, 0.5f, 1, 0);
	}

	void OnButton_ClassAdvantage ()
	{
		PopupManager.GetInstance.ActivatePopUp<PopUpBase> ("PanelPopupClassAdvantage", string.Empty, null);
	}

	void OnButton_AbilityPlayer ()
	{
		if (playerDetails != null)
			PopupManager.GetInstance.ActivatePopUp<PanelPopUpAbility> ("PanelPopUpAbility", string.Empty, null).ShowPopup (playerDetails);
	}

	void OnButton_AbilityOpponent ()
	{
		if (oppDetails != null)
			PopupManager.GetInstance.ActivatePopUp<PanelPopUpAbility> ("PanelPopUpAbility", string.Empty, null).ShowPopup (oppDetails);
	}

	#endregion
}
