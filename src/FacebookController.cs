using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using Facebook.Unity;
#if UNITY_ANDROID
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
#endif
using ZalreLia;
using ZalreLia.Utilities;

public class FacebookController
{
    static FacebookController m_Instance;

    public string m_Username;
    string FB_ID;
    public string m_FirstName;
    public string m_LastName;
    public Texture2D m_ProfilePicture;
    public string m_ProfilePictureURL;
    public string m_Email;
    public string m_AccessToken;
    public DateTime m_AccessTokenExpiry;


    public static System.Action<IDictionary> FBDetailsCallback;
    public static System.Action<bool> loginCallback;
    public static System.Action<bool> logoutCallback;

    public string m_UserID{
        get{
            return FB_ID;
        }
    }

    public static FacebookController Instance
    {
        get
        {
            if (m_Instance != null)
                return m_Instance;

            m_Instance = new FacebookController();
            return m_Instance;
        }
    }

    public void FBInit()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(OnFBInit, OnHideGame);
        }
    }

    public void Login(System.Action<bool> callback = null)
    {           
        if (callback != null)
        {
            // Added for this login only, beside the other listeners of loginCallback.
            System.Action<bool> once = null;
            once = ok => { loginCallback -= once; callback(ok); };
            loginCallback += once;
        }
        Logout();
        FBLogin();
    }
   
    public void SetFBID(string id)
    {
        FB_ID = id;
    }
       
    public void Logout()
    {
        if (!FB.IsLoggedIn)
            return;
        
        FB.LogOut();
        FB_ID = string.Empty;
        m_Email = string.Empty;
        m_ProfilePictureURL = string.Empty;
        m_AccessToken = string.Empty;
        m_AccessTokenExpiry = DateTime.MinValue;
        
        if (logoutCallback != null)
        {
            logoutCallback(true);
        }
    }

    public void FBLogin()
    {       
        var tokenBeforeLogin = string.Empty + m_AccessToken;
        Logout();
        m_AccessToken = string.Empty + tokenBeforeLogin;
        if (!FB.IsInitialized)
        {
            FB.Init(OnFBInit, OnHideGame);
        }
        var perms = new List<string>() { "public_profile", "email","user_likes"};
        FB.LogInWithReadPermissions(perms, LoginCallback);
    }

    void OnFBInit()
    {
        RG_ExternDeclarations.NativeLog("FB.init completed successfully", RG_ExternDeclarations.LogType.Normal);

        // Continue with Facebook SDK
        if (FB.IsLoggedIn)
        {
            if(!string.IsNullOrEmpty(AccessToken.CurrentAccessToken.TokenString) && !string.IsNullOrEmpty(AccessToken.CurrentAccessToken.UserId))
                FB_ID = string.Empty + AccessToken.CurrentAccessToken.UserId;
        }

        FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
    }

    void DeepLinkCallback(IAppLinkResult result)
    {
        if (!string.IsNullOrEmpty(result.Url))
        {
        }
    }

    void OnHideGame(bool isGameShown)
    {
        RG_ExternDeclarations.NativeLog("is game shown? " + isGameShown, RG_ExternDeclarations.LogType.Normal);
    }
        
    void LoginCallback(ILoginResult result)
    {
        var message = string.Empty;
        if (result.Error != null)
        {
            message = "Error Response:\n" + result.Error;
            if (loginCallback != null)
            {
                loginCallback(false);
            }
        }            
        else if (!FB.IsLoggedIn || string.IsNullOrEmpty(AccessToken.CurrentAccessToken.UserId))
        {
            message = "Login cancelled by Player";
            if (loginCallback != null)
            {
                loginCallback(false);
            }
        }            
        else
        {            
            m_AccessToken = AccessToken.CurrentAccessToken.TokenString;
            m_AccessTokenExpiry = AccessToken.CurrentAccessToken.ExpirationTime.ToUniversalTime();
            message = AccessToken.CurrentAccessToken.UserId + " Login was successful! ";
            FB_ID = string.Empty + AccessToken.CurrentAccessToken.UserId;
        
            FBDetails();         
        }
        Debug.Log("@FB" + message);
    }

    void FBDetails()
    {
        FB.API("/me?fields=id,name,picture,email,first_name,last_name", HttpMethod.GET, DetailsCallback);       
    }

    void DetailsCallback(IGraphResult result)
    {
        var message = string.Empty;
        if (result.Error != null)
        {
            message = "Error Response:\n" + result.Error;
            if (loginCallback != null)
            {
                loginCallback(false);
            }
        }
        else if (!FB.IsLoggedIn || string.IsNullOrEmpty(AccessToken.CurrentAccessToken.UserId))
        {
            message = "Login cancelled by Player";
            if (loginCallback != null)
            {
                loginCallback(false);
            }
        }
        else
        {
            m_AccessToken = AccessToken.CurrentAccessToken.TokenString;
            m_AccessTokenExpiry = AccessToken.CurrentAccessToken.ExpirationTime.ToUniversalTime();
            RG_ExternDeclarations.NativeLog("Success := " + result.RawResult, RG_ExternDeclarations.LogType.Error);
            var dict = Json.Deserialize(result.RawResult) as IDictionary;
            if (dict != null)
            {
                ProcessFBLoginDetails(dict);
            }
        }
        Debug.Log("@FB" + message);
    }

    void ProcessFBLoginDetails(IDictionary result)
    {
        RG_ExternDeclarations.NativeLog("result.Text := " + result, RG_ExternDeclarations.LogType.Normal);

        if (result != null)
        {
            RG_ExternDeclarations.NativeLog("dict.count := " + result.Count, RG_ExternDeclarations.LogType.Normal);
        }

        if (result != null && result.Count > 0)
        {
            foreach (string key in result.Keys)
            {
                RG_ExternDeclarations.NativeLog(string.Format("{0} := {1}", key, result[key]), RG_ExternDeclarations.LogType.Normal);
            }
            if (result.Contains("user_id"))
            {
                FB_ID = result["user_id"].ToString();
            }
            else if (result.Contains("id"))
            {
                FB_ID = result["id"].ToString();
            }

            if (result.Contains("first_name"))
            {
                m_FirstName = result["first_name"].ToString();
            }

            if (result.Contains("last_name"))
            {
                m_LastName = result["last_name"].ToString();
            }

            if (result.Contains("email"))
            {
                m_Email = result["email"].ToString();
            }

            if (!string.IsNullOrEmpty(FB_ID))
            {
                //Save fb id
                PlayerPrefs.SetString("RG_FB_ID", FB_ID);
                PlayerPrefs.Save();
            }

            if (result.Contains("picture"))
            {
                var dict = result["picture"] as IDictionary;
                foreach (string key in dict.Keys)
                {
                    RG_ExternDeclarations.NativeLog(string.Format("{0} := {1}", key, dict[key]), RG_ExternDeclarations.LogType.Normal);
                }

                var pic_data = dict["data"] as IDictionary;
                var isCorrupted = !Convert.ToBoolean(pic_data["is_silhouette"].ToString());
                if (isCorrupted)
                {
                    m_ProfilePictureURL = pic_data["url"].ToString();
                }
                m_ProfilePictureURL = pic_data["url"].ToString();
            }

            if (loginCallback != null)
            {
                loginCallback(true);
            }
            if (FBDetailsCallback != null)
            {
                FBDetailsCallback(result);
            }
        }
        Debug.Log("@FB" + result);
    }

    public bool IsUserLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    public string DisplayName()
    {
        if (string.IsNullOrEmpty(m_FirstName))
            return m_Username;

        if (!string.IsNullOrEmpty(m_FirstName) && !string.IsNullOrEmpty(m_LastName))
            return m_FirstName + "_" + m_LastName;
        
        if (!string.IsNullOrEmpty(m_FirstName) && string.IsNullOrEmpty(m_LastName))
            return m_FirstName;

        if (string.IsNullOrEmpty(m_FirstName) && !string.IsNullOrEmpty(m_LastName))
            return m_Username;

        return m_Username;
    }

    #region FB events
    public void LogPurchase(int numItems,string contentType,string contentId,string currency, double price)
    {
        var parameters = new Dictionary<string, object>();
        parameters["fb_num_items"] = numItems;
        parameters["fb_content_type"] = contentType;
        parameters["fb_content_id"] = contentId;
        parameters["fb_currency"] = currency;
        FB.LogPurchase((float)price, currency, parameters);
    }

    //NumberOfItems,ContentType,ContentId,PaymentInfoAvailable,Currency,TotalValue
    public void LogInitiatedCheckoutEvent(string contentId,string contentType,int numItems,bool paymentInfoAvailable,string currency, double totalPrice)
    {
        var parameters = new Dictionary<string, object>();
        parameters["fb_content_id"] = contentId;
        parameters["fb_content_type"] = contentType;
        parameters["fb_num_items"] = numItems;
        parameters["fb_payment_info_available"] = paymentInfoAvailable == true? 1 : 0;
        parameters["fb_currency"] = currency;
        FB.LogAppEvent("fb_mobile_initiated_checkout", (float)totalPrice, parameters);
    }

    public void LogAchievedLevelEvent(int level) {
        var parameters = new Dictionary<string, object>();
        parameters["fb_level"] = level;
        FB.LogAppEvent("fb_mobile_level_achieved", (float)level, parameters);
    }

    public void LogAppLaunched()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(()=>{
                FB.ActivateApp();
            });
        }
    }

    public void LogSpentCreditsEvent(string contentId, string contentType, double totalValue) {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["fb_content_id"] = contentId;
        parameters["fb_content_type"] = contentType;
        FB.LogAppEvent("fb_mobile_spent_credits", (float)totalValue, parameters);
    }

    public void LogCompletedTutorialEvent(string contentId, bool success) {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["fb_content_id"] = contentId;
        parameters["fb_success"] = success == true? 1 : 0;
        FB.LogAppEvent("fb_mobile_tutorial_completion",null, parameters);
    }

    public void LogCompletedRegistrationEvent(string registrationMethod) {
        var parameters = new Dictionary<string, object>();
        parameters["fb_registration_method"] = registrationMethod;
        FB.LogAppEvent("fb_mobile_complete_registration", null, parameters);
    }

    public void LogIDFAEvent()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["ID"] = DeviceInfoManager.GetAdvertiserId();
        FB.LogAppEvent ("IDFA",null,parameters);
    }

    public void LogDeviceIDEvent()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["DID"] = DeviceInfoManager.GetDeviceUniqueIdentifier();
        FB.LogAppEvent("DeviceID",null,parameters);
    }
    #endregion


    public bool isFBLiked;
    public bool checkingFBLike;

    public void CheckUserLikes()
    {
        checkingFBLike = true;
        FB.API("/me/likes/YOUR_FACEBOOK_PAGE_ID", HttpMethod.GET, APICallback);
    }

    void APICallback(IGraphResult callback)
    {
        isFBLiked = false;
        if (callback != null && callback.RawResult != null && DeserializeJSONPage(callback.RawResult))
        {
            isFBLiked = true;
        }
        checkingFBLike = false;
    }

    public static bool DeserializeJSONPage(string response)
    {
        var fbResult = Json.Deserialize(response) as Dictionary<string, object>;
        
        object data;
        fbResult.TryGetValue("data", out data);
        
        if (data != null)
        {
            var dataList = data as List<object>;
            if (dataList != null && dataList.Count > 0)
            {
                var firstData = dataList[0] as Dictionary<string, object>;
                if (firstData != null && firstData.ContainsKey("id") &&
                    "YOUR_FACEBOOK_PAGE_ID" == firstData["id"].ToString())
                {
                    return true;
                }
            }
        }
        return false;
    }    

    //	Facebook Link
    public void GoToFacebookLike()
    {
        Application.OpenURL(ScriptLocalization.Get("k_FB_FOLLOW_US_LINK"));
    }

#region FB Android UrlSchemes
    bool checkPackageAppIsPresent(string package)
    {
        // Create a AndroidJavaClass object and access the 'currentActivity' static field of the "UnityPlayer" class.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"); //Get its packageManager
        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");// query for all packages
        AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);// get a size of package list
        var size = launchIntent.Call<int>("size");
        for (int i = 0; i < size; i++)
        {
            AndroidJavaObject p = launchIntent.Call<AndroidJavaObject>("get", i);
            string PackageName = p.Get<string>("packageName");
            if (PackageName.CompareTo(package) == 0)
            {
                return true;
            }
        }
        return false;
    }
#endregion
}
