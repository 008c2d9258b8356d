/*
 * Store section that keeps an index and an item category. LoadSection sets the category and shows
 * the object; DisableSection resets the category to NONE and hides the object.
 */
using UnityEngine;

public class PanelMenuStoreSectionObject : MonoBehaviour
{	
	private int _index;
	private eItemCategory _category;

	// Init
	public void InitSection(int i, bool disable)
	{
		_index = i;

		// Disable
		if (disable) DisableSection();
	}

	public void LoadSection(eItemCategory i)
	{
		// Set
		_category = i;

		// Load
		if (!gameObject.activeSelf) gameObject.SetActive(true);
	}

	public void DisableSection()
	{
		// Set
		_category = eItemCategory.NONE;

		// Unload
		if (gameObject.activeSelf) gameObject.SetActive(false);
	}
}
