/*
 * Keeps the master list of SynergyData and a dictionary built from it, keyed by synergy ID, which
 * GetSynergy reads. Init or Initlialize must run before lookups, since GetSynergy returns null
 * until the dictionary exists. Save and Load move the list to and from
 * SynergyFiles/SynergyCollection.txt as JSON through iCDNUnityJSON.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Synergy collection.
/// </summary>
public class SynergyCollection : ScriptableObject {

	#region Properties

    [Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")] 
    [SerializeField] private List<SynergyData> m_SynergyList; 
    //-------------------------------------------------------------------
    // Convenient collection for allowing fast read access to the reference collection of SynergyData (do not alter these values, make a copy)
	private Dictionary<eSynergyID, SynergyData> m_CollectionSynergies;

	/// <summary>
	/// Returns the live dictionary, so its entries are the shared master objects.
	/// </summary>
	public Dictionary<eSynergyID, SynergyData> CollectionSynergies {
		get {
			return m_CollectionSynergies;
		}
	}
	#endregion Synergy Data Accessors/Mutators

	#region Initialization Methods
    public void Init()
    {
        if(m_SynergyList == null)
        {
            m_SynergyList = new List<SynergyData>();
        }

        if(m_CollectionSynergies == null)
        {
            m_CollectionSynergies = new Dictionary<eSynergyID, SynergyData>();
        }
        // ToDictionary replaces the instance created above and throws on a duplicate synergy ID.
        m_CollectionSynergies = m_SynergyList.ToDictionary((h) => h.m_eSynergyID,
                                                           (h) => h);
                                             

    }
	public void Initlialize(){

		//Load the raw JSON SynergyText


        Load();

        // If Load returned nothing, the dictionary is rebuilt from the list already held.
        m_CollectionSynergies = m_SynergyList.ToDictionary((h) => h.m_eSynergyID,
                                                           (h) => h);
	}
	#endregion

	/// <summary>
	/// An ID missing from the dictionary makes the indexer throw KeyNotFoundException; None or an
	/// unbuilt dictionary gives null.
	/// </summary>
	public SynergyData GetSynergy(eSynergyID a_eSynergyID, bool a_MakeCopy ){

		//Make sure collections are initialized
		if(m_CollectionSynergies == null ){
			return null;
		}

		if (a_eSynergyID == eSynergyID.None) {
			return null;
		}

		//Fetch the corresponding SynergyData from the master collection
		if (a_MakeCopy) {
			// A copy can be changed freely; the other branch returns the shared master entry.
			return new SynergyData( m_CollectionSynergies[a_eSynergyID] );
		} else {
			return m_CollectionSynergies [a_eSynergyID];
		}
	}

	#region CDN Methods



    [ContextMenu("Save")] 
    private void Save() {
        
        // Save Key Data as JSON object
        SynergyCollectionWrapper SynergyCollectionToSave = new SynergyCollectionWrapper();
        // The wrapper holds the same list reference, not a copy.
        SynergyCollectionToSave.m_SynergyList= m_SynergyList;

    iCDNUnityJSON myCDN = new iCDNUnityJSON();
        myCDN.SetObject(SynergyCollectionToSave, "SynergyFiles/SynergyCollection.txt", typeof(SynergyCollectionWrapper));

        Utility.RefreshAssetOnSave (Utility.GetProjectPathFromCDNPath("SynergyFiles/SynergyCollection.txt")); // Debug use 
    }

    /// <summary>
    /// Only the list is replaced here; the dictionary stays stale until Init or Initlialize
    /// rebuilds it.
    /// </summary>
    [ContextMenu("Load")] 
    private void Load() {

        iCDNUnityJSON myCDN = new iCDNUnityJSON();
        SynergyCollectionWrapper mySynergyCollectionLoaded = new SynergyCollectionWrapper();
        mySynergyCollectionLoaded = (SynergyCollectionWrapper)myCDN.GetObject("SynergyFiles/SynergyCollection.txt", typeof(SynergyCollectionWrapper));

        if (mySynergyCollectionLoaded != null)
        {
            m_SynergyList = mySynergyCollectionLoaded.m_SynergyList;
        }
    }

	/// <summary>
	/// Helper Class Definition
	/// </summary>
	class SynergyCollectionWrapper {
		public List<SynergyData> m_SynergyList; 
	}
	#endregion

}
