/*
 * Catalogue of rank-up materials, looked up by tier and material type and stored as JSON at
 * ItemCollections/RankUpMaterials/RankUpCollection.txt. Initialize loads the list and then runs
 * InitItem on every material, which builds each store key from category, tier and type and asks
 * GameManager for its pricing entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankUpCollection : ScriptableObject
{
	[SerializeField]
	[HeaderAttribute("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
	private List<RankUpMaterial> m_rankUpMatCollection;

	public List<RankUpMaterial> RankUpMatCollection
	{
		get
		{
			return m_rankUpMatCollection;
		}
	}

	public void Init()
	{
		if(m_rankUpMatCollection == null)
		{
			m_rankUpMatCollection = new List<RankUpMaterial>();
		}
	}

	public void Initialize()
	{
		Load();
	}

	/// <summary>
	/// Linear search returning the first material whose tier and type both match, or null when none
	/// does; the RankUpMaterial(tier, type) constructor copies its fields from this result.
	/// </summary>
	public RankUpMaterial GetRankupMaterial(eTierType tierTypes, eRankUpMaterialTypes a_MatType)
	{
		foreach(RankUpMaterial tmp in m_rankUpMatCollection)
		{
			if(tmp.m_tier == tierTypes && tmp.m_MatType == a_MatType)
			{
				return tmp;
			}
		}
		return null;
	}
	
	[ContextMenu("Save")]
	public void Save()
	{
		RankUpCollectionWrapper wrapper = new RankUpCollectionWrapper();
		wrapper.m_rankUpMatCollection = m_rankUpMatCollection;

		iCDNUnityJSON cdnUnityJSON = new iCDNUnityJSON();
		cdnUnityJSON.SetObject(wrapper, "ItemCollections/RankUpMaterials/RankUpCollection.txt", typeof(RankUpCollectionWrapper));
		Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/RankUpMaterials/RankUpCollection.txt"));
	}
	
	// Loads data from json
	[ContextMenu ("Load")]
	private void Load()
	{
		iCDNUnityJSON cdnUnityJSON = new iCDNUnityJSON();
		RankUpCollectionWrapper wrapper = new RankUpCollectionWrapper();
		// This result replaces the wrapper created just above; when it is null the current list is
		// kept and still gets InitItem.
		wrapper = (RankUpCollectionWrapper)cdnUnityJSON.GetObject("ItemCollections/RankUpMaterials/RankUpCollection.txt", typeof(RankUpCollectionWrapper));

		if(wrapper != null)
		{
			m_rankUpMatCollection = wrapper.m_rankUpMatCollection;
		}

		for(int i=0; i<m_rankUpMatCollection.Count; ++i)
		{
			m_rankUpMatCollection[i].InitItem();
		}
	}

	private class RankUpCollectionWrapper
	{
		[SerializeField]
		public List<RankUpMaterial> m_rankUpMatCollection = new List<RankUpMaterial>();
	}
}
