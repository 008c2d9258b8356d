/*
 * Reads ad-monetization thresholds once, when the singleton is first built by Instance or Init,
 * and checks the player's data against them. The constructor looks for
 * GameManager.Instance.m_countryCode in three country tiers, and separately in three interstitial
 * tiers. It appends the matching tier suffix to the variable names for minimum install days and
 * XP; with no match, the unsuffixed names are read. The check methods compare install age, XP
 * level, time since startup, time since the last rewarded ad and total spend against these cached
 * values. Variable changes made after construction are therefore not seen. GetAdMonetizationItem
 * is the exception: it reads its placement variable on every call.
 */
using System;
using UnityEngine;

public class AdMonetizationVariables
{
	/// <summary>
	/// Minimum whole calendar days since install before IsValidInstallDays passes, read from the
	/// tier-suffixed variable.
	/// </summary>
	private int m_reqInstallDays;

	private int m_reqXP;

	private int m_launchDelayMins;

	private int m_interstitialDelayOnAdRewardMins;

	/// <summary>
	/// Seconds timestamp that canShowAdAfterRewarded compares with GameManager.TimeInSeconds;
	/// nothing in this class assigns it, so it stays 0 until another class does.
	/// </summary>
	public long m_rewardedAdDisplayTime;

	/// <summary>
	/// Inclusive spend bounds parsed from a "min-max" string; both stay 0 when the variable is
	/// empty.
	/// </summary>
	private int dolphin_min_value;

	private int dolphin_max_value;

	private int m_reqInstallDays_Interstitial;

	private int m_FreeGoldSpendLimit;

	private static AdMonetizationVariables instance;

	private AdMonetizationVariables()
	{
		string text = string.Empty;
		// Tiers are tried in order 1 to 3 and the first tier whose comma list contains the country
		// code wins, so a code listed in both TIER1 and TIER2 gives "_TIER1".
		for (int i = 1; i <= 3; i++)
		{
			string variableValue = ZalreLia.PluginsManager.GetVariableValue("COUNTRY_TIER" + i);
			if (!string.IsNullOrEmpty(variableValue))
			{
				string[] array = variableValue.Trim().Split(new char[]
				{
					','
				});
				if (array != null)
				{
					for (int j = 0; j < array.Length; j++)
					{
						if (!string.IsNullOrEmpty(array[j]) && Utility.Equals(GameManager.Instance.m_countryCode, array[j]))
						{
							text = "_TIER" + i;
							break;
						}
					}
				}
				// The inner break only leaves the entry loop, so this break stops the tier loop
				// once a match is found.
				if (!string.IsNullOrEmpty(text))
				{
					break;
				}
			}
		}
		string text2 = string.Empty;
		for (int k = 1; k <= 3; k++)
		{
			string variableValue2 = ZalreLia.PluginsManager.GetVariableValue("INTERSTITIAL_COUNTRY_TIER" + k);
			if (!string.IsNullOrEmpty(variableValue2))
			{
				string[] array2 = variableValue2.Trim().Split(new char[]
				{
					','
				});
				if (array2 != null)
				{
					for (int l = 0; l < array2.Length; l++)
					{
						if (!string.IsNullOrEmpty(array2[l]) && Utility.Equals(GameManager.Instance.m_countryCode, array2[l]))
						{
							text2 = "_TIER" + k;
							break;
						}
					}
				}
				if (!string.IsNullOrEmpty(text2))
				{
					break;
				}
			}
		}
		// When no tier matched, text is empty and the base variable name is read, with 0 used if
		// the value does not parse.
		this.m_reqInstallDays = Utility.ParseStrToInt(ZalreLia.PluginsManager.GetVariableValue("AD_MONETIZATION_MIN_DAYS" + text), 0);
		this.m_reqXP = Utility.ParseStrToInt(ZalreLia.PluginsManager.GetVariableValue("AD_MONETIZATION_MIN_XP" + text), 0);
		this.m_reqInstallDays_Interstitial = Utility.ParseStrToInt(ZalreLia.PluginsManager.GetVariableValue("INTERSTITIAL_MIN_DAYS" + text2), 0);
		// The launch delay and the rewarded-ad delay are not tiered.
		this.m_launchDelayMins = Utility.ParseStrToInt(ZalreLia.PluginsManager.GetVariableValue("INTERSTITIAL_LAUNCH_DELAY"), 0);
		this.m_interstitialDelayOnAdRewardMins = Utility.ParseStrToInt(ZalreLia.PluginsManager.GetVariableValue("DELAY_INTERSTITIAL_ON_REWARDED_ADS"), 0);
		string variableValue3 = ZalreLia.PluginsManager.GetVariableValue("DOLPHIN_USER_RANGE");
		string[] array3 = null;
		if (!string.IsNullOrEmpty(variableValue3))
		{
			array3 = variableValue3.Trim().Split(new char[]
			{
				'-'
			});
		}
		// Example: "100-500" sets min 100 and max 500; "100" sets only the min and leaves max at
		// 0.
		if (array3 != null)
		{
			if (array3.Length > 0 && !string.IsNullOrEmpty(array3[0]))
			{
				this.dolphin_min_value = Utility.ParseStrToInt(array3[0], 0);
			}
			if (array3.Length > 1 && !string.IsNullOrEmpty(array3[1]))
			{
				this.dolphin_max_value = Utility.ParseStrToInt(array3[1], 0);
			}
		}
		this.m_FreeGoldSpendLimit = Utility.ParseStrToInt(ZalreLia.PluginsManager.GetVariableValue("SPEND_FOR_FREE_GOLD_CARD"), 0);
	}

	/// <summary>
	/// The tier is chosen from the country code at construction time and never recomputed. Init
	/// does the same construction up front, so it can fix that moment.
	/// </summary>
	public static AdMonetizationVariables Instance
	{
		get
		{
			if (AdMonetizationVariables.instance == null)
			{
				AdMonetizationVariables.instance = new AdMonetizationVariables();
			}
			return AdMonetizationVariables.instance;
		}
	}

	public static void Init()
	{
		if (AdMonetizationVariables.instance == null)
		{
			AdMonetizationVariables.instance = new AdMonetizationVariables();
		}
	}

	public bool IsValidInstallDays()
	{
		// The install date is parsed as Unix seconds, falling back to the current time, which
		// gives 0 days. Only dates are compared, so an install at 23:50 yesterday already counts
		// as 1 day.
		long num = Utility.ParseStrToInt64(GameManager.Instance.MyPlayerData.m_intallDate, GameManager.TimeInSeconds);
		DateTime dateTime = GameManager.ConvertFromUnixTimestamp(num).Date;
		int num2 = (int)(GameManager.DateTimeNow.Date - dateTime).TotalDays;
		return num2 >= this.m_reqInstallDays;
	}

	public bool IsValidInterstitialInstallDays()
	{
		long num = Utility.ParseStrToInt64(GameManager.Instance.MyPlayerData.m_intallDate, GameManager.TimeInSeconds);
		DateTime dateTime = GameManager.ConvertFromUnixTimestamp(num).Date;
		int num2 = (int)(GameManager.DateTimeNow.Date - dateTime).TotalDays;
		return num2 >= this.m_reqInstallDays_Interstitial;
	}

	public bool IsValidXP()
	{
		return (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= this.m_reqXP;
	}

	public bool isValidLaunchDelay()
	{
		// Compares seconds since app start with the delay, e.g. a 3-minute delay passes once 180
		// seconds have elapsed.
		return Time.realtimeSinceStartup >= TimeSpan.FromMinutes((double)this.m_launchDelayMins).TotalSeconds;
	}

	public bool canShowAdAfterRewarded()
	{
		// Example: a rewarded ad at 1000 with a 5-minute delay allows interstitials from 1300 on.
		return GameManager.TimeInSeconds >= this.m_rewardedAdDisplayTime + TimeSpan.FromMinutes((double)this.m_interstitialDelayOnAdRewardMins).TotalSeconds;
	}

	public bool isUserDolphin()
	{
		// Both bounds are inclusive, while whale means strictly above max. With the range unset
		// (0-0), any positive spend counts as whale.
		return GameManager.Instance.MyPlayerData.m_totalAmountSpent >= this.dolphin_min_value && GameManager.Instance.MyPlayerData.m_totalAmountSpent <= this.dolphin_max_value;
	}

	public bool isUserWhale()
	{
		return GameManager.Instance.MyPlayerData.m_totalAmountSpent > this.dolphin_max_value;
	}

	public bool CanShowFreeGold()
	{
		return GameManager.Instance.MyPlayerData.m_totalAmountSpent <= this.m_FreeGoldSpendLimit;
	}

	public MONETIZATION_DATA GetAdMonetizationItem(string placementId)
	{
		MONETIZATION_DATA monetization_DATA = new MONETIZATION_DATA();
		monetization_DATA.Placement = placementId;
		// The placement id is itself the variable name; a value above 0 enables the placement, and
		// a missing or unparsable value gives 0, which disables it.
		monetization_DATA.param_1 = Utility.ParseStrToFloat(ZalreLia.PluginsManager.GetVariableValue(placementId), 0f);
		monetization_DATA.IsEnable = (monetization_DATA.param_1 > 0f);
		return monetization_DATA;
	}
}
