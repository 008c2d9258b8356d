/*
 * Store sub-navigation tab that sends its index to PanelMenuStore when selected.
 */
using UnityEngine;

public class PanelMenuStoreNavObject : PanelMenuSubNavigationObject
{
	// Button Events
	protected override void OnButton_Select()
    {
        PanelMenuStore.OnStoreSubNavigationEvent(_index, eStoreDisplay.NONE, false);
    }
}
