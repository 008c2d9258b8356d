/*
 * Keeps a player's profile summary and turns it to and from one '|'-separated string of nine
 * fields, the ninth being the alliance member stats packed by their own object. Pack recomputes
 * prestige first, so the saved prestige, count and rating sum match the owned characters at save
 * time. Load reads the fields back in the same order and takes only as many as the string holds.
 * Prestige is the floored average rating of at most five of the highest-rated owned characters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ProfileSelectData
{
    /// <summary>
    /// Cap on how many characters, taken from the highest rating down, feed into prestige.
    /// </summary>
    const int NUM_CHARACTERS_FOR_MEMBER_PRESTIGE = 5;
    int m_playerLevel = 0;
    long m_goldCurrency = 0;
    int m_superstarCount = 0;
    string m_bestCharacter;
    eShowType m_TeamSelectShowType = eShowType.NONE;
    long m_playerPrestige;
    int m_numCharactersUsedForPrestige;
    long m_sumCharacterRatingForPrestige;
    public ProfileSelectData()
    {

    }

    public int PlayerLevel
    {
        get { return m_playerLevel; }
        set { m_playerLevel = value; }
    }

    public long GoldCurrency
    {
        get { return m_goldCurrency; }
        set { m_goldCurrency = value; }
    }

    public int SuperstarCount
    {
        get { return m_superstarCount; }
        set { m_superstarCount = value; }
    }

    public string BestCharacter
    {
        get { return m_bestCharacter; }
        set { m_bestCharacter = value; }
    }

    public eShowType TeamSelectShowType
    {
        get { return m_TeamSelectShowType; }
        set { m_TeamSelectShowType = value; }
    }

    public long PlayerPrestige
    {
        get { return m_playerPrestige; }
    }

    public long SumCharacterRatingForPrestige
    {
        get { return m_sumCharacterRatingForPrestige; }
    }

    public int NumCharactersUsedForPrestige
    {
        get { return m_numCharactersUsedForPrestige; }
    }

    public void Init(int playerLevel, long goldCurrency, int superstarCount, string bestCharacter, string showType)
    {
        PlayerLevel = playerLevel;
        GoldCurrency = goldCurrency;
        SuperstarCount = superstarCount;
        BestCharacter = bestCharacter;
        // ParseEnum is given NONE as its default, and the same call shape is used again by Load.
        m_TeamSelectShowType = Utility.ParseEnum(eShowType.NONE, showType);
    }

    public string Pack()
    {
        CalculatePlayerPrestige();

        // Load reads fields by position in exactly this order, so adding or moving a field means
        // changing both methods together. The show type is written as its enum name.
        return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}", m_playerLevel, m_goldCurrency, m_superstarCount, m_bestCharacter, m_TeamSelectShowType.ToString(), m_playerPrestige, m_numCharactersUsedForPrestige, m_sumCharacterRatingForPrestige, GameManager.Instance.MyPlayerData.AllianceMemberStats.Pack());
    }

    public void Load(string dataString)
    {
        // The stats are replaced before the empty check, so even an empty string leaves fresh
        // alliance stats rather than those of an earlier profile.
        GameManager.Instance.MyPlayerData.AllianceMemberStats = new DORTEDEXAllianceMemberStats();

        if (!string.IsNullOrEmpty(dataString))
        {
            string[] adataStrings = dataString.Split(new char[] { '|' });
            int idx = 0;
            if (adataStrings != null)
            {
                // A string with fewer fields fills only the leading ones; the remaining members
                // keep whatever values they already had.
                if (adataStrings.Length > idx)
                {
                    m_playerLevel = Utility.ParseStrToInt(adataStrings[idx++]);
                }

                if (adataStrings.Length > idx)
                {
                    m_goldCurrency = Utility.ParseStrToInt64(adataStrings[idx++]);
                }

                if (adataStrings.Length > idx)
                {
                    m_superstarCount = Utility.ParseStrToInt(adataStrings[idx++]);
                }

                if (adataStrings.Length > idx)
                {
                    m_bestCharacter = adataStrings[idx++];
                }

                if (adataStrings.Length > idx)
                {
                    // Whitespace is trimmed before the name is matched against the enum.
                    m_TeamSelectShowType = Utility.ParseEnum(eShowType.NONE, adataStrings[idx++].Trim());
                }

                if (adataStrings.Length > idx)
                {
                    m_playerPrestige = Utility.ParseStrToInt64(adataStrings[idx++]);
                }

                if (adataStrings.Length > idx)
                {
                    m_numCharactersUsedForPrestige = Utility.ParseStrToInt(adataStrings[idx++]);
                }

                if (adataStrings.Length > idx)
                {
                    m_sumCharacterRatingForPrestige = Utility.ParseStrToInt64(adataStrings[idx++]);
                }

                if (adataStrings.Length > idx)
                {
                    GameManager.Instance.MyPlayerData.AllianceMemberStats.Load(adataStrings[idx++]);
                }
            }
        }
    }

    public void CalculatePlayerPrestige()
    {
        int numCharactersUsed = 0;
        long sumCharacterRating = 0;

        // Sorting by rating, highest first, makes the first five entries visited the top five.
        foreach(KeyValuePair<string, COwnedCharacter> entry in GameManager.Instance.MyPlayerData.OwnedCharacters.OrderByDescending(c => c.Value.CharacterRating))
        {
            COwnedCharacter ownedCharacter = entry.Value;

            if(numCharactersUsed >= NUM_CHARACTERS_FOR_MEMBER_PRESTIGE)
            {
                // Hitting the cap stops the walk, so only the top five ratings are summed and
                // counted.
                break;
            }
            else
            {
                sumCharacterRating += entry.Value.CharacterRating;
                ++numCharactersUsed;
            }
        }

        m_numCharactersUsedForPrestige = numCharactersUsed;
        m_sumCharacterRatingForPrestige = sumCharacterRating;
        // With no owned characters, count and sum are stored as zero but prestige keeps its
        // previous value, which also avoids dividing by zero.
        if(numCharactersUsed > 0)
        {
            // The long sum is divided by the int count before FloorToInt, so the result is already
            // truncated: ratings 90, 80, 78, 70 and 68 sum to 386, and 386 / 5 gives 77.
            m_playerPrestige = Mathf.FloorToInt(sumCharacterRating / numCharactersUsed);
        }
    }
}
