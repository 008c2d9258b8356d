/*
 * Turns a league event into display data. Copy_1 reads the name, description, required level,
 * extra info pairs, cost, currency icon and image path from the event, and the text properties
 * format time, status and progress for the view. Properties that depend on time read the league's
 * remaining time live from the stored event data rather than from the copied timeLeft.
 */
using System;
using System.Extension;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

[Serializable]
public class UIEvent
{
	public string name;

	public string description;

	public string Extra_1_Header = string.Empty;

	public string Extra_1_Des = string.Empty;

	public string Extra_2_Header = string.Empty;

	public string Extra_2_Des = string.Empty;

	public int requiredLevel;

	public string difficulty;

	public int amount;

	public string amountCurrency;

	public string icon;

	public string entryCurrencyIcon;

	public int characterRating;

	public float timeLeft;

	public float progression;

	public EventData eventData
	{
		get;
		set;
	}

	public float alpha
	{
		get
		{
			// Events whose league time has run out are drawn half transparent; without event data,
			// the item stays fully opaque.
			return (!eventData.isNotNull()) ? 1f : ((eventData.league.timeRemaining <= 0.0) ? 0.5f : 1f);
		}
	}

	public float percentage
	{
		get
		{
			return (!eventData.isNotNull()) ? 0f : eventData.Progress;
		}
	}

	public string timeLeftTxt
	{
		get
		{
			// Reading this property also overwrites timeLeft with the live remaining time.
			timeLeft = ((!eventData.isNotNull()) ? 0f : ((float)eventData.league.timeRemaining));
			return ("Time Left:" + timeLeft.ToTime((TimeSpan t) => string.Format("{0:D2} D: {1:D2} : {2:D2} : {3:D2}", t.Days, t.Hours, t.Minutes, t.Seconds)));
		}
	}

	public string timeLeftF1Txt
	{
		get
		{
			if (eventData.isNotNull())
			{
				if ((long)eventData.league.timeRemaining <= 0L)
				{
					return "EVENT ENDED";
				}
				return BriviTec.BriviTecMultiplayer.FormattedTime((long)eventData.league.timeRemaining);
			}
			return string.Empty;
		}
	}

	public string timestatusTxt
	{
		get
		{
			string result = "EVENT ENDED";
			// Reads eventData with no presence check, so eventData must be set first. Any status
			// other than upcoming or started shows the ended text.
			if (eventData.league.Status == BriviTec.BriviTecMultiplayer.RG_LeagueStatus.UpComing)
			{
				result = "STARTS IN : " + BriviTec.BriviTecMultiplayer.FormattedTime((long)eventData.league.timeRemaining);
			}
			else if (eventData.league.Status == BriviTec.BriviTecMultiplayer.RG_LeagueStatus.Started)
			{
				result = "ENDS IN : " + BriviTec.BriviTecMultiplayer.FormattedTime((long)eventData.league.timeRemaining);
			}
			return result;
		}
	}

	public string entryTxt
	{
		get
		{
			return "Entry:" + amount;
		}
	}

	public string characterRatingTXT
	{
		get
		{
			return "CHARACTER RATING: " + characterRating;
		}
	}

	public string reqiredLevelTxt
	{
		get
		{
			return Extra_1_Header + " : " + Extra_1_Des;
		}
	}

	public string difficultyTxt
	{
		get
		{
			return Extra_2_Header + " : " + Extra_2_Des;
		}
	}

	public string costTxt
	{
		get
		{
			return "COST:" + amount;
		}
	}

	public string percentTxt
	{
		get
		{
			// Clamps progress to the range 0 to 1 and rounds it to a whole percent, so 0.456 shows
			// '46 %'.
			return Mathf.Round(Mathf.Clamp01(progression) * 100f) + " %";
		}
	}

	public void Copy(EventData eventData)
	{
		name = eventData.league.name;
		requiredLevel = 7;
		difficulty = "Easy";
		amount = 20;
		timeLeft = (float)eventData.league.timeRemaining;
		this.eventData = eventData;
	}

	/// <summary>
	/// Copies the plain fields only; eventData and the Extra_ header and text pairs are not copied.
	/// </summary>
	public void Copy(UIEvent obj)
	{
		name = obj.name;
		description = obj.description;
		requiredLevel = obj.requiredLevel;
		difficulty = obj.difficulty;
		amount = obj.amount;
		amountCurrency = obj.amountCurrency;
		icon = obj.icon;
		entryCurrencyIcon = obj.entryCurrencyIcon;
		characterRating = obj.characterRating;
		timeLeft = obj.timeLeft;
		progression = obj.progression;
	}

	public void Copy_1(EventData eventData)
	{
		name = eventData.league.name;
		description = eventData.league.description;
		// Requires at least one eligibility config whose data holds a 'value' entry that converts
		// to an int.
		requiredLevel = Convert.ToInt32(eventData.league.eligiblityConfigs[0].data["value"]);
		difficulty = "EASY";
		int num = 0;
		foreach (KeyValuePair<string, object> keyValuePair in eventData.extra)
		{
			// The first extra entry fills the first header and text pair, and each later entry
			// overwrites the second pair, so with three entries the third one is shown.
			if (num == 0)
			{
				Extra_1_Header = keyValuePair.Key;
				// A value that is not a string becomes null.
				Extra_1_Des = (keyValuePair.Value as string);
				num++;
			}
			else
			{
				Extra_2_Header = keyValuePair.Key;
				Extra_2_Des = (keyValuePair.Value as string);
			}
		}
		amount = 20;
		progression = eventData.Progress;
		if (eventData.modeData != null)
		{
			if (eventData.modeData.costType == NorneRex.eCurrency.Cash)
			{
				entryCurrencyIcon = "Gem";
			}
			else
			{
				entryCurrencyIcon = "Gold";
			}
			// When mode data exists, its cost replaces the default amount of 20, and cash costs
			// get the gem icon.
			amount = eventData.modeData.cost;
		}
		timeLeft = (float)eventData.league.timeRemaining;
		icon = "eventcards/" + ((eventData.modeData != null && !string.IsNullOrEmpty(eventData.modeData.iconName)) ? eventData.modeData.iconName : "widow_leagueImage");
		this.eventData = eventData;
	}
}
