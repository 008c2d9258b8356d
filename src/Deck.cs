/*
 * Filters the cards in m_cardDict by move type, special flag, tier or loop type. The
 * GetCardsOfType overloads return a List<Card> boxed as object, or null on no match where no
 * fallback is given. The selection helpers cast the special-card list back, drop cards already in
 * a_cards, and pick one with UnityEngine.Random.Range, or return null when nothing remains.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using System.Linq;



public class Deck {

    [SOAttribute]     
    public Dictionary<string, Card> m_cardDict;
    private int cardIndex;



    /// <summary>
    /// Alternate functions for M37.
    /// This will filter cards according to a certain iteration boolean set within
    /// ´where lambda filter´
    /// </summary>
    /// <param name="a_moveType"></param>
    /// <returns></returns>

    public System.Object GetCardsOfType(eMoveType a_moveType)
    {
        List<KeyValuePair<string, Card>> filteredData =
            m_cardDict.Where(q => q.Value.m_type == a_moveType).ToList();
        return ToCardList(filteredData);
    }

    public System.Object GetCardsOfType(bool a_isSpecial)
    {
        List<KeyValuePair<string, Card>> filteredData =
           m_cardDict.Where(q => q.Value.m_isSpecial == a_isSpecial).ToList();
        // Unlike the move-type overload, no match here becomes an empty list, so the casts in the
        // selection helpers below get a list their Where calls can run on.
        return ToCardList(filteredData) ?? new List<Card>();
    }


    public System.Object GetTauntCards()
    {
        List<KeyValuePair<string, Card>> filteredData =
           m_cardDict.Where(q => q.Value.m_type == eMoveType.TAUNT).ToList();
        return ToCardList(filteredData) ?? new List<Card>();
    }

    //Functional prgm
    public System.Object GetCardsOfType(bool a_isSpecial, eMoveType a_moveType)
    {
        List<KeyValuePair<string, Card>> filteredData =
            m_cardDict.Where(q => q.Value.m_isSpecial == a_isSpecial && q.Value.m_type == a_moveType).ToList();
        // A card must match both the special flag and the move type; when none does, this returns
        // null rather than an empty list.
        return ToCardList(filteredData);
    }



    public System.Object GetCardsOfType(bool a_isSpecial, eCardTier a_cardTier)
    {
        List<KeyValuePair<string, Card>> filteredData =
            m_cardDict.Where(q => q.Value.m_isSpecial == a_isSpecial && q.Value.m_specialTier == a_cardTier).ToList();
        return ToCardList(filteredData);
    }

    /// <summary>
    /// Turns matched pairs into a List&lt;Card&gt; boxed as object. It returns null, not an empty
    /// list, when there are no matches; an input map reads null as a button with no card.
    /// </summary>
    public System.Object ToCardList(List<KeyValuePair<string, Card>> a_keyValueList)
    {
        if (a_keyValueList != null)
        {
            List<Card> cardList = new List<Card>();
            // The Count > 1 and Count == 1 branches build the same list; an empty input falls
            // through to return null.
            if (a_keyValueList.Count > 1)
            {
                for (int i = 0; i < a_keyValueList.Count; i++)
                {
                    cardList.Add(a_keyValueList[i].Value);
                }
                return cardList;
            }
            else if (a_keyValueList.Count == 1)
            {
                cardList.Add(a_keyValueList[0].Value);
                return cardList;
            }
        }
        return null;
    }

    public Card GetExclusiveCard(List<Card> a_cards)
    {
        List<Card> filteredData = (List<Card>)GetCardsOfType(true);

        // Exclusion uses List.Contains, and Card does not override Equals, so a card counts as
        // held only if it is the same instance; a copy made with GetCopyAsNew is not excluded.
        filteredData = filteredData.Where(q => !a_cards.Contains(q)).ToList();
        if (filteredData != null && filteredData.Count > 0)
            return filteredData[UnityEngine.Random.Range(0, filteredData.Count)];
        return null;
    }

    public Card GetExclusiveCard(List<Card> a_cards, eCardTier a_cardTier)
    {
        List<Card> filteredData = (List<Card>)GetCardsOfType(true);

        filteredData = filteredData.Where(q => !a_cards.Contains(q) && q.m_specialTier == a_cardTier).ToList();
        if (filteredData != null && filteredData.Count > 0)
            return filteredData[UnityEngine.Random.Range(0, filteredData.Count)];
        return null;
    }

    /// <summary>
    /// Returns every special card of the tier not in a_cards, as an empty list rather than null
    /// when none qualify.
    /// </summary>
    public List<Card> GetExclusiveCardsForTire(List<Card> a_cards, eCardTier a_cardTier)
    {
        List<Card> filteredData = (List<Card>)GetCardsOfType(true);

        filteredData = filteredData.Where(q => !a_cards.Contains(q) && q.m_specialTier == a_cardTier).ToList();
        return filteredData;
    }

    public Card GetExclusiveCard(List<Card> a_cards, eMoveType a_type, eLoopType a_loopType)
    {
        List<Card> filteredData = (List<Card>)GetCardsOfType(true);

        // MAX and NONE mean no loop filter, so only move type and exclusion apply; any other loop
        // type must match as well.
        if (a_loopType == eLoopType.MAX ||
            a_loopType == eLoopType.NONE)
            filteredData = filteredData.Where(q => !a_cards.Contains(q) && q.m_type == a_type).ToList();
        else
            filteredData = filteredData.Where(q => !a_cards.Contains(q) && q.m_type == a_type && q.m_loopType == a_loopType).ToList();
        
        if(filteredData != null && filteredData.Count > 0)
            return filteredData[UnityEngine.Random.Range(0, filteredData.Count)];
        return null;
    }

    public Card GetReverseCardByTier(List<eCardTier> a_tierList)
    {
        List<Card> filteredData = (List<Card>)GetCardsOfType(true);
        // Keeps special cards whose tier appears in a_tierList; an empty a_tierList leaves
        // nothing, so null is returned.
        filteredData = filteredData.Where(q => a_tierList.Contains(q.m_specialTier)).ToList();
        if (filteredData != null && filteredData.Count > 0)
        {
            return filteredData[UnityEngine.Random.Range(0, filteredData.Count)];
        }
        return null;
    }

    public List<Card> GetReverseCardListByTier(List<eCardTier> a_tierList)
    {
        List<Card> filteredData = (List<Card>)GetCardsOfType(true);
        filteredData = filteredData.Where(q => a_tierList.Contains(q.m_specialTier)).ToList();
        // Unlike GetExclusiveCardsForTire, no match gives null here, not an empty list.
        if (filteredData != null && filteredData.Count > 0)
        {
            return filteredData;
        }
        return null;
    }

    public Card GetCardOfLoopType(eLoopType a_loopType)
    {
        List<Card> filteredData = (List<Card>)GetCardsOfType(true);
        // Held cards are not excluded here; any special card with this loop type may be picked.
        filteredData = filteredData.Where(q => q.m_loopType == a_loopType).ToList();
        if (filteredData != null && filteredData.Count > 0)
            return filteredData[UnityEngine.Random.Range(0, filteredData.Count)];
        return null;
    }

}
