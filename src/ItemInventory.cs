/*
 * Holds a player's non-character items in one collection per category: rank-up, level-up,
 * overdrive and three skill materials, personal and alliance heal kits, energy refills, auto-win
 * tickets, outfits, boosts with their equipped slots, and owned and timed gachas. The material,
 * kit, refill, ticket, boost and outfit categories largely share one pattern. An Add method
 * increments an entry or creates it under a quantity cap, and a CheckAdd method tests a planned
 * count against the same cap. Count and lookup getters, a Get...Items method that builds ItemInfo
 * display rows, and a remove or consume method that decrements complete the pattern. Claiming a
 * gacha rolls a weighted option and then a weighted item, with pity and duplicate-avoidance rules;
 * a later Delayed... call reports the rolled items to analytics. Pack writes every collection into
 * one '~'-separated string, and LoadData reads it back section by section in the same fixed order,
 * merging into whatever is already held.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ZalreLia;

/// <summary>
/// Most collections keep one counted entry per item kind, with the cap read from that entry's
/// reference data. Level-up materials are the exception: they are stored as one list element per
/// unit. Duplicate checks for outfit gachas read the inventory at
/// GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory, which need not be this
/// instance.
/// </summary>
public class ItemInventory
{
    #region PRIVATE MEMBERS

    /// <summary>
    /// Keyed by the material's tier name and type name joined with an underscore, so tier name A
    /// and type name B give the key "A_B". The add, count, check, remove and load paths all build
    /// the key this same way, so changing the format in one of them breaks lookups made by the
    /// others.
    /// </summary>
    private Dictionary<string, OwnedRankUpMaterial> m_OwnedRankUpMaterial;
    /// <summary>
    /// One element per unit owned rather than a counted entry. The held amount for a tier and
    /// colour is the number of matching elements, and each successful add appends a new element.
    /// </summary>
    private List<OwnedLevelUpMaterial> m_OwnedLevelUpMaterial;
    /// <summary>
    /// One counted entry per kit type. The entry's m_HealthKitRef supplies the cap that the add and
    /// check methods compare against.
    /// </summary>
    private Dictionary<eHealKitType, OwnedHealReviveKit> m_OwnedHealReviveKits;
    /// <summary>
    /// One counted entry per alliance kit type. The entry's m_AllianceHealthKitRef supplies the
    /// cap.
    /// </summary>
    private Dictionary<eAllianceHealKitType, AllianceOwnedHealReviveKit> m_AllianceOwnedHealReviveKits;
    /// <summary>
    /// A list searched by refill type and energy mode together, so one refill type can hold
    /// separate counts for different modes.
    /// </summary>
    private List<OwnedEnergyRefills> m_OwnedEnergyRefills;

    //BOOSTS
    public Dictionary<eBoostID, OwnedBoostInfo> m_OwnedBoostCollection;
    /// <summary>
    /// Holds at most one equipped boost per boost type, and a null value means the slot is empty.
    /// InitializeActiveBoostCollection seeds the four type keys so the GetActive... getters can
    /// index them directly.
    /// </summary>
    public Dictionary<eBoostType, OwnedBoostInfo> m_ActiveBoostCollection;

    //ALLIANCE BOOSTS
    public Dictionary<eAllianceBoostID, OwnedAllianceBoostInfo> m_OwnedAllianceBoostCollection;
    /// <summary>
    /// Same one-slot-per-type scheme as m_ActiveBoostCollection, keyed by alliance boost type, with
    /// null marking an empty slot.
    /// </summary>
    public Dictionary<eAllianceBoostType, OwnedAllianceBoostInfo> m_ActiveAllianceBoostCollection;
    /// <summary>
    /// Keyed by rarity name and colour name joined with an underscore, the same format that
    /// GetOverDriveMaterialCount and LoadData build.
    /// </summary>
    private Dictionary<string, OwnedOverDriveMaterial> m_OwnedOverDriveMaterial;
    /// <summary>
    /// Keyed by rarity name and colour name joined with an underscore, as with the overdrive
    /// materials.
    /// </summary>
    private Dictionary<string, OwnedSmashingSkillMaterial> m_OwnedSmashingSkillMaterial;
    /// <summary>
    /// Keyed by rarity name and colour name joined with an underscore, as with the overdrive
    /// materials.
    /// </summary>
    private Dictionary<string, OwnedStyleSkillMaterial> m_OwnedStyleSkillMaterial;
    /// <summary>
    /// Keyed by rarity name and colour name joined with an underscore, as with the overdrive
    /// materials.
    /// </summary>
    private Dictionary<string, OwnedStealSkillMaterial> m_OwnedStealSkillMaterial;

    //GACHA INVENTORY
    private Dictionary<GachaType, OwnedGacha> m_OwnedGachaInventory;
    /// <summary>
    /// LoadData never adds keys to this map. It only reloads the entries that are already present
    /// when it runs.
    /// </summary>
    private Dictionary<GachaType, TimedGacha> m_TimedGachaInventory;

    //AUTO WIN TICKETS
    private Dictionary<eEpisodeDifficulty, OwnedAutoWinTicket> m_OwnedAutoWinTicket;

    //OUTFITS
    private Dictionary<eCharOutFitIDs, OwnedCharOutfit> m_OwnedOutfits;

    #endregion

    #region CONSTRUCTORS

    /// <summary>
    /// Creates the empty collections and seeds the four active boost slots, so a new inventory can
    /// be loaded or filled straight away.
    /// </summary>
    public ItemInventory()
    {
        m_OwnedRankUpMaterial = new Dictionary<string, OwnedRankUpMaterial>();
        m_OwnedLevelUpMaterial = new List<OwnedLevelUpMaterial>();
        m_OwnedHealReviveKits = new Dictionary<eHealKitType, OwnedHealReviveKit>();
        m_AllianceOwnedHealReviveKits = new Dictionary<eAllianceHealKitType, AllianceOwnedHealReviveKit>();
        m_OwnedEnergyRefills = new List<OwnedEnergyRefills>();
        m_OwnedBoostCollection = new Dictionary<eBoostID, OwnedBoostInfo>();
        m_ActiveBoostCollection = new Dictionary<eBoostType, OwnedBoostInfo>();

        m_OwnedOverDriveMaterial = new Dictionary<string, OwnedOverDriveMaterial>();
        m_OwnedSmashingSkillMaterial = new Dictionary<string, OwnedSmashingSkillMaterial>();
        m_OwnedStyleSkillMaterial = new Dictionary<string, OwnedStyleSkillMaterial>();
        this.m_OwnedStealSkillMaterial = new Dictionary<string, OwnedStealSkillMaterial>();
        m_OwnedAutoWinTicket = new Dictionary<eEpisodeDifficulty, OwnedAutoWinTicket>();

        // Must run after m_ActiveBoostCollection is created above. A second call on the same map
        // would throw, because Dictionary.Add rejects a key that is already present.
        InitializeActiveBoostCollection();

        m_OwnedGachaInventory = new Dictionary<GachaType, OwnedGacha>();
        m_TimedGachaInventory = new Dictionary<GachaType, TimedGacha>();

        m_OwnedOutfits = new Dictionary<eCharOutFitIDs, OwnedCharOutfit>();
    }

    /// <summary>
    /// Runs only when the garbage collector finalizes the instance, so its timing is outside the
    /// game's control. It empties the collections through Clear and then drops the references.
    /// </summary>
    ~ItemInventory()
    {
        // Clear runs first because it calls Clear on each collection field, which would throw once
        // the fields below are set to null.
        Clear();

        m_OwnedRankUpMaterial = null;
        m_OwnedLevelUpMaterial = null;
        m_OwnedHealReviveKits = null;
        m_AllianceOwnedHealReviveKits = null;
        m_OwnedEnergyRefills = null;
        m_OwnedBoostCollection = null;
        m_ActiveBoostCollection = null;
        m_OwnedGachaInventory = null;
        m_TimedGachaInventory = null;
        m_OwnedOverDriveMaterial = null;
        m_OwnedSmashingSkillMaterial = null;
        m_OwnedStyleSkillMaterial = null;
        m_OwnedAutoWinTicket = null;
        m_OwnedOutfits = null;
    }

    #endregion

    #region  PROPERTIES

    /// <summary>
    /// Returns the live dictionary, so callers that add or remove entries change the inventory
    /// directly. Any key they add must follow the tier-name underscore type-name format, or the
    /// lookups here will not find it.
    /// </summary>
    public Dictionary<string, OwnedRankUpMaterial> OwnedRankUpMaterial
    {
        get { return m_OwnedRankUpMaterial; }
    }

    /// <summary>
    /// Returns the live list. UpdateLevelUpInventory replaces the field, so a reference taken here
    /// before that call stops tracking the inventory afterwards.
    /// </summary>
    public List<OwnedLevelUpMaterial> OwnedLevelUpMaterial
    {
        get { return m_OwnedLevelUpMaterial; }
    }

    public Dictionary<eHealKitType, OwnedHealReviveKit> OwnedHealReviveKits
    {
        get { return m_OwnedHealReviveKits; }
    }    

    public Dictionary<eAllianceHealKitType, AllianceOwnedHealReviveKit> OwnedAllianceHealReviveKits
    {
        get { return m_AllianceOwnedHealReviveKits; }
    }

    public List<OwnedEnergyRefills> OwnedEnergyRefills
    {
        get { return m_OwnedEnergyRefills; }
    }

    public Dictionary<GachaType, OwnedGacha> OwnedGachaInventory
    {
        get { return m_OwnedGachaInventory; }
    }

    public Dictionary<GachaType, TimedGacha> TimedGachaInventory
    {
        get { return m_TimedGachaInventory; }
    }

    public Dictionary<string, OwnedOverDriveMaterial> OwnedOverDriveMaterial
    {
        get { return m_OwnedOverDriveMaterial; }
    }

    public Dictionary<string, OwnedSmashingSkillMaterial> OwnedSmashingSkillMaterial
    {
        get { return m_OwnedSmashingSkillMaterial; }
    }

    public Dictionary<string, OwnedStyleSkillMaterial> OwnedStyleSkillMaterial
    {
        get { return m_OwnedStyleSkillMaterial; }
    }

    public Dictionary<string, OwnedStealSkillMaterial> OwnedStealSkillMaterial
    {
        get { return this.m_OwnedStealSkillMaterial; }
    }

    public Dictionary<eEpisodeDifficulty, OwnedAutoWinTicket> OwnedAutoWinTicket
    {
        get { return m_OwnedAutoWinTicket; }
    }

    public Dictionary<eCharOutFitIDs, OwnedCharOutfit> OwnedOutfits
    {
        get { return m_OwnedOutfits; }
    }

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Empties the collections in place, so references handed out by the properties stay valid but
    /// become empty. It also removes the four active boost keys, so InitializeActiveBoostCollection
    /// has to run again before GetActiveATK_Boost and the other direct getters are used. The
    /// alliance boost maps are left as they are.
    /// </summary>
    public void Clear()
    {
        m_OwnedRankUpMaterial.Clear();
        m_OwnedLevelUpMaterial.Clear();
        m_OwnedHealReviveKits.Clear();
        m_AllianceOwnedHealReviveKits.Clear();
        m_OwnedEnergyRefills.Clear();
        m_OwnedBoostCollection.Clear();
        m_ActiveBoostCollection.Clear();
        m_OwnedGachaInventory.Clear();
        m_TimedGachaInventory.Clear();
        m_OwnedOverDriveMaterial.Clear();
        m_OwnedSmashingSkillMaterial.Clear();
        m_OwnedStyleSkillMaterial.Clear();
        this.m_OwnedStealSkillMaterial.Clear();
        m_OwnedAutoWinTicket.Clear();
        m_OwnedOutfits.Clear();
    }

    /// <summary>
    /// Seeds the HP, ATK, SUPER and XP slots with null. The null check only covers a missing map.
    /// The Add calls throw ArgumentException if any of these keys is already present, so call this
    /// only on an empty map, such as after Clear or ClearAllActiveBoosts.
    /// </summary>
    public void InitializeActiveBoostCollection()
    {
        if (m_ActiveBoostCollection == null)
        {
            m_ActiveBoostCollection = new Dictionary<eBoostType, OwnedBoostInfo>();
        }

        m_ActiveBoostCollection.Add(eBoostType.HP_BOOST, null);
        m_ActiveBoostCollection.Add(eBoostType.ATK_BOOST, null);
        m_ActiveBoostCollection.Add(eBoostType.SUPER_BOOST, null);
        m_ActiveBoostCollection.Add(eBoostType.XP_BOOST, null);
    }

    #region RANK UP MATERIAL INVENTORY

    /// <summary>
    /// Adds the material only if not exceeding max qty allowed else do not add.
    /// </summary>
    /// <returns><c>true</c>, if rank up material was added, <c>false</c> otherwise.</returns>
    /// <param name="rankMat">Rank up material.</param>
    public bool AddRankUpMaterial(RankUpMaterial rankMat)
    {
        // A null material adds nothing and returns false. Otherwise the stored count rises by
        // exactly one per call and stops at the material's m_maxQty: with a cap of 5 and 5 already
        // held, the call returns false and nothing changes.
        if (rankMat != null)
        {
            // The wrapper is built up front only to derive the key. It is stored only when the key
            // is new; otherwise it is discarded and the existing entry keeps its quantity.
            OwnedRankUpMaterial addMat = new OwnedRankUpMaterial(rankMat);
            string key = addMat.m_RankUpMaterial.m_tier + "_" + addMat.m_RankUpMaterial.m_MatType;

            if (m_OwnedRankUpMaterial.ContainsKey(key))
            {
                OwnedRankUpMaterial ownedMat = m_OwnedRankUpMaterial[key];
                // The cap is read from the stored entry's material, not from the argument, so the
                // stored entry decides the limit even if the passed material carries a different
                // m_maxQty.
                if (ownedMat.m_quantity < ownedMat.m_RankUpMaterial.m_maxQty)
                {
                    ownedMat.m_quantity++;
                }
                else
                    return false;
            }
            else
            {
                // A new entry always starts at one, whatever quantity the wrapper's constructor
                // set.
                addMat.m_quantity = 1;
                m_OwnedRankUpMaterial.Add(key, addMat);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the count of rank up materials present in the inventory for that tier and matType
    /// /// </summary>
    /// <returns>The rank up material count.</returns>
    /// <param name="tierTypes">Tier types.</param>
    /// <param name="a_MatType">A mattype.</param>
    public int GetRankUpMaterialCount(eTierType tierTypes, eRankUpMaterialTypes a_MatType)
    {
        // Builds the same name-based key as AddRankUpMaterial. The result is 0 both for a kind
        // that was never added and for a kind whose count has been removed down to zero.
        string key = tierTypes + "_" + a_MatType;
        if (m_OwnedRankUpMaterial.ContainsKey(key))
        {
            return m_OwnedRankUpMaterial[key].m_quantity;
        }
        return 0;
    }

    /// <summary>
    /// check do you want to add that mat with given inventory count and max qty
    /// </summary>
    /// <returns><c>true</c>, if rank up material was added, <c>false</c> otherwise.</returns>
    /// <param name="rankMat">Rank up material.</param>
    /// /// <param name="count">Inventory Quantity to check</param>
    public bool CheckAddRankUpMaterial(RankUpMaterial rankMat, int count)
    {
        // A null material fails. With an entry present, the test is held + count <= cap: with 3
        // held, a cap of 5 and count 2 it passes, and with count 3 it fails. A kind with no entry
        // always passes, because there is no stored material to read a cap from.
        if (rankMat == null)
        {
            return false;
        }
        string key = rankMat.m_tier + "_" + rankMat.m_MatType;
        if (m_OwnedRankUpMaterial.ContainsKey(key))
        {
            OwnedRankUpMaterial ownedMat = m_OwnedRankUpMaterial[key];
            return (ownedMat.m_quantity + count <= ownedMat.m_RankUpMaterial.m_maxQty);
        }
        return true;
    }

    /// <summary>
    /// Gets the rank up material given tier and matType
    /// </summary>
    /// <returns>The rank up material.</returns>
    /// <param name="tierTypes">Tier types.</param>
    /// <param name="a_MatType">A mattype.</param>
    /// 
    public OwnedRankUpMaterial GetRankUpMaterial(eTierType tierTypes, eRankUpMaterialTypes a_MatType)
    {
        // Scans the values and compares the tier and type fields directly instead of building the
        // key. Returns the first match, or null when none matches.
        foreach (KeyValuePair<string, OwnedRankUpMaterial> entry in m_OwnedRankUpMaterial)
        {
            if (entry.Value.m_RankUpMaterial.m_tier == tierTypes && entry.Value.m_RankUpMaterial.m_MatType == a_MatType)
            {
                return entry.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the rank up items list.
    /// </summary>
    /// <returns>The rank up items.</returns>
    public List<ItemInfo> GetRankUpItems()
    {
        // Builds display rows only from entries with a positive quantity. Entries that removal has
        // brought down to zero stay in the map and are skipped here.
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo result = null;
        ItemInfo infoNew = null;
        foreach (KeyValuePair<string, OwnedRankUpMaterial> entry in m_OwnedRankUpMaterial)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            // Entries whose Info values compare equal through ItemInfo.Equals share one row: the
            // first sets Quantity to its own count, and later ones add theirs. For example, counts
            // of 4 and 3 on two equal Infos give one row of 7, which is then capped at QuantityMax
            // below.
            result = states.Find(z => z.Equals(infoNew));
            if (result != null)
            {
                result.Quantity += entry.Value.m_quantity;
            }
            else
            {
                infoNew.Quantity = entry.Value.m_quantity;
                states.Add(infoNew);
            }

            // The cap applies only when a row was merged. A row made from a single entry keeps
            // that entry's count as set above.
            if (result != null)
            {
                if (result.Quantity > result.QuantityMax)
                    result.Quantity = result.QuantityMax;
            }
        }
        return states;
    }

    /// <summary>
    /// Removes the rank up from inventory only if there is atleast a count of 1
    /// </summary>
    /// <param name="tierTypes">Tier types.</param>
    /// <param name="a_MatType">A mattype.</param>
    public void RemoveRankUpFromInventory(eTierType tierTypes, eRankUpMaterialTypes a_MatType)
    {
        // Decrements by one and never goes below zero. A missing key is ignored, and an entry at
        // zero stays in the map, where the Items methods skip it.
        string key = tierTypes + "_" + a_MatType;
        if (m_OwnedRankUpMaterial.ContainsKey(key))
        {
            if (m_OwnedRankUpMaterial[key].m_quantity > 0)
            {
                m_OwnedRankUpMaterial[key].m_quantity--;
            }
        }
    }
    #endregion

    #region LEVEL UP MATERIAL INVENTORY

    /// <summary>
    /// Adds the level up material only if less than max qty else do not add it
    /// </summary>
    public bool AddLevelUpMaterial(LevelUpMaterial levelUpMat)
    {
        // Appends one new element per call, after checking that one more unit fits under m_maxQty.
        // For example, with a cap of 10 and 10 matching elements, the eleventh call returns false.
        if (CheckAddLevelUpMaterial(levelUpMat, 1))
        {
            // Each unit is its own OwnedLevelUpMaterial element, unlike the counted entries used
            // by the other categories.
            OwnedLevelUpMaterial addMat = new OwnedLevelUpMaterial(levelUpMat);
            m_OwnedLevelUpMaterial.Add(addMat);
            return true;
        }
        return false;
    }

    /// <summary>
    /// check do you want to add that mat with given inventory count and max qty
    /// </summary>
    /// <returns><c>true</c>, if level up material can be added, <c>false</c> otherwise.</returns>
    /// <param name="levelUpMat">Level up material.</param>
    /// /// <param name="count">Inventory Quantity to check</param>
    public bool CheckAddLevelUpMaterial(LevelUpMaterial levelUpMat, int count)
    {
        // A null material fails. The held amount is the number of list elements with the same tier
        // and colour, so with 8 held and a cap of 10, count 2 passes and count 3 fails. The cap
        // comes from the argument, because no counted entry exists for this category.
        return levelUpMat != null && GetLevelUpMaterialCount(levelUpMat.m_tier, levelUpMat.m_color) + count <= levelUpMat.m_maxQty;
    }


    /// <summary>
    /// Gets the given level up material.
    /// </summary>
    /// <returns>The level up material.</returns>
    /// <param name="tierTypes">Tier types.</param>
    /// <param name="characterColor">Character color.</param>
    public OwnedLevelUpMaterial GetLevelUpMaterial(eTierType tierTypes, eCharacterColors characterColor)
    {
        // Returns the first element with a matching tier and colour, or null. Because each element
        // is one unit, the result is a single unit, not a stack.
        OwnedLevelUpMaterial materialFound = null;
        foreach (OwnedLevelUpMaterial mat in m_OwnedLevelUpMaterial)
        {
            if (mat.m_LevelUpMaterial.m_tier == tierTypes && mat.m_LevelUpMaterial.m_color == characterColor)
            {
                materialFound = mat;
                break;
            }
        }
        return materialFound;
    }

    /// <summary>
    /// Gets the level up material count.
    /// </summary>
    /// <returns>The level up material count.</returns>
    /// <param name="tierType">Tier type.</param>
    /// <param name="charColor">Char color.</param>
    public int GetLevelUpMaterialCount(eTierType tierType, eCharacterColors charColor)
    {
        // FindAll returns a list that may be empty, so the number of matching elements is the
        // result, or 0 when nothing matches.
        List<OwnedLevelUpMaterial> foundList = m_OwnedLevelUpMaterial.FindAll(t => t.m_LevelUpMaterial.m_tier == tierType && t.m_LevelUpMaterial.m_color == charColor);
        if (foundList != null && foundList.Count > 0)
            return foundList.Count;
        return 0;
    }

    /// <summary>
    /// Gets the level up items list.
    /// </summary>
    /// <returns>The level up items.</returns>
    /// 
    public List<ItemInfo> GetLevelUpItems()
    {
        // Rows are merged through ItemInfo.Equals as with rank-up rows, but each further element
        // adds one rather than its m_quantity, matching one element per unit. A new row keeps
        // whatever Quantity its Info already carries.
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo result = null;
        ItemInfo infoNew = null;
        foreach (OwnedLevelUpMaterial entry in m_OwnedLevelUpMaterial)
        {
            if (entry.m_quantity < 1)
                continue;
            infoNew = entry.Info;
            result = states.Find(z => z.Equals(infoNew));
            if (result != null)
            {
                // Counts this element as one more unit on the merged row.
                result.Quantity++;
            }
            else
            {
                states.Add(infoNew);
            }

            if (result != null)
            {
                if (result.Quantity > result.QuantityMax)
                    result.Quantity = result.QuantityMax;
            }
        }
        return states;
    }

    /// <summary>
	/// Cosumes Level Up Material from the List of Ownedlevel up material passed
	/// </summary>
	/// <param name="list">List.</param>
	public void ConsumeLevelUpMaterials(List<OwnedLevelUpMaterial> list)
    {
        // For each passed element, removes the first list element equal to it. Elements that are
        // not found are skipped by List.Remove without error.
        for (int i = 0; i < list.Count; i++)
        {
            m_OwnedLevelUpMaterial.Remove(list[i]);
        }
        // After all removals, the quest callback receives list.Count, the number of elements
        // passed in.
        if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
        {
            GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.CHAR_LEVELUP_MATERIAL, list.Count);
        }
    }

    /// <summary>
    /// Updates the level up inventory.
    /// </summary>
    /// <param name="newlist">Newlist.</param>
    public void UpdateLevelUpInventory(List<OwnedLevelUpMaterial> newlist)
    {
        // Clearing first empties the old list object, so any reference to it obtained earlier
        // through OwnedLevelUpMaterial is left empty. The field then points at newlist itself, so
        // later changes made here show up in the caller's list, and the caller's changes show up
        // here.
        m_OwnedLevelUpMaterial.Clear();
        m_OwnedLevelUpMaterial = newlist;
    }

    public void RemoveLevelUpFromInventory(eTierType tierType, eCharacterColors charColor)
    {

        // Removes one unit of that tier and colour, taken as the first matching element in list
        // order.
        OwnedLevelUpMaterial refFound = m_OwnedLevelUpMaterial.Find(t => t.m_LevelUpMaterial.m_tier == tierType && t.m_LevelUpMaterial.m_color == charColor);
        m_OwnedLevelUpMaterial.Remove(refFound);
    }
    #endregion

    #region HEAL_REVIVE_KIT INVENTORY
    /// <summary>
    /// Adds the heal revive kit to inventory only if less than max limit allowed
    /// /// </summary>
    /// <returns><c>true</c>, if heal revive kit to inventory was added, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool AddHealReviveKitToInventory(eHealKitType type)
    {
        // Increments an existing entry while it is below its m_HealReviveKitMaxLimit, and returns
        // false at the cap. A new type is created from the type alone and starts at one.
        if (m_OwnedHealReviveKits.ContainsKey(type))
        {
            if (m_OwnedHealReviveKits[type].m_quantity < m_OwnedHealReviveKits[type].m_HealthKitRef.m_HealReviveKitMaxLimit)
            {
                m_OwnedHealReviveKits[type].m_quantity++;
            }
            else
                return false;
        }
        else
        {
            OwnedHealReviveKit ownedHealKit = new OwnedHealReviveKit(type);
            ownedHealKit.m_quantity = 1;
            // The entry is keyed by the kit's own type field rather than the argument. The two
            // must match for ContainsKey(type) above to find the entry on the next call.
            m_OwnedHealReviveKits.Add(ownedHealKit.m_eHealthKitType, ownedHealKit);
        }
        return true;
    }

    /// <summary>
    /// With an entry present, the test is held + count &lt;= limit: for example, 2 held, a limit of
    /// 3 and count 1 passes. A type not yet held always passes.
    /// </summary>
    public bool CheckAddHealReviveKit(eHealKitType type, int count)
    {
        if (m_OwnedHealReviveKits.ContainsKey(type))
        {
            return m_OwnedHealReviveKits[type].m_quantity + count <= m_OwnedHealReviveKits[type].m_HealthKitRef.m_HealReviveKitMaxLimit;
        }
        return true;
    }

    /// <summary>
    /// Gets the heal revive kit item.
    /// </summary>
    /// <returns>The heal revive kit.</returns>
    /// <param name="type">Type.</param>
    public OwnedHealReviveKit GetHealReviveKit(eHealKitType type)
    {
        // Returns the stored entry itself, so changes to its m_quantity act directly on the
        // inventory.
        if (m_OwnedHealReviveKits.ContainsKey(type))
        {
            return m_OwnedHealReviveKits[type];
        }
        return null;
    }

    public List<ItemInfo> GetHealReviveItems()
    {
        // Builds one row per kit type with a positive count, with Quantity set from the entry.
        // There is no merging or capping, because the dictionary keys are unique.
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo infoNew = null;
        foreach (KeyValuePair<eHealKitType, OwnedHealReviveKit> entry in m_OwnedHealReviveKits)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            infoNew.Quantity = entry.Value.m_quantity;
            states.Add(infoNew);
        }
        return states;
    }

    /// <summary>
    /// Gets the heal revive item count.
    /// </summary>
    /// <returns>The heal revive kit count.</returns>
    /// <param name="type">Type.</param>
    public int GetHealReviveKitCount(eHealKitType type)
    {
        if (m_OwnedHealReviveKits.ContainsKey(type))
        {
            return m_OwnedHealReviveKits[type].m_quantity;
        }
        return 0;
    }

    /// <summary>
    /// Cosumes the health kit from inventory only if there is atleast a count of 1
    /// </summary>
    /// <returns><c>true</c>, if health kit was cosumed, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool ConsumeHealthKit(eHealKitType type)
    {
        // Decrements by one and reports one use only when the count was positive. A missing type
        // or a zero count returns false and reports nothing.
        if (m_OwnedHealReviveKits.ContainsKey(type))
        {
            if (m_OwnedHealReviveKits[type].m_quantity > 0)
            {
                m_OwnedHealReviveKits[type].m_quantity--;
                // The quest callback is optional; the null check lets consumption proceed when no
                // listener is registered.
                if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
                {
                    GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.HEAL_REVIVE_KIT, 1);
                }
                return true;
            }
            return false;
        }
        return false;
    }
    #endregion

    #region ALLIANCE HEAL_REVIVE INVENTORY
    /// <summary>
    /// Adds the heal revive kit to inventory only if less than max limit allowed
    /// /// </summary>
    /// <returns><c>true</c>, if heal revive kit to inventory was added, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool AddAllianceHealReviveKitToInventory(eAllianceHealKitType type)
    {
        // Same cap-and-create rule as the personal heal kits, with m_AllianceHealReviveKitMaxLimit
        // as the cap and the new kit's m_eAllianceHealthKitType as its key.
        if (m_AllianceOwnedHealReviveKits.ContainsKey(type))
        {
            if (m_AllianceOwnedHealReviveKits[type].m_quantity < m_AllianceOwnedHealReviveKits[type].m_AllianceHealthKitRef.m_AllianceHealReviveKitMaxLimit)
            {
                m_AllianceOwnedHealReviveKits[type].m_quantity++;
            }
            else
                return false;
        }
        else
        {
            AllianceOwnedHealReviveKit ownedHealKit = new AllianceOwnedHealReviveKit(type);
            ownedHealKit.m_quantity = 1;
            m_AllianceOwnedHealReviveKits.Add(ownedHealKit.m_eAllianceHealthKitType, ownedHealKit);
        }
        return true;
    }

    /// <summary>
    /// Passes when held + count stays within the alliance kit limit. A type not yet held always
    /// passes.
    /// </summary>
    public bool CheckAddAllianceHealReviveKit(eAllianceHealKitType type, int count)
    {
        if (m_AllianceOwnedHealReviveKits.ContainsKey(type))
        {
            return m_AllianceOwnedHealReviveKits[type].m_quantity + count <= m_AllianceOwnedHealReviveKits[type].m_AllianceHealthKitRef.m_AllianceHealReviveKitMaxLimit;
        }
        return true;
    }

    /// <summary>
    /// Gets the heal revive kit item.
    /// </summary>
    /// <returns>The heal revive kit.</returns>
    /// <param name="type">Type.</param>
    public AllianceOwnedHealReviveKit GetAllianceHealReviveKit(eAllianceHealKitType type)
    {
        if (m_AllianceOwnedHealReviveKits.ContainsKey(type))
        {
            return m_AllianceOwnedHealReviveKits[type];
        }
        return null;
    }

    public List<ItemInfo> GetAllianceHealReviveItems()
    {
        // Builds one row per alliance kit type with a positive count, with Quantity set from the
        // entry.
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo infoNew = null;
        foreach (KeyValuePair<eAllianceHealKitType, AllianceOwnedHealReviveKit> entry in m_AllianceOwnedHealReviveKits)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            infoNew.Quantity = entry.Value.m_quantity;
            states.Add(infoNew);
        }
        return states;
    }

    /// <summary>
    /// Gets the heal revive item count.
    /// </summary>
    /// <returns>The heal revive kit count.</returns>
    /// <param name="type">Type.</param>
    public int GetAllianceHealReviveKitCount(eAllianceHealKitType type)
    {
        if (m_AllianceOwnedHealReviveKits.ContainsKey(type))
        {
            return m_AllianceOwnedHealReviveKits[type].m_quantity;
        }
        return 0;
    }

    /// <summary>
    /// Cosumes the health kit from inventory only if there is atleast a count of 1
    /// </summary>
    /// <returns><c>true</c>, if health kit was cosumed, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool ConsumeAllianceHealthKit(eAllianceHealKitType type)
    {
        // After a successful decrement, reports ALLIANCE_HEAL_REVIVE_KIT with a count of one to
        // the quest callback. A missing type or a zero count returns false and reports nothing.
        if (m_AllianceOwnedHealReviveKits.ContainsKey(type))
        {
            if (m_AllianceOwnedHealReviveKits[type].m_quantity > 0)
            {
                m_AllianceOwnedHealReviveKits[type].m_quantity--;
                if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
                {
                    GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.ALLIANCE_HEAL_REVIVE_KIT, 1);
                }
                return true;
            }
            return false;
        }
        return false;
    }
    #endregion

    #region ENERGY_REFILLS INVENTORY

    /// <summary>
    /// Adds the energy refills only if the limit is less than max limit
    /// </summary>
    /// <returns><c>true</c>, if energy refills was added, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    /// <param name="mode">Mode (Normal/Tournament).</param>
    public bool AddEnergyRefills(eEnergyRefillsTypes type, eEnergyMode mode, int quantity = 1)
    {
        // A refill is identified by its type and mode together, so the same type in another mode
        // is a separate element.
        OwnedEnergyRefills refFound = null;
        refFound = m_OwnedEnergyRefills.Find(x => x.m_eEnergyRefillsTypes == type && x.m_eEnergyMode == mode);
        if (refFound != null)
        {
            // The guard tests only that the current count is below m_MaxUnits, and the whole
            // quantity is then added. CheckAddEnergyRefills is the test that includes the amount
            // being added.
            if (refFound.m_quantity < refFound.m_EnergyRefillsRef.m_MaxUnits)
            {
                refFound.m_quantity += quantity;
            }
            else
                return false;
        }
        else
        {
            // A new element starts at the requested quantity. The cap is consulted only for
            // elements that are already held.
            OwnedEnergyRefills ownedHealKit = new OwnedEnergyRefills(type, mode);
            ownedHealKit.m_quantity = quantity;
            m_OwnedEnergyRefills.Add(ownedHealKit);
        }
        return true;
    }

    /// <summary>
    /// For a held type and mode, the test is held + count &lt;= m_MaxUnits: for example, 4 held, a
    /// max of 5 and count 2 fails. A combination not yet held always passes.
    /// </summary>
    public bool CheckAddEnergyRefills(eEnergyRefillsTypes type, eEnergyMode mode, int count)
    {
        OwnedEnergyRefills refFound = null;
        refFound = m_OwnedEnergyRefills.Find(x => x.m_eEnergyRefillsTypes == type && x.m_eEnergyMode == mode);
        if (refFound != null)
        {
            return refFound.m_quantity + count <= refFound.m_EnergyRefillsRef.m_MaxUnits;
        }
        return true;
    }

    /// <summary>
    /// Returns the first element with that type and mode, or null. The element is the live one, so
    /// changing its quantity changes the inventory.
    /// </summary>
    public OwnedEnergyRefills GetEnergyRefills(eEnergyRefillsTypes type, eEnergyMode mode)
    {
        OwnedEnergyRefills refFound = null;
        refFound = m_OwnedEnergyRefills.Find(x => x.m_eEnergyRefillsTypes == type && x.m_eEnergyMode == mode);
        return refFound;
    }

    public List<ItemInfo> GetEnergyRefillItems()
    {
        // Builds one row per element with a positive count. The add and load paths here fold a
        // repeated type and mode into the existing element, so no merging is done.
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo infoNew = null;
        for (int i = 0; i < m_OwnedEnergyRefills.Count; i++)
        {
            if (m_OwnedEnergyRefills[i].m_quantity < 1)
                continue;
            infoNew = m_OwnedEnergyRefills[i].Info;
            infoNew.Quantity = m_OwnedEnergyRefills[i].m_quantity;
            states.Add(infoNew);
        }
        return states;
    }

    /// <summary>
    /// Gets the energy refills count.
    /// </summary>
    /// <returns>The energy refills count.</returns>
    /// <param name="type">Type.</param>
    public int GetEnergyRefillsCount(eEnergyRefillsTypes type, eEnergyMode mode)
    {
        OwnedEnergyRefills refFound = null;
        refFound = m_OwnedEnergyRefills.Find(x => x.m_eEnergyRefillsTypes == type && x.m_eEnergyMode == mode);
        if (refFound != null)
        {
            return refFound.m_quantity;
        }
        return 0;
    }

    /// <summary>
    /// Cosumes the Energy refills only if the count is at least 1
    /// </summary>
    /// <returns><c>true</c>, if energy refills was cosumed, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool ConsumeEnergyRefills(eEnergyRefillsTypes type, eEnergyMode mode)
    {
        // Like the heal kits, it decrements and reports ENERGY_REFILLS with one use only when the
        // count is positive, and returns false otherwise.
        OwnedEnergyRefills refFound = null;
        refFound = m_OwnedEnergyRefills.Find(x => x.m_eEnergyRefillsTypes == type && x.m_eEnergyMode == mode);
        if (refFound != null)
        {
            if (refFound.m_quantity > 0)
            {
                refFound.m_quantity--;
                if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
                {
                    GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.ENERGY_REFILLS, 1);
                }
                return true;
            }
            else
                return false;
        }
        return false;
    }

    /// <summary>
    /// Removes the energy refils.
    /// </summary>
    /// <param name="type">Mat Type.</param>
    /// <param name="mode">Mode.</param>
    public void RemoveEnergyRefils(eEnergyRefillsTypes type, eEnergyMode mode)
    {
        // Decrements without reporting to the quest callback, which is how it differs from
        // ConsumeEnergyRefills. It stops at zero and ignores a missing element.
        OwnedEnergyRefills refFound = null;
        refFound = m_OwnedEnergyRefills.Find(x => x.m_eEnergyRefillsTypes == type && x.m_eEnergyMode == mode);
        if (refFound != null)
        {
            if (refFound.m_quantity > 0)
            {
                refFound.m_quantity--;
            }
        }
    }
    #endregion

    #region OVERDRIVE_MATERIAL INVENTORY

    /// <summary>
    /// Adds the material only if not exceeding max qty allowed else do not add.
    /// </summary>
    /// <returns><c>true</c>, if overdrive material was added, <c>false</c> otherwise.</returns>
    /// <param name="overDriveMat">Overdrive material.</param>
	public bool AddOverdriveMaterial(OverDriveMaterial overDriveMat)
    {
        // Adds one unit per call under the key rarity name + "_" + colour name, and returns false
        // once the stored material's m_maxQty is reached. A null material returns false.
        if (overDriveMat != null)
        {
            OwnedOverDriveMaterial addMat = new OwnedOverDriveMaterial(overDriveMat);
            string key = addMat.m_OverDriveMaterial.m_eRarity + "_" + addMat.m_OverDriveMaterial.m_eWrestlerCat;

            if (m_OwnedOverDriveMaterial.ContainsKey(key))
            {
                OwnedOverDriveMaterial ownedMat = m_OwnedOverDriveMaterial[key];
                if (ownedMat.m_quantity < ownedMat.m_OverDriveMaterial.m_maxQty)
                {
                    ownedMat.m_quantity++;
                }
                else
                    return false;
            }
            else
            {
                addMat.m_quantity = 1;
                m_OwnedOverDriveMaterial.Add(key, addMat);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the count of over drive materials present in the inventory for that rarity and character color
    /// /// </summary>
    /// <returns>The over drive material count.</returns>
    /// <param name="rarityType">Rarity type.</param>
    /// <param name="matCharacterColor">Character color.</param>
    public int GetOverDriveMaterialCount(eRarity rarityType, eCharacterColors matCharacterColor)
    {
        // Uses the rarity and colour enum names, the same key that AddOverdriveMaterial and
        // LoadData build. Returns 0 when no entry exists.
        string key = rarityType + "_" + matCharacterColor;
        if (m_OwnedOverDriveMaterial.ContainsKey(key))
        {
            return (m_OwnedOverDriveMaterial[key].m_quantity);
        }
        return 0;
    }

    /// <summary>
    /// check do you want to add that Overdrive Mat with given inventory count and max qty
    /// </summary>
    /// <returns><c>true</c>, if overdrive material was added, <c>false</c> otherwise.</returns>
    /// <param name="overDriveMat">Overdrive material.</param>
    /// /// <param name="count">Inventory Quantity to check</param>
    public bool CheckAddOverDriveMaterial(OverDriveMaterial overDriveMat, int count)
    {
        // A null material fails. An existing entry passes when held + count <= m_maxQty, and a
        // material not yet held always passes.
        if (overDriveMat == null)
        {
            return false;
        }
        string key = overDriveMat.m_eRarity + "_" + overDriveMat.m_eWrestlerCat;
        if (m_OwnedOverDriveMaterial.ContainsKey(key))
        {
            OwnedOverDriveMaterial ownedMat = m_OwnedOverDriveMaterial[key];
            return (ownedMat.m_quantity + count <= ownedMat.m_OverDriveMaterial.m_maxQty);
        }
        return true;
    }

    /// <summary>
    /// Gets the OverDrive material of the given rarity and character color from the player inventory
    /// </summary>
    /// <returns>The OverDriveMaterial present </returns>
    /// <param name="rarity">Rarity to look for</param>
    /// <param name="matCharacterColor">Character color of the OverDrive Mat to look for</param>
    public OwnedOverDriveMaterial GetOverDriveMaterial(eRarity rarity, eCharacterColors matCharacterColor)
    {
        // A linear scan that compares fields and returns the first match, or null.
        foreach (KeyValuePair<string, OwnedOverDriveMaterial> entry in m_OwnedOverDriveMaterial)
        {
            if (entry.Value.m_OverDriveMaterial.m_eRarity == rarity && entry.Value.m_OverDriveMaterial.m_eWrestlerCat == matCharacterColor)
            {
                return entry.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the OverDrive  items
    /// </summary>
    /// <returns>The over drive material items.</returns>
    /// 
    public List<ItemInfo> GetOverDriveMaterialItems()
    {
        // Rows are merged through ItemInfo.Equals and capped at QuantityMax exactly as in
        // GetRankUpItems.
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo result = null;
        ItemInfo infoNew = null;
        foreach (KeyValuePair<string, OwnedOverDriveMaterial> entry in m_OwnedOverDriveMaterial)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            result = states.Find(z => z.Equals(infoNew));
            if (result != null)
            {
                result.Quantity += entry.Value.m_quantity;
            }
            else
            {
                infoNew.Quantity = entry.Value.m_quantity;
                states.Add(infoNew);
            }

            if (result != null)
            {
                if (result.Quantity > result.QuantityMax)
                    result.Quantity = result.QuantityMax;
            }
        }
        return states;
    }

    /// <summary>
    /// Removes the Overdrive Material
    /// </summary>
    /// <param name="rarity">Rarity.</param>
    /// <param name="matCharacterColor">Character color</param>
    public void RemoveOverDriveMaterial(eRarity rarity, eCharacterColors matCharacterColor)
    {
        // Looks the entry up by its fields first, then rebuilds the key from the found material,
        // so the entry must be stored under its own rarity and colour names. The count drops by
        // one and never below zero.
        OwnedOverDriveMaterial foundMat = GetOverDriveMaterial(rarity, matCharacterColor);
        if (foundMat != null)
        {
            string key = foundMat.m_OverDriveMaterial.m_eRarity + "_" + foundMat.m_OverDriveMaterial.m_eWrestlerCat;
            if (m_OwnedOverDriveMaterial.ContainsKey(key))
            {
                OwnedOverDriveMaterial ownedMat = m_OwnedOverDriveMaterial[key];
                if (ownedMat.m_quantity > 0)
                {
                    ownedMat.m_quantity--;
                }
            }
        }
    }
    #endregion

    #region Smashing Skill Material

    /// <summary>
    /// Same add rule as the overdrive materials: one unit per call up to the stored m_maxQty, under
    /// a rarity-name underscore colour-name key. A null material returns false.
    /// </summary>
    public bool AddSmashingSkillMaterial(SmashingSkillMaterial smashingSkillMat)
    {
        if (smashingSkillMat != null)
        {
            OwnedSmashingSkillMaterial addMat = new OwnedSmashingSkillMaterial(smashingSkillMat);
            string key = addMat.m_SmashingSkillMaterial.m_eRarity + "_" + addMat.m_SmashingSkillMaterial.m_eWrestlerCat;

            if (m_OwnedSmashingSkillMaterial.ContainsKey(key))
            {
                OwnedSmashingSkillMaterial ownedMat = m_OwnedSmashingSkillMaterial[key];
                if (ownedMat.m_quantity < ownedMat.m_SmashingSkillMaterial.m_maxQty)
                {
                    ownedMat.m_quantity++;
                }
                else
                    return false;
            }
            else
            {
                addMat.m_quantity = 1;
                m_OwnedSmashingSkillMaterial.Add(key, addMat);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds the rarity-name underscore colour-name key and returns 0 when no entry exists.
    /// </summary>
    public int GetSmashingSkillMaterialCount(eRarity rarityType, eCharacterColors matCharacterColor)
    {
        string key = rarityType + "_" + matCharacterColor;
        if (m_OwnedSmashingSkillMaterial.ContainsKey(key))
        {
            return (m_OwnedSmashingSkillMaterial[key].m_quantity);
        }
        return 0;
    }

    /// <summary>
    /// A null material fails. An existing entry passes when held + count &lt;= m_maxQty, and a
    /// material not yet held always passes.
    /// </summary>
    public bool CheckAddSmashingSkillMaterial(SmashingSkillMaterial smashingSkillMat, int count)
    {
        if (smashingSkillMat == null)
        {
            return false;
        }
        string key = smashingSkillMat.m_eRarity + "_" + smashingSkillMat.m_eWrestlerCat;
        if (m_OwnedSmashingSkillMaterial.ContainsKey(key))
        {
            OwnedSmashingSkillMaterial ownedMat = m_OwnedSmashingSkillMaterial[key];
            return (ownedMat.m_quantity + count <= ownedMat.m_SmashingSkillMaterial.m_maxQty);
        }
        return true;
    }

    /// <summary>
    /// A linear scan by rarity and colour that returns the first match, or null.
    /// </summary>
    public OwnedSmashingSkillMaterial GetSmashingSkillMaterial(eRarity rarity, eCharacterColors matCharacterColor)
    {
        foreach (KeyValuePair<string, OwnedSmashingSkillMaterial> entry in m_OwnedSmashingSkillMaterial)
        {
            if (entry.Value.m_SmashingSkillMaterial.m_eRarity == rarity && entry.Value.m_SmashingSkillMaterial.m_eWrestlerCat == matCharacterColor)
            {
                return entry.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Rows are merged through ItemInfo.Equals and capped at QuantityMax as in GetRankUpItems.
    /// </summary>
    public List<ItemInfo> GetSmashingSkillMaterialItems()
    {
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo result = null;
        ItemInfo infoNew = null;
        foreach (KeyValuePair<string, OwnedSmashingSkillMaterial> entry in m_OwnedSmashingSkillMaterial)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            result = states.Find(z => z.Equals(infoNew));
            if (result != null)
            {
                result.Quantity += entry.Value.m_quantity;
            }
            else
            {
                infoNew.Quantity = entry.Value.m_quantity;
                states.Add(infoNew);
            }

            if (result != null)
            {
                if (result.Quantity > result.QuantityMax)
                    result.Quantity = result.QuantityMax;
            }
        }
        return states;
    }

    /// <summary>
    /// Finds the entry by its fields, rebuilds its key from the found material, and decrements the
    /// count once.
    /// </summary>
    public void RemoveSmashingSkillsMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        OwnedSmashingSkillMaterial foundMat = GetSmashingSkillMaterial(rarity, a_MatColor);
        if (foundMat != null)
        {
            string key = foundMat.m_SmashingSkillMaterial.m_eRarity + "_" + foundMat.m_SmashingSkillMaterial.m_eWrestlerCat;
            if (m_OwnedSmashingSkillMaterial.ContainsKey(key))
            {
                OwnedSmashingSkillMaterial ownedMat = m_OwnedSmashingSkillMaterial[key];
                ownedMat.m_quantity--;
            }
        }

    }
    #endregion

    #region Style Skill Material

    /// <summary>
    /// Same add rule as the overdrive materials: one unit per call up to the stored m_maxQty, under
    /// a rarity-name underscore colour-name key. A null material returns false.
    /// </summary>
    public bool AddStyleSkillMaterial(StyleSkillMaterial styleSkillMat)
    {
        if (styleSkillMat != null)
        {
            OwnedStyleSkillMaterial addMat = new OwnedStyleSkillMaterial(styleSkillMat);
            string key = addMat.m_StyleSkillMaterial.m_eRarity + "_" + addMat.m_StyleSkillMaterial.m_eWrestlerCat;

            if (m_OwnedStyleSkillMaterial.ContainsKey(key))
            {
                OwnedStyleSkillMaterial ownedMat = m_OwnedStyleSkillMaterial[key];
                if (ownedMat.m_quantity < ownedMat.m_StyleSkillMaterial.m_maxQty)
                {
                    ownedMat.m_quantity++;
                }
                else
                    return false;
            }
            else
            {
                addMat.m_quantity = 1;
                m_OwnedStyleSkillMaterial.Add(key, addMat);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds the rarity-name underscore colour-name key and returns 0 when no entry exists.
    /// </summary>
    public int GetStyleSkillMaterialCount(eRarity rarityType, eCharacterColors matCharacterColor)
    {
        string key = rarityType + "_" + matCharacterColor;
        if (m_OwnedStyleSkillMaterial.ContainsKey(key))
        {
            return (m_OwnedStyleSkillMaterial[key].m_quantity);
        }
        return 0;
    }

    /// <summary>
    /// A null material fails. An existing entry passes when held + count &lt;= m_maxQty, and a
    /// material not yet held always passes.
    /// </summary>
    public bool CheckAddStyleSkillMaterial(StyleSkillMaterial styleSkillMat, int count)
    {
        if (styleSkillMat == null)
        {
            return false;
        }
        string key = styleSkillMat.m_eRarity + "_" + styleSkillMat.m_eWrestlerCat;
        if (m_OwnedStyleSkillMaterial.ContainsKey(key))
        {
            OwnedStyleSkillMaterial ownedMat = m_OwnedStyleSkillMaterial[key];
            return (ownedMat.m_quantity + count <= ownedMat.m_StyleSkillMaterial.m_maxQty);
        }
        return true;
    }

    /// <summary>
    /// A linear scan by rarity and colour that returns the first match, or null.
    /// </summary>
    public OwnedStyleSkillMaterial GetStyleSkillMaterial(eRarity rarity, eCharacterColors matCharacterColor)
    {
        foreach (KeyValuePair<string, OwnedStyleSkillMaterial> entry in m_OwnedStyleSkillMaterial)
        {
            if (entry.Value.m_StyleSkillMaterial.m_eRarity == rarity && entry.Value.m_StyleSkillMaterial.m_eWrestlerCat == matCharacterColor)
            {
                return entry.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Rows are merged through ItemInfo.Equals and capped at QuantityMax as in GetRankUpItems.
    /// </summary>
    public List<ItemInfo> GetStyleSkillMaterialItems()
    {
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo result = null;
        ItemInfo infoNew = null;
        foreach (KeyValuePair<string, OwnedStyleSkillMaterial> entry in m_OwnedStyleSkillMaterial)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            result = states.Find(z => z.Equals(infoNew));
            if (result != null)
            {
                result.Quantity += entry.Value.m_quantity;
            }
            else
            {
                infoNew.Quantity = entry.Value.m_quantity;
                states.Add(infoNew);
            }

            if (result != null)
            {
                if (result.Quantity > result.QuantityMax)
                    result.Quantity = result.QuantityMax;
            }
        }
        return states;
    }

    /// <summary>
    /// Finds the entry by its fields, rebuilds its key from the found material, and decrements the
    /// count once.
    /// </summary>
    public void RemoveStyleSkillsMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        OwnedStyleSkillMaterial foundMat = GetStyleSkillMaterial(rarity, a_MatColor);
        if (foundMat != null)
        {
            string key = foundMat.m_StyleSkillMaterial.m_eRarity + "_" + foundMat.m_StyleSkillMaterial.m_eWrestlerCat;
            if (m_OwnedStyleSkillMaterial.ContainsKey(key))
            {
                OwnedStyleSkillMaterial ownedMat = m_OwnedStyleSkillMaterial[key];
                ownedMat.m_quantity--;
            }
        }

    }
    #endregion

    #region STEAL SKILL MATERIAL

    /// <summary>
    /// Same add rule as the overdrive materials: one unit per call up to the stored m_maxQty, under
    /// a rarity-name underscore colour-name key. A null material returns false.
    /// </summary>
    public bool AddStealSkillMaterial(StealSkillMaterial stealSkillMat)
    {
        if (stealSkillMat != null)
        {
            OwnedStealSkillMaterial addMat = new OwnedStealSkillMaterial(stealSkillMat);
            string key = addMat.m_StealSkillMaterial.m_eRarity + "_" + addMat.m_StealSkillMaterial.m_eWrestlerCat;

            if (this.m_OwnedStealSkillMaterial.ContainsKey(key))
            {
                OwnedStealSkillMaterial ownedMat = this.m_OwnedStealSkillMaterial[key];
                if (ownedMat.m_quantity < ownedMat.m_StealSkillMaterial.m_maxQty)
                {
                    ownedMat.m_quantity++;
                }
                else
                    return false;
            }
            else
            {
                addMat.m_quantity = 1;
                this.m_OwnedStealSkillMaterial.Add(key, addMat);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds the rarity-name underscore colour-name key and returns 0 when no entry exists.
    /// </summary>
    public int GetStealSkillMaterialCount(eRarity rarityType, eCharacterColors matCharacterColor)
    {
        string key = rarityType + "_" + matCharacterColor;
        if (this.m_OwnedStealSkillMaterial.ContainsKey(key))
        {
            return (this.m_OwnedStealSkillMaterial[key].m_quantity);
        }
        return 0;
    }

    /// <summary>
    /// A null material fails. An existing entry passes when held + count &lt;= m_maxQty, and a
    /// material not yet held always passes.
    /// </summary>
    public bool CheckAddStealSkillMaterial(StealSkillMaterial stealSkillMat, int count)
    {
        if (stealSkillMat == null)
        {
            return false;
        }
        string key = stealSkillMat.m_eRarity + "_" + stealSkillMat.m_eWrestlerCat;
        if (this.m_OwnedStealSkillMaterial.ContainsKey(key))
        {
            OwnedStealSkillMaterial ownedMat = this.m_OwnedStealSkillMaterial[key];
            return (ownedMat.m_quantity + count <= ownedMat.m_StealSkillMaterial.m_maxQty);
        }
        return true;
    }

    /// <summary>
    /// A linear scan by rarity and colour that returns the first match, or null.
    /// </summary>
    public OwnedStealSkillMaterial GetStealSkillMaterial(eRarity rarity, eCharacterColors matCharacterColor)
    {
        foreach (KeyValuePair<string, OwnedStealSkillMaterial> entry in this.m_OwnedStealSkillMaterial)
        {
            if (entry.Value.m_StealSkillMaterial.m_eRarity == rarity && entry.Value.m_StealSkillMaterial.m_eWrestlerCat == matCharacterColor)
            {
                return entry.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Rows are merged through ItemInfo.Equals and capped at QuantityMax as in GetRankUpItems.
    /// </summary>
    public List<ItemInfo> GetStealSkillMaterialItems()
    {
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo result = null;
        ItemInfo infoNew = null;
        foreach (KeyValuePair<string, OwnedStealSkillMaterial> entry in this.m_OwnedStealSkillMaterial)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            result = states.Find(z => z.Equals(infoNew));
            if (result != null)
            {
                result.Quantity += entry.Value.m_quantity;
            }
            else
            {
                infoNew.Quantity = entry.Value.m_quantity;
                states.Add(infoNew);
            }

            if (result != null)
            {
                if (result.Quantity > result.QuantityMax)
                    result.Quantity = result.QuantityMax;
            }
        }
        return states;
    }

    /// <summary>
    /// Finds the entry by its fields, rebuilds its key from the found material, and decrements the
    /// count once.
    /// </summary>
    public void RemoveStealSkillsMaterial(eRarity rarity, eCharacterColors a_MatColor)
    {
        OwnedStealSkillMaterial foundMat = GetStealSkillMaterial(rarity, a_MatColor);
        if (foundMat != null)
        {
            string key = foundMat.m_StealSkillMaterial.m_eRarity + "_" + foundMat.m_StealSkillMaterial.m_eWrestlerCat;
            if (this.m_OwnedStealSkillMaterial.ContainsKey(key))
            {
                OwnedStealSkillMaterial ownedMat = this.m_OwnedStealSkillMaterial[key];
                ownedMat.m_quantity--;
            }
        }

    }
    #endregion

    #region BOOST INVENTORY

    /// <summary>
    /// An owned boost increments up to its m_BoostBaseRef.m_InventoryMaxCount and returns false at
    /// the cap. A new boost starts at one and takes its base reference from the warehouse's
    /// BoostMasterCollection by ID; that reference also supplies the cap on later adds.
    /// </summary>
    public bool AddBoostToInventory(eBoostID _Id)
    {
        if (m_OwnedBoostCollection.ContainsKey(_Id))
        {
            if (m_OwnedBoostCollection[_Id].m_quantity < m_OwnedBoostCollection[_Id].m_BoostBaseRef.m_InventoryMaxCount)
            {
                m_OwnedBoostCollection[_Id].m_quantity++;
                return true;
            }
            return false;
        }
        OwnedBoostInfo ownedBoostInfo = new OwnedBoostInfo();
        ownedBoostInfo.m_eBoostID = _Id;
        ownedBoostInfo.m_quantity = 1;
        // The base reference is set only when the entry is created; later adds for the same ID
        // reuse it.
        ownedBoostInfo.m_BoostBaseRef = GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostCopyByKey(_Id);
        m_OwnedBoostCollection.Add(_Id, ownedBoostInfo);
        return true;
    }

    /// <summary>
    /// Removes the boost from inventory only if there is atleast a count of 1
    /// </summary>
    /// <param name="_Id">Identifier.</param>
    public void RemoveBoostFromInventory(eBoostID _Id, int a_qyt)
    {
        // Acts only when the count is positive, then subtracts one a_qyt times. A missing ID is
        // ignored.
        if (m_OwnedBoostCollection.ContainsKey(_Id))
        {
            if (m_OwnedBoostCollection[_Id].m_quantity > 0)
            {
                for (int i = 0; i < a_qyt; i++)
                {
                    m_OwnedBoostCollection[_Id].m_quantity--;
                }
            }
        }
    }

    /// <summary>
    /// check do you want to add that boost with given inventory count and Inventory max qty
    /// </summary>
    /// <returns><c>true</c>, if boost added, <c>false</c> otherwise.</returns>
    /// <param name="_Id">boost ID.</param>
    /// /// <param name="count">Inventory Quantity to check</param>
    public bool CheckAddBoost(eBoostID _Id, int count)
    {
        // For a held ID, the test is held + count <= m_InventoryMaxCount: for example, 3 held, a
        // max of 5 and count 2 passes. An ID never added always passes.
        if (m_OwnedBoostCollection.ContainsKey(_Id))
        {
            return (m_OwnedBoostCollection[_Id].m_quantity + count <= m_OwnedBoostCollection[_Id].m_BoostBaseRef.m_InventoryMaxCount);
        }
        return true;
    }

    /// <summary>
    /// Gets the boost.
    /// </summary>
    /// <returns>The boost.</returns>
    /// <param name="_Id">Identifier.</param>
    public BoostBase GetBoostFromInventory(eBoostID _Id)
    {
        // Returns the entry's base reference rather than the entry, so the quantity is not
        // available from the result; GetBoostInfoFromInventory returns the entry itself.
        if (m_OwnedBoostCollection.ContainsKey(_Id))
        {
            return m_OwnedBoostCollection[_Id].m_BoostBaseRef;
        }
        return null;
    }

    public OwnedBoostInfo GetBoostInfoFromInventory(eBoostID _Id)
    {
        if (m_OwnedBoostCollection.ContainsKey(_Id))
        {
            return m_OwnedBoostCollection[_Id];
        }
        return null;
    }

    public List<ItemInfo> GetBoostItems()
    {
        // Builds one row per boost ID with a positive count, with Quantity set from the entry.
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo infoNew = null;
        foreach (KeyValuePair<eBoostID, OwnedBoostInfo> entry in m_OwnedBoostCollection)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            infoNew.Quantity = entry.Value.m_quantity;
            states.Add(infoNew);
        }
        return states;
    }

    /// <summary>
    /// Gets the boost count.
    /// </summary>
    /// <returns>The boost count.</returns>
    /// <param name="_Id">Identifier.</param>
    public int GetBoostCount(eBoostID _Id)
    {
        if (m_OwnedBoostCollection.ContainsKey(_Id))
        {
            return m_OwnedBoostCollection[_Id].m_quantity;
        }
        return 0;
    }

    /// <summary>
    /// Takes one unit from the owned count and returns a new OwnedBoostInfo built from the entry,
    /// so the object placed in an active slot is separate from the dictionary's entry. An unknown
    /// ID logs an error and returns null.
    /// </summary>
    public OwnedBoostInfo EquipBoostFromInventory(eBoostID _Id)
    {
        if (m_OwnedBoostCollection.ContainsKey(_Id))
        {
            m_OwnedBoostCollection[_Id].m_quantity--;
            return new OwnedBoostInfo(m_OwnedBoostCollection[_Id]);
        }

        Debug.LogError("Boost with ID = " + _Id + " Not in the Inventory");
        return null;
    }

    /// <summary>
    /// Clears all owned boosts.
    /// </summary>
    public void ClearAllOwnedBoosts()
    {
        // Removes only the owned entries. Boosts already equipped in m_ActiveBoostCollection stay
        // active.
        m_OwnedBoostCollection.Clear();
    }
    #endregion

    #region ALLIANCE BOOST INVENTORY

    /// <summary>
    /// Same rule as AddBoostToInventory: increment up to
    /// m_AllianceBoostBaseRef.m_InventoryMaxCount, or create an entry at one with its base
    /// reference taken from AllianceBoostMasterCollection.
    /// </summary>
    public bool AddAllianceBoostToInventory(eAllianceBoostID _Id)
    {
        if (m_OwnedAllianceBoostCollection.ContainsKey(_Id))
        {
            if (m_OwnedAllianceBoostCollection[_Id].m_quantity < m_OwnedAllianceBoostCollection[_Id].m_AllianceBoostBaseRef.m_InventoryMaxCount)
            {
                m_OwnedAllianceBoostCollection[_Id].m_quantity++;
                return true;
            }
            return false;
        }
        OwnedAllianceBoostInfo ownedBoostInfo = new OwnedAllianceBoostInfo();
        ownedBoostInfo.m_eAllianceBoostID = _Id;
        ownedBoostInfo.m_quantity = 1;
        ownedBoostInfo.m_AllianceBoostBaseRef = GameManager.Instance.MyWareHouse.AllianceBoostMasterCollection.GetBoostCopyByKey(_Id);
        m_OwnedAllianceBoostCollection.Add(_Id, ownedBoostInfo);
        return true;
    }

    /// <summary>
    /// Removes the boost from inventory only if there is more than one in the inventory
    /// </summary>
    /// <param name="_Id">Identifier.</param>
    public void RemoveAllianceBoostFromInventory(eAllianceBoostID _Id, int a_qyt)
    {
        // Unlike RemoveBoostFromInventory, this acts only when more than one is held, then
        // subtracts one a_qyt times. With exactly one held, nothing is removed.
        if (m_OwnedAllianceBoostCollection.ContainsKey(_Id))
        {
            if (m_OwnedAllianceBoostCollection[_Id].m_quantity > 1)
            {
                for (int i = 0; i < a_qyt; i++)
                {
                    m_OwnedAllianceBoostCollection[_Id].m_quantity--;
                }
            }
        }
    }

    /// <summary>
    /// check do you want to add that boost with given inventory count and Inventory max qty
    /// </summary>
    /// <returns><c>true</c>, if boost added, <c>false</c> otherwise.</returns>
    /// <param name="_Id">boost ID.</param>
    /// /// <param name="count">Inventory Quantity to check</param>
    public bool CheckAddAllianceBoost(eAllianceBoostID _Id, int count)
    {
        // For a held alliance boost, the test is held + count <= m_InventoryMaxCount. An ID never
        // added always passes.
        if (m_OwnedAllianceBoostCollection.ContainsKey(_Id))
        {
            return (m_OwnedAllianceBoostCollection[_Id].m_quantity + count <= m_OwnedAllianceBoostCollection[_Id].m_AllianceBoostBaseRef.m_InventoryMaxCount);
        }
        return true;
    }

    /// <summary>
    /// Gets the boost.
    /// </summary>
    /// <returns>The boost.</returns>
    /// <param name="_Id">Identifier.</param>
    public AllianceBoostBase GetAllianceBoostFromInventory(eAllianceBoostID _Id)
    {
        if (m_OwnedAllianceBoostCollection.ContainsKey(_Id))
        {
            return m_OwnedAllianceBoostCollection[_Id].m_AllianceBoostBaseRef;
        }
        return null;
    }

    public OwnedAllianceBoostInfo GetAllianceBoostInfoFromInventory(eAllianceBoostID _Id)
    {
        if (m_OwnedAllianceBoostCollection.ContainsKey(_Id))
        {
            return m_OwnedAllianceBoostCollection[_Id];
        }
        return null;
    }

    public List<ItemInfo> GetAllianceBoostItems()
    {
        // Builds one row per alliance boost ID with a positive count, with Quantity set from the
        // entry.
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo infoNew = null;
        foreach (KeyValuePair<eAllianceBoostID, OwnedAllianceBoostInfo> entry in m_OwnedAllianceBoostCollection)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            infoNew.Quantity = entry.Value.m_quantity;
            states.Add(infoNew);
        }
        return states;
    }

    /// <summary>
    /// Gets the boost count.
    /// </summary>
    /// <returns>The boost count.</returns>
    /// <param name="_Id">Identifier.</param>
    public int GetAllianceBoostCount(eAllianceBoostID _Id)
    {
        if (m_OwnedAllianceBoostCollection.ContainsKey(_Id))
        {
            return m_OwnedAllianceBoostCollection[_Id].m_quantity;
        }
        return 0;
    }

    /// <summary>
    /// Takes one unit from the owned count and returns a new OwnedAllianceBoostInfo built from the
    /// entry. An unknown ID logs an error and returns null.
    /// </summary>
    public OwnedAllianceBoostInfo EquipAllianceBoostFromInventory(eAllianceBoostID _Id)
    {
        if (m_OwnedAllianceBoostCollection.ContainsKey(_Id))
        {
            m_OwnedAllianceBoostCollection[_Id].m_quantity--;
            return new OwnedAllianceBoostInfo(m_OwnedAllianceBoostCollection[_Id]);
        }

        Debug.LogError("Boost with ID = " + _Id + " Not in the Inventory");
        return null;
    }

    /// <summary>
    /// Clears all owned boosts.
    /// </summary>
    public void ClearAllOwnedAllianceBoosts()
    {
        // Removes only the owned alliance boosts; the active alliance slots are left as they are.
        m_OwnedAllianceBoostCollection.Clear();
    }
    #endregion

    #region AUTO_WIN_TICKET INVENTORY
    /// <summary>
    /// Increments up to the entry's m_AutoWinTicket.m_maxQty and returns false at the cap. A new
    /// difficulty starts at one, keyed by the argument.
    /// </summary>
    public bool AddAutoWinTicketToInventory(eEpisodeDifficulty difficultyType)
    {
        if (m_OwnedAutoWinTicket.ContainsKey(difficultyType))
        {
            if (m_OwnedAutoWinTicket[difficultyType].m_quantity < m_OwnedAutoWinTicket[difficultyType].m_AutoWinTicket.m_maxQty)
            {
                m_OwnedAutoWinTicket[difficultyType].m_quantity++;
            }
            else
                return false;
        }
        else
        {
            OwnedAutoWinTicket ownedRankKit = new OwnedAutoWinTicket(difficultyType);
            ownedRankKit.m_quantity = 1;
            m_OwnedAutoWinTicket.Add(difficultyType, ownedRankKit);
        }
        return true;
    }

    /// <summary>
    /// Gets the AutoWinTicket count
    /// </summary>
    /// <returns>The auto win ticket count.</returns>
    /// <param name="difficultyType">Difficulty type.</param>
    public int GetAutoWinTicketCount(eEpisodeDifficulty difficultyType)
    {
        if (m_OwnedAutoWinTicket.ContainsKey(difficultyType))
        {
            return m_OwnedAutoWinTicket[difficultyType].m_quantity;
        }
        return 0;
    }

    /// <summary>
    /// Checks if the ticket can be added before adding it. This allows to ensure it wont exceed the max value
    /// </summary>
    /// <returns><c>true</c>, if AutoWinTicket was allowed to add, <c>false</c> otherwise.</returns>
    /// <param name="difficultyType">Difficulty type.</param>
    public bool CheckAddAutoWinTicket(eEpisodeDifficulty difficultyType, int count)
    {
        // Passes when held + count stays within m_maxQty, for example 1 held, a max of 3 and count
        // 2. A difficulty not yet held always passes.
        if (m_OwnedAutoWinTicket.ContainsKey(difficultyType))
        {
            OwnedAutoWinTicket ownedMat = m_OwnedAutoWinTicket[difficultyType];
            return (ownedMat.m_quantity + count <= ownedMat.m_AutoWinTicket.m_maxQty);
        }
        return true;
    }


    /// <summary>
    /// Gets the auto win ticket item.
    /// </summary>
    /// <returns>The autoWinTicket.</returns>
    /// <param name="difficulty">Difficulty.</param>
    public OwnedAutoWinTicket GetAutoWinTicket(eEpisodeDifficulty difficulty)
    {
        if (m_OwnedAutoWinTicket.ContainsKey(difficulty))
        {
            return m_OwnedAutoWinTicket[difficulty];
        }
        return null;
    }
    public List<ItemInfo> GetAutoWinTicketItems()
    {
        // Rows are merged through ItemInfo.Equals and capped at QuantityMax as in GetRankUpItems.
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo result = null;
        ItemInfo infoNew = null;
        foreach (KeyValuePair<eEpisodeDifficulty, OwnedAutoWinTicket> entry in m_OwnedAutoWinTicket)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            result = states.Find(z => z.Equals(infoNew));
            if (result != null)
            {
                result.Quantity += entry.Value.m_quantity;
            }
            else
            {
                infoNew.Quantity = entry.Value.m_quantity;
                states.Add(infoNew);
            }

            if (result != null)
            {
                if (result.Quantity > result.QuantityMax)
                    result.Quantity = result.QuantityMax;
            }
        }
        return states;
    }

    /// <summary>
    /// Cosumes the autoWinTicket from inventory only if there is atleast a count of 1
    /// </summary>
    /// <returns><c>true</c>, if the ticket was cosumed, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool ConsumeAutoWinTicket(eEpisodeDifficulty type)
    {
        // Decrements and reports AUTO_WIN_TICKET with one use only when the count is positive. A
        // missing difficulty or a zero count returns false.
        if (m_OwnedAutoWinTicket.ContainsKey(type))
        {
            if (m_OwnedAutoWinTicket[type].m_quantity > 0)
            {
                m_OwnedAutoWinTicket[type].m_quantity--;
                if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
                {
                    GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.AUTO_WIN_TICKET, 1);
                }
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Removes the auto win ticket from inventory only if there is atleast a count of 1
    /// </summary>
    /// <param name="type">Difficulty type.</param>
    public void RemoveAutoWinTicket(eEpisodeDifficulty type)
    {
        // Decrements without a quest callback, stopping at zero. A missing difficulty is ignored.
        if (m_OwnedAutoWinTicket.ContainsKey(type))
        {
            if (m_OwnedAutoWinTicket[type].m_quantity > 0)
            {
                m_OwnedAutoWinTicket[type].m_quantity--;
            }
        }
    }
    #endregion

    #region EQUIPPED BOOSTS
    /// <summary>
    /// Looks up the boost's type by its ID, empties every slot that type overrides, then stores the
    /// given info in its own slot.
    /// </summary>
    public void AddBoostToActiveCollection(OwnedBoostInfo _EquippedBoostInfo)
    {
        eBoostType equippingType = GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostTypeByKey(_EquippedBoostInfo.m_eBoostID);
        List<eBoostType> overriddenTypes = GetBoostTypesOverridden(equippingType);

        // Because the slots are cleared before the new boost is stored, equipping SUPER_BOOST
        // leaves the HP and ATK slots empty, and equipping HP or ATK leaves the SUPER slot empty.
        foreach (eBoostType type in overriddenTypes)
        {
            m_ActiveBoostCollection[type] = null;
        }

        // Assigning through the indexer works whether or not the slot key exists. The object is
        // stored as given.
        m_ActiveBoostCollection[equippingType] = _EquippedBoostInfo;
    }

    /// <summary>
    /// Defines which slots cannot stay filled together: HP and ATK can be active at once, SUPER
    /// excludes both, and XP is independent. Each type lists itself, so equipping a type again
    /// replaces its slot. An unlisted type returns an empty list and clears nothing.
    /// </summary>
    public List<eBoostType> GetBoostTypesOverridden(eBoostType a_newBoostType)
    {
        List<eBoostType> overriddenTypes = new List<eBoostType>();

        switch (a_newBoostType)
        {
            case eBoostType.HP_BOOST:
                overriddenTypes.Add(eBoostType.HP_BOOST);
                overriddenTypes.Add(eBoostType.SUPER_BOOST);
                break;
            case eBoostType.ATK_BOOST:
                overriddenTypes.Add(eBoostType.ATK_BOOST);
                overriddenTypes.Add(eBoostType.SUPER_BOOST);
                break;
            case eBoostType.SUPER_BOOST:
                overriddenTypes.Add(eBoostType.HP_BOOST);
                overriddenTypes.Add(eBoostType.ATK_BOOST);
                overriddenTypes.Add(eBoostType.SUPER_BOOST);
                break;
            case eBoostType.XP_BOOST:
                overriddenTypes.Add(eBoostType.XP_BOOST);
                break;
            default:
                break;
        }
        return overriddenTypes;
    }

    /// <summary>
    /// Walks the enum values 0 through 4 in numeric order, so the result follows that order rather
    /// than the order of a_types. Requested types whose slot is empty or absent are skipped, and a
    /// null or empty a_types gives an empty list.
    /// </summary>
    public List<BoostBase> GetActiveBoostsOfTypes(List<eBoostType> a_types)
    {
        List<BoostBase> l_activeBoosts = new List<BoostBase>();

        if (a_types != null && a_types.Count > 0)
        {
            for (int i = 0; i <= 4; ++i)
            {
                if (a_types.Contains((eBoostType)i) && m_ActiveBoostCollection.ContainsKey((eBoostType)i) && m_ActiveBoostCollection[(eBoostType)i] != null)
                {
                    l_activeBoosts.Add(m_ActiveBoostCollection[(eBoostType)i].m_BoostBaseRef);
                }
            }
        }
        return l_activeBoosts;
    }

    /// <summary>
    /// Indexes the slot directly, so it throws KeyNotFoundException when the ATK key is missing, as
    /// after ClearAllActiveBoosts. The explicit cast throws InvalidCastException if the slot's base
    /// reference is of another class.
    /// </summary>
    public ATK_Boost GetActiveATK_Boost()
    {
        if (m_ActiveBoostCollection[eBoostType.ATK_BOOST] != null)
        {
            return (ATK_Boost)m_ActiveBoostCollection[eBoostType.ATK_BOOST].m_BoostBaseRef;
        }
        return null;
    }

    /// <summary>
    /// Same direct indexing and cast as GetActiveATK_Boost, applied to the HP slot.
    /// </summary>
    public HP_Boost GetActiveHP_Boost()
    {
        if (m_ActiveBoostCollection[eBoostType.HP_BOOST] != null)
        {
            return (HP_Boost)m_ActiveBoostCollection[eBoostType.HP_BOOST].m_BoostBaseRef;
        }
        return null;
    }

    /// <summary>
    /// Same direct indexing and cast as GetActiveATK_Boost, applied to the SUPER slot.
    /// </summary>
    public SuperBoost GetActiveSuperBoost()
    {
        if (m_ActiveBoostCollection[eBoostType.SUPER_BOOST] != null)
        {
            return (SuperBoost)m_ActiveBoostCollection[eBoostType.SUPER_BOOST].m_BoostBaseRef;
        }
        return null;
    }

    /// <summary>
    /// Same direct indexing and cast as GetActiveATK_Boost, applied to the XP slot.
    /// </summary>
    public XP_Boost GetActiveXPBoost()
    {
        if (m_ActiveBoostCollection[eBoostType.XP_BOOST] != null)
        {
            return (XP_Boost)m_ActiveBoostCollection[eBoostType.XP_BOOST].m_BoostBaseRef;
        }
        return null;
    }

    /// <summary>
    /// Finds the slot from the boost ID's type, clears the info's base reference, then empties the
    /// slot. Setting m_BoostBaseRef to null changes that info object for every holder of it, not
    /// just this slot.
    /// </summary>
    public void RemoveActiveBoost(eBoostID a_Id)
    {
        eBoostType equippedType = GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostTypeByKey(a_Id);
        m_ActiveBoostCollection[equippedType].m_BoostBaseRef = null;
        m_ActiveBoostCollection[equippedType] = null;
    }

    /// <summary>
    /// Nulls the four slots and then removes the keys, leaving the map empty.
    /// UpdateAllActiveBoostTimers and Pack check ContainsKey and still work, but the GetActive...
    /// getters throw until InitializeActiveBoostCollection seeds the slots again.
    /// </summary>
    public void ClearAllActiveBoosts()
    {
        m_ActiveBoostCollection[eBoostType.HP_BOOST] = null;
        m_ActiveBoostCollection[eBoostType.ATK_BOOST] = null;
        m_ActiveBoostCollection[eBoostType.SUPER_BOOST] = null;
        m_ActiveBoostCollection[eBoostType.XP_BOOST] = null;
        m_ActiveBoostCollection.Clear();
    }

    /// <summary>
    /// Calls UpdateBoostTimer on each filled slot in HP, ATK, SUPER, XP order. The ContainsKey
    /// tests let it run on an empty map.
    /// </summary>
    public void UpdateAllActiveBoostTimers()
    {
        if (m_ActiveBoostCollection.ContainsKey(eBoostType.HP_BOOST) && m_ActiveBoostCollection[eBoostType.HP_BOOST] != null)
        {
            m_ActiveBoostCollection[eBoostType.HP_BOOST].m_BoostBaseRef.UpdateBoostTimer();
        }

        if (m_ActiveBoostCollection.ContainsKey(eBoostType.ATK_BOOST) && m_ActiveBoostCollection[eBoostType.ATK_BOOST] != null)
        {
            m_ActiveBoostCollection[eBoostType.ATK_BOOST].m_BoostBaseRef.UpdateBoostTimer();
        }

        if (m_ActiveBoostCollection.ContainsKey(eBoostType.SUPER_BOOST) && m_ActiveBoostCollection[eBoostType.SUPER_BOOST] != null)
        {
            m_ActiveBoostCollection[eBoostType.SUPER_BOOST].m_BoostBaseRef.UpdateBoostTimer();
        }

        if (m_ActiveBoostCollection.ContainsKey(eBoostType.XP_BOOST) && m_ActiveBoostCollection[eBoostType.XP_BOOST] != null)
        {
            m_ActiveBoostCollection[eBoostType.XP_BOOST].m_BoostBaseRef.UpdateBoostTimer();
        }
    }

    /// <summary>
    /// Alliance counterpart of AddBoostToActiveCollection: it empties the slots the type overrides,
    /// then stores the given info in its own slot.
    /// </summary>
    public void AddAllianceBoostToActiveCollection(OwnedAllianceBoostInfo _EquippedAllianceBoostInfo)
    {
        eAllianceBoostType equippingType = GameManager.Instance.MyWareHouse.AllianceBoostMasterCollection.GetBoostTypeByKey(_EquippedAllianceBoostInfo.m_eAllianceBoostID);
        List<eAllianceBoostType> overriddenTypes = GetAllianceBoostTypesOverridden(equippingType);

        foreach (eAllianceBoostType type in overriddenTypes)
        {
            m_ActiveAllianceBoostCollection[type] = null;
        }

        m_ActiveAllianceBoostCollection[equippingType] = _EquippedAllianceBoostInfo;
    }

    /// <summary>
    /// Same override table as GetBoostTypesOverridden, applied to alliance boost types.
    /// </summary>
    public List<eAllianceBoostType> GetAllianceBoostTypesOverridden(eAllianceBoostType a_newBoostType)
    {
        List<eAllianceBoostType> overriddenTypes = new List<eAllianceBoostType>();

        switch (a_newBoostType)
        {
            case eAllianceBoostType.ALLIANCE_HP_BOOST:
                overriddenTypes.Add(eAllianceBoostType.ALLIANCE_HP_BOOST);
                overriddenTypes.Add(eAllianceBoostType.ALLIANCE_SUPER_BOOST);
                break;
            case eAllianceBoostType.ALLIANCE_ATK_BOOST:
                overriddenTypes.Add(eAllianceBoostType.ALLIANCE_ATK_BOOST);
                overriddenTypes.Add(eAllianceBoostType.ALLIANCE_SUPER_BOOST);
                break;
            case eAllianceBoostType.ALLIANCE_SUPER_BOOST:
                overriddenTypes.Add(eAllianceBoostType.ALLIANCE_HP_BOOST);
                overriddenTypes.Add(eAllianceBoostType.ALLIANCE_ATK_BOOST);
                overriddenTypes.Add(eAllianceBoostType.ALLIANCE_SUPER_BOOST);
                break;
            case eAllianceBoostType.ALLIANCE_XP_BOOST:
                overriddenTypes.Add(eAllianceBoostType.ALLIANCE_XP_BOOST);
                break;
            default:
                break;
        }
        return overriddenTypes;
    }

    /// <summary>
    /// Same 0-through-4 walk as GetActiveBoostsOfTypes, over alliance boost types.
    /// </summary>
    public List<AllianceBoostBase> GetActiveAllianceBoostsOfTypes(List<eAllianceBoostType> a_types)
    {
        List<AllianceBoostBase> l_activeAllianceBoosts = new List<AllianceBoostBase>();

        if (a_types != null && a_types.Count > 0)
        {
            for (int i = 0; i <= 4; ++i)
            {
                if (a_types.Contains((eAllianceBoostType)i) && m_ActiveAllianceBoostCollection.ContainsKey((eAllianceBoostType)i) && m_ActiveAllianceBoostCollection[(eAllianceBoostType)i] != null)
                {
                    l_activeAllianceBoosts.Add(m_ActiveAllianceBoostCollection[(eAllianceBoostType)i].m_AllianceBoostBaseRef);
                }
            }
        }
        return l_activeAllianceBoosts;
    }

    /// <summary>
    /// Indexes and casts directly, like the personal boost getters, so a missing key or a base
    /// reference of another class throws.
    /// </summary>
    public Alliance_ATK_Boost GetActiveAlliance_ATK_Boost()
    {
        if (m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_ATK_BOOST] != null)
        {
            return (Alliance_ATK_Boost)m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_ATK_BOOST].m_AllianceBoostBaseRef;
        }
        return null;
    }

    public Alliance_HP_Boost GetActiveAlliance_HP_Boost()
    {
        if (m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_HP_BOOST] != null)
        {
            return (Alliance_HP_Boost)m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_HP_BOOST].m_AllianceBoostBaseRef;
        }
        return null;
    }

    public AllianceSuperBoost GetActiveAllianceSuperBoost()
    {
        if (m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_SUPER_BOOST] != null)
        {
            return (AllianceSuperBoost)m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_SUPER_BOOST].m_AllianceBoostBaseRef;
        }
        return null;
    }

    public Alliance_XP_Boost GetActiveAlliance_XP_Boost()
    {
        if (m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_XP_BOOST] != null)
        {
            return (Alliance_XP_Boost)m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_XP_BOOST].m_AllianceBoostBaseRef;
        }
        return null;
    }

    /// <summary>
    /// Finds the alliance slot from the ID's type, clears the info's base reference, then empties
    /// the slot.
    /// </summary>
    public void RemoveActiveAllianceBoost(eAllianceBoostID a_Id)
    {
        eAllianceBoostType equippedType = GameManager.Instance.MyWareHouse.AllianceBoostMasterCollection.GetBoostTypeByKey(a_Id);
        m_ActiveAllianceBoostCollection[equippedType].m_AllianceBoostBaseRef = null;
        m_ActiveAllianceBoostCollection[equippedType] = null;
    }

    /// <summary>
    /// Nulls and then removes the four alliance slots, leaving the map empty for later indexer
    /// assignments.
    /// </summary>
    public void ClearAllActiveAllianceBoosts()
    {
        m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_HP_BOOST] = null;
        m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_ATK_BOOST] = null;
        m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_SUPER_BOOST] = null;
        m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_XP_BOOST] = null;
        m_ActiveAllianceBoostCollection.Clear();
    }

    /// <summary>
    /// Calls UpdateAlllianceBoostTimer on each filled alliance slot in HP, ATK, SUPER, XP order,
    /// skipping missing keys.
    /// </summary>
    public void UpdateAllActiveAllianceBoostTimers()
    {
        if (m_ActiveAllianceBoostCollection.ContainsKey(eAllianceBoostType.ALLIANCE_HP_BOOST) && m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_HP_BOOST] != null)
        {
            m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_HP_BOOST].m_AllianceBoostBaseRef.UpdateAlllianceBoostTimer();
        }

        if (m_ActiveAllianceBoostCollection.ContainsKey(eAllianceBoostType.ALLIANCE_ATK_BOOST) && m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_ATK_BOOST] != null)
        {
            m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_ATK_BOOST].m_AllianceBoostBaseRef.UpdateAlllianceBoostTimer();
        }

        if (m_ActiveAllianceBoostCollection.ContainsKey(eAllianceBoostType.ALLIANCE_SUPER_BOOST) && m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_SUPER_BOOST] != null)
        {
            m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_SUPER_BOOST].m_AllianceBoostBaseRef.UpdateAlllianceBoostTimer();
        }

        if (m_ActiveAllianceBoostCollection.ContainsKey(eAllianceBoostType.ALLIANCE_XP_BOOST) && m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_XP_BOOST] != null)
        {
            m_ActiveAllianceBoostCollection[eAllianceBoostType.ALLIANCE_XP_BOOST].m_AllianceBoostBaseRef.UpdateAlllianceBoostTimer();
        }
    }
    #endregion

    #region GACHA
    /// <summary>
    /// Add a Gacha_ based on Timed and process it
    /// </summary>
    /// <param name="type"></param>
    public void AddGacha(GachaType type, int quantity = 1)
    {
        // The template's m_IsShardGacha decides the unit. Shard gachas gain m_MaxShardLimit shards
        // per quantity, so a limit of 10 and a quantity of 3 add 30 shards; other gachas gain the
        // quantity directly.
        Gacha gachaTemplate = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(type);
        if (m_OwnedGachaInventory.ContainsKey(type))
        {
            if (gachaTemplate.m_IsShardGacha)
                m_OwnedGachaInventory[type].AddShards(gachaTemplate.m_MaxShardLimit * quantity);
            else
                m_OwnedGachaInventory[type].AddQuantity(quantity);
        }
        else
        {
            if (gachaTemplate.m_IsShardGacha)
            {
                // A new shard gacha is created straight from its shard total.
                OwnedGacha addGacha = new OwnedGacha(type, gachaTemplate.m_MaxShardLimit * quantity);
                m_OwnedGachaInventory.Add(type, addGacha);
            }
            else
            {
                // A non-shard gacha starts from the plain constructor and then receives the
                // quantity through AddQuantity.
                OwnedGacha addGacha = new OwnedGacha(type);
                addGacha.AddQuantity(quantity);
                m_OwnedGachaInventory.Add(type, addGacha);
            }
        }
    }

    /// <summary>
    /// Does nothing when the template is not a shard gacha. Otherwise the shards are added and
    /// reported to progression under GACHA_SHARDS with the raw amount.
    /// </summary>
    public void AddGachaShards(GachaType type, int shards)
    {
        if (!GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(type).m_IsShardGacha)
            return;

        if (m_OwnedGachaInventory.ContainsKey(type))
        {
            m_OwnedGachaInventory[type].AddShards(shards);
            //Quest System Progress Under Gacha Shards
            GameManager.Instance.UpdateProgression(eItemCategory.GACHA_SHARDS, (int)type, shards);

            // After AddShards, a Shards value lower than the amount just added counts as one GACHA
            // for progression; for example, adding 5 and ending with 2 reports one GACHA. This
            // test runs only for gachas that were already held.
            if (m_OwnedGachaInventory[type].Shards < shards)
            {
                GameManager.Instance.UpdateProgression(eItemCategory.GACHA, (int)type, 1);
            }
        }
        else
        {
            // A gacha held for the first time is created with these shards, and only shard
            // progress is reported.
            OwnedGacha addGacha = new OwnedGacha(type, shards);
            m_OwnedGachaInventory.Add(type, addGacha);

            //Quest System Progress Under Gacha Shards
            GameManager.Instance.UpdateProgression(eItemCategory.GACHA_SHARDS, (int)type, shards);
        }
    }

    public int GetGachaQuantity(GachaType type)
    {
        if (m_OwnedGachaInventory.ContainsKey(type))
        {
            return m_OwnedGachaInventory[type].Quantity;
        }
        return 0;
    }

    /// <summary>
    /// For shard gachas, partial shards also count as something to display, not only whole
    /// quantities.
    /// </summary>
    public bool GetGachaQuantityDisplay(GachaType type)
    {
        if (m_OwnedGachaInventory.ContainsKey(type))
        {
            if (m_OwnedGachaInventory[type].GachaRef.m_IsShardGacha)
                return ((m_OwnedGachaInventory[type].Quantity > 0) || (m_OwnedGachaInventory[type].Shards > 0));
            else
                return (m_OwnedGachaInventory[type].Quantity > 0);
        }
        return false;
    }

    public OwnedGacha GetGacha(GachaType type)
    {
        if (m_OwnedGachaInventory.ContainsKey(type))
        {
            return m_OwnedGachaInventory[type];
        }
        return null;
    }

    /// <summary>
    /// Returns TotalShards rather than Shards, and 0 for a gacha that is not held.
    /// </summary>
    public int GetGachaShards(GachaType type)
    {
        OwnedGacha gacha = GetGacha(type);
        if (gacha != null)
            return gacha.TotalShards;

        return 0;
    }

    /// <summary>
    /// Counts claimable units on a tab. An owned gacha counts only when it has a template that is
    /// valid on the tab, has no upgrades left, and has an m_OpenEpocTime not after
    /// GameManager.TimeInSeconds. A timed gacha counts whenever its template is missing or valid on
    /// the tab, with no upgrade or time test.
    /// </summary>
    public int GetAllGachaClaimStateQuantity(eGachaTabType tab)
    {
        int count = 0;
        foreach (KeyValuePair<GachaType, OwnedGacha> entry in m_OwnedGachaInventory)
        {
            //Check the GachaRef //Safety Check
            if (entry.Value.GachaRef != null)
            {
                //And see if its valid on this Tab
                if (!entry.Value.GachaRef.ValidTab(tab))
                    continue;

                if (entry.Value.GachaRef.m_UpgradesLeft > 0)
                    continue;

                // A future open time holds the gacha back until GameManager.TimeInSeconds reaches
                // it.
                if (entry.Value.GachaRef.m_OpenEpocTime > GameManager.TimeInSeconds)
                    continue;

                //Add the count up
                count += entry.Value.Quantity;
            }
        }

        foreach (KeyValuePair<GachaType, TimedGacha> entry in this.m_TimedGachaInventory)
        {
            if (entry.Value.GachaRef != null)
            {
                if (!entry.Value.GachaRef.ValidTab(tab))
                    continue;
            }

            count += entry.Value.Quantity;
        }

        return count;
    }

    public TimedGacha GetTimedGacha(GachaType type)
    {
        if (m_TimedGachaInventory.ContainsKey(type))
        {
            return m_TimedGachaInventory[type];
        }
        return null;
    }

    /// <summary>
    /// Total whole units across all owned gachas, with no regard to tabs, timers, upgrades or
    /// shards.
    /// </summary>
    public int GetOwnedGacha()
    {
        int count = 0;
        foreach (KeyValuePair<GachaType, OwnedGacha> entry in m_OwnedGachaInventory)
        {
            count += entry.Value.Quantity;
        }
        return count;
    }

    /// <summary>
    /// Returns up to amt gacha types, one element per unit, with timed gachas first and owned ones
    /// after them. For example, amt 3, one timed A and five owned B give A, B, B.
    /// </summary>
    public List<GachaType> GetOwnedGacha(int amt, eGachaTabType tab, bool all)
    {
        int count = 0;
        List<GachaType> ownedList = new List<GachaType>();

        foreach (KeyValuePair<GachaType, TimedGacha> entry in m_TimedGachaInventory)
        {
            if (entry.Value.GachaRef != null)
            {
                if (!entry.Value.GachaRef.ValidTab(tab))
                    continue;
            }

            // The loop condition stops adding once count reaches amt, so later timed entries add
            // nothing.
            for (int i = 0; i < entry.Value.Quantity && count < amt; ++i, ++count)
            {
                ownedList.Add(entry.Key);
            }
        }

        foreach (KeyValuePair<GachaType, OwnedGacha> entry in m_OwnedGachaInventory)
        {
            //Safety Check
            if (entry.Value.GachaRef != null)
            {
                //Tab Check
                if (!entry.Value.GachaRef.ValidTab(tab))
                    continue;
            }

            //Gachas with Upgrade remaining should not be given out by the Auto Loot Case
            if (!all)
            {
                // When all is false, owned gachas that still have upgrades left are held back.
                if (entry.Value.GachaRef != null && entry.Value.GachaRef.m_UpgradesLeft > 0)
                    continue;
            }

            // IGNORE HIDDEN GACHA
            if (entry.Value.GachaRef.HideItems)
                continue;

            // Owned gachas whose open time is still in the future are skipped, as in
            // GetAllGachaClaimStateQuantity.
            if (entry.Value.GachaRef != null && entry.Value.GachaRef.m_OpenEpocTime > GameManager.TimeInSeconds)
                continue;

            for (int i = 0; i < entry.Value.Quantity && count < amt; ++i, ++count)
            {
                ownedList.Add(entry.Key);
            }

            if (count >= amt)
                break;
        }
        return ownedList;
    }

    /// <summary>
    /// Claims the gacha and rolls its reward based on the probabilities of that Gacha
    /// </summary>
    /// <returns>The gacha items.</returns>
    /// <param name="gacha">Gacha.</param>
    public List<GachaItem> ClaimGacha(OwnedGacha gacha, bool bClaimAllSource = false)
    {
        // Returns an empty list without rolling when the gacha holds no whole unit.
        List<GachaItem> outputList = new List<GachaItem>();
        if (gacha.Quantity <= 0)
            return outputList;

        // The reward is rolled before the unit is consumed. ConsumeGacha may remove the entry from
        // the inventory when its last unit goes, so gacha is used afterwards only for its
        // template.
        GachaItem itemGacha = ProcessGacha(gacha.GachaRef);
        ConsumeGacha(gacha);
        outputList.Add(itemGacha);

        // Character results are passed to AddRecievedGachaItems. On pity-timer gachas they also go
        // to ManageGachaPityCount, whose count CalculateGachaItem compares against
        // GameManager.Instance.GachaPityCount.
        if (itemGacha.ItemCat == eItemCategory.CHARACTERS)
        {
            GameManager.Instance.MyPlayerData.MyPlayerInventory.AddRecievedGachaItems(itemGacha);

            //PITY TIMER CODE
            if (gacha.GachaRef.PityTimer)
            {
                GameManager.Instance.MyPlayerData.MyPlayerInventory.ManageGachaPityCount(itemGacha);
            }
        }
        return outputList;
    }

    /// <summary>
    /// Runs after ClaimGacha with the rolled items. For each item it reports analytics and reward
    /// processing, and it posts qualifying character pulls to the ticker.
    /// </summary>
    public void DelayedClaimGacha(List<GachaItem> items, GachaType _type, bool bClaimAllSource = false)
    {
        for (int i = 0; i < items.Count; i++)
        {
            Gacha gachaTemplate = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(_type);
            string productId = Utility.GetProductId(eItemCategory.GACHA, (int)_type, -1);
            // For shard gachas, when the analytics manager is enabled, a conversion of minus
            // m_MaxShardLimit shard units into one gacha product is recorded first.
            if (gachaTemplate.m_IsShardGacha && RGGameOfWhalesManager.IsGameOfWhalesEnable)
            {
                RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.GACHA_SHARDS, (int)_type, -1), -gachaTemplate.m_MaxShardLimit, productId, 1);
            }

            RewardAnalyser.ProcessItem(items[i], productId);

            switch (_type)
            {
                // FTUE1 and FTUE2 also send the FTUE loot-case event before the general loot-case
                // event.
                case GachaType.FTUE1:
                case GachaType.FTUE2:
                    RGA.On_FTUE_Lootcase_Open(_type, items[0]);
                    RGA.On_Lootcase_Open(bClaimAllSource, _type, items[0]);
                    break;
                default:
                    RGA.On_Lootcase_Open(bClaimAllSource, _type, items[0]);
                    break;
            }
            //WE HAVE GOT A 3 STAR CHARACTER, SO LETS SEND THIS TO GAME SERVER AND SHARE IT WITH OTHER PLAYER.
            if (items[i].ItemCat == eItemCategory.CHARACTERS && GameManager.Instance.m_isTickerOn
                && GameManager.Instance != null && GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1))
            {
                // Reached only for a character result, with the ticker on and tutorial UPGRADE_1
                // complete. SubType1 and SubType2 are read as the character name and rarity, and
                // both the details and the template must have m_ShowTicker set.
                CharacterDetails details = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter((eCharacterNames)items[i].SubType1, (eRarity)items[i].SubType2, false);
                if (details != null && gachaTemplate != null)
                {
                    if (details.m_ShowTicker && gachaTemplate.m_ShowTicker)
                    {
                        var dct = new Dictionary<string, string>();
                        dct.Add("PlayerName", AsyncGameManager.GetInstance.GetUserName());
                        dct.Add("GachaType", _type.ToString());
                        dct.Add("eCharacterNames", ((eCharacterNames)items[i].SubType1).ToString());
                        dct.Add("eRarity", ((eRarity)items[i].SubType2).ToString());
                        // The payload is a JSON object of four strings: the user name, the gacha
                        // type, the character name and the rarity, with each enum written by name.
                        string arg = JsonConvert.SerializeObject(dct);
                        RGTickerSystem.PostUserDataToServer(arg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shard gachas spend shards through ConsumeShards. Other gachas lose one unit, and the last
    /// unit removes the entry. Unlike ConsumeGacha, it sends no balance event and no UI refresh.
    /// </summary>
    public void RemoveGacha(GachaType gachaType)
    {
        OwnedGacha gacha = GetGacha(gachaType);
        if (gacha.GachaRef.m_IsShardGacha)
            gacha.ConsumeShards();
        else
        {
            if (gacha.Quantity > 1)
            {
                gacha.Quantity--;
            }
            else
            {
                gacha.Quantity = 0;
                m_OwnedGachaInventory.Remove(gacha.GachaType);
            }
        }
    }

    /// <summary>
    /// Subtracts shards by adding a negative amount. Non-shard gachas are left alone.
    /// </summary>
    public void RemoveGachaShards(GachaType gachaType, int qty)
    {
        OwnedGacha gacha = GetGacha(gachaType);
        if (gacha.GachaRef.m_IsShardGacha)
            gacha.AddShards(-qty);
    }

    /// <summary>
    /// Same removal rule as RemoveGacha, used by ClaimGacha. For non-shard gachas it also refreshes
    /// the loot navigation after the unit is taken.
    /// </summary>
    private void ConsumeGacha(OwnedGacha gacha)
    {
        if (gacha.GachaRef.m_IsShardGacha)
            gacha.ConsumeShards();
        else
        {
            if (gacha.Quantity > 1)
            {
                gacha.Quantity--;
            }
            else
            {
                gacha.Quantity = 0;
                m_OwnedGachaInventory.Remove(gacha.GachaType);

                // A zero balance is sent to the analytics manager only when the last unit of a
                // non-shard gacha removes its entry.
                if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
                {
                    RGGameOfWhalesManager.SendUserEventData("Balance_" + Utility.GetProductId(eItemCategory.GACHA, (int)gacha.GachaType, -1), "0");
                }
            }

            //Update UI
            if (PanelMenuNavigation.OnRefreshNavigationEvent != null)
                PanelMenuNavigation.OnRefreshNavigationEvent(PanelMenuNavigation.NavigationState.LOOT);
        }
    }

    /// <summary>
    /// Uses the same roll-then-consume order as ClaimGacha. A timed gacha's entry is never removed,
    /// and no received-item or pity bookkeeping is done.
    /// </summary>
    public List<GachaItem> ClaimTimedGacha(TimedGacha gacha, bool bClaimAllSource = false)
    {
        List<GachaItem> outputList = new List<GachaItem>();
        if (gacha.Quantity <= 0)
            return outputList;

        GachaItem itemGacha = ProcessGacha(gacha.GachaRef);
        ConsumeTimedGacha(gacha);

        //Restore the Timer
        gacha.MyGachaTimer.TimeInSeconds = -1;
        outputList.Add(itemGacha);
        return outputList;
    }

    /// <summary>
    /// Reports each item like DelayedClaimGacha does, using items[i]. After the loop it calls
    /// TimedGachaManager.SetTimedGacha once and refreshes the loot navigation.
    /// </summary>
    public void DelayClaimTimedGacha(List<GachaItem> items, GachaType _type, bool bClaimAllSource = false)
    {
        for (int i = 0; i < items.Count; i++)
        {
            Gacha gachaTemplate = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(_type);
            string productId = Utility.GetProductId(eItemCategory.GACHA, (int)_type, -1);
            if (gachaTemplate.m_IsShardGacha && RGGameOfWhalesManager.IsGameOfWhalesEnable)
            {
                RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.GACHA_SHARDS, (int)_type, -1), 
                    -gachaTemplate.m_MaxShardLimit, productId, 1);
            }
            
            RewardAnalyser.ProcessItem(items[i], productId);
            RGA.On_Lootcase_Open(bClaimAllSource, _type, items[i]);
        }

        GameManager.Instance.TimedGachaManager.SetTimedGacha();

        //Update UI
        if (PanelMenuNavigation.OnRefreshNavigationEvent != null)
            PanelMenuNavigation.OnRefreshNavigationEvent(PanelMenuNavigation.NavigationState.LOOT);
    }

    /// <summary>
    /// Stops the quantity at zero and keeps the entry, so GetTimedGacha still returns it at zero.
    /// </summary>
    private void ConsumeTimedGacha(TimedGacha gacha)
    {
        if (gacha.Quantity > 1)
        {
            gacha.Quantity--;
        }
        else
        {
            gacha.Quantity = 0;
        }
    }

    #region Gacha Process Functions

    /// <summary>
    /// Writes each option's running total into m_probabilityCal on the shared template, then picks
    /// an option and an item. For options weighted 70, 25 and 5, the stored totals are 70, 95 and
    /// 100.
    /// </summary>
    private GachaItem ProcessGacha(Gacha gachaRef)
    {
        #region Probability Calcs
        //do probability calcs
        int totalProb = 0;
        for (int gachaOption = 0; gachaOption < gachaRef.m_GachaOption.Count; ++gachaOption)
        {
            totalProb = totalProb + gachaRef.m_GachaOption[gachaOption].m_probablity;
            gachaRef.m_GachaOption[gachaOption].m_probabilityCal = totalProb;
        }

        //Get a Gacha Option based on the Probability
        GachaItemOption gachaItemOption = CalculateGachaOptions(gachaRef);
        //Get ItemGacha based on the Gacha Option
        GachaItem itemGacha = CalculateGachaItem(gachaItemOption, gachaRef);
        #endregion

        return itemGacha;
    }

    private GachaItemOption CalculateGachaOptions(Gacha gachaItem)
    {
        int totalProb = 0;

        // Random.Range with integer bounds excludes the upper bound, so the draw is 1 to 100
        // inclusive.
        int prob = UnityEngine.Random.Range(1, 101);

        // Returns the first option whose running total reaches the draw: with weights 70, 25 and
        // 5, a draw of 71 passes 70, reaches 95 and picks the second option. If the probabilities
        // sum to less than 100, draws above the sum return null.
        for (int i = 0; i < gachaItem.m_GachaOption.Count; ++i)
        {
            totalProb = totalProb + gachaItem.m_GachaOption[i].m_probablity;
            if (totalProb >= prob)
            {
                return gachaItem.m_GachaOption[i];
            }
        }

        return null;
    }

    private GachaItem CalculateGachaItem(GachaItemOption gachaItemOption, Gacha gachaRef)
    {

        // A null option, which occurs when the probabilities do not cover the draw, logs an error
        // and yields a null item.
        if (gachaItemOption == null)
        {
            Debug.LogError("BAD ITEM OPTION! GO YELL AT WHOEVER SETUP GACHA CONFIGS!");
            return null;
        }

        List<GachaItem> pityList = new List<GachaItem>();

        #region PITY TIMER CHECK IF ELITE HIT
        // When the template has PityTimer and the player's pity count has reached the game-wide
        // threshold, the chosen option is ignored. An item from GetGacha3StarCharactersItems is
        // returned instead, preferring ones the player has not received.
        if (gachaRef.PityTimer && GameManager.Instance.MyPlayerData.MyPlayerInventory.GachaPityCount >= GameManager.Instance.GachaPityCount)
        {
            List<GachaItem> elites = gachaRef.GetGacha3StarCharactersItems();
            // An empty or null elite list falls through to the normal roll below.
            if (elites != null && elites.Count > 0)
            {
                for (int i = 0; i < elites.Count; i++)
                {
                    if (!CheckInRecievedGachaItems(elites[i], gachaRef.m_eGachaContentType))
                    {
                        pityList.Add(elites[i]);
                    }
                }
                if (pityList.Count > 0)
                {
                    // Integer Random.Range(0, Count) gives an index from 0 to Count - 1, so each
                    // candidate is equally likely.
                    int index = UnityEngine.Random.Range(0, pityList.Count);
                    return pityList[index];
                }
                else
                {
                    int index = UnityEngine.Random.Range(0, elites.Count);
                    return elites[index];
                }
            }
        }
        #endregion

        if (gachaItemOption.m_eGachaItemOptionType == eGachaItemOptionType.OPTION_ITEM)
        {
            int prob = 0;
            List<GachaItem> newGachaList = new List<GachaItem>();

            // With AvoidDuplicates set, only items the player has not already received stay in the
            // candidate list.
            if (gachaRef.AvoidDuplicates)
            {
                //WE ARE AVOIDING REPLICAS BY ADDING TO NEW GACHA LIST ONLY THE ITEMS WHICH ARE NOT IN RECIEVED ITEMS
                for (int i = 0; i < gachaItemOption.m_GachaItem.Count; ++i)
                {
                    if (!CheckInRecievedGachaItems(gachaItemOption.m_GachaItem[i], gachaRef.m_eGachaContentType))
                    {
                        newGachaList.Add(gachaItemOption.m_GachaItem[i]);
                    }
                }
            }

            // If filtering left nothing, or AvoidDuplicates is off, every item of the option
            // becomes a candidate.
            if (newGachaList.Count == 0)
            {
                for (int i = 0; i < gachaItemOption.m_GachaItem.Count; ++i)
                {
                    newGachaList.Add(gachaItemOption.m_GachaItem[i]);
                }
            }

            // A weighted pick over m_probability. With weights 50, 30 and 20 the draw is 1 to 100,
            // and a draw of 60 passes 50, reaches 80 and returns the second item.
            for (int i = 0; i < newGachaList.Count; ++i)
            {
                prob = prob + newGachaList[i].m_probability;
            }

            int calcProb = 0;
            // When the weights sum to 0, Random.Range(1, 1) returns 1, no running total reaches
            // it, and the fallback below returns the first candidate.
            int item = UnityEngine.Random.Range(1, prob + 1);
            for (int i = 0; i < newGachaList.Count; ++i)
            {
                calcProb += newGachaList[i].m_probability;
                if (calcProb >= item)
                {
                    return newGachaList[i];
                }
            }


            // Fallback for a draw that no running total reached, such as when every weight is
            // zero.
            if (newGachaList != null && newGachaList.Count >= 1)
                return newGachaList[0];

            if ((newGachaList != null && newGachaList.Count == 0) && (gachaItemOption.m_GachaItem != null && gachaItemOption.m_GachaItem.Count > 0))
                return gachaItemOption.m_GachaItem[0];
        }
        else if (gachaItemOption.m_eGachaItemOptionType == eGachaItemOptionType.OPTION_POOL)
        {
            /*
             * Use New Pool
             */
            GachaPool gachaPool = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaPoolReference(gachaItemOption.m_eGachaItemPoolType);
            // Pool items are filtered by the player's XP level: XpLevelRequired must be at or
            // below the current level, and XpLevelMaxCap at or above it. A cap of -1 lets any
            // level pass the upper test.
            List<GachaItem> extractedList = new List<GachaItem>();
            if (gachaRef.AvoidDuplicates)
            {
                for (int i = 0; i < gachaPool.m_GachaItem.Count; i++)
                {
                    // A cap below the required level is raised to the required level and written
                    // back into the shared pool item, so that item matches only at exactly its
                    // required level; required 10 with cap 8 becomes cap 10.
                    if (gachaPool.m_GachaItem[i].XpLevelRequired > gachaPool.m_GachaItem[i].XpLevelMaxCap && gachaPool.m_GachaItem[i].XpLevelMaxCap != -1)
                    {
                        gachaPool.m_GachaItem[i].XpLevelMaxCap = gachaPool.m_GachaItem[i].XpLevelRequired;
                    }

                    //few items should have only one level
                    if (gachaPool.m_GachaItem[i].XpLevelRequired <= (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel)
                    {
                        if (gachaPool.m_GachaItem[i].XpLevelMaxCap >= (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel || gachaPool.m_GachaItem[i].XpLevelMaxCap == -1)
                        {
                            if (!CheckInRecievedGachaItems(gachaPool.m_GachaItem[i], gachaRef.m_eGachaContentType))
                            {
                                extractedList.Add(gachaPool.m_GachaItem[i]);
                            }
                        }
                    }
                }
            }

            //SAFE CASE: IF NEW GACHALIST IS 0 THEN ADD ALL ITEMS
            if (extractedList.Count == 0)
            {
                // This pass repeats the level filter without the received-items test. When
                // AvoidDuplicates is off, it is the only pass.
                Debug.LogError("SafeCase :If Empty then ReEvaluate List without Checking Recent Gacha item");
                for (int i = 0; i < gachaPool.m_GachaItem.Count; i++)
                {
                    if (gachaPool.m_GachaItem[i].XpLevelRequired > gachaPool.m_GachaItem[i].XpLevelMaxCap && gachaPool.m_GachaItem[i].XpLevelMaxCap != -1)
                    {
                        gachaPool.m_GachaItem[i].XpLevelMaxCap = gachaPool.m_GachaItem[i].XpLevelRequired;
                    }

                    //few items should have only one level
                    if (gachaPool.m_GachaItem[i].XpLevelRequired <= (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel)
                    {
                        if (gachaPool.m_GachaItem[i].XpLevelMaxCap >= (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel || gachaPool.m_GachaItem[i].XpLevelMaxCap == -1)
                        {
                            extractedList.Add(gachaPool.m_GachaItem[i]);
                        }
                    }
                }
            }

            // A weighted pick over m_Weight using the same running-total method as the item
            // option. A total weight of zero falls through to the first candidate.
            int prob = 0;
            for (int i = 0; i < extractedList.Count; ++i)
            {
                prob = prob + extractedList[i].m_Weight;
            }


            int calcProb = 0;
            int item = UnityEngine.Random.Range(1, prob + 1);
            for (int i = 0; i < extractedList.Count; ++i)
            {
                calcProb += extractedList[i].m_Weight;
                if (calcProb >= item)
                {
                    return extractedList[i];
                }
            }

            if (extractedList != null && extractedList.Count >= 1)
                return extractedList[0];

            // When no pool item passes the level filter, the first pool item is returned whatever
            // its level.
            if ((extractedList != null && extractedList.Count == 0) && (gachaPool.m_GachaItem != null && gachaPool.m_GachaItem.Count > 0))
                return gachaPool.m_GachaItem[0];

        }
        // Reached when the chosen option offers no item at all, or has an option type other than
        // OPTION_ITEM and OPTION_POOL. Callers then receive null.
        return null;

    }

    #endregion
    #endregion

    #region OTHER METHODS

    /// <summary>
    /// Gets amount of Items (OverDrive+ Smash Skill +Steal Skill Materials) that can be Applied Per Char Instance based
    /// on whats remaining in his inventory
    /// </summary>
    /// <returns>The valid character items.</returns>
    /// <param name="details">Details.</param>
    public int GetValidCharacterItems(CharacterDetails details)
    {
        // Null details give 0.
        if (details == null) return 0;
        int _totalCount = 0;
        // The overdrive count adds the character's own colour and the TRANSPERENT colour at its
        // rarity, capped at the slots left. With MAX_OVERDRIVE_ITEM_COUNT 5, 3 applied and 4 + 1
        // held, the result is 2.
        _totalCount = Mathf.Clamp((GetOverDriveMaterialCount(details.CharacterRarity, details.CharacterColor) + GetOverDriveMaterialCount(details.CharacterRarity, eCharacterColors.TRANSPERENT)), 0, GameVariables.Instance.CharData.MAX_OVERDRIVE_ITEM_COUNT - details.AppliedODMats);
        // Smash and steal counts are capped the same way, by their per-character maxima minus the
        // counts already applied. Style skill materials are not counted.
        _totalCount += Mathf.Clamp(GetSmashingSkillMaterialCount(details.CharacterRarity, details.CharacterColor), 0, GameVariables.Instance.CharData.MAX_SMASH_SKILL_PER_CHAR - details.m_iCountAppliedSmashSkill);
        _totalCount += Mathf.Clamp(GetStealSkillMaterialCount(details.CharacterRarity, details.CharacterColor), 0, GameVariables.Instance.CharData.MAX_STEAL_SKILL_PER_CHAR - details.m_iCountAppliedStealSkill);
        return _totalCount;
    }
    #endregion

    #region OUTFIT INVENTORY

    /// <summary>
    /// Adds the outfit only if not exceeding max qty allowed else do not add.
    /// </summary>
    /// <returns><c>true</c>, if outfit was added, <c>false</c> otherwise.</returns>
    /// <param name="a_outfit">a_outfit</param>
    public bool AddOwnedOutFit(CharOutfit a_outfit)
    {
        // A null outfit returns false. An existing outfit gains one, or returns false at the cap;
        // a new one starts at one.
        if (a_outfit != null)
        {
            if (m_OwnedOutfits.ContainsKey(a_outfit.m_eOutFitID))
            {
                OwnedCharOutfit ownSpecificOutFit = m_OwnedOutfits[a_outfit.m_eOutFitID];
                // The cap is the warehouse's CharOutFits.m_InventoryMaxCount, shared by every
                // outfit ID.
                if (ownSpecificOutFit.m_quantity < GameManager.Instance.MyWareHouse.CharOutFits.m_InventoryMaxCount)
                {
                    ownSpecificOutFit.m_quantity++;
                    Debug.Log("Added char outfit in inventory " + a_outfit + " qty = " + ownSpecificOutFit.m_quantity);
                    return true;
                }
                else
                    return false;
            }
            else
            {
                OwnedCharOutfit ownSpecificOutFit = new OwnedCharOutfit(a_outfit);
                ownSpecificOutFit.m_quantity = 1;
                m_OwnedOutfits.Add(a_outfit.m_eOutFitID, ownSpecificOutFit);
                Debug.Log("Added char outfit in inventory " + a_outfit + " qty = " + ownSpecificOutFit.m_quantity);
            }

            return true;
        }
        return false;
    }

    public int GetOwnedOutfitCount(eCharOutFitIDs a_outfitID)
    {
        if (m_OwnedOutfits.ContainsKey(a_outfitID))
            return m_OwnedOutfits[a_outfitID].m_quantity;
        return 0;
    }

    /// <summary>
    /// A null outfit fails. A held outfit passes when held + count stays within the shared
    /// m_InventoryMaxCount, and an outfit not yet held always passes.
    /// </summary>
    public bool CheckAddOwnedOutfit(CharOutfit a_outfit, int count)
    {
        if (a_outfit == null)
        {
            return false;
        }
        if (m_OwnedOutfits.ContainsKey(a_outfit.m_eOutFitID))
        {
            return (m_OwnedOutfits[a_outfit.m_eOutFitID].m_quantity + count <= GameManager.Instance.MyWareHouse.CharOutFits.m_InventoryMaxCount);
        }
        return true;
    }

    public OwnedCharOutfit GetOwnedCharOutfit(eCharOutFitIDs a_outfitId)
    {
        foreach (KeyValuePair<eCharOutFitIDs, OwnedCharOutfit> entry in m_OwnedOutfits)
        {
            if (entry.Key == a_outfitId)
            {
                return m_OwnedOutfits[a_outfitId];
            }
        }
        return null;
    }

    /// <summary>
    /// For some reason if I know the outfit name but not its exact sub type definition, I can check if I have those outfit or not based on that
    /// </summary>
    /// <returns>The owned char outfits for.</returns>
    /// <param name="a_name">A name.</param>
    public List<OwnedCharOutfit> GetOwnedCharOutfitsFor(eCharacterNames a_name)
    {
        // Matches on m_Outfit.m_eCharName only, with no regard to rarity.
        List<OwnedCharOutfit> returnedOutfits = new List<OwnedCharOutfit>();
        foreach (KeyValuePair<eCharOutFitIDs, OwnedCharOutfit> entry in m_OwnedOutfits)
        {
            if (entry.Value.m_Outfit.m_eCharName == a_name)
            {
                returnedOutfits.Add(entry.Value);
            }

        }
        return returnedOutfits;
    }


    /// <summary>
    /// Keeps outfits for the character that list a_rarity. Outfits whose rarity list contains
    /// eRarity.NONE or eRarity.MAX are also kept, whatever a_rarity is.
    /// </summary>
    public List<OwnedCharOutfit> GetOwnedCharOutfitsFor(eCharacterNames a_name, eRarity a_rarity)
    {
        List<OwnedCharOutfit> returnedOutfits = new List<OwnedCharOutfit>();
        foreach (KeyValuePair<eCharOutFitIDs, OwnedCharOutfit> entry in m_OwnedOutfits)
        {
            if (entry.Value.m_Outfit.m_eCharName == a_name)
            {
                if (entry.Value.m_Outfit.m_lstCharRarity.Contains(a_rarity))
                {
                    returnedOutfits.Add(entry.Value);
                }
                if (entry.Value.m_Outfit.m_lstCharRarity.Contains(eRarity.NONE) || entry.Value.m_Outfit.m_lstCharRarity.Contains(eRarity.MAX))
                {
                    returnedOutfits.Add(entry.Value);
                }
            }

        }
        return returnedOutfits;
    }

    public List<ItemInfo> GetOwnedOutfitItems()
    {
        // Rows are merged through ItemInfo.Equals and capped at QuantityMax as in GetRankUpItems.
        List<ItemInfo> states = new List<ItemInfo>();
        ItemInfo result = null;
        ItemInfo infoNew = null;
        foreach (KeyValuePair<eCharOutFitIDs, OwnedCharOutfit> entry in m_OwnedOutfits)
        {
            if (entry.Value.m_quantity < 1)
                continue;
            infoNew = entry.Value.Info;
            result = states.Find(z => z.Equals(infoNew));
            if (result != null)
            {
                result.Quantity += entry.Value.m_quantity;
            }
            else
            {
                infoNew.Quantity = entry.Value.m_quantity;
                states.Add(infoNew);
            }

            if (result != null)
            {
                if (result.Quantity > result.QuantityMax)
                    result.Quantity = result.QuantityMax;
            }
        }
        return states;
    }
    #endregion

    /// <summary>
    /// Tells whether a gacha item is already held, for the pity and AvoidDuplicates filters.
    /// NOT_APPLICABLE content checks only character items, matching category, SubType1 and SubType2
    /// against the received items. OUTFITS content checks only outfit items, by SubType1 as an
    /// outfit ID. Any other content type counts as not received.
    /// </summary>
    private bool CheckInRecievedGachaItems(GachaItem items, eGachaContentType contentType)
    {
        /*For Characters*/
        if (contentType == eGachaContentType.NOT_APPLICABLE)
        {
            // A missing or empty received list means nothing has been received yet.
            if (GameManager.Instance.MyPlayerData.MyPlayerInventory.RecievedGachaItems == null)
                return false;
            if (GameManager.Instance.MyPlayerData.MyPlayerInventory.RecievedGachaItems != null && GameManager.Instance.MyPlayerData.MyPlayerInventory.RecievedGachaItems.Count == 0)
                return false;
            if (items.ItemCat != eItemCategory.CHARACTERS)
                return false;
            for (int i = 0; i < GameManager.Instance.MyPlayerData.MyPlayerInventory.RecievedGachaItems.Count; i++)
            {
                if (GameManager.Instance.MyPlayerData.MyPlayerInventory.RecievedGachaItems[i].ItemCat == items.ItemCat && GameManager.Instance.MyPlayerData.MyPlayerInventory.RecievedGachaItems[i].SubType1 == items.SubType1 && GameManager.Instance.MyPlayerData.MyPlayerInventory.RecievedGachaItems[i].SubType2 == items.SubType2)
                    return true;
            }
            return false;
        }
        /*For Outfits*/
        else if (contentType == eGachaContentType.OUTFITS)
        {
            if (GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.OwnedOutfits == null)
                return false;
            if (GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.OwnedOutfits != null && GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.OwnedOutfits.Count == 0)
                return false;
            if (items.ItemCat != eItemCategory.CHAR_OUTFIT)
                return false;
            for (int i = 0; i < GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.OwnedOutfits.Count; i++)
            {
                if (GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.OwnedOutfits.ContainsKey((eCharOutFitIDs)items.SubType1))
                    return true;
            }
        }
        return false;
    }

    #region SAVE / LOAD

    /// <summary>
    /// Builds 15 sections joined by '~', in the order level-up, rank-up, heal kits, energy refills,
    /// gachas, timed gachas, boosts, equipped boosts, overdrive, smash, style, alliance heal kits,
    /// steal, auto-win tickets and outfits. Entries are joined by ';' and fields by '_'. LoadData
    /// reads the sections by position, so a new section must be added at the same position in both
    /// methods.
    /// </summary>
    public string Pack()
    {
        string data = string.Empty;
        string sectionLevelUp = string.Empty;
        string sectionRankUp = string.Empty;
        string sectionHealReviveKits = string.Empty;
        string sectionEnergyRefills = string.Empty;
        string sectionGachaInventory = string.Empty;
        string sectionTimedGachaInventory = string.Empty;

        string sectionBoostInventory = string.Empty;
        string sectionEquippedBoosts = string.Empty;
        string sectionOverDriveMast = string.Empty;
        string sectionSmashSkillMats = string.Empty;
        string SectionStyleSkillMats = string.Empty;

        string sectionAllianceHealReviveKits = string.Empty;
        string sectionStealSkillMats = string.Empty;
        string sectionAutoWinTickets = string.Empty;
        string sectionOutfitInventory = string.Empty;

        // Level-up elements are packed whole, one per unit, so a stack of 3 writes three entries.
        for (int i = 0; i < m_OwnedLevelUpMaterial.Count; i++)
        {
            sectionLevelUp += m_OwnedLevelUpMaterial[i].Pack();
            if (i != m_OwnedLevelUpMaterial.Count - 1)
            {
                sectionLevelUp += ";";
            }
        }

        // The separator goes after every entry except the last. A counter tracks the position
        // because a dictionary has no index.
        int count = 0;
        foreach (KeyValuePair<string, OwnedRankUpMaterial> entry in m_OwnedRankUpMaterial)
        {
            // Enums are written as integers here even though the dictionary key uses their names.
            // An entry for tier value 2 and material type value 1 reads "2_1_" followed by the
            // entry's Pack text, which must not contain '_', ';' or '~', since LoadData keeps only
            // the third '_' field.
            sectionRankUp += string.Format("{0}_{1}_{2}", ((int)entry.Value.m_RankUpMaterial.m_tier).ToString(), ((int)entry.Value.m_RankUpMaterial.m_MatType).ToString(), entry.Value.Pack());
            if (count != m_OwnedRankUpMaterial.Count - 1)
            {
                sectionRankUp += ";";
            }
            count++;
        }

        count = 0;
        foreach (KeyValuePair<eHealKitType, OwnedHealReviveKit> entry in m_OwnedHealReviveKits)
        {
            // Heal kit entries have two fields: the integer type, then the entry's Pack text.
            sectionHealReviveKits += string.Format("{0}_{1}", ((int)entry.Value.m_eHealthKitType).ToString(), entry.Value.Pack());
            if (count != m_OwnedHealReviveKits.Count - 1)
            {
                sectionHealReviveKits += ";";
            }
            count++;
        }

        //CLIENT SAVED CODE
        for (int i = 0; i < m_OwnedEnergyRefills.Count; i++)
        {
            // Energy refill entries put the mode last, as type_pack_mode. LoadData reads the mode
            // only when three fields are present and otherwise uses eEnergyMode.DEFAULT.
            sectionEnergyRefills += string.Format("{0}_{1}_{2}", ((int)m_OwnedEnergyRefills[i].m_eEnergyRefillsTypes).ToString(), m_OwnedEnergyRefills[i].Pack(), ((int)m_OwnedEnergyRefills[i].m_eEnergyMode).ToString());
            if (i != m_OwnedEnergyRefills.Count - 1)
            {
                sectionEnergyRefills += ";";
            }
        }


        //LIST GACHA INVENTORY
        count = 0;
        foreach (KeyValuePair<GachaType, OwnedGacha> entry in m_OwnedGachaInventory)
        {
            // Gacha entries are the integer type followed by the entry's Pack text, which LoadData
            // passes back to OwnedGacha.LoadData.
            sectionGachaInventory += string.Format("{0}_{1}", ((int)entry.Value.GachaType).ToString(), entry.Value.Pack());
            if (count != m_OwnedGachaInventory.Count - 1)
            {
                sectionGachaInventory += ";";
            }
            count++;
        }

        //TIMED GACHA INVENTORY
        count = 0;
        foreach (KeyValuePair<GachaType, TimedGacha> entry in m_TimedGachaInventory)
        {
            sectionTimedGachaInventory += string.Format("{0}_{1}", ((int)entry.Value.GachaType).ToString(), entry.Value.Pack());
            if (count != m_TimedGachaInventory.Count - 1)
            {
                sectionTimedGachaInventory += ";";
            }
            count++;
        }

        //BOOST INVENTORY
        count = 0;
        foreach (KeyValuePair<eBoostID, OwnedBoostInfo> entry in m_OwnedBoostCollection)
        {
            // Boost entries carry no prefix, so OwnedBoostInfo.Pack must include the ID: LoadData
            // keys each entry by the m_eBoostID it reads back.
            sectionBoostInventory += entry.Value.Pack();
            if (count != m_OwnedBoostCollection.Count - 1)
            {
                sectionBoostInventory += ";";
            }
            count++;
        }

        //EQUIPPED BOOSTS
        if (m_ActiveBoostCollection.ContainsKey(eBoostType.HP_BOOST) && m_ActiveBoostCollection[eBoostType.HP_BOOST] != null)
        {
            // The equipped section always holds four slots, in HP, ATK, SUPER, XP order, with "NA"
            // for an empty or missing slot, so LoadData can match slots by position. A packed
            // boost whose text contains "NA" is read back as empty.
            sectionEquippedBoosts += m_ActiveBoostCollection[eBoostType.HP_BOOST].Pack();
        }
        else
        {
            sectionEquippedBoosts += "NA";
        }
        sectionEquippedBoosts += ";";

        if (m_ActiveBoostCollection.ContainsKey(eBoostType.ATK_BOOST) && m_ActiveBoostCollection[eBoostType.ATK_BOOST] != null)
        {
            sectionEquippedBoosts += m_ActiveBoostCollection[eBoostType.ATK_BOOST].Pack();
        }
        else
        {
            sectionEquippedBoosts += "NA";
        }
        sectionEquippedBoosts += ";";

        if (m_ActiveBoostCollection.ContainsKey(eBoostType.SUPER_BOOST) && m_ActiveBoostCollection[eBoostType.SUPER_BOOST] != null)
        {
            sectionEquippedBoosts += m_ActiveBoostCollection[eBoostType.SUPER_BOOST].Pack();
        }
        else
        {
            sectionEquippedBoosts += "NA";
        }
        sectionEquippedBoosts += ";";

        if (m_ActiveBoostCollection.ContainsKey(eBoostType.XP_BOOST) && m_ActiveBoostCollection[eBoostType.XP_BOOST] != null)
        {
            sectionEquippedBoosts += m_ActiveBoostCollection[eBoostType.XP_BOOST].Pack();
        }
        else
        {
            sectionEquippedBoosts += "NA";
        }

        //OVERDRIVE MATS
        count = 0;
        foreach (KeyValuePair<string, OwnedOverDriveMaterial> entry in m_OwnedOverDriveMaterial)
        {
            // Overdrive entries are rarity_colour_pack, with both enums written as integers. The
            // smash, style and steal sections below use the same layout.
            sectionOverDriveMast += string.Format("{0}_{1}_{2}", ((int)entry.Value.m_OverDriveMaterial.m_eRarity).ToString(), ((int)entry.Value.m_OverDriveMaterial.m_eWrestlerCat).ToString(), entry.Value.Pack());
            if (count != m_OwnedOverDriveMaterial.Count - 1)
            {
                sectionOverDriveMast += ";";
            }
            count++;
        }

        //Smashing SKill Mats
        count = 0;
        foreach (KeyValuePair<string, OwnedSmashingSkillMaterial> entry in m_OwnedSmashingSkillMaterial)
        {
            sectionSmashSkillMats += string.Format("{0}_{1}_{2}", ((int)entry.Value.m_SmashingSkillMaterial.m_eRarity).ToString(), ((int)entry.Value.m_SmashingSkillMaterial.m_eWrestlerCat).ToString(), entry.Value.Pack());
            if (count != m_OwnedSmashingSkillMaterial.Count - 1)
            {
                sectionSmashSkillMats += ";";
            }
            count++;
        }

        //Style SKill Mats
        count = 0;
        foreach (KeyValuePair<string, OwnedStyleSkillMaterial> entry in this.m_OwnedStyleSkillMaterial)
        {
            SectionStyleSkillMats += string.Format("{0}_{1}_{2}", ((int)entry.Value.m_StyleSkillMaterial.m_eRarity).ToString(), ((int)entry.Value.m_StyleSkillMaterial.m_eWrestlerCat).ToString(), entry.Value.Pack());
            if (count != m_OwnedStyleSkillMaterial.Count - 1)
            {
                SectionStyleSkillMats += ";";
            }
            count++;
        }

        //ALLIANCE HEAL REVIVE KITS
        count = 0;
        foreach (KeyValuePair<eAllianceHealKitType, AllianceOwnedHealReviveKit> entry in m_AllianceOwnedHealReviveKits)
        {
            sectionAllianceHealReviveKits += string.Format("{0}_{1}", ((int)entry.Value.m_eAllianceHealthKitType).ToString(), entry.Value.Pack());
            if (count != m_AllianceOwnedHealReviveKits.Count - 1)
            {
                sectionAllianceHealReviveKits += ";";
            }
            count++;
        }

        //STEAL SKILL MATS
        count = 0;
        foreach (KeyValuePair<string, OwnedStealSkillMaterial> entry in this.m_OwnedStealSkillMaterial)
        {
            sectionStealSkillMats += string.Format("{0}_{1}_{2}", ((int)entry.Value.m_StealSkillMaterial.m_eRarity).ToString(), ((int)entry.Value.m_StealSkillMaterial.m_eWrestlerCat).ToString(), entry.Value.Pack());
            if (count != m_OwnedStealSkillMaterial.Count - 1)
            {
                sectionStealSkillMats += ";";
            }
            count++;
        }

        //AUTO WIN TICKETS
        count = 0;
        foreach (KeyValuePair<eEpisodeDifficulty, OwnedAutoWinTicket> entry in m_OwnedAutoWinTicket)
        {
            sectionAutoWinTickets += string.Format("{0}_{1}", ((int)entry.Value.m_AutoWinTicket.m_diffType).ToString(), entry.Value.Pack());
            if (count != m_OwnedAutoWinTicket.Count - 1)
            {
                sectionAutoWinTickets += ";";
            }
            count++;
        }

        //OUTFIT INVENTORY
        count = 0;
        foreach (KeyValuePair<eCharOutFitIDs, OwnedCharOutfit> entry in m_OwnedOutfits)
        {
            sectionOutfitInventory += string.Format("{0}_{1}", ((int)entry.Value.m_Outfit.m_eOutFitID).ToString(), entry.Value.Pack());
            if (count != m_OwnedOutfits.Count - 1)
            {
                sectionOutfitInventory += ";";
            }
            count++;
        }

        // An empty collection leaves an empty section between two '~' characters, which keeps
        // every later section at its position.
        data = string.Format("{0}~{1}~{2}~{3}~{4}~{5}~{6}~{7}~{8}~{9}~{10}~{11}~{12}~{13}~{14}", sectionLevelUp, sectionRankUp, sectionHealReviveKits, sectionEnergyRefills, sectionGachaInventory, sectionTimedGachaInventory, sectionBoostInventory, sectionEquippedBoosts, sectionOverDriveMast, sectionSmashSkillMats, SectionStyleSkillMats, sectionAllianceHealReviveKits, sectionStealSkillMats, sectionAutoWinTickets, sectionOutfitInventory);
        return data;
    }

    /// <summary>
    /// Merges a Pack string into the current collections instead of replacing them. Level-up
    /// elements are appended, energy refill quantities add to a matching type and mode, timed
    /// gachas reload only existing keys, and other categories replace entries with the same key.
    /// Loading twice into one instance doubles level-up units and refill counts, so call Clear
    /// first when a fresh state is wanted.
    /// </summary>
    public void LoadData(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            int counter = 0;
            string section;
            // A shorter string with fewer '~' sections loads only the sections it has and leaves
            // the rest untouched; each block below checks the length before taking its section.
            string[] sections = data.Split('~');
            //LEVEL-UP SECTION
            if (sections.Length > counter)
            {
                section = sections[counter++];
                if (!string.IsNullOrEmpty(section))
                {
                    string[] sectionData = section.Split(';');
                    for (int i = 0; i < sectionData.Length; i++)
                    {
                        // Each entry is a whole packed element, and its fields are parsed by
                        // OwnedLevelUpMaterial.LoadData.
                        OwnedLevelUpMaterial ownedLevelMat = new OwnedLevelUpMaterial();
                        ownedLevelMat.LoadData(sectionData[i]);
                        m_OwnedLevelUpMaterial.Add(ownedLevelMat);
                    }
                }
            }

            //RANK-UP SECTION
            if (sections.Length > counter)
            {
                section = sections[counter++];
                if (!string.IsNullOrEmpty(section))
                {
                    string[] sectionData = section.Split(';');
                    for (int i = 0; i < sectionData.Length; i++)
                    {

                        string[] eTierData = sectionData[i].Split('_');
                        // Casting the integer to the enum, taking its name and parsing that name
                        // gives the same value as a plain cast, including integers with no named
                        // member. Convert.ToInt32 throws FormatException on non-numeric text,
                        // which stops loading with the earlier sections already applied.
                        eTierType eTierName = (eTierType)(Enum.Parse(typeof(eTierType), Convert.ToString((eTierType)Convert.ToInt32(eTierData[0]))));
                        eRankUpMaterialTypes eMatType = (eRankUpMaterialTypes)(Enum.Parse(typeof(eRankUpMaterialTypes), Convert.ToString((eRankUpMaterialTypes)Convert.ToInt32(eTierData[1]))));
                        OwnedRankUpMaterial ownedRankUpMat = new OwnedRankUpMaterial(eTierName, eMatType);
                        ownedRankUpMat.LoadData(eTierData[2]);

                        // The key is rebuilt from the enum names, so it matches the key
                        // AddRankUpMaterial builds.
                        string key = eTierName.ToString() + "_" + eMatType.ToString();
                        if (!OwnedRankUpMaterial.ContainsKey(key))
                        {
                            OwnedRankUpMaterial.Add(key, ownedRankUpMat);
                        }
                        else
                        {
                            OwnedRankUpMaterial[key] = ownedRankUpMat;
                        }
                    }
                }
            }

            //HEAL-REVIVE SECTION
            if (sections.Length > counter)
            {
                section = sections[counter++];
                if (!string.IsNullOrEmpty(section))
                {
                    string[] sectionData = section.Split(';');
                    for (int i = 0; i < sectionData.Length; i++)
                    {
                        string[] eTierData = sectionData[i].Split('_');
                        // The first field is the integer kit type, parsed the same way as the
                        // rank-up fields. The second field is handed to the kit's own LoadData.
                        eHealKitType eHealKitName = (eHealKitType)(Enum.Parse(typeof(eHealKitType), Convert.ToString((eHealKitType)Convert.ToInt32(eTierData[0]))));
                        OwnedHealReviveKit ownedHealKit = new OwnedHealReviveKit(eHealKitName);
                        ownedHealKit.LoadData(eTierData[1]);

                        if (!m_OwnedHealReviveKits.ContainsKey(ownedHealKit.m_eHealthKitType))
                        {
                            m_OwnedHealReviveKits.Add(ownedHealKit.m_eHealthKitType, ownedHealKit);
                        }
                        else
                        {
                            m_OwnedHealReviveKits[ownedHealKit.m_eHealthKitType] = ownedHealKit;
                        }
                    }
                }
            }

            //ENERGY REFILLS SECTION
            if (sections.Length > counter)
            {
                if (sections.Length > counter)
                {
                    section = sections[counter++];
                    if (!string.IsNullOrEmpty(section))
                    {
                        string[] sectionData = section.Split(';');
                        for (int i = 0; i < sectionData.Length; i++)
                        {
                            string[] eEnergyRefillsData = sectionData[i].Split('_');
                            eEnergyRefillsTypes eEnergyRefillsName = (eEnergyRefillsTypes)(Enum.Parse(typeof(eEnergyRefillsTypes), Convert.ToString((eEnergyRefillsTypes)Convert.ToInt32(eEnergyRefillsData[0]))));
                            eEnergyMode ePassedMode = eEnergyMode.DEFAULT;
                            // Only three-field entries carry a mode; two-field entries load with
                            // eEnergyMode.DEFAULT.
                            if (eEnergyRefillsData.Length == 3)
                            {
                                ePassedMode = (eEnergyMode)(Enum.Parse(typeof(eEnergyMode), Convert.ToString((eEnergyMode)Convert.ToInt32(eEnergyRefillsData[2]))));
                            }

                            OwnedEnergyRefills ownedRefill = new OwnedEnergyRefills(eEnergyRefillsName, ePassedMode);
                            ownedRefill.LoadData(eEnergyRefillsData[1]);

                            OwnedEnergyRefills refFound = null;
                            // A refill already held for the same type and mode gains the saved
                            // quantity instead of being replaced.
                            refFound = m_OwnedEnergyRefills.Find(x => x.m_eEnergyRefillsTypes == eEnergyRefillsName && x.m_eEnergyMode == ePassedMode);

                            if (refFound == null)
                            {
                                m_OwnedEnergyRefills.Add(ownedRefill);
                            }
                            else
                            {
                                refFound.m_quantity += ownedRefill.m_quantity;
                            }
                        }
                    }
                }
            }

            //GACHA INVENTORY
            if (sections.Length > counter)
            {
                if (sections.Length > counter)
                {
                    section = sections[counter++];
                    if (!string.IsNullOrEmpty(section))
                    {
                        string[] sectionData = section.Split(';');
                        for (int i = 0; i < sectionData.Length; i++)
                        {
                            string[] gachaData = sectionData[i].Split('_');
                            GachaType gachaType = (GachaType)(Enum.Parse(typeof(GachaType), Convert.ToString((GachaType)Convert.ToInt32(gachaData[0]))));

                            // A saved gacha replaces any held entry of the same type.
                            OwnedGacha ownedGacha = new OwnedGacha(gachaType);
                            ownedGacha.LoadData(gachaData[1]);

                            if (m_OwnedGachaInventory.ContainsKey(gachaType))
                                m_OwnedGachaInventory[gachaType] = ownedGacha;
                            else
                                m_OwnedGachaInventory.Add(gachaType, ownedGacha);
                        }
                    }
                }
            }

            //TIMED GACHA INVENTORY
            if (sections.Length > counter)
            {
                if (sections.Length > counter)
                {
                    section = sections[counter++];
                    if (!string.IsNullOrEmpty(section))
                    {
                        string[] sectionData = section.Split(';');
                        for (int i = 0; i < sectionData.Length; i++)
                        {
                            string[] gachaData = sectionData[i].Split('_');
                            GachaType gachaType = (GachaType)(Enum.Parse(typeof(GachaType), Convert.ToString((GachaType)Convert.ToInt32(gachaData[0]))));

                            // Timed gacha data loads only into timed entries that already exist.
                            // Saved types that are not present are dropped.
                            if (m_TimedGachaInventory.ContainsKey(gachaType))
                                m_TimedGachaInventory[gachaType].LoadData(gachaData[1]);
                        }
                    }
                }
            }

            //BOOST INVENTORY
            if (sections.Length > counter)
            {
                if (sections.Length > counter)
                {
                    section = sections[counter++];
                    if (!string.IsNullOrEmpty(section))
                    {
                        string[] sectionData = section.Split(';');
                        for (int i = 0; i < sectionData.Length; i++)
                        {
                            // The boost ID comes from the packed text itself, and that ID becomes
                            // the dictionary key.
                            OwnedBoostInfo ownedBoostInfo = new OwnedBoostInfo();
                            ownedBoostInfo.LoadData(sectionData[i]);

                            if (!m_OwnedBoostCollection.ContainsKey(ownedBoostInfo.m_eBoostID))
                            {
                                m_OwnedBoostCollection.Add(ownedBoostInfo.m_eBoostID, ownedBoostInfo);
                            }
                            else
                            {
                                m_OwnedBoostCollection[ownedBoostInfo.m_eBoostID] = ownedBoostInfo;
                            }
                        }
                    }
                }
            }

            //EQUIPPED BOOSTS
            if (sections.Length > counter)
            {
                // Slots are read by position in HP, ATK, SUPER, XP order. A slot written as "NA"
                // leaves whatever that slot already holds.
                string[] sectionData = sections[counter++].Split(';');

                if (sectionData.Length > 0 && (!sectionData[0].Contains("NA")))
                {
                    OwnedBoostInfo hpBooost = new OwnedBoostInfo();
                    hpBooost.LoadData(sectionData[0]);
                    // Each loaded slot is a fresh OwnedBoostInfo, separate from the owned boost
                    // entries.
                    m_ActiveBoostCollection[eBoostType.HP_BOOST] = hpBooost;
                }

                if (sectionData.Length > 1 && (!sectionData[1].Contains("NA")))
                {
                    OwnedBoostInfo atkBooost = new OwnedBoostInfo();
                    atkBooost.LoadData(sectionData[1]);
                    m_ActiveBoostCollection[eBoostType.ATK_BOOST] = atkBooost;
                }

                if (sectionData.Length > 2 && (!sectionData[2].Contains("NA")))
                {
                    OwnedBoostInfo superBooost = new OwnedBoostInfo();
                    superBooost.LoadData(sectionData[2]);
                    m_ActiveBoostCollection[eBoostType.SUPER_BOOST] = superBooost;
                }

                if (sectionData.Length > 3 && (!sectionData[3].Contains("NA")))
                {
                    OwnedBoostInfo xpBooost = new OwnedBoostInfo();
                    xpBooost.LoadData(sectionData[3]);
                    m_ActiveBoostCollection[eBoostType.XP_BOOST] = xpBooost;
                }
            }

            //OVERDRIVE MAT SECTION
            if (sections.Length > counter)
            {
                section = sections[counter++];
                if (!string.IsNullOrEmpty(section))
                {
                    string[] sectionData = section.Split(';');
                    for (int i = 0; i < sectionData.Length; i++)
                    {

                        string[] eMatData = sectionData[i].Split('_');
                        eRarity eCharacterRarity = (eRarity)(Enum.Parse(typeof(eRarity), Convert.ToString((eRarity)Convert.ToInt32(eMatData[0]))));
                        eCharacterColors eCharacterColor = (eCharacterColors)(Enum.Parse(typeof(eCharacterColors), Convert.ToString((eCharacterColors)Convert.ToInt32(eMatData[1]))));

                        //if material does not exist in gamedata (any update after qaing could lead to file equipment change)
                        if (GameManager.Instance.MyWareHouse.ODMatCollection.GetOverDriveMaterialCopy(eCharacterRarity, eCharacterColor) == null)
                            continue;

                        // An entry is kept only when the warehouse still has a material for that
                        // rarity and colour; others are dropped without error.
                        OwnedOverDriveMaterial ownOverDriveMat = new OwnedOverDriveMaterial(eCharacterRarity, eCharacterColor);
                        ownOverDriveMat.LoadData(eMatData[2]);

                        string key = eCharacterRarity.ToString() + "_" + eCharacterColor.ToString();
                        if (!OwnedOverDriveMaterial.ContainsKey(key))
                        {
                            OwnedOverDriveMaterial.Add(key, ownOverDriveMat);
                        }
                        else
                        {
                            OwnedOverDriveMaterial[key] = ownOverDriveMat;
                        }
                    }
                }
            }

            //SMASH SKILL MAT SECTION
            if (sections.Length > counter)
            {
                section = sections[counter++];
                if (!string.IsNullOrEmpty(section))
                {
                    string[] sectionData = section.Split(';');
                    for (int i = 0; i < sectionData.Length; i++)
                    {
                        string[] eMatData = sectionData[i].Split('_');
                        // Rarity and colour are parsed from integers as in the overdrive section,
                        // and the key is rebuilt from their names.
                        eRarity eCharacterRarity = (eRarity)(Enum.Parse(typeof(eRarity), Convert.ToString((eRarity)Convert.ToInt32(eMatData[0]))));
                        eCharacterColors eCharacterColor = (eCharacterColors)(Enum.Parse(typeof(eCharacterColors), Convert.ToString((eCharacterColors)Convert.ToInt32(eMatData[1]))));
                        OwnedSmashingSkillMaterial ownSmashingSkillMat = new OwnedSmashingSkillMaterial(eCharacterRarity, eCharacterColor);
                        ownSmashingSkillMat.LoadData(eMatData[2]);

                        string key = eCharacterRarity.ToString() + "_" + eCharacterColor.ToString();
                        if (!OwnedSmashingSkillMaterial.ContainsKey(key))
                        {
                            OwnedSmashingSkillMaterial.Add(key, ownSmashingSkillMat);
                        }
                        else
                        {
                            OwnedSmashingSkillMaterial[key] = ownSmashingSkillMat;
                        }
                    }
                }
            }

            //STYLE SKILL MAT SECTION
            if (sections.Length > counter)
            {
                section = sections[counter++];
                if (!string.IsNullOrEmpty(section))
                {
                    string[] sectionData = section.Split(';');
                    for (int i = 0; i < sectionData.Length; i++)
                    {
                        string[] eMatData = sectionData[i].Split('_');
                        // Rarity and colour are parsed from integers as in the overdrive section,
                        // and the key is rebuilt from their names.
                        eRarity eCharacterRarity = (eRarity)(Enum.Parse(typeof(eRarity), Convert.ToString((eRarity)Convert.ToInt32(eMatData[0]))));
                        eCharacterColors eCharacterColor = (eCharacterColors)(Enum.Parse(typeof(eCharacterColors), Convert.ToString((eCharacterColors)Convert.ToInt32(eMatData[1]))));
                        OwnedStyleSkillMaterial ownStyleSkillMat = new OwnedStyleSkillMaterial(eCharacterRarity, eCharacterColor);
                        ownStyleSkillMat.LoadData(eMatData[2]);

                        string key = eCharacterRarity.ToString() + "_" + eCharacterColor.ToString();
                        if (!this.OwnedStyleSkillMaterial.ContainsKey(key))
                        {
                            this.OwnedStyleSkillMaterial.Add(key, ownStyleSkillMat);
                        }
                        else
                        {
                            this.OwnedStyleSkillMaterial[key] = ownStyleSkillMat;
                        }
                    }
                }
            }

            //ALLIANCE HEAL-REVIVE SECTION
            if (sections.Length > counter)
            {
                section = sections[counter++];
                if (!string.IsNullOrEmpty(section))
                {
                    string[] sectionData = section.Split(';');
                    for (int i = 0; i < sectionData.Length; i++)
                    {
                        string[] eTierData = sectionData[i].Split('_');
                        // The integer alliance kit type is parsed like the personal heal kits, and
                        // an existing entry of the same type is replaced.
                        eAllianceHealKitType eAllianceHealKitName = (eAllianceHealKitType)(Enum.Parse(typeof(eAllianceHealKitType), Convert.ToString((eAllianceHealKitType)Convert.ToInt32(eTierData[0]))));
                        AllianceOwnedHealReviveKit ownedHealKit = new AllianceOwnedHealReviveKit(eAllianceHealKitName);
                        ownedHealKit.LoadData(eTierData[1]);

                        if (!m_AllianceOwnedHealReviveKits.ContainsKey(ownedHealKit.m_eAllianceHealthKitType))
                        {
                            m_AllianceOwnedHealReviveKits.Add(ownedHealKit.m_eAllianceHealthKitType, ownedHealKit);
                        }
                        else
                        {
                            m_AllianceOwnedHealReviveKits[ownedHealKit.m_eAllianceHealthKitType] = ownedHealKit;
                        }
                    }
                }
            }

            //STEAL SKILL MAT SECTION
            if (sections.Length > counter)
            {
                section = sections[counter++];
                if (!string.IsNullOrEmpty(section))
                {
                    string[] sectionData = section.Split(';');
                    for (int i = 0; i < sectionData.Length; i++)
                    {
                        string[] eMatData = sectionData[i].Split('_');
                        // Rarity and colour are parsed from integers as in the overdrive section,
                        // and the key is rebuilt from their names.
                        eRarity eCharacterRarity = (eRarity)(Enum.Parse(typeof(eRarity), Convert.ToString((eRarity)Convert.ToInt32(eMatData[0]))));
                        eCharacterColors eCharacterColor = (eCharacterColors)(Enum.Parse(typeof(eCharacterColors), Convert.ToString((eCharacterColors)Convert.ToInt32(eMatData[1]))));
                        OwnedStealSkillMaterial ownStealSkillMat = new OwnedStealSkillMaterial(eCharacterRarity, eCharacterColor);
                        ownStealSkillMat.LoadData(eMatData[2]);

                        string key = eCharacterRarity.ToString() + "_" + eCharacterColor.ToString();
                        if (!this.OwnedStealSkillMaterial.ContainsKey(key))
                        {
                            this.OwnedStealSkillMaterial.Add(key, ownStealSkillMat);
                        }
                        else
                        {
                            this.OwnedStealSkillMaterial[key] = ownStealSkillMat;
                        }
                    }
                }
            }

            //AUTO WIN TICKETS SECTION
            if (sections.Length > counter)
            {
                section = sections[counter++];
                if (!string.IsNullOrEmpty(section))
                {
                    string[] sectionData = section.Split(';');
                    for (int i = 0; i < sectionData.Length; i++)
                    {
                        string[] eAutoWinData = sectionData[i].Split('_');
                        // The difficulty comes from the first field and is also the dictionary
                        // key, and an existing entry is replaced.
                        eEpisodeDifficulty eDifficultyType = (eEpisodeDifficulty)(Enum.Parse(typeof(eEpisodeDifficulty), Convert.ToString((eEpisodeDifficulty)Convert.ToInt32(eAutoWinData[0]))));
                        OwnedAutoWinTicket ownedAutoWinTicket = new OwnedAutoWinTicket(eDifficultyType);
                        ownedAutoWinTicket.LoadData(eAutoWinData[1]);

                        if (!OwnedAutoWinTicket.ContainsKey(eDifficultyType))
                        {
                            OwnedAutoWinTicket.Add(eDifficultyType, ownedAutoWinTicket);
                        }
                        else
                        {
                            OwnedAutoWinTicket[eDifficultyType] = ownedAutoWinTicket;
                        }
                    }
                }
            }

            //CHAR OUTFIT INVENTORY SECTION
            if (sections.Length > counter)
            {

                section = sections[counter++];
                if (!string.IsNullOrEmpty(section))
                {
                    string[] sectionData = section.Split(';');
                    for (int i = 0; i < sectionData.Length; i++)
                    {
                        string[] outFitData = sectionData[i].Split('_');
                        // Outfit IDs are cast directly from the trimmed integer, unlike the
                        // Enum.Parse path used above. Both fields are trimmed, so surrounding
                        // whitespace is tolerated.
                        eCharOutFitIDs eOutfitType = (eCharOutFitIDs)Convert.ToInt32((outFitData[0].Trim()));
                        OwnedCharOutfit ownedOutfit = new OwnedCharOutfit(eOutfitType);
                        ownedOutfit.LoadData(outFitData[1].Trim());

                        if (!OwnedOutfits.ContainsKey(eOutfitType))
                        {
                            OwnedOutfits.Add(eOutfitType, ownedOutfit);
                        }
                        else
                        {
                            OwnedOutfits[eOutfitType] = ownedOutfit;
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region BUG FIXES
    /// <summary>
    /// 0.52 patch: Fix for Super users who had the leveling glitch where they end up with more LU Mats than
    /// the max allowed
    /// </summary>
    public void ValidateLevelUpMaterial()
    {
        // Trims level-up units to the cap for each tier and colour. For tier casts 1 to 5 and
        // colour casts 0 to 6, matching elements are collected into removeList up to that
        // combination's m_maxQty, and the list is then rebuilt from removeList alone. For example,
        // 12 elements under a cap of 10 keep the first 10.
        if (OwnedLevelUpMaterial == null) return;
        if (OwnedLevelUpMaterial != null && OwnedLevelUpMaterial.Count == 0) return;

        List<OwnedLevelUpMaterial> removeList = new List<OwnedLevelUpMaterial>();

        // Elements whose tier or colour falls outside these loop ranges are not collected, so they
        // are dropped when the list is rebuilt.
        for (int i = 1; i < 6; i++)
        {
            for(int j=0;j<7;j++)
            {
                List<OwnedLevelUpMaterial> tmpList= OwnedLevelUpMaterial.FindAll(x => x.m_LevelUpMaterial.m_tier == (eTierType)i && x.m_LevelUpMaterial.m_color == (eCharacterColors)j);
                // The cap for each combination is read from the warehouse's level-up collection.
                int max = (int)GameManager.Instance.MyWareHouse.MyLevelUpCollection.GetLevelUpMaterial((eTierType)i, (eCharacterColors)j).m_maxQty;
                if (tmpList!=null && tmpList.Count>0)
                {
                    if(tmpList.Count>max)
                    {
                        // Take keeps the first max elements in list order.
                        removeList.AddRange(tmpList.Take(max));
                    }
                    else
                    {
                        removeList.AddRange(tmpList);
                    }
                }
            }
        }
        // Nothing is rebuilt when no element was collected, so a list holding only out-of-range
        // elements stays as it is.
        if (removeList.Count>0)
        {
            // Clear and AddRange act on the same list object, so references obtained through
            // OwnedLevelUpMaterial see the trimmed contents.
            OwnedLevelUpMaterial.Clear();
            OwnedLevelUpMaterial.AddRange(removeList);
        }
    }
    #endregion
    #endregion
}
