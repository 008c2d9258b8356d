using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class represents the collection of style skill items in the game along with their respective stats.
/// 
/// NOTE:

/// There may be a fixed number of documented Style Skill items in this collection (like 15 or so).  
/// Make sure that rarities, colors, tiers, etc are not made up.
/// 
/// Therefore this list should be treated as a dictionary - there will be absolutely NO new elements added at runtime.
/// Elements may be modified and customized per product/era, but there will be NO new ones added at runtime.
/// 
/// If you ever need a Style Skill Material, Please use the method defined in this class "GetStyleSkillsCopy".
/// ..and set the necessary fields.  DO NOT create an instance of a StyleSkillMaterial directly (new StyleSkillMaterial()).  
/// If you do, you will potentially be modifying StyleSkillCollection data by reference, which is very bad.
/// </summary>
public class StyleSkillMaterialCollection : ScriptableObject {

	#region Class Properties

	[Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")] 
	[SerializeField] private List<StyleSkillMaterial> m_StyleSkillsCollection; 		//List of individual style skill Materials

	//-------------------------------------------------------------------

	public List<StyleSkillMaterial> StyleSkillsCollection
	{
		get { return m_StyleSkillsCollection; }
	}

	#endregion

	#region Public Methods


	/// <summary>
	/// Only makes sure the list exists and leaves it empty; the catalogue data is filled in by
	/// Initialize.
	/// </summary>
	public void Init(){
		if(m_StyleSkillsCollection == null){
			m_StyleSkillsCollection = new List<StyleSkillMaterial>();
		}
	}
	/// <summary>
	/// This method reads the JSON CDN file AND reads in/initializes the style skill collection data.
	/// </summary>
	public void Initialize() {
		Load ();
	}

	/// <summary>
	/// Returns a copy of the first match for rarity and colour, or null if there is none. Callers
	/// can change the copy without touching the catalogue entry.
	/// </summary>
	public StyleSkillMaterial GetStyleSkillsCopy(eRarity a_rarity, eCharacterColors a_color){

		foreach (StyleSkillMaterial skill in m_StyleSkillsCollection) {
			if(skill.m_eRarity == a_rarity && skill.m_eWrestlerCat == a_color){
				return new StyleSkillMaterial(skill);
			}
		}
		return null;
	}

	#endregion

	#region CDN Methods

	[ContextMenu("Save")] 
	public void Save() {
		// Save Key Data as JSON object
		StyleSkillCollectionWrapper SllSkillCollectionToSave = new StyleSkillCollectionWrapper();
		// The wrapper gets the live list by reference, not a copy.
		SllSkillCollectionToSave.m_StyleSkillsCollection= m_StyleSkillsCollection;

		iCDNUnityJSON myCDN = new iCDNUnityJSON();
		myCDN.SetObject(SllSkillCollectionToSave, "ItemCollections/Skills/StyleSkillsCollection.txt", typeof(StyleSkillCollectionWrapper));

		Utility.RefreshAssetOnSave (Utility.GetProjectPathFromCDNPath("ItemCollections/Skills/StyleSkillsCollection.txt")); // Debug use 
	}

	[ContextMenu("Load")] 
	void Load() {

		iCDNUnityJSON myCDN = new iCDNUnityJSON();
		// This instance is replaced at once by the result of GetObject.
		StyleSkillCollectionWrapper myStyleSkillCollectionLoaded = new StyleSkillCollectionWrapper();
		myStyleSkillCollectionLoaded = (StyleSkillCollectionWrapper)myCDN.GetObject("ItemCollections/Skills/StyleSkillsCollection.txt", typeof(StyleSkillCollectionWrapper));

		// If the file is missing or does not parse, the old list stays and InitItem is not run
		// again.
		if (myStyleSkillCollectionLoaded != null)
		{
			m_StyleSkillsCollection = myStyleSkillCollectionLoaded.m_StyleSkillsCollection;

			// Every loaded item needs InitItem so its item key and store price reference are set.
			for (int i = 0; i < m_StyleSkillsCollection.Count; i++) {
				m_StyleSkillsCollection [i].InitItem ();
			}
		}
	}

	// Helper class to group up a bunch of stuff to save to a JSON-compatible object
	class StyleSkillCollectionWrapper {
		[SerializeField] public List<StyleSkillMaterial> m_StyleSkillsCollection = new List<StyleSkillMaterial>(); 
	}

	#endregion

}
