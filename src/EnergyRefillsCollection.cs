/*
 * Keeps the energy refill items as an editor asset and in step with a JSON file at a fixed CDN
 * path. Save writes the list through a private wrapper type and then refreshes the matching
 * project asset. Load reads the same path and wrapper back. Initialize runs Load and then calls
 * InitItem on every entry, so GetEnergyRefillsRef lookups should come after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnergyRefillsCollection : ScriptableObject
{
    [Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
    public List<EnergyRefills> m_ListEnergyRefills;

    private class EnergyRefillsWrapper
    {
        /// <summary>
        /// Save and Load both pass this type to the JSON helper, so the file holds an object with
        /// this single list field rather than a bare list.
        /// </summary>
        public List<EnergyRefills> m_ListEnergyRefills;
    }

    public void Init()
    {
        m_ListEnergyRefills = new List<EnergyRefills>();
    }

    public void Initialize()
    {
        // If the file yields no wrapper, Load leaves the current list in place, and the entries
        // already on the asset are the ones initialized below.
        Load();

        for (int i = 0; i < m_ListEnergyRefills.Count; i++)
        {
            m_ListEnergyRefills[i].InitItem();
        }
    }

    public EnergyRefills GetEnergyRefillsRef(eEnergyRefillsTypes type, eEnergyMode mode)
    {
        // Linear search that returns the first entry matching both type and mode, or null when
        // none does.
        foreach (EnergyRefills er in m_ListEnergyRefills)
        {
            if (er.m_eEnergyRefillsTypes == type && er.m_eEnergyMode == mode)
                return er;
        }

        return null;
    }

    public static int GetEnergyRefillTier(eEnergyRefillsTypes type)
    {
        switch (type)
        {
            case eEnergyRefillsTypes.ENERGY_REFILLS_UNITS:
                return 1;

            case eEnergyRefillsTypes.ENERGY_REFILLS_MAX:
                return 2;
        }

        // Any type not matched above falls through to tier 0, so UNITS is 1, MAX is 2 and
        // everything else is 0.
        return 0;
    }

    [ContextMenu("Save")]
	public void Save()
	{
		EnergyRefillsWrapper wrapper = new EnergyRefillsWrapper();
		wrapper.m_ListEnergyRefills = this.m_ListEnergyRefills;
		
		iCDNUnityJSON json = new iCDNUnityJSON();
		// Save and Load must name the same path for a saved file to be read back.
		json.SetObject(wrapper, "ItemCollections/EnergyRefills/EnergyRefillsCollection.txt", typeof(EnergyRefillsWrapper));
		Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/EnergyRefills/EnergyRefillsCollection.txt"));	
	}

	[ContextMenu("Load")]
	void Load()
	{
		iCDNUnityJSON json = new iCDNUnityJSON();
		EnergyRefillsWrapper wrapper = new EnergyRefillsWrapper();

		wrapper = (EnergyRefillsWrapper)json.GetObject("ItemCollections/EnergyRefills/EnergyRefillsCollection.txt", typeof(EnergyRefillsWrapper));

		// Only match and set if its found in the json			
		if (wrapper != null)
		{
			this.m_ListEnergyRefills = wrapper.m_ListEnergyRefills;
		}
	}
}
