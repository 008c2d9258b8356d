/*
 * Keeps one PvP reward table as an editable asset and moves it to and from a text file through
 * iCDNUnityJSON. Save copies the type and reward list into the serializable wrapper and passes it
 * on with a path built from the type. Each Load reads a wrapper from such a path and copies both
 * fields back. The file name therefore has to match the enum value's name, and the parameterless
 * Load relies on the asset's own name for that.
 */
using UnityEngine;
using BriviTec;

[System.Serializable]
public class PvPRewardDataWrapper
{
    public RewardList m_RewardList;
    public ePVPRewardsType m_ePVPRewardsType;
}

public class PvPRewardData  : ScriptableObject
{
    public static string AssetPath = "Reward/";

    public ePVPRewardsType m_ePVPRewardsType;
    public RewardList m_RewardList;

    public PvPRewardData()
    {
        m_RewardList = new RewardList();
    }

    [ContextMenu( "Save" )]
    public void Save()
    {
        PvPRewardDataWrapper dataWrapper = new PvPRewardDataWrapper();
        dataWrapper.m_ePVPRewardsType = m_ePVPRewardsType;
        dataWrapper.m_RewardList = m_RewardList;
        iCDNUnityJSON iCDNObject = new iCDNUnityJSON();
        // Concatenating the enum inserts its value name, so the path is AssetPath, that name, then
        // .txt.
        iCDNObject.SetObject(dataWrapper, AssetPath + m_ePVPRewardsType + ".txt", typeof(PvPRewardDataWrapper));
    }

    [ContextMenu("Load")]
    public void Load()
    {
        Debug.Log(this.name);
        Load(this.name);
    }

    public void Load(ePVPRewardsType type)
    {
        iCDNUnityJSON iCDNObject = new iCDNUnityJSON();
        PvPRewardDataWrapper dataWrapper = (PvPRewardDataWrapper)iCDNObject.GetObject(AssetPath + type + ".txt", typeof(PvPRewardDataWrapper));
        // A null wrapper leaves both fields as they were.
        if (dataWrapper != null)
        {
            m_ePVPRewardsType = dataWrapper.m_ePVPRewardsType;
            m_RewardList = dataWrapper.m_RewardList;
        }
    }

    public void Load(string type)
    {
        iCDNUnityJSON iCDNObject = new iCDNUnityJSON();
        PvPRewardDataWrapper dataWrapper = (PvPRewardDataWrapper)iCDNObject.GetObject(AssetPath + type + ".txt", typeof(PvPRewardDataWrapper));
        if (dataWrapper != null)
        {
            m_RewardList = dataWrapper.m_RewardList;
            m_ePVPRewardsType = dataWrapper.m_ePVPRewardsType;
        }
    }
}
