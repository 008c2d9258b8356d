/*
 * Holds four lists of Reward values: one indexed by character rarity and three indexed by show
 * type for team win, participation and loss. Init replaces every list with fresh default Reward
 * objects, six for rarity and twenty-two for each team list, while Initialize calls Load, which
 * overwrites all four lists from a JSON file read through iCDNUnityJSON. The getters index
 * straight into a list by casting the enum to int, so the list must hold an entry at that
 * position. Save copies the four lists into a wrapper, writes it to the same path and refreshes
 * the project asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverDriveRwdData : ScriptableObject
{
    public List<Reward> m_CharRarityRwds;
    public List<Reward> m_TeamSystemRwds;
    public List<Reward> m_TeamSystemRwds_Participate;
    public List<Reward> m_TeamSystemRwds_Lose;

    public void Init()
    {
        InitCharRarityRwds();
        InitTeamSystemRwds_Win();
        InitTeamSystemRwds_Participate();
        InitTeamSystemRwds_Lose();
    }

    public void InitCharRarityRwds()
    {
        m_CharRarityRwds = new List<Reward>();
        // The bound is inclusive, so i runs 0 through 5 and the list ends with six entries at
        // indices 0 to 5.
        for( int i = 0; i <= 5; i++)
        {
            Reward rwd = new Reward();
            m_CharRarityRwds.Add(rwd);
        }
    }

    public void InitTeamSystemRwds_Win()
    {
        m_TeamSystemRwds = new List<Reward>();
        // Twenty-two entries, indices 0 to 21, one per show type value cast to int; the
        // participate and lose lists use the same count.
        for(int i=0;i<22;i++)
        {
            Reward rwd = new Reward();
            m_TeamSystemRwds.Add(rwd);
        }
    }

    public void InitTeamSystemRwds_Participate()
    {
        m_TeamSystemRwds_Participate = new List<Reward>();
        for (int i = 0; i < 22; i++)
        {
            Reward rwd = new Reward();
            m_TeamSystemRwds_Participate.Add(rwd);
        }
    }

    public void InitTeamSystemRwds_Lose()
    {
        m_TeamSystemRwds_Lose = new List<Reward>();
        for (int i = 0; i < 22; i++)
        {
            Reward rwd = new Reward();
            m_TeamSystemRwds_Lose.Add(rwd);
        }
    }

    public void Initialize()
    {
        Load();
    }

    public Reward GetRewardForRarity(eRarity a_eRarity)
    {
        // There is no bounds check: an enum value whose int lies outside the list, such as 6 when
        // only six entries exist, throws ArgumentOutOfRangeException.
        return m_CharRarityRwds[(int)a_eRarity];
    }

    public Reward GetRewardForShowType_TeamWin(eShowType a_eShowType)
    {
        return m_TeamSystemRwds[(int)a_eShowType];
    }

    public Reward GetRewardForShowType_TeamParticipate(eShowType a_eShowType)
    {
        return m_TeamSystemRwds_Participate[(int)a_eShowType];
    }

    public Reward GetRewardForShowType_TeamLose(eShowType a_eShowType)
    {
        return m_TeamSystemRwds_Lose[(int)a_eShowType];
    }

    [ContextMenu("Save")]
    public void Save()
    {
        OverDriveRwdDataSaveWrapper item = new OverDriveRwdDataSaveWrapper();

        item.m_CharRarityRwds = m_CharRarityRwds;
        item.m_TeamSystemRwds = m_TeamSystemRwds;
        item.m_TeamSystemRwds_Participate = m_TeamSystemRwds_Participate;
        item.m_TeamSystemRwds_Lose = m_TeamSystemRwds_Lose;

        iCDNUnityJSON data = new iCDNUnityJSON();

        data.SetObject(item, "OverDriveRewards/OverDriveRewards.txt", typeof(OverDriveRwdDataSaveWrapper));

        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("OverDriveRewards/OverDriveRewards.txt"));
    }

    [ContextMenu("Load")]
    void Load()
    {
        iCDNUnityJSON data = new iCDNUnityJSON();

        OverDriveRwdDataSaveWrapper obj = (OverDriveRwdDataSaveWrapper)data.GetObject("OverDriveRewards/OverDriveRewards.txt", typeof(OverDriveRwdDataSaveWrapper));

        if (obj != null)
        {
            // All four lists are taken from the file together, including any the file left null,
            // and nothing changes when GetObject returns null.
            m_CharRarityRwds = obj.m_CharRarityRwds;
            m_TeamSystemRwds = obj.m_TeamSystemRwds;
            m_TeamSystemRwds_Participate = obj.m_TeamSystemRwds_Participate;
            m_TeamSystemRwds_Lose = obj.m_TeamSystemRwds_Lose;
        }
    }

    public class OverDriveRwdDataSaveWrapper
    {
        public List<Reward> m_CharRarityRwds;
        public List<Reward> m_TeamSystemRwds;
        public List<Reward> m_TeamSystemRwds_Participate;
        public List<Reward> m_TeamSystemRwds_Lose;
    }
}
