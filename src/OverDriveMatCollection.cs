/*
 * Holds a serialized list of OverDriveMaterial templates and moves it to and from a JSON text file
 * through iCDNUnityJSON, with Save and Load using the same relative path. Initialize runs Load,
 * which replaces the list with the file's contents and calls InitItem on each entry so it builds
 * its item key and pricing reference. GetOverDriveMaterialCopy then searches that list by rarity
 * and colour and hands out a new copy rather than the stored template. Save, run from the
 * inspector context menu, wraps the list, writes it and refreshes the matching project asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverDriveMatCollection : ScriptableObject
{
    [SerializeField][Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
    private List<OverDriveMaterial> m_ODMatCollection;
    public List<OverDriveMaterial> ODMatCollection { get { return m_ODMatCollection; } }

    public void Init()
    {
        // An empty list is created only when none exists, so a list filled in the inspector or by
        // Load is kept.
        if (m_ODMatCollection == null)
        {
            m_ODMatCollection = new List<OverDriveMaterial>();
        }
    }

    public void Initialize()
    {
        Load();
    }

    public OverDriveMaterial GetOverDriveMaterialCopy(eRarity a_rarity, eCharacterColors a_color)
    {
        // The first entry matching both rarity and colour wins, so a later duplicate pair is never
        // reached, and null comes back when nothing matches.
        foreach(OverDriveMaterial mat in m_ODMatCollection)
        {
            if(mat.m_eRarity == a_rarity && mat.m_eWrestlerCat == a_color)
            {
                return new OverDriveMaterial(mat);
            }
        }
        return null;
    }

    [ContextMenu("Save")]
    public void Save()
    {
        ODCollectionWrapper item = new ODCollectionWrapper();

        item.m_ODMatCollection = m_ODMatCollection;

        iCDNUnityJSON data = new iCDNUnityJSON();

        data.SetObject(item, "ItemCollections/OverDriveMaterials/OverDriveCollection.txt", typeof(ODCollectionWrapper));

        // The CDN-relative path is turned into a project path so the file just written is
        // refreshed as an asset.
        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/OverDriveMaterials/OverDriveCollection.txt"));
    }

    [ContextMenu("Load")]
    void Load()
    {
        iCDNUnityJSON data = new iCDNUnityJSON();
        ODCollectionWrapper obj = new ODCollectionWrapper();
        
        obj = (ODCollectionWrapper)data.GetObject("ItemCollections/OverDriveMaterials/OverDriveCollection.txt", typeof(ODCollectionWrapper));

        if (obj != null)
        {
            // The loaded list replaces the current one outright, and a null result from GetObject
            // leaves the previous list in place.
            m_ODMatCollection = obj.m_ODMatCollection;

            for(int i = 0; i < m_ODMatCollection.Count; i++)
            {
                m_ODMatCollection[i].InitItem();
            }
        }     
    }

    private class ODCollectionWrapper
    {
        [SerializeField]
        public int m_MaxInventoryCount;
        [SerializeField]
        public List<OverDriveMaterial> m_ODMatCollection = new List<OverDriveMaterial>();
    };
}
