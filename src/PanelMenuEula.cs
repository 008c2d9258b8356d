/*
 * Shows the EULA screen: Start loads the startup audio and fades in the crowd ambience. Three
 * buttons each open a popup with a localized title and body. Accept marks the intro complete,
 * stores acceptance in PlayerPrefs, shows loading, reports the event and destroys the panel half a
 * second later. Every button handler does nothing while the panel is in transition.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;

public class PanelMenuEula : PanelBase {
	private void Start() {
		PlayAudio();
	}
	
	private void OnButton_Select1() {
		if(InTransition) return;

		CallPopup("k_EULA_TERMS_BUT", "k_EULA_TERMS_DESC");
	}

	private void OnButton_Select2() {
		if(InTransition) return;

		CallPopup("k_EULA_ENDUSER_BUT", "k_EULA_ENDUSER_DESC");
	}

	private void OnButton_Select3() {
		if(InTransition) return;

		CallPopup("k_EULA_PRIVACY_BUT", "k_EULA_PRIVACY_DESC");
	}

	private void OnButton_Accept() {
		if(InTransition) return;
		
		UIManager.IntroComplete = true;
		
		// Stores acceptance under the "EulaAccepted" key with value 1.
		PlayerPrefs.SetInt("EulaAccepted", 1);

		UIManager.Instance.ShowLoading();

		RGA.OnEULA_Accept();

		StartCoroutine(DelayedDestroy());
	}

	private IEnumerator DelayedDestroy() {
		yield return new WaitForSeconds(0.5f);

		Destroy(gameObject);
	}

	public void CallPopup(string title,
	                      string body) {

		PanelPopupEula panelPopUp = PopupManager.GetInstance.ActivatePopUp<PanelPopupEula>("PanelPopupEula", "ok", OnPopup);

		panelPopUp.ShowPopup(ScriptLocalization.Get(title), 
		                     ScriptLocalization.Get(body), 
		                     null, 
		                     null);
	}

	/// <summary>
	/// Every button except the close button closes the popup; the close button click is left
	/// unhandled here.
	/// </summary>
	private void OnPopup(string tag, 
	                     PopupButtonClick buttonclicktype, 
	                     object typeobj) {

		PopUpBase panelpopup = (PopUpBase)typeobj;

		switch (buttonclicktype) {
		case PopupButtonClick.CloseButtonClick:
			break;
		default:
			panelpopup.ClosePopup();
			break;
		}
	}

	private void PlayAudio()
	{
		AudioManager.Instance.LoadAudioGroups("Audio_Startup");

		AudioManager.Instance.PlayAudio(eAudioSource.AMBIENT, "Crowd_Ambient", true);
		AudioManager.Instance.FadeInAudio(eAudioSource.AMBIENT, 0.5f,1);
	}

}
