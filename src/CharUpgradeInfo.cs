/*
 * Holds a character's rank and level as plain integers through read-write properties, without
 * validation.
 */
using UnityEngine;

public class CharUpgradeInfo
{
    private int m_rank;
    private int m_level;

    public int Rank
    {
        get { return m_rank; }
        set { m_rank = value; }
    }
    public int Level
    {
        get { return m_level; }
        set { m_level = value; }
    }
}
