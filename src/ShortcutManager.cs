/// <summary>
/// RGShortcutManager.cs
/// Holds various constants and variables required for Shortcut item on the device home screen
/// </summary>

using UnityEngine;

using ZalreLia.Utilities;

public class ShortcutManager
{

	#region ---- Constants----

	public const string key_constant = "com.cyvofen.dortedex.";

	public const string key_alliance = key_constant + "ALLIANCE";
	public const string key_versus = key_constant + "VERSUS";
	public const string key_events = key_constant + "EVENTS";
	public const string key_story = key_constant + "STORY";

	#endregion -------------

	UIManager.MenuState activeNavState;

	#region ---- Properties----
    public UIManager.MenuState ActiveNavState {
        get {
            return activeNavState;
        }
    }
	#endregion ----Properties----

    public bool CheckForNavigation()
    {

        string shortcutPressed = RGNativeShortcutIconUtil.GetShortcutIconLaunchValue();
        RG_ExternDeclarations.NativeLog("RGShortcutManager shortcutPressed "+shortcutPressed, RG_ExternDeclarations.LogType.Normal);
        bool gotNavigation = false;
        if (!string.IsNullOrEmpty(shortcutPressed))
        {

            switch (shortcutPressed)
            {

                //Put switch cases for different keys.
                case key_versus:

                    activeNavState = UIManager.MenuState.VERSUS;
                    gotNavigation = true;

                    break;
                case key_events:

                    activeNavState = UIManager.MenuState.EVENTS;
                    gotNavigation = true;

                    break;
                case key_story:

                    activeNavState = UIManager.MenuState.STORY;
                    gotNavigation = true;

                    break;
            }

            RGNativeShortcutIconUtil.ResetShortcutIconLaunchValue();
        }

        

        return gotNavigation;
    }

    //Show the shortcut icons only after unlocking respective modes
    public void SetUnlockModes()
    {
        try
        {
           


            if(GameManager.Instance!=null && GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1))
            {

                RGNativeShortcutIconUtil.AddHomeScreenIcon("Story", "Launch Story", key_story, "NavStory.png");
                {
                    if (GameVariables.Instance.PvEEventUnlockLevel <= (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel)
                    {
                        RGNativeShortcutIconUtil.AddHomeScreenIcon("Event", "Launch Event", key_events, "NavEvents.png");
                    }
                }
                {
                    if (GameVariables.Instance.VersusUnlockLevel <= (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel)
                    {
                        RGNativeShortcutIconUtil.AddHomeScreenIcon("Versus", "Launch Versus", key_versus, "NavVersus.png");
                    }
                }




            }
               
        }
        catch(System.Exception e)
        {
            ZalreLiaLogs.Log("Exception in checking scout mode: "+e.Message);
        }
    }
}
