/*
 * Keeps the PvP rivals reward tables as an editable asset, one RewardList per rivals group. It
 * moves them to and from one fixed text file through iCDNUnityJSON. Save wraps the list for
 * serialization. Both Load methods read that same file and, when a wrapper comes back, replace the
 * whole list.
 */
using System.Collections.Generic;

using UnityEngine;
using BriviTec;

[System.Serializable]
public class PvPRivalsRewardDataWrapper
{
    public List<RewardList> m_ListOfRewardList;
}

public class PvPRivalsRewardData  : ScriptableObject
{
    public static string AssetPath = "Reward/";

    public List<RewardList>     m_ListOfRewardList;
    #region REWARD_LIST_ELEMENTS
    //REWARD_LIST_PHOENIX   = 0
    //REWARD_LIST_ROYALCOBRA= 1
    #endregion

    public PvPRivalsRewardData()
    {
        m_ListOfRewardList = new List<RewardList>();
        // One empty RewardList is created for every eRivalsGroup value below NONE. List index
        // therefore equals the group's integer value until a Load replaces the list with however
        // many entries the file holds.
        for ( int i = 0 ; i<(int)eRivalsGroup.NONE ; i++)
        {
            RewardList  reward_list = new RewardList();
            m_ListOfRewardList.Add( reward_list );
        }
    }

    [ContextMenu( "Save" )]
    public void Save()
    {
        PvPRivalsRewardDataWrapper dataWrapper = new PvPRivalsRewardDataWrapper();
        dataWrapper.m_ListOfRewardList = m_ListOfRewardList;
        iCDNUnityJSON iCDNObject = new iCDNUnityJSON();
        iCDNObject.SetObject( dataWrapper , AssetPath + "PvPRivalsRewards.txt" , typeof(PvPRivalsRewardDataWrapper) ); 

    }

    [ContextMenu("Load")]
    public void Load()
    {
        iCDNUnityJSON iCDNObject = new iCDNUnityJSON() ;
        PvPRivalsRewardDataWrapper dataWrapper = ( PvPRivalsRewardDataWrapper ) iCDNObject.GetObject( AssetPath + "PvPRivalsRewards.txt" , typeof(PvPRivalsRewardDataWrapper) );
        if( dataWrapper != null )
        {
            m_ListOfRewardList = dataWrapper.m_ListOfRewardList;
        }
        
    }

    public void Load( string type )
    {
        iCDNUnityJSON iCDNObject = new iCDNUnityJSON();
        // type does not enter the path, so this reads the same file as the parameterless Load.
        PvPRivalsRewardDataWrapper dataWrapper = (PvPRivalsRewardDataWrapper)iCDNObject.GetObject(AssetPath + "PvPRivalsRewards.txt", typeof(PvPRivalsRewardDataWrapper));
        if (dataWrapper != null)
        {
            m_ListOfRewardList = dataWrapper.m_ListOfRewardList;
        }
    }
    

}
