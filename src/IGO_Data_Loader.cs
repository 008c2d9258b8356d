/*
 * Keeps the list of in-game offer records as a Unity ScriptableObject and moves it to and from the
 * JSON text file Offers/ingame_offer_data.txt through iCDNUnityJSON, with the list wrapped in
 * IngameOfferItemWrapper on both sides. Init and the Load menu entry refresh the list from the
 * file, Save writes it back, and GetIngameOfferItem looks records up by offer id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class IngameOfferCollection : ScriptableObject
{
    public static string AssetPath = "Offers/";
    public List<IngameOfferItem> m_IngameOfferItemList;
    public IngameOfferCollection()
    {
        if (m_IngameOfferItemList == null)
        {
            m_IngameOfferItemList = new List<IngameOfferItem>();
        }
    }

    public void AddIngameOfferCollection()
    {
        IngameOfferItem IngameOfferItem = new IngameOfferItem();
        m_IngameOfferItemList.Add(IngameOfferItem);
    }

    public IngameOfferItem GetIngameOfferItem(eIngameOfferId a_eIngameOffer)
    {
        // Linear search; returns the first item whose m_OfferId equals the enum's integer value,
        // or null when none matches.
        IngameOfferItem IngameOfferItem = m_IngameOfferItemList.Find(
            delegate(IngameOfferItem obj)
            {
                return obj.m_OfferId == (int)a_eIngameOffer;
            }
        );
        if (IngameOfferItem != null)
        {
            return IngameOfferItem;
        }
        return null;
    }

    public void Init()
    {
        Load();
    }

    [ContextMenu("Save")]
    public void Save()
    {
        IngameOfferItemWrapper aWrapper = new IngameOfferItemWrapper();
        // The wrapper shares this list object rather than a copy.
        aWrapper.m_IngameOfferItemList = this.m_IngameOfferItemList;
        iCDNUnityJSON iCDNUnityJSON = new iCDNUnityJSON();
        // The type passed here is IngameOfferItemWrapper, matching the type Load reads the same
        // file as.
        iCDNUnityJSON.SetObject(aWrapper, AssetPath + "ingame_offer_data.txt", typeof(IngameOfferItemWrapper));
    }

    [ContextMenu("Load")]
    public void Load()
    {
        iCDNUnityJSON iCDNUnityJSON = new iCDNUnityJSON();
        IngameOfferItemWrapper aWrapper =
            (IngameOfferItemWrapper)iCDNUnityJSON.GetObject(IngameOfferCollection.AssetPath + "ingame_offer_data.txt", typeof(IngameOfferItemWrapper));
        if (aWrapper != null)
        {
            // Replaces the list only when the read succeeds; a null result leaves the current list
            // untouched.
            this.m_IngameOfferItemList = aWrapper.m_IngameOfferItemList;
        }
    }
}

[Serializable]
public class IngameOfferItemWrapper
{
    public List<IngameOfferItem> m_IngameOfferItemList;
}
