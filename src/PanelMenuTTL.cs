//PanelMenuTTL

using UnityEngine;
using System;
using System.Collections;
using System.Linq;


using I2.Loc;

using ZalreLia;
using ZalreLia.Utilities;

using BriviTec;

public class PanelMenuTTL : PanelBase
{
	/// <summary>
	/// Static hook that behaves like the panel's back button: InitializePanel subscribes
	/// OnButton_Close and DestroyPanel removes it, so invoking it does nothing unless the panel is
	/// initialized.
	/// </summary>
	public static System.Action OnTTLBackEvent;

	/// <summary>
	/// ChangeState switches on these values to decide which child object is shown, whether the
	/// background is on, and whether a popup tween and sound play.
	/// </summary>
	public enum TTLStates
	{
		MAIN 				= 0,
		ANDROID_PERMISSION 	= 1,
		iOS_PERMISSION 		= 2,
		QR_SCAN 			= 3,
		SERIALKEY_SCAN 		= 4,
		TRANSITION 			= 5,
		QR_SCAN_ERROR 		= 6
	}

	/// <summary>
	/// Filled from the server's developerData; a Name of None or a Rarity of NONE marks data that
	/// could not be parsed.
	/// </summary>
	public class RewardCharacterDetails
	{
		public eCharacterNames Name;
		public eRarity Rarity;
	}

	/// <summary>
	/// Current screen, read by OnButton_Close, PrepareDisablePanel, Success, Faliure and
	/// OnAsyncError to decide what to stop, where to show messages and whether to return to MAIN.
	/// </summary>
	private TTLStates eState;

	public QRCodeDecodeController qRController;

	public GameObject SerialNumUIObj;
	public GameObject qRUIObj;
	public GameObject panelUIObj;
	public GameObject transitionUIObj;
	public GameObject androidPermissionObj;
	public GameObject iOSPermissionObj;
	public GameObject qrScanErrorObj;
	public GameObject buttonSerialKeySubmit;

	public GameObject bgObj;

	public UILabel qrScanErrorStatus;
	public UILabel serialKeyStatus;
	public UIInput serialKeyInput;
	public TweenPosition scanLineTweener;

	/// <summary>
	/// Set true by Success and false by Faliure and by entering MAIN; OnAsyncError only sends the
	/// panel back to MAIN while it is false.
	/// </summary>
	private bool success = false;
	/// <summary>
	/// Set when the QR screen opens and cleared on MAIN; passed to RGA so the result says whether
	/// the QR or the serial-key path was used.
	/// </summary>
	private bool isQrScan = false;

	/// <summary>
	/// Permission name checked before scanning and compared against the entry returned to
	/// CbPermissionStatus.
	/// </summary>
	private static string CAMERA_PERMISSION = "android.permission.CAMERA";

	/// <summary>
	/// Most cases set every child object explicitly, so the result does not depend on the previous
	/// state. Popup-style states restart their tween and play the "Popup" sound, while QR_SCAN and
	/// TRANSITION hide bgObj and play no sound.
	/// </summary>
	void ChangeState (TTLStates state)
	{
		eState = state;
		switch (eState) {
		case TTLStates.MAIN:
			{
				panelUIObj.SetActive(true);
				SerialNumUIObj.SetActive(false);
				qRUIObj.SetActive(false);
				transitionUIObj.SetActive(false);
				androidPermissionObj.SetActive (false);
				iOSPermissionObj.SetActive(false);
				qrScanErrorObj.SetActive(false);

				// Resetting before playing makes the tween replay from its start each time MAIN is
				// entered, instead of staying at its finished pose.
				panelUIObj.GetComponent<UITweener>().ResetToBeginning ();
				panelUIObj.GetComponent<UITweener>().PlayForward ();
				bgObj.SetActive(true);
				// Clearing both flags here means a later error or analytics call starts from a
				// fresh attempt.
				success = false;
				isQrScan = false;

				AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
			}
			break;

		case TTLStates.QR_SCAN:
			{
				panelUIObj.SetActive(false);
				SerialNumUIObj.SetActive(false);
				qRUIObj.SetActive(true);
				transitionUIObj.SetActive(false);
				androidPermissionObj.SetActive (false);
				bgObj.SetActive(false);
				iOSPermissionObj.SetActive(false);
				qrScanErrorObj.SetActive(false);
				isQrScan = true;
			}
			break;

		case TTLStates.SERIALKEY_SCAN:
			{
				panelUIObj.SetActive(false);
				SerialNumUIObj.SetActive(true);
				qRUIObj.SetActive(false);
				transitionUIObj.SetActive(false);
				androidPermissionObj.SetActive (false);
				iOSPermissionObj.SetActive(false);
				qrScanErrorObj.SetActive(false);

				SerialNumUIObj.GetComponent<UITweener>().ResetToBeginning ();
				SerialNumUIObj.GetComponent<UITweener>().PlayForward ();

				// Clearing the key and disabling the submit button matches an empty input;
				// OnUIInputChange enables it again once text is typed.
				serialKeyStatus.text = string.Empty;
				serialKeyInput.value = string.Empty;
				buttonSerialKeySubmit.GetComponent<UIWidget>().alpha = 0.5f;
				buttonSerialKeySubmit.GetComponent<BoxCollider>().enabled = false;
				bgObj.SetActive(true);

				AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
			}
			break;

		// Hides the other views but leaves transitionUIObj as it was.
		case TTLStates.TRANSITION:
			{
				panelUIObj.SetActive(false);
				SerialNumUIObj.SetActive(false);
				qRUIObj.SetActive(false);
				androidPermissionObj.SetActive (false);
				bgObj.SetActive(false);
				iOSPermissionObj.SetActive(false);
				qrScanErrorObj.SetActive(false);
			}
			break;
			
		case TTLStates.ANDROID_PERMISSION:
			{
				panelUIObj.SetActive(false);
				SerialNumUIObj.SetActive(false);
				qRUIObj.SetActive(false);
				transitionUIObj.SetActive(false);
				androidPermissionObj.SetActive (true);
				iOSPermissionObj.SetActive(false);
				qrScanErrorObj.SetActive(false);

				androidPermissionObj.GetComponent<UITweener> ().ResetToBeginning ();
				androidPermissionObj.GetComponent<UITweener> ().PlayForward ();
				bgObj.SetActive(true);

				AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
			}
			break;

		case TTLStates.iOS_PERMISSION:
			{
				panelUIObj.SetActive(false);
				SerialNumUIObj.SetActive(false);
				qRUIObj.SetActive(false);
				transitionUIObj.SetActive(false);
				androidPermissionObj.SetActive(false);
				iOSPermissionObj.SetActive(true);
				qrScanErrorObj.SetActive(false);
				iOSPermissionObj.GetComponent<UITweener>().ResetToBeginning ();
				iOSPermissionObj.GetComponent<UITweener>().PlayForward ();
				bgObj.SetActive(true);

				AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
			}
			break;

		case TTLStates.QR_SCAN_ERROR:
			{
				panelUIObj.SetActive(false);
				SerialNumUIObj.SetActive(false);
				qRUIObj.SetActive(false);
				transitionUIObj.SetActive(false);
				androidPermissionObj.SetActive(false);
				iOSPermissionObj.SetActive(false);
				qrScanErrorObj.SetActive(true);
				qrScanErrorObj.GetComponent<UITweener>().ResetToBeginning ();
				qrScanErrorObj.GetComponent<UITweener>().PlayForward ();
				bgObj.SetActive(true);

				AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
			}
			break;
		}
	}

	/// <summary>
	/// These subscriptions must be paired with DestroyPanel; each extra InitializePanel call adds
	/// another handler, so callbacks would run more than once.
	/// </summary>
	public override void InitializePanel ()
	{
		if (qRController != null) {
			qRController.onQRScanFinished += qrScanFinished;
		}

		OnTTLBackEvent += OnButton_Close;

		AsyncErrorHandler.OnAsyncNetworkErrorEvent += OnAsyncError;

		serialKeyInput.defaultText = ScriptLocalization.Get("k_SL_NO");
	}
	
	public override void DestroyPanel ()
	{
		if (qRController != null) {
			qRController.onQRScanFinished -= qrScanFinished;
		}

		OnTTLBackEvent -= OnButton_Close;

		AsyncErrorHandler.OnAsyncNetworkErrorEvent -= OnAsyncError;
	}

	/// <summary>
	/// Every time the panel opens it starts from MAIN, after the sub-navigation, camera, background
	/// and blur are set up for this menu.
	/// </summary>
	public override void PrepareEnablePanel (bool instant)
	{
		PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
		UIManager.OnMenuSubstateChangeEvent(1);

    	UIManager.Instance.ToggleCamera(MenuManager.CameraState.SQUAD);
    	UIManager.Instance.ToggleBackground(false, false);

		MenuManager.OnCameraBlurEvent(true);

		ChangeState(TTLStates.MAIN);
    }

	public override void PrepareDisablePanel (bool instant)
	{
		base.PrepareDisablePanel (instant);

		// The scanner only runs in QR_SCAN, so it is stopped and reset only when closing from that
		// state.
		if (eState == TTLStates.QR_SCAN && qRController != null) {
			qRController.StopWork ();
			qRController.Reset ();
		}
	}

	/// <summary>
	/// Callbacks from UI Buttons
	/// </summary>
	private void OnQRCode ()
	{
		// Offline is checked before permission, so no permission prompt appears without a network.
		if (!GameManager.Instance.IsNetworkAvailable)
		{
			// The offline popup is cached in a shared static field, so it is created once and then
			// shown again.
			if(PanelNetworkServerErrorPopUp.networkErrorPopup == null) {
				PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "Offline", OnPopupButtonPressed);
			}
			PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup(ScriptLocalization.Get("k_POP_NETWORK_HEADER"), ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), ScriptLocalization.Get("k_BUTTON_RETRY"));
			return;
		}

		// With permission granted the scanner opens at once; if it can still be requested, the
		// system prompt is shown and CbPermissionStatus continues; otherwise the
		// ANDROID_PERMISSION screen is shown, and it leads to OnAppSettings.
		if (!AndroidPermissionUtil.IsPermissionGranted(CAMERA_PERMISSION))
		{
			string cameraAskedPlayerPref = PlayerPrefs.GetString("CameraPermissionsAsked", string.Empty);
			string info_message1 = ScriptLocalization.Get("k_CAMERA_PERMISSION_FIRST_INFO_MESSAGE");
			string info_message2 = ScriptLocalization.Get("k_CAMERA_PERMISSION_SECOND_INFO_MESSAGE");
			if (AndroidPermissionUtil.CanAskForPermission(CAMERA_PERMISSION))
			{
				AndroidPermissionUtil.RequestSelectiveAndroidPermission(info_message1, info_message2, AndroidPermissionUtil.PERMISSION_CAMERA, this.CbPermissionStatus);
			}
			else
			{
				ChangeState (TTLStates.ANDROID_PERMISSION);
			}
		}
		else
		{
			OpenQRScanner ();
		}
	}

	void OnAppSettings ()
	{
		// The panel is returned to MAIN before the settings open, so it is not left on the
		// permission screen when the user comes back.
		ChangeState(TTLStates.MAIN);
		
		AndroidPermissionUtil.OpenAppSettings();
	}

	/// <summary>
	/// From MAIN this leaves for the home menu; from any other state it returns to MAIN, first
	/// stopping the camera scanner if it is running.
	/// </summary>
	void OnButton_Close()
	{
		if (eState == TTLStates.MAIN)
		{
			UIManager.OnMenuUITransitionEvent(UIManager.MenuState.HOME);
		}
		else
		{
			if (eState == TTLStates.QR_SCAN && qRController != null)
			{
				qRController.StopWork ();
				qRController.Reset ();
			}

			ChangeState(TTLStates.MAIN);
		}
	}

	void OpenQRScanner ()
	{
		// The state is set first so isQrScan and the QR view are ready before the controller
		// starts working.
		ChangeState (TTLStates.QR_SCAN);
		
		if (qRController != null)
		{
			qRController.StartWork ();
		}

		// The scan-line tween restarts from its start on each open; qrScanFinished disables it
		// again.
		scanLineTweener.enabled = true;
		scanLineTweener.ResetToBeginning ();
	}
	
	void OnSerialNumber ()
	{
		if (GameManager.Instance.IsNetworkAvailable) {
			ChangeState(TTLStates.SERIALKEY_SCAN);
		} else {
			if (PanelNetworkServerErrorPopUp.networkErrorPopup == null) {
				PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk> ("PanelPopupOk", "Offline", OnPopupButtonPressed);
			}
			PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup (ScriptLocalization.Get ("k_POP_NETWORK_HEADER"), ScriptLocalization.Get ("k_POP_NETWORK_INACTIVE"), ScriptLocalization.Get ("k_BUTTON_RETRY"));
		}
	}

	/// <summary>
	/// A key is sent only when online and non-empty. The progress bar and blocker shown here are
	/// hidden by OnServerResponse on failure or by Success.
	/// </summary>
	void OnSerialNumberSubmit ()
	{
		if (GameManager.Instance.IsNetworkAvailable) {
			if (!String.IsNullOrEmpty (serialKeyInput.value)) {
				serialKeyStatus.text = ScriptLocalization.Get ("k_TTL_VERIFY_SL_NO");
				RGQRCodeManager.CheckCodeWithServer (serialKeyInput.value, BriviTecMultiplayer.Instance.CurrentPlayer.pb_id, OnServerResponse);
				RGProgressBar_Circle.ShowProgressBar (ProgressBarPosition.BOTTOM, 5);
				UIManager.Instance.ShowBlocker ();

			} else {
				// An empty key is reported through Faliure, so the message appears after its
				// one-second delay in serialKeyStatus.
				StartCoroutine (Faliure (ScriptLocalization.Get ("k_TTL_EMPTY_SL_NO")));
			}
		} else {
			if (PanelNetworkServerErrorPopUp.networkErrorPopup == null) {
				PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk> ("PanelPopupOk", "Offline", OnPopupButtonPressed);
			}
			PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup (ScriptLocalization.Get ("k_POP_NETWORK_HEADER"), ScriptLocalization.Get ("k_POP_NETWORK_INACTIVE"), ScriptLocalization.Get ("k_BUTTON_RETRY"));
		}
	}
	
	/// <summary>
	/// Keeps the submit button half-transparent with its collider disabled while the input is
	/// empty, and fully visible and clickable otherwise.
	/// </summary>
	public void OnUIInputChange ()
	{
		if (!String.IsNullOrEmpty (serialKeyInput.value)) {
			buttonSerialKeySubmit.GetComponent<UIWidget> ().alpha = 1.0f;
			buttonSerialKeySubmit.GetComponent<BoxCollider> ().enabled = true;
		}
		else {
			buttonSerialKeySubmit.GetComponent<UIWidget> ().alpha = 0.5f;
			buttonSerialKeySubmit.GetComponent<BoxCollider> ().enabled = false;
		}
	}
	
	void OnButton_Calvirel()
	{
		// Clicks are ignored while the panel is in a transition.
		if (InTransition) { return; }
		
		Application.OpenURL(ScriptLocalization.Get("k_TTL_LINK"));
	}

	/// <summary>
	/// Expects status "ok" and developerData in the form "Name;Rarity", with both parts being enum
	/// member names, for example "X;Y". An unknown name, or a string with no ';', is reported as
	/// invalid data.
	/// </summary>
	void OnServerResponse (RGQRCodeManager.ServerResponse response)
	{
		if (response != null) {
			// ToLower makes the status check case-insensitive, so "OK" and "Ok" are accepted too.
			if (response.status.ToLower ().Equals ("ok")) {
				if (!String.IsNullOrEmpty (response.developerData)) {
					string[] developerData = response.developerData.Split (new char[] {';'});
					RewardCharacterDetails charDetail = new RewardCharacterDetails ();
					try {
						charDetail.Name = (eCharacterNames)Enum.Parse (typeof(eCharacterNames), developerData [0]);
						charDetail.Rarity = (eRarity)Enum.Parse (typeof(eRarity), developerData [1]);
					} catch (Exception) {
						charDetail.Name = eCharacterNames.None;
						charDetail.Rarity = eRarity.NONE;
					}

					if (charDetail.Name != eCharacterNames.None && charDetail.Rarity != eRarity.NONE) {
						// The lookup key is the two enum names joined with nothing between them,
						// so "X;Y" looks up "XY"; a valid pair that is not a known character is
						// reported separately.
						if (GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterDicionary ().ContainsKey (charDetail.Name.ToString () + charDetail.Rarity.ToString ())) {
							StartCoroutine (Success (charDetail));
							// Returning here skips the hide calls below, because Success hides the
							// progress bar and blocker itself.
							return;
						} else {
							StartCoroutine (Faliure (ScriptLocalization.Get ("k_TTL_INVALID_INVALID_CHARACTER")));
						}
					} else {
						StartCoroutine (Faliure (ScriptLocalization.Get ("k_TTL_SERVER_ERR_INVALID_DATA")));
					}

				} else {
					StartCoroutine (Faliure (ScriptLocalization.Get ("k_TTL_SERVER_ERR_NULL")));
				}
			} else if (!String.IsNullOrEmpty (response.errorCode)) {
				// The error code becomes part of the localization key; for example errorCode "12"
				// shows the text for "k_TTL_SERVER_ERR_12".
				StartCoroutine (Faliure (ScriptLocalization.Get ("k_TTL_SERVER_ERR_" + response.errorCode)));
			} else {
				StartCoroutine (Faliure (ScriptLocalization.Get ("k_TTL_SERVER_ERR_INVALID_DATA")));
			}
		} else {
			StartCoroutine (Faliure (ScriptLocalization.Get ("k_TTL_SERVER_ERR_INVALID_RESP")));
		}
		// Every failure path reaches this point, so the blocker is gone before Faliure shows its
		// message a second later.
		RGProgressBar_Circle.HideProgressBar ();
		UIManager.Instance.HideBlocker ();
	}

	/// <summary>
	/// Called by the controller when a scan ends. The scanner is stopped and reset whether or not
	/// any text was read, while the state stays QR_SCAN so a failure can switch to the error
	/// screen.
	/// </summary>
	void qrScanFinished (string dataText)
	{
		if (!String.IsNullOrEmpty (dataText)) {
			RGQRCodeManager.CheckQRCodeWithServer (dataText, BriviTecMultiplayer.Instance.CurrentPlayer.pb_id, OnServerResponse);
			RGProgressBar_Circle.ShowProgressBar (ProgressBarPosition.BOTTOM, 5);
			UIManager.Instance.ShowBlocker ();
		} else {
			StartCoroutine (Faliure (ScriptLocalization.Get ("k_TTL_INVALID_QR_SCAN")));
		}


		if (qRController != null) {
			qRController.StopWork ();
			qRController.Reset ();
		}
		
		scanLineTweener.enabled = false;
	}

	/// <summary>
	/// Grants one copy of the character at the parsed rarity, saves, and shows the transition view.
	/// Once reward popups are done it opens the squad menu on that character and reports success.
	/// </summary>
	IEnumerator Success (RewardCharacterDetails charDetail)
	{
		success = true;
		if (eState == TTLStates.SERIALKEY_SCAN) {
			serialKeyStatus.text = ScriptLocalization.Get ("k_TTL_VERIFIED_SL_NO");
		}
		
		RGProgressBar_Circle.HideProgressBar ();
		UIManager.Instance.HideBlocker ();
		
		RewardItem characterReward = new RewardItem(eItemCategory.CHARACTERS, (int) charDetail.Name, (int) charDetail.Rarity, 1);
		RewardAnalyser.ProcessRewardItem (characterReward, 1f, "REWARD_TTL");
		GameManager.Instance.MySaveData.Save (false);
		
		ChangeState(TTLStates.TRANSITION);

		// Each time DisplayOverdriveRewards returns true, the loop waits frame by frame until no
		// popup is active, then asks again; it stops once that call returns false.
		while (RewardAnalyser.DisplayOverdriveRewards()) {
			while (PopupManager.GetInstance.PopupActive) {
				yield return 0;
			}
		}

		UIManager.OnMenuUITransitionEvent (UIManager.MenuState.SQUAD);
		PanelMenuSquadInfo.OnSquadInfoTTLEvent (charDetail.Name, charDetail.Rarity);
		RGA.OnHomeMenuTTL (isQrScan, true, charDetail.Name, charDetail.Rarity);
	}

	/// <summary>
	/// The message waits one second and then goes where eState points at that moment: serial-key
	/// status text, or the QR error screen. In any other state it is not shown, but the failure is
	/// still reported.
	/// </summary>
	IEnumerator Faliure (string msg = "")
	{
		success = false;
		yield return new WaitForSeconds (1f);
		
		if (eState == TTLStates.SERIALKEY_SCAN) {
			serialKeyStatus.text = msg;
		} else if (eState == TTLStates.QR_SCAN) {
			qrScanErrorStatus.text = msg;
			ChangeState (TTLStates.QR_SCAN_ERROR);
		}
		
		RGA.OnHomeMenuTTL (isQrScan, false, eCharacterNames.None, eRarity.MAX);
	}

	void OnAsyncError(int ecode, string emsg, string tag, AsyncErrorHandler.AsyncErrorTypes type)
	{
		if (RGInternetConnectionUtil.IsInternetConnectionAvailable()) {
			type = AsyncErrorHandler.AsyncErrorTypes.Offline;
		}
		
		// Only an attempt still in progress on a scan screen is cancelled: the blocker is hidden
		// and the panel returns to MAIN.
		if (type == AsyncErrorHandler.AsyncErrorTypes.Offline) {
			if (eState == TTLStates.QR_SCAN || eState == TTLStates.SERIALKEY_SCAN) {
				if (success == false) {
					UIManager.Instance.HideBlocker ();
					
					ChangeState (TTLStates.MAIN);
				}
			}
		}
	}

	/// <summary>
	/// Finds the camera entry in the permission results and, if camera access is now granted, opens
	/// the scanner; if access was refused, the panel stays where it was.
	/// </summary>
	void CbPermissionStatus (PermissionData[] permissionDataArr)
	{
		if (permissionDataArr != null) {
			var permissionData = permissionDataArr.FirstOrDefault (x => {
				return x.name == AndroidPermissionUtil.PERMISSION_CAMERA;
			});
			if (permissionData != null)
			{
				ZalreLiaLogs.Log ("CbPermissionStatus->>Called, data: " + permissionData);
				// Clearing the callback stops later permission results from reaching this panel
				// again.
				AndroidPermissionUtil.OnPermissionRequestCallback = null;
				if (permissionData.name == CAMERA_PERMISSION)
				{
					if (AndroidPermissionUtil.IsPermissionGranted(AndroidPermissionUtil.PERMISSION_CAMERA))
					{
						ZalreLiaLogs.Log ("CbPermissionStatus->>PlayLogoVideo Called");
						OpenQRScanner ();
					}
					else
					{
						ZalreLiaLogs.Log ("CbPermissionStatus->>Exit Called");
					}
				}
			}
			else
			{
				ZalreLiaLogs.Log ("CbPermissionStatus->>Permission data not found");
			}
		}
	}

	/// <summary>
	/// Handles the offline popup's button: if still offline, it shows floating text when a popup is
	/// already up or shows the popup again, and reports the network error either way.
	/// </summary>
	private void OnPopupButtonPressed (string tag, PopupButtonClick buttonclicktype, System.Object typeobj)
	{
		PopUpBase popBaseObj = (PopUpBase)typeobj;
		if (GameManager.IsNetworkConnected () == false) {
			if (PopupManager.GetInstance.PopupActive == true) {
				FloatingText.Show (ScriptLocalization.Get ("k_POP_NETWORK_INACTIVE"), Color.red, 3f);
			} else {
				if (PanelNetworkServerErrorPopUp.networkErrorPopup == null) {
					PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk> ("PanelPopupOk", "Offline", OnPopupButtonPressed);
				}
				PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup (ScriptLocalization.Get ("k_POP_NETWORK_HEADER"), ScriptLocalization.Get ("k_POP_NETWORK_INACTIVE"), ScriptLocalization.Get ("k_BUTTON_RETRY"), false);

			}
			RGA.OnNetworkError ();
		}
	}
}
