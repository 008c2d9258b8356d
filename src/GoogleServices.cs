using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using ZalreLia.Utilities;
using ZalreLia;
#if UNITY_ANDROID
using GooglePlayGames;
using GooglePlayGames.BasicApi;
#endif
	
public class GoogleServices
{
    public Action<bool> OnAuthenticat;

    private bool mAuthenticating;
    public void Authenticate()
    {
        Debug.LogWarning(":::::: Authenticate");
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
          .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();        
        mAuthenticating = true;

        OnSignIn();
    }
    public void OnSignIn()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) => {
            if (success)
            {
                UserID = PlayGamesPlatform.Instance.localUser.id;
                UserName = PlayGamesPlatform.Instance.localUser.userName;
                if (DORTEDEXGameServices.OnLoggedIn != null)
                    DORTEDEXGameServices.OnLoggedIn();
                PlayerPrefs.SetInt(DORTEDEXGameServices.Instance.IsUserAllowSignInKey, 0);
                Debug.Log("GPGS LoggedIn");
            }
            if (OnAuthenticat != null)
            {
                OnAuthenticat(success);
            }
        });
    }

    public void SignOut()
    {
        if (Authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
            if (DORTEDEXGameServices.OnLoggedOut != null)
                DORTEDEXGameServices.OnLoggedOut();
        }
        UserID = "";
        UserName = "";
        if (OnAuthenticat != null)
        {
            OnAuthenticat(false);
        }
    }

    public bool Authenticating
    {
        get
        {
            return mAuthenticating;
        }
    }
    public bool Authenticated { get { return Social.Active.localUser.authenticated; } }

    public string UserID { get; private set; }
    public string UserName { get; private set; }

    public void ShowAchievementsUI()
    {
        if (Authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Debug.Log("********* NOT LOGING*********");
        }
    }

    public void ReportProgress(string achievementID, double progress)
    {
        PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, (bool success) =>
        {
            if (success)
            {
                Debug.Log(" Achievement successfulled updated");
            }
            else
            {
                Debug.Log(" Achievement failed to update");
            }
        });
    }

    public void PostToLeaderboard()
    {
        var val = LeaderBoardScore;
        if (Authenticated)
        {
		}
    }

    public void ShowLeaderboardUI()
    {
        if (Authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Debug.LogWarning("********* NOT LOGING*********");
        }
    }


    public int LeaderBoardScore
    {
        get;
        set;
    }

    public bool IsShowAchievements
    {
        get;
        set;
    }

    public void ShowILeaderBoard()
    {        
    }

    internal void LoadUsersAndDisplay(ILeaderboard lb)
    {
        
    }
}
