/*
 * PlayerInventory fronts two containers: an ItemInventory for owned materials, kits, tickets,
 * refills, outfits, boosts and gacha, and a StashInventory that receives whatever the item
 * inventory refuses. Each Add method fetches a definition from GameManager's warehouse and offers
 * it to the item inventory; on a false return it wraps the definition as a one-unit owned item and
 * puts it in the stash. Stash entries are addressed by list index, and both selling and claiming
 * process those indices from highest to lowest, then raise OnStashChangedEvent and save. Pack and
 * LoadData move both containers plus the recent gacha history as one '#'-joined string, while the
 * gacha pity count is stored separately in PlayerPrefs. Activating or removing a boost
 * recalculates the stats of every owned character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PlayerInventory
{
    #region INVENTORIES VAR
		//inventories
		private ItemInventory m_ItemsInventory;
        /// <summary>
        /// Receives items the item inventory rejected; its list indices are the ids that
        /// SellStashItems, ClaimStashItems and GetStashListInfo work with.
        /// </summary>
        private StashInventory m_StashInventory;

        /// <summary>
        /// Static, so one subscriber list is shared by every PlayerInventory; RemoveActiveBoost
        /// raises it only after all character stats have been recalculated.
        /// </summary>
        public static Action OnBoostExpireEvent;
        /// <summary>
        /// Alliance counterpart of OnBoostExpireEvent, raised by RemoveActiveAllianceBoost after
        /// the stat recalculation.
        /// </summary>
        public static Action OnAllianceBoostExpireEvent;
        /// <summary>
        /// Raised by SellStashItems and ClaimStashItems once all selected entries are removed,
        /// before the save is written.
        /// </summary>
        public static Action OnStashChangedEvent;
        /// <summary>
        /// Five buckets indexed by a gacha item's m_subType2 (valid range 0 to 4); each bucket is
        /// capped by GachaCharacterReceivedStarRatingIndex at the same index, and
        /// RecievedGachaItems is rebuilt from them.
        /// </summary>
        public List<GachaItem>[] m_RarityWiseGachaItems = new List<GachaItem>[5];
        /// <summary>
        /// After AddRecievedGachaItems this list is the buckets concatenated in index order 0 to 4,
        /// so it is grouped by m_subType2 rather than ordered by arrival.
        /// </summary>
        private List<GachaItem> m_RecievedGachaItems; //Holds gacha results which were claimed

        /// <summary>
        /// Not part of the Pack string: Pack writes it to PlayerPrefs under GACHA_PITY_TIMER_COUNT
        /// and LoadData reads it back, defaulting to 0 when the key is absent.
        /// </summary>
        private int m_GachaPityCount;           //The Gacha Pity count which is 0 if an A or S is claimed, but on claiming a B or a C, it increases by 1
        private const string GACHA_PITY_TIMER_COUNT = "gachaPityTimerCnt";  //The key at which the Gacha Pity count is saved
        /// <summary>
        /// Field separator inside one packed gacha item: category, subtype 1, subtype 2 and
        /// quantity are joined with it.
        /// </summary>
        public const string _stSep = "37;";
        /// <summary>
        /// Separator between packed gacha items; LoadRecentRecievedGacha splits on this first, then
        /// splits each piece on _stSep.
        /// </summary>
        public const string _stSep1 = "57;";
        #endregion

    #region ACCESORS

    /// <summary>
    /// Exposes ItemInventory's rank-up collection, keyed by string, for callers that iterate all
    /// owned rank-up materials.
    /// </summary>
    public Dictionary<string, OwnedRankUpMaterial> GetOwnedRankUpMaterial(){
        return m_ItemsInventory.OwnedRankUpMaterial;
    }

    public List<OwnedLevelUpMaterial> GetOwnedLevelUpMaterial(){
        return m_ItemsInventory.OwnedLevelUpMaterial;
    }
    
    public Dictionary<eHealKitType, OwnedHealReviveKit> GetOwnedHealReviveKits(){
        return m_ItemsInventory.OwnedHealReviveKits;
    }

    public Dictionary<eBoostID, OwnedBoostInfo> GetOwnedBoostCollection()
    {
        // Reads ItemInventory's public field directly rather than through a method, unlike the
        // other collection getters.
        return m_ItemsInventory.m_OwnedBoostCollection;
    }

    public ItemInventory MyItemsInventory
    {
        get { return m_ItemsInventory; }
    }

    public StashInventory MyStashInventory
    {
        get { return m_StashInventory; }
    }

    public List<GachaItem> RecievedGachaItems{
        get{ return m_RecievedGachaItems;}
    }
    
    /// <summary>
    /// The bucket array itself, so callers see the same five lists that AddRecievedGachaItems and
    /// LoadRecentRecievedGacha modify.
    /// </summary>
    public List<GachaItem>[] RarityWiseGachaItems{
        get{ return m_RarityWiseGachaItems;}
    }

    public int GachaPityCount{
        get{
            return m_GachaPityCount;
        }
        // No range check: LoadData sets it from PlayerPrefs and ManageGachaPityCount increments or
        // resets it.
        set{
            m_GachaPityCount = value;
        }
    }
    #endregion
    /// <summary>
    /// Allocates both containers, the history list and each of the five gacha buckets; the bucket
    /// lists must exist before LoadRecentRecievedGacha or AddRecievedGachaItems index into them.
    /// </summary>
    public PlayerInventory()
    {
        m_ItemsInventory = new ItemInventory();
        m_StashInventory = new StashInventory();
        m_RecievedGachaItems = new List<GachaItem>();
        for(int i=0; i < m_RarityWiseGachaItems.Length; i++)
        {
            m_RarityWiseGachaItems[i] = new List<GachaItem>();
        }
    }

    /// <summary>
    /// The finalizer only drops the references: it runs on the GC thread, and the inventories'
    /// lists may still be held by other code.
    /// </summary>
    ~PlayerInventory()
    {
        m_ItemsInventory = null;
	    m_StashInventory = null;
    }

    #region RankUpMaterial
    /// <summary>
    /// Looks up the rank-up definition for the tier and type, offers it to the item inventory, and
    /// stashes one unit when the item inventory returns false.
    /// </summary>
    public void AddRankUpMaterial(eTierType tierTypes, eRankUpMaterialTypes a_MatType)
    {
        // The definition is passed on without a null check, so whatever the warehouse returns
        // reaches ItemInventory.AddRankUpMaterial.
        RankUpMaterial rankupMat = GameManager.Instance.MyWareHouse.MyRankUpMatCollection.GetRankupMaterial(tierTypes, a_MatType);
        if (!m_ItemsInventory.AddRankUpMaterial(rankupMat))
        {
            OwnedRankUpMaterial rankUpMat = new OwnedRankUpMaterial(rankupMat);
            // Every overflowing call stashes a single unit, so three refused adds produce three
            // stash additions of quantity 1.
            rankUpMat.m_quantity = 1;
            m_StashInventory.AddItemsToStash(rankUpMat);
        }
    }

    public OwnedRankUpMaterial GetRankUpMaterial(eTierType tierTypes, eRankUpMaterialTypes a_MatType)
    {
        return m_ItemsInventory.GetRankUpMaterial(tierTypes, a_MatType);
    }

    /// <summary>
    /// Absent entries count as zero, so callers need not null-check before comparing quantities.
    /// </summary>
    public int GetOwnedRankUpMaterialCount(eTierType tierTypes, eRankUpMaterialTypes a_MatType)
    {
        OwnedRankUpMaterial rankUpMat = GetRankUpMaterial(tierTypes, a_MatType);
        if (rankUpMat != null)
        {
            return rankUpMat.m_quantity;
        }
        return 0;
    }

    /// <summary>
    /// True once at least one unit is owned; the donate checks for the other item kinds use the
    /// same threshold of one.
    /// </summary>
    public bool CanDonateRankUpMaterials(eTierType tierType, eRankUpMaterialTypes characterColors)
    {
        if (GetOwnedRankUpMaterialCount(tierType, characterColors) >= 1)
        {
            return true;
        }

        return false;
    }

    public void RemoveRankUpFromInventory(eTierType tierType, eRankUpMaterialTypes characterColors)
    {
        m_ItemsInventory.RemoveRankUpFromInventory(tierType, characterColors);
    }
    #endregion

    #region OverDriveMaterial
    /// <summary>
    /// Same flow as AddRankUpMaterial, using the overdrive definition copy chosen by rarity and
    /// colour.
    /// </summary>
    public void AddOverDriveMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        OverDriveMaterial odMat = GameManager.Instance.MyWareHouse.ODMatCollection.GetOverDriveMaterialCopy(rarity, a_MatColor);
        if (!m_ItemsInventory.AddOverdriveMaterial(odMat))
        {
            OwnedOverDriveMaterial ownedODMat = new OwnedOverDriveMaterial(odMat);
            ownedODMat.m_quantity = 1;
            m_StashInventory.AddItemsToStash(ownedODMat);
        }
    }

    public OwnedOverDriveMaterial GetOverDriveMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        return m_ItemsInventory.GetOverDriveMaterial(rarity, a_MatColor);
    }

    /// <summary>
    /// Reads m_quantity from the owned entry, returning 0 when the item inventory has none for this
    /// rarity and colour.
    /// </summary>
    public int GetOwnedOverDriveMaterialCount(eRarity rarity, eCharacterColors a_MatColor)
    {
        OwnedOverDriveMaterial overdriveMat = GetOverDriveMaterial(rarity, a_MatColor);
        if (overdriveMat != null)
        {
            return overdriveMat.m_quantity;
        }
        return 0;
    }

    public bool CanDonateOverDriveMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        return GetOwnedOverDriveMaterialCount(rarity, a_MatColor) >= 1;
    }

    public void RemoveOverDriveMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        m_ItemsInventory.RemoveOverDriveMaterial(rarity, a_MatColor);
    }
    #endregion

    #region SmashingSkillMaterial
    /// <summary>
    /// Same add-or-stash flow for smashing skill materials, keyed by rarity and colour.
    /// </summary>
    public void AddSmashingSkillsMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        SmashingSkillMaterial smashMat = GameManager.Instance.MyWareHouse.SmashingSkillsCollection.GetSmashingSkillsCopy(rarity, a_MatColor);
        if (!m_ItemsInventory.AddSmashingSkillMaterial(smashMat))
        {
            OwnedSmashingSkillMaterial smashingskillMat = new OwnedSmashingSkillMaterial(smashMat);
            smashingskillMat.m_quantity = 1;
            m_StashInventory.AddItemsToStash(smashingskillMat);
        }
    }

    public OwnedSmashingSkillMaterial GetSmashingSkillsMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        return m_ItemsInventory.GetSmashingSkillMaterial(rarity, a_MatColor);
    }

    /// <summary>
    /// Zero when nothing is owned for the pair, otherwise the entry's m_quantity.
    /// </summary>
    public int GetOwnedSmashingSkillsMaterialCount(eRarity rarity, eCharacterColors a_MatColor)
    {
        OwnedSmashingSkillMaterial smashingSMMat = GetSmashingSkillsMaterial(rarity, a_MatColor);
        if (smashingSMMat != null)
        {
            return smashingSMMat.m_quantity;
        }
        return 0;
    }

    public bool CanDonateSmashingSkillsMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        return GetOwnedSmashingSkillsMaterialCount(rarity, a_MatColor) >= 1;
    }

    public void RemoveSmashingSkillsMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        m_ItemsInventory.RemoveSmashingSkillsMaterial(rarity, a_MatColor);
    }
    #endregion

    #region StyleSkillMaterial
    /// <summary>
    /// Add-or-stash for style skill materials; this adder checks the warehouse result before using
    /// it.
    /// </summary>
    public void AddStyleSkillMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        StyleSkillMaterial styleMat = GameManager.Instance.MyWareHouse.StyleSkillsCollection.GetStyleSkillsCopy(rarity, a_MatColor);
        // A missing definition is only logged, and nothing is added to either container, so the
        // call has no lasting effect.
        if (styleMat == null)
        {
            Debug.Log("No StyleSkillMat: " + rarity + ", " + a_MatColor);
            return;
        }

        if (!m_ItemsInventory.AddStyleSkillMaterial(styleMat))
        {
            OwnedStyleSkillMaterial styleSkillMat = new OwnedStyleSkillMaterial(styleMat);
            styleSkillMat.m_quantity = 1;
            m_StashInventory.AddItemsToStash(styleSkillMat);
        }
    }

    public OwnedStyleSkillMaterial GetStyleSkillMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        return m_ItemsInventory.GetStyleSkillMaterial(rarity, a_MatColor);
    }

    /// <summary>
    /// Zero when no entry exists for the rarity and colour, otherwise the stored quantity.
    /// </summary>
    public int GetOwnedStyleSkillMaterialCount(eRarity rarity, eCharacterColors a_MatColor)
    {
        OwnedStyleSkillMaterial styleSkillMaterial = GetStyleSkillMaterial(rarity, a_MatColor);
        if (styleSkillMaterial != null)
        {
            return styleSkillMaterial.m_quantity;
        }
        return 0;
    }

    public bool CanDonateStyleSkillMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        return GetOwnedStyleSkillMaterialCount(rarity, a_MatColor) >= 1;
    }

    public void RemoveStyleSkillsMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        m_ItemsInventory.RemoveStyleSkillsMaterial(rarity, a_MatColor);
    }
    #endregion

    #region StealSkillMaterial
    /// <summary>
    /// Add-or-stash for steal skill materials keyed by rarity and colour.
    /// </summary>
    public void AddStealSkillsMaterial(eRarity a_rarity, eCharacterColors a_MatColor)
    {
        StealSkillMaterial stealMat = GameManager.Instance.MyWareHouse.StealSkillsCollection.GetStealSkillsCopy(a_rarity, a_MatColor);
        if (!m_ItemsInventory.AddStealSkillMaterial(stealMat))
        {
            OwnedStealSkillMaterial ownedStealMat = new OwnedStealSkillMaterial(stealMat);
            ownedStealMat.m_quantity = 1;
            m_StashInventory.AddItemsToStash(ownedStealMat);
        }
    }

    public OwnedStealSkillMaterial GetStealSkillMaterial(eRarity a_rarity, eCharacterColors a_MatColor)
    {
        return m_ItemsInventory.GetStealSkillMaterial(a_rarity, a_MatColor);
    }

    /// <summary>
    /// Returns m_quantity of the owned steal material, or 0 when there is none.
    /// </summary>
    public int GetOwnedStealSkillsMaterialCount(eRarity a_rarity, eCharacterColors a_MatColor)
    {
        OwnedStealSkillMaterial stealMat = GetStealSkillMaterial(a_rarity, a_MatColor);
        if (stealMat != null)
        {
            return stealMat.m_quantity;
        }
        return 0;
    }

    public bool CanDonateStealSkillsMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        return GetOwnedStealSkillsMaterialCount(rarity, a_MatColor) >= 1;
    }

    public void RemoveStealSkillsMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        m_ItemsInventory.RemoveStealSkillsMaterial(rarity, a_MatColor);
    }
    #endregion

    #region AutoWinTickets
    /// <summary>
    /// Auto-win tickets need no warehouse lookup: the owned ticket is built straight from the
    /// difficulty when the item inventory refuses it.
    /// </summary>
    public void AddAutoWinTicket(eEpisodeDifficulty difficulty)
    {
        if (!m_ItemsInventory.AddAutoWinTicketToInventory(difficulty))
        {
            OwnedAutoWinTicket ownedAutoWinTicket = new OwnedAutoWinTicket(difficulty);
            ownedAutoWinTicket.m_quantity = 1;
            m_StashInventory.AddItemsToStash(ownedAutoWinTicket);
        }
    }

    public OwnedAutoWinTicket GetAutoWinTicket(eEpisodeDifficulty difficulty)
    {
        return m_ItemsInventory.GetAutoWinTicket(difficulty);
    }

    /// <summary>
    /// Zero for a difficulty with no owned entry, otherwise the entry's quantity.
    /// </summary>
    public int GetOwnedAutoWinTicketCount(eEpisodeDifficulty difficulty)
    {
        OwnedAutoWinTicket ownedAutoWinTicket = GetAutoWinTicket(difficulty);
        if (ownedAutoWinTicket != null)
        {
            return ownedAutoWinTicket.m_quantity;
        }
        return 0;
    }

    /// <summary>
    /// Returns ItemInventory's result, which callers can use to tell whether a ticket was actually
    /// spent; RemoveAutoWinTicket returns nothing.
    /// </summary>
    public bool ConsumeAutoWinTicket(eEpisodeDifficulty difficulty)
    {
        return m_ItemsInventory.ConsumeAutoWinTicket(difficulty);
    }

    public bool CanDonateAutoWinTicket(eEpisodeDifficulty difficulty)
    {
        return GetOwnedAutoWinTicketCount(difficulty) >= 1;
    }

    public void RemoveAutoWinTicket(eEpisodeDifficulty difficulty)
    {
        m_ItemsInventory.RemoveAutoWinTicket(difficulty);
    }
    #endregion

    #region Character Outfits
    /// <summary>
    /// Resolves the outfit definition by id, then follows the same add-or-stash path as materials.
    /// </summary>
    public void AddOwnedOutFit(eCharOutFitIDs a_outfitId)
    {
        CharOutfit outfit = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitbyID(a_outfitId, true);
        if (outfit == null)
        {
            // An unknown outfit id is logged as an error and the method returns before touching
            // either container.
            Debug.LogError("No Char OutFit in the Collection by ID "+a_outfitId);
            return;
        }

        if (!m_ItemsInventory.AddOwnedOutFit(outfit))
        {
            OwnedCharOutfit ownedOutFit = new OwnedCharOutfit(outfit);
            ownedOutFit.m_quantity = 1;
            m_StashInventory.AddItemsToStash(ownedOutFit);
        }
    }

    public OwnedCharOutfit GetOwnedCharOutFit(eCharOutFitIDs a_outfitID)
    {
        return m_ItemsInventory.GetOwnedCharOutfit(a_outfitID);
    }

    /// <summary>
    /// Two overloads: one filters owned outfits by character, the other by character and rarity;
    /// both defer to ItemInventory.
    /// </summary>
    public List<OwnedCharOutfit> GetOwnedCharOutfitsFor(eCharacterNames a_name)
    {
        return m_ItemsInventory.GetOwnedCharOutfitsFor(a_name);
    }

    public List<OwnedCharOutfit> GetOwnedCharOutfitsFor(eCharacterNames a_name, eRarity a_rarity)
    {
        return m_ItemsInventory.GetOwnedCharOutfitsFor(a_name, a_rarity);
    }

    /// <summary>
    /// Zero when the outfit is not owned, otherwise the entry's quantity.
    /// </summary>
    public int GetOwnedCharOutfitCount(eCharOutFitIDs a_outfitID)
    {
        OwnedCharOutfit ownedOutFit = GetOwnedCharOutFit(a_outfitID);
        if (ownedOutFit != null)
        {
            return ownedOutFit.m_quantity;
        }
        return 0;
    }
    #endregion

	/// <summary>
	/// Empties only the two containers; the gacha history, the rarity buckets and the pity count
	/// keep their values.
	/// </summary>
	public void Clear()
	{
		m_ItemsInventory.Clear();
		m_StashInventory.Clear();
	}

    #region LEVEL_UP_MATERIALS
    /// <summary>
    /// Add-or-stash for level-up materials; a missing definition is silently ignored with no log.
    /// </summary>
    public void AddLevelUpMaterial(eTierType tierTypes, eCharacterColors characterColor)
    {
        LevelUpMaterial levelUpMat = GameManager.Instance.MyWareHouse.MyLevelUpCollection.GetLevelUpMaterial(tierTypes, characterColor);
        if (levelUpMat != null)
        {
            if (!m_ItemsInventory.AddLevelUpMaterial(levelUpMat))
            {
                OwnedLevelUpMaterial ownedLvlUpMat = new OwnedLevelUpMaterial(levelUpMat);
                // The stash entry's m_quantity is not set here, so it holds whatever the
                // OwnedLevelUpMaterial constructor assigns.
                m_StashInventory.AddItemsToStash(ownedLvlUpMat);
            }
        }
    }

    public OwnedLevelUpMaterial GetLevelUpMaterial(eTierType tierTypes, eCharacterColors characterColor)
    {
        return m_ItemsInventory.GetLevelUpMaterial(tierTypes, characterColor);
    }

    /// <summary>
    /// Counts come from ItemInventory.GetLevelUpMaterialCount rather than from an entry's
    /// m_quantity as the other material types do.
    /// </summary>
    public int GetOwnedLevelUpMaterialCount(eTierType tierType, eCharacterColors charColor)
    {
        return m_ItemsInventory.GetLevelUpMaterialCount(tierType, charColor);
    }

    /// <summary>
    /// Passes the caller's whole list to the item inventory, which performs the consumption.
    /// </summary>
    public void ConsumeLevelUpMaterials(List<OwnedLevelUpMaterial> list)
    {
        m_ItemsInventory.ConsumeLevelUpMaterials(list);
    }

    /// <summary>
    /// Hands a replacement list to the item inventory, which decides how it updates its level-up
    /// collection.
    /// </summary>
    public void UpdateLevelUpInventory(List<OwnedLevelUpMaterial> newlist)
    {
        m_ItemsInventory.UpdateLevelUpInventory(newlist);
    }

    public bool CanDonateLevelUpMaterials(eTierType tierType, eCharacterColors characterColors)
    {
        if (GetOwnedLevelUpMaterialCount(tierType, characterColors) >= 1)
        {
            return true;
        }

        return false;
    }

    public void RemoveLevelUpFromInventory(eTierType tierType, eCharacterColors charColor)
    {
        m_ItemsInventory.RemoveLevelUpFromInventory(tierType, charColor);
    }

    #endregion
    #region HEAL_REVIVE_KITS

    /// <summary>
    /// Heal and revive kits are built from the kit type alone when the item inventory refuses them.
    /// </summary>
    public void AddHealReviveKitToInventory(eHealKitType type)
    {
        if (!m_ItemsInventory.AddHealReviveKitToInventory(type))
        {
            OwnedHealReviveKit healReviveKit = new OwnedHealReviveKit(type);
            healReviveKit.m_quantity = 1;
            m_StashInventory.AddItemsToStash(healReviveKit);
        }
    }

    /// <summary>
    /// Decrements the kit entry's m_quantity once per requested unit.
    /// </summary>
    public void RemoveHealReviveKitFromInventory(eHealKitType type, int a_quantity)
    {
        // The owned count is read once, before the loop, and each iteration tests that same value
        // rather than a fresh count.
        int quantity = GetHealReviveKitCount(type);
        for (int i = 0; i < a_quantity; i++)
        {
            if (quantity > 0)
            {
                // The entry is fetched again on each pass and its m_quantity reduced directly,
                // without going through ItemInventory.
                OwnedHealReviveKit healRevive = GetHealReviveKit(type);
                healRevive.m_quantity--;
            }
        }
    }

    /// <summary>
    /// True when at least one kit of the type is owned.
    /// </summary>
    public bool CanDonateHealReviveKitFromInventory(eHealKitType a_type)
    {
        int count = GetHealReviveKitCount(a_type);
        if (count >= 1)
        {
            return true;
        }

        return false;
    }

    public OwnedHealReviveKit GetHealReviveKit(eHealKitType type)
    {
        return m_ItemsInventory.GetHealReviveKit(type);
    }

    public int GetHealReviveKitCount(eHealKitType type)
    {
        return m_ItemsInventory.GetHealReviveKitCount(type);
    }

    /// <summary>
    /// Forwards to ItemInventory.ConsumeHealthKit and returns its success flag.
    /// </summary>
    public bool ConsumeHealKit(eHealKitType type)
    {
        return m_ItemsInventory.ConsumeHealthKit(type);
    }
    
    #endregion
    //==============================================================================

    #region ALLIANCE_HEAL_REVIVE_KITS

    public void AddAllianceHealReviveKitToInventory(eAllianceHealKitType type)
    {
        // Alliance kits follow the same add-or-stash path as personal kits, with their own type
        // enum and owned class.
        if (!m_ItemsInventory.AddAllianceHealReviveKitToInventory(type))
        {
            AllianceOwnedHealReviveKit healReviveKit = new AllianceOwnedHealReviveKit(type);
            healReviveKit.m_quantity = 1;
            m_StashInventory.AddItemsToStash(healReviveKit);
        }
    }

    /// <summary>
    /// Same shape as RemoveHealReviveKitFromInventory: the count is taken once before the loop and
    /// the entry is decremented once per requested unit.
    /// </summary>
    public void RemoveAllianceHealReviveKitFromInventory(eAllianceHealKitType type, int a_quantity)
    {
        int quantity = GetAllianceHealReviveKitCount(type);
        for (int i = 0; i < a_quantity; i++)
        {
            if (quantity > 0)
            {
                AllianceOwnedHealReviveKit healRevive = GetAllianceHealReviveKit(type);
                healRevive.m_quantity--;
            }
        }
    }

    /// <summary>
    /// True when at least one alliance kit of the type is owned.
    /// </summary>
    public bool CanDonateAllianceHealReviveKitFromInventory(eAllianceHealKitType a_type)
    {
        int count = GetAllianceHealReviveKitCount(a_type);
        if (count >= 1)
        {
            return true;
        }

        return false;
    }

    public AllianceOwnedHealReviveKit GetAllianceHealReviveKit(eAllianceHealKitType type)
    {
        return m_ItemsInventory.GetAllianceHealReviveKit(type);
    }

    public int GetAllianceHealReviveKitCount(eAllianceHealKitType type)
    {
        return m_ItemsInventory.GetAllianceHealReviveKitCount(type);
    }

    /// <summary>
    /// Forwards to ItemInventory.ConsumeAllianceHealthKit and returns its result.
    /// </summary>
    public bool ConsumeAllianceHealKit(eAllianceHealKitType type)
    {
        return m_ItemsInventory.ConsumeAllianceHealthKit(type);
    }

    #endregion

    #region ENERGY_REFILLS
    //-----------Energy Refills---------------
    public void AddEnergyRefills(eEnergyRefillsTypes type, eEnergyMode mode)
    {
        // The true branch is empty because a successful add needs no further work; only a refusal
        // leads to the stash.
        if (m_ItemsInventory.AddEnergyRefills(type, mode))
        {
        }
        else
        {
            // Energy refills are built from type and mode, so the same type in two modes gives two
            // distinct stash entries.
            OwnedEnergyRefills ownedEnergyRefill = new OwnedEnergyRefills(type, mode);
            ownedEnergyRefill.m_quantity = 1;
            m_StashInventory.AddItemsToStash(ownedEnergyRefill);
        }
    }

    public OwnedEnergyRefills GetEnergyRefills(eEnergyRefillsTypes type, eEnergyMode mode)
    {
        return m_ItemsInventory.GetEnergyRefills(type, mode);
    }

    public int GetEnergyRefillsCount(eEnergyRefillsTypes type, eEnergyMode mode)
    {
        return m_ItemsInventory.GetEnergyRefillsCount(type, mode);
    }

    /// <summary>
    /// Returns ItemInventory's flag for whether a refill of this type and mode was consumed.
    /// </summary>
    public bool ConsumeEnergyRefills(eEnergyRefillsTypes type, eEnergyMode mode)
    {
        return m_ItemsInventory.ConsumeEnergyRefills(type, mode);
    }

    /// <summary>
    /// True when at least one refill of the type and mode is owned.
    /// </summary>
    public bool CanDonateEnergyRefills(eEnergyRefillsTypes _Id, eEnergyMode mode)
    {
        if (m_ItemsInventory.GetEnergyRefillsCount(_Id, mode) >= 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void RemoveEnergyRefills(eEnergyRefillsTypes _Id, eEnergyMode mode)
    {
        m_ItemsInventory.RemoveEnergyRefils(_Id, mode);
    }

    #endregion
    //BOOSTS ================================================================================
    #region BOOSTS
    public void AddBoost(eBoostID _Id)
    {
        // NONE is ignored before any lookup, so it never reaches the inventory or the stash.
        if (_Id == eBoostID.NONE)
            return;

        if (!m_ItemsInventory.AddBoostToInventory(_Id))
        {
            OwnedBoostInfo _OwnedBoostInfo = new OwnedBoostInfo();
            _OwnedBoostInfo.m_eBoostID = _Id;
            _OwnedBoostInfo.m_quantity = 1;
            // The stash entry carries a boost definition copy from BoostMasterCollection;
            // CheckSellStashItem and SellStashItems read the selling cost through m_BoostBaseRef.
            _OwnedBoostInfo.m_BoostBaseRef = GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostCopyByKey(_Id);
            m_StashInventory.AddItemsToStash(_OwnedBoostInfo);
        }

        //Get this added to inventory
        //If error, add it to Stash
    }

    /// <summary>
    /// NONE returns early; any other id has the requested quantity removed by ItemInventory.
    /// </summary>
    public void RemoveBoost(eBoostID _Id,int a_qty)
    {
        if (_Id == eBoostID.NONE)
            return;
        m_ItemsInventory.RemoveBoostFromInventory(_Id, a_qty);
    }

    /// <summary>
    /// True when at least one boost with the id is owned.
    /// </summary>
    public bool CanDonateBoost(eBoostID _Id)
    {
        if (m_ItemsInventory.GetBoostCount(_Id) >= 1)
        {
            return true;
        }

        return false;
    }

    public BoostBase GetOwnedBoost(eBoostID _Id)
    {
        return m_ItemsInventory.GetBoostFromInventory(_Id);
    }

    public OwnedBoostInfo  GetOwnedBoostInfo(eBoostID _Id)
    {
        return m_ItemsInventory.GetBoostInfoFromInventory(_Id);
    }

    public int GetOwnedBoostCount(eBoostID _Id)
    {
        return m_ItemsInventory.GetBoostCount(_Id);
    }
    /// <summary>
    /// Returns the owned entry ItemInventory reports as equipped; AddBoostToActiveCollection takes
    /// such an entry to make it active.
    /// </summary>
    public OwnedBoostInfo EquipBoost(eBoostID _Id)
    {
        return m_ItemsInventory.EquipBoostFromInventory(_Id);
    }

    /// <summary>
    /// Activates the boost and then recalculates every owned character's stats for its current rank
    /// and level so the boost is reflected right away.
    /// </summary>
    public void AddBoostToActiveCollection(OwnedBoostInfo _EquippedBoostInfo)
    {
        m_ItemsInventory.AddBoostToActiveCollection(_EquippedBoostInfo);
        foreach (var myowned in GameManager.Instance.MyPlayerData.OwnedCharacters)
        {
            // Owned-character records whose Character is null are skipped.
            if (myowned.Value.Character != null)
            {
                myowned.Value.Character.CalculateCharStatsForCurrentRankLevel(true);
            }
        }
    }

    public BoostBase GetActiveClassBoost(CharacterDetails a_char)
    {
        // Class boosts and super boosts share the SUPER_BOOST slot; the two getters differ only in
        // which validity check the definition must pass for the character.
        OwnedBoostInfo superboost = m_ItemsInventory.m_ActiveBoostCollection.ContainsKey(eBoostType.SUPER_BOOST) ? m_ItemsInventory.m_ActiveBoostCollection[eBoostType.SUPER_BOOST] : null;
        if (superboost != null && superboost.m_BoostBaseRef != null && superboost.m_BoostBaseRef.GetClassBoostValid(a_char))
        {
            return superboost.m_BoostBaseRef;   //Returns Class Boost only
        }
        return null;
    }

    /// <summary>
    /// Same slot as GetActiveClassBoost, but returned only when GetSuperBoostValid accepts the
    /// character, so one definition can serve both roles.
    /// </summary>
    public BoostBase GetActiveSuperBoost(CharacterDetails a_char)
    {
        OwnedBoostInfo superboost = m_ItemsInventory.m_ActiveBoostCollection.ContainsKey(eBoostType.SUPER_BOOST) ? m_ItemsInventory.m_ActiveBoostCollection[eBoostType.SUPER_BOOST] : null;
        if (superboost != null && superboost.m_BoostBaseRef != null && superboost.m_BoostBaseRef.GetSuperBoostValid(a_char))
        {
            return superboost.m_BoostBaseRef;   //Returns Super Boost only
        }
        return null;
    }

    /// <summary>
    /// Null when the type has no active entry or its entry is null; otherwise the active entry's
    /// boost definition.
    /// </summary>
    public BoostBase GetActiveBoostOfType(eBoostType _type)
    {
        if(m_ItemsInventory.m_ActiveBoostCollection.ContainsKey(_type)
            && m_ItemsInventory.m_ActiveBoostCollection[_type] != null)
            return m_ItemsInventory.m_ActiveBoostCollection[_type].m_BoostBaseRef;
        return null;
    }

    /// <summary>
    /// Uses the dictionary indexer directly, so the type must already be active or
    /// KeyNotFoundException is thrown; GetActiveBoostOfType is the form that returns null instead.
    /// </summary>
    public OwnedBoostInfo GetActiveBoostInfoOfType(eBoostType _type)
    {
        return m_ItemsInventory.m_ActiveBoostCollection[_type];
    }

    /// <summary>
    /// Order matters: the boost is removed, character stats are recalculated without it, and only
    /// then are expiry listeners told, so they observe updated stats.
    /// </summary>
    public void RemoveActiveBoost(eBoostID _Id)
    {
        m_ItemsInventory.RemoveActiveBoost(_Id);

        foreach (var myowned in GameManager.Instance.MyPlayerData.OwnedCharacters)
        {
            if (myowned.Value.Character != null)
            {
                myowned.Value.Character.CalculateCharStatsForCurrentRankLevel(true);
            }
        }

        if (OnBoostExpireEvent != null)
        {
            OnBoostExpireEvent();
        }
    }

    /// <summary>
    /// Timer advancement and any resulting expiry are handled entirely inside ItemInventory.
    /// </summary>
    public void UpdateActiveBoostsTimers()
    {
        m_ItemsInventory.UpdateAllActiveBoostTimers();
    }
    #endregion

    #region ALLIANCE_BOOSTS
    //ALLIANCE BOOSTS ================================================================================
    public void AddAllianceBoost(eAllianceBoostID _Id)
    {
        // NONE is ignored; otherwise the same add-or-stash flow as AddBoost, with the definition
        // taken from AllianceBoostMasterCollection.
        if (_Id == eAllianceBoostID.NONE)
            return;

        if (!m_ItemsInventory.AddAllianceBoostToInventory(_Id))
        {
            OwnedAllianceBoostInfo _OwnedBoostInfo = new OwnedAllianceBoostInfo();
            _OwnedBoostInfo.m_eAllianceBoostID = _Id;
            _OwnedBoostInfo.m_quantity = 1;
            _OwnedBoostInfo.m_AllianceBoostBaseRef = GameManager.Instance.MyWareHouse.AllianceBoostMasterCollection.GetBoostCopyByKey(_Id);
            m_StashInventory.AddItemsToStash(_OwnedBoostInfo);
        }

        //Get this added to inventory
        //If error, add it to Stash
    }

    /// <summary>
    /// NONE returns early; other ids are removed in the given quantity by ItemInventory.
    /// </summary>
    public void RemoveAllianceBoost(eAllianceBoostID _Id,int a_qty)
    {
        if (_Id == eAllianceBoostID.NONE)
            return;

        m_ItemsInventory.RemoveAllianceBoostFromInventory(_Id, a_qty);
    }

    /// <summary>
    /// The count must exceed one, so an owner of exactly one alliance boost gets false and an owner
    /// of two gets true.
    /// </summary>
    public bool CanDonateAllianceBoost(eAllianceBoostID _Id)
    {
        if (m_ItemsInventory.GetAllianceBoostCount(_Id) > 1)
        {
            return true;
        }

        return false;
    }

    public AllianceBoostBase GetOwnedAllianceBoost(eAllianceBoostID _Id)
    {
        return m_ItemsInventory.GetAllianceBoostFromInventory(_Id);
    }

    public OwnedAllianceBoostInfo GetOwnedAllianceBoostInfo(eAllianceBoostID _Id)
    {
        return m_ItemsInventory.GetAllianceBoostInfoFromInventory(_Id);
    }

    public int GetOwnedAllianceBoostCount(eAllianceBoostID _Id)
    {
        return m_ItemsInventory.GetAllianceBoostCount(_Id);
    }

    public OwnedAllianceBoostInfo EquipAllianceBoost(eAllianceBoostID _Id)
    {
        return m_ItemsInventory.EquipAllianceBoostFromInventory(_Id);
    }

    /// <summary>
    /// Activates the alliance boost, then recalculates stats for every owned character with a
    /// non-null Character.
    /// </summary>
    public void AddAllianceBoostToActiveCollection(OwnedAllianceBoostInfo _EquippedBoostInfo)
    {
        m_ItemsInventory.AddAllianceBoostToActiveCollection(_EquippedBoostInfo);
        foreach (var myowned in GameManager.Instance.MyPlayerData.OwnedCharacters)
        {
            if (myowned.Value.Character != null)
            {
                myowned.Value.Character.CalculateCharStatsForCurrentRankLevel(true);
            }
        }
    }

    public AllianceBoostBase GetActiveClassAllianceBoost(CharacterDetails a_char)
    {
        // The ALLIANCE_SUPER_BOOST slot serves both getters; this one returns the definition only
        // when GetClassAllianceBoostValid accepts the character.
        OwnedAllianceBoostInfo superboost = m_ItemsInventory.m_ActiveAllianceBoostCollection.ContainsKey(eAllianceBoostType.ALLIANCE_SUPER_BOOST) ? m_ItemsInventory.m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_SUPER_BOOST] : null;
        if (superboost != null && superboost.m_AllianceBoostBaseRef != null && superboost.m_AllianceBoostBaseRef.GetClassAllianceBoostValid(a_char))
        {
            return superboost.m_AllianceBoostBaseRef;   //Returns Class Boost only
        }
        return null;
    }

    /// <summary>
    /// Same slot, returned only when GetSuperAllianceBoostValid accepts the character.
    /// </summary>
    public AllianceBoostBase GetActiveSuperAllianceBoost(CharacterDetails a_char)
    {
        OwnedAllianceBoostInfo superboost = m_ItemsInventory.m_ActiveAllianceBoostCollection.ContainsKey(eAllianceBoostType.ALLIANCE_SUPER_BOOST) ? m_ItemsInventory.m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_SUPER_BOOST] : null;
        if (superboost != null && superboost.m_AllianceBoostBaseRef != null && superboost.m_AllianceBoostBaseRef.GetSuperAllianceBoostValid(a_char))
        {
            return superboost.m_AllianceBoostBaseRef;   //Returns Super Boost only
        }
        return null;
    }

    /// <summary>
    /// Null when no entry or a null entry is stored for the type.
    /// </summary>
    public AllianceBoostBase GetActiveAllianceBoostOfType(eAllianceBoostType _type)
    {
        if (m_ItemsInventory.m_ActiveAllianceBoostCollection.ContainsKey(_type)
            && m_ItemsInventory.m_ActiveAllianceBoostCollection[_type] != null)
            return m_ItemsInventory.m_ActiveAllianceBoostCollection[_type].m_AllianceBoostBaseRef;
        return null;
    }

    /// <summary>
    /// Indexes the dictionary directly, so the type must be active or KeyNotFoundException is
    /// thrown.
    /// </summary>
    public OwnedAllianceBoostInfo GetActiveAllianceBoostInfoOfType(eAllianceBoostType _type)
    {
        return m_ItemsInventory.m_ActiveAllianceBoostCollection[_type];
    }

    /// <summary>
    /// Same order as RemoveActiveBoost: remove, recalculate stats, then raise
    /// OnAllianceBoostExpireEvent.
    /// </summary>
    public void RemoveActiveAllianceBoost(eAllianceBoostID _Id)
    {
        m_ItemsInventory.RemoveActiveAllianceBoost(_Id);

        foreach (var myowned in GameManager.Instance.MyPlayerData.OwnedCharacters)
        {
            if (myowned.Value.Character != null)
            {
                myowned.Value.Character.CalculateCharStatsForCurrentRankLevel(true);
            }
        }

        if (OnAllianceBoostExpireEvent != null)
        {
            OnAllianceBoostExpireEvent();
        }
    }

    public void UpdateActiveAllianceBoostsTimers()
    {
        m_ItemsInventory.UpdateAllActiveAllianceBoostTimers();
    }

    #endregion
    //============================AllianceBoost Over===================================================

    #region StashInventory

    #region Saving Data
    public string Pack()
    {
        // Writing the pity count to PlayerPrefs is a side effect of packing; it is not part of the
        // returned string.
        PlayerPrefs.SetInt(GACHA_PITY_TIMER_COUNT, GachaPityCount);
        // Result is items, stash and gacha history joined by '#', for example "I#S#G"; the
        // sub-packs must not contain '#', because LoadData splits on it positionally.
        return string.Format("{0}#{1}#{2}", m_ItemsInventory.Pack(), m_StashInventory.Pack(), PackRecentRecievedGacha());
    }

    public void LoadData(string data)
    {
        // The pity count is restored whether or not the data string is empty, and falls back to 0
        // when the key was never saved.
        if(PlayerPrefs.HasKey(GACHA_PITY_TIMER_COUNT))
        {
            GachaPityCount = PlayerPrefs.GetInt(GACHA_PITY_TIMER_COUNT);
        }
        else
        {
            GachaPityCount = 0;
        }
        // Null or empty data leaves both containers and the gacha history as they were.
        if (!string.IsNullOrEmpty(data))
        {
            // Parts are positional: index 0 is the item inventory, 1 the stash, 2 the gacha
            // history; missing trailing parts are skipped, so "a#b" loads two parts and leaves the
            // gacha history untouched.
            string[] dataArr = data.Split('#');
            if (dataArr != null)
            {
                int count = 0;
                if (dataArr.Length > count)
                {
                    m_ItemsInventory.LoadData(dataArr[count++]);
                }

                if (dataArr.Length > count)
                {
                    m_StashInventory.LoadData(dataArr[count++]);
                }

                // After loading, a stash larger than StashInventoryClearLimit is discarded whole
                // and the number dropped is reported; with a limit of 100, a loaded stash of 120
                // ends up empty. The check also runs when the stash part was absent.
                int stashListCount = m_StashInventory.GetStashList().Count;
                if (stashListCount > GameManager.Instance.StashInventoryClearLimit)
                {
                    m_StashInventory.GetStashList().Clear();
                    RGA.OnStashCleared(stashListCount);
                }

                // Optional validation, switched by a GameManager flag, runs after both containers
                // are loaded so it sees the restored level-up materials.
                if (GameManager.Instance.ValidateLevelUpMaterialCount)
                {
                    MyItemsInventory.ValidateLevelUpMaterial();
                }

                if (dataArr.Length > count)
                {
                    LoadRecentRecievedGacha(dataArr[count++]);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds RecievedGachaItems from the packed form produced by PackRecentRecievedGacha, then
    /// refills the rarity buckets from it.
    /// </summary>
    private void LoadRecentRecievedGacha(string data)
    {
        // The list is cleared first, so an empty part leaves the history empty rather than keeping
        // old entries.
        RecievedGachaItems.Clear();
        if (!string.IsNullOrEmpty(data))
        {
            string[] sep = new string[] { _stSep1 };
            // Outer split on _stSep1 gives one string per item; StringSplitOptions.None keeps
            // empty pieces.
            string[] dataArr = data.Split(sep, System.StringSplitOptions.None);
            if (dataArr != null)
            {
                for (int i = 0; i < dataArr.Length; i++)
                {
                    string[] sep1 = new string[] { _stSep };
                    string[] itemDetails = dataArr[i].Split(sep1, System.StringSplitOptions.None);
                    // The category was written with ToString, so Enum.Parse reads the enum name
                    // back; each piece needs four fields, or the indexing and conversions below
                    // throw.
                    eItemCategory catg = (eItemCategory)System.Enum.Parse(typeof(eItemCategory), itemDetails[0]);
                    int s1 = System.Convert.ToInt32(itemDetails[1]);
                    int s2 = System.Convert.ToInt32(itemDetails[2]);
                    int quantity = System.Convert.ToInt32(itemDetails[3]);
                    GachaItem item = new GachaItem(catg, s1, s2, quantity);
                    RecievedGachaItems.Add(item);
                }
            }
        }
            
        
        //Gacha Title will be rarity based only and will be decided on the basis of this
        for(int i = 0; i < RarityWiseGachaItems.Length; i++)
        {
            RarityWiseGachaItems[i].Clear();
        }
        for(int i=0; i< RecievedGachaItems.Count; i++)
        {
            // Items are placed in stored order until each bucket reaches its cap: with a cap of 2
            // at index 4 and three stored index-4 items, the first two are kept. Items whose
            // m_subType2 is outside 0 to 4 remain in RecievedGachaItems but enter no bucket.
            if(RecievedGachaItems[i].m_subType2 >=0 && RecievedGachaItems[i].m_subType2 <=4 && RarityWiseGachaItems[RecievedGachaItems[i].m_subType2].Count < GameManager.Instance.m_gameVariables.GachaCharacterReceivedStarRatingIndex[RecievedGachaItems[i].m_subType2])
            {
                RarityWiseGachaItems[RecievedGachaItems[i].m_subType2].Add(RecievedGachaItems[i]);
            }
        }
        
        
    }

    /// <summary>
    /// Packs each item as category, subtype 1, subtype 2 and quantity joined by _stSep, and puts
    /// _stSep1 between items with none after the last; an empty history packs to an empty string.
    /// </summary>
    private string PackRecentRecievedGacha()
    {
        string auxList = string.Empty;
        int count = 0;
        foreach (GachaItem i in RecievedGachaItems)
        {
            // The running count identifies the last item so that no trailing _stSep1 is written;
            // LoadRecentRecievedGacha would otherwise see an empty final piece.
            if (count == RecievedGachaItems.Count - 1)
            {
                auxList += i.ItemCat.ToString() + _stSep + i.SubType1.ToString() + _stSep + i.SubType2.ToString() + _stSep + i.Quantity.ToString();
            }
            else
            {
                auxList += i.ItemCat.ToString() + _stSep + i.SubType1.ToString() + _stSep + i.SubType2.ToString() + _stSep + i.Quantity.ToString() + _stSep1;
            }
            count++;
        }

        return auxList;
    }
    #endregion

    //STASH--------------------------------

    public List<OwnedItem> GetStashList()
    {
        return m_StashInventory.GetStashList();
    }

    /// <summary>
    /// Pairs each stash entry with its current index; those indices are what SellStashItems and
    /// ClaimStashItems expect, and they stay valid only until the stash changes.
    /// </summary>
    public List<StashItemInfo> GetStashListInfo()
    {
        List<OwnedItem> stashItemList = m_StashInventory.GetStashList();
        List<StashItemInfo> stashInfoList = new List<StashItemInfo>();
        for (int i = 0; i < stashItemList.Count; i++)
        {
            stashInfoList.Add(new StashItemInfo(i, stashItemList[i]));
        }
        return stashInfoList;
    }

    public List<OwnedItem> GetStashItemsOfType(eItemCategory _Cat)
    {
        return m_StashInventory.GetStashItemsOfType(_Cat);
    }

    public void UpdateStashItems()
    {
        m_StashInventory.UpdateStashItems();
    }

    public void UpdateStashInventory(List<OwnedItem> newlist)
    {
        m_StashInventory.UpdateStashInventory(newlist);
    }

    /// <summary>
    /// Returns one unit's selling cost from the entry's definition, not multiplied by m_quantity;
    /// unhandled categories and failed casts give 0.
    /// </summary>
    public int CheckSellStashItem(OwnedItem item)
    {
        switch (item.m_eCategory)
        {
            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                {
                    OwnedLevelUpMaterial luItem = item as OwnedLevelUpMaterial;
                    if (luItem != null)
                    {
                        return luItem.m_LevelUpMaterial.m_SellingCost;
                    }
                    break;
                }

            case eItemCategory.CHAR_RANKUP_MATERIAL:
                {
                    OwnedRankUpMaterial ruItem = item as OwnedRankUpMaterial;
                    if (ruItem != null)
                    {
                        return ruItem.m_RankUpMaterial.m_SellingCost;
                    }
                    break;
                }

            case eItemCategory.OVERDRIVE_MATERIAL:
                {
                    OwnedOverDriveMaterial ODItem = item as OwnedOverDriveMaterial;
                    if (ODItem != null)
                    {
                        return ODItem.m_OverDriveMaterial.m_SellingCost;
                    }
                    break;
                }

            case eItemCategory.SKILL_MATERIAL_SMASH:
                {
                    OwnedSmashingSkillMaterial SSItem = item as OwnedSmashingSkillMaterial;
                    if (SSItem != null)
                    {
                        return SSItem.m_SmashingSkillMaterial.m_SellingCost;
                    }
                    break;
                }

            case eItemCategory.SKILL_MATERIAL_STYLE:
                {
                    OwnedStyleSkillMaterial SSItem = item as OwnedStyleSkillMaterial;
                    if (SSItem != null)
                    {
                        return SSItem.m_StyleSkillMaterial.m_SellingCost;
                    }
                    break;
                }

            case eItemCategory.SKILL_MATERIAL_STEAL:
                {
                    OwnedStealSkillMaterial SSItem = item as OwnedStealSkillMaterial;
                    if (SSItem != null)
                    {
                        return SSItem.m_StealSkillMaterial.m_SellingCost;
                    }
                    break;
                }

            case eItemCategory.ENERGY_REFILLS:
                {
                    OwnedEnergyRefills ERItem = item as OwnedEnergyRefills;
                    if (ERItem != null)
                    {
                        return ERItem.m_EnergyRefillsRef.m_SellingCost;
                    }
                    break;
                }

            case eItemCategory.HEAL_REVIVE_KIT:
                {
                    OwnedHealReviveKit HEItem = item as OwnedHealReviveKit;
                    if (HEItem != null)
                    {
                        return HEItem.m_HealthKitRef.m_SellingCost;
                    }
                    break;
                }

            case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                {
                    AllianceOwnedHealReviveKit HEItem = item as AllianceOwnedHealReviveKit;
                    if (HEItem != null)
                    {
                        return HEItem.m_AllianceHealthKitRef.m_SellingCost;
                    }
                    break;
                }

            case eItemCategory.BOOSTS:
                {
                    OwnedBoostInfo BItem = item as OwnedBoostInfo;
                    if (BItem != null)
                    {
                        return BItem.m_BoostBaseRef.m_SellingCost;
                    }
                    break;
                }

            case eItemCategory.AUTO_WIN_TICKET:
                {
                    OwnedAutoWinTicket AWItem = item as OwnedAutoWinTicket;
                    if (AWItem != null)
                    {
                        return AWItem.m_AutoWinTicket.m_SellingCost;
                    }
                    break;
                }
        }
        return 0;
    }

    /// <summary>
    /// Returns the requested items that the item inventory says it cannot take in the requested
    /// quantity; an empty result means every item passed its check.
    /// </summary>
    public List<ItemInfo> CheckClaimStashItems(List<ItemInfo> items)
    {
        GameManager smThis = GameManager.Instance;
        List<ItemInfo> inventoryFullItems = new List<ItemInfo>();
        for (int i = 0; i < items.Count; i++)
        {
            // Items equal to one already reported are skipped, so duplicates in the request
            // produce a single report; equality is ItemInfo.Equals.
            if (inventoryFullItems.Find(x => x.Equals(items[i])) != null)
            {
                continue;
            }
            // Subtype1 and Subtype2 are cast to whichever enums the category uses, such as tier
            // and colour for level-up materials or rarity and colour for skill materials.
            switch (items[i].Item)
            {   
                case eItemCategory.CHAR_LEVELUP_MATERIAL:
                    if (!m_ItemsInventory.CheckAddLevelUpMaterial(smThis.MyWareHouse.MyLevelUpCollection.GetLevelUpMaterial((eTierType)items[i].Subtype1, (eCharacterColors)items[i].Subtype2), items[i].Quantity))
                    {
                        // The reported copy is built from category, subtypes, Value and Tier; the
                        // requested quantity is not passed to the constructor.
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;

                case eItemCategory.CHAR_RANKUP_MATERIAL:
                    if (!m_ItemsInventory.CheckAddRankUpMaterial(smThis.MyWareHouse.MyRankUpMatCollection.GetRankupMaterial((eTierType)items[i].Subtype1, (eRankUpMaterialTypes)items[i].Subtype2), items[i].Quantity))
                    {
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;

                case eItemCategory.OVERDRIVE_MATERIAL:
                    if (!m_ItemsInventory.CheckAddOverDriveMaterial(smThis.MyWareHouse.ODMatCollection.GetOverDriveMaterialCopy((eRarity)items[i].Subtype1, (eCharacterColors)items[i].Subtype2), items[i].Quantity))
                    {
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;

                case eItemCategory.SKILL_MATERIAL_SMASH:
                    if (!m_ItemsInventory.CheckAddSmashingSkillMaterial(smThis.MyWareHouse.SmashingSkillsCollection.GetSmashingSkillsCopy((eRarity)items[i].Subtype1, (eCharacterColors)items[i].Subtype2), items[i].Quantity))
                    {
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;

                case eItemCategory.SKILL_MATERIAL_STEAL:
                    if (!m_ItemsInventory.CheckAddStealSkillMaterial(smThis.MyWareHouse.StealSkillsCollection.GetStealSkillsCopy((eRarity)items[i].Subtype1, (eCharacterColors)items[i].Subtype2), items[i].Quantity))
                    {
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;

                case eItemCategory.SKILL_MATERIAL_STYLE:
                    if (!m_ItemsInventory.CheckAddStyleSkillMaterial(smThis.MyWareHouse.StyleSkillsCollection.GetStyleSkillsCopy((eRarity)items[i].Subtype1, (eCharacterColors)items[i].Subtype2), items[i].Quantity))
                    {
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;

                case eItemCategory.ENERGY_REFILLS:
                    if (!m_ItemsInventory.CheckAddEnergyRefills((eEnergyRefillsTypes)items[i].Subtype1, (eEnergyMode)items[i].Subtype2, items[i].Quantity))
                    {
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;

                case eItemCategory.HEAL_REVIVE_KIT:
                    // Kit, boost, refill and ticket checks take only the type values and quantity,
                    // with no warehouse lookup.
                    if (!m_ItemsInventory.CheckAddHealReviveKit((eHealKitType)items[i].Subtype1, items[i].Quantity))
                    {
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;

                case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                    if (!m_ItemsInventory.CheckAddAllianceHealReviveKit((eAllianceHealKitType)items[i].Subtype1, items[i].Quantity))
                    {
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;

                case eItemCategory.BOOSTS:
                    if (!m_ItemsInventory.CheckAddBoost((eBoostID)items[i].Subtype1, items[i].Quantity))
                    {
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;

                case eItemCategory.AUTO_WIN_TICKET:
                    if (!m_ItemsInventory.CheckAddAutoWinTicket((eEpisodeDifficulty)items[i].Subtype1, items[i].Quantity))
                    {
                        inventoryFullItems.Add(new ItemInfo(items[i].Item, items[i].Subtype1, items[i].Subtype2, items[i].Value, items[i].Tier));
                    }
                    break;
			}
        }
        return inventoryFullItems;
    }

    /// <summary>
    /// Single-entry counterpart of CheckClaimStashItems: asks the item inventory whether count
    /// units of this stash entry would fit, returning false for unhandled categories or failed
    /// casts.
    /// </summary>
    public bool CheckClaimStashItem(OwnedItem item, int count)
    {
		switch (item.m_eCategory)
        {
            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                {
					OwnedLevelUpMaterial LUItem = item as OwnedLevelUpMaterial;
					if (LUItem != null)
					{
						return m_ItemsInventory.CheckAddLevelUpMaterial(LUItem.m_LevelUpMaterial, count);
					}
					return false;
                }

			case eItemCategory.CHAR_RANKUP_MATERIAL:
                {
					OwnedRankUpMaterial RUItem = item as OwnedRankUpMaterial;
					if (RUItem != null)
					{
						return m_ItemsInventory.CheckAddRankUpMaterial(RUItem.m_RankUpMaterial, count);
					}
					return false;
                }

			case eItemCategory.OVERDRIVE_MATERIAL:
                {
					OwnedOverDriveMaterial odItem = item as OwnedOverDriveMaterial;
					if (odItem != null)
					{
						return m_ItemsInventory.CheckAddOverDriveMaterial(odItem.m_OverDriveMaterial, count);
					}
					return false;
                }

			case eItemCategory.SKILL_MATERIAL_SMASH:
                {
					OwnedSmashingSkillMaterial ssItem = item as OwnedSmashingSkillMaterial;
					if (ssItem != null)
					{
						return m_ItemsInventory.CheckAddSmashingSkillMaterial(ssItem.m_SmashingSkillMaterial, count);
					}
					return false;
                }

			case eItemCategory.SKILL_MATERIAL_STYLE:
                {
					OwnedStyleSkillMaterial ssItem = item as OwnedStyleSkillMaterial;
					if (ssItem != null)
					{
						return m_ItemsInventory.CheckAddStyleSkillMaterial(ssItem.m_StyleSkillMaterial, count);
					}
					return false;
                }

			case eItemCategory.SKILL_MATERIAL_STEAL:
                {
					OwnedStealSkillMaterial ssItem = item as OwnedStealSkillMaterial;
					if (ssItem != null)
					{
						return m_ItemsInventory.CheckAddStealSkillMaterial(ssItem.m_StealSkillMaterial, count);
					}
					return false;
                }

			case eItemCategory.ENERGY_REFILLS:
                {
					OwnedEnergyRefills erItem = item as OwnedEnergyRefills;
					if (erItem != null)
					{
						return m_ItemsInventory.CheckAddEnergyRefills(erItem.m_eEnergyRefillsTypes, erItem.m_eEnergyMode, count);
					}
					return false;
                }

			case eItemCategory.HEAL_REVIVE_KIT:
                {
					OwnedHealReviveKit hrItem = item as OwnedHealReviveKit;
					if (hrItem != null)
					{
						return m_ItemsInventory.CheckAddHealReviveKit(hrItem.m_eHealthKitType, count);
					}
					return false;
                }

			case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                {
					AllianceOwnedHealReviveKit hrItem = item as AllianceOwnedHealReviveKit;
					if (hrItem != null)
					{
						return m_ItemsInventory.CheckAddAllianceHealReviveKit(hrItem.m_eAllianceHealthKitType, count);
					}
					return false;
                }

			case eItemCategory.BOOSTS:
                {
					OwnedBoostInfo boItem = item as OwnedBoostInfo;
					if (boItem != null)
					{
						return m_ItemsInventory.CheckAddBoost(boItem.m_eBoostID, count);
					}
					return false;
                }

			case eItemCategory.AUTO_WIN_TICKET:
                {
					OwnedAutoWinTicket awItem = item as OwnedAutoWinTicket;
					if (awItem != null)
					{
						// Tickets are checked by the difficulty stored on the ticket definition,
						// not on the owned wrapper.
						return m_ItemsInventory.CheckAddAutoWinTicket(awItem.m_AutoWinTicket.m_diffType, count);
					}
					return false;
                }
		}
		return false;
	}

    /// <summary>
    /// Sells the stash entries at the given indices for their per-unit selling costs, credits the
    /// wallet, reports the sale, raises OnStashChangedEvent and saves.
    /// </summary>
    public NorneRex.CurrencyAmount SellStashItems(List<int> items)
    {
        int i;
        int selectedItemID;

        int totalAmount = 0;
        Dictionary<string, long> itemsSold = new Dictionary<string, long>();

        // Sorting indices highest first lets each RemoveFromStash leave the lower, still-pending
        // indices pointing at the same entries; selling {1, 4} removes 4 and then 1.
        items = items.OrderByDescending(x => x).ToList();
        List<OwnedItem> stashList = m_StashInventory.GetStashList();
        List<OwnedItem> auxList = new List<OwnedItem>();
        // Snapshot of the stash before any removal; RGA.OnStashSell receives it with the original
        // indices, and it is released afterwards.
        auxList.AddRange(stashList);
        for (i = 0; i < items.Count; i++)
        {
            selectedItemID = items[i];
            // Each index must be within the stash list's current bounds or the list indexer
            // throws.
            switch (stashList[selectedItemID].m_eCategory)
            {
                case eItemCategory.CHAR_LEVELUP_MATERIAL:
                    {
                        OwnedLevelUpMaterial LUItem = stashList[selectedItemID] as OwnedLevelUpMaterial;
                        if (LUItem != null)
                        {
                            // One selling cost is added per selected entry, whatever that entry's
                            // m_quantity.
                            totalAmount += LUItem.m_LevelUpMaterial.m_SellingCost;
                        }
                        break;
                    }

                case eItemCategory.CHAR_RANKUP_MATERIAL:
                    {
                        OwnedRankUpMaterial RUItem = stashList[selectedItemID] as OwnedRankUpMaterial;
                        if (RUItem != null)
                        {
                            totalAmount += RUItem.m_RankUpMaterial.m_SellingCost;
                        }
                        break;
                    }

                case eItemCategory.OVERDRIVE_MATERIAL:
                    {
                        OwnedOverDriveMaterial odItem = stashList[selectedItemID] as OwnedOverDriveMaterial;
                        if (odItem != null)
                        {
                            totalAmount += odItem.m_OverDriveMaterial.m_SellingCost;
                        }
                        break;
                    }

                case eItemCategory.SKILL_MATERIAL_SMASH:
                    {
                        OwnedSmashingSkillMaterial ssItem = stashList[selectedItemID] as OwnedSmashingSkillMaterial;
                        if (ssItem != null)
                        {
                            totalAmount += ssItem.m_SmashingSkillMaterial.m_SellingCost;
                        }
                        break;
                    }

                case eItemCategory.SKILL_MATERIAL_STYLE:
                    {
                        OwnedStyleSkillMaterial ssItem = stashList[selectedItemID] as OwnedStyleSkillMaterial;
                        if (ssItem != null)
                        {
                            totalAmount += ssItem.m_StyleSkillMaterial.m_SellingCost;
                        }
                        break;
                    }

                case eItemCategory.SKILL_MATERIAL_STEAL:
                    {
                        OwnedStealSkillMaterial ssItem = stashList[selectedItemID] as OwnedStealSkillMaterial;
                        if (ssItem != null)
                        {
                            totalAmount += ssItem.m_StealSkillMaterial.m_SellingCost;
                        }
                        break;
                    }

                case eItemCategory.ENERGY_REFILLS:
                    {
                        OwnedEnergyRefills erItem = stashList[selectedItemID] as OwnedEnergyRefills;
                        if (erItem != null)
                        {
                            totalAmount += erItem.m_EnergyRefillsRef.m_SellingCost;
                        }
                        break;
                    }

                case eItemCategory.HEAL_REVIVE_KIT:
                    {
                        OwnedHealReviveKit hrItem = stashList[selectedItemID] as OwnedHealReviveKit;
                        if (hrItem != null)
                        {
                            totalAmount += hrItem.m_HealthKitRef.m_SellingCost;
                        }
                        break;
                    }

                case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                    {
                        AllianceOwnedHealReviveKit hrItem = stashList[selectedItemID] as AllianceOwnedHealReviveKit;
                        if (hrItem != null)
                        {
                            totalAmount += hrItem.m_AllianceHealthKitRef.m_SellingCost;
                        }
                        break;
                    }

                case eItemCategory.BOOSTS:
                    {
                        OwnedBoostInfo boItem = stashList[selectedItemID] as OwnedBoostInfo;
                        if (boItem != null)
                        {
                            totalAmount += boItem.m_BoostBaseRef.m_SellingCost;
                        }
                        break;
                    }

                case eItemCategory.AUTO_WIN_TICKET:
                    {
                        OwnedAutoWinTicket awItem = stashList[selectedItemID] as OwnedAutoWinTicket;
                        if (awItem != null)
                        {
                            totalAmount += awItem.m_AutoWinTicket.m_SellingCost;
                        }
                        break;
                    }
            }
            // Counts sold entries per product id as negative numbers: two entries with the same id
            // leave that key at -2; this map feeds the analytics conversion below.
            if (itemsSold.ContainsKey(Utility.GetProductId(stashList[selectedItemID].Info)))
            {
                itemsSold[Utility.GetProductId(stashList[selectedItemID].Info)]--;
            }
            else
            {
                itemsSold.Add(Utility.GetProductId(stashList[selectedItemID].Info), -1);
            }
            m_StashInventory.RemoveFromStash(selectedItemID);
        }
        // The sale amount is always built in Cash, so currencyToAdd takes its value from this
        // currency.
        NorneRex.CurrencyAmount saleCurrency = new NorneRex.CurrencyAmount(NorneRex.eCurrency.Cash, totalAmount);
        NorneRex.Wallet wallet = GameManager.Instance.MyPlayerData.MyWallet;
        NorneRex.eCurrency currencyToAdd = saleCurrency.Currency;
        int amount = (int)saleCurrency.Amount;
        string source = string.Empty;
        string awardSource = null;
        bool success = false;
        // Starts as the full sale amount; a branch overwrites it only when the balance went over
        // its maximum.
        ObscuredLong increaseamount = (int)amount;
        // A total of 0 skips the wallet entirely; success stays false, so no analytics or server
        // callbacks run.
        if (amount > 0)
        {
            switch (currencyToAdd)
            {
                case NorneRex.eCurrency.Gold:
                    {
                        long goldBeforeAdded = wallet.Gold;
                        wallet.Gold += amount;
                        // source is empty in this method, so the lifetime earned total is
                        // increased on every sale.
                        if (source != "Cheat")
                        {
                            wallet.totalGoldEarned += amount;
                        }
                        if (wallet.Gold > GameVariables.Instance.PlayerWallet.GoldMax)
                        {
                            increaseamount = wallet.Gold - goldBeforeAdded;
                            wallet.Gold = GameVariables.Instance.PlayerWallet.GoldMax;
                        }
                        success = true;
                        break;
                    }
                case NorneRex.eCurrency.Cash:
                    {
                        long premiumBeforeAdded = wallet.Cash;
                        wallet.Cash += amount;
                        if (source != "Cheat")
                        {
                            wallet.totalCashEarned += amount;
                        }
                        // The balance is capped after crediting: with CashMax 1000, a balance of
                        // 950 and a sale of 100, the wallet goes to 1050 and is set back to 1000,
                        // while totalCashEarned still grows by 100.
                        if (wallet.Cash > GameVariables.Instance.PlayerWallet.CashMax)
                        {
                            increaseamount = wallet.Cash - premiumBeforeAdded;
                            wallet.Cash = GameVariables.Instance.PlayerWallet.CashMax;
                        }
                        success = true;
                        break;
                    }
                case NorneRex.eCurrency.Hustle:
                    {
                        long hustleBeforeAdded = wallet.Hustle;
                        wallet.Hustle += amount;
                        if (source != "Cheat")
                        {
                            wallet.totalHustleEarned += amount;
                        }
                        if (wallet.Hustle > GameVariables.Instance.PlayerWallet.HustleMax)
                        {
                            increaseamount = wallet.Hustle - hustleBeforeAdded;
                            wallet.Hustle = GameVariables.Instance.PlayerWallet.HustleMax;
                        }
                        success = true;
                        break;
                    }
                case NorneRex.eCurrency.Stable:
                    {
                        long stableBeforeAdded = wallet.Stable;
                        wallet.Stable += amount;
                        if (source != "Cheat")
                        {
                            wallet.totalStableEarned += amount;
                        }
                        if (wallet.Stable > GameVariables.Instance.PlayerWallet.StableMax)
                        {
                            increaseamount = wallet.Stable - stableBeforeAdded;
                            wallet.Stable = GameVariables.Instance.PlayerWallet.StableMax;
                        }
                        success = true;
                        break;
                    }
            }
        }

        if (success)
        {
            if (currencyToAdd == NorneRex.eCurrency.Cash || currencyToAdd == NorneRex.eCurrency.Gold)
            {
                RGA.OnWalletUpdate(currencyToAdd, "Source", amount);
                if (RGGameOfWhalesManager.IsGameOfWhalesEnable && amount >= 0)
                {
                    // Conversion map records the currency gained as a positive amount and each
                    // sold product id as a negative count, sent under "shop".
                    Dictionary<string, long> itemToConvertTo = new Dictionary<string, long>();
                    string id;
                    if (currencyToAdd == NorneRex.eCurrency.Cash)
                    {
                        id = "Cash";
                    }
                    else
                    {
                        id = "Gold";
                    }
                    itemToConvertTo.Add(id, amount);
                    if (itemsSold != null)
                    {
                        foreach(KeyValuePair<string, long> itemToConvertFrom in itemsSold)
                        {
                            itemToConvertTo.Add(itemToConvertFrom.Key, itemToConvertFrom.Value);
                        }
                    }
                    else
                    {
                        itemToConvertTo.Add(source, -1);
                    }
                    RGGameOfWhalesManager.Converting("shop", itemToConvertTo);
                    if (currencyToAdd == NorneRex.eCurrency.Gold)
                    {
                        // For gold sales, the post-sale balance is also reported as a gold range
                        // event.
                        RGGameOfWhalesManager.SendUserEventData("GoldRange", RGGameOfWhalesManager.GetGoldRange((int)(long)wallet.Gold));
                    }
                }
            }
            switch (currencyToAdd)
            {
                case NorneRex.eCurrency.Cash:
                    if (NorneRex.Wallet.serverCurrencyUpdatedCallback != null)
                    {
                        NorneRex.Wallet.serverCurrencyUpdatedCallback(wallet.Cash, (int)(long)increaseamount, awardSource);
                    }
                    break;

                case NorneRex.eCurrency.Gold:
                    if (NorneRex.Wallet.serverGoldUpdatedCallback != null)
                    {
                        NorneRex.Wallet.serverGoldUpdatedCallback(wallet.Gold, (int)(long)increaseamount, awardSource);
                    }
                    // Gold also refreshes the profile's gold figure and pushes the packed profile
                    // to the current multiplayer player's customData attribute.
                    GameManager.Instance.MyPlayerData.ProfileSelectData.GoldCurrency = wallet.Gold;
                    BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.UpdateAttribute("customData", GameManager.Instance.MyPlayerData.ProfileSelectData.Pack(), string.Empty);
                    break;

                case NorneRex.eCurrency.Hustle:
                    if (NorneRex.Wallet.serverHustleUpdatedCallback != null)
                    {
                        NorneRex.Wallet.serverHustleUpdatedCallback(wallet.Hustle, (int)(long)increaseamount, awardSource);
                    }
                    break;

                case NorneRex.eCurrency.Stable:
                    if (NorneRex.Wallet.serverStableUpdatedCallback != null)
                    {
                        NorneRex.Wallet.serverStableUpdatedCallback(wallet.Stable, (int)(long)increaseamount, awardSource);
                    }
                    break;
            }
        }
        // Analytics receive the sorted index list together with the pre-removal snapshot, so the
        // indices resolve against the stash as it was before selling.
        RGA.OnStashSell(items, auxList);
        auxList.Clear();
        auxList = null;

        if (OnStashChangedEvent != null)
        {
            OnStashChangedEvent();
        }
        // Saving happens after listeners have been notified, so the stored data includes the
        // removals and the wallet change.
        GameManager.Instance.MySaveData.Save();
        return saleCurrency;
    }

    /// <summary>
    /// Moves the selected stash entries into the item inventory one index at a time, highest index
    /// first, then notifies listeners and saves.
    /// </summary>
    public void ClaimStashItems(List<int> items)
    {
        bool add = false;
        items = items.OrderByDescending(x => x).ToList();
        for (int i = 0; i < items.Count; i++)
        {
            int selectedItemID = items[i];
            // The list is fetched again on each pass, after earlier removals have been applied.
            List<OwnedItem> stashList = m_StashInventory.GetStashList();
            switch (stashList[selectedItemID].m_eCategory)
            {
                case eItemCategory.CHAR_LEVELUP_MATERIAL:
                    {
                        OwnedLevelUpMaterial LUItem = stashList[selectedItemID] as OwnedLevelUpMaterial;
                        if (LUItem != null)
                        {
                            // Each entry is offered to the item inventory through the same Add
                            // methods the public adders use; add records whether that call
                            // accepted it.
                            add = m_ItemsInventory.AddLevelUpMaterial(LUItem.m_LevelUpMaterial);
                        }
                        break;
                    }

                case eItemCategory.CHAR_RANKUP_MATERIAL:
                    {
                        OwnedRankUpMaterial RUItem = stashList[selectedItemID] as OwnedRankUpMaterial;
                        if (RUItem != null)
                        {
                            add = m_ItemsInventory.AddRankUpMaterial(RUItem.m_RankUpMaterial);
                        }
                        break;
                    }

                case eItemCategory.OVERDRIVE_MATERIAL:
                    {
                        OwnedOverDriveMaterial odItem = stashList[selectedItemID] as OwnedOverDriveMaterial;
                        if (odItem != null)
                        {
                            add = m_ItemsInventory.AddOverdriveMaterial(odItem.m_OverDriveMaterial);
                        }
                        break;
                    }

                case eItemCategory.SKILL_MATERIAL_SMASH:
                    {
                        OwnedSmashingSkillMaterial ssItem = stashList[selectedItemID] as OwnedSmashingSkillMaterial;
                        if (ssItem != null)
                        {
                            add = m_ItemsInventory.AddSmashingSkillMaterial(ssItem.m_SmashingSkillMaterial);
                        }
                        break;
                    }

                case eItemCategory.SKILL_MATERIAL_STEAL:
                    {
                        OwnedStealSkillMaterial ssItem = stashList[selectedItemID] as OwnedStealSkillMaterial;
                        if (ssItem != null)
                        {
                            add = m_ItemsInventory.AddStealSkillMaterial(ssItem.m_StealSkillMaterial);
                        }
                        break;
                    }

			case eItemCategory.SKILL_MATERIAL_STYLE:
                    {
                    OwnedStyleSkillMaterial ssItem = stashList[selectedItemID] as OwnedStyleSkillMaterial;
                    if (ssItem != null)
                        {
                            add = m_ItemsInventory.AddStyleSkillMaterial(ssItem.m_StyleSkillMaterial);
                        }
                        break;
                    }

                case eItemCategory.ENERGY_REFILLS:
                    {
                        OwnedEnergyRefills erItem = stashList[selectedItemID] as OwnedEnergyRefills;
                        if (erItem != null)
                        {
                            add = m_ItemsInventory.AddEnergyRefills(erItem.m_eEnergyRefillsTypes, erItem.m_eEnergyMode);
                        }
                        break;
                    }

                case eItemCategory.HEAL_REVIVE_KIT:
                    {
                        OwnedHealReviveKit hrItem = stashList[selectedItemID] as OwnedHealReviveKit;
                        if (hrItem != null)
                        {
                            add = m_ItemsInventory.AddHealReviveKitToInventory(hrItem.m_eHealthKitType);
                        }
                        break;
                    }

                case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                    {
                        AllianceOwnedHealReviveKit hrItem = stashList[selectedItemID] as AllianceOwnedHealReviveKit;
                        if (hrItem != null)
                        {
                            add = m_ItemsInventory.AddAllianceHealReviveKitToInventory(hrItem.m_eAllianceHealthKitType);
                        }
                        break;
                    }

                case eItemCategory.BOOSTS:
                    {
                        OwnedBoostInfo boItem = stashList[selectedItemID] as OwnedBoostInfo;
                        if (boItem != null)
                        {
                            add = m_ItemsInventory.AddBoostToInventory(boItem.m_eBoostID);
                        }
                        break;
                    }

                case eItemCategory.AUTO_WIN_TICKET:
                    {
                        OwnedAutoWinTicket awItem = stashList[selectedItemID] as OwnedAutoWinTicket;
                        if (awItem != null)
                        {
                            add = m_ItemsInventory.AddAutoWinTicketToInventory(awItem.m_AutoWinTicket.m_diffType);
                        }
                        break;
                    }
            }
            // Only entries whose add returned true are reported as claimed; the entry is removed
            // from the stash whether or not the add succeeded.
            if (add)
            {
                RGA.OnStashItemClaimed(stashList[selectedItemID]);
            }
            m_StashInventory.RemoveFromStash(selectedItemID);
        }

        if (OnStashChangedEvent != null)
        {
            OnStashChangedEvent();
        }
        GameManager.Instance.MySaveData.Save();
    }
    #endregion

    /// <summary>
    /// Records a received gacha item in its rarity bucket, evicting the oldest when the bucket is
    /// full, then rebuilds RecievedGachaItems from all five buckets; null is ignored.
    /// </summary>
    public void AddRecievedGachaItems(GachaItem item)
    {
        if(item == null)
        {
            return;
        }
        // A fresh GachaItem is stored, so later changes to the caller's object do not alter the
        // recorded history.
        GachaItem auxItem = new GachaItem(item.ItemCat, item.SubType1, item.SubType2, item.Quantity);
        if(item.m_subType2 >=0 && item.m_subType2 <=4)
        {
            // A cap of 0 for the index empties that bucket and the item is not kept.
            if(GameManager.Instance.m_gameVariables.GachaCharacterReceivedStarRatingIndex[item.m_subType2] == 0)
            {
                m_RarityWiseGachaItems[item.m_subType2].Clear();
            }
            else
            {
                // Oldest-first eviction: with a cap of 3 and buckets holding A, B, C, adding D
                // removes A and leaves B, C, D.
                if(m_RarityWiseGachaItems[item.m_subType2].Count >= GameManager.Instance.m_gameVariables.GachaCharacterReceivedStarRatingIndex[item.m_subType2])
                {
                    m_RarityWiseGachaItems[item.m_subType2].RemoveAt(0);
                }
                m_RarityWiseGachaItems[item.m_subType2].Add(auxItem);
            }
        }
        
        // Rebuilding from the buckets drops any earlier history entry that is not in a bucket,
        // including items whose m_subType2 is outside 0 to 4.
        RecievedGachaItems.Clear();
        for(int i=0; i<5; i++)
        {
            RecievedGachaItems.AddRange(m_RarityWiseGachaItems[i]);
        }
        
    }

    /// <summary>
    /// SubType2 below 2 raises the pity count and anything higher resets it; received SubType2
    /// values of 0, 1 and then 3 give counts of 1, 2 and 0.
    /// </summary>
    public void ManageGachaPityCount(GachaItem item)
    {
        if(item.SubType2 < 2)
        {
            GachaPityCount++;
        }
        else
        {
            GachaPityCount = 0;
        }
    }

    /// <summary>
    /// Sums ItemInventory's gacha quantity over every GachaType from 0 up to, but not including,
    /// MAX.
    /// </summary>
    public int GetTotalOwnedGachaCount(){
        int count = 0;
        for(int i=0; i < (int)GachaType.MAX; i++){
            count+=m_ItemsInventory.GetGachaQuantity((GachaType)i);
        }
        return count;
    }

    /// <summary>
    /// True when at least one gacha of the type is owned.
    /// </summary>
    public bool CanDonateGacha(GachaType gachaType){
        if(m_ItemsInventory.GetGachaQuantity(gachaType) >= 1){
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Same threshold of one, applied to the shard count for the type rather than to whole gachas.
    /// </summary>
    public bool CanDonateGachaShards(GachaType gachaType){
        if(m_ItemsInventory.GetGachaShards(gachaType) >= 1){
            return true;
        }

        return false;
    }

    public void RemoveGacha(GachaType gachaType){
        m_ItemsInventory.RemoveGacha(gachaType);
    }
    
    /// <summary>
    /// Removes qty shards of the given type through the item inventory.
    /// </summary>
    public void RemoveGachaShards(GachaType gachaType, int qty){
        m_ItemsInventory.RemoveGachaShards(gachaType, qty);
    }
}
