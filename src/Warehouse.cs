/*
 * Holds the game's static data collections, most of them Unity ScriptableObject assets, and runs
 * the alliance donation checks. The constructor fills most fields with empty placeholder objects,
 * so their getters return non-null objects before setup. Initialiaze then replaces them with
 * assets loaded from Resources and initializes each one. The reward, title offer, upgrade offer,
 * XP level-up, tiered country and alliance costing fields stay null until Initialiaze runs.
 * GetDonationRequestItems lists the items the current player qualifies to be asked for,
 * GetCanDonateRequestItem checks the donor cap and stock for one item, and RemoveItemFromInventory
 * takes that item out and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BriviTec;
using CodeStage.AntiCheat.ObscuredTypes;

public class Warehouse
{
    /// <summary>
    /// Rank configuration data. Initialiaze replaces the constructor's placeholder with an
    /// instantiated copy of the RankConfigCollection asset and initializes it straight away, before
    /// any other collection.
    /// </summary>
    CharRankConfigCollection m_CharRankConfigCollection;
    /// <summary>
    /// Master Collection of all the Character prefabs
    /// </summary>
    CharMasterCollection m_CharMasterCollection;
    /// <summary>
    /// This is the collection of all the cards and all the info about those cards
    /// </summary>
    CardCollection m_cardCollection;
    /// <summary>
    /// This is the collection of all the Black and White move relations for each character and the move catagories where each move relation should appear
    /// </summary>
    MoveRelation m_moveRelation;
    /// <summary>
    /// This is the collection of the player's currently selected deck
    /// </summary>
    PlayerDeck m_deckCollection;
    /// <summary>
    /// Master collection of all the pins and their relative characters
    /// </summary>
    PinCollection m_pinCollection;

    //The master collection of all the rank up materials
    RankUpCollection m_RankUpMaterialCollection;

    //The master collection of all the level up materials
    LevelUpCollection m_LevelUpmaterialCollection;

    //The master collection of Boosts 
    BoostCollection m_BoostCollection;

    //The master collection of Ally Boosts 
    AllianceBoostCollection m_AllianceBoostCollection;

    //The master collection of Heal and Revive Kits
    HealthReviveKitCollection m_HealthKitCollection;

    //The master collection of Alliance Heal and Revive Kits
    AllianceHealthReviveKitCollection m_AllianceHealthKitCollection;

    //The master collection of Energy Refills
    EnergyRefillsCollection m_EnergyRefillsCollection;

    /// <summary>
    /// Plain object created in the constructor and kept for the object's lifetime. Initialiaze only
    /// calls Initialize on it and never replaces it.
    /// </summary>
    GachaWarehouse m_GachaWarehouse;

    //The uniform collection of all the Bundle packs
    BundleCollection m_BundleCollection;

    //the collection of the Abilities
    AbilityCollection m_AbilityCollection;

    //The master collection of all the synergies in the game
    SynergyCollection m_synergyCollection;

    //Over Drive Info
    OverDriveRwdData m_OverDriveRwdData;

    /// <summary>
    /// Overdrive material collection, loaded from 13_ItemCollections/OverDriveMaterials and
    /// initialized in Initialiaze.
    /// </summary>
    OverDriveMatCollection m_ODMatCollection;

    //Smashing Skill Collection
    SmashingSkillMatCollection m_SmashingSkillsCollection;

    //Style Skill Collection
    StyleSkillMaterialCollection m_StyleSkillsCollection;

    //Steal Skill Collection
    StealSkillMaterialCollection m_StealSkillsCollection;

    //Rewards Pvetory
    PvERewardData m_StoryModeRewardData;

    //PvE Event Reward Pvetory
    PvEEventRewardData m_PvEEventRewardData;

    //PvP Reward Pvetory
    PvPRewardData m_PvP_1v1_RewardData;

    //PvP Tag Reward Pvetory
    PvPRewardData m_PvP_Tag_RewardData;

    /// <summary>
    /// Rivals reward data. It is null until Initialiaze loads it from Resources, because the
    /// constructor gives it no placeholder.
    /// </summary>
    PvPRivalsRewardData m_PvP_Rivals_RewardData;

    //Title Offer Reward Pvetory
    TitleOfferData m_Title_Match_OfferData;

    //Upgrade Offer Reward Pvetory
    UpgradeOfferData m_Upgrade_OfferData;

    //Xp LevelUp Reward Pvetory
    XpLevelUpRewardData m_XpLevelUp_RewardData;

    //Daily Offer Collection Pvetory
    DailyOfferCollection m_DailyOfferCollection;

    /// <summary>
    /// The constructor gives this a placeholder. Initialiaze replaces it only when the
    /// ENABLE_INGAME_OFFERS plugin variable is "1"; otherwise the empty, uninitialized instance
    /// stays.
    /// </summary>
    IngameOfferCollection m_IngameOfferCollection;

    //Tired Country Data Scriptable Object
    TieredCountry m_TieredCountry;

    //Auto Win Ticket Collections
    AutoWinTicketCollection m_AutoWinTicketCollection;

    /// <summary>
    /// Reward collection loaded from 13_ItemCollections/SponsoredEvents in Initialiaze. Before that
    /// call it is an empty CreateInstance placeholder.
    /// </summary>
    EllaRexRwdCollection m_EllaRexRwds;

    //Character Outfits
    CharOutFitCollection m_CharOutfits;

    /// <summary>
    /// Alliance battle group map costing data. It is null until Initialiaze loads it from
    /// 24_AllianceData.
    /// </summary>
    AllianceBattleGroupsCostingData m_AllianceBGMapsCosting;

    /// <summary>
    /// Creates placeholders so most getters return an object even before Initialiaze.
    /// ScriptableObject types need ScriptableObject.CreateInstance instead of new. The reward,
    /// title offer, upgrade offer, XP level-up, tiered country and alliance costing fields get no
    /// placeholder here.
    /// </summary>
    public Warehouse()
    {
        m_CharRankConfigCollection = ScriptableObject.CreateInstance<CharRankConfigCollection>();
        m_CharMasterCollection = ScriptableObject.CreateInstance<CharMasterCollection>();
        // These four are plain classes built with new. Initialiaze calls Initialize on the move
        // relation, deck and pin objects in place rather than reloading them. Nothing in this
        // class initializes the card collection.
        m_cardCollection = new CardCollection();
        m_moveRelation = new MoveRelation();
        m_deckCollection = new PlayerDeck();
        m_pinCollection = new PinCollection();
        m_RankUpMaterialCollection = ScriptableObject.CreateInstance<RankUpCollection>();
        m_LevelUpmaterialCollection = ScriptableObject.CreateInstance<LevelUpCollection>();
        m_BoostCollection = ScriptableObject.CreateInstance<BoostCollection>();
        m_AllianceBoostCollection = ScriptableObject.CreateInstance<AllianceBoostCollection>();
        m_HealthKitCollection = ScriptableObject.CreateInstance<HealthReviveKitCollection>();
        m_AllianceHealthKitCollection = ScriptableObject.CreateInstance<AllianceHealthReviveKitCollection>();
        m_EnergyRefillsCollection = ScriptableObject.CreateInstance<EnergyRefillsCollection>();
        m_GachaWarehouse = new GachaWarehouse();
        m_BundleCollection = ScriptableObject.CreateInstance<BundleCollection>();
        m_AbilityCollection = ScriptableObject.CreateInstance<AbilityCollection>();
        m_synergyCollection = ScriptableObject.CreateInstance<SynergyCollection>();
        m_OverDriveRwdData = ScriptableObject.CreateInstance<OverDriveRwdData>();
        m_ODMatCollection = ScriptableObject.CreateInstance<OverDriveMatCollection>();
        m_SmashingSkillsCollection = ScriptableObject.CreateInstance<SmashingSkillMatCollection>();
        m_StyleSkillsCollection = ScriptableObject.CreateInstance<StyleSkillMaterialCollection>();
        m_StealSkillsCollection = ScriptableObject.CreateInstance<StealSkillMaterialCollection>();
        // The daily and in-game offer placeholders are only replaced in Initialiaze when their
        // plugin flags equal "1". With a flag off, these empty instances are what the getters
        // return.
        m_DailyOfferCollection = ScriptableObject.CreateInstance<DailyOfferCollection>();
        m_IngameOfferCollection = ScriptableObject.CreateInstance<IngameOfferCollection>();
        
        m_AutoWinTicketCollection = ScriptableObject.CreateInstance<AutoWinTicketCollection>();
        m_EllaRexRwds = ScriptableObject.CreateInstance<EllaRexRwdCollection>();
        m_CharOutfits = ScriptableObject.CreateInstance<CharOutFitCollection>();
    }

    #region PROPERTIES

    /// <summary>
    /// Get the master collection of Character Config
    /// </summary>
    public CharRankConfigCollection AllRankConfigCollection
    {
        get { return m_CharRankConfigCollection; }
    }

    /// <summary>
    /// Get the master collection of Characters in the game
    /// </summary>
    public CharMasterCollection MyCharMasterCollection
    {
        get { return m_CharMasterCollection; }
    }

    /// <summary>
    /// Get the master collection of cards in the game
    /// </summary>
    public CardCollection MyCardCollection
    {
        get { return m_cardCollection; }
    }

    /// <summary>
    /// Get Character's Move Relation Master Collection
    /// </summary>
    public MoveRelation MyMoveRelation
    {
        get { return m_moveRelation; }
    }

    /// <summary>
    /// Get Player Deck
    /// </summary>
    public PlayerDeck MyDeckCollection
    {
        get { return m_deckCollection; }
    }

    /// <summary>
    /// Get Pin Collection
    /// </summary>
    public PinCollection MyPinCollection
    {
        get { return m_pinCollection; }
    }

    /// <summary>
    /// Get Rank Up Material Collection
    /// </summary>
    public RankUpCollection MyRankUpMatCollection
    {
        get { return m_RankUpMaterialCollection; }
    }

    /// <summary>
    /// Get Level Up Material Collection
    /// </summary>
    public LevelUpCollection MyLevelUpCollection
    {
        get { return m_LevelUpmaterialCollection; }
    }

    /// <summary>
    /// The master collection of Boosts
    /// </summary>
    public BoostCollection BoostMasterCollection
    {
        get { return m_BoostCollection; }
    }

    /// <summary>
    /// The master collection of Alliance Boosts
    /// </summary>
    public AllianceBoostCollection AllianceBoostMasterCollection
    {
        get { return m_AllianceBoostCollection; }
    }

    /// <summary>
    /// Heal and revive kit collection. This getter and the ones below return whatever the field
    /// holds at the time of the call. A reference taken before Initialiaze points to the empty
    /// placeholder, not to the loaded asset that replaces it.
    /// </summary>
    public HealthReviveKitCollection MyHealKitMasterCollection
    {
        get { return m_HealthKitCollection; }
    }

    public AllianceHealthReviveKitCollection MyAllianceHealKitMasterCollection
    {
        get { return m_AllianceHealthKitCollection; }
    }

    public EnergyRefillsCollection MyEnergyRefillsCollection
    {
        get { return m_EnergyRefillsCollection; }
    }

    /// <summary>
    /// The same GachaWarehouse object is returned both before and after Initialiaze, since it is
    /// never replaced.
    /// </summary>
    public GachaWarehouse MyGachaWarehouse
    {
        get { return m_GachaWarehouse; }
    }
    /// <summary>
    /// The master collection of Bundle packs
    /// </summary>
    public BundleCollection BundleCollection
    {
        get { return m_BundleCollection; }
    }

    public AbilityCollection MyAbilitiesCollection
    {
        get { return m_AbilityCollection; }
    }

    public SynergyCollection MySynergyCollection
    {
        get { return m_synergyCollection; }
    }

    public OverDriveRwdData MyOverDriveRwdData
    {
        get { return m_OverDriveRwdData; }
    }

    public OverDriveMatCollection ODMatCollection
    {
        get { return m_ODMatCollection; }
    }

    public SmashingSkillMatCollection SmashingSkillsCollection
    {
        get { return m_SmashingSkillsCollection; }
    }

    public StyleSkillMaterialCollection StyleSkillsCollection
    {
        get { return m_StyleSkillsCollection; }
    }

    public StealSkillMaterialCollection StealSkillsCollection
    {
        get { return m_StealSkillsCollection; }
    }

    /// <summary>
    /// Get PvERewardData
    /// </summary>
    public PvERewardData MyStoryModeRewardData
    {
        // Null until Initialiaze has run.
        get { return m_StoryModeRewardData; }
    }

    /// <summary>
    /// Get PvEEventRewardData
    /// </summary>
    public PvEEventRewardData MyPvEEvntRewardData
    {
        get { return m_PvEEventRewardData; }
    }

    /// <summary>
    /// Get PvPRewardData
    /// </summary>
    public PvPRewardData MyPvP_1v1RewardData
    {
        get { return m_PvP_1v1_RewardData; }
    }

    /// <summary>
    /// Get PvPTagRewardData
    /// </summary>
    public PvPRewardData MyPvP_TagRewardData
    {
        get { return m_PvP_Tag_RewardData; }
    }

    public PvPRivalsRewardData MyPvP_RivalsRewardData
    {
        get { return m_PvP_Rivals_RewardData; }
    }

    /// <summary>
    /// Get TitleOfferData
    /// </summary>
    public TitleOfferData My_Title_Match_OfferData
    {
        get { return m_Title_Match_OfferData; }
    }

    /// <summary>
    /// Get UpgradeOfferData
    /// </summary>
    public UpgradeOfferData My_Upgrade_OfferData
    {
        get { return m_Upgrade_OfferData; }
    }

    /// <summary>
    /// Get XpLevelUpRewardData
    /// </summary>
    public XpLevelUpRewardData My_XpLevelUp_RewardData
    {
        get { return m_XpLevelUp_RewardData; }
    }

    //get the reference of the Daily Offer collection assets
    public DailyOfferCollection MyDailyOfferCollection { get { return m_DailyOfferCollection; } }

    public IngameOfferCollection MyIngameOfferCollection { get { return m_IngameOfferCollection; } }

    /// <summary>
    /// Null until Initialiaze has run. The constructor creates no placeholder for the tiered
    /// country data.
    /// </summary>
    public TieredCountry MyTieredCountry { get { return m_TieredCountry; } }

    public AutoWinTicketCollection MyAutoWinTicketCollection{get{return m_AutoWinTicketCollection;}}

    public EllaRexRwdCollection EllaRexRwds{get{return m_EllaRexRwds;}}

    public CharOutFitCollection CharOutFits{get{return m_CharOutfits;}}

    /// <summary>
    /// Null until Initialiaze loads the alliance costing asset.
    /// </summary>
    public AllianceBattleGroupsCostingData AllianceBGMapsCosting{get{return m_AllianceBGMapsCosting;}}
    #endregion

    /// <summary>
    /// Initialize all the collections
    /// </summary>
    public void Initialiaze()
    {
        // Each load follows the same pattern. Resources.Load fetches the asset by path and type,
        // Object.Instantiate makes a runtime copy, and the cast restores the concrete type. If the
        // asset is missing, Resources.Load returns null and Instantiate throws, so the rest of the
        // method does not run.
        m_CharRankConfigCollection = (CharRankConfigCollection)UnityEngine.Object.Instantiate(Resources.Load("08_CharacterDataAssets/CharacterStar/RankConfigCollection", typeof(CharRankConfigCollection)));
        // The rank config is initialized right after loading. Most other collections are loaded
        // first and initialized together further down.
        m_CharRankConfigCollection.Initialize();
        m_CharMasterCollection = (CharMasterCollection)UnityEngine.Object.Instantiate(Resources.Load("08_CharacterDataAssets/CharMasterCollection", typeof(CharMasterCollection)));
        m_AbilityCollection = (AbilityCollection)UnityEngine.Object.Instantiate(Resources.Load("08_CharacterDataAssets/CharacterAbilities/AbilitiesCollection", typeof(AbilityCollection)));
        // Unlike its neighbours, the synergy collection is not passed through Instantiate.
        // Initlialize therefore runs on the object Resources.Load returned, not on a separate
        // copy.
        m_synergyCollection = (SynergyCollection)Resources.Load("08_CharacterDataAssets/CharacterSynergies/SynergyCollection",typeof(SynergyCollection));
        m_OverDriveRwdData = (OverDriveRwdData)UnityEngine.Object.Instantiate(Resources.Load("08_CharacterDataAssets/OverDriveRewards/OverDriveRwdData", typeof(OverDriveRwdData)));
        m_ODMatCollection = (OverDriveMatCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/OverDriveMaterials/OverDriveMatCollection", typeof(OverDriveMatCollection)));
        m_SmashingSkillsCollection = (SmashingSkillMatCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/Skills/SmashingSkillsCollection", typeof(SmashingSkillMatCollection)));
        m_StyleSkillsCollection = (StyleSkillMaterialCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/Skills/StyleSkillsCollection", typeof(StyleSkillMaterialCollection)));
        m_StealSkillsCollection = (StealSkillMaterialCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/Skills/StealSkillsCollection", typeof(StealSkillMaterialCollection)));
        m_BundleCollection = (BundleCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/Bundle/BundlePackCollection", typeof(BundleCollection)));
        // This block initializes the collections loaded just above. Each field must already hold
        // its loaded asset here, or Initialize runs on the empty placeholder instead.
        m_AbilityCollection.Initialize();
        m_synergyCollection.Initlialize();
        m_OverDriveRwdData.Initialize();
        m_ODMatCollection.Initialize();
        m_SmashingSkillsCollection.Initialize();
        m_StyleSkillsCollection.Initialize();
        m_StealSkillsCollection.Initialize();
        m_CharMasterCollection.Initialize();
        // These three are the plain objects from the constructor, initialized in place.
        m_moveRelation.Initialize();
        m_deckCollection.Initialize();
        m_pinCollection.Initialize();
        // The level-up and rank-up materials, boosts, kits and energy refills are each loaded and
        // initialized as a pair.
        m_LevelUpmaterialCollection = (LevelUpCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/LevelUpMaterials/LevelUpCollection", typeof(LevelUpCollection)));
        m_LevelUpmaterialCollection.Initialize();
        m_RankUpMaterialCollection = (RankUpCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/RankUpMaterials/RankUpCollection", typeof(RankUpCollection)));
        m_RankUpMaterialCollection.Initialize();
        m_BoostCollection = (BoostCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/Boosts/BoostCollection", typeof(BoostCollection)));
        m_BoostCollection.Initialize();
        m_AllianceBoostCollection = (AllianceBoostCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/Boosts/AllianceBoostCollection", typeof(AllianceBoostCollection)));
        m_AllianceBoostCollection.Initialize();
        m_HealthKitCollection = (HealthReviveKitCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/HealReviveKits/HealReviveCollection", typeof(HealthReviveKitCollection)));
        m_HealthKitCollection.Initialize();
        m_AllianceHealthKitCollection = (AllianceHealthReviveKitCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/AllianceHealReviveKits/AllianceHealReviveCollection", typeof(AllianceHealthReviveKitCollection)));
        m_AllianceHealthKitCollection.Initialize();
        m_EnergyRefillsCollection = (EnergyRefillsCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/EnergyRefills/EnergyRefillsCollection", typeof(EnergyRefillsCollection)));
        m_EnergyRefillsCollection.Initialize();
        // The gacha warehouse and the bundle collection are set up last in this group. Bundles use
        // Init, not Initialize.
        m_GachaWarehouse.Initialize();
        m_BundleCollection.Init();

        // Offers are loaded only when the plugin variable is exactly the string "1". Any other
        // value, including a missing one, keeps the placeholder.
        if (ZalreLia.PluginsManager.GetVariableValue("ENABLE_DAILY_OFFERS") == "1")
        {
            m_DailyOfferCollection = (DailyOfferCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/Offers/DailyOffer", typeof(DailyOfferCollection)));
            m_DailyOfferCollection.Init();
        }

        if (ZalreLia.PluginsManager.GetVariableValue("ENABLE_INGAME_OFFERS") == "1")
        {
            m_IngameOfferCollection = (IngameOfferCollection)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/Offers/IngameOffer", typeof(IngameOfferCollection)));
            m_IngameOfferCollection.Init();
        }

        // The story and event reward data are used straight from Resources.Load with no
        // Instantiate copy. Load runs on that loaded object. A missing asset leaves null, and the
        // Load call then throws.
        m_StoryModeRewardData = (PvERewardData)(Resources.Load("13_ItemCollections/Rewards/StoryModeRewardCollection", typeof(PvERewardData)) as PvERewardData);
        m_StoryModeRewardData.Load();
        m_PvEEventRewardData = (PvEEventRewardData)(Resources.Load("13_ItemCollections/Rewards/PvEEventRewardCollection", typeof(PvEEventRewardData)) as PvEEventRewardData);
        m_PvEEventRewardData.Load();

        m_PvP_1v1_RewardData = (PvPRewardData)(Resources.Load("13_ItemCollections/Rewards/PVP_1v1_Rewards", typeof(PvPRewardData)) as PvPRewardData);
        // 1v1 and tag rewards share the PvPRewardData type. The enum passed to Load tells the two
        // assets apart.
        m_PvP_1v1_RewardData.Load(ePVPRewardsType.PVP_1v1_Rewards);
        m_PvP_Tag_RewardData = (PvPRewardData)(Resources.Load("13_ItemCollections/Rewards/PVP_Tag_Rewards", typeof(PvPRewardData)) as PvPRewardData);
        m_PvP_Tag_RewardData.Load(ePVPRewardsType.PVP_Tag_Rewards);
        // Rivals rewards have their own type, and their Load takes no argument.
        m_PvP_Rivals_RewardData = (PvPRivalsRewardData)(Resources.Load("13_ItemCollections/Rewards/PvPRivalsRewards", typeof(PvPRivalsRewardData)) as PvPRivalsRewardData);
        m_PvP_Rivals_RewardData.Load();

        // Title, upgrade and XP level-up data are instantiated copies that call Initialize before
        // Load, in that order for each asset.
        m_Title_Match_OfferData = (TitleOfferData)(UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/TitleOffer/TitleOfferRewards", typeof(TitleOfferData))) as TitleOfferData);
        m_Title_Match_OfferData.Initialize();
        m_Title_Match_OfferData.Load();

        m_Upgrade_OfferData = (UpgradeOfferData)(UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/UpgradeOffer/UpgradeOffer", typeof(UpgradeOfferData))) as UpgradeOfferData);
        m_Upgrade_OfferData.Initialize();
        m_Upgrade_OfferData.Load();

        m_XpLevelUp_RewardData = (XpLevelUpRewardData)(UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/Rewards/XpLevelUpRewards", typeof(XpLevelUpRewardData))) as XpLevelUpRewardData);
        m_XpLevelUp_RewardData.Initialize();
        m_XpLevelUp_RewardData.Load();

        // The tiered country asset is copied and set up with Init.
        m_TieredCountry = (TieredCountry)UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/StoreData/TieredCountry", typeof(TieredCountry)));
        m_TieredCountry.Init();

        // The auto-win tickets, sponsored event rewards, outfits and alliance costing data below
        // are each instantiated and then initialized.
        m_AutoWinTicketCollection = (AutoWinTicketCollection)(UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/VIPSystem/AutoWinTicketCollection", typeof(AutoWinTicketCollection))) as AutoWinTicketCollection);
        m_AutoWinTicketCollection.Initialize();

        m_EllaRexRwds = (EllaRexRwdCollection)(UnityEngine.Object.Instantiate(Resources.Load("13_ItemCollections/SponsoredEvents/EllaRexEvents/EllaRexRwdCollection", typeof(EllaRexRwdCollection)))as EllaRexRwdCollection);
        m_EllaRexRwds.Initialize();

        m_CharOutfits = (CharOutFitCollection)(UnityEngine.Object.Instantiate(Resources.Load("08_CharacterDataAssets/CharOutFits/CharOutFitCollection", typeof(CharOutFitCollection))) as CharOutFitCollection);
        m_CharOutfits.Initialize();

        m_AllianceBGMapsCosting = (AllianceBattleGroupsCostingData)(UnityEngine.Object.Instantiate(Resources.Load("24_AllianceData/AllianceBattleGroupsCostingData", typeof(AllianceBattleGroupsCostingData))) as AllianceBattleGroupsCostingData);
        m_AllianceBGMapsCosting.Initialize();
    }

    /// <summary>
    /// Builds the list of request items the local player qualifies for. For every entry in the
    /// alliance donation data, the entry's filter picks one player stat: XP level, total loyalty
    /// points or current XP. That stat is tested against the entry's min and max with
    /// Utility.ValueIsInBetweenInclusive. A matching entry adds all of its requested items. Items
    /// from several matching entries are all appended, so duplicates can appear.
    /// </summary>
    public List<RewardItem> GetDonationRequestItems()
    {
        List<RewardItem> donationRequestItems = new List<RewardItem>();
        // With no alliance panel instance or no donation data, the method returns an empty list
        // rather than null.
        if (PanelMenuAlliance.Instance != null)
        {
            DonationRequestDataWrapper myDonationReq = PanelMenuAlliance.Instance.DonationData;
            if (myDonationReq != null)
            {
                for (int i = 0; i < myDonationReq.ItemRequestData.Count; i++)
                {
                    // Filter values other than the three handled cases add nothing for that entry.
                    switch (myDonationReq.ItemRequestData[i].DonationFilter)
                    {
                        case eRequestFilter.LEVEL:
                            // The LEVEL filter compares the player's XP level against
                            // MinLevelRequired and MaxLevelRequired.
                            if (Utility.ValueIsInBetweenInclusive(GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel, myDonationReq.ItemRequestData[i].MinLevelRequired, myDonationReq.ItemRequestData[i].MaxLevelRequired))
                            {
                                for (int j = 0; j < myDonationReq.ItemRequestData[i].ItemRequests.Count; j++)
                                {
                                    donationRequestItems.Add(myDonationReq.ItemRequestData[i].ItemRequests[j].Item);
                                }
                            }
                            break;
                        // The TOTAL_LOYALTY filter compares the alliance member's total loyalty
                        // points against the loyalty bounds.
                        case eRequestFilter.TOTAL_LOYALTY:
                            if (Utility.ValueIsInBetweenInclusive(GameManager.Instance.MyPlayerData.AllianceMemberStats.GetTotalLoyaltyPoints, myDonationReq.ItemRequestData[i].MinLoyaltyRequired, myDonationReq.ItemRequestData[i].MaxLoyaltyRequired))
                            {
                                for (int j = 0; j < myDonationReq.ItemRequestData[i].ItemRequests.Count; j++)
                                {
                                    donationRequestItems.Add(myDonationReq.ItemRequestData[i].ItemRequests[j].Item);
                                }
                            }
                            break;
                        // The XP filter uses the raw current XP, not the level, against the XP
                        // bounds.
                        case eRequestFilter.XP:
                            if (Utility.ValueIsInBetweenInclusive(GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXp, myDonationReq.ItemRequestData[i].MinXPRequired, myDonationReq.ItemRequestData[i].MaxXPRequired))
                            {
                                for (int j = 0; j < myDonationReq.ItemRequestData[i].ItemRequests.Count; j++)
                                {
                                    donationRequestItems.Add(myDonationReq.ItemRequestData[i].ItemRequests[j].Item);
                                }
                            }
                            break;
                    }
                }
            }
        }
        // The list is new on each call, so callers can modify it freely.
        return donationRequestItems;
    }

    /// <summary>
    /// Decides whether the player may donate one unit of the item. The method first applies the
    /// per-role donation cap, then checks that the player holds the item in that category. Unlike
    /// GetDonationRequestItems, it reads PanelMenuAlliance.Instance.DonationData without null
    /// checks, so both must be present when it is called.
    /// </summary>
    public bool GetCanDonateRequestItem(ItemInfo item, int myDonationCount)
    {
        GameManager gm = GameManager.Instance;
        int maxCountPossibleToDonate = -1;
        // DonorFilter is indexed by the clan role's numeric value minus one. For example, a role
        // value of 1 reads DonorFilter[0] and a role value of 3 reads DonorFilter[2].
        maxCountPossibleToDonate = PanelMenuAlliance.Instance.DonationData.DonorConfig.DonorFilter[((int)BriviTecMultiplayer.Instance.CurrentPlayer.clanRole) - 1];
        // A negative cap skips the limit. Otherwise, donations already made at or above the cap
        // refuse further ones. With a cap of 2, a count of 1 continues to the stock check, while a
        // count of 2 returns false. A cap of 0 refuses every donation.
        if (maxCountPossibleToDonate >= 0)
        {
            if (myDonationCount >= maxCountPossibleToDonate)
            {
                return false;
            }
        }
        // Subtype1 and Subtype2 are cast to the enum that each category expects. Most categories
        // defer to a CanDonate method on the inventory.
        switch (item.Item)
        {
            case eItemCategory.CHARACTERS:
                // A character counts as donatable when the player owns that character at that
                // rarity.
                return gm.MyPlayerData.IsCharacterOwned((eCharacterNames)item.Subtype1, (eRarity)item.Subtype2);
            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateLevelUpMaterials((eTierType)item.Subtype1, (eCharacterColors)item.Subtype2);
            case eItemCategory.CHAR_RANKUP_MATERIAL:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateRankUpMaterials((eTierType)item.Subtype1, (eRankUpMaterialTypes)item.Subtype2);
            case eItemCategory.CURRENCY:
                // For currency, Subtype1 selects the wallet balance, and one unit is enough. For
                // example, a Gold balance of 1 passes and 0 fails.
                switch ((NorneRex.eCurrency)item.Subtype1)
                {
                    case NorneRex.eCurrency.Cash:
                        return gm.MyPlayerData.MyWallet.Cash >= 1;
                    case NorneRex.eCurrency.Gold:
                        return gm.MyPlayerData.MyWallet.Gold >= 1;
                    case NorneRex.eCurrency.Hustle:
                        return gm.MyPlayerData.MyWallet.Hustle >= 1;
                    case NorneRex.eCurrency.Stable:
                        return gm.MyPlayerData.MyWallet.Stable >= 1;
                }
                // A currency type outside these four breaks out of the switch and ends in the
                // false below.
                break;
            case eItemCategory.HEAL_REVIVE_KIT:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateHealReviveKitFromInventory((eHealKitType)item.Subtype1);
            case eItemCategory.BOOSTS:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateBoost((eBoostID)item.Subtype1);
            case eItemCategory.GACHA:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateGacha((GachaType)item.Subtype1);
            case eItemCategory.GACHA_SHARDS:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateGachaShards((GachaType)item.Subtype1);
            case eItemCategory.ENERGY_REFILLS:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateEnergyRefills((eEnergyRefillsTypes)item.Subtype1, (eEnergyMode)item.Subtype2);
            case eItemCategory.OVERDRIVE_MATERIAL:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateOverDriveMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
            case eItemCategory.SKILL_MATERIAL_SMASH:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateSmashingSkillsMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
            case eItemCategory.SKILL_MATERIAL_STYLE:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateStyleSkillMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
            case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateAllianceHealReviveKitFromInventory((eAllianceHealKitType)item.Subtype1);
            case eItemCategory.SKILL_MATERIAL_STEAL:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateStealSkillsMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
            case eItemCategory.AUTO_WIN_TICKET:
                return gm.MyPlayerData.MyPlayerInventory.CanDonateAutoWinTicket((eEpisodeDifficulty)item.Subtype1);
        }
        // Any category not handled above cannot be donated.
        return false;
    }

    /// <summary>
    /// Takes a donated item out of the player's holdings, matching the categories in
    /// GetCanDonateRequestItem. It does not re-check the cap or stock, so callers run
    /// GetCanDonateRequestItem first. It saves at the end even when the category matches no case
    /// and nothing was removed.
    /// </summary>
    public void RemoveItemFromInventory(ItemInfo item)
    {
        GameManager gm = GameManager.Instance;
        switch (item.Item)
        {
            case eItemCategory.CHARACTERS:
                // Characters go through the player data's ConsumeCharacter, not through the
                // inventory.
                gm.MyPlayerData.ConsumeCharacter((eCharacterNames)item.Subtype1, (eRarity)item.Subtype2);
                break;
            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                gm.MyPlayerData.MyPlayerInventory.RemoveLevelUpFromInventory((eTierType)item.Subtype1, (eCharacterColors)item.Subtype2);
                break;
            case eItemCategory.CHAR_RANKUP_MATERIAL:
                gm.MyPlayerData.MyPlayerInventory.RemoveRankUpFromInventory((eTierType)item.Subtype1, (eRankUpMaterialTypes)item.Subtype2);
                break;
            case eItemCategory.CURRENCY:
                NorneRex.eCurrency _currencyType = (NorneRex.eCurrency)item.Subtype1;
                // Currency is reduced by adding a negative amount. The reason string carries the
                // currency name, so Gold gives "Donated 1 Gold".
                gm.MyPlayerData.MyWallet.AddToCurrency(_currencyType, (ObscuredInt)(-1), "Donated 1 " + _currencyType.ToString(), 1);
                break;
            case eItemCategory.HEAL_REVIVE_KIT:
                // Heal and revive kits, boosts and alliance kits pass item.Quantity. The other
                // categories remove by type alone, with no quantity argument.
                gm.MyPlayerData.MyPlayerInventory.RemoveHealReviveKitFromInventory((eHealKitType)item.Subtype1, item.Quantity);
                break;
            case eItemCategory.BOOSTS:
                gm.MyPlayerData.MyPlayerInventory.RemoveBoost((eBoostID)item.Subtype1, item.Quantity);
                break;
            case eItemCategory.GACHA:
                gm.MyPlayerData.MyPlayerInventory.RemoveGacha((GachaType)item.Subtype1);
                break;
            case eItemCategory.GACHA_SHARDS:
                // Gacha shards pass a fixed -1 rather than item.Quantity.
                gm.MyPlayerData.MyPlayerInventory.RemoveGachaShards((GachaType)item.Subtype1, -1);
                break;
            case eItemCategory.ENERGY_REFILLS:
                gm.MyPlayerData.MyPlayerInventory.RemoveEnergyRefills((eEnergyRefillsTypes)item.Subtype1, (eEnergyMode)item.Subtype2);
                break;
            case eItemCategory.OVERDRIVE_MATERIAL:
                gm.MyPlayerData.MyPlayerInventory.RemoveOverDriveMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
                break;
            case eItemCategory.SKILL_MATERIAL_SMASH:
                gm.MyPlayerData.MyPlayerInventory.RemoveSmashingSkillsMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
                break;
            case eItemCategory.SKILL_MATERIAL_STYLE:
                gm.MyPlayerData.MyPlayerInventory.RemoveStyleSkillsMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
                break;
            case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                gm.MyPlayerData.MyPlayerInventory.RemoveAllianceHealReviveKitFromInventory((eAllianceHealKitType)item.Subtype1, item.Quantity);
                break;
            case eItemCategory.SKILL_MATERIAL_STEAL:
                gm.MyPlayerData.MyPlayerInventory.RemoveStealSkillsMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
                break;
            case eItemCategory.AUTO_WIN_TICKET:
                gm.MyPlayerData.MyPlayerInventory.RemoveAutoWinTicket((eEpisodeDifficulty)item.Subtype1);
                break;
        }
        // Saves right away, so the removal is stored before the method returns.
        GameManager.Instance.MySaveData.Save(false, false);
    }
}
