/*
 * Collects a name, email and phone number for an event, restores earlier entries from PlayerPrefs
 * and tints each field title by whether it is filled in. ShowPopup fills the inputs and runs
 * ValidateDetails, which OnChangedDetails repeats on edits. The register path goes through
 * AttemptRegister, which re-checks the fields, saves them and, for sponsored events, starts
 * SendSponsoredEventLogInData. That coroutine reads the details back from PlayerPrefs, so the save
 * must come first; it then posts them as JSON and closes the popup one of two ways depending on
 * the reply. Error and info messages open a PanelPopupOk whose close button also closes this
 * popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using ZalreLia;
using ZalreLia.Utilities;
using BriviTec;
using UnityEngine;
using UnityEngine.Networking;

/// <summary> Popup collecting the player's name, email and phone to register for a sponsored event. </summary>
public class PanelPopupSponsorDetails : PopUpBase
{
    /// <summary>
    /// PlayerPrefs keys shared by three steps: ShowPopup restores the last entries, AttemptRegister
    /// writes them and the upload coroutine reads them back.
    /// </summary>
    private const string PREF_DETAIL_NAME = "SPONSOR_DETAIL_NAME";
    private const string PREF_DETAIL_EMAIL = "SPONSOR_DETAIL_EMAIL";
    private const string PREF_DETAIL_PHONE = "SPONSOR_DETAIL_PHONE";

    public UILabel labelTitle;

    public UILabel labelNameTitle;
    public UIInput inputName;
    public UILabel labelEmailTitle;
    public UIInput inputEmail;
    public UILabel labelPhoneTitle;
    public UIInput inputPhone;
    public GameObject buttonRegister;

    public Color colorInvalid;
    public Color colorValid;

    /// <summary>
    /// Event being registered for; set by ShowPopup and checked for IsSponsored in AttemptRegister
    /// before anything is sent.
    /// </summary>
    private EventData _data;

    public void ShowPopup(EventData data)
    {
        // Without event data there is nothing to register for, so the popup closes at once and no
        // fields are filled.
        if (data == null)
        {
            ClosePopup(true);
            return;
        }

        _data = data;

        labelTitle.text = I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_TITLE");

        inputName.defaultText = I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_NAME_ENTER");
        inputEmail.defaultText = I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_EMAIL_ENTER");
        inputPhone.defaultText = I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_PHONE_ENTER");

        // Restores the details saved by an earlier AttemptRegister; a missing key yields an empty
        // string, which ValidateDetails then marks invalid.
        inputName.Set(PlayerPrefs.GetString(PREF_DETAIL_NAME, string.Empty), false);
        inputEmail.Set(PlayerPrefs.GetString(PREF_DETAIL_EMAIL, string.Empty), false);
        inputPhone.Set(PlayerPrefs.GetString(PREF_DETAIL_PHONE, string.Empty), false);
        // Run explicitly so the title colours and button alpha match the restored text from the
        // start.
        ValidateDetails();
    }

    public void OnChangedDetails()
    {
        ValidateDetails();
    }

    /// <summary>
    /// A field fails when it is null, empty or identical to its placeholder text. All three fields
    /// are checked, so every title colour is updated rather than stopping at the first failure.
    /// </summary>
    private void ValidateDetails()
    {
        bool validInput = true;

        // name
        string name = inputName.value;
        string email = inputEmail.value;
        string phone = inputPhone.value;

        if (string.IsNullOrEmpty(name) || name == inputName.defaultText)
        {
            validInput = false;
            labelNameTitle.color = colorInvalid;
        }
        else
        {
            labelNameTitle.color = colorValid;
        }

        if (string.IsNullOrEmpty(email) || email == inputEmail.defaultText)
        {
            validInput = false;
            labelEmailTitle.color = colorInvalid;
        }
        else
        {
            labelEmailTitle.color = colorValid;
        }

        if (string.IsNullOrEmpty(phone) || phone == inputPhone.defaultText)
        {
            validInput = false;
            labelPhoneTitle.color = colorInvalid;
        }
        else
        {
            labelPhoneTitle.color = colorValid;
        }

        // Zero duration, so the button snaps to full opacity when all three fields pass and to
        // 0.25 otherwise; it stays clickable, which is why AttemptRegister repeats the checks.
        TweenAlpha.Begin(buttonRegister, 0f, validInput ? 1f : 0.25f);
    }

    /// <summary>
    /// Checks name, then email, then phone with the same rule as ValidateDetails and stops at the
    /// first failure, so only one message shows at a time; an empty name and an empty email report
    /// only the name.
    /// </summary>
    private void AttemptRegister()
    {
        string name = inputName.value;
        string email = inputEmail.value;
        string phone = inputPhone.value;

        if (string.IsNullOrEmpty(name) || name == inputName.defaultText)
        {
            PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupOk)
                .ShowPopup(I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_NAME_INVALID"), I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_NAME_INVALID_DESC"), false);
            return;
        }

        if (string.IsNullOrEmpty(email) || email == inputEmail.defaultText)
        {
            PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupOk)
                .ShowPopup(I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_EMAIL_INVALID"), I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_EMAIL_INVALID_DESC"), false);
            return;
        }

        if (string.IsNullOrEmpty(phone) || phone == inputPhone.defaultText)
        {
            PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupOk)
                .ShowPopup(I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_PHONE_INVALID"), I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_PHONE_INVALID_DESC"), false);
            return;
        }


        // preference save
        PlayerPrefs.SetString(PREF_DETAIL_NAME, name);
        PlayerPrefs.SetString(PREF_DETAIL_EMAIL, email);
        PlayerPrefs.SetString(PREF_DETAIL_PHONE, phone);

        // Details are saved even when nothing is sent, so the next ShowPopup restores them; a null
        // or non-sponsored event just closes the popup through OnButton_Close.
        if (_data != null && _data.IsSponsored)
        {
            StartCoroutine(SendSponsoredEventLogInData(_data));
        }
        else 
        {
            OnButton_Close();
        }
    }

    /// <summary>
    /// Shows the connecting indicator first, and every outcome below hides it again before closing,
    /// so any new branch must also invoke OnHideConnectEvent.
    /// </summary>
    private IEnumerator SendSponsoredEventLogInData(EventData evtData)
    {
        PanelConnecting.OnDisplayConnectEvent.Invoke(string.Empty);

        // Falls back to "NA" when the platform reports no identifier, so deviceId is never empty.
        string deviceID = (string.IsNullOrEmpty(DeviceInfoManager.GetDeviceUniqueIdentifier()) ? "NA" : DeviceInfoManager.GetDeviceUniqueIdentifier());
        string username = BriviTecMultiplayer.Instance.CurrentPlayer.userName;
        string game_ID = ProjectManager.GetInstance().GameId;

        Dictionary<string, string> formData = new Dictionary<string, string>();
        formData.Add("gameId", game_ID);
        formData.Add("pbLeagueId", evtData.league.id);
        // Values come from PlayerPrefs, which AttemptRegister has just written, not from the input
        // fields.
        formData.Add("email", PlayerPrefs.GetString(PREF_DETAIL_EMAIL));
        formData.Add("mob", PlayerPrefs.GetString(PREF_DETAIL_PHONE));
        formData.Add("pbUserName", username);
        formData.Add("name", PlayerPrefs.GetString(PREF_DETAIL_NAME));
        formData.Add("deviceId", deviceID);

        string url = "https://league-promo.example/api/leaguePromo";
        string payload = MiniJSON.Json.Serialize(formData);
        // UnityWebRequest.Put attaches the JSON string as the raw request body; switching the
        // method to POST afterwards keeps that body. The request gives up after 20 seconds.
        var webRequest = UnityWebRequest.Put(url, payload);
        webRequest.timeout = 20;
        webRequest.method = "POST";
        webRequest.SetRequestHeader("Content-Type", "application/json");

        Debug.LogError($"Sponsored Event : Sending the payload data {payload}");
        yield return webRequest.Send();

        Debug.LogError(webRequest.downloadHandler.text);

        // Success needs all of these: an HTTP 200, a non-empty body and a "status" of exactly
        // "ok". Any other code, an empty body or a different status closes the popup through
        // ClosePopup instead.
        if (webRequest.responseCode == 200)
        {
            if (!string.IsNullOrEmpty(webRequest.downloadHandler.text))
            {
                var dict = ZalreLia.Utilities.Json.Deserialize(webRequest.downloadHandler.text) as Dictionary<string, object>;
                // A missing or non-string "status", or a non-object body, leaves status null and
                // takes the failure path.
                object statusObj = null;
                string status = (dict != null && dict.TryGetValue("status", out statusObj)) ? statusObj as string : null;
                if (status == "ok")
                {

                    Debug.LogError($"Sponsored Event : Success Status ={status}");
                    PanelConnecting.OnHideConnectEvent.Invoke();
                    // Success leaves through the base class's centre-button handling rather than
                    // ClosePopup.
                    base.OnButton_Center();
                }
                else
                {
                    // An "error" entry takes precedence (its fields are logged when it is an
                    // object); the status text is only logged when there is no such entry.
                    if (dict != null && dict.ContainsKey("error"))
                    {
                        // A non-object "error" value becomes an empty dictionary, so nothing is
                        // logged for it, but the popup still closes.
                        var errorData = dict["error"] as Dictionary<string, object> ?? new Dictionary<string, object>();
                        if (errorData.ContainsKey("message"))
                        {
                            Debug.LogError($"Sponsored Event : Error Msg = {errorData["message"]}");
                        }
                        if (errorData.ContainsKey("code_str"))
                        {
                            Debug.LogError($"Sponsored Event : Error Str = {errorData["code_str"]}");
                        }
                    }
                    else if (status != null && status.Contains("error"))
                    {
                        Debug.LogError($"Sponsored Event : Status ={status}");
                    }

                    PanelConnecting.OnHideConnectEvent.Invoke();
                    ClosePopup();
                }
            }
            else
            {
                Debug.LogError($"Sponsored Event : Status webRequest response = {webRequest.responseCode}");
                PanelConnecting.OnHideConnectEvent.Invoke();
                ClosePopup();
            }
        }
        else
        {
            Debug.LogError($"Sponsored Event : Status = {webRequest.responseCode}");
            PanelConnecting.OnHideConnectEvent.Invoke();
            ClosePopup();
        }

        yield return 0;
    }

    /// <summary>
    /// Ignored while the popup is in transition, so a tap mid-animation does not start a
    /// registration.
    /// </summary>
    private void OnButton_Register()
    {
        if (InTransition)
        {
            return;
        }
        AttemptRegister();
    }

    private void OnButton_Info()
    {
        if (InTransition)
        {
            return;
        }
        // Uses the scrolling OK popup for the longer information text; its close button goes
        // through OnPopupOk and closes this form too.
        PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOkScroll", string.Empty, OnPopupOk)
            .ShowPopup(I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_INFO_TITLE"), I2.Loc.ScriptLocalization.Get("k_POP_SPONSOR_INFO_DESC"), true);
    }

    /// <summary>
    /// Only CloseButtonClick is handled. It closes this sponsor popup, not the message popup passed
    /// in obj, so dismissing a validation error also dismisses the form; other buttons are ignored.
    /// </summary>
    private void OnPopupOk(string tag, PopupButtonClick button, object obj)
    {
        PopUpBase popup = obj as PopUpBase;

        switch (button)
        {
            case PopupButtonClick.CloseButtonClick:
                ClosePopup(true);
                break;
        }
    }
}
