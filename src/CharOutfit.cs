/*
 * A serializable store item for one character outfit, keyed by outfit ID and character name, with
 * a rarity list and display, icon and prefab strings. The copy constructor copies the outfit
 * fields and rarity list but takes its category from the base constructor, while CopyFrom also
 * copies the category and the cost fields. InitItem builds a key from the category and ID and asks
 * GameManager for the pricing entry, passing a callback that repeats the same lookup.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharOutfit : StoreItem
{
    //Primary Keys
    public eCharOutFitIDs m_eOutFitID;
    public eCharacterNames m_eCharName;

    //Other key information
    [Tooltip("Selecting NONE implies Char Rarity Independent OutFit")]
    public List<eRarity> m_lstCharRarity;
    public string m_strOutfitName;
    public string m_strOutfitDesc;
    public string m_strIcon;//icon image
    public string m_strPrefabName;

    //Constructor
    public CharOutfit() : base(eItemCategory.CHAR_OUTFIT)
    {
        m_lstCharRarity = new List<eRarity>();
    }

    public CharOutfit(CharOutfit a_outfit) : base(eItemCategory.CHAR_OUTFIT)
    {
        m_eCharName = a_outfit.m_eCharName;

        // A fresh list is built so the copy and the source never share one rarity list.
        m_lstCharRarity = new List<eRarity>();
        for (int i = 0; i < a_outfit.m_lstCharRarity.Count; i++)
        {
            this.m_lstCharRarity.Add(a_outfit.m_lstCharRarity[i]);
        }

        this.m_eOutFitID = a_outfit.m_eOutFitID;
        this.m_strOutfitName = a_outfit.m_strOutfitName;
        this.m_strOutfitDesc = a_outfit.m_strOutfitDesc;
        this.m_strIcon = a_outfit.m_strIcon;
        this.m_strPrefabName = a_outfit.m_strPrefabName;
    }

    public void CharacterNameCallBack(string a_value, int a_optional)
    {
        m_eCharName = Utility.ParseEnum<eCharacterNames>(eCharacterNames.MAX, a_value);
    }

    public void CopyFrom(CharOutfit a_outfit)
    {
        this.m_ItemCategory = a_outfit.m_ItemCategory;
        this.m_SellingCost = a_outfit.m_SellingCost;
        this.m_SellingCostType = a_outfit.m_SellingCostType;
        this.m_CostType = a_outfit.m_CostType;
        this.m_CostAmount = a_outfit.m_CostAmount;
        m_eCharName = a_outfit.m_eCharName;

        m_lstCharRarity = new List<eRarity>();
        // The null check lets a source with no rarity list produce an empty list instead of
        // throwing.
        for (int i = 0; a_outfit.m_lstCharRarity != null && i < a_outfit.m_lstCharRarity.Count; i++)
        {
            this.m_lstCharRarity.Add(a_outfit.m_lstCharRarity[i]);
        }

        this.m_eOutFitID = a_outfit.m_eOutFitID;
        this.m_strOutfitName = a_outfit.m_strOutfitName;
        this.m_strOutfitDesc = a_outfit.m_strOutfitDesc;
        this.m_strIcon = a_outfit.m_strIcon;
        this.m_strPrefabName = a_outfit.m_strPrefabName;
    }

    //Destructor
    ~CharOutfit()
    {
        m_lstCharRarity = null;
    }

    public override void InitItem()
    {
        // With the category set by the constructor, CHAR_OUTFIT lowercases to char_outfit, so the
        // key becomes char_outfit. followed by the outfit ID name.
        m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_eOutFitID.ToString();
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    void OnSetStoreItemReff()
    {
        // Fetches again with the same key and passes itself once more, so m_StoreItemRef is
        // refreshed each time the callback fires.
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }
}
