/*
 * Holds one pool's items, pool type, item category and probability. Gacha resolves pool options to
 * these through the warehouse, reads the items and category, and weights the resulting group by
 * the option's rate instead of m_probablity.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GachaPool
{

    public List<GachaItem> m_GachaItem;
    public eGachaItemPoolType m_eGachaPoolType;
    public eItemCategory m_ePoolItemCategoryType;
    public int m_probablity;
    public int m_probabilityCal = 0; //For Editor usage  

    public GachaPool()
    {
        m_GachaItem = new List<GachaItem>();
    }

    public GachaPool(eGachaItemPoolType category, eItemCategory itemCatory, int probability)
    {
        m_GachaItem = new List<GachaItem>();
        m_eGachaPoolType = category;
        m_ePoolItemCategoryType = itemCatory;
        m_probablity = probability;
    }

    public void AddGachaItems()
    {
        m_GachaItem.Add(new GachaItem());
    }
}
