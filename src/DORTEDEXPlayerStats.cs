/*
 * Holds plain data types for player and alliance stats, plus DORTEDEXAllianceMemberStats, which
 * gathers the local player's alliance stats from the game manager and packs them into a delimited
 * string. Pack writes eight numeric fields separated by '+', then up to five top characters, each
 * as five '*'-separated values ending in '-'. Load reads fields back in that same order, keeping
 * the current value where a field is missing or not positive. Loyalty point changes update the
 * local total and also send a signed delta for the profile score x11. Display properties on
 * DORTEDEXPlayerStats format numbers with fixed prefixes.
 */
using System;
using Playblazer;
using BriviTec;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lets Unity's serializer store these public fields and show them in the inspector.
/// </summary>
[Serializable]
public class DORTEDEXPlayerStats
{
    public string UserName;
    public int donationCount;
    public int HighestTrophies;
    public int CurrentTrophies;

    /// <summary>
    /// Default text kept until a clan name is assigned.
    /// </summary>
    public string clanName = "Not joined any alliance";
    /// <summary>
    /// Combined by ClanIcon into a sprite-style name such as "Alliance_01".
    /// </summary>
    public string clanIcon = "01";

    public int level;
    public int countStar_1;
    public int countStar_2;
    public int countStar_3;
    public int countStar_4;
    public int countHero;
    public int countCash;
    public int countGold;
    public int xp;

    /// <summary>
    /// Starts as "1"; the alliance update code replaces it with an owned/total text such as
    /// "12/40".
    /// </summary>
    public string SuperStarsFound = "1";
    public string FavoriteSuperStar = string.Empty;
    public bool skipGameUpdate;
    public bool isPaidUser;

    public Texture pic;

    public DORTEDEXPlayerStats()
    {
    }

    public string ClanIcon
    {
        get
        {
               // No padding is applied: clanIcon "07" gives "Alliance_07", while "7" gives
               // "Alliance_7".
               return "Alliance_" + clanIcon;
         
        }
    }

    public string Star_1_Count
    {
        // A count of 3 gives "X3"; the other count properties below follow the same pattern.
        get { return "X" + countStar_1; }
    }

    public string Star_2_Count
    {
        get { return "X" + countStar_2; }
    }

    public string Star_3_Count
    {
        get { return "X" + countStar_3; }
    }

    public string Star_4_Count
    {
        get { return "X" + countStar_4; }
    }

    public string Hero_Count
    {
        get { return "X" + countHero; }
    }

    public string CashCount
    {
        get { return "X" + countCash; }
    }

    public string GoldCount
    {
        get { return "X" + countGold; }
    }

    public string Level
    {
        // Level 5 gives "level 5".
        get { return "level " + level; }
    }
}

public class DORTEDEXAllianceStats
{
    public int allianceRating;
    public int allianceLoyalty;
    public int allianceShards;
    public int matchesWon;
    public int matchesPlayed;
    public int donationsPerWeek;
}

public class DORTEDEXAllianceMemberStats
{
    /// <summary>
    /// '+' splits the top-level fields, '-' ends each top character entry and '*' splits a
    /// character's five values; a value containing one of these characters shifts the fields when
    /// Load splits them.
    /// </summary>
    public static string _StatSeperator = "+";
    public static string _CharacterStatSeperator = "-";
    public static string _CharacterNameRaritySplit = "*";
    private long totalMemberLoyaltyPoints;
    private float totalBaseSuperstarRating;
    private int memberLevel;
    private int totalSuperstars;
    private int matchesPlayed;
    private int matchesWon;
    private int itemsDonated;
    private int eventsCompleted;

    /// <summary>
    /// Kept ordered by rating when filled from owned characters; Load fills it in stored order.
    /// </summary>
    private List<DORTEDEXAllianceTopCharacter> topCharacters = new List<DORTEDEXAllianceTopCharacter>();

    /// <summary>
    /// Builds stats for the local player: loyalty floored from profile score x11, base rating as
    /// the sum of m_MinCharRating over owned characters, level from the current XP level; match,
    /// donation and event counters start at 0.
    /// </summary>
    public DORTEDEXAllianceMemberStats()
    {
        totalMemberLoyaltyPoints = Mathf.FloorToInt((float) BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x11);

        totalBaseSuperstarRating = 0;
        var ownedCharacters = GameManager.Instance.MyPlayerData.OwnedCharacters.Values.ToList();
        for (int i = 0; i < ownedCharacters.Count; i++)
        {
            var ownedChar = ownedCharacters[i];
            totalBaseSuperstarRating += ownedChar.Character.m_MinCharRating;
        }

        memberLevel = (int) GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
        totalSuperstars = ownedCharacters.Count;
        matchesPlayed = 0;
        matchesWon = 0;
        itemsDonated = 0;
        eventsCompleted = 0;
        topCharacters.Clear();
        // Lists every owned character, highest CharacterRating first; Pack later rebuilds the list
        // with at most five.
        foreach (var pair in GameManager.Instance.MyPlayerData.OwnedCharacters.OrderByDescending(v => v.Value.CharacterRating))
        {
            topCharacters.Add(new DORTEDEXAllianceTopCharacter(pair.Value.CharacterName, pair.Value.CharacterRarity,
                pair.Value.Quantity, pair.Value.Character.AppliedODMats, pair.Value.CharacterRating));
        }
    }

    /// <summary>
    /// Builds stats for another user from server profile scores only; null profileScores give 0
    /// loyalty and level 0, and no characters are listed.
    /// </summary>
    public DORTEDEXAllianceMemberStats(RG_User user)
    {
        totalMemberLoyaltyPoints = user.profileScores != null ? Mathf.FloorToInt((float) user.profileScores.x11) : 0;
        totalBaseSuperstarRating = 0;
        memberLevel = user.profileScores != null ? user.profileScores.level : 0;
        totalSuperstars = 0;
        matchesPlayed = 0;
        matchesWon = 0;
        itemsDonated = 0;
        eventsCompleted = 0;
        topCharacters.Clear();
    }

    public long GetTotalLoyaltyPoints
    {
        get { return Mathf.FloorToInt(totalMemberLoyaltyPoints); }
    }

    public float GetTotalBaseSuperstarRating
    {
        // Floors the float sum, so a rating of 123.7 is returned as 123.
        get { return Mathf.FloorToInt(totalBaseSuperstarRating); }
    }

    public int GetMemberLevel
    {
        get { return Mathf.FloorToInt(memberLevel); }
    }

    public int GetTotalSuperstars
    {
        get { return Mathf.FloorToInt(totalSuperstars); }
    }

    public int GetMatchesPlayed
    {
        get { return Mathf.FloorToInt(matchesPlayed); }
    }

    public int GetMatchesWon
    {
        get { return Mathf.FloorToInt(matchesWon); }
    }

    public int GetDonations
    {
        get { return Mathf.FloorToInt(itemsDonated); }
    }

    public int GetEventsCompleted
    {
        get { return Mathf.FloorToInt(eventsCompleted); }
    }

    public List<DORTEDEXAllianceTopCharacter> GetTopCharacters
    {
        // Returns a new sorted list, so callers adding or removing entries do not change the
        // stored list.
        get { return topCharacters.OrderByDescending(c => c.rating).ToList(); }
    }

    /// <summary>
    /// One entry of the top characters, matching the five values packed per character.
    /// </summary>
    public class DORTEDEXAllianceTopCharacter
    {
        public eCharacterNames characterName;
        public eRarity rarity;
        public int quantity;
        public int appliedOverdriveMats;
        public int rating;

        public DORTEDEXAllianceTopCharacter(eCharacterNames name, eRarity charRarity, int charQuantity, int appliedOverdrive,
            int charRating)
        {
            characterName = name;
            rarity = charRarity;
            quantity = charQuantity;
            appliedOverdriveMats = appliedOverdrive;
            rating = charRating;
        }
    }

    /// <summary>
    /// Updates the local total and sends the change as text, e.g. pts 25 sends "+25" for x11 rather
    /// than the new total.
    /// </summary>
    public void IncrementTotalMemberLoyaltyPoints(int pts,string _leagueID = null)
    {
        totalMemberLoyaltyPoints += pts;
        Dictionary<string, string> temp = new Dictionary<string, string>();
        temp.Add("x11", "+" + pts);
        BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, temp, _leagueID, string.Empty);
    }

    /// <summary>
    /// Mirrors the increment with a "-" prefix, e.g. pts 25 sends "-25".
    /// </summary>
    public void DecrementTotalMemberLoyaltyPoints(int pts, string _leagueID = null)
    {
        totalMemberLoyaltyPoints -= pts;
        Dictionary<string, string> temp = new Dictionary<string, string>();
        temp.Add("x11", "-" + pts);
        BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, temp, _leagueID, string.Empty);
    }

    /// <summary>
    /// Every call counts a match and a win also counts toward matchesWon, so through this method
    /// matchesWon stays at or below matchesPlayed.
    /// </summary>
    public void AddMatchPlayed(bool playerWon)
    {
        matchesPlayed++;
        if (playerWon)
        {
            matchesWon++;
        }
    }

    /// <summary>
    /// Counts one per call; the item's contents are not read.
    /// </summary>
    public void AddDonatedItem(RewardItem item)
    {
        itemsDonated++;
    }

    public void AddEventComplete()
    {
        eventsCompleted++;
    }

    /// <summary>
    /// Rebuilds topCharacters and the packed text from owned characters, highest rating first, e.g.
    /// two characters give "NameA*RarityA*3*2*450-NameB*RarityB*1*0*300-" with enum names as text.
    /// A count of 0 or less returns an empty string and leaves topCharacters unchanged.
    /// </summary>
    private string PackTopCharacters(int count)
    {
        if (count > 0)
        {
            string topCharsToString = string.Empty;
            int i = 0;
            topCharacters.Clear();
            foreach (var pair in GameManager.Instance.MyPlayerData.OwnedCharacters.OrderByDescending(v => v.Value.CharacterRating))
            {
                topCharacters.Add(new DORTEDEXAllianceTopCharacter(pair.Value.CharacterName, pair.Value.CharacterRarity,
                    pair.Value.Quantity, pair.Value.Character.AppliedODMats, pair.Value.CharacterRating));
                topCharsToString += pair.Value.CharacterName + _CharacterNameRaritySplit + pair.Value.CharacterRarity + _CharacterNameRaritySplit + pair.Value.Quantity + _CharacterNameRaritySplit +
                                    pair.Value.Character.AppliedODMats + _CharacterNameRaritySplit + pair.Value.CharacterRating + _CharacterStatSeperator;
                i++;
                // Stops after count entries, so with count 5 and 20 owned characters only the five
                // highest are kept.
                if (i >= count)
                {
                    break;
                }
            }

            return topCharsToString;
        }

        return string.Empty;
    }

    private void LoadTopCharacters(string dataString)
    {
        // At least one '-' is required, so a lone entry without its terminator is ignored and the
        // current list kept.
        if (!string.IsNullOrEmpty(dataString) && dataString.Contains(_CharacterStatSeperator))
        {
            // The list is cleared only once the text looks valid, so bad input keeps the old
            // entries.
            topCharacters.Clear();
            var charactersStr = dataString.Split(new[] { _CharacterStatSeperator }, StringSplitOptions.None);
            for (int i = 0; i < charactersStr.Length; i++)
            {
                // The empty piece after the final '-' is skipped here.
                if (!string.IsNullOrEmpty(charactersStr[i]))
                {
                    var charDataList = charactersStr[i].Split(new[] { _CharacterNameRaritySplit }, StringSplitOptions.None);
                    // An entry with an unknown name or rarity, or with fewer than five fields, is
                    // skipped.
                    if (charDataList.Length < 5 || !Enum.IsDefined(typeof(eCharacterNames), charDataList[0]) ||
                        !Enum.IsDefined(typeof(eRarity), charDataList[1]))
                    {
                        continue;
                    }
                    // Enum names parse because Pack wrote them with their enum text, and IsDefined
                    // has already checked both.
                    var charData = new DORTEDEXAllianceTopCharacter((eCharacterNames)Enum.Parse(typeof(eCharacterNames), charDataList[0]), 
                        (eRarity)Enum.Parse(typeof(eRarity), charDataList[1]), Utility.ParseStrToInt(charDataList[2]), 
                        Utility.ParseStrToInt(charDataList[3]), Utility.ParseStrToInt(charDataList[4]));
                    topCharacters.Add(charData);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes level and base rating before packing; level 12, 3 donations, 500 loyalty, rating
    /// 840, 20 superstars, 4 won, 9 played and 1 event give "12+3+500+840+20+4+9+1+" followed by
    /// the top-character text.
    /// </summary>
    public string Pack()
    {
        string outputString = string.Empty;
        memberLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
        totalBaseSuperstarRating = 0;
        var ownedCharacters = GameManager.Instance.MyPlayerData.OwnedCharacters.Values.ToList();
        for (int i = 0; i < ownedCharacters.Count; i++)
        {
            var ownedChar = ownedCharacters[i];
            totalBaseSuperstarRating += ownedChar.Character.m_MinCharRating;
        }

        GameManager.Instance.MyPlayerData.AllianceMemberStats.totalSuperstars = ownedCharacters.Count;

        outputString = string.Empty + memberLevel + _StatSeperator + itemsDonated + _StatSeperator +
                       totalMemberLoyaltyPoints + _StatSeperator + totalBaseSuperstarRating + _StatSeperator +
                       totalSuperstars + _StatSeperator + matchesWon + _StatSeperator + matchesPlayed + _StatSeperator +
                       eventsCompleted + _StatSeperator + PackTopCharacters(5);
        return outputString;
    }


    /// <summary>
    /// A field is read only while the split array is long enough, so a shorter string leaves later
    /// fields unchanged; values of zero or less are not applied, so they never lower a stored count
    /// to 0.
    /// </summary>
    public void Load(string dataString)
    {
        if (!string.IsNullOrEmpty(dataString))
        {
            var data = dataString.Split(new[] { _StatSeperator }, StringSplitOptions.None);
            int nextIndex = 0;
            // nextIndex moves one step per field in Pack's order; reordering any block here would
            // read the wrong field.
            if (data.Length > nextIndex)
            {
                if (Utility.ParseStrToInt(data[nextIndex]) > 0)
                    memberLevel = Utility.ParseStrToInt(data[nextIndex]);
                nextIndex++;
            }

            if (data.Length > nextIndex)
            {
                if (Utility.ParseStrToInt(data[nextIndex]) > 0)
                    itemsDonated = Utility.ParseStrToInt(data[nextIndex]);
                nextIndex++;
            }

            if (data.Length > nextIndex)
            {
                // Parsed as 64-bit to match the long loyalty field.
                if (Utility.ParseStrToInt64(data[nextIndex]) > 0)
                    totalMemberLoyaltyPoints = Utility.ParseStrToInt64(data[nextIndex]);
                nextIndex++;
            }

            if (data.Length > nextIndex)
            {
                // Parsed as float because Pack writes the base rating as a float.
                if (Utility.ParseStrToFloat(data[nextIndex]) > 0)
                    totalBaseSuperstarRating = Utility.ParseStrToFloat(data[nextIndex]);
                nextIndex++;
            }

            if (data.Length > nextIndex)
            {
                if (Utility.ParseStrToInt(data[nextIndex]) > 0)
                    totalSuperstars = Utility.ParseStrToInt(data[nextIndex]);
                nextIndex++;
            }

            if (data.Length > nextIndex)
            {
                if (Utility.ParseStrToInt(data[nextIndex]) > 0)
                    matchesWon = Utility.ParseStrToInt(data[nextIndex]);
                nextIndex++;
            }

            if (data.Length > nextIndex)
            {
                if (Utility.ParseStrToInt(data[nextIndex]) > 0)
                    matchesPlayed = Utility.ParseStrToInt(data[nextIndex]);
                nextIndex++;
            }

            if (data.Length > nextIndex)
            {
                if (Utility.ParseStrToInt(data[nextIndex]) > 0)
                    eventsCompleted = Utility.ParseStrToInt(data[nextIndex]);
                nextIndex++;
            }

            // The ninth field carries the whole top-character text, since only '+' was split on
            // above.
            if (data.Length > nextIndex)
            {
                LoadTopCharacters(data[nextIndex]);
                nextIndex++;
            }
        }
    }
}
