/*
 * Keeps a list of bundle packs in a ScriptableObject and stores it as JSON in
 * "bundle_collection.txt" under AssetPath through iCDNUnityJSON. Init just calls Load. Save and
 * Load pass the list inside a BundlePackDataWrapper, so the serializer handles one object whose
 * field holds the list. GetBundlePack scans the list for a bundle type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BundleCollection : ScriptableObject
{
	public List<BundlePack>	m_BundlePackCollectionList;
	public static string AssetPath = "Bundle/";

	public BundleCollection()
	{
		// The list is created only when it is still null, so AddBundlePackCollection can append
		// without a null check.
		if(m_BundlePackCollectionList == null)
		{
			m_BundlePackCollectionList = new List<BundlePack>();
		}
	}

	public void AddBundlePackCollection()
	{
		BundlePack item = new BundlePack();
		m_BundlePackCollectionList.Add( item);
		// The pack is already in the list by reference, so this first GachaItem is visible through
		// the collection.
		item.AddbundleItems();
	}

	public BundlePack GetBundlePack( eBundleCollectionType type)
	{
		// This is a linear scan that returns the first pack with a matching type. It returns null
		// when none matches, including on an empty list.
		for(int i = 0; i < m_BundlePackCollectionList.Count; i++)
		{
			if( m_BundlePackCollectionList[i].m_eBundleCollectionType == type )
			{
				return m_BundlePackCollectionList[i];
			}
		}
		return null;
	}


	public void Init()
	{
		Load();
	}
	
	[ ContextMenu("Save")]
	public void Save()
	{
		BundlePackDataWrapper Data = new BundlePackDataWrapper();
		// The wrapper holds a reference to this list, not a copy.
		Data.m_BundlePackCollectionList = m_BundlePackCollectionList;

		iCDNUnityJSON JsonData = new iCDNUnityJSON();
		JsonData.SetObject(Data, AssetPath + "bundle_collection.txt", typeof(BundlePackDataWrapper));
	}
	
	[ ContextMenu("Load")]
	public void Load()
	{
		iCDNUnityJSON JsonData = new iCDNUnityJSON();
		BundlePackDataWrapper Data = (BundlePackDataWrapper)JsonData.GetObject(AssetPath + "bundle_collection.txt", typeof(BundlePackDataWrapper));

		
		// When GetObject yields null, the current list is kept unchanged.
		if(Data != null)
		{
			// The loaded list replaces the in-memory one, so unsaved edits are lost.
			m_BundlePackCollectionList = Data.m_BundlePackCollectionList;
		}
	}
}

[Serializable]
public class BundlePackDataWrapper  // useful while serialization and de-serialization
{
	public List<BundlePack>	m_BundlePackCollectionList;

}
