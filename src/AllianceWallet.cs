/*
 * Keeps a local copy of the player's clan wallet in four currencies, changes it right away on
 * credit and debit, and forwards each change to BriviTecMultiplayer. Server results come back
 * through events. The constructor subscribes to login, clan join and leave, wallet credit and
 * debit results, wallet fetch and server errors; the finalizer unsubscribes. Every wallet-result
 * handler calls SyncWallet, which overwrites the local amounts from the current clan's wallet. A
 * caller that wants the server outcome passes a callback with bWaitForServerResponse. The callback
 * is stored under a time-stamped tag alongside a currency and amount record, and ProcessResponce
 * calls and drops it when a result event carries that tag; otherwise the callback gets the local
 * result at once.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using BriviTec;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllianceWallet
{
	/// <summary>
	/// Five-argument delegate whose only use here is the type of OnLowCurrencyEvent, which this
	/// class never invokes.
	/// </summary>
	public delegate void Action<T1, T2, T3, T4, T5>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5);

	public delegate void WalletUpdateCallback(bool success);

	/// <summary>
	/// Keys used both to read the clan wallet in SyncWallet and in the dictionaries sent with
	/// credits and debits; GetCurrencyString maps the enum to them.
	/// </summary>
	public const string GOLD = "currency_1";

	public const string CASH = "currency_2";

	public const string HUSTLE = "currency_3";

	public const string STABLE = "currency_4";

	public static AllianceWallet.Action<NorneRex.eCurrency, int, long, string, AllianceWallet.WalletUpdateCallback> OnLowCurrencyEvent;

	private NorneRex.CurrencyData m_Currencies;

	/// <summary>
	/// Callbacks waiting for a server result, keyed by the tag sent with the request.
	/// </summary>
	private Dictionary<string, AllianceWallet.WalletUpdateCallback> tagCallbacks;

	/// <summary>
	/// Uses the same keys as tagCallbacks; each value is the currency's integer value and the
	/// absolute amount joined by '|', parsed again on success to update donation stats.
	/// </summary>
	private Dictionary<string, string> tagCallbacksTrans;

	public WalletDonation m_WalletDonationStats;

	public MemberDonationStats m_MemberDonationStats;

	private bool bTempHackerCheck;

	/// <summary>
	/// Running gold and cash totals added and removed by AttemptCredit and AttemptDebit; credits
	/// with sourceStr "Cheat" are not counted, and Hustle and Stable have no totals.
	/// </summary>
	public ObscuredLong GoldCredit;

	public ObscuredLong GoldDebit;

	public ObscuredLong CashCredit;

	public ObscuredLong CashDebit;

	/// <summary>
	/// The currency properties read and write m_Currencies, so SyncWallet, Initialize, Init and the
	/// credit and debit methods all change the same store.
	/// </summary>
	public ObscuredLong Gold
	{
		get
		{
			return this.m_Currencies.gold;
		}
		private set
		{
			this.m_Currencies.gold = value;
		}
	}

	public ObscuredLong Cash
	{
		get
		{
			return this.m_Currencies.cash;
		}
		private set
		{
			this.m_Currencies.cash = value;
		}
	}

	public ObscuredLong Hustle
	{
		get
		{
			return this.m_Currencies.hustle;
		}
		private set
		{
			this.m_Currencies.hustle = value;
		}
	}

	public ObscuredLong Stable
	{
		get
		{
			return this.m_Currencies.stable;
		}
		private set
		{
			this.m_Currencies.stable = value;
		}
	}

	public AllianceWallet()
	{
		this.m_WalletDonationStats = new WalletDonation(BriviTecMultiplayer.UserName);
		this.m_MemberDonationStats = new MemberDonationStats();
		this.m_Currencies = new NorneRex.CurrencyData();
		// Server results reach this wallet only through these subscriptions.
		BriviTecMultiplayer.OnLoginSuccessEvent += new Action<RG_Player, string>(this.OnLoginSuccessEvent);
		BriviTecMultiplayer.OnPlayerJoinedClanEvent += new Action<string, string>(this.OnPlayerJoinedClanEvent);
		BriviTecMultiplayer.OnPlayerLeftClanEvent += new Action<string, string>(this.OnPlayerLeftClanEvent);
		BriviTecMultiplayer.OnClanWalletCreditSuccessEvent += new Action<RG_ClanWallet, string>(this.OnClanWalletCreditSuccessEvent);
		BriviTecMultiplayer.OnClanWalletCreditFailureEvent += new Action<int, string, string>(this.OnClanWalletCreditFailureEvent);
		BriviTecMultiplayer.OnClanWalletDebitSuccessEvent += new Action<RG_ClanWallet, string>(this.OnClanWalletDebitSuccessEvent);
		BriviTecMultiplayer.OnClanWalletDebitFailureEvent += new Action<int, string, string>(this.OnClanWalletDebitFailureEvent);
		BriviTecMultiplayer.OnGetClanWalletSuccessEvent += new Action<RG_ClanWallet, string>(this.OnGetClanWalletSuccessEvent);
		BriviTecMultiplayer.OnServerErrorEvent += new Action<int, string, string>(this.OnServerErrorEvent);
		this.tagCallbacks = new Dictionary<string, AllianceWallet.WalletUpdateCallback>();
		this.tagCallbacksTrans = new Dictionary<string, string>();
	}

	/// <summary>
	/// Removing a newly created delegate works because delegate removal matches on target and
	/// method, not on instance.
	/// </summary>
	~AllianceWallet()
	{
		BriviTecMultiplayer.OnLoginSuccessEvent -= new Action<RG_Player, string>(this.OnLoginSuccessEvent);
		BriviTecMultiplayer.OnPlayerJoinedClanEvent -= new Action<string, string>(this.OnPlayerJoinedClanEvent);
		BriviTecMultiplayer.OnPlayerLeftClanEvent -= new Action<string, string>(this.OnPlayerLeftClanEvent);
		BriviTecMultiplayer.OnClanWalletCreditSuccessEvent -= new Action<RG_ClanWallet, string>(this.OnClanWalletCreditSuccessEvent);
		BriviTecMultiplayer.OnClanWalletCreditFailureEvent -= new Action<int, string, string>(this.OnClanWalletCreditFailureEvent);
		BriviTecMultiplayer.OnClanWalletDebitSuccessEvent -= new Action<RG_ClanWallet, string>(this.OnClanWalletDebitSuccessEvent);
		BriviTecMultiplayer.OnClanWalletDebitFailureEvent -= new Action<int, string, string>(this.OnClanWalletDebitFailureEvent);
		BriviTecMultiplayer.OnGetClanWalletSuccessEvent -= new Action<RG_ClanWallet, string>(this.OnGetClanWalletSuccessEvent);
		BriviTecMultiplayer.OnServerErrorEvent -= new Action<int, string, string>(this.OnServerErrorEvent);
		if (this.tagCallbacks != null)
		{
			this.tagCallbacks.Clear();
			this.tagCallbacks = null;
		}
		if (this.tagCallbacksTrans != null)
		{
			this.tagCallbacksTrans.Clear();
			this.tagCallbacksTrans = null;
		}
	}

	/// <summary>
	/// Values outside the four currencies map to an empty string.
	/// </summary>
	public string GetCurrencyString(NorneRex.eCurrency cur)
	{
		switch (cur)
		{
		case NorneRex.eCurrency.Gold:
			return "currency_1";
		case NorneRex.eCurrency.Cash:
			return "currency_2";
		case NorneRex.eCurrency.Hustle:
			return "currency_3";
		case NorneRex.eCurrency.Stable:
			return "currency_4";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Seeds gold and cash from the configured initial values and counts the starting gold in
	/// GoldCredit. On a first launch with GameOfWhales enabled, it also reports that gold as a
	/// conversion and sends its range.
	/// </summary>
	public void Initialize()
	{
		if (GameVariables.Instance != null)
		{
			this.Gold = GameVariables.Instance.PlayerWallet.GoldInitial;
			this.Cash = GameVariables.Instance.PlayerWallet.CashInitial;
			this.GoldCredit = GameVariables.Instance.PlayerWallet.GoldInitial;
			if (RGGameOfWhalesManager.IsGameOfWhalesEnable && GameManager.Instance.m_GOW_IsFirstLaunch)
			{
				Dictionary<string, long> dictionary = new Dictionary<string, long>();
				dictionary.Add("Gold", GameVariables.Instance.PlayerWallet.GoldInitial);
				dictionary.Add("REWARD", -1L);
				RGGameOfWhalesManager.Converting("shop", dictionary);
				RGGameOfWhalesManager.SendUserEventData("GoldRange", RGGameOfWhalesManager.GetGoldRange((int)(long)this.Gold));
			}
		}
	}

	/// <summary>
	/// Called when the player leaves a clan; it zeroes the four amount fields of m_Currencies and
	/// keeps the object itself.
	/// </summary>
	private void ClearWallet()
	{
		if (this.m_Currencies != null)
		{
			NorneRex.CurrencyData currencies = this.m_Currencies;
			currencies.goldAmount = 0L;
			currencies.cashAmount = 0L;
			currencies.hustleAmount = 0L;
			currencies.stableAmount = 0L;
		}
	}

	private void SyncWallet()
	{
		// Each link in the chain is checked before use, so a missing clan or wallet leaves the
		// local values unchanged.
		if (BriviTecMultiplayer.IsInitialized && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan && BriviTecMultiplayer.Instance.CurrentPlayer.clan != null && BriviTecMultiplayer.Instance.CurrentPlayer.clan.IsValid && BriviTecMultiplayer.Instance.CurrentPlayer.clan.wallet != null)
		{
			this.m_WalletDonationStats.userName = BriviTecMultiplayer.UserName.ToLower();
			RG_Clan clan = BriviTecMultiplayer.Instance.CurrentPlayer.clan;
			// Server values replace local ones, overriding any local change the server has not yet
			// reflected.
			this.Gold = (long)clan.wallet.GetValue("currency_1");
			this.Cash = (long)clan.wallet.GetValue("currency_2");
			this.Hustle = (long)clan.wallet.GetValue("currency_3");
			this.Stable = (long)clan.wallet.GetValue("currency_4");
		}
	}

	private void OnLoginSuccessEvent(RG_Player player, string tag)
	{
		this.SyncWallet();
		// For players in a clan, fills a missing user name (lowercased, matching SyncWallet),
		// revalidates member stats against the clan and updates the donation period.
		if (BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
		{
			if (string.IsNullOrEmpty(this.m_WalletDonationStats.userName))
			{
				this.m_WalletDonationStats.userName = BriviTecMultiplayer.UserName.ToLower();
			}
			this.m_MemberDonationStats.RefreshToValidate(player.clan);
			this.m_WalletDonationStats.UpdateStartEndTime();
		}
	}

	private void OnPlayerJoinedClanEvent(string clanName, string clan_id)
	{
		this.SyncWallet();
	}

	private void OnPlayerLeftClanEvent(string clanName, string clan_id)
	{
		this.ClearWallet();
	}

	private void OnGetClanWalletSuccessEvent(RG_ClanWallet wallet, string tag)
	{
		// Wallet updates for any clan other than the player's own are ignored.
		if (wallet != null && BriviTecMultiplayer.IsInitialized && BriviTecMultiplayer.Instance.CurrentPlayer.IsJoinedToClan(wallet.clanID))
		{
			this.SyncWallet();
		}
	}

	private void OnClanWalletCreditSuccessEvent(RG_ClanWallet wallet, string tag)
	{
		this.SyncWallet();
		// Donation stats are updated only for tags that AttemptCredit registered. The stored
		// string is always written from an int currency and a number, so both parts parse.
		if (!string.IsNullOrEmpty(tag) && this.tagCallbacksTrans.ContainsKey(tag))
		{
			string[] array = this.tagCallbacksTrans[tag].Split(new char[]
			{
				'|'
			});
			if (array != null && array.Length > 1)
			{
				NorneRex.eCurrency currency = (NorneRex.eCurrency)Convert.ToInt32(array[0]);
				long num = Utility.ParseStrToInt64(array[1], 0L);
				this.m_WalletDonationStats.UpdateCreditTransacation(currency, num);
			}
		}
		// Runs after the stats update, so the callback sees the new totals.
		this.ProcessResponce(true, tag);
	}

	/// <summary>
	/// A failure still resyncs, putting the server amounts back over the local change made before
	/// the request.
	/// </summary>
	private void OnClanWalletCreditFailureEvent(int code, string error, string tag)
	{
		this.SyncWallet();
		this.ProcessResponce(false, tag);
	}

	private void OnClanWalletDebitSuccessEvent(RG_ClanWallet wallet, string tag)
	{
		this.SyncWallet();
		if (!string.IsNullOrEmpty(tag) && this.tagCallbacksTrans.ContainsKey(tag))
		{
			string[] array = this.tagCallbacksTrans[tag].Split(new char[]
			{
				'|'
			});
			if (array != null && array.Length > 1)
			{
				NorneRex.eCurrency currency = (NorneRex.eCurrency)Convert.ToInt32(array[0]);
				long num = Utility.ParseStrToInt64(array[1], 0L);
				this.m_WalletDonationStats.UpdateDebitTransacation(currency, num);
			}
		}
		this.ProcessResponce(true, tag);
	}

	private void OnClanWalletDebitFailureEvent(int code, string error, string tag)
	{
		this.SyncWallet();
		this.ProcessResponce(false, tag);
	}

	/// <summary>
	/// Resolves a pending callback as failed without resyncing the wallet.
	/// </summary>
	private void OnServerErrorEvent(int code, string error, string tag)
	{
		this.ProcessResponce(false, tag);
	}

	/// <summary>
	/// The tag must be an exact key. The first key containing the tag is then called with the
	/// result and removed from both maps. The loop breaks right after the removal, so the
	/// enumerator is never advanced once the dictionary has changed.
	/// </summary>
	private void ProcessResponce(bool bSuccess, string tag)
	{
		if (!string.IsNullOrEmpty(tag) && this.tagCallbacks.ContainsKey(tag))
		{
			foreach (string current in this.tagCallbacks.Keys)
			{
				if (current.Contains(tag))
				{
					if (this.tagCallbacks[current] != null)
					{
						this.tagCallbacks[current](bSuccess);
						this.tagCallbacks.Remove(current);
						this.tagCallbacksTrans.Remove(current);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// The parameters replace the GameVariables seeds set just before. Gold is then copied into the
	/// profile, and the packed profile is pushed to the player's "customData" attribute.
	/// </summary>
	public void Init(ObscuredLong gold, ObscuredLong cash, ObscuredLong loyalty, ObscuredLong respect)
	{
		if (GameVariables.Instance != null)
		{
			this.Gold = GameVariables.Instance.PlayerWallet.CashInitial;
			this.Cash = GameVariables.Instance.PlayerWallet.GoldInitial;
			this.Hustle = GameVariables.Instance.PlayerWallet.LoyaltyInitial;
			this.Stable = GameVariables.Instance.PlayerWallet.RespectInitial;
		}
		this.Gold = gold;
		this.Cash = cash;
		this.Hustle = loyalty;
		this.Stable = respect;
		GameManager.Instance.MyPlayerData.ProfileSelectData.GoldCurrency = this.Gold;
		BriviTecMultiplayer.Instance.CurrentPlayer.UpdateAttribute("customData", GameManager.Instance.MyPlayerData.ProfileSelectData.Pack(), string.Empty);
	}

	/// <summary>
	/// Resets gold and cash to their initial values and drops pending callbacks without calling
	/// them; Hustle and Stable keep their values.
	/// </summary>
	public void Clear()
	{
		this.Gold = GameVariables.Instance.PlayerWallet.GoldInitial;
		this.Cash = GameVariables.Instance.PlayerWallet.CashInitial;
		if (this.tagCallbacks != null)
		{
			this.tagCallbacks.Clear();
		}
		if (this.tagCallbacksTrans != null)
		{
			this.tagCallbacksTrans.Clear();
		}
	}

	public void AttemptCredit(NorneRex.eCurrency currency, ObscuredInt amt, AllianceWallet.WalletUpdateCallback callback = null, bool bWaitForServerResponse = false, string refTag = null, string sourceStr = "REWARD")
	{
		// Callers that wait for the server fail at once when offline. A callback that is already
		// pending makes the call return without doing anything or calling it.
		if (bWaitForServerResponse && callback != null)
		{
			if (!GameManager.Instance.IsNetworkAvailable)
			{
				callback(false);
				return;
			}
			if (this.tagCallbacks.ContainsValue(callback))
			{
				return;
			}
		}
		string text = refTag;
		if (bWaitForServerResponse && callback != null)
		{
			// The tag is prefixed with the current second to keep tags unique. Two calls with the
			// same refTag in the same second are refused with a failed callback.
			text = ((!string.IsNullOrEmpty(text)) ? (GameManager.TimeInSeconds.ToString() + text) : GameManager.TimeInSeconds.ToString());
			if (this.tagCallbacks.ContainsKey(text))
			{
				callback(false);
				return;
			}
		}
		bool flag = false;
		// This is the amount reported to the server. It is reduced to what was actually added when
		// the cap clips: gold 990, max 1000 and amt 50 leave gold at 1000 and send 10.
		ObscuredLong obscuredLong = (long)((int)amt);
		// Zero or negative amounts leave flag false, so nothing is sent and the callback gets
		// false.
		if ((int)amt > 0)
		{
			switch (currency)
			{
			case NorneRex.eCurrency.Gold:
			{
				long num = this.Gold;
				this.Gold = this.Gold + (long)((int)amt);
				if (sourceStr != "Cheat")
				{
					// The credit total counts the full requested amount even when the cap clips
					// it.
					this.GoldCredit = this.GoldCredit + (long)((int)amt);
				}
				if (this.Gold > GameVariables.Instance.PlayerWallet.GoldMax)
				{
					this.Gold = GameVariables.Instance.PlayerWallet.GoldMax;
					obscuredLong = this.Gold - num;
				}
				flag = true;
				break;
			}
			case NorneRex.eCurrency.Cash:
			{
				long num2 = this.Cash;
				this.Cash = this.Cash + (long)((int)amt);
				if (sourceStr != "Cheat")
				{
					this.CashCredit = this.CashCredit + (long)((int)amt);
				}
				if (this.Cash > GameVariables.Instance.PlayerWallet.CashMax)
				{
					this.Cash = GameVariables.Instance.PlayerWallet.CashMax;
					obscuredLong = this.Cash - num2;
				}
				flag = true;
				break;
			}
			case NorneRex.eCurrency.Hustle:
			{
				long num3 = this.Hustle;
				this.Hustle = this.Hustle + (long)((int)amt);
				if (this.Hustle > GameVariables.Instance.PlayerWallet.LoyaltyMax)
				{
					this.Hustle = GameVariables.Instance.PlayerWallet.LoyaltyMax;
					obscuredLong = this.Hustle - num3;
				}
				flag = true;
				break;
			}
			case NorneRex.eCurrency.Stable:
			{
				long num4 = this.Stable;
				this.Stable = this.Stable + (long)((int)amt);
				if (this.Stable > GameVariables.Instance.PlayerWallet.RespectMax)
				{
					this.Stable = GameVariables.Instance.PlayerWallet.RespectMax;
					obscuredLong = this.Stable - num4;
				}
				flag = true;
				break;
			}
			}
		}
		if (flag)
		{
			// Registers whenever there is both a tag and a callback, including an unprefixed
			// refTag when not waiting. A registered callback is then left for ProcessResponce to
			// call.
			if (!string.IsNullOrEmpty(text) && callback != null && !this.tagCallbacks.ContainsValue(callback))
			{
				this.tagCallbacks.Add(text, callback);
				this.tagCallbacksTrans.Add(text, string.Format("{0}|{1}", (int)currency, Mathf.Abs((long)obscuredLong)));
			}
			Dictionary<string, float> dictionary = new Dictionary<string, float>();
			dictionary.Add(this.GetCurrencyString(currency), Mathf.Abs((long)obscuredLong));
			// The credit is sent even with no tag, in which case no callback can be matched to the
			// result.
			BriviTecMultiplayer.Instance.CreditClanWallet(dictionary, text);
		}
		// A callback still held in tagCallbacks is waiting for ProcessResponce; any other is
		// called now with the local outcome.
		if (callback != null && !this.tagCallbacks.ContainsValue(callback))
		{
			callback(flag);
		}
	}

	public void AttemptDebit(NorneRex.eCurrency currency, ObscuredInt amt, AllianceWallet.WalletUpdateCallback callback = null, bool bWaitForServerResponse = false, string refTag = null)
	{
		if (bWaitForServerResponse && callback != null)
		{
			if (!GameManager.Instance.IsNetworkAvailable)
			{
				callback(false);
				return;
			}
			if (this.tagCallbacks.ContainsValue(callback))
			{
				return;
			}
		}
		string text = refTag;
		if (bWaitForServerResponse && callback != null)
		{
			text = ((!string.IsNullOrEmpty(text)) ? (GameManager.TimeInSeconds.ToString() + text) : GameManager.TimeInSeconds.ToString());
			if (this.tagCallbacks.ContainsKey(text))
			{
				callback(false);
				return;
			}
		}
		bool flag = false;
		// Defaults to the negated amount. On a shortfall it holds the missing amount instead, but
		// flag stays false, so that value is never sent: gold 30 and amt 50 give 20 and nothing
		// changes.
		ObscuredLong obscuredLong = (long)(-(long)((int)amt));
		if ((int)amt > 0)
		{
			switch (currency)
			{
			case NorneRex.eCurrency.Gold:
				// A debit goes through only if the balance covers the full amount; there is no
				// partial debit.
				if ((int)amt <= this.Gold)
				{
					this.Gold = this.Gold - (long)((int)amt);
					this.GoldDebit = this.GoldDebit + (long)((int)amt);
					flag = true;
				}
				else
				{
					obscuredLong = (long)((int)amt - this.Gold);
				}
				break;
			case NorneRex.eCurrency.Cash:
				if ((int)amt <= this.Cash)
				{
					this.Cash = this.Cash - (long)((int)amt);
					this.CashDebit = this.CashDebit + (long)((int)amt);
					flag = true;
				}
				else
				{
					obscuredLong = (long)((int)amt - this.Cash);
				}
				break;
			case NorneRex.eCurrency.Hustle:
				if ((int)amt <= this.Hustle)
				{
					this.Hustle = this.Hustle - (long)((int)amt);
					flag = true;
				}
				else
				{
					obscuredLong = (long)((int)amt - this.Hustle);
				}
				break;
			case NorneRex.eCurrency.Stable:
				if ((int)amt <= this.Stable)
				{
					this.Stable = this.Stable - (long)((int)amt);
					flag = true;
				}
				else
				{
					obscuredLong = (long)((int)amt - this.Stable);
				}
				break;
			}
		}
		else if ((int)amt == 0)
		{
			// A zero amount counts as success and still sends a debit of 0; negative amounts fail.
			flag = true;
		}
		if (flag)
		{
			if (!string.IsNullOrEmpty(text) && callback != null && !this.tagCallbacks.ContainsValue(callback))
			{
				this.tagCallbacks.Add(text, callback);
				this.tagCallbacksTrans.Add(text, string.Format("{0}|{1}", (int)currency, Mathf.Abs((long)obscuredLong)));
			}
			Dictionary<string, float> dictionary = new Dictionary<string, float>();
			// The absolute value is sent, so the server receives a positive amount for a debit.
			dictionary.Add(this.GetCurrencyString(currency), Mathf.Abs((long)obscuredLong));
			BriviTecMultiplayer.Instance.DebitClanWallet(dictionary, text);
		}
		// On a local failure the callback is called with false. Success also
		// triggers a save.
		if (callback != null && !this.tagCallbacks.ContainsValue(callback))
		{
			callback(flag);
			if (flag)
			{
				GameManager.Instance.MySaveData.Save(false, false);
			}
		}
	}
}
