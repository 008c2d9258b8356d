/*
 * ScriptableObject holding the list of CharacterRankUp requirements, written to and read from
 * CharacterFiles/RankUpReqConfigFiles/<asset name>.txt through a private wrapper; Init only
 * guarantees a non-null list, while Initialize runs Load and replaces the list whenever a wrapper
 * comes back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharRankUpReqConfig : ScriptableObject
{
	[SerializeField]
	[HeaderAttribute("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
	private List<CharacterRankUp> m_RankUpReqList;

	public List<CharacterRankUp> MyRankUpReqList
	{
		get
		{
			return m_RankUpReqList;
		}
	}

	public void Init()
	{
		// Only a null list is replaced with an empty one; an existing list is kept.
		if(m_RankUpReqList == null)
		{
			m_RankUpReqList = new List<CharacterRankUp>();
		}
	}

	public void Initialize()
	{
		Load();
	}

	/// <summary>
	/// Hands the wrapper the same list reference and builds the path from the asset name, so
	/// renaming the asset changes which file is written and later loaded.
	/// </summary>
	[ContextMenu("Save")]
	private void Save()
	{
		iCDNUnityJSON cdnUnityJSON = new iCDNUnityJSON();
		CharRankUpReqConfigWrapper obj = new CharRankUpReqConfigWrapper();
		obj.m_RankUpReqList = m_RankUpReqList;
		
		cdnUnityJSON.SetObject(obj, "CharacterFiles/RankUpReqConfigFiles/"+base.name+".txt", typeof(CharRankUpReqConfigWrapper));
		Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("CharacterFiles/RankUpReqConfigFiles/"+base.name+".txt"));
	}

	[ContextMenu("Load")]
	void Load()
	{
		iCDNUnityJSON cdnUnityJSON = new iCDNUnityJSON();
		CharRankUpReqConfigWrapper obj = (CharRankUpReqConfigWrapper)cdnUnityJSON.GetObject("CharacterFiles/RankUpReqConfigFiles/"+base.name+".txt", typeof(CharRankUpReqConfigWrapper));
		
		if(obj != null)
		{
			m_RankUpReqList = obj.m_RankUpReqList;
		}
	}

	[Serializable]
	private class CharRankUpReqConfigWrapper
	{
		public List<CharacterRankUp> m_RankUpReqList;
	}	
}
