/*
 * Coordinates a persistent singleton that sets up the multiplayer server layer, creates the async
 * modules, and reacts to their results and to login-related UI events. Start configures static
 * RG_ServerLayer settings, attaches handlers to the static AsyncModuleCallBackEvent and
 * AsyncMessageManager events, and then builds each module. Module results go through
 * AsyncModulesCallBackHandler, which chains a successful initializer into the login handler and
 * starts notification polling after a successful login. Popups raised here all report back to
 * OnPopupButtonPressed, which uses the popup tag and the shared choicelogin field to decide the
 * next step. RestartGame wipes local data, tears down the singletons and reloads the intro scene,
 * leaving an ISRestart flag that the next Start reads.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using I2.Loc;
using BriviTec;
using ZalreLia;
using ZalreLia.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;


public class AsyncGameManager : MonoBehaviour
{
    
    /// <summary>
    /// Identifies which module raised AsyncModuleCallBackEvent and also serves as the next step
    /// chosen in the callback handler, where None means no follow-up.
    /// </summary>
    public enum AsyncCallType
    {
        None,
        AsyncInitilizer,
        LoginHandler,
        AsyncSaveData,
        ErrorsHandlers,
        MatchMaking,
        ProfileScores,
        Alliance,
        UserInventory,

    }
    /// <summary>
    /// Backing field for GetInstance; Awake claims it and DelayReload clears it before the scene
    /// reload.
    /// </summary>
    private static AsyncGameManager _instance = null;

    public AsyncLoginSettings loginsettings;
    public AsyncClanCreatsettings clancreateSettings;
    /// <summary>
    /// PlayerPrefs key set to 1 by DelayReload just before reloading; Start reads it on the next
    /// run, saves the game data once and resets it to 0.
    /// </summary>
    public const string ISRestart = "isRestart";
    public const string reloadScene = "_Intro";
    /// <summary>
    /// Static event the modules raise with their type, a success flag and optional parameters;
    /// AddListener in Start attaches AsyncModulesCallBackHandler and OnDestroy detaches it.
    /// </summary>
    public static Action<AsyncCallType, bool, object[]> AsyncModuleCallBackEvent;


    public AsyncInitilizer asyncInitilizer;
    public AsyncErrorHandler asyncErrorhandler;
    public AsyncLoginHandler asyncLoginhandler;
    public AsyncSaveData asyncSavedata;
    public AsyncMatchMaking asyncMatchMaking;
    public AsyncProfileScores asyncProfileScores;
    public AsyncAlliance asyncAlliance;
    public AsyncUserInventory asyncUserinventory;
    /// <summary>
    /// Raw account user name copied from CurrentPlayer after a successful login; unlike GetUserName
    /// it never turns into a localized guest or placeholder text.
    /// </summary>
    private string _userName;
    /// <summary>
    /// Reset to false in Start and set to true only when the player chooses to continue with an
    /// existing profile in OnPopupButtonPressed.
    /// </summary>
    public bool isReturninguser;

    public static AsyncGameManager GetInstance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Write-only counterpart to GetInstance, so other code can replace the singleton reference
    /// without going through Awake.
    /// </summary>
    public static AsyncGameManager SetInstance
    {
        set
        {
            _instance = value;
        }

    }

    public string UserName
    {
        get
        {
            return _userName;
        }
    }

    /// <summary>
    /// The first manager to wake claims the static instance; any later copy destroys its own
    /// GameObject so only one manager keeps listening to the static events.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {//if not, set instance to this
            _instance = this;
        }
        //If instance already exists and it's not this:
        else
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Order matters here: the server layer is configured before any module is constructed, and the
    /// callback listener is attached before the modules exist, so it is already in place if one of
    /// them raises the event.
    /// </summary>
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        ConfigureSettings();

        AddListener();
        AddUIListeners();


        asyncInitilizer = new AsyncInitilizer();
        asyncLoginhandler = new AsyncLoginHandler(loginsettings);
        asyncErrorhandler = new AsyncErrorHandler();
        asyncSavedata = new AsyncSaveData();
        asyncMatchMaking = new AsyncMatchMaking();
        asyncProfileScores = new AsyncProfileScores();
        asyncAlliance = new AsyncAlliance();
        asyncUserinventory = new AsyncUserInventory();
        FacebookController.Instance.FBInit();
        FacebookController.Instance.LogAppLaunched();
        isReturninguser = false;
        // ISRestart is only 1 right after DelayReload reloaded the scene, so this save runs once
        // per restart and the flag is cleared and persisted at once.
        if(PlayerPrefs.GetInt(ISRestart) == 1)
        {
             GameManager.Instance.MySaveData.Save(false,false);
             PlayerPrefs.SetInt(ISRestart,0);
             PlayerPrefs.Save();
        }
        SetClanRulesFromSO();
        DebugUI.Instance.LogOnScreen("Async Manager Start");


    }

    


    /// <summary>
    /// Works in two passes: the first switch acts on the reporting module and picks
    /// NextAsyncCallType, and the second switch starts that next step. Example: AsyncInitilizer
    /// reporting success selects LoginHandler, which passes callbackParams on to
    /// asyncLoginhandler.OnAsyncSuccess. Other call types fall through with no action.
    /// </summary>
    private void AsyncModulesCallBackHandler(AsyncCallType CurrentCalltype, bool isSuccess, object[] callbackParams)
    {

        AsyncCallType NextAsyncCallType = AsyncCallType.None;

        switch (CurrentCalltype)
        {

            case AsyncCallType.AsyncInitilizer:
                // Network checking starts as soon as the initializer reports back, whether it
                // succeeded or failed, and uses the inspector-set networkCheckIntervals.
                BriviTec.BriviTecMultiplayer.Instance.StartAutoNetworkCheck(networkCheckIntervals);
                if (isSuccess)
                {
                    NextAsyncCallType = AsyncCallType.LoginHandler;
                   
                }
                else
                {
                    NextAsyncCallType = AsyncCallType.ErrorsHandlers;
                }

                break;

            case AsyncCallType.LoginHandler:

                if (isSuccess)
                {
                    // After a successful login, notification polling begins and the display name
                    // from GetUserName, not the raw _userName, is broadcast through
                    // AsyncMessageManager.
                    StartPollNotification();
                    _userName = BriviTecMultiplayer.Instance.CurrentPlayer.userName;
                    AsyncMessageManager.OnAsyncUserName(GetUserName());


                   
                    
                }
                else
                {

                }
                break;

            case AsyncCallType.ErrorsHandlers:

                break;

            case AsyncCallType.AsyncSaveData:

                break;

        }
        switch (NextAsyncCallType)
        {

            case AsyncCallType.None:

                break;

            case AsyncCallType.LoginHandler:

                if (asyncLoginhandler != null)
                {
                    asyncLoginhandler.OnAsyncSuccess(callbackParams);
                }
                break;

            case AsyncCallType.ErrorsHandlers:

                break;

            case AsyncCallType.AsyncSaveData:

                break;
        }




    }

    private void AddListener()
    {
        AsyncModuleCallBackEvent += AsyncModulesCallBackHandler;
    }

    private void RemoveListener()
    {
        AsyncModuleCallBackEvent -= AsyncModulesCallBackHandler;
    }

    /// <summary>
    /// Mirrors Start: each static event handler and each module subscription is removed so the
    /// static events no longer point at this destroyed manager. The null checks cover modules that
    /// Start has not created yet.
    /// </summary>
    void OnDestroy()
    {
        RemoveListener();
        RemoveUIListeners();
        if (asyncInitilizer != null)
        {
            asyncInitilizer.UnSubscribeListener();
        }
        if (asyncErrorhandler != null)
        {
            asyncErrorhandler.UnSubscribeListener();
        }
        if (asyncLoginhandler != null)
        {
            asyncLoginhandler.UnSubscribeListener();
        }
        if (asyncSavedata != null)
        {
            asyncSavedata.UnSubscribeListener();
        }

        if (asyncMatchMaking != null)
        {
            asyncMatchMaking.UnSubscribeListener();
        }

        if (asyncProfileScores != null)
        {
            asyncProfileScores.UnSubscribeListener();
        }

        if (asyncAlliance != null)
        {
            asyncAlliance.UnSubscribeListener();
        }
        if (asyncUserinventory != null)
        {
            asyncUserinventory.UnSubscribeListener();
        }
    }

    public void StartPollNotification()
    {
        // Polls every 120 with no callback; StopPollNotification is the matching call to end it.
        BriviTec.BriviTecMultiplayer.Instance.StartPollingNotifications(120, null);
    }

    public void StopPollNotification()
    {
        BriviTec.BriviTecMultiplayer.Instance.StopPollingNotifications();
    }

    /// <summary>
    /// True only when the stored previous version differs from the current one and equals
    /// CheckVersion. Example: previous "1.2", current "1.3", CheckVersion "1.2" gives true; if
    /// previous and current are both "1.3", the result is false.
    /// </summary>
    public bool CheckPrevVersion(string CheckVersion)
    {
        string prev_rg_version = BriviTecMultiplayer.Instance.CurrentPlayer.login.prev_rg_version;
        string rg_version = BriviTecMultiplayer.Instance.CurrentPlayer.login.rg_version;

        return prev_rg_version != rg_version && prev_rg_version == CheckVersion;
    }


    #region UI

    public void ShowLoginPopUp()
    {
        asyncLoginhandler.ShowLoginPopUp(asyncLoginhandler.loginupdateCallback);
    }

    /// <summary>
    /// Gate for features that need a real account. It returns false when there is no current
    /// player, and also when the player is a guest with no linked Facebook account; in that case it
    /// opens the login popup, which receives the callback. It returns true otherwise.
    /// </summary>
    public bool IsLoginCreated(Action callback)
    {
        if (BriviTecMultiplayer.Instance.CurrentPlayer == null)
        {
            Debug.LogError("CurrentPlayer is null!");
            return false;
        }

        if (BriviTecMultiplayer.Instance.CurrentPlayer.bIsGuest && !IsFBLinked)
        {
            asyncLoginhandler.ShowLoginPopUp(callback);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Exact opposite of IsGuest, written out through De Morgan's law. Both read CurrentPlayer
    /// without a null check, so call them only once a player exists.
    /// </summary>
    public bool IsNoTGuest
    {
        get
        {
            return (!BriviTecMultiplayer.Instance.CurrentPlayer.bIsGuest || IsFBLinked);
        }
    }

    public bool IsGuest
    {
        get
        {
            return BriviTecMultiplayer.Instance.CurrentPlayer.bIsGuest && !IsFBLinked;
        }
    }

    public bool CheckNetworkAvailable()
    {
        if (!IsNetworkAvailable)
        {
            // Reports the offline state through the error handler with code 0 and the Offline
            // error type before returning false.
            AsyncErrorHandler.SendMessage(0,"NETWORK NULL",null,AsyncErrorHandler.AsyncErrorTypes.Offline);
            return false;
        }
        return true;
    }

    public bool IsUserFBVaild
    {
        get
        {
            // The && short-circuits, so AccessToken.CurrentAccessToken is only read once the
            // Facebook controller says a user is logged in.
            return FacebookController.Instance.IsUserLoggedIn() && BriviTecMultiplayer.Instance.CurrentPlayer.IsFBLinkedWith(AccessToken.CurrentAccessToken.UserId);
        }
    }

    public bool IsFBLinked
    {
        get
        {
            return BriviTecMultiplayer.Instance.CurrentPlayer.IsFBLinked;
        }
    }

    /// <summary>
    /// Acts as a toggle: if a Facebook session already matches the linked account, it asks for
    /// confirmation under the "FacebookLogout" tag, whose right button logs out in
    /// OnPopupButtonPressed. Otherwise it starts a Facebook login through the login handler.
    /// </summary>
    public void FacebookLogin() {
        if (IsUserFBVaild)
        {
            PanelPopupYesNo panelYesNo = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo","FacebookLogout", OnPopupButtonPressed);
            panelYesNo.ShowPopup(ScriptLocalization.Get("k_POP_LOGIN_FB_DISC_TITLE"), ScriptLocalization.Get("k_POP_LOGIN_FB_DISC"), ScriptLocalization.Get("k_BUTTON_NO"), ScriptLocalization.Get("k_BUTTON_YES"), false);
        }else
        {
            asyncLoginhandler.FacebookLogin();
        }
    }

    public string GetUserCountry()
    {
        if (BriviTecMultiplayer.Instance != null && BriviTecMultiplayer.Instance.CurrentPlayer != null)
        {
            return BriviTecMultiplayer.Instance.CurrentPlayer.country;
        }

        return string.Empty;
    }

    /// <summary>
    /// Chooses the name to show: a localized guest label for unlinked guests; for Facebook-linked
    /// players, the stored name unless it consists only of digits. Example: "Player1" has 1 digit
    /// match against length 7, so it is shown, while "12345" has 5 matches against length 5, so the
    /// localized no-name text is returned. An empty name gives 0 against 0 and also gets the
    /// no-name text.
    /// </summary>
    public string GetUserName()
    {
        if (BriviTecMultiplayer.Instance != null && BriviTecMultiplayer.Instance.CurrentPlayer != null)
        {
            if (BriviTecMultiplayer.Instance.CurrentPlayer.bIsGuest && !IsFBLinked)
                return ScriptLocalization.Get("k_POP_LOGIN_GUEST");
            if (BriviTecMultiplayer.Instance.CurrentPlayer.IsFBLinked)
            {
                System.Text.RegularExpressions.Regex rg = new System.Text.RegularExpressions.Regex(@"[0-9]");
                int matchNumCount =
                    rg.Matches(BriviTecMultiplayer.Instance.CurrentPlayer.name).Count;
                bool isAllmatchA =
                    matchNumCount == BriviTecMultiplayer.Instance.CurrentPlayer.name.Length;
                if (!isAllmatchA)
                {
                    return BriviTecMultiplayer.Instance.CurrentPlayer.name;
                }
                 
                return ScriptLocalization.Get("k_NO_FB_NAME");
            }

            return BriviTecMultiplayer.Instance.CurrentPlayer.name;

        }

        return string.Empty;
    }

    /// <summary>
    /// Name for another user: bots show firstName. A non-empty firstName only selects the Facebook
    /// rule, and name is still what gets returned unless it parses as an int. Example: "-42" parses
    /// and gets the no-name text, while "12345678901" overflows int, fails to parse and is returned
    /// as it is.
    /// </summary>
    public string GetUserName(RG_User user)
    {
        if(user.bIsBot){
            return user.firstName;
        }else{
            if (!string.IsNullOrEmpty(user.firstName))
            {
                int fbNameNumCount = 0;
                if (int.TryParse(user.name, out fbNameNumCount))
                {
                    return ScriptLocalization.Get("k_NO_FB_NAME");
                }

                return user.name;
            }
            else if (user.bIsGuest)
            {
                return ScriptLocalization.Get("k_POP_LOGIN_GUEST");
            }

            return user.name;
        }


        
    }

   
    #endregion



    #region INITIALIZATION
    /// <summary>
    /// Fills the static RG_ServerLayer settings that the modules rely on. Each remote plugin
    /// variable, when present, overrides the default set just before it. Convert.ToInt32 throws a
    /// FormatException if a non-empty value is not numeric. The clan polling values require
    /// GameManager.Instance and its game variables to exist before this Start runs.
    /// </summary>
    private void ConfigureSettings(){


        RG_ServerLayer.AppId = "YOUR_APP_ID";
        RG_ServerLayer.SecretKey = "YOUR_SECRET_KEY";
        
        RG_ServerLayer.RunningLeaguesUrl_RG_Sandbox = "http://staging.game-backend.example/api/fetchRunningLeague";
        RG_ServerLayer.RunningLeaguesUrl_RG_Live = "https://league.game-backend.example/api/fetchRunningLeague";
        RG_ServerLayer.UpcomingLeaguesUrl_RG_Sandbox = "http://staging.game-backend.example/api/fetchUpcomingLeague";
        RG_ServerLayer.UpcomingLeaguesUrl_RG_Live = "https://league.game-backend.example/api/fetchUpcomingLeague";
        RG_ServerLayer.CompletedLeaguesUrl_RG_Sandbox = "http://staging.game-backend.example/api/fetchExpiredLeague";
        RG_ServerLayer.CompletedLeaguesUrl_RG_Live = "https://league.game-backend.example/api/fetchExpiredLeague";
        RG_ServerLayer.CurrentTimeUrl_RG = "https://time.game-backend.example/ServerTime/currentTimeGMT.php";
        RG_ServerLayer.GlobalLeaderboardId = "YOUR_GLOBAL_LEADERBOARD_ID";
        RG_ServerLayer.IsUsingRunningLeagues_RG = true;
        RG_ServerLayer.IsUsingUpcomingLeagues_RG = true;
        RG_ServerLayer.IsUsingCompletedLeagues_RG = true;
        
        RG_ServerLayer.NotificationPollInterval = 120;

        // Remote override for the notification poll interval; when the variable is empty, the
        // default of 120 is kept.
        string intervalInString = PluginsManager.GetVariableValue("PB_POLL_NOTI_INTERVAL_SEC");
        if (!string.IsNullOrEmpty(intervalInString))
        {
            RG_ServerLayer.NotificationPollInterval = Convert.ToInt32(intervalInString);
        }

        RG_ServerLayer.IsSandbox = true;

        RG_ServerLayer.ClanActivityPollInterval = GameManager.Instance.m_gameVariables.Calculation
            .activity_refresh_time_sec;
        RG_ServerLayer.ClanActivityPollMsgLimit = GameManager.Instance.m_gameVariables.Calculation
            .activity_poll_size;
        
        RG_ServerLayer.IsSandbox = false;
        RG_ServerLayer.IsAutoSyncTime = true;
        RG_ServerLayer.AutoSyncDuration = 120;


        // Remote override for the time auto-sync duration, replacing the default of 120 when it is
        // set.
        string durationInString = PluginsManager.GetVariableValue("PB_AUTO_SYNC_DURATION_SEC");
        if (!string.IsNullOrEmpty(durationInString))
        {
            RG_ServerLayer.AutoSyncDuration = Convert.ToInt32(durationInString);
        }
        RG_ServerLayer.IsChatEnabled = true;
        RG_ServerLayer.IsGiftingEnabled = false;
        RG_ServerLayer.DisplayNameSetting = RG_ServerLayer.DisplayName.Default;
        RG_ServerLayer.IgnoreUserNameCase = true;


        RG_ServerLayer.RG_DeviceID = DeviceInfoManager.GetDeviceUniqueIdentifier();
        RG_ServerLayer.RG_GameID = PluginsManager.gameId;
        RG_ServerLayer.RG_Version = DeviceInfoManager.GetBuildVersion();

        // Only the time URL and the live running-league URL have remote overrides; the other
        // league URLs keep the values assigned above.
        string currentTimeURL = PluginsManager.GetVariableValue("RG_CURRENT_TIME_URL");
        if (!string.IsNullOrEmpty(currentTimeURL))
        {
            RG_ServerLayer.CurrentTimeUrl_RG = currentTimeURL;
        }

        string runningLeagueURL = PluginsManager.GetVariableValue("RG_RUNNING_LEAGUE_URL");
        if (!string.IsNullOrEmpty(runningLeagueURL))
        {
            RG_ServerLayer.RunningLeaguesUrl_RG_Live = runningLeagueURL;
        }
       
       RG_ServerLayer.IsLoggingEnabled = false;

    }
    public void SetClanRulesFromSO()
    {


    }
    #endregion
    /// <summary>
    /// The login message events with and without a tag both map to ShowPopUP overloads, and the
    /// user choice and social sync events map to the two ShowUserChoiceSelection overloads.
    /// RemoveUIListeners must stay an exact mirror of this list, or the static events keep
    /// references to a destroyed manager.
    /// </summary>
    private void AddUIListeners()
    {
        AsyncMessageManager.ShowLoginMessageEvent += ShowPopUP;
        AsyncMessageManager.ShowLoginMessageEventWithTag += ShowPopUP;
        AsyncMessageManager.ShowLoginPopUpEvent += ShowAsyncLoginPopup;
        AsyncMessageManager.ShowUserChoiceSelectionEvent += ShowUserChoiceSelection;
        AsyncMessageManager.SyncSocialAccount += ShowUserChoiceSelection;
        AsyncMessageManager.ShowDisplayNameChoiceEvent += ShowDisplayNameChoiceEvent;
    }

    private void RemoveUIListeners()
    {
		AsyncMessageManager.ShowLoginMessageEvent -= ShowPopUP;
		AsyncMessageManager.ShowLoginMessageEventWithTag -= ShowPopUP;
        AsyncMessageManager.ShowLoginPopUpEvent -= ShowAsyncLoginPopup;
        AsyncMessageManager.ShowUserChoiceSelectionEvent -= ShowUserChoiceSelection;
        AsyncMessageManager.SyncSocialAccount -= ShowUserChoiceSelection;
		AsyncMessageManager.ShowDisplayNameChoiceEvent -= ShowDisplayNameChoiceEvent;
    }

    public void ShowAsyncLoginPopup(Action<string> userNameCallback)
    {

        // Kept in loginPopup so that later message and profile popups can close the login form
        // before they open.
        loginPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupLogin>("PanelPopupLogin", "PanelPopupLogin", OnPopupButtonPressed);
        loginPopup.ShowPopup(ScriptLocalization.Get("k_POP_LOGIN_TITLE"), userNameCallback);
    }


    PanelPopupLogin loginPopup;

    /// <summary>
    /// Closes any open login form first, then shows an OK popup tagged "Ok" whose button press is
    /// handled by OnPopupButtonPressed.
    /// </summary>
    private void ShowPopUP(string title, string msg)
    {

        if (loginPopup != null)           
        {
            loginPopup.ClosePopup(true);
        }

        PanelPopupOk panelOk = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "Ok", OnPopupButtonPressed);
        panelOk.ShowPopup(title, msg, false);
    }

    private void ShowDisplayNameChoiceEvent(string title, string msg)
    {
        // tag here is this component's GameObject tag, used as the popup tag; the answer goes to
        // OnPopupDisplayChoiceButtonPressed rather than the shared handler.
        PanelPopupYesNo panelYesNo = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo", tag, OnPopupDisplayChoiceButtonPressed);
        string strNo = ScriptLocalization.Get("k_BUTTON_NO");
        string strYes = ScriptLocalization.Get("k_BUTTON_YES");
        panelYesNo.ShowPopup(title, msg, strNo, strYes, false);
    }
    /// <summary>
    /// Only the right button changes anything, switching the server display name to the first name.
    /// The popup is closed for every button type.
    /// </summary>
    private void OnPopupDisplayChoiceButtonPressed(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        PopUpBase PopObj = (PopUpBase)typeobj;
        switch (buttonclicktype)
        {
            case PopupButtonClick.LeftButtonClick:
                
                break;
            case PopupButtonClick.RightButtonClick:
          
                { 
                    BriviTecMultiplayer.Instance.UpdateDisplayName(RG_ServerLayer.DisplayName.FirstName, null);
                }

                break;
					
		}
			PopObj.ClosePopup(true);

    }

    /// <summary>
    /// Same as the two-argument overload except that the caller supplies the popup tag, which
    /// OnPopupButtonPressed then sees.
    /// </summary>
    private void ShowPopUP(string title, string msg,string tag)
    {
        if (loginPopup != null)
        {
            loginPopup.ClosePopup(true);
        }

        PanelPopupOk panelOk = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", tag, OnPopupButtonPressed);
        panelOk.ShowPopup(title, msg, false);
    }

    private void ShowUserChoiceSelection(RG_Login validLogin)
    {
        DebugUI.Instance.LogOnScreen("Existing User Process");
        StartCoroutine(UserChoicePopup(validLogin));
    }

    /// <summary>
    /// Waits one frame per loop until the EulaAccepted preference is non-zero, then stores the
    /// login in choicelogin and shows the profile choice popup tagged "YESNO_ProfileSelect".
    /// Unlinked guests get the restart wording; other logins get a message formatted with the name
    /// from User. The back button is blocked, so the player must answer.
    /// </summary>
    IEnumerator UserChoicePopup(RG_Login validLogin)
    {
        DebugUI.Instance.LogOnScreen("EULA Halted");
        while(PlayerPrefs.GetInt("EulaAccepted",0) == 0){
            yield return 0;
        }
        DebugUI.Instance.LogOnScreen("EULA Halt DONE");
        DebugUI.Instance.LogOnScreen("Existing User Popup SHOW");
        choicelogin = validLogin;
        UnityBGImageManager.HideAndDestroyImage();
        DebugUI.Instance.LogOnScreen(GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        string username = User(validLogin);
        string msg = string.Empty;
        PanelPopupYesNo panelYesNo = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo", "YESNO_ProfileSelect", OnPopupButtonPressed);
		if (validLogin.IsGuest && string.IsNullOrEmpty(validLogin.FB_ID)) {

			msg = ScriptLocalization.Get("k_POP_PROF_EXISTS_MSG_GUEST");
			panelYesNo.ShowPopup (ScriptLocalization.Get ("k_POP_PROFILE_HEADER_GUEST"), msg, ScriptLocalization.Get ("k_BUTTON_RESTART"), ScriptLocalization.Get ("k_BUTTON_CONTINUE"), true);
		} else {
			msg = string.Format (ScriptLocalization.Get ("k_POP_PROF_EXISTS_MSG"), username);
			panelYesNo.ShowPopup (ScriptLocalization.Get ("k_POP_PROFILE_HEADER"), msg, ScriptLocalization.Get ("k_NEW"), ScriptLocalization.Get ("k_BUTTON_CONTINUE"), true);
		}
        panelYesNo.restrictBackbutton = true;
    }

    /// <summary>
    /// Facebook sync variant: closes the login form, stores the login in choicelogin and shows a
    /// profile select panel tagged "YESNO_SyncFacebook" that compares the found login's user name
    /// with the current one.
    /// </summary>
    private void ShowUserChoiceSelection(BriviTecMultiplayer.RG_Login_Type type,RG_Login validLogin)
    {
        DebugUI.Instance.LogOnScreen("Existing User Popup ShowUserChoiceSelection 2");
        if (loginPopup != null)
        {
            loginPopup.ClosePopup(true);
        }
        
        choicelogin = validLogin;
        PanelPopupProfileSelect panelYesNo = PopupManager.GetInstance.ActivatePopUp<PanelPopupProfileSelect>("PanelPopupProfileSelect", "YESNO_SyncFacebook", OnPopupButtonPressed);
        panelYesNo.PrepareEnablePanel(false);
        string username = User(validLogin);

        string msg = string.Format(ScriptLocalization.Get("k_POP_PROFILE_EXISTS_L"), username);

        Debug.Log("username = "+ username + " choiceLogin Username = " +choicelogin.userName + " BriviTecMultiplayer.userName = " + BriviTecMultiplayer.UserName);
           
        panelYesNo.ShowPopup(msg, choicelogin.userName, BriviTecMultiplayer.UserName);
    }

	/// <summary>
	/// Localized guest label when the login is a guest without a Facebook id; otherwise the login's
	/// own name.
	/// </summary>
	private string User(RG_Login login)
	{
        if (login.IsGuest && string.IsNullOrEmpty(login.FB_ID)) {
			return ScriptLocalization.Get("k_POP_LOGIN_GUEST");		
		}
		return login.name; 
	}

    /// <summary>
    /// Login under discussion in the profile popups; the ShowUserChoiceSelection overloads and
    /// UserChoicePopup set it, and OnPopupButtonPressed reads it for continue, retry and restart.
    /// </summary>
    RG_Login choicelogin;

    /// <summary>
    /// Shared handler for most popups raised here, routed by button type and then by tag. It first
    /// checks the network: when offline, it either shows a floating warning or reuses the single
    /// offline popup, reports the network error and returns without closing the pressed popup. When
    /// online, the chosen branch runs and the pressed popup is closed at the end unless a branch
    /// set PopObj to null.
    /// </summary>
    private void OnPopupButtonPressed(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        PopUpBase PopObj = (PopUpBase)typeobj;

        if (!GameManager.IsNetworkConnected())
        {
            if (PopupManager.GetInstance.PopupActive && buttonclicktype != PopupButtonClick.CloseButtonClick)
            {
                FloatingText.Show(ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), Color.red, 3f);
            }
            else
            {
                if (PanelNetworkServerErrorPopUp.networkErrorPopup == null)
                {
                    // The offline popup routes back to this handler, so pressing Retry runs the
                    // network check again.
                    PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "Offline", OnPopupButtonPressed);
                }
                PanelNetworkServerErrorPopUp.networkErrorPopup.restrictBackbutton = true;
                PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup(ScriptLocalization.Get("k_POP_NETWORK_HEADER"), ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), ScriptLocalization.Get("k_BUTTON_RETRY"), false);
            }
            RGA.OnNetworkError();
            return;
        }


        switch (buttonclicktype)
        {
          	
            case PopupButtonClick.LeftButtonClick:

				switch (tag) {


				// Declining a new profile goes back to the profile choice, which waits for the
				// EULA again before showing.
				case "YESNO_CreateNewConfirm":

					ShowUserChoiceSelection (choicelogin);
					break;
			

				// Asks for confirmation before discarding the found profile; callbackOnEscape lets
				// back or escape reach this handler as a close.
				case "YESNO_ProfileSelect":

					PanelPopupYesNo panelYesNo = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo> ("PanelPopupYesNo", "YESNO_CreateNewConfirm", OnPopupButtonPressed);

					panelYesNo.ShowPopup (ScriptLocalization.Get ("k_POP_PROFILE_LABEL"), ScriptLocalization.Get ("k_POP_PROFILE_CREATE_NEW"), ScriptLocalization.Get ("k_BUTTON_NO"), ScriptLocalization.Get ("k_BUTTON_YES"), true);
					panelYesNo.restrictBackbutton = false;
					panelYesNo.callbackOnEscape = true;

					break;

				case "YESNO_SyncFacebook":

                        if(choicelogin != null){
                            // Left on the Facebook sync panel restarts the game signed in as the
                            // found login's user name.
                            RestartGame(choicelogin.userName);
                        }   
					


					break;


				
				}


				break;
			case PopupButtonClick.CenterButtonClick:
				if (tag == "profileExists") {
					
					PopObj.ClosePopup (true);
					// Cleared so the closing at the end of this method does not close the same
					// popup a second time.
					PopObj = null;
					asyncLoginhandler.ShowLoginPopUp (asyncLoginhandler.loginupdateCallback);

				}
				break;
            case PopupButtonClick.RightButtonClick:
                switch (tag)
                {
                    case "YESNO_CreateNewConfirm":
                        // Confirming a new profile opens the login form to create one.
                        asyncLoginhandler.ShowLoginPopUp(asyncLoginhandler.loginupdateCallback);
                        break;

                    case "YESNO_ProfileSelect":
                        if (choicelogin != null)
                        {

                            // Continues with the existing profile: logs in with it, marks a
                            // returning user, ends the profile wait and shows the loading screen.
                            // Without a stored login, the login form is shown instead.
                            asyncLoginhandler.Login(choicelogin);
                            isReturninguser = true;
                            DebugUI.Instance.LogOnScreen("Existing User Popup CONTINUE");
                            DebugUI.Instance.LogOnScreen("YESNO_ProfileSelect YES");
                            GameManager.Instance.m_bIsWaitingForProfileSelectionPopup = false;
                            RGA.OnProfileSelect("Continue");
                            UIManager.Instance.ShowLoading();
                            
                        }
                        else
                            asyncLoginhandler.ShowLoginPopUp(asyncLoginhandler.loginupdateCallback);
                        break;
                    case "YESNO_SyncFacebook":
                        // Refusing the Facebook sync, or confirming the "FacebookLogout" prompt,
                        // ends the Facebook session.
                        FacebookController.Instance.Logout();
                        break;
                    case "FacebookLogout":
                        FacebookController.Instance.Logout();
                        break;
                }
                break;
            case PopupButtonClick.CloseButtonClick:
                switch (tag)
                {
                    case "YESNO_SyncFacebook":
                        FacebookController.Instance.Logout();
                        break;
                    case "YESNO_CreateNewConfirm":
                        {
                            // Closing the confirm popup returns to the profile choice, and PopObj
                            // is cleared so the final close is skipped.
                            ShowUserChoiceSelection(choicelogin);
                            PopObj = null;
                        }

                        break;

                    // Closing the profile choice counts the same as continuing, so the player
                    // cannot leave it without picking a profile.
                    case "YESNO_ProfileSelect":
                        if (choicelogin != null)
                        {

                            asyncLoginhandler.Login(choicelogin);
                            isReturninguser = true;
                            DebugUI.Instance.LogOnScreen("Existing User Popup CONTINUE");
                            DebugUI.Instance.LogOnScreen("YESNO_ProfileSelect YES");
                            GameManager.Instance.m_bIsWaitingForProfileSelectionPopup = false;
                            RGA.OnProfileSelect("Continue");
                            UIManager.Instance.ShowLoading();
                        }
                        else
                            asyncLoginhandler.ShowLoginPopUp(asyncLoginhandler.loginupdateCallback);
                        break;
                    case "PanelLoginPopup":

                        break;
                }
                break;
        }
        if (PopObj != null)
        {
            PopObj.ClosePopup(true);
        }
    }

    /// <summary>
    /// Shows loading and removes the menu right away, then leaves the timed teardown and scene
    /// reload to DelayReload.
    /// </summary>
    public void RestartGame(string userName)
    {
        UIManager.Instance.ShowLoading();

        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.DestroyMenu();
        }

        StartCoroutine(DelayReload(userName));


    }

    /// <summary>
    /// When a user name is given, a login for it is kept in the static ValidLoginDetails list
    /// (created with this device id if none matches), and the name is saved after logout so the
    /// next session signs in as that user. Local data is then wiped with short waits between steps,
    /// ISRestart is set so the next Start saves once, and the singletons are destroyed before
    /// "_Intro" loads.
    /// </summary>
    IEnumerator DelayReload(string userName)
    {
        if (!string.IsNullOrEmpty(userName))
        {

            if (AsyncLoginHandler.ValidLoginDetails == null)
            {
                AsyncLoginHandler.ValidLoginDetails = new List<RG_Login>();
            }

            RG_Login login = AsyncLoginHandler.ValidLoginDetails.Find(x => x.IsMatched(userName));

            if (login == null)
            {
                login = new RG_Login();
                login.userName = userName;
                login.deviceID = RG_ServerLayer.RG_DeviceID;
                login.rg_device_id = RG_ServerLayer.RG_DeviceID;
                AsyncLoginHandler.ValidLoginDetails.Add(login);
            }
        }
        GameManager.Instance.OverallGameProgression = 0.0f;
        // DeleteAll removes every stored preference, including the EULA flag; only ISRestart is
        // written back before the reload.
        PlayerPrefs.DeleteAll();
        yield return new WaitForSeconds(0.5f);
        PlayerPrefs.Save();
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.MySaveData.ClearAll(false);
        PluginsManager.DeleteZalreLiaData();
        BriviTecMultiplayer.Instance.Logout();
        if (!string.IsNullOrEmpty(userName))
        {
            BriviTecMultiplayer.Instance.SaveLogin(userName, null, BriviTecMultiplayer.RG_Login_Type.UserName);
        }

       
        PlayerPrefs.SetInt(ISRestart,1);
        PlayerPrefs.Save();

        yield return new WaitForSeconds(.8f);

        DestroyImmediate(BriviTecMultiplayer.Instance.gameObject);
        DestroyImmediate(AudioManager.Instance.gameObject);
        Destroy(PopupManager.GetInstance.gameObject);
        UIManager.Reset();
        yield return new  WaitForSeconds(0.8f);
        // Clearing the static reference lets the manager in the reloaded scene claim the instance
        // in its own Awake. No yield follows, so the rest of this coroutine runs in this same
        // frame before the deferred Destroy takes effect.
        Destroy(GetInstance.gameObject);
        _instance = null;
        Destroy(UIManager.Instance.gameObject);
        Destroy(IAPManager.Instance.gameObject);
        Destroy(GameObject.Find ("Unibill"));
        Destroy (RG_DailyReward.Instance.gameObject);
        
        GameManager.Instance.ResetGameData();
        GameManager.Instance = null;
        Destroy(GameObject.Find ("GameManager"));
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        SceneManager.LoadScene(AsyncGameManager.reloadScene);
    }

    #region HELPERS

  

	public bool IsNetworkAvailable
    {
        get
        {
           return GameManager.IsNetworkConnected();
        }
    }

    #endregion
    /// <summary>
    /// Interval passed to StartAutoNetworkCheck when the initializer reports back;
    /// inspector-editable, with 5 as the default.
    /// </summary>
    public int networkCheckIntervals = 5;
}
