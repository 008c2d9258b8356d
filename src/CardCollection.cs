/*
 * Serves card lookups from the stored card collection asset: a lookup on an empty list first loads
 * that asset, then returns a new copy of the first card matching a button or charge type, or null
 * when none matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class CardCollection : ScriptableObject
{
    public List<Card> m_cards = new List<Card>();


    public CardCollection() { }

    public void Initialize()
    {
        // The loaded asset's list is assigned as is, so m_cards and the asset share one list
        // object.
        CardCollection obj = (CardCollection)Resources.Load("07_CardCollection/Cards" + "/CardCollection");
        m_cards = obj.m_cards;
    }

    public Card GetCardBy(eMyButton a_myButton)
    {
        if (m_cards.Count < 1)
            Initialize();

        Card currCard = null;

        foreach (Card card in m_cards)
        {
            if (card.m_myButton == a_myButton)
            {
                // Callers get a card built by GetCopyAsNew, so setting fields on it leaves the
                // stored card unchanged.
                currCard = card.GetCopyAsNew();
                break;
            }
        }
        return currCard;
    }

    public Card GetCardByCharge(eChargeType a_charge)
    {
        if (m_cards.Count < 1)
            Initialize();

        Card currCard = null;

        foreach (Card card in m_cards)
        {
            if (card.m_chargeType == a_charge)
            {
                currCard = card.GetCopyAsNew();
                break;
            }
        }
        return currCard;
    }


    public void Save()
    {
    }

    public void Load()
    {
    }
}
