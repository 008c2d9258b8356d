/*
 * Holds every GachaPool in a ScriptableObject and saves or loads the whole list as JSON text at
 * Gacha/GachaPoolCollection.txt through iCDNUnityJSON, wrapped in GachaPoolDataWrapper. Init
 * simply calls Load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GachaPoolCollection : ScriptableObject
{
    public List<GachaPool> m_GachaPoolCollectionList;

    public static string AssetPath = "Gacha/";

    public GachaPoolCollection()
    {
        if (m_GachaPoolCollectionList == null)
        {
            m_GachaPoolCollectionList = new List<GachaPool>();
        }
    }

	public void AddGachaPoolCollection()
	{
		GachaPool t = new GachaPool();
		m_GachaPoolCollectionList.Add(t);
		// A new pool starts with one default item.
		t.AddGachaItems();
	}

    public void Init()
    {
        Load();
    }

    [ContextMenu("Save")]
    public void Save()
    {
        GachaPoolDataWrapper wrapper = new GachaPoolDataWrapper();
        // Save writes the live list itself, since the wrapper only references it.
        wrapper.m_GachaPoolCollectionList = m_GachaPoolCollectionList;

        iCDNUnityJSON json = new iCDNUnityJSON();
        json.SetObject(wrapper, AssetPath + "GachaPoolCollection.txt", typeof(GachaPoolDataWrapper));
    }

    [ContextMenu("Load")]
    public void Load()
    {
        iCDNUnityJSON json = new iCDNUnityJSON();
        GachaPoolDataWrapper wrapper = (GachaPoolDataWrapper)json.GetObject(AssetPath + "GachaPoolCollection.txt", typeof(GachaPoolDataWrapper));

        // A null result from GetObject leaves the existing list in place instead of clearing it.
        if (wrapper != null)
        {
            m_GachaPoolCollectionList = wrapper.m_GachaPoolCollectionList;
        }
    }
}

[Serializable]
public class GachaPoolDataWrapper
{
    public List<GachaPool> m_GachaPoolCollectionList;
}
