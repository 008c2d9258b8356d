using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
/// <summary>
/// This is the Collection(pool) of rewards . There can be multiple types of rewards(eg normal or amazing) and they defined in eRewardItemPoolType. the colection of items are stored here and can be accessed .
/// </summary>
public class RewardPoolCollection : ScriptableObject
{

  
    /// <summary>
    /// Each pool is told apart by m_eRewardPoolType; only the first pool of a given type is ever
    /// drawn from.
    /// </summary>
    public List<RewardPool> m_RewardPoolCollectionList;
    public static string AssetPath = "Reward/";

    public RewardPoolCollection()
    {
        // Makes sure the list exists, so AddRewardsPoolCollection can add to it before anything
        // has been loaded.
        if (m_RewardPoolCollectionList == null)
        {
            m_RewardPoolCollectionList = new List<RewardPool>();

        }
    }


    /// <summary>
    /// Gets the type of the reward item based type defined in eRewardItemPoolType.
    /// </summary>
    /// <returns>The reward item.</returns>
    /// <param name="type">Type.</param>
    public RewardItem GetRewardItem(eRewardItemPoolType type)
    { 
        foreach (RewardPool rewardpool in m_RewardPoolCollectionList)
        {
            if (rewardpool.m_eRewardPoolType == type)
            {
                return  rewardpool.GetRewardItem();
            }
        }
        // An unknown type logs an error and returns null, so callers must handle a null item.
        Debug.LogError(" There is no rewardPoolType for "+type);
        return null;
    }


    /// <summary>
    /// Adds the rewards pool collection.
    /// </summary>
    public void AddRewardsPoolCollection()
    {


        RewardPool pool = new RewardPool();
        m_RewardPoolCollectionList.Add(pool);
        // The pool is already in the list, so the items filled in here are part of the collection.
        pool.AddRewardItems();

    }




    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init() {
      Load();
    }


    /// <summary>
    /// Save all the values to Json file
    /// </summary>
    [ContextMenu("Save")]
    public void Save()
    {
        RewardPoolDataWrapper wrapper = new RewardPoolDataWrapper();
        // The wrapper shares the same list rather than a copy, so the save reflects the list as it
        // is.
        wrapper.m_RewardPoolCollectionList = m_RewardPoolCollectionList;
        iCDNUnityJSON serializer = new iCDNUnityJSON();
        // Writes to "Reward/RewardPoolCollection.txt", the same path Load reads from.
        serializer.SetObject(wrapper,AssetPath + "RewardPoolCollection.txt", typeof(RewardPoolDataWrapper));

    }

    /// <summary>
    /// Laods from the json file
    /// </summary>
    [ContextMenu("Load")]
    public void Load()
    {
        iCDNUnityJSON serializer = new iCDNUnityJSON();
        RewardPoolDataWrapper wrapper = (RewardPoolDataWrapper)serializer.GetObject(AssetPath + "RewardPoolCollection.txt", typeof(RewardPoolDataWrapper));

        // If nothing is loaded, the current list is kept; otherwise the loaded list replaces it as
        // is.
        if (wrapper != null)
        {
            m_RewardPoolCollectionList = wrapper.m_RewardPoolCollectionList;
        }
       
    }

  
}

/// <summary>
/// This is data wrapper class so that the data can be serialised
/// </summary>
[System.Serializable]
public class RewardPoolDataWrapper
{
    public List<RewardPool> m_RewardPoolCollectionList;
}
