using System;
using System.Collections;
using System.Collections.Generic;
using BriviTec;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's owner of state. It survives scene loads; Awake creates the game's objects, Start
/// loads them from the data and the saved state in the order their own code needs, then shows the
/// intro and hands the game to the menu.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; set; }
    public static eGameState State = eGameState.NULL;
    public static eGameState PrevState = eGameState.NULL;
    public const string DummyOpponent = "DummyBot";

    public static long TimeInSeconds { get { return (long)ConvertToUnixTimestamp(DateTime.UtcNow); } }
    public static DateTime DateTimeNow { get { return DateTime.Now; } }

    public static DateTime ConvertFromUnixTimestamp(double timestamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
    }

    public static double ConvertToUnixTimestamp(DateTime date)
    {
        DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DateTime utc = date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date;
        return Math.Floor((utc - origin).TotalSeconds);
    }

    public static bool IsNetworkConnected()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public PlayerData MyPlayerData;
    public PlayerProgressionData m_progressionData;
    public Warehouse MyWareHouse;
    public PlayerSaveData MySaveData;
    public StoreDataManager MyStoreDataManager;
    public GameSettingsData MyGameSettingsData;
    public TagManager MyTagManager;
    public StoryModeManager StoryModeMgr;
    public EventManager EventManager;
    public QuestCallbackManager QuestCallbackSystem;
    public QuestSystemManager QuestManager;
    public AchivementManager AchivementManager;
    public TimedGachaManager TimedGachaManager;
    public LocalPushNotificationManager LpnManager;
    public RateUsManager RateUsManager;
    public GameVariables m_gameVariables;
    public PromotionEvent m_PromotionEvent;
    [NonSerialized] public LevelManager CurrentSceneManager;
    public ClanService.ClanRulesData m_clanRulesDataList;
    public NarrationData NarrationDataForFixedSeason;
    public SeasonNarrationData SeasonNarrationData;
    public EpisodeNarrationData EpisodeNarrationData;
    public BannerImage PVP_SingleBG;
    public BannerImage PVP_RivalsBG;
    public List<UIFeed> moreGamesFeeds;

    public eGameMode CurrentMode = eGameMode.NONE;
    public SeasonDataList CurrentStory;
    public SeasonDataList UpdatedSeasonList;
    public SeasonData CurrentSeason;
    public EpisodeData CurrentEpisode;
    public EpisodeNode CurrentEpisodeNode;
    public FightBase CurrentFight;
    public int CurrentFightIndex;

    public float m_fightTime;
    public float IntitalLoadingTime;
    public double OverallGameProgression;
    public string m_prevLaunchDate;
    public string m_countryCode = "US";
    public eCountryTier m_countryTier = eCountryTier.TIER_1;
    public string m_DownloadLoadingImageUrl = string.Empty;
    public int m_trackNewsFeedID;
    public int m_oldFixedSeasonIndex = -1;
    public bool m_isVersionUpdateLaunch;
    public bool m_isNetworkActive = true;
    public bool m_isUpdatingFromCT_1;
    public bool m_isUpdatingFromCT_2;
    public bool m_bIsStoryModeFirstLaunch;
    public bool m_bIsWaitingForProfileSelectionPopup;
    public bool m_GOW_IsFirstLaunch;
    public bool m_playerGod;
    public bool m_opponentGod;
    public bool m_displayOnScreenLogs;
    public bool m_lockMoveTypeInSlot;
    public bool IsCompletionRewardCallback;
    public bool ClearInboxOnLaunch = true;

    private LoadingManager m_loadingManager = new LoadingManager();
    private List<MyDelegate.DelegateVoid> m_pricingCallbacks = new List<MyDelegate.DelegateVoid>();

    // Remote switches: the plugin variable of the same name wins over the default.
    public int PBTempSessionEnabled { get { return Plugin("PB_TEMP_SESSION_ENABLED", 0); } }
    public int IAPForcedServerEnabled { get { return Plugin("IAP_FORCED_SERVER_ENABLED", 0); } }
    public int LootDropRatesEnabled { get { return Plugin("LOOT_DROP_RATES_ENABLED", 1); } }
    public int LocalDummyBotsInVS { get { return Plugin("LOCAL_DUMMY_BOTS_IN_VS", 1); } }
    public int StashInventoryClearLimit { get { return Plugin("STASH_INVENTORY_CLEAR_LIMIT", 50); } }
    public int GachaPityCount { get { return Plugin("GACHA_PITY_COUNT", 10); } }
    public int LootOpenAllCount { get { return Plugin("LOOT_OPEN_ALL_COUNT", 10); } }
    public float CoopEventAutoRefreshTime { get { return Plugin("COOP_EVENT_AUTO_REFRESH_TIME", 15); } }
    public bool IsTTLEnabled { get { return Plugin("ENABLE_TTL", 1) == 1; } }
    public bool IsCoopEventChatEnabled { get { return Plugin("ENABLE_COOP_EVENT_CHAT", 1) == 1; } }
    public bool CheckInternetInGame { get { return Plugin("CHECK_INTERNET_IN_GAME", 0) == 1; } }
    public bool CheckInternetOnFightEnd { get { return Plugin("CHECK_INTERNET_ON_FIGHT_END", 0) == 1; } }
    public bool ValidateLevelUpMaterialCount { get { return Plugin("VALIDATE_LEVELUP_MATERIAL_COUNT", 1) == 1; } }
    public bool DisablePvEEvntRewardCallBack { get { return Plugin("DISABLE_PVE_EVENT_REWARD_CALLBACK", 0) == 1; } }
    public bool bShowLoadingTips { get { return Plugin("SHOW_LOADING_TIPS", 1) == 1; } }
    public bool bEnableCentreLoadingText { get { return Plugin("ENABLE_CENTRE_LOADING_TEXT", 0) == 1; } }
    public bool m_isTickerOn { get { return Plugin("ENABLE_TICKER", 0) == 1; } }

    static int Plugin(string key, int def)
    {
        int value;
        return int.TryParse(ZalreLia.PluginsManager.GetVariableValue(key), out value) ? value : def;
    }

    public PlayerProgressionData ProgressionData
    {
        get { return m_progressionData; }
        set { m_progressionData = value; }
    }
    public EventData CurrentEvent { get { return EventManager.CurrentEvent; } }
    public EventData PvEEventData { get { return EventManager.PvEEvent; } }
    public EventData CurrentAllianceEvent { get { return EventManager.AllianceEvent; } }
    public bool IsNetworkAvailable { get { return m_isNetworkActive && IsNetworkConnected(); } }
    public bool IsCommentaryOn { get { return Plugin("ENABLE_COMMENTARY", 1) == 1; } }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        PrevState = State;
        State = eGameState.LOAD;
        IntitalLoadingTime = Time.realtimeSinceStartup;

        // The balancing comes first: the constructors and Starts of the other managers read it.
        m_gameVariables = Instantiate(Resources.Load<GameVariables>(GameVariables.AssetPath));
        m_gameVariables.name = GameVariables.AssetPath;
        m_gameVariables.Load();

        MyGameSettingsData = new GameSettingsData();
        MyWareHouse = new Warehouse();
        StoryModeMgr = new StoryModeManager();
        m_progressionData = new PlayerProgressionData();
        MyPlayerData = new PlayerData();
        MyStoreDataManager = new StoreDataManager();
        MyTagManager = new TagManager();
        EventManager = new EventManager();
        QuestCallbackSystem = new QuestCallbackManager();
        QuestManager = new QuestSystemManager();
        AchivementManager = new AchivementManager();
        TimedGachaManager = new TimedGachaManager();
        LpnManager = new LocalPushNotificationManager();
        RateUsManager = new RateUsManager();
        MySaveData = new PlayerSaveData();
        m_PromotionEvent = new PromotionEvent();
        moreGamesFeeds = new List<UIFeed>();
        ClanService.ClanRulesDataList clanRules = Instantiate(Resources.Load<ClanService.ClanRulesDataList>(ClanService.ClanRulesDataList.AssetPath));
        clanRules.name = "_ClanRulesDataList";
        clanRules.Load();
        m_clanRulesDataList = clanRules.dataList;
        NarrationDataForFixedSeason = Resources.Load<NarrationData>(StringIdentifier.SO_PATH_FIXED_SEASON_NARRATION_DATA);
        SeasonNarrationData = Resources.Load<SeasonNarrationData>(StringIdentifier.SO_PATH_SEASON_NARRATION_DATA);
        EpisodeNarrationData = Resources.Load<EpisodeNarrationData>(StringIdentifier.SO_PATH_EPISODE_NARRATION_DATA);
    }

    void Start()
    {
        if (Instance != this) return;
        StartCoroutine(DelayedInitialize());
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    // The energy pools refill and the versus cooldowns run down on the server clock while the menu runs.
    void Update()
    {
        if (State >= eGameState.MENU) { MyPlayerData.PlayerModeEnergy.UpdateEnergyLevel(); MyPlayerData.UpdatePvPCooldowns(); }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused && State >= eGameState.MENU) { MySaveData.Save(); MyGameSettingsData.Save(); }
    }

    void OnApplicationQuit()
    {
        if (State >= eGameState.MENU) { MySaveData.Save(); MyGameSettingsData.Save(); }
    }

    // The story's seasons name their episodes; each episode's nodes come from its own file.
    void LoadStoryEpisodes(SeasonDataList story)
    {
        foreach (SeasonData season in story.SeasonList)
            if (season._EpisodeData.Count == 0)
                foreach (string episode in season.m_episodes)
                {
                    UnityEngine.Object asset = Resources.Load(EpisodeData.AssetPath + episode);
                    EpisodeData data = asset != null ? Instantiate(asset) as EpisodeData : ScriptableObject.CreateInstance<EpisodeData>();
                    data.LoadFromFile(episode);
                    data.Init();
                    for (int j = 0; j < data.m_difficulty.Count; j++) data.m_difficulty[j].m_targetRating = data.m_difficulty[j].GetTargetRating((eDifficulty)j);
                    data.m_episodeName = episode;
                    season._EpisodeData.Add(data);
                }
    }

    IEnumerator DelayedInitialize()
    {
        PrevState = State;
        State = eGameState.INITIALIZATION;
        // One frame for the other managers' Start (the audio, the splash); then the data is all in
        // at once, before the server's replies, which read it.
        yield return null;
        MyGameSettingsData.Load();
        MyWareHouse.Initialiaze();
        PanelSplash.Progress = 0.2f;

        // The store links the warehouse's items to their prices; items that asked before get
        // theirs now.
        MyStoreDataManager.Initialize();
        FlushPricingCallbacks();
        PanelSplash.Progress = 0.4f;

        StoryModeMgr.Instantiate_DefaultStory();
        LoadStoryEpisodes(StoryModeMgr.DefaultStory);
        StoryModeMgr.Instantiate_ExtendedStory();
        UpdatedSeasonList = Instantiate(Resources.Load(SeasonDataList.AssetPath, typeof(SeasonDataList))) as SeasonDataList;
        CurrentStory = StoryModeMgr.GetStory(-1);
        m_progressionData.InitializeStoryMode();
        m_progressionData.InitializeStoryMode_Ext();
        PanelSplash.Progress = 0.6f;

        QuestCallbackSystem.Initialize();
        QuestManager.Initialize();
        AchivementManager.Initialize();
        LpnManager.LoadConfig();
        RateUsManager.Load();
        PanelSplash.Progress = 0.7f;

        // The timed loot cases exist before the saved state fills them, with the player and the
        // progression made above.
        TimedGachaManager.Initialize();
        MySaveData.Load();
        MyPlayerData.InitialiazeTeamSystem();
        MyPlayerData.Initialiaze();
        AchivementManager.InitializeAchievementsHandlers();
        m_GOW_IsFirstLaunch = string.IsNullOrEmpty(MyPlayerData.m_intallDate);
        PanelSplash.Progress = 1f;
        yield return new WaitForSecondsRealtime(0.5f);

        PrevState = State;
        State = eGameState.INTRO;
        // The first launch's EULA completes the intro; later launches show the intro over the menu.
        if (PlayerPrefs.GetInt(StringIdentifier.EULA_PREF_KEY, 0) == 0)
        {
            UIManager.Instance.ShowEula();
            while (!UIManager.IntroComplete) yield return null;
        }
        MyPlayerData.IsEulaAccepted = true;
        // The first fight and the menu wait for the login and the profile choice's popups (a profile
        // kept on the server is chosen, or a new one made and named).
        while (BriviTecMultiplayer.Instance == null || BriviTecMultiplayer.Instance.CurrentPlayer == null
            || PopupManager.GetInstance.PopupActive) yield return null;
        // The profile choice's Continue (AsyncGameManager.isReturninguser): the kept profile's
        // progress comes from its save on the server ("progressionSync", which the versus screen
        // leaves to this), then the player data is set up again from it.
        if (AsyncGameManager.GetInstance != null && AsyncGameManager.GetInstance.isReturninguser)
        {
            bool done = false;
            Dictionary<string, string> saved = null;
            Action<RG_User, Dictionary<string, string>, string, string> ok = (u, d, v, t) => { if (t == "progressionSync") { saved = d; done = true; } };
            Action<int, string, string> failed = (c, m, t) => { if (t == "progressionSync") done = true; };
            BriviTecMultiplayer.OnGetUserSavedDataSuccessEvent += ok;
            BriviTecMultiplayer.OnGetUserSavedDataFailureEvent += failed;
            BriviTecMultiplayer.Instance.GetUserSavedData(null, "latest", "progressionSync");
            while (!done) yield return null;
            BriviTecMultiplayer.OnGetUserSavedDataSuccessEvent -= ok;
            BriviTecMultiplayer.OnGetUserSavedDataFailureEvent -= failed;
            if (MySaveData.Restore(saved))
            {
                MyPlayerData.InitialiazeTeamSystem();
                MyPlayerData.Initialiaze();
                Debug.Log("progress restored from the server's save");
            }
        }
        // A new player's first fight comes before the menu, as the tutorial sets it up.
        if (!m_progressionData.TutorialData.GetTutorialComplete(eTutorial.GAMEPLAY_1))
        {
            // The fight's XP shows as a level-up on the return to the menu.
            MyPlayerData.MyXpLevels.CacheXpLevelUp();
            GetComponent<TutorialManager>().InitGameplayTutorial(eTutorial.GAMEPLAY_1);
            AttemptChangeState(eGameState.GAME);
        }
        else AttemptChangeState(eGameState.MENU);
    }

    /// <summary>
    /// Moves the game between the menu and the fight: the loading screen covers the scene load,
    /// then the UI manager shows the new side.
    /// </summary>
    public void AttemptChangeState(eGameState newState)
    {
        if (newState == State) return;
        PrevState = State;
        State = newState;
        switch (newState)
        {
            case eGameState.MENU:
                StartCoroutine(DelayedLoadScene(eScene.MAIN_MENU_SCENE, newState));
                break;
            case eGameState.GAME:
                StartCoroutine(DelayedLoadScene(eScene.FIGHT_SCENE, newState));
                break;
        }
    }

    IEnumerator DelayedLoadScene(eScene scene, eGameState newState)
    {
        UIManager.Instance.ShowLoading();
        yield return new WaitForSecondsRealtime(0.5f);
        m_loadingManager.LoadScene(scene, eSceneLoadStyle.LOAD_DIRECT);
        yield return null;
        yield return null;
        if (State != newState) yield break;
        if (newState == eGameState.MENU)
        {
            MySaveData.Save();
            UIManager.Instance.ShowMenu();
        }
        else
        {
            UIManager.Instance.ShowGame();
        }
        UIManager.Instance.HideLoading();
    }

    /// <summary>
    /// The pricing entry of an item; before the store data is in, null, and the callback is run
    /// once it is.
    /// </summary>
    public ZalreLia.PricingTool.Item GetPricingToolItem(string key, MyDelegate.DelegateVoid callback)
    {
        if (MyStoreDataManager == null || MyStoreDataManager.m_ItemCollection == null)
        {
            if (callback != null) m_pricingCallbacks.Add(callback);
            return null;
        }
        return MyStoreDataManager.m_ItemCollection.GetItem(key);
    }

    void FlushPricingCallbacks()
    {
        List<MyDelegate.DelegateVoid> list = m_pricingCallbacks;
        m_pricingCallbacks = new List<MyDelegate.DelegateVoid>();
        foreach (MyDelegate.DelegateVoid cb in list) cb();
    }

    /// <summary>
    /// The difficulty of the fight being played, as an eDifficulty index.
    /// </summary>
    public int GetDifficulty()
    {
        switch (CurrentMode)
        {
            case eGameMode.STORY_MODE:
                return m_progressionData.GetStoryModeData(StoryModeMgr.StoryIndex).CurrentDifficultyIndex;
            case eGameMode.PVE_EVENT:
                return PvEEventData != null ? PvEEventData.PvEModeData.CurrentDifficultyIndex : 0;
            case eGameMode.ALLIANCE_EVENT:
                return CurrentAllianceEvent != null ? CurrentAllianceEvent.AllianceModeData.CurrentDifficultyIndex : 0;
        }
        return 0;
    }

    /// <summary>
    /// Adds to the overall progression of the game: a reward category, its type and the amount.
    /// </summary>
    public void UpdateProgression(eItemCategory category, int type, float amount)
    {
        OverallGameProgression += amount;
    }

    public DateTime GetInstallDateTime()
    {
        long seconds;
        if (!long.TryParse(MyPlayerData.m_intallDate, out seconds)) seconds = TimeInSeconds;
        return ConvertFromUnixTimestamp(seconds).ToLocalTime().Date;
    }

    public IEnumerator _UpdateQuestProgressOnPBServer(Quest quest)
    {
        // One quest a frame, so the fight-end updates don't all go out at once.
        yield return null;
        if (quest == null || !IsNetworkAvailable) yield break;
        quest.UpdateProgressForQuestOnPBServer();
        // Task progress that earns no points yet is kept with the quest's saved progress.
        if (quest.m_isQuestProgress) quest.SaveProgress();
    }

    /// <summary>
    /// Grants each item of the server inventory that names a store product, then debits it there
    /// and in this copy (the caller hands the same copy in twice).
    /// </summary>
    public void ConsumeInventoryItems(RG_UserInventory inventory)
    {
        if (inventory == null || inventory.items == null) return;
        for (int i = 0; i < inventory.items.Count; i++)
        {
            RG_Item item = inventory.items[i];
            StoreDataItem product = item.quantity > 0 ? MyStoreDataManager.SearchStoreDataItem(item.name) : null;
            if (product == null) continue;
            RewardAnalyser.ProcessStoreItem(product, new ItemInfo(product, false), item.quantity, "Inventory");
            AsyncGameManager.GetInstance.asyncUserinventory.DebitUserInventory(item.name, item.quantity);
            item.quantity = 0;
        }
    }

    /// <summary>
    /// The state after a fight: progress and rewards are kept.
    /// </summary>
    public void RG_Part_2()
    {
        MySaveData.Save(false);
    }

    public void ResetProgressionForFtueUpdate()
    {
        m_progressionData.GetStoryModeData(-1).InitFromSO(-1);
    }

    public void RemoveNativeBGAndShowLogo()
    {
        if (UIManager.Instance != null && UIManager.Instance._pnlMainBG != null)
            UIManager.Instance._pnlMainBG.cachedGameObject.SetActive(true);
    }

    /// <summary>
    /// Drops the in-memory game so that a reloaded intro scene starts from the saved state.
    /// </summary>
    public void ResetGameData()
    {
        StopAllCoroutines();
        if (AchivementManager != null) AchivementManager.DeRegisterAchivementCallback();
        CurrentMode = eGameMode.NONE;
        CurrentSeason = null;
        CurrentEpisode = null;
        CurrentEpisodeNode = null;
        CurrentFight = null;
        CurrentFightIndex = 0;
        State = PrevState = eGameState.NULL;
        UIManager.Reset();
    }

    public void RelaunchGame()
    {
        MySaveData.Save();
        ResetGameData();
        UIManager.Reset();
        if (UIManager.Instance != null) Destroy(UIManager.Instance.gameObject);
        if (RG_DailyReward.Instance != null) Destroy(RG_DailyReward.Instance.gameObject);
        Instance = null;
        Destroy(gameObject);
        SceneManager.LoadScene(AsyncGameManager.reloadScene);
    }
}

/// <summary>
/// A downloaded banner picture: its name in Resources and the texture once loaded.
/// </summary>
[Serializable]
public class BannerImage
{
    public string imageName;
    public Texture2D m_texture2D;
}

/// <summary>
/// The narration lines for the fixed seasons, by story line.
/// </summary>
public class NarrationData : ScriptableObject
{
    public List<StoryLineNarrationData> m_storyLineDataList = new List<StoryLineNarrationData>();
}

[Serializable]
public class StoryLineNarrationData
{
    public List<CharacterNarrationData> m_characterList = new List<CharacterNarrationData>();
}

public class SeasonNarrationData : ScriptableObject
{
    public List<StorySeasonDetails> m_Stories = new List<StorySeasonDetails>();
}

public class EpisodeNarrationData : ScriptableObject
{
    public List<StoryEpisodeDetails> m_Stories = new List<StoryEpisodeDetails>();
}
