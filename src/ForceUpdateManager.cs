/*
 * Fetches game-update data and, when it reports a changed version, hides the background image and
 * shows an update popup; otherwise it marks the check finished. InitForceUpdate passes the fetched
 * data straight to the handler, and m_GameUpdateCheckCompleted is the flag other code can poll.
 */
using UnityEngine;
using ZalreLia;
using I2.Loc;

public class ForceUpdateManager
{
	/// <summary>
	/// Static, so the last fetched result is shared by every instance.
	/// </summary>
	private static GameUpdateConfigData m_SavedAppStoreData;
	[ReadOnly]
	public bool m_GameUpdateCheckCompleted;

	public void InitForceUpdate ()
	{
		m_SavedAppStoreData = RGGameUpdateManager.CheckForGameUpdate ();
		CallBackGameUpdateRecieved (m_SavedAppStoreData);
	}

	void CallBackGameUpdateRecieved (GameUpdateConfigData a_forceUpdateData)
	{
		// Null data is treated like no update and completes the check.
		if (a_forceUpdateData != null) {
			if (a_forceUpdateData.IsVersionChanged) {
				UnityBGImageManager.HideAndDestroyImage ();
				PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk> ("PanelPopupOk", "ForceUpdate", OnPopUpButtonClicked);
				popup.ShowPopup (ScriptLocalization.Get ("k_POP_UPDATE_HEADER"), ScriptLocalization.Get ("k_POP_UPDATE"), ScriptLocalization.Get ("k_BUTTON_UPDATE"), false);
				// Restricting the back button leaves the popup's own button as the way out.
				popup.restrictBackbutton = true;
			} else if (a_forceUpdateData.IsVersionChanged) {
				UnityBGImageManager.HideAndDestroyImage ();
				PanelPopupYesNo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo> ("PanelPopupYesNO", "Update", OnPopUpButtonClicked);
				popup.ShowPopup (ScriptLocalization.Get ("k_POP_UPDATE_HEADER"), ScriptLocalization.Get ("k_POP_UPDATE"), ScriptLocalization.Get ("k_BUTTON_UPDATE"), ScriptLocalization.Get ("k_BUTTON_SKIP"), false);
				popup.buttonClose.SetActive (false);
			} else {
				m_GameUpdateCheckCompleted = true;
			}
		} else {
			m_GameUpdateCheckCompleted = true;
		}
	}

	//	Callback when the popup callback happens,
	void OnPopUpButtonClicked (string tag, PopupButtonClick button, object typeobj)
	{
		PopUpBase popup = (PopUpBase)typeobj;

		// Left and Center open the store but leave the completed flag false; only Right sets it.
		switch (button) {
		case PopupButtonClick.LeftButtonClick:		
		case PopupButtonClick.CenterButtonClick:
			UIManager.Instance.ShowLoading ();
			RGGameUpdateManager.OpenAppStore ();
			break;
		case PopupButtonClick.RightButtonClick:
			popup.ClosePopup (true);
			UIManager.Instance.ShowLoading ();
			m_GameUpdateCheckCompleted = true;
			break;
		}
	}


}
