/*
 * Title popup whose ShowPopup plays the shared popup sound.
 */
using UnityEngine;

public class PanelPopupTitleShot : PopUpBase 
{
	public UISprite titleIcon;

	public void ShowPopup(eFightType fightType)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
	}
}
