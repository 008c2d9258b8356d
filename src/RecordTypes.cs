using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How a reward limit is compared with a score or rank.
/// </summary>
public class RwdCondition
{
    public enum eOperator { none = -1, gt, gte, lt, lte, equ, range, max, min }
    public eOperator Operation = eOperator.none;
    public double Limit, LimitMin, LimitMax;
}

/// <summary>
/// One reward step of an event: the items and the condition (score, rank or fight) that earns
/// them; a co-op fight reward also points at its target.
/// </summary>
public class RwdData : RwdCondition
{
    public List<RewardItem> Rewards = new List<RewardItem>();
    public string Field = string.Empty;
    public string CoopID = string.Empty;
    public bool IsTopPercent;
    public bool IsCoopRanking;
    public bool bRewarded;
    public double MinScore;
    private EventData m_event;
    private int m_coopIndex = -1;

    public RwdData() { }

    /// <summary>
    /// The reward of one node's fight; a co-op node's reward follows its target.
    /// </summary>
    public RwdData(EventData eventData, eGameMode mode, EpisodeNode node, int coopTargetIndex, int fightId)
    {
        m_event = eventData;
        Field = "fight";
        Limit = fightId + 1;
        Operation = eOperator.equ;
        Rewards.AddRange(node.m_nodeReward.ItemList);
        foreach (NodeFight fight in node.m_nodeFightList) Rewards.AddRange(fight.m_reward.ItemList);
        if (node.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
        {
            IsCoopRanking = true;
            m_coopIndex = coopTargetIndex;
            if (targetRef != null) CoopID = targetRef.ID;
        }
    }

    public int RewardCount { get { return Rewards == null ? 0 : Rewards.Count; } }

    public CooperativeTarget targetRef
    {
        get
        {
            CooperativeTargets targets = m_event != null ? m_event.coopTargets : null;
            return targets != null ? targets.Targets.Find(t => t.Index == m_coopIndex) : null;
        }
    }

    /// <summary>
    /// Whether the score reaches the minimum score of this reward; the minimum is handed back.
    /// </summary>
    public bool IsScoreEligible(double score, out double minScore)
    {
        minScore = MinScore;
        return score >= MinScore;
    }
}

/// <summary>
/// A weighted pool of reward items of one type.
/// </summary>
[Serializable]
public class RewardPool
{
    public eRewardItemPoolType m_eRewardPoolType;
    public List<RewardItem> m_RewardItemList = new List<RewardItem>();

    public void AddRewardItems() { m_RewardItemList.Add(new RewardItem()); }

    /// <summary>
    /// Draws one item, weighted by each item's probability.
    /// </summary>
    public RewardItem GetRewardItem()
    {
        float total = 0f;
        foreach (RewardItem item in m_RewardItemList) total += item.Probability;
        float pick = UnityEngine.Random.Range(0f, total);
        foreach (RewardItem item in m_RewardItemList)
        {
            pick -= item.Probability;
            if (pick <= 0f) return new RewardItem(item);
        }
        return m_RewardItemList.Count > 0 ? new RewardItem(m_RewardItemList[m_RewardItemList.Count - 1]) : null;
    }
}

[Serializable]
public class DailyOfferItem
{
    public StoreDataItem m_StoreDataItem;
    public bool m_showInNewsFeed;
}

/// <summary>
/// The offers of the week, one a weekday, read from the CDN data.
/// </summary>
[Serializable]
public class DailyOfferCollection : ScriptableObject
{
    public static string AssetPath = "Offers/";
    public List<DailyOfferItem> m_StoreDailyOfferItemList = new List<DailyOfferItem>();

    [Serializable]
    public class DailyOfferWrapper { public List<DailyOfferItem> m_StoreDailyOfferItemList; }

    public void Init()
    {
        DailyOfferWrapper wrapper = (DailyOfferWrapper)new iCDNUnityJSON().GetObject(AssetPath + "daily_offer_data.txt", typeof(DailyOfferWrapper));
        if (wrapper != null && wrapper.m_StoreDailyOfferItemList != null) m_StoreDailyOfferItemList = wrapper.m_StoreDailyOfferItemList;
    }

    /// <summary>
    /// Today's offer, priced from the pricing tool's items.
    /// </summary>
    public DailyOfferItem GetTodaysOffer(ZalreLia.PricingTool.ItemCollection items)
    {
        int today = (int)OfferManager.ShiftedTime.DayOfWeek;
        DailyOfferItem offer = m_StoreDailyOfferItemList.Find(x => x != null && x.m_StoreDataItem != null && x.m_StoreDataItem.m_dayOfWeek == today);
        if (offer != null && offer.m_StoreDataItem.m_StoreItemRef == null && items != null)
            offer.m_StoreDataItem.m_StoreItemRef = items.GetItem(offer.m_StoreDataItem.m_ItemID);
        if (offer != null) offer.m_StoreDataItem.m_devPayload = "daily";
        return offer;
    }
}

/// <summary>
/// The coins a squad earns over time: coins are generated each period until the claim time, when
/// they can be claimed (OnClaimReached tells the owner by its tag).
/// </summary>
public class SquadIncome
{
    public static Action<string> OnClaimReached;
    private readonly string m_tag;
    public CoinGeneration coinGeneration = new CoinGeneration();
    public long expiryTimeStamp;
    private bool m_claimSent;

    public SquadIncome(string tag) { m_tag = tag; }

    public eCoinGenerationStates State
    {
        get
        {
            if (expiryTimeStamp <= 0) return eCoinGenerationStates.None;
            return GameManager.TimeInSeconds >= expiryTimeStamp ? eCoinGenerationStates.Claim : eCoinGenerationStates.Active;
        }
    }

    public double TotalIncome { get { return coinGeneration.GeneratedCoins; } }

    public string TimeRemaining
    {
        get { return TimeSpan.FromSeconds(Math.Max(0, expiryTimeStamp - GameManager.TimeInSeconds)).ToString(@"hh\:mm\:ss"); }
    }

    /// <summary>
    /// Starts earning: the first coins after firstSec, then every rateSec, until the claim time.
    /// </summary>
    public void Intiate(long claimTimeStamp, long firstSec, long rateSec, double coins)
    {
        expiryTimeStamp = claimTimeStamp;
        m_claimSent = false;
        coinGeneration.Clear();
        coinGeneration.Intiate(GameManager.TimeInSeconds + firstSec, coins, rateSec, claimTimeStamp);
    }

    /// <summary>
    /// Generates what has fallen due and tells the owner once the claim time is reached.
    /// </summary>
    public void Synchronize()
    {
        if (expiryTimeStamp <= 0) return;
        int guard = 0;
        while (guard++ < 1000 && coinGeneration.Update(m_tag)) { }
        if (State == eCoinGenerationStates.Claim && !m_claimSent)
        {
            m_claimSent = true;
            if (OnClaimReached != null) OnClaimReached(m_tag);
        }
    }

    public void Clear()
    {
        expiryTimeStamp = 0;
        m_claimSent = false;
        coinGeneration.Clear();
    }

    public string Pack()
    {
        return string.Join("|", new string[] { expiryTimeStamp.ToString(), coinGeneration.CollectedTimeStamp.ToString(), coinGeneration.CoinsPerPeriod.ToString(),
            coinGeneration.RateSec.ToString(), coinGeneration.GeneratedCoins.ToString() });
    }

    public void Load(string data)
    {
        if (string.IsNullOrEmpty(data)) return;
        string[] t = data.Split('|');
        if (t.Length < 5) return;
        expiryTimeStamp = Utility.ParseStrToInt64(t[0], 0L);
        coinGeneration.Intiate(Utility.ParseStrToInt64(t[1], 0L), Utility.ParseStrToDouble(t[2], 0), Utility.ParseStrToInt64(t[3], 0L), expiryTimeStamp);
        coinGeneration.GeneratedCoins = Utility.ParseStrToDouble(t[4], 0);
    }
}

/// <summary>
/// An event's mode settings as the league gives them: entry cost, art, location and the rules on
/// which characters may enter (rarity, class, show, named characters, overdrive).
/// </summary>
public class ModeData
{
    public NorneRex.eCurrency costType = NorneRex.eCurrency.None;
    public int cost;
    public string bgName, iconName, locationStr;
    public double latitude, longitude, radius;
    public List<eRarity> rarityList = new List<eRarity>();
    public List<eCharacterColors> colorList = new List<eCharacterColors>();
    public List<eShowType> showTypeList = new List<eShowType>();
    public List<eCharacterNames> characterList = new List<eCharacterNames>();
    public List<eRarity> overDriveList = new List<eRarity>();
    public int overDriveLevel;

    public bool GetEligibilityRarity() { return rarityList != null && rarityList.Count > 0; }
    public bool GetEligibilityColor() { return colorList != null && colorList.Count > 0; }
    public bool GetEligibilityShowType() { return showTypeList != null && showTypeList.Count > 0; }
    public bool GetEligibilityCharacters() { return characterList != null && characterList.Count > 0; }
    public bool GetEligibilityOverDrive() { return overDriveList != null && overDriveList.Count > 0; }
    public bool GetEligibilityLocation() { return radius > 0; }

    public bool GetEligibilityActive()
    {
        return GetEligibilityRarity() || GetEligibilityColor() || GetEligibilityShowType() || GetEligibilityCharacters() || GetEligibilityOverDrive();
    }

    /// <summary>
    /// Whether a character meets every rule the mode sets.
    /// </summary>
    public bool GetEligible(eRarity rarity, eCharacterColors color, List<eShowType> showTypes, eRarity overDriveRarity, int level, eCharacterNames name)
    {
        if (GetEligibilityRarity() && !rarityList.Contains(rarity)) return false;
        if (GetEligibilityColor() && !colorList.Contains(color)) return false;
        if (GetEligibilityShowType() && (showTypes == null || !showTypes.Exists(x => showTypeList.Contains(x)))) return false;
        if (GetEligibilityCharacters() && !characterList.Contains(name)) return false;
        if (GetEligibilityOverDrive() && (!overDriveList.Contains(overDriveRarity) || level < overDriveLevel)) return false;
        return true;
    }

    /// <summary>
    /// A show rule follows the shows of the team the player chose.
    /// </summary>
    public void ConvertEventTo(PlayerTeamSystem team)
    {
        if (GetEligibilityShowType() && team != null && team.GetMySelectedShowType() != eShowType.NONE)
            showTypeList = new List<eShowType>(team.GetMyActiveShowTypeList());
    }
}

/// <summary>
/// An energy refill as the store sells it: its type, the mode it fills and how much.
/// </summary>
[Serializable]
public class EnergyRefills : StoreItem
{
    public eEnergyRefillsTypes m_eEnergyRefillsTypes;
    public eEnergyMode m_eEnergyMode;
    public int m_EnergyUnits;
    public int m_MaxUnits;

    public EnergyRefills() : base(eItemCategory.ENERGY_REFILLS) { }

    public EnergyRefills(EnergyRefills a) : base(eItemCategory.ENERGY_REFILLS)
    {
        m_eEnergyRefillsTypes = a.m_eEnergyRefillsTypes;
        m_eEnergyMode = a.m_eEnergyMode;
        m_EnergyUnits = a.m_EnergyUnits;
        m_MaxUnits = a.m_MaxUnits;
        m_ItemKey = a.m_ItemKey;
        m_StoreItemRef = a.m_StoreItemRef;
        m_SellingCost = a.m_SellingCost;
        m_SellingCostType = a.m_SellingCostType;
    }

    public override void InitItem()
    {
        m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_eEnergyRefillsTypes.ToString().ToLower() + "." + m_eEnergyMode.ToString().ToLower();
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    private void OnSetStoreItemReff()
    {
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }
}

/// <summary>
/// The loot cases and the item pools they draw from.
/// </summary>
public class GachaWarehouse
{
    public GachaCollection m_GachaCollection;
    public GachaPoolCollection m_GachaPoolCollection;

    public void Initialize()
    {
        m_GachaCollection = (GachaCollection)UnityEngine.Object.Instantiate(Resources.Load(StringIdentifier.SO_PATH_GACHA_COLLECTION, typeof(GachaCollection)));
        m_GachaCollection.Init();
        m_GachaPoolCollection = (GachaPoolCollection)UnityEngine.Object.Instantiate(Resources.Load(StringIdentifier.SO_PATH_GACHA_POOL_COLLECTION, typeof(GachaPoolCollection)));
        m_GachaPoolCollection.Init();
    }

    public Gacha GetGachaReference(GachaType type)
    {
        return m_GachaCollection.m_GachaCollectionList.Find(x => x.m_eGachaCollectionType == type);
    }

    public GachaPool GetGachaPoolReference(eGachaItemPoolType type)
    {
        return m_GachaPoolCollection.m_GachaPoolCollectionList.Find(x => x.m_eGachaPoolType == type);
    }

    public List<Gacha> GetGachaList(eGachaTabType tab)
    {
        return m_GachaCollection.m_GachaCollectionList.FindAll(x => x.ValidTab(tab));
    }
}

/// <summary>
/// A character of an alliance rival's roster.
/// </summary>
public class CharacterData : CharacterDataSummary { }

/// <summary>
/// What one alliance member has put into and taken out of the treasury in the current period.
/// </summary>
public class WalletDonation
{
    public class Amounts { public long m_gold, m_cash, m_hustle, m_stable; }
    public string userName;
    public Amounts m_Credit = new Amounts(), m_Debit = new Amounts();
    public long m_StartTime, m_EndTime;
    public const long PERIOD_SEC = 7 * 24 * 3600;

    public WalletDonation(string user) { userName = string.IsNullOrEmpty(user) ? string.Empty : user.ToLower(); }

    /// <summary>
    /// Starts a new period once the current one is over, clearing its amounts.
    /// </summary>
    public void UpdateStartEndTime()
    {
        long now = GameManager.TimeInSeconds;
        if (now < m_EndTime) return;
        m_StartTime = now;
        m_EndTime = now + PERIOD_SEC;
        m_Credit = new Amounts();
        m_Debit = new Amounts();
    }

    private static void Add(Amounts a, NorneRex.eCurrency c, long v)
    {
        if (c == NorneRex.eCurrency.Gold) a.m_gold += v;
        else if (c == NorneRex.eCurrency.Cash) a.m_cash += v;
        else if (c == NorneRex.eCurrency.Hustle) a.m_hustle += v;
        else if (c == NorneRex.eCurrency.Stable) a.m_stable += v;
    }

    public void UpdateCreditTransacation(NorneRex.eCurrency c, long amount)
    {
        UpdateStartEndTime();
        Add(m_Credit, c, amount);
    }
    public void UpdateDebitTransacation(NorneRex.eCurrency c, long amount)
    {
        UpdateStartEndTime();
        Add(m_Debit, c, amount);
    }
}

/// <summary>
/// The donations of the alliance's members; members who left drop out.
/// </summary>
public class MemberDonationStats
{
    public List<WalletDonation> m_Members = new List<WalletDonation>();

    public void RefreshToValidate(BriviTec.RG_Clan clan)
    {
        if (clan == null) m_Members.Clear();
        else m_Members.RemoveAll(x => clan.GetMember(x.userName) == null);
    }
}
