/*
 * Character rank settings form a three-level tree: CharRankConfigCollection maps eRankConfigName
 * values to CharRankConfig assets, each holding an ordered list of SingleRankConfig entries that
 * pair a LevelUpConfig, a CharRankUpReqConfig and a rank-up cost. Each level has two setup calls:
 * Init only fills null references with fresh objects, while Initialize replaces data from JSON
 * text files and then reloads the referenced assets from Resources paths. JSON paths are built
 * from object names, so each instantiated copy is renamed before its Initialize runs. Save and
 * Load also appear as editor context-menu actions on the same paths.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class SingleRankConfig
{
	[SerializeField]
	LevelUpConfig m_LevelUpConfig;

	[SerializeField]
	CharRankUpReqConfig m_RankUpReqConfig;

	[SerializeField]
	ObscuredInt m_rankUpCost;

	/// <summary>
	/// Resources path that LoadConfigsFromJsonPaths uses to reload the LevelUpConfig; hidden in the
	/// Inspector but still serialized with the asset.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	string m_strLevelUpConfigResPath = string.Empty;

	[HideInInspector]
	[SerializeField]
	string m_strRankUpConfigResPath = string.Empty;

	public LevelUpConfig MyLevelUpConfig
	{
		get
		{
			return m_LevelUpConfig;
		}
	}

	public CharRankUpReqConfig MyRankUpReqConfig
	{
		get
		{
			return m_RankUpReqConfig;
		}
	}

	public ObscuredInt RankUpCost
	{
		get
		{
			return m_rankUpCost;
		}
	}


	/// <summary>
	/// Creates and Inits only the configs that are missing and leaves assigned ones untouched, so a
	/// second call changes nothing.
	/// </summary>
	public void Init()
	{
		if( m_LevelUpConfig == null )
		{
			m_LevelUpConfig = new LevelUpConfig();
			m_LevelUpConfig.Init();
		}

		if( m_RankUpReqConfig == null )
		{
			m_RankUpReqConfig = new CharRankUpReqConfig();
			m_RankUpReqConfig.Init();
		}
	}

	/// <summary>
	/// Forwards Initialize to whichever config is set; a null config is skipped rather than
	/// created, so Init must run first if both are needed.
	/// </summary>
	public void Initialize()
	{
		if( m_LevelUpConfig != null )
		{
			m_LevelUpConfig.Initialize();
		}

		if( m_RankUpReqConfig != null )
		{
			m_RankUpReqConfig.Initialize();
		}
	}

	public void SetJsonPathsFromConfigs()
	{
	}

	/// <summary>
	/// Replaces both configs with copies of the assets at the stored Resources paths; for the name,
	/// a path such as Ranks/LevelUp/Gold has its last slash at index 13, so Substring(14) gives
	/// Gold, while a path without a slash gives -1 + 1 = 0 and keeps the whole string.
	/// </summary>
	public void LoadConfigsFromJsonPaths()
	{
		m_LevelUpConfig = GameObject.Instantiate(Resources.Load(m_strLevelUpConfigResPath, typeof(LevelUpConfig))) as LevelUpConfig;
		m_LevelUpConfig.name = m_strLevelUpConfigResPath.Substring(m_strLevelUpConfigResPath.LastIndexOf('/')+1);
		m_LevelUpConfig.Initialize();

		m_RankUpReqConfig = GameObject.Instantiate(Resources.Load(m_strRankUpConfigResPath, typeof(CharRankUpReqConfig))) as CharRankUpReqConfig;
		// The copy is renamed before Initialize because CharRankUpReqConfig.Initialize calls Load,
		// which reads CharacterFiles/RankUpReqConfigFiles/<name>.txt, and Instantiate would
		// otherwise leave a name ending in (Clone).
		m_RankUpReqConfig.name = m_strRankUpConfigResPath.Substring(m_strRankUpConfigResPath.LastIndexOf('/')+1);
		m_RankUpReqConfig.Initialize();
	}
}

[Serializable]
public class CharRankConfig : ScriptableObject
{
	[HeaderAttribute("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
	public List<SingleRankConfig> m_RankList;

	/// <summary>
	/// Guarantees a non-null rank list and runs Init on every entry so each one has both
	/// sub-configs.
	/// </summary>
	public void Init()
	{
		if( m_RankList == null )
		{
			m_RankList = new List<SingleRankConfig>();
		}

		for( int i = 0; i < m_RankList.Count; ++i )
		{
			m_RankList[ i ].Init();
		}
	}

	/// <summary>
	/// Reloads the rank list from JSON first, then has each entry replace its configs from their
	/// Resources paths; a null or empty list after Load skips the second step.
	/// </summary>
	public void Initialize()
	{
		Load();

		if( m_RankList != null && m_RankList.Count > 0 )
		{
			for( int i = 0; i < m_RankList.Count; ++i )
			{
				m_RankList[ i ].LoadConfigsFromJsonPaths();
			}
		}
	}

	public void OnValidate()
	{
		for( int i = 0; i < m_RankList.Count; ++i )
		{
			m_RankList[i].SetJsonPathsFromConfigs();
		}
	}

	/// <summary>
	/// Writes the rank list inside a wrapper to CharacterFiles/RankConfigFiles/&lt;asset
	/// name&gt;.txt, the same path Load reads, so renaming the asset changes which file is written
	/// and read.
	/// </summary>
	[ContextMenu("Save")]
	void Save()
	{
		iCDNUnityJSON cdnUnityJSON = new iCDNUnityJSON();

		for( int i = 0; i < m_RankList.Count; ++i )
		{
			m_RankList[ i ].SetJsonPathsFromConfigs();
		}
			
		// The wrapper holds the same list reference, not a copy.
		CharRankConfigWrapper obj = new CharRankConfigWrapper();
		obj.m_RankList = m_RankList;

		Debug.Log("Saving Character Rank Config --- "+base.name);
		cdnUnityJSON.SetObject(obj, "CharacterFiles/RankConfigFiles/"+base.name+".txt", typeof(CharRankConfigWrapper));
		Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("CharacterFiles/RankConfigFiles/"+base.name+".txt"));
	}

	/// <summary>
	/// Replaces the rank list with the loaded one; when GetObject returns null the current list is
	/// kept.
	/// </summary>
	[ContextMenu("Load")]
	void Load()
	{
		iCDNUnityJSON cdnUnityJSON = new iCDNUnityJSON();
		CharRankConfigWrapper obj = (CharRankConfigWrapper)cdnUnityJSON.GetObject("CharacterFiles/RankConfigFiles/"+base.name+".txt", typeof(CharRankConfigWrapper));

		if(obj != null)
		{
			m_RankList = obj.m_RankList;
		}
	}

	[Serializable]
	private class CharRankConfigWrapper
	{
		public List<SingleRankConfig> m_RankList;
	}
}

/// <summary>
/// Links one eRankConfigName to its CharRankConfig asset; GetRankConfigByName searches these
/// entries by that name.
/// </summary>
[Serializable]
public class CharRankConfigInfo
{
	public eRankConfigName m_eRankConfigName;
	public CharRankConfig m_CharRankConfig;

	/// <summary>
	/// Resources path used by LoadCharRankConfigInfoFromSOPath; hidden in the Inspector but
	/// serialized.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	public string m_CharRankConfigResourcesPath;

	/// <summary>
	/// Init and Initialize both forward to the referenced asset, so m_CharRankConfig must be
	/// assigned before either is called.
	/// </summary>
	public void Init()
	{
		m_CharRankConfig.Init();
	}

	public void Initialize()
	{
		m_CharRankConfig.Initialize();
	}
	
	public void SetCharRankConfigInfoSOPath()
	{
	}
	
	/// <summary>
	/// Replaces the reference with a copy of the asset at the stored path, named after the last
	/// path segment so that its later Initialize reads CharacterFiles/RankConfigFiles/&lt;that
	/// name&gt;.txt.
	/// </summary>
	public void LoadCharRankConfigInfoFromSOPath()
	{
		m_CharRankConfig = GameObject.Instantiate(Resources.Load(m_CharRankConfigResourcesPath, typeof(CharRankConfig))) as CharRankConfig;
		m_CharRankConfig.name = m_CharRankConfigResourcesPath.Substring(m_CharRankConfigResourcesPath.LastIndexOf('/')+1);
	}
}

/// <summary>
/// Top-level asset whose list of rank config entries is saved to and loaded from
/// CharacterFiles/CharRankConfigCollection.txt.
/// </summary>
public class CharRankConfigCollection : ScriptableObject
{
	public List<CharRankConfigInfo> m_ListRankConfigInfo;

	public void Init()
	{
		// Only creates a list when none is set, so entries configured on the asset are kept.
		if( m_ListRankConfigInfo == null )
		{
			m_ListRankConfigInfo = new List<CharRankConfigInfo>();
		}
		for( int i = 0; i < m_ListRankConfigInfo.Count; ++i )
		{
			m_ListRankConfigInfo[ i ].Init();
		}
	}

	/// <summary>
	/// Order matters: Load replaces the entry list, then every entry reloads and renames its
	/// CharRankConfig copy, and only after that does Initialize run on each one, so each config
	/// reads the JSON file matching its name.
	/// </summary>
	public void Initialize()
	{
		Load();

		if( m_ListRankConfigInfo != null && m_ListRankConfigInfo.Count > 0 )
		{
			for( int i = 0; i < m_ListRankConfigInfo.Count; ++i )
			{
				m_ListRankConfigInfo[ i ].LoadCharRankConfigInfoFromSOPath();
			}
		}

		for( int i = 0; i < m_ListRankConfigInfo.Count; ++i )
		{
			m_ListRankConfigInfo[ i ].Initialize();
		}
	}

	public void OnValidate()
	{
		for( int i = 0; i < m_ListRankConfigInfo.Count; ++i )
		{
			m_ListRankConfigInfo[i].SetCharRankConfigInfoSOPath();
		}
	}

	/// <summary>
	/// Returns the config of the first entry with a matching name; later duplicates are never
	/// returned, and no match gives null.
	/// </summary>
	public CharRankConfig GetRankConfigByName(eRankConfigName _name)
	{
		CharRankConfigInfo info = m_ListRankConfigInfo.Find(x=>x.m_eRankConfigName == _name);
		return info != null ? info.m_CharRankConfig : null;
	}
	
	/// <summary>
	/// The wrapper gets a new list that holds the same entry objects, written to
	/// CharacterFiles/CharRankConfigCollection.txt.
	/// </summary>
	[ContextMenu("Save")]
	public void Save()
	{
		RankConfigCollectionSavingWrapper wrapperClass = new RankConfigCollectionSavingWrapper();

		for( int i = 0; i < m_ListRankConfigInfo.Count; ++i )
		{
			m_ListRankConfigInfo[ i ].SetCharRankConfigInfoSOPath();
		}
		
		wrapperClass.m_ListRankConfigInfo = new List<CharRankConfigInfo>();
		for( int i = 0; i < m_ListRankConfigInfo.Count; ++i )
		{
			wrapperClass.m_ListRankConfigInfo.Add( m_ListRankConfigInfo[ i ] );
		}

		iCDNUnityJSON cdnUnityJSON = new iCDNUnityJSON();
		cdnUnityJSON.SetObject(wrapperClass, "CharacterFiles/CharRankConfigCollection.txt", typeof(RankConfigCollectionSavingWrapper));
		Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("CharacterFiles/CharRankConfigCollection.txt"));
	}

	/// <summary>
	/// Copies the loaded entries into a fresh list; if GetObject returns null the current list
	/// stays.
	/// </summary>
	[ContextMenu ("Load")]
	void Load()
	{
		iCDNUnityJSON cdnUnityJSON = new iCDNUnityJSON();
		RankConfigCollectionSavingWrapper obj = (RankConfigCollectionSavingWrapper)cdnUnityJSON.GetObject("CharacterFiles/CharRankConfigCollection.txt", typeof(RankConfigCollectionSavingWrapper));

		if(obj != null)
		{
			m_ListRankConfigInfo = new List<CharRankConfigInfo>();
			for( int i = 0; i < obj.m_ListRankConfigInfo.Count; ++i )
			{
				m_ListRankConfigInfo.Add( obj.m_ListRankConfigInfo[ i ] );
			}
		}
	}

	[Serializable]
	private class RankConfigCollectionSavingWrapper
	{
		public List<CharRankConfigInfo> m_ListRankConfigInfo = new List<CharRankConfigInfo>();
	}
}
