/*
 * Collects a typed display name or a Facebook login and hands the chosen ID to the callback given
 * to ShowPopup. ShowLoginMessage checks typed names when ShowLoginMessageEvent fires and sets the
 * validated flag that OnButton_Create requires. The Facebook button starts AsyncGameManager's
 * login. Success arrives through LinkingSocialAccount, which sends the Facebook user ID to
 * CreateLogin without the length check and then closes the popup at the end of the frame. Each
 * path invokes PanelConnecting's hide event so the connecting indicator clears.
 */
using UnityEngine;
using System;
using System.Collections;
using BriviTec;
using Facebook.Unity;

public class PanelPopupLogin : PopUpBase
{
    public UILabel labelTitle;
    public UILabel labelInfo;
	public UILabel labelLimit;
    public UIInput inputName;
    public GameObject buttonFacebook;
    public GameObject buttonCreate;
    public UILabel labelCreate;

	private bool validated = false;
    private Action<string> _callback;

	/// <summary>
	/// Read through the AsyncGameManager singleton on every access, so the limits follow whatever
	/// settings are loaded at that moment.
	/// </summary>
	public AsyncSetting loginSetting
	{
		get
		{
			return AsyncGameManager.GetInstance.loginsettings.loginsetting;
		}
	}

#region "FB LOGIN"

    private static eLoginType _login = eLoginType.None;

    public static eLoginType Login { get { return _login; } }
    public static bool IsFBLogin { get { return (_login == eLoginType.Facebook); } }

    #endregion

    /// <summary>
    /// Events are subscribed in OnEnable and unsubscribed in OnDisable, so a popup that is re-enabled
    /// receives them again.
    /// </summary>
    private void Start()
    {

        // The create button starts greyed out, at half alpha with its collider off, until
        // ShowLoginMessage accepts a name.
        inputName.characterLimit = loginSetting.maximumCharacters;
		labelLimit.text = string.Format(I2.Loc.ScriptLocalization.Get("k_CHARACTER_LIMIT"),loginSetting.maximumCharacters);
		buttonCreate.GetComponent<UIWidget>().alpha = 0.5f;
		buttonCreate.GetComponent<BoxCollider>().enabled = false;
    }

	void OnEnable()
	{
		AsyncMessageManager.ShowLoginMessageEvent += ShowLoginMessage;


		// There are two OnFBLogin overloads. The delegate signature picks the bool one here and
		// the three-argument one for LinkingSocialAccount.
		FacebookController.loginCallback += OnFBLogin;
		FacebookController.logoutCallback += OnFBLogout;
		
		AsyncMessageManager.LinkingSocialAccount += OnFBLogin;
	}

	void OnDisable()
	{
		AsyncMessageManager.ShowLoginMessageEvent -= ShowLoginMessage;
		AsyncMessageManager.LinkingSocialAccount -= OnFBLogin;
		
		FacebookController.loginCallback -= OnFBLogin;
		FacebookController.logoutCallback -= OnFBLogout;
	}


    public void ShowPopup(string title, Action<string> callback)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
        labelTitle.text = title;
        _callback = callback;
        buttonFacebook.SetActive(true);
        // Guests see the create label; other players see the update label.
        if (BriviTecMultiplayer.Instance.CurrentPlayer.bIsGuest)
        {
            labelCreate.text = I2.Loc.ScriptLocalization.Get("k_CREATE");
        }
        else
        {
            labelCreate.text = I2.Loc.ScriptLocalization.Get("k_UPDATE");
        }
        inputName.Set(string.Empty, false);
        labelInfo.text = string.Format(I2.Loc.ScriptLocalization.Get("k_USER_CHAR_LEAST_LIMIT"),loginSetting.minimumCharacters);
		// Cleared so a leftover name can't be submitted before it is checked again.
		validated = false;
    }

	public void ShowLoginMessage(string title,string message)
	{
		// The pattern filter runs first, so the length checks apply to the filtered value. The max
		// check wins when both could apply. The title and message arguments are not read.
		inputName.value = loginSetting.PatternValidate(inputName.value);

		if (loginSetting.IsExceededMaxChar(inputName.value))
		{
			labelInfo.text = string.Format(I2.Loc.ScriptLocalization.Get("k_USER_CHAR_MAX_LIMIT"),loginSetting.maximumCharacters);
			inputName.label.color = Color.red;
			buttonCreate.GetComponent<UIWidget>().alpha = 0.5f;
			buttonCreate.GetComponent<BoxCollider>().enabled = false;
			validated = false;
		}
		else if (loginSetting.IsLessthanMinChar(inputName.value))
		{
			labelInfo.text = string.Format(I2.Loc.ScriptLocalization.Get("k_USER_CHAR_LEAST_LIMIT"),loginSetting.minimumCharacters);
			inputName.label.color = Color.red;
			buttonCreate.GetComponent<UIWidget>().alpha = 0.5f;
			buttonCreate.GetComponent<BoxCollider>().enabled = false;
			validated = false;
		}
		else
		{
			labelInfo.text = string.Empty;
			inputName.label.color = Color.white;
			buttonCreate.GetComponent<UIWidget>().alpha = 1f;
			buttonCreate.GetComponent<BoxCollider>().enabled = true;
			validated = true;
		}
	}

    #region "callback"

    /// <summary>
    /// Only failure is handled here.
    /// </summary>
    void OnFBLogin(bool success)
    {
        if (!success)
        {
            PanelConnecting.OnHideConnectEvent.Invoke();
        }
    }

    private void OnFBLogout(bool success)
    {
        if (success)
        {
            PanelConnecting.OnHideConnectEvent.Invoke();
        }
    }
	
	private void OnFBLogin(BriviTecMultiplayer.RG_Login_Type type, string tag, bool success)
	{        
		if (success && type == BriviTecMultiplayer.RG_Login_Type.Facebook)
		{
			GameManager.Instance.MySaveData.Save(false);
            inputName.Set(FacebookController.Instance.m_FirstName, false);
            labelInfo.text = string.Empty;
            // validate is false, so the Facebook user ID skips the character limits meant for
            // typed names.
            CreateLogin(AccessToken.CurrentAccessToken.UserId,false);
            StartCoroutine("DelayedFBLogin");
        }
        else
        {
            inputName.Set(string.Empty, false);
            labelInfo.text = string.Empty;
            PanelConnecting.OnHideConnectEvent.Invoke();
        }
	}

    private IEnumerator DelayedFBLogin()
    {
        yield return new WaitForEndOfFrame();
        ClosePopup(true);
    }

    #endregion

    /// <summary>
    /// Returns false without calling back when the network is down or, with validate set, when the
    /// ID is outside the limits. On success it invokes the callback and hides the connecting
    /// indicator, then returns true.
    /// </summary>
    private bool CreateLogin(string userID,bool validate)
    {
        if (!GameManager.Instance.IsNetworkAvailable)
        {
            PanelConnecting.OnHideConnectEvent.Invoke();
            FloatingText.Show(I2.Loc.ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), Color.red, 3f);

			return false;
        }

        if (!validate || loginSetting.IsInCharacterLimit(userID))
        {
            if (_callback != null)
            {
                _callback(userID);
            }
            PanelConnecting.OnHideConnectEvent.Invoke();

			return true;
        }
		
		labelInfo.text = I2.Loc.ScriptLocalization.Get("k_ERROR_MSG");
		return false;
    }

    private void OnPopupButtonPressed(string tag, PopupButtonClick buttonclicktype, System.Object typeobj)
    {
        // Throws InvalidCastException if typeobj is not a PopUpBase.
        PopUpBase popupselected = (PopUpBase)typeobj;
        popupselected.ClosePopup(true);
    }


#region BUTTON EVENTS

    private void OnButton_Create()
    {
		if(!validated)
		{
			return;
		}

        if (!string.IsNullOrEmpty(inputName.value))
        {
			if(CreateLogin(inputName.value,true))
			{
	            labelInfo.text = string.Empty;
	            // This runs after CreateLogin has already invoked the callback and the hide event.
	            PanelConnecting.OnDisplayConnectEvent.Invoke(I2.Loc.ScriptLocalization.Get("k_CONNECT_MISC"));
			}
        }
        else
        {
            labelInfo.text = I2.Loc.ScriptLocalization.Get("k_USERNAME_BLANK");
        }
    }

    private void OnButton_Facebook()
    {
       // The result comes back through the events subscribed in OnEnable.
       AsyncGameManager.GetInstance.FacebookLogin();
    }


#endregion


}
