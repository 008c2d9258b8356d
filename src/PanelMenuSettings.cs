/*
 * Drives a settings menu panel with three sub-pages (game settings, support, about) that are
 * swapped through the State property. When the panel is enabled it syncs its toggles with the
 * audio mutes and saved settings data, fills the support labels with localized text and colored
 * link text, builds a device and player stats block, and subscribes to the Facebook login and
 * logout callbacks. Those callbacks are removed when the panel is disabled or destroyed. Button
 * handlers flip mutes, battery saver, graphics level and resolution factor and write them into
 * GameManager's settings data, either directly or through a yes/no popup whose tag names the
 * action. Debug handlers change progression, XP and inventory and then save.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using BriviTec;
using ZalreLia;
using ZalreLia.Utilities;
using UnityEngine;

public class PanelMenuSettings : PanelBase
{
    /// <summary>
    /// Each page object is switched on only while State holds its matching value: panelGame for
    /// SETTINGS, panelSupport for SUPPORT and panelAbout for ABOUT.
    /// </summary>
    public GameObject panelGame;
    public PanelMenuSettingsToggleObject toggleMusic;
    public PanelMenuSettingsToggleObject toggleSFX;
    public PanelMenuSettingsToggleObject toggleBatterySaver;
    public PanelMenuSettingsToggleObject toggleCommentary;
    /// <summary>
    /// Index 0, 1 and 2 on this toggle stand for GraphicsLevel 0, 3 and 5.
    /// </summary>
    public PanelMenuSettingMultipleToggleObject toggleGraphics;
    /// <summary>
    /// Index i on this toggle stands for a resolution factor of 0.5 + 0.1 * i, capped at 0.98.
    /// </summary>
    public PanelMenuSettingMultipleToggleObject toggleResolution;
    public PanelMenuHomeGameServices widgetGameServices;
    public ButtonMoreGames moreGames;
    public UILabel toggleFacebook;
    /// <summary>
    /// These localization keys choose the text of toggleFacebook, depending on whether the user
    /// counts as Facebook-valid one second after a login callback.
    /// </summary>
    public string facebookConnectedLocalizedKey;
    public string facebookNotConnectedLocalizedKey;
    public GameObject panelSupport;
    public GameObject panelAbout;
    public GameObject panelDebug;

    // Support
    public UILabel followUS;
    public UILabel visit;
    public UILabel watch;
    public UILabel like;
    public UILabel privacy;

    // Support Location
    public string followUsLink;
    public string visitLink;
    public string watchLink;
    public string likeLink;
    public string fAQLink;
    public string supportLink;
    public string privacyLink;
    public string helpLink;

    /// <summary>
    /// Except for privacyLocalizedKey, each of these keys resolves to a format string whose {0} is
    /// replaced by the matching resolved link in colored, underlined markup. The privacy text is
    /// used without formatting.
    /// </summary>
    public string followUsLocalizedKey;
    public string visitLocalizedKey;
    public string watchLocalizedKey;
    public string likeLocalizedKey;
    public string privacyLocalizedKey;

    // Dev Id, Pb Id, User Name 
    public UILabel devStats;

    /// <summary>
    /// _state starts as NONE, so the first enable selects SETTINGS, and later enables keep the last
    /// page shown. Assigning State runs ChangeState, which hides the old page and shows the new
    /// one.
    /// </summary>
    private eSettingsState _state = eSettingsState.NONE;
    public eSettingsState State { get { return _state; } set { ChangeState(value); } }

    public override void PrepareEnablePanel(bool instant)
    {
        // This runs only on the first enable, because ChangeState never sets _state back to NONE.
        if (_state == eSettingsState.NONE)
        {
            State = eSettingsState.SETTINGS;
        }

        // The current state is passed as the selected index. OnAttemptSubNavigation casts the
        // tapped index straight to eSettingsState, so the title order in GetSubNavigation must
        // match the enum's numeric values.
        PanelMenuSubNavigation.OnSubNavigationNavEvent((int)_state, GetSubNavigation(), OnAttemptSubNavigation);

        // The same handler serves login and logout. It is added on every enable, so
        // PrepareDisablePanel must run between two enables, or the handler is attached twice and
        // the label coroutine starts twice per callback.
        FacebookController.loginCallback += OnLoginFacebook;
        FacebookController.logoutCallback += OnLoginFacebook;

        // The SETTINGS substate is reported here whatever page is actually restored from _state.
        UIManager.OnMenuSubstateChangeEvent((int)eSettingsState.SETTINGS);
        UIManager.Instance.ToggleBackground(true);

        MenuManager.OnCameraBlurEvent(true);

        // If commentary is off or GameManager is missing, the toggle is greyed to half alpha and
        // its collider is disabled so it can't be tapped. Its on/off look is then left as it was.
        if (GameManager.Instance != null && GameManager.Instance.IsCommentaryOn)
        {
            toggleCommentary.GetComponent<BoxCollider>().enabled = true;
            toggleCommentary.GetComponent<UIWidget>().alpha = 1;
            toggleCommentary.Toggle(!AudioManager.Instance.MuteCommentary, false);
        }
        else
        {
            toggleCommentary.GetComponent<BoxCollider>().enabled = false;
            toggleCommentary.GetComponent<UIWidget>().alpha = 0.5f;
        }

        // A toggle shows "on" when the sound is not muted, so each mute flag is inverted before
        // display.
        toggleSFX.Toggle(!AudioManager.Instance.MuteSFX, false);
        toggleMusic.Toggle(!AudioManager.Instance.MuteMusic, false);
        toggleBatterySaver.Toggle((GameManager.Instance.MyGameSettingsData.IsBatterySaverOn), false);

        // GraphicsLevel values other than 0, 3 or 5 fall through and leave index 0 selected.
        int qIndex = 0;
        if (GameManager.Instance.MyGameSettingsData.GraphicsLevel == 0)
        {
            qIndex = 0;
        }
        else if (GameManager.Instance.MyGameSettingsData.GraphicsLevel == 3)
        {
            qIndex = 1;
        }
        else if (GameManager.Instance.MyGameSettingsData.GraphicsLevel == 5)
        {
            qIndex = 2;
        }
        toggleGraphics.SetActiveIndex(qIndex);

        qIndex = 0;
        // This inverts ChangeResolution's mapping. A factor of 0.7 gives (0.7 - 0.5) * 10 = 2, so
        // index 2. Rounding absorbs float error such as 1.9999. The 0.98 cap gives 4.8, which
        // rounds to 5, and ChangeResolution(5) caps back to 0.98, so the pair stays stable.
        float resFactorVal = (GameManager.Instance.MyGameSettingsData.ResoultionFactor - 0.5f) * 10;
        qIndex = (int)Mathf.Round(resFactorVal);
        toggleResolution.SetActiveIndex(qIndex);

        // Support
        string followUsStr = string.Empty;
        followUsStr = ScriptLocalization.Get(followUsLocalizedKey);
        // The resolved link is wrapped in label markup ([51C1FF] sets the color, [u] underlines,
        // [/u][-] close both) and substituted into the {0} of the resolved label text.
        followUsStr = string.Format(followUsStr, "[51C1FF][u]" + ScriptLocalization.Get(followUsLink, false) + "[/u][-]");
        followUS.text = followUsStr;

        followUsStr = ScriptLocalization.Get(visitLocalizedKey);
        followUsStr = string.Format(followUsStr, "[51C1FF][u]" + ScriptLocalization.Get(visitLink, false) + "[/u][-]");
        visit.text = followUsStr;

        followUsStr = ScriptLocalization.Get(watchLocalizedKey);
        followUsStr = string.Format(followUsStr, "[51C1FF][u]" + ScriptLocalization.Get(watchLink, false) + "[/u][-]");
        watch.text = followUsStr;

        followUsStr = ScriptLocalization.Get(likeLocalizedKey);
        followUsStr = string.Format(followUsStr, "[51C1FF][u]" + ScriptLocalization.Get(likeLink, false) + "[/u][-]");
        like.text = followUsStr;

        // The privacy label is optional and gets plain localized text with no embedded link.
        if (privacy != null)
        {
            followUsStr = ScriptLocalization.Get(privacyLocalizedKey);
            privacy.text = followUsStr;
        }

        // UDID
        if (devStats != null)
        {
            string idColor = "[FFFFFFFF]";
            string valueColor = "[CB2541FF]";
            // A null or empty identifier is shown as "NA". The identifier is fetched twice, once
            // to test and once to use.
            string devId = string.IsNullOrEmpty(DeviceInfoManager.GetDeviceUniqueIdentifier()) ? "NA" : DeviceInfoManager.GetDeviceUniqueIdentifier();
            string deviceModel = SystemInfo.deviceModel;
            string Stat = idColor + "Device ID / Model" + "\n" + valueColor + devId + " / " + deviceModel + "\n" + "\n";

            // The player id, user name and build version lines are appended only when a
            // multiplayer user is logged in. Otherwise the block holds only the device line.
            if (BriviTecMultiplayer.Instance != null && BriviTecMultiplayer.Instance.IsUserLoggedIn)
            {
                string pbId = string.IsNullOrEmpty(BriviTecMultiplayer.Instance.CurrentPlayer.pb_id) ? "NA" : BriviTecMultiplayer.Instance.CurrentPlayer.pb_id;
                string asyncUserName = BriviTecMultiplayer.Instance.CurrentPlayer.userName;

                Stat += idColor + "PB ID" + "\n" + valueColor + pbId + "\n" + "\n";
                Stat += idColor + "UserName" + "\n" + valueColor + asyncUserName + "\n" + "\n";
                Stat += idColor + "Build Version" + "\n" + valueColor + Application.version.ToString() + "";
            }

            devStats.text = Stat;
        }

        // This refreshes the Facebook label right away on enable. The true argument is ignored by
        // OnLoginFacebook.
        OnLoginFacebook(true);

        // When the plugin variable is anything other than "1", the more-games button is used and
        // the game services widget is hidden. When it equals "1", the reverse applies.
        bool _showMG = PluginsManager.GetVariableValue("ENABLE_HOMESCREEN_MORE_GAMES") != "1";
        // The services widget is initialized and reset even on the path where it is then hidden.
        widgetGameServices.InitServices();
        widgetGameServices.ResetServices();
        widgetGameServices.gameObject.SetActive(!_showMG);
        moreGames.gameObject.SetActive(_showMG);

        if (_showMG)
        {
            // Even on the more-games path, the button stays hidden when there are no feeds.
            // Textures are updated only when feeds exist.
            moreGames.gameObject.SetActive(GameManager.Instance.moreGamesFeeds != null && GameManager.Instance.moreGamesFeeds.Count > 0);
            if (GameManager.Instance.moreGamesFeeds != null && GameManager.Instance.moreGamesFeeds.Count > 0)
            {
                moreGames.UpdateTextures();
            }
        }
    }

    public override void PrepareDisablePanel(bool instant)
    {
        // Unsubscribing here pairs with the subscription made on each enable.
        FacebookController.loginCallback -= OnLoginFacebook;
        FacebookController.logoutCallback -= OnLoginFacebook;
    }

    public void OnDestroy()
    {
        // This also covers destruction while the panel is still enabled. Removing a handler that
        // is not attached leaves a C# delegate unchanged.
        FacebookController.loginCallback -= OnLoginFacebook;
        FacebookController.logoutCallback -= OnLoginFacebook;
    }

    void ChangeState(eSettingsState newState)
    {
        // Re-selecting the current page does nothing: no page toggling and no RGA.OnSettings call.
        if (_state == newState) return;

        // The page of the old state is hidden. NONE has no page, so leaving NONE hides nothing.
        switch (_state)
        {
            case eSettingsState.SETTINGS:
                panelGame.SetActive(false);
                break;
            case eSettingsState.SUPPORT:
                panelSupport.SetActive(false);
                break;
            case eSettingsState.ABOUT:
                panelAbout.SetActive(false);
                break;
        }

        switch (newState)
        {
            case eSettingsState.SETTINGS:
                panelGame.SetActive(true);
                break;
            case eSettingsState.SUPPORT:
                panelSupport.SetActive(true);
                break;
            case eSettingsState.ABOUT:
                panelAbout.SetActive(true);
                break;
        }

        // RGA.OnSettings is called with the new state before _state is updated, so _state still
        // holds the old value during that call.
        RGA.OnSettings(newState);

        // After this, State and OnAttemptSubNavigation report the new page.
        _state = newState;
    }

    void OnLoginFacebook(bool bSuccess)
    {
        // Each callback starts its own coroutine, so callbacks that arrive close together each
        // write the label once their delay ends.
        StartCoroutine(UpdateConnectedLabel());
    }

    IEnumerator UpdateConnectedLabel()
    {
        // The label follows IsUserFBVaild as read one second later, not the bSuccess value passed
        // to the callback.
        yield return new WaitForSeconds(1f);
        if (AsyncGameManager.GetInstance.IsUserFBVaild)
        {
            toggleFacebook.text = ScriptLocalization.Get(facebookConnectedLocalizedKey);
        }
        else
        {
            toggleFacebook.text = ScriptLocalization.Get(facebookNotConnectedLocalizedKey);
        }
    }

    /// <summary>
    /// The sub-navigation calls this with the tapped index. ChangeState either returns early
    /// because the state already matches or assigns the new state, so the comparison returns true
    /// on both paths.
    /// </summary>
    bool OnAttemptSubNavigation(int index)
    {
        eSettingsState newState = (eSettingsState)index;
        State = newState;

        return _state == newState;
    }

    /// <summary>
    /// The order of these titles fixes the int-to-eSettingsState mapping used in
    /// OnAttemptSubNavigation.
    /// </summary>
    static List<string> GetSubNavigation()
    {
        return new List<string>()
        {
            ScriptLocalization.Get("k_SET_NAV_SET"),            
            ScriptLocalization.Get("k_SET_NAV_SUP"),
            ScriptLocalization.Get("k_SET_NAV_ABOUT")
        };
    }

    void OnButton_ToggleMusic()
    {
        // The mute flag is flipped first, and the toggle then shows the inverse of the new flag,
        // so "on" means audible.
        AudioManager.Instance.MuteMusic = !AudioManager.Instance.MuteMusic;
        toggleMusic.Toggle(!AudioManager.Instance.MuteMusic, false);
    }

    void OnButton_ToggleSFX()
    {
        AudioManager.Instance.MuteSFX = !AudioManager.Instance.MuteSFX;
        toggleSFX.Toggle(!AudioManager.Instance.MuteSFX, false);
    }

    void OnButton_ToggleCommentary()
    {
        AudioManager.Instance.MuteCommentary = !AudioManager.Instance.MuteCommentary;
        toggleCommentary.Toggle(!AudioManager.Instance.MuteCommentary, false);

    }

    /// <summary>
    /// This is an iterator, so it must be started as a coroutine; called directly it runs nothing.
    /// After ResetData it waits one frame end before reading the reset values back into the
    /// toggles.
    /// </summary>
    IEnumerator OnButton_ResetSettings()
    {
        GameManager.Instance.MyGameSettingsData.ResetData();
        yield return new WaitForEndOfFrame();

        toggleSFX.Toggle(!AudioManager.Instance.MuteSFX, false);
        toggleMusic.Toggle(!AudioManager.Instance.MuteMusic, false);
        toggleBatterySaver.Toggle((GameManager.Instance.MyGameSettingsData.IsBatterySaverOn), false);

        // The commentary toggle is refreshed only when commentary is available, matching the
        // greyed-out case on enable.
        if (GameManager.Instance != null && GameManager.Instance.IsCommentaryOn)
        {
            toggleCommentary.Toggle(!AudioManager.Instance.MuteCommentary, false);
        }

        int qIndex = 0;
        if (GameManager.Instance.MyGameSettingsData.GraphicsLevel == 0)
        {
            qIndex = 0;
        }
        else if (GameManager.Instance.MyGameSettingsData.GraphicsLevel == 3)
        {
            qIndex = 1;
        }
        else if (GameManager.Instance.MyGameSettingsData.GraphicsLevel == 5)
        {
            qIndex = 2;
        }
        toggleGraphics.SetActiveIndex(qIndex);
        // Unlike the enable path, the reset graphics level is applied again here, not just
        // displayed.
        ChangeGraphicsQuality(qIndex);

        // Another frame end passes before the resolution is read and applied, so graphics and
        // resolution are changed in separate frames.
        yield return new WaitForEndOfFrame();

        qIndex = 0;
        float resFactorVal = (GameManager.Instance.MyGameSettingsData.ResoultionFactor - 0.5f) * 10;
        qIndex = (int)Mathf.Round(resFactorVal);
        toggleResolution.SetActiveIndex(qIndex);
        ChangeResolution(qIndex);
    }

    void OnButton_GameServices()
    {
        // InTransition comes from PanelBase. Taps made while the panel is transitioning are
        // ignored.
        if (InTransition)
            return;

        if (!GameManager.IsNetworkConnected())
        {
            // One offline popup is shared through a static field. It is created only when the
            // field is null, and otherwise reused and re-shown.
            if (PanelNetworkServerErrorPopUp.networkErrorPopup == null)
            {
                PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk",
                "Offline", null) as PanelPopupOk;
            }
            PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup(ScriptLocalization.Get("k_POP_NETWORK_HEADER"), ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), ScriptLocalization.Get("k_BUTTON_RETRY"), false);
            return;
        }

        // A signed-in user toggles the services widget. Otherwise the tap starts a sign-in and
        // leaves the widget alone.
        if (DORTEDEXGameServices.Instance.IsUserLoggedIn())
        {
            widgetGameServices.ToggleServices();
        }
        else
        {
            DORTEDEXGameServices.Instance.GoogleSignIn();
        }
    }


    void OnButton_Achievements()
    {
        if (InTransition)
            return;

        DORTEDEXGameServices.Instance.ShowAchievements();
    }

    void OnButton_LogOut()
    {
        if (InTransition)
            return;

        DORTEDEXGameServices.Instance.SignOut();
    }

    private void OnButton_MoreGames()
    {
        // The popup is opened only when feeds exist, the same test that decides the button's
        // visibility on enable.
        if (GameManager.Instance.moreGamesFeeds != null && GameManager.Instance.moreGamesFeeds.Count > 0)
        {
            PanelPopupMoreGames widget = PopupManager.GetInstance.ActivatePopUp<PanelPopupMoreGames>("PanelPopupMoreGames", string.Empty, null) as PanelPopupMoreGames;
            widget.ShowPopup(GameManager.Instance.moreGamesFeeds);
        }
    }

    void ShowGraphicsChangeWarningPopUp(string tag)
    {
        // The tag is handed back unchanged to OnPopupButtonPressed. Its text before the first ';'
        // names the action, and for graphics or resolution the part after it is the index, as in
        // "OnButtonGraphics;2".
        PanelPopupYesNo widget = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo", tag, OnPopupButtonPressed);
        widget.ShowPopup(ScriptLocalization.Get("k_WARNING"), ScriptLocalization.Get("k_POPUPMSG_GRAPHICS_WARN"), true);

        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
    }

    void OnPopupButtonPressed(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        PopUpBase popup = (PopUpBase)typeobj;

        // only the confirm button applies the change
        if (buttonclicktype != PopupButtonClick.RightButtonClick)
        {
            popup.ClosePopup(true);
            return;
        }
        // Example: "OnButtonResolution;3" gives the action "OnButtonResolution" and the index
        // string "3". That index is applied as factor 0.8.
        string[] tagArry = tag.Split(';');
        switch (tagArry[0])
        {
            case "OnButton_BatterySaver":
                // This makes the same change as OnButton_BatterySaver, but only after
                // confirmation.
                GameManager.Instance.MyGameSettingsData.IsBatterySaverOn = !GameManager.Instance.MyGameSettingsData.IsBatterySaverOn;
                toggleBatterySaver.Toggle((GameManager.Instance.MyGameSettingsData.IsBatterySaverOn), false);
                break;

            case "OnButtonGraphics":
                // An unparsable index turns into -1 and is skipped, so the popup just closes with
                // no change.
                int idx = Utility.ParseStrToInt(tagArry[1], -1);
                if (idx >= 0)
                {
                    ChangeGraphicsQuality(idx);
                    toggleGraphics.SetActiveIndex(idx);
                }
                break;
            case "OnButtonResolution":
                int resIdx = Utility.ParseStrToInt(tagArry[1], -1);
                if (resIdx >= 0)
                {
                    ChangeResolution(resIdx);
                    toggleResolution.SetActiveIndex(resIdx);
                }
                break;
        }

        popup.ClosePopup(true);
    }

    void OnButton_BatterySaver()
    {
        GameManager.Instance.MyGameSettingsData.IsBatterySaverOn = !GameManager.Instance.MyGameSettingsData.IsBatterySaverOn;
        toggleBatterySaver.Toggle((GameManager.Instance.MyGameSettingsData.IsBatterySaverOn), false);
    }

    void ChangeGraphicsQuality(int idx)
    {
        // The progress bar is shown and hidden within the same synchronous call. An index outside
        // 0..2 changes nothing but still shows and hides the bar.
        RGProgressBar_Circle.ShowProgressBar(ProgressBarPosition.TOP_CENTER, 5);
        if (idx == 0)
        {
            GameManager.Instance.MyGameSettingsData.GraphicsLevel = 0;
            // The new GraphicsLevel is stored before QualityCheck.Init runs.
            QualityCheck.Init();
            // Indexes 0 and 1 disable all post-processing. Only index 2 enables it.
            PostProcessingRegistry.DisableAllPPs();
        }
        else if (idx == 1)
        {
            GameManager.Instance.MyGameSettingsData.GraphicsLevel = 3;
            QualityCheck.Init();
            PostProcessingRegistry.DisableAllPPs();
        }
        else if (idx == 2)
        {
            GameManager.Instance.MyGameSettingsData.GraphicsLevel = 5;
            QualityCheck.Init();
            PostProcessingRegistry.EnableAllPPs();
        }
        RGProgressBar_Circle.HideProgressBar();
    }

    void ChangeResolution(int idx)
    {
        // Index 0 gives 0.5, index 3 gives 0.8, and index 5 gives 1.0, which the cap lowers to
        // 0.98. The only cap is this upper one.
        float resFactorVal = (idx * 0.1f) + 0.5f;
        resFactorVal = Mathf.Min(resFactorVal, 0.98f);
        GameManager.Instance.MyGameSettingsData.ResoultionFactor = resFactorVal;
        // The factor is saved first, then ResolutionManager.SetLowResolution is called.
        ResolutionManager.SetLowResolution();
    }

    /// <summary>
    /// This applies the graphics index at once, with no warning popup, and then updates the toggle
    /// display.
    /// </summary>
    void OnButtonGraphics(int idx)
    {
        ChangeGraphicsQuality(idx);
        toggleGraphics.SetActiveIndex(idx);
    }

    /// <summary>
    /// This applies the resolution index at once, with no warning popup.
    /// </summary>
    void OnButtonResolution(int idx)
    {
        ChangeResolution(idx);
        toggleResolution.SetActiveIndex(idx);
    }

    void OnButton_DebugLogin()
    {
        // The login check calls OnDebugLogin back, which hides the connecting panel.
        AsyncGameManager.GetInstance.IsLoginCreated(OnDebugLogin);
    }

    void OnDebugLogin()
    {
        PanelConnecting.OnHideConnectEvent();
    }

    void OnButton_DebugLogout()
    {
        BriviTecMultiplayer.Instance.Logout();
    }

    void OnButton_DebugRelaunchGame()
    {
        GameManager.Instance.RelaunchGame();
    }

    void OnButton_DebugFBLogin()
    {
        AsyncGameManager.GetInstance.FacebookLogin();
    }

    void OnButton_DebugFBLogout()
    {
    }

    void OnButton_DebugProfileScore()
    {
    }

    void OnButton_ForceServerSave()
    {
        // This saves with both flags true, the same call OnSyncProgression makes after zeroing
        // progression.
        GameManager.Instance.MySaveData.Save(true, true);
    }

    void OnButton_DebugGacha()
    {
    }

    void OnSyncProgression()
    {
        // OverallGameProgression is set to zero before the save, so the saved data carries the
        // zeroed value.
        GameManager.Instance.OverallGameProgression = 0;
        GameManager.Instance.MySaveData.Save(true, true);
    }

    void OnButton_DebugProgressReset()
    {
    }

    void OnButton_DebugInbox()
    {
        // The debug inbox button runs the progression sync.
        OnSyncProgression();
    }

    void OnButton_DebugAllChars()
    {
    }

    void OnButton_AllDisableChar()
    {
    }

    void OnButton_DebugAllItems()
    {
    }

    void OnButton_DebugReset()
    {
        // Only the story at the current StoryIndex is reset, along with every tutorial flag, and
        // the result is saved with both flags false.
        StoryModeProgressionData pd = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);
        pd.ResetProgression();
        GameManager.Instance.ProgressionData.TutorialData.ResetAll();
        GameManager.Instance.MySaveData.Save(false, false);
    }

    void OnButton_FinishEpisode()
    {
        Debug.Log("FinishEpisode ");
        int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;

        // This sets the current episode from the current season using the story's episode index.
        // It then moves the node index to the last node of the current difficulty and makes that
        // node current.
        GameManager.Instance.CurrentEpisode = GameManager.Instance.CurrentSeason._EpisodeData[GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentEpisodeIndex];
        GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentNodeIndex = GameManager.Instance.CurrentEpisode.m_difficulty[GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentDifficultyIndex].Nodes.Count - 1;
        GameManager.Instance.CurrentEpisodeNode = GameManager.Instance.CurrentEpisode.m_difficulty[GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentDifficultyIndex].Nodes[GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentNodeIndex];

        // The XP granted is 25 per fight in the current difficulty: 8 fights give 200 XP.
        GameManager.Instance.MyPlayerData.MyXpLevels.AddXp(GameManager.Instance.CurrentEpisode.m_difficulty[GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentDifficultyIndex].GetTotalFights() * 25);

        // StoryIndex -1 takes the default-story unlock. Other stories unlock the next node by the
        // branch or normal extended-story rule, depending on the episode's m_IsBranchNode.
        if (storyIndex == -1)
        {
            GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).UnlockNextNodeForDefaultStory();
        }
        else if (GameManager.Instance.CurrentEpisode.m_IsBranchNode)
        {
            GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).UnlockNextNodeBranchingExtendedStory(storyIndex);
        }
        else
        {
            GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).UnlockNextNodeNormalExtendedStory(storyIndex);
        }
        GameManager.Instance.MySaveData.Save(false, false);
    }

    void OnButton_AddXP()
    {
        // This adds a flat 20 XP and saves.
        GameManager.Instance.MyPlayerData.MyXpLevels.AddXp(20);
        GameManager.Instance.MySaveData.Save(false, false);
    }

    void GiveStandardItems()
    {
        // This grants five heal kits, five XL heal kits, one revive kit, one XL revive kit, three
        // max energy refills and three unit energy refills. It does not save.
        PlayerInventory pInv = GameManager.Instance.MyPlayerData.MyPlayerInventory;

        pInv.AddHealReviveKitToInventory(eHealKitType.HEAL_KIT);
        pInv.AddHealReviveKitToInventory(eHealKitType.HEAL_KIT);
        pInv.AddHealReviveKitToInventory(eHealKitType.HEAL_KIT);
        pInv.AddHealReviveKitToInventory(eHealKitType.HEAL_KIT);
        pInv.AddHealReviveKitToInventory(eHealKitType.HEAL_KIT);

        pInv.AddHealReviveKitToInventory(eHealKitType.HEAL_KIT_XL);
        pInv.AddHealReviveKitToInventory(eHealKitType.HEAL_KIT_XL);
        pInv.AddHealReviveKitToInventory(eHealKitType.HEAL_KIT_XL);
        pInv.AddHealReviveKitToInventory(eHealKitType.HEAL_KIT_XL);
        pInv.AddHealReviveKitToInventory(eHealKitType.HEAL_KIT_XL);

        pInv.AddHealReviveKitToInventory(eHealKitType.REVIVE_KIT);
        pInv.AddHealReviveKitToInventory(eHealKitType.REVIVE_KIT_XL);

        pInv.AddEnergyRefills(eEnergyRefillsTypes.ENERGY_REFILLS_MAX, eEnergyMode.DEFAULT);
        pInv.AddEnergyRefills(eEnergyRefillsTypes.ENERGY_REFILLS_MAX, eEnergyMode.DEFAULT);
        pInv.AddEnergyRefills(eEnergyRefillsTypes.ENERGY_REFILLS_MAX, eEnergyMode.DEFAULT);

        pInv.AddEnergyRefills(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, eEnergyMode.DEFAULT);
        pInv.AddEnergyRefills(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, eEnergyMode.DEFAULT);
        pInv.AddEnergyRefills(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, eEnergyMode.DEFAULT);

    }

    void OnButton_SimXP_10()
    {
    }

    void OnButton_SimXP_15()
    {
    }

    void OnButton_SimXP_20()
    {
    }

    void OnButton_SimXP_25()
    {
    }

    void OnButton_SimXP_30()
    {
    }

    void OnButton_SimXP_35()
    {
    }

    void OnButton_LevelUp()
    {
        // The level-up is cached before XP is added. Then the next-level XP value plus a random 0
        // to 199 is added; Unity's int Random.Range excludes its upper bound.
        GameManager.Instance.MyPlayerData.MyXpLevels.CacheXpLevelUp();
        GameManager.Instance.MyPlayerData.MyXpLevels.AddXp((int)(GameManager.Instance.MyPlayerData.MyXpLevels.GetNextXpLevel() + Random.Range(0, 200)));
        GameManager.Instance.MySaveData.Save(false, false);
        // The menu tutorial check runs after the save.
        UIManager.Instance.GetMenuTutorialActive();
    }

    void OnButton_Facebook()
    {
        // The three Facebook states are logged at error level before the login starts.
        Debug.LogError("FacebookController.Instance.IsUserLoggedIn()" + FacebookController.Instance.IsUserLoggedIn());
        Debug.LogError("IsFBLinked >>" + AsyncGameManager.GetInstance.IsFBLinked);
        Debug.LogError("IsUserFBVaild>>" + AsyncGameManager.GetInstance.IsUserFBVaild);

        AsyncGameManager.GetInstance.FacebookLogin();
    }

    void OnButton_SupportFAQ()
    {
        // The same key that fills the support labels is resolved and opened as the URL.
        Application.OpenURL(ScriptLocalization.Get(fAQLink, false));
    }


    void OnButton_Support()
    {
        Application.OpenURL(ScriptLocalization.Get(supportLink, false));
    }

    void OnButton_Follow()
    {
        Application.OpenURL(ScriptLocalization.Get(followUsLink, false));
    }

    void OnButton_Visit()
    {
        Application.OpenURL(ScriptLocalization.Get(visitLink, false));
    }

    void OnButton_Watch()
    {
        Application.OpenURL(ScriptLocalization.Get(watchLink, false));
    }

    void OnButton_Like()
    {
        Application.OpenURL(ScriptLocalization.Get(likeLink, false));
    }

    void OnButton_Privacy()
    {
        Application.OpenURL(ScriptLocalization.Get(privacyLink, false));
    }

    void OnButton_Help()
    {
        Application.OpenURL(ScriptLocalization.Get(helpLink, false));
    }

    void OnButtonDUIDCopyToClipboard()
    {
        // This builds the same ids as the stats block, but in plain text with dash separators and
        // no logged-in check.
        string devId = string.IsNullOrEmpty(DeviceInfoManager.GetDeviceUniqueIdentifier()) ? "NA" : DeviceInfoManager.GetDeviceUniqueIdentifier();
        string pbId = string.IsNullOrEmpty(BriviTecMultiplayer.Instance.CurrentPlayer.pb_id) ? "NA" : BriviTecMultiplayer.Instance.CurrentPlayer.pb_id;
        string asyncUserName = BriviTecMultiplayer.Instance.CurrentPlayer.userName;
        string CopyStat = string.Empty;

        CopyStat = "Device ID - " + devId + "\n";
        CopyStat = CopyStat + "PB ID - " + pbId + "\n";
        CopyStat = CopyStat + "UserName - " + asyncUserName + "\n";
        CopyStat = CopyStat + "Build Version - " + Application.version.ToString();

        // The text is copied to the clipboard, then a white confirmation text shows for 3 seconds.
        UniClipboard.SetText(CopyStat);
        FloatingText.Show(ScriptLocalization.Get("k_COPIED_CLIPBOARD_NOTIFY"), Color.white, 3);
    }

    void OnButton_ChangeUserName()
    {
    }

    void OnButton_DebugAllianceItems()
    {
        // This grants one of each of the sixteen alliance heal and revive kit types, then saves.
        PlayerInventory pInv = GameManager.Instance.MyPlayerData.MyPlayerInventory;

        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_HEAL_KIT);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_HEAL_KIT_XL);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_HEAL_KIT_XXL);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_HEAL_KIT_3XL);

        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XL);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XXL);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_3XL);

        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_REVIVE_KIT);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XL);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XXL);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_REVIVE_KIT_3XL);

        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XL);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XXL);
        pInv.AddAllianceHealReviveKitToInventory(eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_3XL);


        GameManager.Instance.MySaveData.Save(false, false);
    }

    void OnButton_UnlockAllStories()
    {
        // Stories 0 to ExtStoryCount - 1 are unlocked together with every season and episode
        // inside them. The default story at index -1 is outside this loop.
        int storiesCount = GameManager.Instance.m_gameVariables.StoryModeConfig.ExtStoryCount;

        for (int i = 0; i < storiesCount; i++)
        {
            StoryModeProgressionData pd = GameManager.Instance.ProgressionData.GetStoryModeData(i);
            pd.Status = eStatus.UNLOCKED;

            for (int j = 0; j < pd.SeasonData.Count; j++)
            {
                pd.SeasonData[j].Status = eStatus.UNLOCKED;  
                for (int k = 0; k < pd.SeasonData[j].Episodes.Count; k++)
                {
                    pd.SeasonData[j].Episodes[k].Status = eStatus.UNLOCKED;
                }
            }
        }

        // One save runs after all the unlocks rather than one per story.
        GameManager.Instance.MySaveData.Save(false, false);
    }
}
