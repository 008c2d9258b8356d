//Code to Hold Deck and Everything Else Necessary to Build Deck
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class DeckObjectCollection
{
    public eCharacterNames m_name;
    public List<DeckObject> m_playerDeckList;		//All Decks - Standard Mode / Ranked Mode/ Single Match /VS

    public DeckObjectCollection()
    {
        m_playerDeckList = new List<DeckObject>();
    }

    /// <summary>
    /// Deep-copies the deck list with DeckObject.GetCopyAsNew, so each DeckObject is a new
    /// instance. Their inner lists are copied as well, as below.
    /// </summary>
    public DeckObjectCollection GetCopyAsNew()
    {
        return new DeckObjectCollection
        {
            m_name = m_name,
            m_playerDeckList = m_playerDeckList.Select(q => q.GetCopyAsNew()).ToList()
        };
    }
}

[Serializable]
public class DeckObject
{
    public int m_indexValue;
    public eMyButton m_cardType;
    public eChargeType m_chargeType;
    public eCardBlockableType m_blockableType;
    public float m_cost;
    public eCardTier m_tier;
    //rarity types from - eRarity.m_commLSR;
    public List<eRarity> m_rarityList = new List<eRarity>();
    public bool m_isSmashingSkillMove;
    public eTandemTagCategory m_tandemTagCat;
    public List<eCharacterNames> m_teamMate = new List<eCharacterNames>();

    public eMatchType m_overrideMatchSpecific = eMatchType.NONE;

    public DeckObject()
    {
    }

    public DeckObject GetCopyAsNew()
    {
        return new DeckObject
        {
            m_indexValue = m_indexValue,
            m_chargeType = m_chargeType,
            m_blockableType = m_blockableType,
            m_cardType = m_cardType,
            m_cost = m_cost,
            m_tier = m_tier,
            m_rarityList = new List<eRarity>(m_rarityList),
            m_isSmashingSkillMove = m_isSmashingSkillMove,
            m_tandemTagCat = m_tandemTagCat,
            m_teamMate = new List<eCharacterNames>(m_teamMate),
            m_overrideMatchSpecific = m_overrideMatchSpecific
        };
    }

    /// <summary>
    /// An unrecognised name gives eMyButton.MAX, the fallback passed to ParseEnum.
    /// </summary>
    public void CardNameCallBack(string a_result, int optional)
    {
        m_cardType = Utility.ParseEnum<eMyButton>(eMyButton.MAX, a_result);
    }

    public void TeamMateNameCallBack(string a_result, int charIndex)
    {
        // Writes into an existing slot, so charIndex must already be within m_teamMate.Count or
        // this throws. An unrecognised name stores eCharacterNames.MAX.
        m_teamMate[charIndex] = Utility.ParseEnum<eCharacterNames>(eCharacterNames.MAX, a_result);
    }
}
