/*
 * Holds every Gacha definition in a ScriptableObject and moves the list to and from the JSON text
 * asset Gacha/GachaCollection.txt through iCDNUnityJSON, wrapped in GachaDataWrapper. Init just
 * runs Load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GachaCollection : ScriptableObject
{

    public List<Gacha> m_GachaCollectionList;


    public static string AssetPath = "Gacha/";

    public GachaCollection()
    {
        if (m_GachaCollectionList == null)
        {
            m_GachaCollectionList = new List<Gacha>();
        }
    }

	public void AddGachaCollection()
	{
		Gacha t = new Gacha();
		m_GachaCollectionList.Add(t);
		// Each new gacha gets one default option right away.
		t.AddGachaOption();
	}

    public void Init()
    {
        Load();
    }

    [ContextMenu("Save")]
    public void Save()
    {
        GachaDataWrapper wrapper = new GachaDataWrapper();
        // The wrapper references the live list, not a copy.
        wrapper.m_GachaCollectionList = m_GachaCollectionList;
        

        iCDNUnityJSON json = new iCDNUnityJSON();
        json.SetObject(wrapper, AssetPath + "GachaCollection.txt", typeof(GachaDataWrapper));

    }

    [ContextMenu("Load")]
    public void Load()
    {
        iCDNUnityJSON json = new iCDNUnityJSON();
        GachaDataWrapper wrapper = (GachaDataWrapper)json.GetObject(AssetPath + "GachaCollection.txt", typeof(GachaDataWrapper));

        // When no wrapper comes back, the current list is left unchanged.
        if (wrapper != null)
        {
            m_GachaCollectionList = wrapper.m_GachaCollectionList;
        }
    }
}


[Serializable]
public class GachaDataWrapper
{

    public List<Gacha> m_GachaCollectionList;
}
