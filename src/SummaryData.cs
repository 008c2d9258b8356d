/*
 * Serializes player summary data into delimiter-joined strings, and parses the per-character and
 * per-event parts back. CharacterDataSummary and EventSpecificData each Pack their fields in a
 * fixed order with a terminator after every field. Their Load methods split on that same
 * terminator and read the fields by position, so the Pack and Load orders must change together.
 * EventSpecificDataHandler keeps one EventSpecificData per event ID, creates entries on demand as
 * results are recorded, and joins their packed forms with a second separator. SummaryData rebuilds
 * its character lists from the player's owned characters and defense team. PackPlayerData then
 * joins them with wallet values, PvP stats and the handler's output into one string divided by
 * section separators.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Playblazer;

/// <summary>
/// Snapshot of one character for the packed summary. m_statsMultiplier is neither packed nor
/// loaded, so after a round trip it keeps whatever value the constructor set.
/// </summary>
public class CharacterDataSummary
{
    public eCharacterNames m_eName;
    public eRarity m_eRarityType;
    public int m_rank = 0;
    public int m_level = 0;
    public float m_rating = 0f;
    public float m_statsMultiplier = 1f;
    public float m_classBonusMultiplier = 0f;
    public int m_OverDriveLevel = 0;
    /// <summary>
    /// Terminator appended after each packed field. It must differ from SummaryFieldSeparator and
    /// SectionSeparator, which wrap these strings; otherwise splitting the outer string would cut
    /// through a character's fields.
    /// </summary>
    private const string _opSep = "91;";

    /// <summary>
    /// Used before Load. Any field missing from the loaded string keeps these defaults, with
    /// m_statsMultiplier at 1.
    /// </summary>
    public CharacterDataSummary()
    {
        m_statsMultiplier = 1f;
    }

    public CharacterDataSummary(eCharacterNames name, eRarity rarity, int rank, int level, float rating, float classBonusMultiplier=0, float a_statsMultiplier=1f, int overDriveLevel=0)
    {
        m_eName = name;
        m_eRarityType = rarity;
        m_rank = rank;
        m_level = level;
        m_rating = rating;
        m_classBonusMultiplier = classBonusMultiplier;
        m_statsMultiplier = a_statsMultiplier;
        m_OverDriveLevel = overDriveLevel;
    }

    /// <summary>
    /// Writes seven values, each followed by the terminator, so the result always ends with it.
    /// Example: name 3, rarity 2, rank 1, level 10, rating 250, bonus 0 and overdrive 0 pack to
    /// 391;291;191;1091;25091;091;091; and splitting on the whole terminator gives 3,2,1,10,250,0,0
    /// plus an empty eighth part.
    /// </summary>
    public string Pack()
    {
        return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}", ((int)m_eName), _opSep, ((int)m_eRarityType), _opSep, (m_rank), _opSep, (m_level), _opSep, (m_rating), _opSep, (m_classBonusMultiplier), _opSep, (m_OverDriveLevel) , _opSep);
    }

    /// <summary>
    /// Reads fields by position and checks the part count before each read. A shorter string fills
    /// only the leading fields and leaves the rest unchanged, and the empty part after the final
    /// terminator is never read. Null or empty input changes nothing. Numbers go through the
    /// Utility parsers with 0 as the fallback argument, and enum values are cast directly.
    /// </summary>
    public void Load(string data)
    {
        if (string.IsNullOrEmpty(data) == false)
        {
            string[] separator = { _opSep };
            // Splitting on the whole string, not on its single characters, keeps digits such as 9
            // and 1 inside values intact. StringSplitOptions.None keeps empty parts, so positions
            // stay aligned with Pack's order.
            string[] splitData = data.Split(separator, System.StringSplitOptions.None);
            if (splitData != null)
            {
                int index = 0;
                if (splitData.Length > index)
                {
                    m_eName = (eCharacterNames)Utility.ParseStrToInt(splitData[index++], 0);

                }
                if (splitData.Length > index)
                {
                    m_eRarityType = (eRarity)Utility.ParseStrToInt(splitData[index++], 0);
                }
                if (splitData.Length > index)
                {
                    m_rank = Utility.ParseStrToInt(splitData[index++], 0);
                }
                if (splitData.Length > index)
                {
                    m_level = Utility.ParseStrToInt(splitData[index++], 0);
                }
                if (splitData.Length > index)
                {
                    m_rating = Utility.ParseStrToFloat(splitData[index++], 0);
                }
                if (splitData.Length > index)
                {
                    m_classBonusMultiplier = Utility.ParseStrToFloat(splitData[index++], 0);
                }
                if (splitData.Length > index)
                {
                    m_OverDriveLevel = Utility.ParseStrToInt(splitData[index++], 0);
                }
            }
        }
    }
}

/// <summary>
/// Per-event PvP record identified by m_eventID. Its counters are updated by
/// EventSpecificDataHandler's methods.
/// </summary>
public class EventSpecificData
{
    public string m_eventID;
    public int m_GameMode;
    public long m_RepectPoints = 0;
    public int m_Winsteak = 0;
    public int m_BestWinSteak = 0;
    public int m_WinCount = 0;
    public int m_LoseCount = 0;
    /// <summary>
    /// Must differ from the handler's entry separator, which joins these packed strings together.
    /// </summary>
    private const string _opSep = "28;";

    public EventSpecificData(string evtID)
    {
        m_eventID = evtID;
    }
    public EventSpecificData()
    {
        
    }
    /// <summary>
    /// The written order differs from declaration order: ID, respect points, current streak, best
    /// streak, wins, losses, then game mode last. Load reads in exactly this order.
    /// </summary>
    public string Pack()
    {
        return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}", (m_eventID),_opSep,(m_RepectPoints.ToString()),_opSep,(m_Winsteak),_opSep,(m_BestWinSteak), _opSep, (m_WinCount),_opSep,(m_LoseCount), _opSep, (m_GameMode), _opSep);
    }

    /// <summary>
    /// Uses the same positional scheme as CharacterDataSummary.Load. Missing trailing fields keep
    /// their current values, respect points parse as 64-bit, and the trailing empty part is
    /// ignored.
    /// </summary>
    public void Load(string data)
    {
        if (string.IsNullOrEmpty(data) == false)
        {
            string[] separator = { _opSep };
            string[] splitData = data.Split(separator, System.StringSplitOptions.None);
            if (splitData != null)
            {
                int index = 0;
                if (splitData.Length > index)
                {
                    m_eventID = splitData[index++].ToString();
                }
                if (splitData.Length > index)
                {
                    m_RepectPoints = Utility.ParseStrToInt64(splitData[index++], 0);

                }
                if (splitData.Length > index)
                {
                    m_Winsteak = Utility.ParseStrToInt(splitData[index++], 0);
                }
                if (splitData.Length > index)
                {
                    m_BestWinSteak = Utility.ParseStrToInt(splitData[index++], 0);
                }
                if (splitData.Length > index)
                {
                    m_WinCount = Utility.ParseStrToInt(splitData[index++], 0);
                }
                if (splitData.Length > index)
                {
                    m_LoseCount = Utility.ParseStrToInt(splitData[index++], 0);
                }
                if (splitData.Length > index)
                {
                    m_GameMode = Utility.ParseStrToInt(splitData[index++], 0);
                }
            }
        }
    }
}

/// <summary>
/// Holds one EventSpecificData per event ID. Every mutator creates a missing entry first, so
/// callers never need to register an event beforehand. Each mutator also overwrites m_GameMode with
/// the mode passed in, and UpdateEventSpecificDataList later uses that mode to choose which live
/// list to check.
/// </summary>
public class EventSpecificDataHandler
{
    // Running League List saving
    public Dictionary<string, EventSpecificData> m_EventSpecificDataList = new Dictionary<string, EventSpecificData>();
    private const string _opSep2 = "27;";

    public EventSpecificDataHandler()
    {
    }

    /// <summary>
    /// Returns null for an unknown ID instead of creating an entry, unlike the mutators below.
    /// </summary>
    public EventSpecificData GetEventSpecificData(string evtID)
    {
        if(m_EventSpecificDataList.ContainsKey(evtID))
        {
            return m_EventSpecificDataList[evtID];
        }
        return null;
    }

    /// <summary>
    /// Adds to the stored total, so 120 followed by +30 gives 150. SetRespectPoint below replaces
    /// the total instead.
    /// </summary>
    public void AddRespectPoint(string evtID,eGameMode mode,long respectPt)
    {
        if (!m_EventSpecificDataList.ContainsKey(evtID))
        {
            EventSpecificData d = new EventSpecificData(evtID);
            m_EventSpecificDataList.Add(evtID, d);
        }
        m_EventSpecificDataList[evtID].m_RepectPoints += respectPt;
        m_EventSpecificDataList[evtID].m_GameMode = (int)mode;
    }
    public void SetRespectPoint(string evtID,eGameMode mode, long respectPt)
    {
        if (!m_EventSpecificDataList.ContainsKey(evtID))
        {
            EventSpecificData d = new EventSpecificData(evtID);
            m_EventSpecificDataList.Add(evtID, d);
        }
        m_EventSpecificDataList[evtID].m_RepectPoints = respectPt;
        m_EventSpecificDataList[evtID].m_GameMode = (int)mode;
    }

    /// <summary>
    /// Bumps the current streak and raises the best streak when the current one passes it. With
    /// best 4 and streak 4, the streak becomes 5 and best becomes 5; with best 7, best stays 7.
    /// </summary>
    public void IncrementWinsteak(string evtID, eGameMode mode)
    {
        if (!m_EventSpecificDataList.ContainsKey(evtID))
        {
            EventSpecificData d = new EventSpecificData(evtID);
            m_EventSpecificDataList.Add(evtID, d);
        }

        m_EventSpecificDataList[evtID].m_Winsteak = m_EventSpecificDataList[evtID].m_Winsteak + 1;
        m_EventSpecificDataList[evtID].m_GameMode = (int)mode;

        if (m_EventSpecificDataList[evtID].m_BestWinSteak < m_EventSpecificDataList[evtID].m_Winsteak)
        {
            m_EventSpecificDataList[evtID].m_BestWinSteak = m_EventSpecificDataList[evtID].m_Winsteak;
        }


    }

    /// <summary>
    /// Zeroes only the current streak; m_BestWinSteak keeps its peak.
    /// </summary>
    public void ResetWinStreak(string evtID, eGameMode mode)
    {
        if (!m_EventSpecificDataList.ContainsKey(evtID))
        {
            EventSpecificData d = new EventSpecificData(evtID);
            m_EventSpecificDataList.Add(evtID, d);
        }
        m_EventSpecificDataList[evtID].m_Winsteak = 0;
        m_EventSpecificDataList[evtID].m_GameMode = (int)mode;
    }
    public void IncrementWinCount(string evtID, eGameMode mode)
    {
        if (!m_EventSpecificDataList.ContainsKey(evtID))
        {
            EventSpecificData d = new EventSpecificData(evtID);
            m_EventSpecificDataList.Add(evtID, d);
        }
        m_EventSpecificDataList[evtID].m_WinCount = m_EventSpecificDataList[evtID].m_WinCount + 1;
        m_EventSpecificDataList[evtID].m_GameMode = (int)mode;
    }
    public void IncrementLoseCount(string evtID, eGameMode mode)
    {
        if (!m_EventSpecificDataList.ContainsKey(evtID))
        {
            EventSpecificData d = new EventSpecificData(evtID);
            m_EventSpecificDataList.Add(evtID, d);
        }
        m_EventSpecificDataList[evtID].m_LoseCount = m_EventSpecificDataList[evtID].m_LoseCount + 1;
        m_EventSpecificDataList[evtID].m_GameMode = (int)mode;
    }
    /// <summary>
    /// The separator goes between entries only, not after the last. One entry yields just its own
    /// packed text, and an empty dictionary yields an empty string. Entry order follows the
    /// dictionary's enumeration.
    /// </summary>
    public string Pack()
    {
        string save = string.Empty;
        int index = 0;
        foreach (KeyValuePair<string, EventSpecificData> keyValue in m_EventSpecificDataList)
        {
            save += keyValue.Value.Pack();
            if (index < m_EventSpecificDataList.Count - 1)
                save += _opSep2;

            index++;
        }
        return save;
    }

    /// <summary>
    /// Always clears first, so null or empty input leaves the handler empty. Empty chunks are
    /// skipped. Each entry is keyed by the ID read from its chunk, and Dictionary.Add throws if two
    /// chunks carry the same ID.
    /// </summary>
    public void Load(string data)
    {
        m_EventSpecificDataList.Clear();
        if (string.IsNullOrEmpty(data)==false)
        {
            string[] separator = { _opSep2 };
            string[] DT = data.Split(separator, System.StringSplitOptions.None);
            if (DT != null)
            {
                for (int i = 0; i < DT.Length; i++)
                {
                    if (string.IsNullOrEmpty(DT[i]) == false)
                    {
                        EventSpecificData _info = new EventSpecificData();
                        _info.Load(DT[i]);
                        m_EventSpecificDataList.Add(_info.m_eventID, _info);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prunes entries for leagues no longer offered. A PVP_EVENT or PVP_SEASONS entry is removed
    /// when the matching live list is non-empty and contains no league with its ID. If that list is
    /// null or empty, every entry of that mode is kept, and entries of any other mode are never
    /// touched.
    /// </summary>
    public void UpdateEventSpecificDataList()
    {
        List<EventData> tmpEventData = GameManager.Instance.EventManager.GetEvents(eGameMode.PVP_EVENT, BriviTec.BriviTecMultiplayer.RG_LeagueStatus.None, false);
        List<EventData> tmpSeasonsData = GameManager.Instance.EventManager.GetEvents(eGameMode.PVP_SEASONS, BriviTec.BriviTecMultiplayer.RG_LeagueStatus.None, false);

        // Walking indices downward means each removal only shortens the range already visited.
        // ElementAt(index) therefore stays within Count for the lower indices still to come.
        for (int index = m_EventSpecificDataList.Count-1;  index >= 0; index--)
        {
            EventSpecificData myData = m_EventSpecificDataList.ElementAt(index).Value;
            if (myData.m_GameMode == (int)eGameMode.PVP_EVENT)
            {
                if (tmpEventData != null && tmpEventData.Count > 0)
                {
                    if (tmpEventData.Any(x => x.league.id == myData.m_eventID))
                    {
                        continue;
                    }
                    else
                    {
                        m_EventSpecificDataList.Remove(myData.m_eventID);
                    }
                }
            }
            else if (myData.m_GameMode == (int)eGameMode.PVP_SEASONS)
            {
                if (tmpSeasonsData != null && tmpSeasonsData.Count > 0)
                {
                    if (tmpSeasonsData.Any(x => x.league.id == myData.m_eventID))
                    {
                        continue;
                    }
                    else
                    {
                        m_EventSpecificDataList.Remove(myData.m_eventID);
                    }
                }
            }
        }
    }
}
#region SummaryData
/// <summary>
/// Builds the player's summary string from two character lists that the Init methods refill.
/// SummaryFieldSeparator joins character entries within a section, and SectionSeparator divides
/// sections; both must differ from the per-character terminator.
/// </summary>
public class SummaryData
{
    public static string SummaryFieldSeparator = "92;";
    public static string SectionSeparator = "93;";
    private List<CharacterDataSummary> m_playerAllCharacter = new List<CharacterDataSummary>();
    private  List<CharacterDataSummary> m_playerDefenseCharacter = new List<CharacterDataSummary>();
   
    public SummaryData()
    {
    }
    /// <summary>
    /// Holds every owned character collected by InitAllCharacters, with no filtering or sorting.
    /// The setter swaps in a list object, which the next InitAllCharacters call then clears and
    /// refills.
    /// </summary>
    public List<CharacterDataSummary> PlayerTopCharacters
    {
        get
        {
            return m_playerAllCharacter;
        }
        set
        {
            m_playerAllCharacter = value;
        }
    }

    public List<CharacterDataSummary> PlayerDefenseTeamList
    {
        get
        {
            return m_playerDefenseCharacter;
        }
        set
        {
            m_playerDefenseCharacter = value;
        }
    }

    /// <summary>
    /// Clears first, so repeated calls don't duplicate entries. Every entry built here has class
    /// bonus 0 and stats multiplier 1.
    /// </summary>
    public void InitAllCharacters()
    {
        m_playerAllCharacter.Clear();
        List<COwnedCharacter> tmpList = GameManager.Instance.MyPlayerData.OwnedCharacters.Values.ToList();

        for (int i = 0; i < tmpList.Count; ++i)
        {
            // collecting all owned characters
            COwnedCharacter tmpChar = tmpList[i];
            var character = new CharacterDataSummary(tmpChar.Character.m_eNames, tmpChar.Character.CharacterRarity, (int)tmpChar.Character.CurrentRank, (int)tmpChar.Character.CurrentLevel, 
                (float)tmpChar.Character.CharRating, 0, 1, (int)tmpChar.Character.OverDriveLevel);
            m_playerAllCharacter.Add(character);
        }
    }

    public void InitPlayerStats()
    {
        float CurrentMaxRating = 0;
        List<COwnedCharacter> tmpList = GameManager.Instance.MyPlayerData.OwnedCharacters.Values.ToList();
        for (int i = 0; i < tmpList.Count; ++i)
        {
            COwnedCharacter tmpChar = tmpList[i];
           CurrentMaxRating += (float)tmpChar.Character.m_MinCharRating;
        }

        int donation = 0;
        if (BriviTec.BriviTecMultiplayer.Instance != null && BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer != null && BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.customData != null)
        {
            string customData = BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.customData.ToString();
            if (!string.IsNullOrEmpty(customData))
            {
                Dictionary<string, object> customDataDict = Playblazer.MiniJSON.Json.Deserialize(customData) as Dictionary<string, object>;
                if (customDataDict != null && customDataDict.ContainsKey("Donations"))
                {
                    donation = int.Parse(customDataDict["Donations"].ToString());
                }
            }
        }
    }

    /// <summary>
    /// Slots without a character are skipped, so the list can be shorter than CharacterSlots and
    /// its indices need not match slot indices. For example, slots [A, empty, B] give [A, B].
    /// </summary>
    public void InitDefenseCharacters()
    {
        m_playerDefenseCharacter.Clear();
        for (int i = 0; i < GameManager.Instance.MyPlayerData.RivalDefenseTeam.CharacterSlots.Count; ++i)
        {
            CharacterSlot tmpTeamSlot = GameManager.Instance.MyPlayerData.RivalDefenseTeam.CharacterSlots[i];
            CharacterDetails tmpCharacter = tmpTeamSlot.GetCharacter();

            if(tmpCharacter != null)
            { 
                // The rating is rounded up before storing, so 152.3 becomes 153.
                var character = new CharacterDataSummary(tmpCharacter.m_eNames, tmpCharacter.CharacterRarity, (int)tmpCharacter.CurrentRank, 
                    (int)tmpTeamSlot.GetCharacter().CurrentLevel, Mathf.CeilToInt((float)tmpCharacter.CharRating),0, 1, (int)tmpCharacter.OverDriveLevel);
                // The slot bonus applies only when the slot's ClassForDefenseTeam equals the
                // character's color; otherwise the bonus stays 0.
                if (tmpTeamSlot.ClassForDefenseTeam == tmpCharacter.CharacterColor)
                {
                    character.m_classBonusMultiplier = tmpTeamSlot.BonusForSlot;
                }
                m_playerDefenseCharacter.Add(character);
             }
         }
    }

    /// <summary>
    /// Calls the three Init methods first, so the packed lists always reflect current player data.
    /// Earlier UpdateDefenseCharacter edits, or list contents assigned through the setters, are
    /// replaced.
    /// </summary>
    public string PackPlayerData()
    {
        InitAllCharacters();
        InitDefenseCharacters();
        InitPlayerStats();

        // Splitting the result on SectionSeparator yields eight parts: top characters, empty,
        // wallet, defense characters, empty, PvP stats, empty, event data. Readers depend on these
        // positions.
        string data = string.Empty;
        
        string _saveTopCharacter = string.Empty;
        string strTmp = string.Empty;
        // With no characters the section is only its separator, so readers see an empty part
        // rather than a missing one.
        if (m_playerAllCharacter !=null && m_playerAllCharacter.Count > 0)
        {
            for (int i = 0; i < m_playerAllCharacter.Count; i++)
            {
                // SummaryFieldSeparator goes between entries only, and each entry keeps its own
                // trailing terminator from Pack.
                strTmp = strTmp + m_playerAllCharacter[i].Pack();
                if (i < m_playerAllCharacter.Count - 1)
                    strTmp += SummaryFieldSeparator;
            }

        }
        _saveTopCharacter += strTmp;
        _saveTopCharacter += SectionSeparator;

        string _saveDefenseCharacter = string.Empty;
        string strTmp3 = string.Empty;
        if (m_playerDefenseCharacter != null && m_playerDefenseCharacter.Count > 0)
        {
            for (int i = 0; i < m_playerDefenseCharacter.Count; i++)
            {
                strTmp3 = strTmp3 + m_playerDefenseCharacter[i].Pack();
                if (i < m_playerDefenseCharacter.Count - 1)
                    strTmp3 += SummaryFieldSeparator;
            }
        }
        _saveDefenseCharacter += strTmp3;
        _saveDefenseCharacter += SectionSeparator;

        data += _saveTopCharacter;
        data += SectionSeparator;

        // Joins twelve wallet values with '|' and no trailing bar. The first four are written with
        // ToString and the last eight through GetEncrypted(), so readers must split on '|' and
        // take positions 0 to 11 in this order.
        string wallet = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}|{11}",
             (GameManager.Instance.MyPlayerData.MyWallet.huu.ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.huv.ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.huw.ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.hux.ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.azp.GetEncrypted().ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.azq.GetEncrypted().ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.azr.GetEncrypted().ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.azs.GetEncrypted().ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.azt.GetEncrypted().ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.azu.GetEncrypted().ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.azv.GetEncrypted().ToString()),
             (GameManager.Instance.MyPlayerData.MyWallet.azw.GetEncrypted().ToString()));
        data += wallet;

        data += SectionSeparator;
        data += _saveDefenseCharacter;
        data += SectionSeparator; 
        data += GameManager.Instance.m_progressionData.PvPProgressionData.PvPStatsData.Pack();
        data += SectionSeparator;
        // Appending string.Empty leaves this section empty. The separators on both sides still
        // keep the event data in the last position.
        data += string.Empty;
        data += SectionSeparator;
        data+= GameManager.Instance.m_progressionData.PvPProgressionData.EventSpecificDataHandler.Pack();

        return data;
    }

    /// <summary>
    /// Replaces the entry at a_index when it exists; otherwise it appends at the end, not at
    /// a_index. With Count 2 and index 5, the character lands at position 2. Unlike
    /// InitDefenseCharacters, the rating is not rounded up and the class bonus is always 0.
    /// PackPlayerData rebuilds this list, so these edits last only until the next pack.
    /// </summary>
    public void UpdateDefenseCharacter(CharacterDetails a_charRef, int a_index)
    {
        CharacterDataSummary tmpCharRef = null;
        if (m_playerDefenseCharacter.Count <= a_index)
        {
            tmpCharRef = new CharacterDataSummary(a_charRef.m_eNames, a_charRef.CharacterRarity, (int)a_charRef.CurrentRank, (int)a_charRef.CurrentLevel, 
                (float)a_charRef.CharRating,0, 1, (int)a_charRef.OverDriveLevel);
            m_playerDefenseCharacter.Add(tmpCharRef);
        }
        else
        {
            tmpCharRef = new CharacterDataSummary(a_charRef.m_eNames, a_charRef.CharacterRarity, (int)a_charRef.CurrentRank, (int)a_charRef.CurrentLevel, 
                (float)a_charRef.CharRating,0, 1, (int)a_charRef.OverDriveLevel);
            m_playerDefenseCharacter[a_index] = tmpCharRef;
        }
    }
}
#endregion
