
/*
 * Holds a character ID and rarity pair with a count, built from raw values or from opponent data.
 * Null opponent data gives the same None values as Default.
 */
using System;

using UnityEngine;

public struct SquadInfo
{
    public eCharacterNames ID;

    public eRarity Rarity;

    public int Count;

    public SquadInfo(eCharacterNames id, eRarity r, int c)
    {
        this.ID = id;
        this.Rarity = r;
        this.Count = c;
    }

    public SquadInfo(eCharacterNames id, eRarity r)
    {
        this.ID = id;
        this.Rarity = r;
        this.Count = 0;
    }

    public SquadInfo(OpponentData oppData)
    {
        if (oppData != null)
        {
            this.ID = oppData.m_eName;
            this.Rarity = oppData.m_eRarityType;
        }
        else
        {
            this.ID = eCharacterNames.None;
            this.Rarity = eRarity.NONE;
        }
        this.Count = 0;
    }

    /// <summary>
    /// Compares only the ID and rarity and ignores Count. A null argument never matches.
    /// </summary>
    public bool Equals(OpponentData oppData)
    {
        if (oppData == null)
            return false;

        return this.ID == oppData.m_eName && this.Rarity == oppData.m_eRarityType;
    }

    public static SquadInfo Default
    {
        get { return new SquadInfo(eCharacterNames.None, eRarity.NONE); }
    }

    public bool Valid
    {
        get { return (this.ID != eCharacterNames.None && this.Rarity != eRarity.NONE); }
    }

    public String Key
    {
        // Joins the two enum names with no separator. ToString below gives the readable form in
        // brackets with a comma.
        get { return this.ID.ToString() + this.Rarity.ToString(); }
    }

    public override string ToString()
    {
        return '(' + this.ID.ToString() + ", " + this.Rarity.ToString() + ')';
    }
}
