/*
 * Keeps a list of reward items as a Unity asset and exchanges it with a JSON text file at one
 * fixed CDN path, through a private wrapper class. Initialize loads that file first, then builds
 * each item's key, then starts icon downloads for the items whose icon is reported as being on the
 * server. GetEllaRexRwdItem finds an item by its ID. Save writes the current list to the same path
 * and refreshes the matching project asset.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalreLia.Utilities;
using System;

[Serializable]
public class EllaRexRwdCollection : ScriptableObject {

    #region Data Members
    [Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
    [SerializeField]
    private List<EllaRexRwdItem> m_EllaRexRwdItemCollection;

    /// <summary>
    /// Save and Load both pass this type to the JSON helper, so its field name has to match the
    /// field in the text file.
    /// </summary>
    [Serializable]
    private class EllaRexRwdCollectionWrapper
    {
        [SerializeField]
        public List<EllaRexRwdItem> m_EllaRexRwdItemCollection = new List<EllaRexRwdItem>();
    }
    #endregion

    #region Utility Methods

    public List<EllaRexRwdItem> EllaRexRwdItemCollection
    {
        get { return m_EllaRexRwdItemCollection; }
        set { m_EllaRexRwdItemCollection = value; }
    }
    
    /// <summary>
    /// Only replaces a null list with an empty one; it loads no data.
    /// </summary>
    public void Init()
    {
        if(EllaRexRwdItemCollection == null)
        {
            EllaRexRwdItemCollection = new List<EllaRexRwdItem>();
        }
    }

    public void Initialize()
    {
        Load();
        // Load runs first because it may replace the list, and InitItem then builds keys on the
        // items that were loaded.
        for (int i = 0; i < m_EllaRexRwdItemCollection.Count; i++)
        {
            m_EllaRexRwdItemCollection[i].InitItem();
        }
        UpdateImagesFromServer();
    }
    /// <summary>
    /// Searches given reward id in {EllaRexRwdItemCollection}
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public EllaRexRwdItem GetEllaRexRwdItem(eEllaRexRwdID _id)
    {
        // Returns the first item with a matching ID, so any later item with the same ID is never
        // found. Returns null when nothing matches or the list is empty.
        foreach (EllaRexRwdItem item in EllaRexRwdItemCollection)
        {
            if (item.m_eItemID == _id)
            {
                return item;
            }
        }
        return null;
    }

    public void UpdateImagesFromServer()
    {
        for (int i =0; i < m_EllaRexRwdItemCollection.Count; i++)
        {
            if(m_EllaRexRwdItemCollection[i].isImageUploadedOnServer(m_EllaRexRwdItemCollection[i].m_Icon)){           
                    DownloadImageFromSerever(m_EllaRexRwdItemCollection[i]);
            }        
        }
    }
    void DownloadImageFromSerever(EllaRexRwdItem _item)
    {
        Debug.LogError("url of image need to downlaoded "+ _item.m_Icon);
        // The callback ignores its int argument and only logs; it does not change the item.
        RGImageUtil.DownloadImagesFromUrl(_item.m_Icon, delegate (int callBack)
        {
            Debug.LogError("Image downloaded :  " + _item.m_Icon);
        });
    }

    #endregion

    #region CDN Methods

    [ContextMenu("Save")]
    public void Save()
    {
        EllaRexRwdCollectionWrapper wrapperObject = new EllaRexRwdCollectionWrapper();
        wrapperObject.m_EllaRexRwdItemCollection = m_EllaRexRwdItemCollection;
        iCDNUnityJSON iCDN = new iCDNUnityJSON();
        // Save and Load share this relative path.
        iCDN.SetObject(wrapperObject, "ItemCollections/SponsoredEvents/EllaRexEvents/EllaRexRwdCollection.txt", typeof(EllaRexRwdCollectionWrapper));
        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/SponsoredEvents/EllaRexEvents/EllaRexRwdCollection.txt"));
    }

    [ContextMenu("Load")]
    void Load()
    {
        iCDNUnityJSON Json = new iCDNUnityJSON();
        EllaRexRwdCollectionWrapper wrapperObject = new EllaRexRwdCollectionWrapper();
        wrapperObject = (EllaRexRwdCollectionWrapper)Json.GetObject("ItemCollections/SponsoredEvents/EllaRexEvents/EllaRexRwdCollection.txt", typeof(EllaRexRwdCollectionWrapper));
        // When GetObject returns null, the list already on the asset is kept.
        if (wrapperObject != null)
        {
            m_EllaRexRwdItemCollection = wrapperObject.m_EllaRexRwdItemCollection;
        }
    }
    #endregion

}
