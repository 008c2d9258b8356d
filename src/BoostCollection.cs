using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// class handles data stream of Boosts in game and relay boost information
/// </summary>
public class BoostCollection : ScriptableObject {
	[Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
  /// <summary>
  /// This is to Store all the BoostBase data
  /// </summary>
	public List<BoostBase> m_BoostList;

	Dictionary<eBoostID, BoostBase> m_BoostMapping;
	public Dictionary<eBoostID, BoostBase> BoostMapping { get { return m_BoostMapping; } }

	/// <summary>
	/// This will initialize the boost collection
	/// </summary>
	public void Init()
	{
		//Initialize
		m_BoostList = new List<BoostBase>();
		m_BoostMapping = new Dictionary<eBoostID, BoostBase>();
	}

	/// <summary>
	/// This will initialize the boost collection
	/// </summary>
	public void Initialize()
	{
		// Load must run first so the mapping and InitItem calls see the list read from the content
		// file rather than the serialized one.
		Load();
		// Keys are boost IDs, so two entries in the loaded list with the same ID make ToDictionary
		// throw and leave the mapping unset.
		m_BoostMapping = m_BoostList.ToDictionary(s => s.m_eBoostID, s => s);
		// Every item is initialized only after the mapping is built, so InitItem can already look
		// up other boosts by key.
		for (int i = 0; i < m_BoostList.Count; ++i) {
			m_BoostList[i].InitItem();
		}
	}

  /// <summary>
  /// This function will get the type of the boost
  /// </summary>
  /// <param name="a_Id"></param>
  /// <returns></returns>
	public eBoostType GetBoostTypeByKey(eBoostID a_Id)
	{
		if (m_BoostMapping.ContainsKey(a_Id)) {
			return m_BoostMapping[a_Id].m_eBoostType;
		}
		return eBoostType.NONE;
	}

	/// <summary>
	/// This function get the boost by its ID
	/// </summary>
	/// <param name="a_Id"></param>
	/// <returns></returns>
	public BoostBase GetBoostByKey(eBoostID a_Id)
	{
		// Returns the shared catalogue instance; callers that change per-player state should use
		// GetBoostCopyByKey instead.
		if (m_BoostMapping.ContainsKey(a_Id)) {
			return m_BoostMapping[a_Id];
		}
		return null;
	}

	/// <summary>
	/// This function will return a copy of the relevant boost in the parameter ID
	/// </summary>
	/// <param name="a_Id"></param>
	/// <returns></returns>
	public BoostBase GetBoostCopyByKey(eBoostID a_Id)
	{
		// Stays null for unknown IDs and for any boost type without a case here, such as NONE.
		BoostBase retVal = null;
		if (m_BoostMapping.ContainsKey(a_Id)) {
			switch (m_BoostMapping[a_Id].m_eBoostType) {
			case eBoostType.HP_BOOST:
				retVal = new HP_Boost(m_BoostMapping[a_Id]);
				break;
			case eBoostType.ATK_BOOST:
				retVal = new ATK_Boost(m_BoostMapping[a_Id]);
				break;
			case eBoostType.SUPER_BOOST:
				retVal = new SuperBoost(m_BoostMapping[a_Id]);
				break;
            case eBoostType.XP_BOOST:
                retVal = new XP_Boost(m_BoostMapping[a_Id]);
                break;
			}
		}
		return retVal;
	}

    /// <summary>
    /// This will return the boost tier of the boost ID
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static int GetBoostTier(eBoostID id)
    {
        // Tier 1 is the base boosts, tier 2 the XL boosts, tier 3 the class super boosts; any
        // other ID gives 0.
        switch (id)
        {
            case eBoostID.XP_BOOST_1:
            case eBoostID.HP_BOOST_1:
            case eBoostID.ATK_BOOST_1:
            case eBoostID.SUPER_BOOST_1:
                return 1;
            case eBoostID.XP_BOOST_XL_1:
            case eBoostID.HP_BOOST_XL_1:
            case eBoostID.ATK_BOOST_XL_1:
            case eBoostID.SUPER_BOOST_XL_1:
                return 2;
            case eBoostID.SUPER_BOOST_BRAWLER_1:
            case eBoostID.SUPER_BOOST_WILDCARD_1:
            case eBoostID.SUPER_BOOST_TECHNICAL_1:
            case eBoostID.SUPER_BOOST_POWERHOUSE_1:
            case eBoostID.SUPER_BOOST_HIGHFLYER_1:
            case eBoostID.SUPER_BOOST_SHOWMAN_1:
                return 3;
        }

        return 0;
    }

	/// <summary>
	/// This will return boost class the boost ID
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public static int GetBoostClass(eBoostID id)
	{
		// Maps each class super boost to a number from 1 to 6; every other ID gives 0, so 0 means
		// no class.
		switch (id)
		{
		case eBoostID.SUPER_BOOST_BRAWLER_1:
			return 1;
		case eBoostID.SUPER_BOOST_HIGHFLYER_1:
			return 5;
		case eBoostID.SUPER_BOOST_POWERHOUSE_1:
			return 4;
		case eBoostID.SUPER_BOOST_SHOWMAN_1:
			return 6;
		case eBoostID.SUPER_BOOST_TECHNICAL_1:
			return 3;
		case eBoostID.SUPER_BOOST_WILDCARD_1:
			return 2;
		}

		return 0;
	}

    /// <summary>
    /// True exactly for the IDs that GetBoostClass maps to a non-zero class.
    /// </summary>
    public static bool GetBoostClassType(eBoostID id)
    {
        switch (id)
        {
            case eBoostID.SUPER_BOOST_BRAWLER_1:
            case eBoostID.SUPER_BOOST_WILDCARD_1:
            case eBoostID.SUPER_BOOST_TECHNICAL_1:
            case eBoostID.SUPER_BOOST_POWERHOUSE_1:
            case eBoostID.SUPER_BOOST_HIGHFLYER_1:
            case eBoostID.SUPER_BOOST_SHOWMAN_1:
                return true;
        }

        return false;
    }

	/// <summary>
	/// This function will call by export button to export the boost collection scriptable object as a JSON file to CDN
	/// </summary>
	[ContextMenu("Save")]
	public void Save()
	{
				// The list is wrapped so the JSON has an m_BoostList field, which Load expects
				// when reading the same path.
				BoostCollectionWrapper wrapper = new BoostCollectionWrapper();
				wrapper.m_BoostList = m_BoostList;

				iCDNUnityJSON saveJson = new iCDNUnityJSON();
				saveJson.SetObject(wrapper, "ItemCollections/Boosts/BoostCollection.txt", typeof(BoostCollectionWrapper));
				Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/Boosts/BoostCollection.txt"));

	}

	/// <summary>
	/// This function will call by import data button to import the JSON file from CDN to boost collection scriptable object
	/// </summary>
	[ContextMenu("Load")]
	void Load()
	{
			iCDNUnityJSON loadJson = new iCDNUnityJSON();
			BoostCollectionWrapper rewrapper = new BoostCollectionWrapper();
			rewrapper = (BoostCollectionWrapper)loadJson.GetObject("ItemCollections/Boosts/BoostCollection.txt", typeof(BoostCollectionWrapper));
			// A failed read keeps the current list untouched instead of clearing it.
			if (rewrapper != null)
			{
					m_BoostList = rewrapper.m_BoostList;
			}
	}

	private class BoostCollectionWrapper
	{
			[SerializeField]
			public List<BoostBase> m_BoostList;
	}
}
