/*
 * Keeps the player's four currency balances locally and sends each change to the BriviTec backend
 * as a credit or debit request. The constructor subscribes to login, wallet and server-error
 * events. Those handlers seed a new account, clear or resend pending wallet maps, and fail
 * callbacks registered by request guid. The Update methods turn a signed amount into a debit or
 * credit of its magnitude. The mismatch methods compare the running credited-minus-debited totals
 * with the live balance.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using BriviTec;

namespace NorneRex
{
    public class CurrencyWallet
    {
        /// <summary>
        /// These keys are the wallet ids sent to the backend. The methods below write the same
        /// strings as literals, so changing a constant does not change what they send.
        /// </summary>
        public const string GoldCurrencyKey = "currency_1";
        public const string CashCurrencyKey = "currency_2";
        public const string HustleCurrencyKey = "currency_3";
        public const string StableCurrencyKey = "currency_4";
        /// <summary>
        /// These hooks are static, so they are shared by every wallet instance. Assigning one of
        /// them with = replaces all earlier subscribers.
        /// </summary>
        public static CurrencyTransactionHandler<eCurrency, int, long, string, CurrencyResultCallback, Dictionary<string, long>> CurrencyTransactionRequested;
        public static Action<ObscuredLong, ObscuredInt, ObscuredString> GoldUpdateRequested;

        public static Action<ObscuredLong, ObscuredInt, ObscuredString>
            CashUpdateRequested;

        public static Action<ObscuredLong, ObscuredInt, ObscuredString>
            HustleUpdateRequested;

        public static Action<ObscuredLong, ObscuredInt, ObscuredString>
            StableUpdateRequested;

        private dp balances;

        /// <summary>
        /// Keyed by request guid. OnServerError fails the entry whose key contains the reported
        /// guid, and ResetBalances drops all entries without calling them.
        /// </summary>
        internal Dictionary<string, CurrencyResultCallback> pendingCallbacks;

        private bool initialized;

        /// <summary>
        /// The credited and debited totals feed GetHustleMismatch and GetStableMismatch, which read
        /// them from GameManager's player wallet rather than from this instance.
        /// </summary>
        public ObscuredLong
            GoldCredited;

        public ObscuredLong GoldDebited;
        public ObscuredLong CashCredited;

        public ObscuredLong
            CashDebited;

        public ObscuredLong HustleCredited;
        public ObscuredLong HustleDebited;

        public ObscuredLong StableCredited
            ;

        public ObscuredLong StableDebited;

        /// <summary>
        /// Both pending maps may be null, so each handler checks before use. pendingWalletUpdate is
        /// cleared after a stable debit succeeds. pendingWalletCredit is resent after a debit whose
        /// guid contains both the cash and stable keys, and is cleared once a credit tagged with
        /// the stable key succeeds.
        /// </summary>
        internal Dictionary<string, float>
            pendingWalletUpdate;

        internal Dictionary<string, float>
            pendingWalletCredit;

        public CurrencyWallet()
        {
            balances = new dp();
            // Each constructed wallet appends its own handlers with Delegate.Combine, so two
            // instances would both react to every login and wallet event.
            BriviTecMultiplayer.OnLoginSuccessEvent =
                (Action<RG_Player, string>)Delegate.Combine(BriviTecMultiplayer.OnLoginSuccessEvent,
                    new Action<RG_Player, string>(OnLoginSuccess));
            BriviTecMultiplayer.OnCreateLoginSuccessEvent =
                (Action<RG_Player, string>)Delegate.Combine(BriviTecMultiplayer.OnCreateLoginSuccessEvent,
                    new Action<RG_Player, string>(OnCreateLoginSuccess));
            BriviTecMultiplayer.OnCreditWalletSuccessEvent =
                (Action<RG_Wallet, string>)Delegate.Combine(BriviTecMultiplayer.OnCreditWalletSuccessEvent,
                    new Action<RG_Wallet, string>(OnCreditWalletSuccess));
            BriviTecMultiplayer.OnDebitWalletSuccessEvent =
                (Action<RG_Wallet, string>)Delegate.Combine(BriviTecMultiplayer.OnDebitWalletSuccessEvent,
                    new Action<RG_Wallet, string>(OnDebitWalletSuccess));
            BriviTecMultiplayer.OnCreditWalletFailureEvent =
                (Action<int, string, string>)Delegate.Combine(BriviTecMultiplayer.OnCreditWalletFailureEvent,
                    new Action<int, string, string>(OnCreditWalletFailure));
            BriviTecMultiplayer.OnDebitWalletFailureEvent =
                (Action<int, string, string>)Delegate.Combine(BriviTecMultiplayer.OnDebitWalletFailureEvent,
                    new Action<int, string, string>(OnDebitWalletFailure));
            BriviTecMultiplayer.OnServerErrorEvent =
                (Action<int, string, string>)Delegate.Combine(BriviTecMultiplayer.OnServerErrorEvent,
                    new Action<int, string, string>(OnServerError));
            pendingCallbacks = new Dictionary<string, CurrencyResultCallback>();
        }

        private void OnCreateLoginSuccess(RG_Player player, string message)
        {
            if (player != null)
            {
                // Seeds a newly created account with the configured starting amounts of all four
                // currencies in one credit request. Its null guid means OnCreditWalletSuccess
                // ignores the reply.
                Dictionary<string, float> dictionary = new Dictionary<string, float>();
                dictionary.Add("currency_1", GameVariables.Instance.PlayerWallet.GoldInitial);
                dictionary.Add("currency_2", GameVariables.Instance.PlayerWallet.CashInitial);
                dictionary.Add("currency_3", GameVariables.Instance.PlayerWallet.HustleInitial);
                dictionary.Add("currency_4", GameVariables.Instance.PlayerWallet.StableInitial);

                BriviTecMultiplayer.Instance.CreditWallet(BriviTecMultiplayer.UserName, dictionary, null);
            }
        }

        private void OnLoginSuccess(RG_Player player, string message)
        {
        }

        private void OnCreditWalletSuccess(RG_Wallet wallet, string guid)
        {
            // Only credits whose guid contains "currency_4" clear the pending credit map. Untagged
            // credits, such as the seed above, leave it untouched.
            if (!string.IsNullOrEmpty(guid) && guid.Contains("currency_4") && (pendingWalletCredit != null))
            {
                pendingWalletCredit.Clear();
            }
        }

        private void OnCreditWalletFailure(int httpStatusCode, string errorMessage, string
            guid)
        {
        }

        private void OnDebitWalletSuccess(RG_Wallet wallet, string guid)
        {
            // Debits whose guid lacks "currency_4" are ignored. A guid containing both
            // "currency_2" and "currency_4" clears the pending update and then resends the pending
            // credit.
            if (string.IsNullOrEmpty(guid) || !guid.Contains("currency_4"))
            {
                return;
            }

            if (pendingWalletUpdate != null)
            {
                pendingWalletUpdate.Clear();
            }

            if (guid.Contains("currency_2") && (pendingWalletCredit != null))
            {
                if (pendingWalletCredit.Count > 0)
                {
                    // The follow-up credit is tagged "currency_4" so that its success reaches
                    // OnCreditWalletSuccess and clears pendingWalletCredit.
                    BriviTecMultiplayer.Instance.CreditWallet(BriviTecMultiplayer.UserName, pendingWalletCredit, "currency_4");
                }
            }
        }

        private void OnDebitWalletFailure(int httpStatusCode, string errorMessage, string
            guid)
        {
        }

        private void OnServerError(int httpStatusCode, string errorMessage, string guid)
        {
            // Nothing happens unless the guid itself is a registered key.
            if (string.IsNullOrEmpty(guid) || !pendingCallbacks.ContainsKey(guid))
                return;
            // Iterating a copy of the keys is required, because removing from the dictionary while
            // enumerating its live Keys collection throws. Only the first key that contains the
            // guid is handled, in dictionary order. That may be the guid itself or a longer key
            // embedding it.
            foreach (string str in new List<string>(pendingCallbacks.Keys))
            {
                if (str.Contains(guid))
                {
                    // A null callback stays in the map, but the loop still stops.
                    if (pendingCallbacks[str] != null)
                    {
                        // The caller learns of the failure before the entry is removed, so the
                        // callback fires at most once through this path.
                        pendingCallbacks[str](false);
                        pendingCallbacks.Remove(str);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The configured initial values are overwritten right after by the arguments, so the
        /// arguments alone decide the final balances. Note that the profile's GoldCurrency field is
        /// set from Gold here.
        /// </summary>
        public void SetBalances(ObscuredLong cashCurrency, ObscuredLong goldCurrency,
            ObscuredLong loyalityCurrency, ObscuredLong respectCurrency)
        {
            // Without GameVariables the initial-value step is skipped. GameManager and the
            // multiplayer instance are still required below.
            if (GameVariables.Instance != null)
            {
                Cash = GameVariables.Instance.PlayerWallet.CashInitial;
                Gold = GameVariables.Instance.PlayerWallet.GoldInitial;
                Hustle = GameVariables.Instance.PlayerWallet.LoyaltyInitial;
                Stable = GameVariables.Instance.PlayerWallet.RespectInitial;
            }

            Cash = cashCurrency;
            Gold = goldCurrency;
            Hustle = loyalityCurrency;
            Stable = respectCurrency;
            // Only gold is mirrored into the profile, which is then packed and pushed as the
            // player's "customData" attribute.
            GameManager.Instance.MyPlayerData.ProfileSelectData.GoldCurrency
                = Gold;
            BriviTecMultiplayer.Instance.CurrentPlayer.UpdateAttribute("customData",
                GameManager.Instance.MyPlayerData.ProfileSelectData.Pack(), string.Empty);
        }

        public void ResetBalances()
        {
            // Unlike SetBalances, this reads GameVariables.Instance without a null check. Pending
            // callbacks are discarded without being invoked, so their callers receive no result.
            Cash = GameVariables.Instance.PlayerWallet.CashInitial;
            Gold = GameVariables.Instance.PlayerWallet.GoldInitial;
            Hustle = GameVariables.Instance.PlayerWallet.HustleInitial;
            Stable = GameVariables.Instance.PlayerWallet.StableInitial;
            if (pendingCallbacks != null)
            {
                pendingCallbacks.Clear();
            }
        }

        public ObscuredLong Cash
        {
            // Each balance is stored in the balances object. The internal setters keep other
            // assemblies from writing it.
            get => balances.huq;
            internal set => balances.huq = value;
        }

        public ObscuredLong Gold
        {
            get => balances.hur;
            internal set => balances.hur = value;
        }

        public ObscuredLong Hustle
        {
            get => balances.hus;
            internal set => balances.hus = value;
        }

        public ObscuredLong Stable
        {
            get => balances.hut;
            internal set => balances.hut = value;
        }

        internal void UpdateGold(ObscuredLong currencyBalanceAmount, ObscuredInt
            currencyAmount, string guid = null)
        {
            // The sign chooses the request and Math.Abs gives its size: -50 debits 50 of
            // "currency_1", +50 credits 50, and 0 sends nothing. Math.Abs throws OverflowException
            // for int.MinValue.
            ObscuredFloat value = Math.Abs((int)currencyAmount);
            Dictionary<string, float> dictionary = new Dictionary<string, float>();
            dictionary.Add("currency_1", value);

            if (currencyAmount < 0)
            {
                BriviTecMultiplayer.Instance.DebitWallet(BriviTecMultiplayer.UserName, dictionary, guid);
            }
            else if (currencyAmount > 0)
            {
                BriviTecMultiplayer.Instance.CreditWallet(BriviTecMultiplayer.UserName, dictionary, guid);
            }

            // The profile's gold is set from the caller's balance even when no request was sent,
            // and it is pushed as "customData" right after.
            GameManager.Instance.MyPlayerData.ProfileSelectData.GoldCurrency
                = currencyBalanceAmount;
            BriviTecMultiplayer.Instance.CurrentPlayer.UpdateAttribute("customData",
                GameManager.Instance.MyPlayerData.ProfileSelectData.Pack(), string.Empty);
        }

        internal void UpdateCash(ObscuredLong currencyBalanceAmount, ObscuredInt
            currencyAmount, string guid = null)
        {
            // Follows the same sign rule as UpdateGold for "currency_2", but leaves the profile
            // untouched.
            ObscuredFloat value = Math.Abs((int)currencyAmount);
            Dictionary<string, float> dictionary = new Dictionary<string, float>();
            dictionary.Add("currency_2", value);

            if (currencyAmount < 0)
            {
                BriviTecMultiplayer.Instance.DebitWallet(BriviTecMultiplayer.UserName, dictionary, guid);
            }
            else if (currencyAmount > 0)
            {
                BriviTecMultiplayer.Instance.CreditWallet(BriviTecMultiplayer.UserName, dictionary, guid);
            }
        }

        internal void UpdateHustle(ObscuredLong currencyBalanceAmount, ObscuredInt
            currencyAmount, string guid = null)
        {
            // Follows the same sign rule for "currency_3", and likewise leaves the profile
            // untouched.
            ObscuredFloat value = Math.Abs((int)currencyAmount);
            Dictionary<string, float> dictionary = new Dictionary<string, float>();
            dictionary.Add("currency_3", value);

            if (currencyAmount < 0)
            {
                BriviTecMultiplayer.Instance.DebitWallet(BriviTecMultiplayer.UserName, dictionary, guid);
            }
            else if (currencyAmount > 0)
            {
                BriviTecMultiplayer.Instance.CreditWallet(BriviTecMultiplayer.UserName, dictionary, guid);
            }
        }

        public int GetHustleMismatch()
        {
            // The expected balance is credited minus debited, and the result is its distance from
            // the live Hustle. For example, credited 500, debited 120 and Hustle 370 give |500 -
            // 120 - 370| = 10. The long result is cast to int.
            return (int)Math.Abs((long)GameManager.Instance.MyPlayerData.MyWallet.HustleCredited -
                         (long)GameManager.Instance.MyPlayerData.MyWallet.HustleDebited - (long)Hustle);
        }

        public int GetStableMismatch()
        {
            // Uses the same formula as GetHustleMismatch, applied to the stable totals and the
            // live Stable balance.
            return (int)Math.Abs((long)GameManager.Instance.MyPlayerData.MyWallet.StableCredited -
                         (long)GameManager.Instance.MyPlayerData.MyWallet.StableDebited - (long)Stable);
        }

        /// <summary>
        /// A six-argument generic delegate that serves as the type of CurrencyTransactionRequested.
        /// </summary>
        public delegate void CurrencyTransactionHandler<T0, T1, T2, T3, T4, T5>(T0 value1, T1 value2, T2 value3, T3 value4,
            T4 value5, T5 value6);

        /// <summary>
        /// OnServerError invokes this with false when a request fails.
        /// </summary>
        public delegate void CurrencyResultCallback(bool success);
    }
}
