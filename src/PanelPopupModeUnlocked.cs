/*
 * Announces one newly unlocked game mode per call. ShowModeUnlocked takes the first entry of
 * LevelUpModes, fills the labels from localization keys built for that mode, then removes the
 * entry. Repeated calls work through the list until it is empty, and then the method returns
 * false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupModeUnlocked : PopUpBase {
	public GameObject objInfo;
	public UILabel labelInfoTitle;
	public UILabel[] labelInfo;
	public ParticleSpawnner vfxUnlock;
	
	public static bool ShowModeUnlocked(PopupManager.PopupManagerButtonDelegate callback) {
		if(GameManager.Instance.MyPlayerData.MyXpLevels.LevelUpModes.Count > 0) {
			eGameMode mode = GameManager.Instance.MyPlayerData.MyXpLevels.LevelUpModes[0];
			PanelPopupModeUnlocked popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupModeUnlocked>("PanelPopupModeUnlocked", "ModeUnlocked", callback);
			popup.ShowPopup(mode);

            if (mode == eGameMode.ALLIANCE_EVENT)
                RGA.OnAllianceUnlocked();

			GameManager.Instance.MyPlayerData.MyXpLevels.LevelUpModes.Remove(mode);
			return true;
		}
		return false;
	}

	public void ShowPopup(eGameMode mode) {
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
		labelInfoTitle.text = I2.Loc.ScriptLocalization.Get(GetInfoTitle(mode));
		// Each info label gets a numbered key. For PVP_EVENT with three labels, the keys run
		// k_POP_MODE_PVP_INFO_1 to _3.
		for(int count = 0;count < labelInfo.Length;count++) {
			labelInfo[count].text = I2.Loc.ScriptLocalization.Get(GetInfo(mode,count+1));
		}

		// An inactive object can't run coroutines, so the info is shown at once without the effect
		// or the badge sound.
		if(gameObject.activeInHierarchy) {
			StartCoroutine("DelayedShowPopup");
		}
		else {
			objInfo.SetActive(true);
		}
	}

	private IEnumerator DelayedShowPopup() {
		yield return new WaitForSeconds(0.35f);
		vfxUnlock.PlayParticle();
		objInfo.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		PlayBadgeSound();
	}

	private static string GetInfoTitle(eGameMode mode) {
		switch(mode) {
			case eGameMode.PVE_EVENT:
				return "k_POP_MODE_EV_INFO";
			case eGameMode.PVP_EVENT:
				return "k_POP_MODE_PVP_INFO";
			case eGameMode.ALLIANCE_EVENT:
				return "k_POP_MODE_ALLIANCE_INFO";
		}
		// Modes not listed get an empty key.
		return string.Empty;
	}

	private static string GetInfo(eGameMode mode, int index) {
		switch(mode) {
			case eGameMode.PVE_EVENT:
				return string.Format("k_POP_MODE_EV_INFO_{0}",index);
			case eGameMode.PVP_EVENT:
				return string.Format("k_POP_MODE_PVP_INFO_{0}",index);
			case eGameMode.ALLIANCE_EVENT:
				return string.Format("k_POP_MODE_ALLIANCE_INFO_{0}",index);
		}
		return string.Empty;
	}
	
	public void PlayBadgeSound() {
		if(AudioManager.Instance != null) {
			AudioManager.Instance.PlayAudio(eAudioSource.UI, "Badge_Unlock");
		}
	}
}
