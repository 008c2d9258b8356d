/*
 * Describes one gacha as a serializable store item: its options, art paths and colors, shard
 * settings and display flags. The query methods all walk m_GachaOption the same way. Each takes
 * items either straight from an option or, for pool options, from the pool the gacha warehouse
 * returns, and drops items outside the player's current XP range through IsOutOfXpRange. They
 * differ in what they build: deduplicated infos, three-star characters, logos or probability
 * groups. CompareTo orders gachas by banner open time, then by whether tickets are owned, then by
 * the fixed ranks in GetOrder, while static helpers map a game mode to its shard gacha type,
 * limit, owned shards and fight reward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Gacha : StoreItem
{
    /// <summary>
    /// Each option either carries its own GachaItem list (OPTION_ITEM) or names a pool type
    /// (OPTION_POOL) that is resolved through the gacha warehouse at query time. Every query method
    /// below walks this list in order.
    /// </summary>
    public List<GachaItemOption> m_GachaOption;

    public GachaType m_eGachaCollectionType;
    public eGachaCategory m_eGachaCategory;
    public eGachaTabType m_eGachaTab; //Set the Gacha Tab

    //2D Path for the current Gacha
    public string m_Path2DBase = string.Empty;
    public string m_Path2DOverlay1 = string.Empty;
    public string m_Path2DOverlay2 = string.Empty;
    //3D Path for the current Gacha
    public string m_Path3D = string.Empty;
    //BaseColor of the current 2D Gacha
    public Color m_ColorBase = Color.white;
    //OverlayColor of the current 2D Gacha
    public Color m_ColorOverlay = Color.white;
    //BaseColor of the current 3D Gacha
    public Color m_Color3D = Color.white;
    //OverlayColor of the current 3D Gacha
    public Color m_Color3DOverlay = Color.white;

    /// <summary>
    /// Read by GetMaxGachaShardLimit from the STORY_SHARDS, EVENT_SHARDS, VERSUS_SHARDS and
    /// ALLIANCE_SHARDS gacha references, so the value matters on those entries.
    /// </summary>
    public int m_MaxShardLimit = 0;

    public string m_PathShardBase = string.Empty;
    public string m_PathShardOverlay1 = string.Empty;
    public string m_PathShardOverlay2 = string.Empty;

    public bool m_IsShardGacha = false;
    public long m_TimeInSecond = 0;
    public int m_UpgradesLeft = 0;
    public bool HideInMenu = false;
    public bool PityTimer = false;
    /// <summary>
    /// Flag for items in main queu that should not be duplicates within same queu
    /// </summary>
    public bool AvoidDuplicates = true;

    public bool HideRates = false;
    public bool HideItems = false;
    /// <summary>
    /// CompareTo treats any negative value, including this default, as an active banner. A positive
    /// value counts as active only while it is still greater than GameManager.TimeInSeconds, and
    /// zero counts as inactive.
    /// </summary>
    public long m_OpenEpocTime = -1;
    public bool m_ShowTicker = false;
    public eGachaContentType m_eGachaContentType;
    /// <summary>
    /// Looked up through GameManager on each access rather than stored, so it always reflects the
    /// current player data.
    /// </summary>
    private PlayerTeamSystem PlayerTeamSystem
    {
        get { return GameManager.Instance.MyPlayerData.MyPlayerTeamSystem; }
    }

    public Gacha()
        : base(eItemCategory.GACHA)
    {
        // Starts with an empty option list so the query loops can run before any option exists.
        // AddGachaOption appends default-constructed options to it.
        m_GachaOption = new List<GachaItemOption>();
    }

    public void AddGachaOption()
    {
        m_GachaOption.Add(new GachaItemOption());
    }

    /// <summary>
    ///  Check if the current tab is available on this gacha
    /// </summary>
    /// <param name="tab"></param>
    /// <returns></returns>
    public bool ValidTab(eGachaTabType tab)
    {
        //Any type always allowed
        if (m_eGachaTab == eGachaTabType.ALL || tab == eGachaTabType.ALL)
            return true;

        //Compare tabs
        return (tab == m_eGachaTab);
    }

    /// <summary>
    /// Checks if the item is available for the given player level.
    /// </summary>
    private static bool IsOutOfXpRange(GachaItem item, int currentXpLevel)
    {
        // An item is excluded when the level is below XpLevelRequired, or when XpLevelMaxCap is
        // zero or more and the level exceeds it, so a negative cap means no upper bound. Example:
        // with required 5 and cap -1, level 3 is out and level 40 is in; with cap 10, level 11 is
        // out.
        return currentXpLevel < item.XpLevelRequired || (item.XpLevelMaxCap >= 0 && currentXpLevel > item.XpLevelMaxCap);
    }

    public List<ItemInfo> GetGachaInfo()
    {
        // The player's level is read once, cast to int and used for every item filtered in this
        // call.
        int currentXpLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
        // build the list to return
        List<ItemInfo> GachaInfos = new List<ItemInfo>();

        // With HideItems set, the real contents are not listed at all.
        if (!HideItems)
        {
            // addup the info given by all the options
            for (int i = 0; i < m_GachaOption.Count; i++)
            {
                // An option of any type other than these two adds nothing to the result.
                switch (m_GachaOption[i].m_eGachaItemOptionType)
                {
                    case eGachaItemOptionType.OPTION_ITEM:
                        for (int j = 0; j < m_GachaOption[i].m_GachaItem.Count; j++)
                        {
                            if (IsOutOfXpRange(m_GachaOption[i].m_GachaItem[j], currentXpLevel))
                            {
                                continue;
                            }
                            // Duplicates are collapsed across all options, item and pool alike,
                            // because the check below searches the whole result list. A later
                            // entry with the same Item, Subtype1 and Subtype2 is dropped, and only
                            // the first one seen is kept.
                            ItemInfo info = new ItemInfo(m_GachaOption[i].m_GachaItem[j]);

                            //If there is more than one Item with the same info do not add anything to the Info list.
                            if (GachaInfos.Find(x => x.Item == info.Item && x.Subtype1 == info.Subtype1 && x.Subtype2 == info.Subtype2) == null)
                            {
                                GachaInfos.Add(info);
                            }
                        }
                        break;
                    case eGachaItemOptionType.OPTION_POOL:
                        GachaPool eGachaPool = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaPoolReference(m_GachaOption[i].m_eGachaItemPoolType);
                        // A pool type the warehouse does not resolve is skipped without logging,
                        // unlike in GetGachaLogos.
                        if (eGachaPool != null)
                        {
                            for (int j = 0; j < eGachaPool.m_GachaItem.Count; j++)
                            {
                                if (IsOutOfXpRange(eGachaPool.m_GachaItem[j], currentXpLevel))
                                {
                                    continue;
                                }

                                ItemInfo info = new ItemInfo(eGachaPool.m_GachaItem[j]);

                                if (GachaInfos.Find(x => x.Item == info.Item && x.Subtype1 == info.Subtype1 && x.Subtype2 == info.Subtype2) == null)
                                {
                                    GachaInfos.Add(info);
                                }
                            }
                        }
                        break;
                }
            }
        }
        else
        {
            // Six empty NONE-category entries are returned instead, so a caller gets six entries
            // whenever items are hidden.
            for (int i = 0; i < 6; i++)
            {
                GachaInfos.Add(new ItemInfo(eItemCategory.NONE, 0, 0, 0, 0));
            }
        }
        return GachaInfos;
    }

    public List<GachaItem> GetGacha3StarCharactersItems()
    {
        // Unlike GetGachaInfo, this keeps duplicates and ignores HideItems. It returns only
        // XP-eligible character items whose m_subType2 equals THREE_STAR.
        int currentXpLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
        // build the list to return
        List<GachaItem> GachaInfos = new List<GachaItem>();

        // addup the info given by all the options
        for (int i = 0; i < m_GachaOption.Count; i++)
        {
            switch (m_GachaOption[i].m_eGachaItemOptionType)
            {
                case eGachaItemOptionType.OPTION_ITEM:
                    for (int j = 0; j < m_GachaOption[i].m_GachaItem.Count; j++)
                    {
                        if (IsOutOfXpRange(m_GachaOption[i].m_GachaItem[j], currentXpLevel))
                        {
                            continue;
                        }
                        GachaItem info = m_GachaOption[i].m_GachaItem[j];

                        if (info.ItemCat == eItemCategory.CHARACTERS)
                        {
                            if (info.m_subType2 == (int)eCharacterRarity.THREE_STAR)
                            {
                                GachaInfos.Add(info);
                            }
                        }
                    }
                    break;
                case eGachaItemOptionType.OPTION_POOL:
                    GachaPool eGachaPool = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaPoolReference(m_GachaOption[i].m_eGachaItemPoolType);
                    // Unresolved pools are skipped here without any log.
                    if (eGachaPool != null)
                    {
                        for (int j = 0; j < eGachaPool.m_GachaItem.Count; j++)
                        {
                            if (IsOutOfXpRange(eGachaPool.m_GachaItem[j], currentXpLevel))
                            {
                                continue;
                            }

                            GachaItem info = eGachaPool.m_GachaItem[j];

                            if (info.ItemCat == eItemCategory.CHARACTERS)
                            {
                                if (info.m_subType2 == (int)eCharacterRarity.THREE_STAR)
                                {
                                    GachaInfos.Add(info);
                                }
                            }
                        }
                    }
                    break;
            }
        }
        return GachaInfos;
    }

    public List<VaultItem> GetGachaLogos()
    {
        // Unlike GetGachaInfo, every XP-eligible item yields a logo, so an item listed twice gives
        // two logos. HideItems is not consulted.
        int currentXpLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
        // build the list to return
        List<VaultItem> VaultInfos = new List<VaultItem>();

        // addup the info given by all the options
        for (int i = 0; i < m_GachaOption.Count; i++)
        {
            switch (m_GachaOption[i].m_eGachaItemOptionType)
            {
                case eGachaItemOptionType.OPTION_ITEM:
                    for (int j = 0; j < m_GachaOption[i].m_GachaItem.Count; j++)
                    {
                        if (IsOutOfXpRange(m_GachaOption[i].m_GachaItem[j], currentXpLevel))
                        {
                            continue;
                        }
                        VaultItem VaultInfo = GachaItem.GetItemLogo(m_GachaOption[i].m_GachaItem[j]);
                        VaultInfos.Add(VaultInfo);
                    }
                    break;
                case eGachaItemOptionType.OPTION_POOL:
                    GachaPool eGachaPool = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaPoolReference(m_GachaOption[i].m_eGachaItemPoolType);
                    if (eGachaPool != null)
                    {
                        for (int j = 0; j < eGachaPool.m_GachaItem.Count; j++)
                        {
                            if (IsOutOfXpRange(eGachaPool.m_GachaItem[j], currentXpLevel))
                            {
                                continue;
                            }

                            VaultItem VaultInfo = GachaItem.GetItemLogo(eGachaPool.m_GachaItem[j]);
                            VaultInfos.Add(VaultInfo);
                        }
                    }
                    else
                    {
                        // Only this method logs an unresolved pool, naming both the gacha type and
                        // the pool type so the missing warehouse entry can be traced.
                        Debug.LogError("Invalid Pool in: " + m_eGachaCollectionType + " --- Pool: " + m_GachaOption[i].m_eGachaItemPoolType);
                    }
                    break;
            }
        }

        // ShuffleList takes the list by ref, so the caller receives whatever it leaves in
        // VaultInfos, not necessarily the option order.
        Utility.ShuffleList(ref VaultInfos);
        return VaultInfos;
    }

    /// <summary>
    /// Gets the gacha probabilities and groups by category - featured with highest probablity goes on top.
    /// </summary>
    /// <returns></returns>
    public List<GachaItemInfoGroup> GetGachaProbabilityInfo()
    {
        // Builds the display groups in a single pass. Each XP-eligible direct item may go into a
        // shared featured group and always goes into a regular group, while each resolved pool
        // becomes a group of its own. ItemInfoGroup is a scratch variable shared by both branches,
        // and each step reassigns it before use.
        int currentXpLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
        GachaPool eGachaPool = null;
        GachaItemInfoGroup ItemInfoGroup = null;

        // build the list to return
        List<GachaItemInfoGroup> ItemInfos = new List<GachaItemInfoGroup>();

        // addup the info given by all the options
        for (int i = 0; i < m_GachaOption.Count; i++)
        {
            switch (m_GachaOption[i].m_eGachaItemOptionType)
            {
                case eGachaItemOptionType.OPTION_ITEM:
                    for (int j = 0; j < m_GachaOption[i].m_GachaItem.Count; j++)
                    {
                        if (IsOutOfXpRange(m_GachaOption[i].m_GachaItem[j], currentXpLevel))
                        {
                            continue;
                        }

                        // A featured item is added twice: once here to the single featured group,
                        // and again below to its regular group, because nothing skips the grouping
                        // step after this block.
                        if (m_GachaOption[i].m_GachaItem[j].Featured)
                        {
                            ItemInfoGroup = ItemInfos.Find(x => x.Featured == true);

                            if (ItemInfoGroup != null)
                            {
                                // The featured rate is the item's Probability scaled by its
                                // option's percentage. Example: Probability 20 in an option with
                                // m_probablity 50 gives 20 * (50 / 100f) = 10.
                                ItemInfoGroup.Info.Add(new GachaItemInfo(new ItemInfo(m_GachaOption[i].m_GachaItem[j]), m_GachaOption[i].m_GachaItem[j].Probability * (m_GachaOption[i].m_probablity / 100f)));
                            }
                            else
                            {
                                // The featured group takes the option index and category of the
                                // first featured item met, SubType2 for characters and SubType1
                                // otherwise, a group probability of 0, and Featured set to true.
                                // Later featured items from any option join this group.
                                ItemInfoGroup = new GachaItemInfoGroup(i, m_GachaOption[i].m_GachaItem[j].ItemCat, m_GachaOption[i].m_GachaItem[j].ItemCat == eItemCategory.CHARACTERS ? m_GachaOption[i].m_GachaItem[j].SubType2 : m_GachaOption[i].m_GachaItem[j].SubType1, 0, true);
                                ItemInfoGroup.Info = new List<GachaItemInfo>() { new GachaItemInfo(new ItemInfo(m_GachaOption[i].m_GachaItem[j]), m_GachaOption[i].m_GachaItem[j].Probability * (m_GachaOption[i].m_probablity / 100f)) };
                                ItemInfoGroup.Info.Sort((x, y) => x.Compare(y));
                                ItemInfos.Add(ItemInfoGroup);
                            }
                        }

                        //Get the item categories that we need to group eg: Characters, 2 star, 
                        if (m_GachaOption[i].m_GachaItem[j].ItemCat == eItemCategory.CHARACTERS)
                            ItemInfoGroup = ItemInfos.Find(x => x.Featured == false && x.Item == m_GachaOption[i].m_GachaItem[j].ItemCat && x.Subtype == m_GachaOption[i].m_GachaItem[j].SubType2);
                        else if (m_GachaOption[i].m_GachaItem[j].ItemCat == eItemCategory.CURRENCY)
                            //Can't rely on the subtype so just use the item category for currency.
                            ItemInfoGroup = ItemInfos.Find(x => x.Item == m_GachaOption[i].m_GachaItem[j].ItemCat);
                        else
                        {
                            // Items outside characters and currency group by category within the
                            // same option index i, so one category in two options gives two
                            // groups. Characters instead merge across options by rarity subtype in
                            // non-featured groups, and currency merges by category alone.
                            ItemInfoGroup = ItemInfos.Find(x => x.Item == m_GachaOption[i].m_GachaItem[j].ItemCat && x.Index == i);
                        }

                        if (ItemInfoGroup != null)
                        {
                            // Items joining an existing group keep their raw Probability; only the
                            // featured copy above is scaled.
                            ItemInfoGroup.Info.Add(new GachaItemInfo(new ItemInfo(m_GachaOption[i].m_GachaItem[j]), m_GachaOption[i].m_GachaItem[j].Probability));
                        }
                        else
                        {
                            // A new regular group records option index i, the item's category,
                            // SubType2 for characters or SubType1 otherwise, and the option's
                            // m_probablity as the group rate. A character group's rate therefore
                            // comes from whichever option first produced that rarity.
                            ItemInfoGroup = new GachaItemInfoGroup(i, m_GachaOption[i].m_GachaItem[j].ItemCat, m_GachaOption[i].m_GachaItem[j].ItemCat == eItemCategory.CHARACTERS ? m_GachaOption[i].m_GachaItem[j].SubType2 : m_GachaOption[i].m_GachaItem[j].SubType1, m_GachaOption[i].m_probablity, false);
                            // The item that creates a group keeps its raw Probability, like
                            // later items in that group. Changing this
                            // changes the displayed rates.
                            ItemInfoGroup.Info = new List<GachaItemInfo>() { new GachaItemInfo(new ItemInfo(m_GachaOption[i].m_GachaItem[j]), m_GachaOption[i].m_GachaItem[j].Probability) };
                            ItemInfoGroup.Info.Sort((x, y) => x.Compare(y));
                            ItemInfos.Add(ItemInfoGroup);
                        }
                    }
                    break;
                case eGachaItemOptionType.OPTION_POOL:
                    // eGachaPool is declared outside the loop and is overwritten for each pool
                    // option.
                    eGachaPool = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaPoolReference(m_GachaOption[i].m_eGachaItemPoolType);
                    if (eGachaPool != null)
                    {
                        // Each resolved pool option creates a fresh group that never merges with
                        // earlier ones. It gets index -1, the pool's own category, the GACHAPOOL
                        // special subtype, and the option's m_probablity as its rate.
                        ItemInfoGroup = new GachaItemInfoGroup(-1, eGachaPool.m_ePoolItemCategoryType, (int)eSpecialSubType.GACHAPOOL, m_GachaOption[i].m_probablity, false);

                        ItemInfoGroup.Info = new List<GachaItemInfo>();
                        for (int j = 0; j < eGachaPool.m_GachaItem.Count; j++)
                        {
                            if (IsOutOfXpRange(eGachaPool.m_GachaItem[j], currentXpLevel))
                            {
                                continue;
                            }

                            ItemInfoGroup.Info.Add(new GachaItemInfo(new ItemInfo(eGachaPool.m_GachaItem[j]), eGachaPool.m_GachaItem[j].Probability));
                        }

                        // A pool whose items are all outside the player's XP range adds no group
                        // at all.
                        if (ItemInfoGroup.Info.Count > 0)
                        {
                            // Sorted with GachaItemInfo.Compare only after every eligible pool
                            // item has been added.
                            ItemInfoGroup.Info.Sort((x, y) => x.Compare(y));
                            ItemInfos.Add(ItemInfoGroup);
                        }
                    }
                    break;
            }
        }
        return ItemInfos;
    }

    public override void InitItem()
    {
        // The key is the lowercased category name, a dot, then the lowercased collection type
        // name. For example, a GACHA category with collection type DAILY gives "gacha.daily".
        m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_eGachaCollectionType.ToString().ToLower();
        // OnSetStoreItemReff is passed as the callback, and it repeats this same lookup.
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    private void OnSetStoreItemReff()
    {
        // Runs the lookup again with the same key and registers itself once more as the callback.
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    /// <summary>
    /// Compares this gacha with another one for ordering.
    /// </summary>
    /// <param name="gacha">Gacha.</param>
    public int CompareTo(Gacha gacha)
    {
        // Both counts read the same player inventory. Time-based gachas count the Quantity of
        // their timed entry, or 0 when there is none, and the others use GetGachaQuantity.
        ItemInventory itemsInventoryReference = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory;
        int thisTicketsOwnedCount = (m_eGachaCategory == eGachaCategory.TIME_BASED) ? (itemsInventoryReference.GetTimedGacha(m_eGachaCollectionType) == null ? 0 : itemsInventoryReference.GetTimedGacha(m_eGachaCollectionType).Quantity) : itemsInventoryReference.GetGachaQuantity(m_eGachaCollectionType);
        int comparingTicketsOwnedCount = (gacha.m_eGachaCategory == eGachaCategory.TIME_BASED) ? (itemsInventoryReference.GetTimedGacha(gacha.m_eGachaCollectionType) == null ? 0 : itemsInventoryReference.GetTimedGacha(gacha.m_eGachaCollectionType).Quantity) : itemsInventoryReference.GetGachaQuantity(gacha.m_eGachaCollectionType);

        // A banner counts as active when its open time is negative, or when it is positive and
        // still ahead of GameManager.TimeInSeconds. Zero or a past time counts as inactive.
        bool isBannerActive = m_OpenEpocTime < 0 || (m_OpenEpocTime > 0 && m_OpenEpocTime > GameManager.TimeInSeconds);
        bool isBannerActiveCompare = gacha.m_OpenEpocTime < 0 || (gacha.m_OpenEpocTime > 0 && gacha.m_OpenEpocTime > GameManager.TimeInSeconds);

        // Banner activity is decided first: if either side is active, ticket counts are never
        // consulted.
        if (isBannerActive || isBannerActiveCompare)
        {
            if (isBannerActive && isBannerActiveCompare)
            {
                // The arguments are reversed, so the gacha with the higher GetOrder value compares
                // as smaller. Example: for HOURLY (59) against DAILY (58), 58.CompareTo(59)
                // returns -1, which puts HOURLY first in an ascending sort.
                return GetOrder(gacha.m_eGachaCollectionType).CompareTo(GetOrder(m_eGachaCollectionType));
            }
            else if(isBannerActive)
            {
                // Only this gacha is active, so it compares as greater than the inactive one.
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            // Only whether each side owns any tickets matters, not how many. Holdings of 1 and 5
            // fall back to GetOrder, just as 0 and 0 do.
            if ((thisTicketsOwnedCount > 0 && comparingTicketsOwnedCount > 0) || (thisTicketsOwnedCount <= 0 && comparingTicketsOwnedCount <= 0))
            {
                //Same number of tickets owned so compared in a different way
                return GetOrder(gacha.m_eGachaCollectionType).CompareTo(GetOrder(m_eGachaCollectionType));
            }
            else if (thisTicketsOwnedCount > comparingTicketsOwnedCount)
            {
                // This gacha owns tickets and the other does not, so this one compares as smaller.
                return -1;
            }
            // Reached only when the other gacha owns tickets and this one does not.
            return 1;
        }
    }

    public static string GetSprite(GachaType type)
    {
        return "LootBasicBase";
    }

    public static string GetShardSprite(GachaType type)
    {
        return "ShardBase";
    }

    /// <summary>
    /// Fixed ranks, where a higher value means earlier placement in CompareTo. Types sharing a case
    /// share a rank and compare as equal there.
    /// </summary>
    public static int GetOrder(GachaType type)
    {
        switch (type)
        {
            case GachaType.HOURLY: return 59;
            case GachaType.DAILY: return 58;
            case GachaType.STORY_SHARDS: return 57;
            case GachaType.VERSUS_SHARDS: return 56;
            case GachaType.EVENT_SHARDS: return 55;
            case GachaType.ALLIANCE_SHARDS: return 54;

            case GachaType.OVERDRIVE: return 49;
            case GachaType.OVERDRIVE_SUPER: return 48;
            case GachaType.OVERDRIVE_STAR2: return 47;
            case GachaType.OVERDRIVE_STAR3: return 46;
            case GachaType.OVERDRIVE_STAR4: return 45;

            case GachaType.SKILLS: return 39;
            case GachaType.SKILLS_STEAL: 
            case GachaType.SKILLS_SMASH: return 38;
            case GachaType.SKILLS_SUPER: return 37;
            case GachaType.SKILLS_STEAL_SUPER:
            case GachaType.SKILLS_SMASH_SUPER: return 36;
            case GachaType.SKILLS_STAR2: return 35;
            case GachaType.SKILLS_STAR3: return 34;
            case GachaType.SKILL_STAR3_BRAWLER:
            case GachaType.SKILL_STAR3_WILDCARD:
            case GachaType.SKILL_STAR3_TECHNICIAN:
            case GachaType.SKILL_STAR3_POWERHOUSE:
            case GachaType.SKILL_STAR3_HIGHFLYER:
            case GachaType.SKILL_STAR3_SHOWMAN: return 33;
            case GachaType.SKILLS_STAR4: return 32;
            case GachaType.SKILL_STAR4_BRAWLER:
            case GachaType.SKILL_STAR4_WILDCARD:
            case GachaType.SKILL_STAR4_TECHNICIAN:
            case GachaType.SKILL_STAR4_POWERHOUSE:
            case GachaType.SKILL_STAR4_HIGHFLYER:
            case GachaType.SKILL_STAR4_SHOWMAN: return 31;

            case GachaType.RANK_UP_WEIGHTS: return 29;
            case GachaType.RANK_UP_WEIGHTS_SUPER: return 28;

            case GachaType.RANKUP_T2_BASIC: return 27;
            case GachaType.RANKUP_T2_BRAWLER:
            case GachaType.RANKUP_T2_WILDCARD:
            case GachaType.RANKUP_T2_TECHNICIAN:
            case GachaType.RANKUP_T2_POWERHOUSE:
            case GachaType.RANKUP_T2_HIGHFLYER:
            case GachaType.RANKUP_T2_SHOWMAN: return 26;

            case GachaType.RANKUP_T3_BASIC: return 25;
            case GachaType.RANKUP_T3_BRAWLER:
            case GachaType.RANKUP_T3_WILDCARD:
            case GachaType.RANKUP_T3_TECHNICIAN:
            case GachaType.RANKUP_T3_POWERHOUSE:
            case GachaType.RANKUP_T3_HIGHFLYER:
            case GachaType.RANKUP_T3_SHOWMAN: return 24;

            case GachaType.RANKUP_T4_BASIC: return 23;
            case GachaType.RANKUP_T4_BRAWLER:
            case GachaType.RANKUP_T4_WILDCARD:
            case GachaType.RANKUP_T4_TECHNICIAN:
            case GachaType.RANKUP_T4_POWERHOUSE:
            case GachaType.RANKUP_T4_HIGHFLYER:
            case GachaType.RANKUP_T4_SHOWMAN: return 22;

            case GachaType.RANKUP_T1_ADVANCED: return 21;
            case GachaType.RANKUP_T2_ADVANCED: return 20;

            case GachaType.OUTFIT_RAW:
            case GachaType.OUTFIT_SDL:
            case GachaType.OUTFIT: return 15;

            case GachaType.STAR1_SHARDS:
            case GachaType.STAR1: return 13;
            case GachaType.STAR2_SHARDS:
            case GachaType.STAR2: return 12;
            case GachaType.STAR3_SHARDS:
            case GachaType.STAR3: return 11;
            case GachaType.STAR4_SHARDS:
            case GachaType.STAR4: return 10;
            case GachaType.STAR5_SHARDS:
            case GachaType.STAR5: return 9;

            case GachaType.PREMIUM_SHARDS:
            case GachaType.PREMIUM:
            case GachaType.FEMALE: return 8;
            case GachaType.PREMIUM_SUPER_SHARDS:
            case GachaType.PREMIUM_SUPER:
            case GachaType.FEMALE_SUPER: return 7;

            case GachaType.RAW:
            case GachaType.SMACKDOWN:
            case GachaType.LEGEND: return 6;

            case GachaType.CLASS_BRAWLER:
            case GachaType.CLASS_WILDCARD:
            case GachaType.CLASS_TECHNICIAN:
            case GachaType.CLASS_POWERHOUSE:
            case GachaType.CLASS_HIGHFLYER:
            case GachaType.CLASS_SHOWMAN: return 5;

            case GachaType.CHAR_SPECIFIC_1:
            case GachaType.CHAR_SPECIFIC_2:
            case GachaType.CHAR_SPECIFIC_3:
            case GachaType.CHAR_SPECIFIC_4:
            case GachaType.CHAR_SPECIFIC_5:
            case GachaType.CHAR_SPECIFIC_6:
            case GachaType.CHAR_SPECIFIC_7:
            case GachaType.CHAR_SPECIFIC_8:
                return 4;

            case GachaType.CHAR_1:
            case GachaType.CHAR_2:
            case GachaType.CHAR_3: return 2;

            case GachaType.PPV_MAIN:
            case GachaType.PPV_RAW:
            case GachaType.PPV_SMACKDOWN:
            case GachaType.ROYAL_RUMBLE: return 1;

            // Any type not listed falls back to its own enum integer, which places it among these
            // ranks by that number.
            default: return (int)type;
        }
    }

    //Returns the gacha shards max limit based on the current gamemode.
    public static int GetMaxGachaShardLimit(eGameMode mode)
    {
        // Maps the mode to its shard gacha, using the same grouping as GetGachaType, and reads
        // m_MaxShardLimit from the warehouse's reference for that gacha. Modes without a shard
        // gacha return -1.
        switch (mode)
        {
            case eGameMode.STORY_MODE:
                return GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(GachaType.STORY_SHARDS).m_MaxShardLimit;
            case eGameMode.PVE_EVENT:
                 return GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(GachaType.EVENT_SHARDS).m_MaxShardLimit;
            case eGameMode.PVP_DEFENSE: 
            case eGameMode.PVP_EVENT:
            case eGameMode.PVP_RIVAL: 
                return GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(GachaType.VERSUS_SHARDS).m_MaxShardLimit;
            case eGameMode.ALLIANCE_EVENT: 
                return GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(GachaType.ALLIANCE_SHARDS).m_MaxShardLimit;

		} 

        return -1;
    }

    public static GachaType GetGachaType(eGameMode mode)
    {
        // Unlike the other mode helpers, an unmapped mode gets STORY_SHARDS here rather than -1.
        switch (mode)
        {
            case eGameMode.STORY_MODE: return GachaType.STORY_SHARDS;
            case eGameMode.PVE_EVENT: return GachaType.EVENT_SHARDS;
            case eGameMode.PVP_DEFENSE: 
            case eGameMode.PVP_EVENT:
            case eGameMode.PVP_RIVAL: 
                return GachaType.VERSUS_SHARDS;
            case eGameMode.ALLIANCE_EVENT: return GachaType.ALLIANCE_SHARDS;
        }

        return GachaType.STORY_SHARDS;
    }

    public static int GetTotalGachaShards(eGameMode mode)
    {
        // Returns the player's owned shards for the mode's shard gacha, using the same mode
        // grouping as GetGachaType, or -1 for any other mode.
        switch (mode)
        {
            case eGameMode.STORY_MODE: return GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.STORY_SHARDS);
            case eGameMode.PVE_EVENT: return GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.EVENT_SHARDS);
            case eGameMode.PVP_DEFENSE:
            case eGameMode.PVP_EVENT: 
            case eGameMode.PVP_RIVAL: 
                return GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.VERSUS_SHARDS);
            case eGameMode.ALLIANCE_EVENT: return GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.ALLIANCE_SHARDS);
        }

        return -1;
    }

    public static int GetFightRewardShards(eGameMode mode, eDifficulty difficulty)
    {
        // Story and PvE event rewards depend on difficulty and come from
        // SecProgressionShardsFightRewards. All three PvP modes share PanelMenuVersus.ModeShards,
        // alliance has a single value, and any other mode returns -1.
        switch (mode)
        {
            case eGameMode.STORY_MODE:
                {
                    switch (difficulty)
                    {
                        case eDifficulty.EASY:
                            {
                                return GameManager.Instance.m_gameVariables.SecProgressionShardsFightRewards.StoryModeShardsEasy;
                            }
                        case eDifficulty.MEDIUM:
                            {
                                 return GameManager.Instance.m_gameVariables.SecProgressionShardsFightRewards.StoryModeShardsMedium;
                            }
                        case eDifficulty.HARD:
                            {
                                 return GameManager.Instance.m_gameVariables.SecProgressionShardsFightRewards.StoryModeShardsHard;
                            }
                    }
                    // A difficulty other than EASY, MEDIUM or HARD gets the story easy reward.
                    return GameManager.Instance.m_gameVariables.SecProgressionShardsFightRewards.StoryModeShardsEasy;
                }

            case eGameMode.PVE_EVENT:
                {
                    switch (difficulty)
                    {
                        case eDifficulty.EASY:
                            {
                                return GameManager.Instance.m_gameVariables.SecProgressionShardsFightRewards.EventModeShardsEasy;
                            }
                        case eDifficulty.MEDIUM:
                            {
                                 return GameManager.Instance.m_gameVariables.SecProgressionShardsFightRewards.EventModeShardsMedium;
                            }
                        case eDifficulty.HARD:
                            {
                                return GameManager.Instance.m_gameVariables.SecProgressionShardsFightRewards.EventModeShardsHard;
                            }
                    }
                    // This fallback for an unlisted PvE difficulty reads the story-mode easy
                    // value, not an event-mode one.
                    return GameManager.Instance.m_gameVariables.SecProgressionShardsFightRewards.StoryModeShardsEasy;
                }

            case eGameMode.PVP_EVENT: 
            case eGameMode.PVP_DEFENSE:
            case eGameMode.PVP_RIVAL: 
                {
                    return PanelMenuVersus.ModeShards;
                }

            case eGameMode.ALLIANCE_EVENT: return GameManager.Instance.m_gameVariables.SecProgressionShardsFightRewards.AllianceModeShards;
        }

        return -1;
    }

    public void GachaCollectionTypeCallBack(string a_value, int index)
    {
        // The string is parsed into GachaType through Utility.ParseEnum, with GachaType.MAX also
        // supplied.
        m_eGachaCollectionType = Utility.ParseEnum<GachaType>(GachaType.MAX, a_value);
    }

}
