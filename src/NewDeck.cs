/*
 * Keeps a deck set, made of a card list, a set name and per-character deck collections, as a
 * ScriptableObject and writes or reads it as JSON in CharacterDecks/ under the asset's name. Save
 * copies the three fields into a NewDeckWrapper before writing; Load reads one back and replaces
 * all three fields only when the result is non-null.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class NewDeck : ScriptableObject
{
    [HideInInspector]
    public List<Card> m_cardList;
    [HideInInspector]
    public eCharacterNames m_setName;

    [HideInInspector]
    public List<DeckObjectCollection> m_characterDeckCollection;


    public NewDeck()
    {
        m_characterDeckCollection = new List<DeckObjectCollection>();
    }

    public void Save()
    {
        iCDNUnityJSON json = new iCDNUnityJSON();

        string filePath = "CharacterDecks/" + name + ".txt";
        NewDeckWrapper wrapper = new NewDeckWrapper();
        wrapper.m_cardList = m_cardList;
        wrapper.m_setName = m_setName;
        wrapper.m_characterDeckCollection = m_characterDeckCollection;

        json.SetObject(wrapper, filePath, typeof(NewDeckWrapper));

        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath(filePath));
    }

    public void Load()
    {
        iCDNUnityJSON json = new iCDNUnityJSON();

        string filePath = "CharacterDecks/" + name + ".txt";
        NewDeckWrapper wrapper = new NewDeckWrapper();
        wrapper = ((NewDeckWrapper)json.GetObject(filePath, typeof(NewDeckWrapper)));
        if (wrapper != null)
        {
            m_cardList = wrapper.m_cardList;
            m_setName = wrapper.m_setName;
            m_characterDeckCollection = wrapper.m_characterDeckCollection;
        }
    }
}

/// <summary>
/// Holds just the three persisted fields, so the JSON is built from them rather than from the
/// ScriptableObject.
/// </summary>
[Serializable]
class NewDeckWrapper
{
    public List<Card> m_cardList;
    public eCharacterNames m_setName;
    public List<DeckObjectCollection> m_characterDeckCollection;
}
