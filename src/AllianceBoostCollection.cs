/*
 * Holds the catalog of alliance boost templates, loads it from a JSON text file through
 * iCDNUnityJSON and indexes it by ID. Initialize loads the list, builds the ID dictionary and then
 * calls InitItem on each entry. The lookup methods read only that dictionary, so Init or
 * Initialize must run before them. GetBoostCopyByKey turns a template into a new subclass instance
 * chosen by its type, while the static helpers classify IDs into tiers and classes without using
 * loaded data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class AllianceBoostCollection : ScriptableObject
{
    /// <summary>
    /// m_BoostList is the serialized template list, and the header text appears above it in the
    /// inspector.
    /// </summary>
    [Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
    public List<AllianceBoostBase> m_BoostList;

    /// <summary>
    /// The dictionary is built from m_BoostList and stays null until Init or Initialize runs.
    /// </summary>
    private Dictionary<eAllianceBoostID, AllianceBoostBase> m_BoostMapping;

    public Dictionary<eAllianceBoostID, AllianceBoostBase> BoostMapping
    {
        get { return m_BoostMapping; }
    }
    /// <summary>
    /// Starts with an empty list and dictionary and loads nothing, so lookups return NONE or null.
    /// </summary>
    public void Init()
    {
        m_BoostList = new List<AllianceBoostBase>();
        m_BoostMapping = new Dictionary<eAllianceBoostID, AllianceBoostBase>();
    }
    /// <summary>
    /// The order of steps matters. Load replaces m_BoostList before the dictionary is built from
    /// it. ToDictionary throws if two entries share an ID. InitItem runs last, on every entry. If
    /// Load gets no data, the current list is indexed instead.
    /// </summary>
    public void Initialize()
    {
        Load();
        m_BoostMapping = m_BoostList.ToDictionary(s => s.m_eAllianceBoostID, s => s);

        for (int i = 0; i < m_BoostList.Count; i++)
        {
            m_BoostList[i].InitItem();
        }
    }
    /// <summary>
    /// Returns NONE for an ID that is not in the dictionary.
    /// </summary>
    public eAllianceBoostType GetBoostTypeByKey(eAllianceBoostID a_Id)
    {
        if (m_BoostMapping.ContainsKey(a_Id))
            return m_BoostMapping[a_Id].m_eAllianceBoostType;
        return eAllianceBoostType.NONE;
    }
    /// <summary>
    /// Returns the shared template itself, not a copy, so changes to the result affect every later
    /// lookup; returns null for unknown IDs.
    /// </summary>
    public AllianceBoostBase GetBoostByKey(eAllianceBoostID a_Id)
    {
        if (m_BoostMapping.ContainsKey(a_Id))
            return (m_BoostMapping[a_Id]);
        return null;
    }
    /// <summary>
    /// Chooses the subclass from the template's type; for example, ALLIANCE_HP_BOOST builds an
    /// Alliance_HP_Boost through the copy constructor, with its own timer. Returns null when the ID
    /// is unknown or the type matches none of the four cases.
    /// </summary>
    public AllianceBoostBase GetBoostCopyByKey(eAllianceBoostID a_Id)
    {
        AllianceBoostBase copy = null;
        if (m_BoostMapping.ContainsKey(a_Id))
        {
            switch (m_BoostMapping[a_Id].m_eAllianceBoostType)
            {
                case eAllianceBoostType.ALLIANCE_HP_BOOST:
                    copy = new Alliance_HP_Boost(m_BoostMapping[a_Id]);
                    break;
                case eAllianceBoostType.ALLIANCE_ATK_BOOST:
                    copy = new Alliance_ATK_Boost(m_BoostMapping[a_Id]);
                    break;
                case eAllianceBoostType.ALLIANCE_SUPER_BOOST:
                    copy = new AllianceSuperBoost(m_BoostMapping[a_Id]);
                    break;
                case eAllianceBoostType.ALLIANCE_XP_BOOST:
                    copy = new Alliance_XP_Boost(m_BoostMapping[a_Id]);
                    break;
            }
        }
        return copy;
    }

    /// <summary>
    /// Returns tier 1 for classic boosts, 2 for XL boosts and 3 for the six class super boosts, and
    /// 0 for any other ID.
    /// </summary>
    public static int GetBoostTier(eAllianceBoostID id)
    {
        switch (id)
        {
            #region tier 1 boosts

            case eAllianceBoostID.ALLIANCE_XP_BOOST_1:
            case eAllianceBoostID.ALLIANCE_HP_BOOST_1:
            case eAllianceBoostID.ALLIANCE_ATK_BOOST_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_1:
                return (1);

            #endregion

            #region tier 2 boosts

            case eAllianceBoostID.ALLIANCE_XP_BOOST_XL_1:
            case eAllianceBoostID.ALLIANCE_HP_BOOST_XL_1:
            case eAllianceBoostID.ALLIANCE_ATK_BOOST_XL_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_XL_1:
                return (2);

            #endregion

            #region tier 3 boosts

            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_BRAWLER_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_WILDCARD_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_TECHNICAL_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_POWERHOUSE_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_HIGHFLYER_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_SHOWMAN_1:
                return (3);

                #endregion
        }
        return (0);        // invalid id
    }
    /// <summary>
    /// Numbers the class boosts BRAWLER 1, WILDCARD 2, TECHNICAL 3, POWERHOUSE 4, HIGHFLYER 5 and
    /// SHOWMAN 6, and returns 0 for every other ID.
    /// </summary>
    public static int GetBoostClass(eAllianceBoostID id)
    {
        switch (id)
        {
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_BRAWLER_1: return 1;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_HIGHFLYER_1: return 5;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_POWERHOUSE_1: return 4;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_SHOWMAN_1: return 6;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_TECHNICAL_1: return 3;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_WILDCARD_1: return 2;
        }

        return 0;   // invalid id
    }
    /// <summary>
    /// True for exactly the six class super boost IDs; AllianceBoostBase uses this to separate
    /// class boosts from all others.
    /// </summary>
    public static bool GetBoostClassType(eAllianceBoostID id)
    {
        switch (id)
        {
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_BRAWLER_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_WILDCARD_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_TECHNICAL_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_POWERHOUSE_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_HIGHFLYER_1:
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_SHOWMAN_1:
                return (true);
        }
        return false;   // invalid id
    }
    /// <summary>
    /// This editor action wraps the list, writes it to the boost collection path and then refreshes
    /// the project asset at the matching project path.
    /// </summary>
    [ContextMenu("Save")]
    public void Save()
    {
        AllianceBoostCollectionWrapper wrapper = new AllianceBoostCollectionWrapper();
        wrapper.m_AllianceBoostList = m_BoostList;
        iCDNUnityJSON CDNjsonLoader = new iCDNUnityJSON();
        CDNjsonLoader.SetObject(wrapper, "ItemCollections/Boosts/BoostCollection.txt", typeof(AllianceBoostCollectionWrapper));
        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/Boosts/BoostCollection.txt"));
    }
    /// <summary>
    /// Reads the wrapper from the same path that Save writes; a null result leaves m_BoostList as
    /// it was.
    /// </summary>
    [ContextMenu("Load")]
    private void Load()
    {
        iCDNUnityJSON CDNjsonLoader = new iCDNUnityJSON();
        AllianceBoostCollectionWrapper CollectionWrapper = new AllianceBoostCollectionWrapper();
        CollectionWrapper = (AllianceBoostCollectionWrapper)CDNjsonLoader.GetObject("ItemCollections/Boosts/BoostCollection.txt", typeof(AllianceBoostCollectionWrapper));
        if (CollectionWrapper != null)
        {
            m_BoostList = CollectionWrapper.m_AllianceBoostList;
        }
    }
    /// <summary>
    /// Provides a named list field as the root object, used by both Save and Load.
    /// </summary>
    private class AllianceBoostCollectionWrapper
    {
        [SerializeField]
        public List<AllianceBoostBase> m_AllianceBoostList;
    }
}
