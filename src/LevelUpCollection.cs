using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class represents the collection of Level Up materials in the game along with their respective stats.
/// 
/// NOTE:
///
/// There may be a fixed number of documented Level Up materials in this collection.  
/// Make sure that rarities, colors, tiers, etc are not made up.
/// 
/// Therefore this list should be treated as a dictionary - there will be absolutely NO new elements added at runtime.
/// Elements may be modified and customized per product/era, but there will be NO new ones added at runtime.
/// </summary>
public class LevelUpCollection : ScriptableObject {

	#region Class Inner Variables

	/// <summary>
	/// Save writes the list to the JSON content file; Load reads it back.
	/// </summary>
	[Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")] 
	[SerializeField] private List<LevelUpMaterial> m_LevelUpMaterialCollection; 		//List of individual Level Up materials

	#endregion

	#region Class Properties

	public List<LevelUpMaterial> LvlUpMatCollection{
		get{ return m_LevelUpMaterialCollection;}
	}
	#endregion

	#region Public Methods

	public void Init()
	{
		if (m_LevelUpMaterialCollection == null)
		{
			m_LevelUpMaterialCollection = new List<LevelUpMaterial>();
		}

	}
	/// <summary>
	/// This method reads the JSON CDN file AND reads in/initializes the Level Up collection data.
	/// </summary>
	public void Initialize() {

		Load ();
	}

	//--------Get Accessor Methods------------
	public LevelUpMaterial GetLevelUpMaterial(eTierType tierTypes, eCharacterColors characterColor){
		foreach (LevelUpMaterial lMat in m_LevelUpMaterialCollection)
		{
			if(lMat.m_tier == tierTypes &&  lMat.m_color == characterColor)
			{
				return lMat;
			}	
		}
		return null;
	}

	#endregion

	#region CDN Methods
	[ContextMenu("Save")] 
	public void Save() {
		
		// Save Key Data as JSON object
		LevelUpCollectionWrapper LevelUpCollectionToSave = new LevelUpCollectionWrapper();
		LevelUpCollectionToSave.m_LevelUpMaterialCollection= m_LevelUpMaterialCollection;


		iCDNUnityJSON myCDN = new iCDNUnityJSON();
		myCDN.SetObject(LevelUpCollectionToSave, "ItemCollections/LevelUpMaterials/LevelUpCollection.txt", typeof(LevelUpCollectionWrapper));

		Utility.RefreshAssetOnSave (Utility.GetProjectPathFromCDNPath("ItemCollections/LevelUpMaterials/LevelUpCollection.txt")); // Debug use 
	}
	[ContextMenu("Load")] 
	void Load() {

		iCDNUnityJSON myCDN = new iCDNUnityJSON();
		LevelUpCollectionWrapper myLevelUpCollectionLoaded = new LevelUpCollectionWrapper();

		myLevelUpCollectionLoaded = (LevelUpCollectionWrapper)myCDN.GetObject("ItemCollections/LevelUpMaterials/LevelUpCollection.txt", typeof(LevelUpCollectionWrapper));

		// If loading fails, the previous list is kept.
		if (myLevelUpCollectionLoaded != null)
		{
            m_LevelUpMaterialCollection = myLevelUpCollectionLoaded.m_LevelUpMaterialCollection;
		}
        // This loop runs even when loading failed. With a null list from an uninitialised asset,
        // it throws.
        for (int i = 0; i < m_LevelUpMaterialCollection.Count; i++) {
            m_LevelUpMaterialCollection[i].InitItem ();
        }

	}

	/// <summary>
	/// Helper Class Definition
	/// </summary>
	class LevelUpCollectionWrapper {
		/// <summary>
		/// Serialized but not used here.
		/// </summary>
		[SerializeField] public int m_MaxInventoryCount;
		[SerializeField] public List<LevelUpMaterial> m_LevelUpMaterialCollection = new List<LevelUpMaterial>(); 
	}

	#endregion
}
