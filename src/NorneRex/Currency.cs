using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace NorneRex
{
    public enum eCurrency { None = -1, Gold, Cash, Hustle, Stable, InApp, GOLD = Gold, CASH = Cash, COINS = Gold, Gems = Cash }

    /// <summary>
    /// A cost: currency (ayo) and amount (ayp), read under several names. hup is the empty cost.
    /// </summary>
    public class dm
    {
        public static readonly dm hup = new dm(eCurrency.None, 0f);
        public eCurrency ayo;
        public float ayp;
        public dm() { }
        public dm(eCurrency currency, float amount) { ayo = currency; ayp = amount; }
        public eCurrency CurrencyType { get { return ayo; } }
        public eCurrency currencyType { get { return ayo; } }
        public eCurrency Type { get { return ayo; } }
        public eCurrency m_key { get { return ayo; } }
        public float Amount { get { return ayp; } }
        public float amount { get { return ayp; } set { ayp = value; } }
        public float Value { get { return ayp; } }
        public float m_value { get { return ayp; } }
        public bool huo { get { return ayo != eCurrency.None && ayp > 0; } }
        public bool isValid { get { return huo; } }
        public static implicit operator dm(CurrencyAmount c) { return new dm(c.Currency, c.Amount); }
    }

    public struct CurrencyType
    {
        public static readonly dm Default = dm.hup;
        public static implicit operator dm(CurrencyType c) { return dm.hup; }
    }

    public static class eCostType
    {
        public static readonly dm None = dm.hup;
    }

    public class CurrencyData
    {
        public ObscuredLong gold, cash, hustle, stable;
        public long goldAmount { get { return gold; } set { gold = value; } }
        public long cashAmount { get { return cash; } set { cash = value; } }
        public long hustleAmount { get { return hustle; } set { hustle = value; } }
        public long stableAmount { get { return stable; } set { stable = value; } }
    }

    public static class WalletCurrency
    {
        public delegate void OnWalletSuccessDelegate(bool success);
    }

    /// <summary>
    /// An opponent's wallet as read back from the summary it published.
    /// </summary>
    public class OpponentWallet
    {
        public long CU1, CU2, RP1, RP2, PTS1, PTS2, PTS3, PTS4;
        public ObscuredLong DortedexSeasonBonus1_Points, DortedexSeasonBonus1_Shards, DortedexSeasonBonus2_Points, DortedexSeasonBonus2_Shards, DortedexSeasonBonus3_Points, DortedexSeasonBonus3_Shards;
    }

    /// <summary>
    /// The four balances behind CurrencyWallet: cash, gold, hustle, stable.
    /// </summary>
    internal class dp
    {
        internal ObscuredLong huq, hur, hus, hut;
    }

    /// <summary>
    /// The obfuscator's constant table that CurrencyItem reads. Its values are hidden and are not
    /// decoded here; nothing creates a CurrencyItem.
    /// </summary>
    internal static class IntArrayDecoder
    {
        internal static int hpk(int index) { throw new NotSupportedException(); }
    }
}

public static class eWalletMode { public static readonly NorneRex.dm Normal = NorneRex.dm.hup; }
