/*
 * Holds an opponent's identity, character lists, wallet, PvP stats and event data for a PvP match.
 * InitOpponent fills the identity from a BriviTec.RG_User. LoadData parses a full sectioned string
 * into the character lists, wallet, PvPStatsData and EventSpecificDataHandler, while Pack and
 * LoadSaveData round-trip only the defence team. Pieces within a section are split on
 * SummaryData.SummaryFieldSeparator, and sections on SummaryData.SectionSeparator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class PvPOpponentUserData
{
    private string m_username;

    private string m_oppDisplayName;
    private bool m_bIsBot;

    public int XpLevel;

    /// <summary>
    /// These start as empty objects, so LoadData can add to the lists and load into the wallet,
    /// stats and event handler without creating them. Setting a list property to null would break
    /// that.
    /// </summary>
    private List<CharacterDataSummary> m_OpponetUserAllCharacter = new List<CharacterDataSummary>();
    private List<CharacterDataSummary> m_OpponetUserDefenceCharacter = new List<CharacterDataSummary>();   
    private List<OpponentData> m_OpponentTeam = new List<OpponentData>();
    private NorneRex.OpponentWallet m_opponentWallet = new NorneRex.OpponentWallet();
    private PvPStatsData m_OppPvPStatsData = new PvPStatsData();
    private EventSpecificDataHandler m_OppEventSpecificDataHandler = new EventSpecificDataHandler();
    public PvPOpponentUserData()
    {
    }

    public string UserName
    {
        get
        {
            return m_username;
        }
        set
        {
            m_username = value;
        }
    }

    public BriviTec.RG_User User { get; set; }

    public List<CharacterDataSummary> DefenseTeamList
    {
        get
        {
            return m_OpponetUserDefenceCharacter;
        }
        set
        {
            m_OpponetUserDefenceCharacter = value;
        }
    }

    public List<CharacterDataSummary> AllCharactersList
    {
        get
        {
            return m_OpponetUserAllCharacter;
        }
        set
        {
            m_OpponetUserAllCharacter = value;
        }
    }

    public List<OpponentData> OpponentTeam
    {
        get
        {
            return m_OpponentTeam;
        }
        set
        {
            m_OpponentTeam = value;
        }
    }

    public PvPStatsData OppPvPStatsData
    {
        get
        {
            return m_OppPvPStatsData;
        }
        set
        {
            m_OppPvPStatsData = value;
        }
    }

    public EventSpecificDataHandler OppEventSpecificDataHandler
    {
        get
        {
            return m_OppEventSpecificDataHandler;
        }
        set
        {
            m_OppEventSpecificDataHandler = value;
        }
    }

    public string OppDisplayName
    {
        get
        {
            return m_oppDisplayName;
        }
        set
        {
            m_oppDisplayName = value;
        }
    }

    public bool IsBot
    {
        get
        {
            return m_bIsBot;
        }
        set
        {
            m_bIsBot = value;
        }    
    }

    /// <summary>
    /// u must not be null, since its fields are read directly. The display name comes from
    /// AsyncGameManager, while UserName takes the raw userName.
    /// </summary>
    public void InitOpponent(BriviTec.RG_User u)
    {
        User = u;
        OppDisplayName = AsyncGameManager.GetInstance.GetUserName(u);
        UserName = u.userName;
        IsBot = u.bIsBot;
    }

    /// <summary>
    /// Returns a new list holding each opponent's m_characterDetails in team order. When the team
    /// is null or empty it returns an empty list, so callers never receive null.
    /// </summary>
    public List<CharacterDetails> GetTeamDetails()
    {
        List<CharacterDetails> team = new List<CharacterDetails>();
        if (OpponentTeam == null || OpponentTeam.Count <= 0)
        {
        
            return team;
        }

        for (int i = 0; i < OpponentTeam.Count; i++)
        {
            team.Add(OpponentTeam[i].m_characterDetails);
        }

        return team;
    }

    /// <summary>
    /// Packs only the defence team, each entry followed by the field separator, and returns an
    /// empty string when there is no team. As a side effect it also clears the display name and bot
    /// flag, so calling Pack before reading those values loses them.
    /// </summary>
    public string Pack()
    {
        string del = SummaryData.SummaryFieldSeparator;

        string dataToPack = string.Empty;

        m_oppDisplayName = string.Empty;
        m_bIsBot = false;

        if (DefenseTeamList != null && DefenseTeamList.Count > 0)
        {
            for (int i = 0; i < DefenseTeamList.Count; i++)
            {
                dataToPack += string.Format("{0}{1}",DefenseTeamList[i].Pack(),del);
            }
        }

        return dataToPack;
    }

    /// <summary>
    /// Replaces DefenseTeamList with a fresh list rather than adding to it. Empty pieces, including
    /// the one after Pack's trailing separator, are skipped, and null or empty input keeps the
    /// current list.
    /// </summary>
    public void LoadSaveData(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] _delimitter = new string[] { SummaryData.SummaryFieldSeparator };
            string[] newData = data.Split(_delimitter, StringSplitOptions.None);

            if (newData != null && newData.Length > 0)
            {
                DefenseTeamList = new List<CharacterDataSummary>();
                for (int i = 0; i < newData.Length; i++)
                {
                    if (!string.IsNullOrEmpty(newData[i]))
                    {
                        CharacterDataSummary temp = new CharacterDataSummary();
                        temp.Load(newData[i]);
                        DefenseTeamList.Add(temp);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Expects sections in this order: 0 all characters, 1 defence team, 2 wallet, 3 PvP stats, 4
    /// not read here, 5 event data. data must not be null, since it is split without a check. Both
    /// character lists are added to, not replaced, so loading twice duplicates entries.
    /// </summary>
    public void LoadData(string data)
    {
        string[] _delimitter = new string[] { SummaryData.SummaryFieldSeparator };
        string[] _delimitter1 = new string[] { SummaryData.SectionSeparator };
        string[] arrDataSep = data.Split(_delimitter1, StringSplitOptions.None);
        string[] allData = arrDataSep[0].Split(_delimitter, StringSplitOptions.None);
        // Only section 0 is required. Missing later sections give an empty defence array and empty
        // wallet text, so a string with no section separator loads just the all-characters list.
        string[] defData = arrDataSep.Length > 1 ? arrDataSep[1].Split(_delimitter, StringSplitOptions.None) : new string[0];
        string walletData = arrDataSep.Length > 2 ? arrDataSep[2] : string.Empty;

        if (allData != null && allData.Length > 0)
        {
            for (int i = 0; i < allData.Length; i++)
            {
                if (!string.IsNullOrEmpty(allData[i]))
                {
                    CharacterDataSummary temp = new CharacterDataSummary();
                    temp.Load(allData[i]);
                    AllCharactersList.Add(temp);
                }
            }
        }

        if (defData != null && defData.Length > 0)
        {
            for (int i = 0; i < defData.Length; i++)
            {
                if (!string.IsNullOrEmpty(defData[i]))
                {
                    CharacterDataSummary temp = new CharacterDataSummary();
                    temp.Load(defData[i]);
                    DefenseTeamList.Add(temp);
                }
            }
        }

        if (arrDataSep.Length > 2)
        {
            string[] finalData;
            int counter;

            if (!string.IsNullOrEmpty(walletData))
            {
                // Wallet values are separated by '|' and read in a fixed order of fourteen: CU1,
                // CU2, RP1, RP2, PTS1 to PTS4, then points and shards for three Dortedex season
                // bonuses. Values past the end of a short string keep their previous values, so
                // "5|7" sets only CU1 and CU2.
                finalData = walletData.Split('|');
                counter = 0;
                if (finalData.Length > counter) m_opponentWallet.CU1 = Utility.ParseStrToInt64(finalData[counter++], 0);
                if (finalData.Length > counter) m_opponentWallet.CU2 = Utility.ParseStrToInt64(finalData[counter++], 0);
                if (finalData.Length > counter) m_opponentWallet.RP1 = Utility.ParseStrToInt64(finalData[counter++], 0);
                if (finalData.Length > counter) m_opponentWallet.RP2 = Utility.ParseStrToInt64(finalData[counter++], 0);
                if (finalData.Length > counter) m_opponentWallet.PTS1 = Utility.ParseStrToInt64(finalData[counter++], 0);
                if (finalData.Length > counter) m_opponentWallet.PTS2 = Utility.ParseStrToInt64(finalData[counter++], 0);
                if (finalData.Length > counter) m_opponentWallet.PTS3 = Utility.ParseStrToInt64(finalData[counter++], 0);
                if (finalData.Length > counter) m_opponentWallet.PTS4 = Utility.ParseStrToInt64(finalData[counter++], 0);
                // The season bonus values go through SetEncrypted rather than plain assignment.
                if (finalData.Length > counter) m_opponentWallet.DortedexSeasonBonus1_Points.SetEncrypted(Utility.ParseStrToInt64(finalData[counter++], 0));
                if (finalData.Length > counter) m_opponentWallet.DortedexSeasonBonus1_Shards.SetEncrypted(Utility.ParseStrToInt64(finalData[counter++], 0));
                if (finalData.Length > counter) m_opponentWallet.DortedexSeasonBonus2_Points.SetEncrypted(Utility.ParseStrToInt64(finalData[counter++], 0));

                if (finalData.Length > counter) m_opponentWallet.DortedexSeasonBonus2_Shards.SetEncrypted(Utility.ParseStrToInt64(finalData[counter++], 0));
                if (finalData.Length > counter) m_opponentWallet.DortedexSeasonBonus3_Points.SetEncrypted(Utility.ParseStrToInt64(finalData[counter++], 0));
                if (finalData.Length > counter) m_opponentWallet.DortedexSeasonBonus3_Shards.SetEncrypted(Utility.ParseStrToInt64(finalData[counter++], 0));
            }
        }

        if (arrDataSep.Length > 3)
        {
            // Pvp Data        
            m_OppPvPStatsData.Load(arrDataSep[3]);
        }

        // Section 4 is never read, so event data is loaded only when the string has at least six
        // sections.
        if (arrDataSep.Length > 5)
        {
            // Event Data
            m_OppEventSpecificDataHandler.Load(arrDataSep[5]);
        }

    }
}
