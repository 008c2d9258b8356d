/*
 * Loads the heal and revive kit definitions from a JSON file into an editor asset and indexes them
 * by kit type. Initialize runs Load, builds the type-to-kit dictionary from the list, then calls
 * InitItem on each kit. The dictionary is null until Init or Initialize runs, so
 * GetHealReviveKitRef needs one of them first. Static helpers classify a kit type by revive or
 * heal, solo or team, and tier 1 to 4. Save writes the list back to the same path that Load reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public enum eHealKitType
{
    /// <summary>
    /// NONE matches no case in the tier and revive switches, so it gets tier 0 and reports
    /// not-revive.
    /// </summary>
    NONE,

	// These are the new kits (NOT Kit_xx, but XX_Kit) such that pricing tool can use consistent naming conventions for every .eg HealKit_XX, HealKit_XXL, HealKit_3XL
	HEAL_KIT,
    HEAL_KIT_XL,
    HEAL_KIT_XXL,
    HEAL_KIT_3XL,

    REVIVE_KIT,
    REVIVE_KIT_XL,
    REVIVE_KIT_XXL,
    REVIVE_KIT_3XL,
    
    TEAM_HEAL_KIT,
    TEAM_HEAL_KIT_XL,
    TEAM_HEAL_KIT_XXL,
    TEAM_HEAL_KIT_3XL,
    
    TEAM_REVIVE_KIT,
    TEAM_REVIVE_KIT_XL,
    TEAM_REVIVE_KIT_XXL,
    TEAM_REVIVE_KIT_3XL
}

// --- The Collection is created for easier Json updates, such that we do not have to edit source files for changes. Please load Json file in Initiatlize() and save from this scriptable object
public class HealthReviveKitCollection : ScriptableObject
{	
	[Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
	public List<HealReviveKit> m_HealReviveList;
		
	/// <summary>
	/// Built from m_HealReviveList in Initialize and keyed by m_eHealReviveKitType, so there is one
	/// kit per type.
	/// </summary>
	private Dictionary<eHealKitType, HealReviveKit> m_HealReviveKitCollection;
	public Dictionary<eHealKitType, HealReviveKit> HealReviveKitCollection
    {
        get { return m_HealReviveKitCollection; }
    }

	private class HealReviveCollectionWrapper
	{
		public List<HealReviveKit> m_HealReviveList;
	}

	public void Init()
    {
        m_HealReviveList = new List<HealReviveKit>();
        // Resets both the list and the dictionary, leaving an empty asset that GetHealReviveKitRef
        // can search safely.
        m_HealReviveKitCollection = new Dictionary<eHealKitType, HealReviveKit>();
    }

    public void Initialize()
    {
		Load(); 

		// --- Convert the Json List into a dictionary for quick access
        m_HealReviveKitCollection = m_HealReviveList.ToDictionary(e => e.m_eHealReviveKitType, e => e);

        for (int i = 0; i < m_HealReviveList.Count;i++)	
        {
            m_HealReviveList[i].InitItem();
        }
    }

    // Get a ref from pool or First Match in Master
    public HealReviveKit GetHealReviveKitRef(eHealKitType type)
    {
        // Scans every entry and returns the first one whose kit type matches; it returns null when
        // the type is absent.
        foreach (KeyValuePair<eHealKitType, HealReviveKit> hr in m_HealReviveKitCollection)
        {
            if (hr.Value.m_eHealReviveKitType == type)
                return hr.Value;
        }
        
        return null;
    }

    public static List<eHealKitType> GetAllHealReviveKitTypes()
    {
        // note THe Enums need to be arranged in proper ORder
        List<eHealKitType> listTypes = new List<eHealKitType>();

        // The order is solo revive, team revive, solo heal, team heal, each from tier 1 to 4,
        // giving 16 types.
        listTypes.AddRange(GetReviveKitTypes(false));
        listTypes.AddRange(GetReviveKitTypes(true));

        listTypes.AddRange(GetHealKitTypes(false));
        listTypes.AddRange(GetHealKitTypes(true));

        return listTypes;
    }

    /// <summary>
    /// The team flag selects which set of four is returned, always in ascending tier order.
    /// </summary>
    public static List<eHealKitType> GetHealKitTypes(bool team)
    {
        List<eHealKitType> kitTypes = new List<eHealKitType>();
        if (!team)
        {
            kitTypes.Add(eHealKitType.HEAL_KIT);
            kitTypes.Add(eHealKitType.HEAL_KIT_XL);
            kitTypes.Add(eHealKitType.HEAL_KIT_XXL);
            kitTypes.Add(eHealKitType.HEAL_KIT_3XL);
        }
        else
        {
            kitTypes.Add(eHealKitType.TEAM_HEAL_KIT);
            kitTypes.Add(eHealKitType.TEAM_HEAL_KIT_XL);
            kitTypes.Add(eHealKitType.TEAM_HEAL_KIT_XXL);
            kitTypes.Add(eHealKitType.TEAM_HEAL_KIT_3XL);
        }
        return kitTypes;
    }

    /// <summary>
    /// The layout matches GetHealKitTypes: four types in ascending tier, solo or team chosen by the
    /// flag.
    /// </summary>
    public static List<eHealKitType> GetReviveKitTypes(bool team)
    {
        List<eHealKitType> kitTypes = new List<eHealKitType>();
        if (!team)
        {
            kitTypes.Add(eHealKitType.REVIVE_KIT);
            kitTypes.Add(eHealKitType.REVIVE_KIT_XL);
            kitTypes.Add(eHealKitType.REVIVE_KIT_XXL);
            kitTypes.Add(eHealKitType.REVIVE_KIT_3XL);
        }
        else {
            kitTypes.Add(eHealKitType.TEAM_REVIVE_KIT);
            kitTypes.Add(eHealKitType.TEAM_REVIVE_KIT_XL);
            kitTypes.Add(eHealKitType.TEAM_REVIVE_KIT_XXL);
            kitTypes.Add(eHealKitType.TEAM_REVIVE_KIT_3XL);
        }

        return kitTypes;
    }

    /// <summary>
    /// True only for the eight revive types, solo and team; heal types and NONE return false.
    /// </summary>
    public static bool GetHealKitRevive(eHealKitType type)
    {
        switch (type)
        {
            case eHealKitType.REVIVE_KIT:
            case eHealKitType.REVIVE_KIT_XL:
            case eHealKitType.REVIVE_KIT_XXL:
            case eHealKitType.REVIVE_KIT_3XL:
            case eHealKitType.TEAM_REVIVE_KIT:
            case eHealKitType.TEAM_REVIVE_KIT_XL:
            case eHealKitType.TEAM_REVIVE_KIT_XXL:
            case eHealKitType.TEAM_REVIVE_KIT_3XL:
                return true;

            default:
                return false;
        }        
    }

    /// <summary>
    /// Only the eight solo heal and revive types return false. Every other value, NONE included,
    /// falls to the default and returns true.
    /// </summary>
    public static bool GetHealKitTeam(eHealKitType type)
    {
        switch (type)
        {
            case eHealKitType.HEAL_KIT:
            case eHealKitType.HEAL_KIT_XL:
            case eHealKitType.HEAL_KIT_XXL:
            case eHealKitType.HEAL_KIT_3XL:
            case eHealKitType.REVIVE_KIT:
            case eHealKitType.REVIVE_KIT_XL:
            case eHealKitType.REVIVE_KIT_XXL:
            case eHealKitType.REVIVE_KIT_3XL:
                return false;

            default:
                return true;
        }
    }

    /// <summary>
    /// Every family shares the same tier ladder. For example, TEAM_REVIVE_KIT_XXL gives tier 3,
    /// GetHealKitTeam true and GetHealKitRevive true.
    /// </summary>
    public static int GetHealKitTier(eHealKitType type)
    {
        switch (type)
        {
            case eHealKitType.HEAL_KIT:
            case eHealKitType.REVIVE_KIT:
            case eHealKitType.TEAM_HEAL_KIT:
            case eHealKitType.TEAM_REVIVE_KIT:
                return 1;

            case eHealKitType.HEAL_KIT_XL:
            case eHealKitType.REVIVE_KIT_XL:
            case eHealKitType.TEAM_HEAL_KIT_XL:
            case eHealKitType.TEAM_REVIVE_KIT_XL:
                return 2;

            case eHealKitType.HEAL_KIT_XXL:
            case eHealKitType.REVIVE_KIT_XXL:
            case eHealKitType.TEAM_HEAL_KIT_XXL:
            case eHealKitType.TEAM_REVIVE_KIT_XXL:
                return 3;

            case eHealKitType.HEAL_KIT_3XL:
            case eHealKitType.REVIVE_KIT_3XL:
            case eHealKitType.TEAM_HEAL_KIT_3XL:
            case eHealKitType.TEAM_REVIVE_KIT_3XL:
                return 4;
        }

        // Values outside the sixteen sized kits, such as NONE, get tier 0.
        return 0;
    }

	[ContextMenu("Save")]
	public void Save()
	{
		HealReviveCollectionWrapper wrapper = new HealReviveCollectionWrapper();
		wrapper.m_HealReviveList = this.m_HealReviveList;
		
		iCDNUnityJSON json = new iCDNUnityJSON();
		// Writes to the same path that Load reads, then refreshes the project asset mapped from
		// that CDN path.
		json.SetObject(wrapper, "ItemCollections/HealReviveKits/HealReviveCollection.txt", typeof(HealReviveCollectionWrapper));
		Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/HealReviveKits/HealReviveCollection.txt"));	
	}
		
		[ContextMenu("Load")]
		void Load()
		{
			iCDNUnityJSON json = new iCDNUnityJSON();
			HealReviveCollectionWrapper wrapper = new HealReviveCollectionWrapper();

			wrapper = (HealReviveCollectionWrapper)json.GetObject("ItemCollections/HealReviveKits/HealReviveCollection.txt", typeof(HealReviveCollectionWrapper));

			// Only match and set if its found in the json			
			if (wrapper != null)
			{
				// The whole list is replaced, so entries present on the asset but absent from the
				// file are dropped.
				this.m_HealReviveList = wrapper.m_HealReviveList;
			}
		}
}
