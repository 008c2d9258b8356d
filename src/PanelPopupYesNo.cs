/*
 * Shows a two-button confirmation popup. The main ShowPopup writes the title, body and button
 * texts into their labels, reflows the body for right-to-left languages, and shows or hides the
 * close button. The other overloads forward to it.
 */
using UnityEngine;

public class PanelPopupYesNo : PopUpBase
{
	public UILabel labelTitle;
	public UILabel labelInfo;

	public UILabel labelButtonLeft;
	public UILabel labelButtonRight;
	public GameObject buttonClose;

	public void ShowPopup(string titleKey, string infoKey, string leftKey, string rightKey, bool a_bHideCloseButton = false)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

		// Values are assigned as passed, with no localization lookup here.
		labelTitle.text 				= titleKey;
		if (I2.Loc.LocalizationManager.IsRight2Left)
			infoKey = I2.Loc.LocalizationManager.FixRTL(infoKey, 55, true);
		labelInfo.text 					= infoKey;
		labelButtonLeft.text 			= leftKey;
		labelButtonRight.text 			= rightKey;
		buttonClose.gameObject.SetActive (!a_bHideCloseButton);
	}

	public void ShowPopup(string titleKey, string infoKey, string leftKey, string rightKey, bool a_bHideCloseButton, bool positive)
	{
		ShowPopup (titleKey, infoKey, leftKey, rightKey, a_bHideCloseButton);
	}

	public void ShowPopup(string titleKey, string infoKey, bool hideClodeBtn = false)
	{
		// Supplies localized buttons: No on the left, Yes on the right.
		ShowPopup(titleKey, infoKey, I2.Loc.ScriptLocalization.Get("k_BUTTON_NO"), I2.Loc.ScriptLocalization.Get("k_BUTTON_YES"), hideClodeBtn);
	}
}
