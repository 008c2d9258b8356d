using System;

/// <summary>
/// The game's front for its platform game services (sign-in, achievements), held by a single
/// instance and carried out by GoogleServices.
/// </summary>
public class DORTEDEXGameServices
{
    static DORTEDEXGameServices _instance;
    public static DORTEDEXGameServices Instance
    {
        get { return _instance ?? (_instance = new DORTEDEXGameServices()); }
    }

    public static Action OnLoggedIn;
    public static Action OnLoggedOut;

    public string IsUserAllowSignInKey = "IsUserAllowSignIn";

    GoogleServices _google = new GoogleServices();

    public bool IsUserLoggedIn()
    {
        return _google.Authenticated;
    }

    public void GoogleSignIn()
    {
        _google.Authenticate();
    }

    public void SignOut()
    {
        _google.SignOut();
    }

    public void ShowAchievements()
    {
        _google.ShowAchievementsUI();
    }

    public void ReportProgress(string achievementID, double progress)
    {
        _google.ReportProgress(achievementID, progress);
    }
}
