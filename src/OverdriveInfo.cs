/*
 * Holds a character ID, a rarity and a count, all set together by the constructor.
 */
using UnityEngine;

public class OverdriveInfo {

    public eCharacterNames ID;
    public eRarity Rarity;
    public int Count;

    public OverdriveInfo(eCharacterNames id,  eRarity r, int c)
    {
        ID = id;
        Rarity = r;
        Count = c;
    }
}
