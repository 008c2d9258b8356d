/*
 * Holds the auto-win ticket templates, one per difficulty, and moves them between this asset and a
 * JSON text file through iCDNUnityJSON. Initialize calls Load, which replaces the list with the
 * file's contents when they parse. Load then runs InitItem on every ticket so each gets its item
 * key and pricing entry. Save hands the current list back under the same path.
 */
using System.Collections.Generic;

using UnityEngine;

public class AutoWinTicketCollection : ScriptableObject
{
	
	[SerializeField]
	[Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
	private List<AutoWinTicket> m_autoWinTicketCollection = null;
    private class AutoWinTicketCollectionWrapper
    {
        [SerializeField]
		public List<AutoWinTicket> m_autoWinTicketCollection = new List<AutoWinTicket>();
		
    }
	
	public List<AutoWinTicket> AutoWinTicketList{ get { return m_autoWinTicketCollection; } }
	
    public void Init()
    {
        if (m_autoWinTicketCollection == null)
            m_autoWinTicketCollection = new List<AutoWinTicket>();
    }

    public void Initialize()
    {
        Load();
    }

    public AutoWinTicket GetAutoWinTicket(eEpisodeDifficulty a_diffType)
    {
        // Linear scan: with duplicate difficulties the first entry wins, and no match returns
        // null.
        foreach (AutoWinTicket l_data in m_autoWinTicketCollection)
        {
            if (l_data.m_diffType == a_diffType)
            {
                return l_data;
            }
        }
        return null;
    }

    [ContextMenu("Save")]
    public void Save()
    {
        AutoWinTicketCollectionWrapper jsonData = new AutoWinTicketCollectionWrapper();
        // The wrapper holds a reference to this same list rather than a copy of it.
        jsonData.m_autoWinTicketCollection = m_autoWinTicketCollection;
        iCDNUnityJSON l_json = new iCDNUnityJSON();
		l_json.SetObject(jsonData, "ItemCollections/AutoWinTicket/AutoWinTicketCollection.txt", typeof(AutoWinTicketCollectionWrapper));
		Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/AutoWinTicket/AutoWinTicketCollection.txt"));
    }

    [ContextMenu("Load")]
    void Load()
    {
        iCDNUnityJSON l_json = new iCDNUnityJSON();
        AutoWinTicketCollectionWrapper l_dataJson = new AutoWinTicketCollectionWrapper();
        l_dataJson = (AutoWinTicketCollectionWrapper)l_json.GetObject("ItemCollections/AutoWinTicket/AutoWinTicketCollection.txt", typeof(AutoWinTicketCollectionWrapper));

        // A null result keeps the list already serialized in the asset.
        if (l_dataJson != null)
        {
			m_autoWinTicketCollection = l_dataJson.m_autoWinTicketCollection;
        }
		// Count is read even when nothing loaded, so the list must already be non-null, which Init
		// ensures.
		for(int i=0;i<m_autoWinTicketCollection.Count;i++)
		{
			m_autoWinTicketCollection[i].InitItem();
		}

    }

}
