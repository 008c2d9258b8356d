/*
 * A ScriptableObject holding the character outfit list, which Initialize fills from a JSON text
 * file read through iCDNUnityJSON and Save writes back to the same path. Loading and saving pass
 * the list inside a private wrapper type. After loading, each outfit gets InitItem so it builds
 * its store key and pricing reference. Lookups return either the stored outfit itself or, on
 * request, a new copy, and the rarity filter lets MAX in an outfit's rarity list match any rarity.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharOutFitCollection : ScriptableObject
{
    /// <summary>
    /// The wrapper is passed as one object to SetObject and GetObject, with its type given so the
    /// text can be read back into it.
    /// </summary>
    private class CharOutFitCollectionWrapper
    {
        [SerializeField]public List<CharOutfit> m_OutFitCollection = new List<CharOutfit>();
    }

    [SerializeField] public List<CharOutfit> m_CharOutFitCollection;

    [SerializeField][Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
    public int m_InventoryMaxCount = 3;

    public List<CharOutfit> MyOutfitCollection
    {
        get
        {
            return m_CharOutFitCollection;
        }
    }

    /// <summary>
    /// Only guarantees a non-null list; nothing is loaded here.
    /// </summary>
    public void Init()
    {
        if(m_CharOutFitCollection == null)
        {
            m_CharOutFitCollection = new List<CharOutfit>();
        }
    }

    public void Initialize()
    {
        Load();//Load Outfits
        Debug.Log("-----------------------------Char Outfit Collection Initialization-----------------------------" + m_CharOutFitCollection.Count);
    }

    /// <summary>
    /// Linear search that returns the first outfit whose ID matches, or null if none does; with
    /// a_Copy set, changes to the returned copy leave the stored entry untouched.
    /// </summary>
    public CharOutfit GetCharOutfitbyID(eCharOutFitIDs a_Id, bool a_Copy = false)
    {
        for (int i = 0; i < m_CharOutFitCollection.Count; i++)
        {
            if (m_CharOutFitCollection[i].m_eOutFitID == a_Id)
            {
                if (a_Copy)
                {
                    return new CharOutfit(m_CharOutFitCollection[i]);
                }
                else
                {
                    return m_CharOutFitCollection[i];
                }
            }
        }

        return null;
    }

    public List<CharOutfit> GetCharOutfitsFor(eCharacterNames a_name, eRarity a_rarity) 
    {
        // An outfit matches when the name is equal and its rarity list holds either a_rarity or
        // MAX, so an outfit listing MAX comes back for every rarity asked for.
        return m_CharOutFitCollection.FindAll(x => x.m_eCharName == a_name && (x.m_lstCharRarity.Contains(eRarity.MAX) || x.m_lstCharRarity.Contains(a_rarity)));
    }

    [ContextMenu("Save")]
    public void Save()
    {
        CharOutFitCollectionWrapper l_CharOutFitCollectionWrapper = new CharOutFitCollectionWrapper();
        // The wrapper refers to the same list object, not a copy.
        l_CharOutFitCollectionWrapper.m_OutFitCollection = m_CharOutFitCollection;

        iCDNUnityJSON l_UN = new iCDNUnityJSON();
        l_UN.SetObject(l_CharOutFitCollectionWrapper, "CharacterFiles/CharOutFits/CharOutFitCollection.txt",typeof(CharOutFitCollection.CharOutFitCollectionWrapper));
        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("CharacterFiles/CharOutFits/CharOutFitCollection.txt"));
    }

    [ContextMenu("Load")]
    void Load()
    {
        iCDNUnityJSON l_UN = new iCDNUnityJSON();
        CharOutFitCollectionWrapper l_CharOutFitCollectionWrapper = new CharOutFitCollectionWrapper();
        l_CharOutFitCollectionWrapper = (CharOutFitCollectionWrapper)l_UN.GetObject("CharacterFiles/CharOutFits/CharOutFitCollection.txt", typeof(CharOutFitCollection.CharOutFitCollectionWrapper));

        // When GetObject returns null, the list already on the asset is kept and still initialized
        // below.
        if (l_CharOutFitCollectionWrapper != null)
        {
            m_CharOutFitCollection = l_CharOutFitCollectionWrapper.m_OutFitCollection;
        }

        // InitItem has to run after the list is replaced, since each outfit's store key is built
        // from its category and ID.
        for (int i = 0; i < m_CharOutFitCollection.Count; i++)
        {
            m_CharOutFitCollection[i].InitItem();
        }
    }
}
