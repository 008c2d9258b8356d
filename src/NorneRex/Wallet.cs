/*
 * Keeps the balances of Gold, Cash, Hustle and Stable through properties of the CurrencyWallet
 * base type. Every spend method passes to Spend, and every add goes through Change. Change moves
 * the balance, books credit or debit and raises the static update-request action for that
 * currency, which the constructor points at this instance's Update methods. When a balance is
 * short, Spend stores the callback in azn under the sink, hands off to the static azh handler and
 * removes the entry once the result comes back. Because azh and the request actions are static,
 * the most recently built Wallet decides where they lead.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace NorneRex
{
    /// <summary>
    /// The player's wallet: spends and adds the four currencies on the local balances, keeps the
    /// credited and debited totals, and asks the server layer to follow through the update requests.
    /// A spend the balance can't cover goes to the shortfall flow (azh), which the constructor sets to
    /// OnShortfall.
    /// </summary>
    public class Wallet : CurrencyWallet
    {
        /// <summary>
        /// Spend works with ds; CurrencyCallback has the same signature and is wrapped with new
        /// ds(...) where needed.
        /// </summary>
        public delegate void ds(bool success);
        public delegate void CurrencyCallback(bool success);
        public static Action<ObscuredLong, int, string> serverCurrencyUpdatedCallback, serverGoldUpdatedCallback,
            serverHustleUpdatedCallback, serverStableUpdatedCallback;
        /// <summary>
        /// Shared by all wallets; each constructor sets it back to OnShortfall.
        /// </summary>
        public static CurrencyTransactionHandler<eCurrency, int, long, string, ds, Dictionary<string, long>> azh;
        /// <summary>
        /// Callbacks waiting on a shortfall prompt, keyed by sink; a callback already stored here
        /// can't open a second prompt.
        /// </summary>
        public Dictionary<string, ds> azn = new Dictionary<string, ds>();
        public long m_goldBalInitial, m_goldEarned, m_cashBalInitial, m_cashEarned, totalHustleEarned,
            totalStableEarned;
        public long totalGoldEarned { get { return m_goldEarned; } set { m_goldEarned = value; } }
        public long totalCashEarned { get { return m_cashEarned; } set { m_cashEarned = value; } }

        public Wallet()
        {
            // The request actions are static, so each new Wallet points them at its own
            // UpdateGold, UpdateCash and UpdateHustle; the Stable request isn't set here.
            GoldUpdateRequested = (b, a, g) => UpdateGold(b, a, g);
            CashUpdateRequested = (b, a, g) => UpdateCash(b, a, g);
            HustleUpdateRequested = (b, a, g) => UpdateHustle(b, a, g);
            azh = OnShortfall;
        }

        /// <summary>
        /// The shortfall flow: a cash shortfall opens the currency popup, which offers to cover it with
        /// gold (GOLD_PER_CASH gold a cash, a plug-in variable) and reports to the callback. A shortfall
        /// of any other currency fails.
        /// </summary>
        private static void OnShortfall(eCurrency c, int price, long shortfall, string sink, ds callback,
            Dictionary<string, long> gow)
        {
            if (c != eCurrency.Cash)
            {
                // A non-cash shortfall still calls the callback, so the wrapper Spend passes in
                // removes its azn entry.
                callback(false);
                return;
            }
            // Example: a shortfall of 30 with GOLD_PER_CASH set to 5 asks for 150 gold; int.Parse
            // throws if the variable isn't an integer.
            long gold = shortfall * int.Parse(ZalreLia.PluginsManager.GetVariableValue("GOLD_PER_CASH"));
            PopupManager.GetInstance.ActivatePopUp<PanelPopupCurrency>("PanelPopupCurrency")
                .ShowPopUp((int)gold, price, shortfall, sink, new CurrencyCallback(callback), gow);
        }

        /// <summary>
        /// Static aliases onto the base request actions: azi is Cash, azj Gold, azk Hustle and azl
        /// Stable; Change raises them through these aliases.
        /// </summary>
        public static Action<ObscuredLong, ObscuredInt, ObscuredString> azi
        {
            get { return CashUpdateRequested; }
            set { CashUpdateRequested = value; }
        }

        public static Action<ObscuredLong, ObscuredInt, ObscuredString> azj
        {
            get { return GoldUpdateRequested; }
            set { GoldUpdateRequested = value; }
        }

        public static Action<ObscuredLong, ObscuredInt, ObscuredString> azk
        {
            get { return HustleUpdateRequested; }
            set { HustleUpdateRequested = value; }
        }

        public static Action<ObscuredLong, ObscuredInt, ObscuredString> azl
        {
            get { return StableUpdateRequested; }
            set { StableUpdateRequested = value; }
        }

        /// <summary>
        /// huu to hux alias the Gold, Cash, Hustle and Stable balances; azp to azw alias their
        /// credited and debited totals in that same order.
        /// </summary>
        public ObscuredLong huu { get { return Gold; } set { Gold = value; } }
        public ObscuredLong huv { get { return Cash; } set { Cash = value; } }
        public ObscuredLong huw { get { return Hustle; } set { Hustle = value; } }
        public ObscuredLong hux { get { return Stable; } set { Stable = value; } }
        public ObscuredLong azp { get { return GoldCredited; } set { GoldCredited = value; } }
        public ObscuredLong azq { get { return GoldDebited; } set { GoldDebited = value; } }
        public ObscuredLong azr { get { return CashCredited; } set { CashCredited = value; } }
        public ObscuredLong azs { get { return CashDebited; } set { CashDebited = value; } }
        public ObscuredLong azt { get { return HustleCredited; } set { HustleCredited = value; } }
        public ObscuredLong azu { get { return HustleDebited; } set { HustleDebited = value; } }
        public ObscuredLong azv { get { return StableCredited; } set { StableCredited = value; } }
        public ObscuredLong azw { get { return StableDebited; } set { StableDebited = value; } }
        /// <summary>
        /// All of these names read the Gold balance.
        /// </summary>
        public long Hugs { get { return Gold; } }
        public long Coins { get { return Gold; } }
        public long SoftCurrency { get { return Gold; } }
        public long CurrencyBalanceGold { get { return Gold; } }
        public long CurrencyBalanceCash { get { return Cash; } }
        public long m_balGold { get { return Gold; } }
        public long m_balCash { get { return Cash; } }

        public long GetBalance(eCurrency c)
        {
            switch (c)
            {
                case eCurrency.Gold: return Gold;
                case eCurrency.Cash: return Cash;
                case eCurrency.Hustle: return Hustle;
                case eCurrency.Stable: return Stable;
                // Any other currency reads 0, so Spend with a positive price always treats it as a
                // shortfall.
                default: return 0;
            }
        }

        /// <summary>
        /// Moves a balance by a signed amount, books it as credit or debit and asks the server to follow.
        /// </summary>
        private void Change(eCurrency c, long amount, string guid)
        {
            // Example: -40 gives add 0 and sub 40; +25 gives add 25 and sub 0; 0 changes nothing
            // but still raises the request.
            long add = amount > 0 ? amount : 0, sub = amount < 0 ? -amount : 0;
            switch (c)
            {
                case eCurrency.Gold:
                    // The balance and totals are updated before the request is raised, so
                    // listeners see the new balance; the amount is narrowed to int for the
                    // request.
                    Gold = Gold + amount;
                    GoldCredited = GoldCredited + add;
                    GoldDebited = GoldDebited + sub;
                    if (azj != null) azj(Gold, (int)amount, guid);
                    break;
                case eCurrency.Cash:
                    Cash = Cash + amount;
                    CashCredited = CashCredited + add;
                    CashDebited = CashDebited + sub;
                    if (azi != null) azi(Cash, (int)amount, guid);
                    break;
                case eCurrency.Hustle:
                    Hustle = Hustle + amount;
                    HustleCredited = HustleCredited + add;
                    HustleDebited = HustleDebited + sub;
                    if (azk != null) azk(Hustle, (int)amount, guid);
                    break;
                case eCurrency.Stable:
                    Stable = Stable + amount;
                    StableCredited = StableCredited + add;
                    StableDebited = StableDebited + sub;
                    if (azl != null) azl(Stable, (int)amount, guid);
                    break;
            }
        }

        private void Spend(eCurrency c, long price, string sink, int count, ds callback,
            Dictionary<string, long> gow = null)
        {
            // Example: a balance of 100 and a price of 130 give a shortfall of 30; a price of zero
            // or less skips the check and the debit.
            if (price > 0 && price > GetBalance(c))
            {
                // Without a callback nothing is reported; with one that can't prompt, it gets
                // false at once.
                if (callback != null && azh != null && !azn.ContainsValue(callback))
                {
                    // A null sink is stored under the empty-string key.
                    string key = sink ?? string.Empty;
                    azn[key] = callback;
                    // Spend debits nothing on this path; the wrapper removes the pending entry
                    // before forwarding, so the same callback can prompt again later.
                    azh(c, (int)price, price - GetBalance(c), sink, ok => { azn.Remove(key); callback(ok); }, gow);
                }
                else if (callback != null) callback(false);
                return;
            }
            if (price > 0)
            {
                // The debit goes through Change with a null guid, and the quest system is told the
                // price only afterwards.
                Change(c, -price, null);
                if (GameManager.Instance != null && GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
                    GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.CURRENCY, (int)price);
            }
            // Also reports success when the price is zero or less, even though nothing was
            // debited.
            if (callback != null) callback(true);
        }

        public void SpendCurrency(eCurrency c, int amount, string sink, int count, CurrencyCallback callback, bool b,
            string guid = null, Dictionary<string, long> gow = null)
        {
            Spend(c, amount, sink, count, callback == null ? null : new ds(callback), gow);
        }

        /// <summary>
        /// Routes to Spend, so this also debits the amount rather than adding it.
        /// </summary>
        public void CollectResource(eCurrency c, int amount, string sink, int count,
            WalletCurrency.OnWalletSuccessDelegate callback, bool b, string guid, Dictionary<string, long> gow)
        {
            Spend(c, amount, sink, count, callback == null ? null : new ds(callback), gow);
        }

        public void SpendMoney(eCurrency c, int amount, string sink, int count, ds callback,
            Dictionary<string, long> gow)
        {
            Spend(c, amount, sink, count, callback, gow);
        }

        /// <summary>
        /// The plain entry points below differ only in name; each passes to Spend without a gow
        /// dictionary.
        /// </summary>
        public void DebitCurrency(eCurrency c, int amount, string sink, int count, ds callback)
        {
            Spend(c, amount, sink, count, callback);
        }

        public void DecrementCurrency(eCurrency c, int amount, string sink, int count, ds callback)
        {
            Spend(c, amount, sink, count, callback);
        }

        public void SpendAmount(eCurrency c, int amount, string sink, int count, ds callback)
        {
            Spend(c, amount, sink, count, callback);
        }

        public void UseCurrencies(eCurrency c, int amount, string sink, int count, ds callback)
        {
            Spend(c, amount, sink, count, callback);
        }

        public void AttemptTransaction(eCurrency c, int amount, string sink, int count, ds callback)
        {
            Spend(c, amount, sink, count, callback);
        }

        public void ApplyCharge(eCurrency c, float amount, string sink, int count, ds callback)
        {
            // The cast drops the fraction: an amount of 9.9 charges 9.
            Spend(c, (long)amount, sink, count, callback);
        }

        public void AddCurrency(eCurrency c, long amount, string source = null, bool b = false, string guid = null,
            string reason = null)
        {
            // Amounts of zero or less are ignored here.
            if (amount > 0) Change(c, amount, guid);
        }

        public void AddToCurrency(eCurrency c, int amount, string reason, int count)
        {
            // Any sign reaches Change: -50 on a balance of 20 leaves -30 with no shortfall check
            // and books 50 as debited.
            Change(c, amount, null);
        }
    }

    /// <summary>
    /// Adds nothing, but building one runs the Wallet constructor and so rewires the static
    /// actions.
    /// </summary>
    public class dq : Wallet { }

    public static class m_WcInstance
    {
        public static void SpendMoney(eCurrency c, int amount, string sink, int count, Wallet.ds callback,
            Dictionary<string, long> gow)
        {
            // Needs GameManager.Instance and its player data to be set, and forwards to that
            // player's wallet.
            GameManager.Instance.MyPlayerData.MyWallet.SpendMoney(c, amount, sink, count, callback, gow);
        }
    }
}
