using System;
using System.Collections.Generic;
using BriviTec;

/// <summary>
/// Logs the player in: with the login kept on the device, else with a profile made on this
/// device (after the player's choice), else with a new guest profile.
/// </summary>
public class AsyncLoginHandler
{
    const string DEVICE_TAG = "DEVICE_LOGINS", NAME_TAG = "LOGIN_NAME";
    public static List<RG_Login> ValidLoginDetails;
    public RG_Player player;
    public Action loginupdateCallback;
    AsyncLoginSettings settings;
    Action nameCallback, newProfileCallback;
    bool retried;

    BriviTecMultiplayer Client { get { return BriviTecMultiplayer.Instance; } }

    public AsyncLoginHandler(AsyncLoginSettings settings)
    {
        this.settings = settings;
        // A name taken: the login popup's connecting overlay goes, the screens get the name.
        loginupdateCallback = () =>
        {
            PanelConnecting.OnHideConnectEvent();
            AsyncMessageManager.OnAsyncUserName(AsyncGameManager.GetInstance.GetUserName());
        };
        BriviTecMultiplayer.OnUpdateProfileSuccessEvent += OnNameUpdated;
        BriviTecMultiplayer.OnLoginSuccessEvent += OnLogin;
        BriviTecMultiplayer.OnCreateLoginSuccessEvent += OnCreated;
        BriviTecMultiplayer.OnLoginFailureEvent += OnLoginFailed;
        BriviTecMultiplayer.OnSearchProfilesSuccessEvent += OnDeviceLogins;
    }

    public void OnAsyncSuccess(object[] callbackParams)
    {
        RG_Login saved = Client.SavedLogin;
        if (saved != null) Login(saved);
        else Client.FindDeviceLogins(null);
    }

    public void Login(RG_Login login) { Client.Login(login); }

    void OnDeviceLogins(List<RG_Login> logins, string tag)
    {
        if (tag == null || !tag.StartsWith(DEVICE_TAG)) return;
        ValidLoginDetails = logins;
        if (logins.Count > 0 && AsyncMessageManager.ShowUserChoiceSelectionEvent != null) AsyncMessageManager.ShowUserChoiceSelectionEvent(logins[0]);
        else Client.CreateGuestProfile();
    }

    void OnLogin(RG_Player p, string tag)
    {
        player = p;
        // The balances follow the server's wallet; a new profile starts at the balancing's initial
        // values, which the wallet credits to the server itself.
        NorneRex.dq wallet = GameManager.Instance.MyPlayerData.MyWallet;
        if (Client.IsNewProfile) wallet.ResetBalances();
        else wallet.SetBalances(Balance(p, NorneRex.CurrencyWallet.CashCurrencyKey), Balance(p, NorneRex.CurrencyWallet.GoldCurrencyKey),
            Balance(p, NorneRex.CurrencyWallet.HustleCurrencyKey), Balance(p, NorneRex.CurrencyWallet.StableCurrencyKey));
        AsyncGameManager.AsyncModuleCallBackEvent(AsyncGameManager.AsyncCallType.LoginHandler, true, new object[] { p });
    }

    static long Balance(RG_Player p, string key)
    {
        float v;
        return p.wallet != null && p.wallet.currencies.TryGetValue(key, out v) ? (long)v : 0;
    }

    void OnCreated(RG_Player p, string tag)
    {
        OnLogin(p, tag);
        AsyncMessageManager.OnAsyncLoginCreated();
        if (newProfileCallback == null) return;
        Action a = newProfileCallback;
        newProfileCallback = null;
        ShowLoginPopUp(a);
    }

    // A kept login that the server does not know (any more) gives way to a new guest profile, once.
    void OnLoginFailed(int code, string msg, string tag)
    {
        if (!retried) { retried = true; Client.CreateGuestProfile(); return; }
        AsyncGameManager.AsyncModuleCallBackEvent(AsyncGameManager.AsyncCallType.LoginHandler, false, null);
        if (AsyncMessageManager.ShowLoginMessageEvent != null) AsyncMessageManager.ShowLoginMessageEvent("Login", msg);
    }

    // The login popup: the name the player enters becomes the profile's name; the callback runs
    // once the server has it.
    public void ShowLoginPopUp(Action callback)
    {
        if (AsyncMessageManager.ShowLoginPopUpEvent == null) return;
        // The profile choice's restart: a new profile is made on this device first, then named.
        if (Client.CurrentPlayer == null)
        {
            newProfileCallback = callback;
            Client.CreateGuestProfile();
            return;
        }
        AsyncMessageManager.ShowLoginPopUpEvent(name =>
        {
            if (string.IsNullOrEmpty(name)) return;
            nameCallback = callback;
            Client.UpdateUserName(settings.loginsetting.PatternValidate(name), NAME_TAG);
        });
    }

    void OnNameUpdated(RG_Player p, string tag)
    {
        if (tag != NAME_TAG || nameCallback == null) return;
        Action a = nameCallback;
        nameCallback = null;
        // The server has the name: the popup that asked for it is done.
        PopupManager.GetInstance.GetPopup<PanelPopupLogin>()?.ClosePopup(true);
        a();
    }

    // Sign-in answers signed out here.
    public void FacebookLogin()
    {
        if (AsyncMessageManager.LinkingSocialAccount != null) AsyncMessageManager.LinkingSocialAccount(BriviTecMultiplayer.RG_Login_Type.Facebook, null, false);
    }

    public void UnSubscribeListener()
    {
        BriviTecMultiplayer.OnLoginSuccessEvent -= OnLogin;
        BriviTecMultiplayer.OnCreateLoginSuccessEvent -= OnCreated;
        BriviTecMultiplayer.OnLoginFailureEvent -= OnLoginFailed;
        BriviTecMultiplayer.OnSearchProfilesSuccessEvent -= OnDeviceLogins;
        BriviTecMultiplayer.OnUpdateProfileSuccessEvent -= OnNameUpdated;
    }
}
