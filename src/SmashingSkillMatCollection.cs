/*
 * Keeps the list of SmashingSkillMaterial templates and mirrors it to a JSON text file through
 * iCDNUnityJSON, with Save and Load sharing one relative path. Initialize calls Load, which swaps
 * in the file's list and runs InitItem on each entry so its store key and pricing reference are
 * set before use. GetSmashingSkillsCopy looks up a template by rarity and colour and returns a
 * fresh copy. Save, reached from the inspector context menu, writes the list and refreshes the
 * matching project asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmashingSkillMatCollection : ScriptableObject
{
    [SerializeField][Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
    private List<SmashingSkillMaterial> m_SmashingSkillsCollection;
    public List<SmashingSkillMaterial> SmashingSkillsCollection { get { return m_SmashingSkillsCollection; } }
        
    /// <summary>
    /// Empty, so lookups depend on Load or the serialized asset having filled the list.
    /// </summary>
    public void Init()
    {

    }

    public void Initialize()
    {
        Load();
    }

    public SmashingSkillMaterial GetSmashingSkillsCopy(eRarity a_rarity, eCharacterColors a_color)
    {
        // The first match wins, and null comes back when no entry has both the rarity and the
        // colour.
        foreach(SmashingSkillMaterial mat in m_SmashingSkillsCollection)
        {
            if(mat.m_eRarity == a_rarity && mat.m_eWrestlerCat == a_color)
            {
                return new SmashingSkillMaterial(mat);
            }
        }
        return null;
    }


    [ContextMenu("Save")]
    public void Save()
    {
        SmashingSkillCollectionWrapper item = new SmashingSkillCollectionWrapper();

        item.m_SmashingSkillsCollection = m_SmashingSkillsCollection;

        iCDNUnityJSON data = new iCDNUnityJSON();

        data.SetObject(item, "ItemCollections/Skills/SmashingSkillsCollection.txt", typeof(SmashingSkillCollectionWrapper));

        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/Skills/SmashingSkillsCollection.txt"));
    }

    [ContextMenu("Load")]
    void Load()
    {
        iCDNUnityJSON data = new iCDNUnityJSON();
        // This wrapper is replaced by the GetObject result on the next line, and a null result
        // leaves the current list unchanged.
        SmashingSkillCollectionWrapper obj = new SmashingSkillCollectionWrapper();
        
        obj = (SmashingSkillCollectionWrapper)data.GetObject("ItemCollections/Skills/SmashingSkillsCollection.txt", typeof(SmashingSkillCollectionWrapper));

        if (obj != null)
        {
            m_SmashingSkillsCollection = obj.m_SmashingSkillsCollection;

            for(int i = 0; i < m_SmashingSkillsCollection.Count; i++)
            {
                m_SmashingSkillsCollection[i].InitItem();
            }
        }     
    }

    private class SmashingSkillCollectionWrapper
    {
        [SerializeField]
        public List<SmashingSkillMaterial> m_SmashingSkillsCollection = new List<SmashingSkillMaterial>();
    };
}
