/*
 * Stores the steal skill material templates and syncs them with a JSON file through iCDNUnityJSON,
 * with Save and Load both using one relative path. Initialize runs Load, which replaces the list
 * with the file's entries and calls InitItem on each so keys and pricing references exist.
 * GetStealSkillsCopy returns a new copy of the first template matching the given rarity and
 * colour, or null. The public property named SmashingSkillsCollection returns this steal list.
 */
using UnityEngine;
using System.Collections.Generic;

public class StealSkillMaterialCollection : ScriptableObject
{
    [SerializeField][Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
    private List<StealSkillMaterial> m_StealSkillsCollection;
    public List<StealSkillMaterial> SmashingSkillsCollection { get { return m_StealSkillsCollection; } }
        
    /// <summary>
    /// Empty, so nothing sets up the list before Load or the serialized asset fills it.
    /// </summary>
    public void Init()
    {

    }

    public void Initialize()
    {
        Load();
    }

    public StealSkillMaterial GetStealSkillsCopy(eRarity a_rarity, eCharacterColors a_color)
    {
        foreach(StealSkillMaterial mat in m_StealSkillsCollection)
        {
            if(mat.m_eRarity == a_rarity && mat.m_eWrestlerCat == a_color)
            {
                return new StealSkillMaterial(mat);
            }
        }
        return null;
    }


    [ContextMenu("Save")]
    public void Save()
    {
        StealSkillCollectionWrapper item = new StealSkillCollectionWrapper();

        item.m_StealSkillsCollection = m_StealSkillsCollection;

        iCDNUnityJSON data = new iCDNUnityJSON();

        data.SetObject(item, "ItemCollections/Skills/StealSkillsCollection.txt", typeof(StealSkillCollectionWrapper));

        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/Skills/StealSkillsCollection.txt"));
    }

    [ContextMenu("Load")]
    void Load()
    {
        iCDNUnityJSON data = new iCDNUnityJSON();
        StealSkillCollectionWrapper obj = new StealSkillCollectionWrapper();
        
        obj = (StealSkillCollectionWrapper)data.GetObject("ItemCollections/Skills/StealSkillsCollection.txt", typeof(StealSkillCollectionWrapper));

        if (obj != null)
        {
            // The file's list replaces the current one outright, and each entry is then
            // initialized in list order.
            m_StealSkillsCollection = obj.m_StealSkillsCollection;

            for(int i = 0; i < m_StealSkillsCollection.Count; i++)
            {
                m_StealSkillsCollection[i].InitItem();
            }
        }     
    }

    private class StealSkillCollectionWrapper
    {
        [SerializeField]
        public List<StealSkillMaterial> m_StealSkillsCollection = new List<StealSkillMaterial>();
    };
}
