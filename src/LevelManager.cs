/*
 * Runs one match scene. It loads the arena scene additively for the current episode, plays the
 * intro camera and a 3-2-1 countdown, then enables input and the AI. When a round ends it turns
 * the result into progression, rewards, analytics events and a save. The static Instance, Init and
 * Started values expose this state: Init turns true once the arena load completes, and Started
 * once the AI is released after the countdown. TryLoadArena ends in CompleteStartGame, which sets
 * the m_isGameLoaded flag that DelayedRoundBegins waits on. A round end runs OnRoundEnds, then a
 * network-check coroutine, then DelayedRoundEnds, which calls UFE.FireGameEnds; OnGameEnd is
 * subscribed to UFE.OnGameEnds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalreLia;
using BriviTec;
using ZalreLia.Utilities;
using I2.Loc;
using DG.Tweening;

/// <summary>
/// Level manager.
/// </summary>
/// <description>
/// This class manages the current scene.
/// </description>
public class LevelManager : InGameManagerBase
{
    #region CACHES
    /// <summary>
    /// Static hook that Start subscribes CheckIsInIdle to and OnDestroy removes it from. Because
    /// the event is static, a handler stays attached until its instance is destroyed.
    /// </summary>
    public static System.Action OnWrestlerWentIdle;
    #endregion

    #region Public


    /// <summary>
    /// Assigned through SetArenaManager and cleared in OnDestroy. SetBigScreenMat skips its work
    /// while this is null, but the intro sequence and AttachCharacterLight use it directly.
    /// </summary>
    public ArenaManager m_arenaManager;

    /// <summary>
    /// Fetched from UIManager in AttemptStartGame. RemoveLoadingAfterDelay, EnableInput and the tag
    /// methods dereference it, so it has to be set before the arena load completes.
    /// </summary>
    private PanelGameInput m_inputHandler;
    public PanelGameInput InputHandler
    {
        get { return m_inputHandler; }
    }
    public ModifierManager m_modifierManager;
    public EnergySystem m_playerEnergySystem;
    public EnergySystem m_opponentEnergySystem;
    /// <summary>
    /// DelayedRoundBegins plays the intro camera clips on this. It is re-enabled at each round
    /// start and disabled after the bell.
    /// </summary>
    public Animation m_cameraAnim;
    /// <summary>
    /// Plays the overlay clip paired with each camera clip. Its GameObject is deactivated after the
    /// bell in DelayedRoundBegins.
    /// </summary>
    public Animation m_motionGraphicsAnim;
    public SpecialGuestController m_guestController;
    public TagAnimController m_tagAnimController;

    /// <summary>
    /// Chosen in TryLoadArena from the episode's arena type. When there is no current episode it
    /// keeps its previous value, which is the enum default on the first load.
    /// </summary>
    [HideInInspector]
    public eScene m_currentArena;
    #endregion

    #region STATIC VARIABLES
    /// <summary>
    /// If this instance is initialize.
    /// </summary>
    private static bool _init = false;
    /// <summary>
    /// Reset to false in AttemptStartGame and set to true in CompleteStartGame once the arena scene
    /// has loaded. Because it is static, it reflects whichever instance ran most recently.
    /// </summary>
    public static bool Init
    {
        get { return _init; }
    }

    /// <summary>
    /// If the match has started.
    /// </summary>
    private static bool _started = false;
    /// <summary>
    /// False from AttemptStartGame until EnableAIAfter321Fight runs after the intro countdown.
    /// Nothing in this class sets it back to false at round or game end.
    /// </summary>
    public static bool Started
    {
        get { return _started; }
    }

    /// <summary>
    /// Level manager instance.
    /// </summary>
    private static LevelManager _instance;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the scene's manager wakes and
    /// after that manager is destroyed.
    /// </summary>
    public static LevelManager Instance
    {
        get { return _instance; }
    }
    #endregion

    /// <summary>
    /// The winMessage.
    /// </summary>
    public string matchWinMusicIdentifier = "Music_Win";
    /// <summary>
    /// The lose music plays immediately at round end, while the win music goes through WinMusic
    /// half a second later.
    /// </summary>
    public string matchLoseMusicIdentifier = "Music_Lose";
    /// <summary>
    /// Played on the UI audio source when a round ends.
    /// </summary>
    public string matchEndSFXIdentifier = "Round_End_Crowd";
    /// <summary>
    /// Looped on the ambient source from OnRoundBegins. The ambient source is faded at round end
    /// and stopped in OnDestroy.
    /// </summary>
    public string crowdLoopSFXIdentifier = "Crowd_Ambient";
    /// <summary>
    /// Holds the last submission QTE panel reported through
    /// PanelGameQTE.OnQTESubmissionActiveEvent. Only OnSubmissionActive writes it.
    /// </summary>
    public PanelGameQTEMatch submissionQTE
    { private set; get; }

    /// <summary>
    /// Filled in DelayedRoundEndForNetworkCheck and passed to UFE.FireGameEnds. DelayedRoundEnds
    /// also reads its playerNum to decide whether to wait for the server.
    /// </summary>
    private UFECharacterInfo m_winner;
    public UFECharacterInfo Winner
    { get { return m_winner; } }

    /// <summary>
    /// Filled together with m_winner at round end and cleared in OnDestroy.
    /// </summary>
    private UFECharacterInfo m_loser;
    public UFECharacterInfo Loser
    { get { return m_loser; } }

    /// <summary>
    /// Update lowers these timers by the frame time while they are positive. For example, setting
    /// one to 2 makes it reach zero or just below after about two seconds; it can dip slightly
    /// negative and then stays there.
    /// </summary>
    public float lastSubmissionLoopPlayTime { set; get; }
    public float lastToeToToePlayTime { set; get; }

    /// <summary>
    /// When true, the round end skips the winner animation wait, OnGameEnd returns early while the
    /// second gameplay tutorial is incomplete, OnApplicationPause does not pause, and analytics
    /// reports the quit.
    /// </summary>
    public bool m_fightQuit = false;
    /// <summary>
    /// Set after the countdown in DelayedRoundBegins and never cleared here. OnApplicationPause
    /// only pauses while it is true.
    /// </summary>
    public bool m_fightStarted = false;
    /// <summary>
    /// Set when a round ends. It stops the lack-of-action commentary checks and prevents
    /// OnApplicationPause from pausing.
    /// </summary>
    public bool m_fightEnded = false;
    /// <summary>
    /// Created at most once while the round-end check waits for the network, and closed in
    /// DelayedRoundEnds.
    /// </summary>
    PanelPopupOk networkErrorPopup = null;
    /// <summary>
    /// Gate for DelayedRoundBegins. TryLoadArena clears it when the load starts and
    /// RemoveLoadingAfterDelay sets it.
    /// </summary>
    bool m_isGameLoaded = false;

    // caching the camera 
    Camera gameCamera;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Registered before anything else, so Instance is valid from this point on.
        _instance = this;
        DebugUI.Instance.LogOnScreen("Level Manager");
        // Camera.main is cached once here; OnGameUITransition checks this cached camera for a
        // post-processing component.
        gameCamera = Camera.main;

        // The menu background panel is hidden while the match scene is active; the null check
        // allows for a panel that was never created.
        if (UIManager.Instance._pnlMainBG != null)
        {
            UIManager.Instance._pnlMainBG.cachedGameObject.SetActive(false);
        }

        // This is the only subscription made in Awake; the rest happen in Start, so transitions
        // raised between the two reach only this handler.
        UIManager.OnGameUITransitionEvent += OnGameUITransition;

        // A new component is added on every Awake, which replaces any value the public field held
        // from the Inspector.
        m_tagAnimController = gameObject.AddComponent<TagAnimController>();
    }

    /// <summary>
    /// Acts only when the gameplay setting to disable the game camera on pause is on; otherwise
    /// post-processing is left alone. PAUSE always disables post-processing. RESULTS disables it
    /// only when the cached camera has a PostProcessingScriptable. Every other state, including
    /// RESULTS without that component, re-enables it.
    /// </summary>
    private void OnGameUITransition(UIManager.GameState state)
    {
        if (!GameVariables.Instance.GameplayVariables.m_DisableGameCamOnPause)
            return;

        if (state == UIManager.GameState.PAUSE)
        {
            PostProcessingRegistry.DisableAllPPs();
        } else if (state == UIManager.GameState.RESULTS && gameCamera.GetComponent<PostProcessingScriptable>() != null)
        {
            PostProcessingRegistry.DisableAllPPs();
        }
        else
        {
            PostProcessingRegistry.EnableAllPPs();
        }
    }

    /// <summary>
    /// Hard-coded off. It gates the verbose logging in OnGameEnd, the tag transitions and the
    /// health savers.
    /// </summary>
    bool m_DebugLogs = false;
    void Start()
    {
        GameManager.Instance.CurrentSceneManager = this;

        // All three server failure events share OnServerFailure. That handler only acts while
        // bFightEnded is set, and it releases the fight-end waits in DelayedRoundEnds.
        BriviTecMultiplayer.OnUpdateProfileScoresFailureEvent += OnServerFailure;//(error_code,error_msg,tag)
        BriviTecMultiplayer.OnSendSessionFailureEvent += OnServerFailure;
        BriviTecMultiplayer.OnServerErrorEvent += OnServerFailure;
        // Score updates release the same fight-end waits and can flag a coop target mismatch; see
        // OnScoreUpdatedEvent.
        EventData.OnScoreUpdatedEvent += OnScoreUpdatedEvent;

        // These three handlers drive the match flow, and OnDestroy removes each of them.
        UFE.OnGameEnds += OnGameEnd;
        UFE.OnRoundEnds += OnRoundEnds;
        UFE.OnRoundBegins += OnRoundBegins;
        OnWrestlerWentIdle += CheckIsInIdle;
        PanelGameQTE.OnQTESubmissionActiveEvent += OnSubmissionActive;
        AudioManager.Instance.FadeMusic(0.25f);
        // Loads the generic character audio group for the match; OnDestroy unloads audio groups
        // when the scene goes away.
        AudioManager.Instance.LoadAudioGroups("Characters/Audio_Generic_Character");

        m_fightQuit = false;
        DebugUI.Instance.ClearLogs();
        // Notification polling stops for the match. OnGameEnd restarts it with an argument of 120
        // when the user is logged in and polling is not already active.
        if (BriviTecMultiplayer.Instance.IsUserLoggedIn)
        {
            BriviTecMultiplayer.Instance.StopPollingNotifications();
        }
    }

    /// <summary>
    /// Returns audio to a menu state, detaches each handler that Awake and Start attached, and
    /// drops scene references held by this component. Instance becomes null at the end.
    /// </summary>
    private void OnDestroy()
    {
        // Audio cleanup is skipped when AudioManager is null during teardown.
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.SetSFX("Default", 0f);
            AudioManager.Instance.PauseAudio(false);
            AudioManager.Instance.StopAudio(eAudioSource.AMBIENT);
            AudioManager.Instance.StopMusic();
            AudioManager.Instance.PausePlaylist("Playlist_Menu");
            AudioManager.Instance.UnloadAudioGroups();
        }

        BriviTecMultiplayer.OnUpdateProfileScoresFailureEvent -= OnServerFailure;
        BriviTecMultiplayer.OnSendSessionFailureEvent -= OnServerFailure;
        BriviTecMultiplayer.OnServerErrorEvent -= OnServerFailure;
        EventData.OnScoreUpdatedEvent -= OnScoreUpdatedEvent;

        UIManager.OnGameUITransitionEvent -= OnGameUITransition;
        UFE.OnGameEnds -= OnGameEnd;
        UFE.OnRoundEnds -= OnRoundEnds;
        UFE.OnRoundBegins -= OnRoundBegins;
        // OnWrestlerWentIdle is static, so without this line the event would keep a handler
        // pointing at a destroyed component.
        OnWrestlerWentIdle -= CheckIsInIdle;
        PanelGameQTE.OnQTESubmissionActiveEvent -= OnSubmissionActive;

        //Removing unwanted references
        m_inputHandler = null;
        m_playerEnergySystem=null;
        m_opponentEnergySystem=null;
        m_cameraAnim=null;
        m_motionGraphicsAnim=null;
        m_winner=null;
        m_loser=null;
        m_arenaManager = null;
        // Tag animation data is cleared without a null check, so GameManager.Instance must still
        // exist when this object is destroyed.
        GameManager.Instance.MyTagManager.ClearAnimationData();
        _instance = null;
    }

    void Update()
    {
        if (lastSubmissionLoopPlayTime > 0)
            lastSubmissionLoopPlayTime -= Time.deltaTime;

        if (lastToeToToePlayTime > 0)
            lastToeToToePlayTime -= Time.deltaTime;
    }

    /// <summary>
    /// The coroutine runs on this component, so it stops if the object is deactivated or destroyed
    /// during the load.
    /// </summary>
    public void LoadArena()
    {
        StartCoroutine(TryLoadArena());
    }

    /// <summary>
    /// Maps the current episode's arena type to a scene, loads that scene additively, polls until
    /// the load is done, then runs CompleteStartGame. For example, a HELL arena with a HIAC match
    /// loads ARENA_8, the same arena with any other match type loads ARENA_7, and an unlisted type
    /// falls back to ARENA_1.
    /// </summary>
    IEnumerator TryLoadArena()
    {
        DebugUI.Instance.LogOnScreen("Loading Arena");
        AsyncOperation _asyOper = null;
        // Cleared so the intro countdown in DelayedRoundBegins holds until this load finishes.
        m_isGameLoaded = false;
        // Without a current episode the switch is skipped and m_currentArena keeps whatever value
        // it held.
        if (GameManager.Instance.CurrentEpisode != null)
        {
            switch (GameManager.Instance.CurrentEpisode.m_arenaType)
            {
                case eArenaType.RAW: 
                    m_currentArena = eScene.ARENA_1;
                    break;
                case eArenaType.SMACKDOWN:
                    m_currentArena = eScene.ARENA_2;
                    break;
                case eArenaType.MAYHEM:
                    m_currentArena = eScene.ARENA_3;
                    break;
                case eArenaType.DORTEDEX_NETWORK:
                    m_currentArena = eScene.ARENA_4;
                    break;
                case eArenaType.WRESTLEMANIA:
                    m_currentArena = eScene.ARENA_5;
                    break;
                case eArenaType.RETRO:
                    m_currentArena = eScene.ARENA_6;
                    break;
                case eArenaType.HELL:
                    // This arena type has two scenes, picked by the current fight's match type.
                    if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.HIAC)
                    {
                        m_currentArena = eScene.ARENA_8;
                    }
                    else
                    {
                        m_currentArena = eScene.ARENA_7;
                    }
                    break;
                case eArenaType.HOLIDAY:
                    m_currentArena = eScene.ARENA_9;
                    break;
                default:
                    m_currentArena = eScene.ARENA_1;
                    break;
            }
        }

        // Additive mode keeps the scene that holds this manager loaded alongside the arena.
        _asyOper = SceneManager.LoadSceneAsync(SceneIdentifier.GetSceneString(m_currentArena), LoadSceneMode.Additive);

        if (_asyOper != null)
        {
            // Polled once per frame, at end of frame, until the operation reports done.
            while (!_asyOper.isDone)
            { 
                yield return new WaitForEndOfFrame();
            }
            if (_asyOper.isDone)
            {
                // Runs as soon as the load completes, before the short wait and log below.
                CompleteStartGame();
            }
            _asyOper = null;
        }
        yield return new WaitForSeconds(0.1f);
        DebugUI.Instance.LogOnScreen("Arena LOADED");
    }

    /// <summary>
    /// Stores the arena's manager and has its rope controller read animation info for both tag
    /// teams. Both teams must already exist in the tag manager when this is called.
    /// </summary>
    public void SetArenaManager(ArenaManager a_manager)
    {
        m_arenaManager = a_manager;
        m_arenaManager.m_multiRopeController.ExtractRopeAnimInfo(GameManager.Instance.MyTagManager.PlayerTagTeam);
        m_arenaManager.m_multiRopeController.ExtractRopeAnimInfo(GameManager.Instance.MyTagManager.OpponentTagTeam);
    }

    /// <summary>
    /// Attempts to start game.
    /// </summary>
    /// <param name="cameraUI">Camera UI.</param>
    public void AttemptStartGame(Camera cameraUI)
    {
        // Both static flags are reset, so other code sees the match as neither initialised nor
        // started until CompleteStartGame and EnableAIAfter321Fight run again.
        _init = false;
        _started = false;
        // Needed before the arena load finishes, because RemoveLoadingAfterDelay calls
        // InitControlCallbacks on it.
        m_inputHandler = UIManager.Instance.GetGameInput();

        // Registers the UI camera with the touch input library so touches on that camera are
        // handled.
        EasyTouch.AddCameraNGUI(cameraUI);
        // OnGameBegin is attached before _StartGame and FireGameBegins are called.
        UFE.OnGameBegin += OnGameBegin;
        UFE._StartGame(UFE.config.gameGUI.gameFadeDuration, false);

        UFE.FireGameBegins();
        TutorialManager.Instance.StartGameplayTutorial();

        // Non-playing tag members are disabled 0.3 s later through Invoke by method name, so
        // renaming DisableTagTeamMembers would break this call without a compile error.
        Invoke("DisableTagTeamMembers", 0.3f);
    }

    /// <summary>
    /// Resets the count of achievements unlocked in the current fight.
    /// </summary>
    private void OnGameBegin(UFECharacterInfo player1, UFECharacterInfo player2, StageOptions stage)
    {
        GameManager.Instance.AchivementManager.m_AchUnlockedInFight = 0;
    }

    /// <summary>
    /// Disables the tag team members.
    /// </summary>
    void DisableTagTeamMembers()
    {
        GameManager.Instance.MyTagManager.DisableNonPlayingCharacters();
    }

    /// <summary>
    /// Completes the start game.
    /// </summary>
    public void CompleteStartGame()
    {
        // Runs when the arena scene finishes loading. Init turns true here, before commentary
        // audio loads and the loading bar is hidden.
        _init = true;

        // With commentary on, the generic bank always loads, and each gendered bank loads only if
        // that gender appears on either team. For example, a male player against two female
        // opponents loads the generic, male and female banks, while an all-male match skips the
        // female bank.
        if (GameManager.Instance!=null && GameManager.Instance.IsCommentaryOn)
        {
            AudioManager.Instance.LoadAudioGroups("Characters/Commentary/Audio_Commentary Generic");

            bool isFemaleLoaded = false;
            bool isMaleLoaded = false;
            if (GameManager.Instance.MyTagManager != null && GameManager.Instance.MyTagManager.PlayerTagTeam != null && GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList != null && GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList.Count > 0)
            {
                for (int i = 0; i < GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList.Count; i++)
                {
                    // Once both flags are set, both banks are needed, so there is no point
                    // scanning further.
                    if (isFemaleLoaded && isMaleLoaded)
                        break;
                    if (!GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList[i].CharacterDetails.m_IsMale)
                    {
                        isFemaleLoaded = true;
                    }
                    else
                    {
                        isMaleLoaded = true;
                    }
                }
            }

            // The opponent team is scanned with the same flags, so a gender found on either side
            // loads its bank.
            if (GameManager.Instance.MyTagManager != null && GameManager.Instance.MyTagManager.OpponentTagTeam != null && GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList != null && GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList.Count > 0)
            {
                for (int i = 0; i < GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList.Count; i++)
                {
                    if (isFemaleLoaded && isMaleLoaded)
                        break;
                    if (!GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList[i].CharacterDetails.m_IsMale)
                    {
                        isFemaleLoaded = true;
                    }
                    else
                    {
                        isMaleLoaded = true;
                    }
                }
            }

            if (isMaleLoaded)
            {
                AudioManager.Instance.LoadAudioGroups("Characters/Commentary/Audio_Commentary Male");
            }
            if (isFemaleLoaded)
            {
                AudioManager.Instance.LoadAudioGroups("Characters/Commentary/Audio_Commentary Female");
            }
        }
        // Runs straight away on this path; no delay is applied before the loading bar is removed.
        RemoveLoadingAfterDelay();
    }
    /// <summary>
    /// Removes the loading after delay.
    /// </summary>
    public void RemoveLoadingAfterDelay()
    {
        // Control callbacks are set up before the loading bar goes away. Setting m_isGameLoaded
        // then releases the wait in DelayedRoundBegins.
        InputHandler.InitControlCallbacks();
        ZalreLia.RGProgressBar_Circle.HideProgressBar();
        m_isGameLoaded = true;
        DebugUI.Instance.LogOnScreen("Removing Loading");
    }

    /// <summary>
    /// This function will be called when the game ends.
    /// </summary>
    /// <description>
    /// This function will be called when the game ends by any conditions (time is over or the character life is over).
    /// </description>
    /// <param name="winner">The player who won the game.</param>
    /// <param name="loser">The player who lost the game.</param>
    private void OnGameEnd(UFECharacterInfo winner, UFECharacterInfo loser)
    {
        if (m_DebugLogs)
            Debug.LogError("LevelManager OnGameEnd triggered");

        // Becomes true when the mode's progression handler returns false. At the end it selects
        // Save(true, true) instead of Save(false, false).
        bool savingDelayed = false;
        // Notification polling, stopped in Start, resumes here with 120 as its argument if the
        // user is logged in and polling is not already active.
        if (BriviTecMultiplayer.Instance.IsUserLoggedIn && !BriviTecMultiplayer.IsPollNotificationsActive)
        {
            BriviTecMultiplayer.Instance.StartPollingNotifications(120);
        }

        // m_fightTime holds the realtime start stored by EnableAIAfter321Fight and is turned into
        // elapsed seconds here. For example, a start of 100.0 and an end of 245.5 gives 145.5.
        GameManager.Instance.m_fightTime = Time.realtimeSinceStartup - GameManager.Instance.m_fightTime;
        Debug.Log("FightTime : End Fight = " + GameManager.Instance.m_fightTime);
        // A quit fight returns here while the second gameplay tutorial is incomplete, so that
        // fight gets no progress, rewards, analytics or save. The fight time above is still
        // computed.
        if (m_fightQuit && !GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.GAMEPLAY_2))
        {
            return;
        }
        NodeFight nf = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex];
        GameManager.Instance.RG_Part_2();
        LocalRewardPush.CheckForRewardAvailability();
        // A win for player 1 counts as the player winning; this is a reference comparison with
        // UFE.GetPlayer1().
        bool bPlayerWon = (winner == UFE.GetPlayer1());
        // Uses the details of the currently active tag member on each side, so the quest callbacks
        // see only the fighters active at the end.
        CharacterDetails CharPlayer = GameManager.Instance.MyTagManager.GetActivePlayerControlScript().MyHealthManager.MyCharDetailsRef;
        CharacterDetails CharOpponent = GameManager.Instance.MyTagManager.GetActiveOpponentControlScript().MyHealthManager.MyCharDetailsRef;
        if (bPlayerWon)
        {
            // The quest callbacks are optional delegates and fire only on a win: one for beating
            // this opponent and one for the win itself.
            if (GameManager.Instance.QuestCallbackSystem.m_OnP1WinAgainst != null)
                GameManager.Instance.QuestCallbackSystem.m_OnP1WinAgainst(CharOpponent.m_eNames, CharOpponent.CharacterRarity, CharOpponent.CharacterColor, GameManager.Instance.CurrentMode);

            if (GameManager.Instance.QuestCallbackSystem.m_OnP1Win != null)
                GameManager.Instance.QuestCallbackSystem.m_OnP1Win(CharPlayer.m_eNames, CharPlayer.CharacterRarity, CharPlayer.CharacterColor, GameManager.Instance.CurrentMode, GameManager.Instance.CurrentFight.CurrentFightType);
        }

        // The analytics indices default to -1 and the difficulty to 0. The story, PvE and alliance
        // branches overwrite them, while the PvP branches leave the defaults.
        _CompletedFightNodeIndex = -1;
        _CompletedFightSeasonIndex = -1;
        _CompletedFightEpisodeIndex = -1;
        // Wallet balances are captured before any reward code below runs, so analytics can report
        // the balances from before the fight.
        _goldBalanceBefore = (int)GameManager.Instance.MyPlayerData.MyWallet.CurrencyBalanceGold;
        _cashBalanceBefore = (int)GameManager.Instance.MyPlayerData.MyWallet.CurrencyBalanceCash;
        _CompletedDifficultyIndex = 0; //default it
        switch (GameManager.Instance.CurrentMode)
        {
            // Story mode reads indices from the current story's progression and saves both teams'
            // health. A win then advances progression and a loss resets the win streak.
            case eGameMode.STORY_MODE:
                {
                    int index = GameManager.Instance.StoryModeMgr.StoryIndex;
                    // The chained assignment also stores the values in currentNodeIndex and
                    // currentDiffIndex, which SaveOpponentHealth uses as keys, so they must be set
                    // before that call.
                    currentNodeIndex = _CompletedFightNodeIndex = GameManager.Instance.ProgressionData.GetStoryModeData(index).CurrentNodeIndex;
                    _CompletedFightSeasonIndex = GameManager.Instance.ProgressionData.GetStoryModeData(index).CurrentSeasonIndex;
                    _CompletedFightEpisodeIndex = GameManager.Instance.ProgressionData.GetStoryModeData(index).CurrentEpisodeIndex;
                    currentDiffIndex = _CompletedDifficultyIndex = GameManager.Instance.ProgressionData.GetStoryModeData(index).CurrentDifficultyIndex;
                    SavePlayerHealth(bPlayerWon);
                    SaveOpponentHealth();
                    if (bPlayerWon)
                    {
                        // A false return from the progression handler marks the save as delayed.
                        savingDelayed = !GameManager.Instance.ProgressionData.GetStoryModeData(index).HandleStoryModeProgression(false);
                    }
                    else
                    {
                        GameManager.Instance.ProgressionData.GetStoryModeData(index).ResetWinStreak();
                    }

                    break;
                }
            // PvE events clear the server-response flags that DelayedRoundEnds waits on, and keep
            // the result for SendPvEEventFightEndRGA.
            case eGameMode.PVE_EVENT:
                {
                    currentNodeIndex = _CompletedFightNodeIndex = GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex;
                    _CompletedFightSeasonIndex = -1;
                    _CompletedFightEpisodeIndex = -1;

                    currentDiffIndex = _CompletedDifficultyIndex = GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex;
                    // Set again by OnScoreUpdatedEvent or OnServerFailure. DelayedRoundEnds waits
                    // on these flags for up to about 60 seconds.
                    bReceivedServerResponse = false;
                    bUserTargetMismatch = false;

                    GameManager.Instance.CurrentEvent.PvEModeData.ResetTimeStamps();
                    bPlayerWonForRGA = bPlayerWon;
                    // Only a loss saves opponent health on this path; a win goes through the
                    // progression handler instead.
                    if (bPlayerWon)
                    {
                        savingDelayed = !GameManager.Instance.CurrentEvent.PvEModeData.HandlePvEModeProgression(false);
                    }
                    else
                    {
                        GameManager.Instance.CurrentEvent.PvEModeData.ResetWinStreak();
                        SaveOpponentHealth(bPlayerWon);
                        // In a coop event, a loss on a coop node reports progress to the server
                        // only if the fight's target is still the current one. Otherwise
                        // bUserTargetMismatch makes DelayedRoundEnds show the defeated popup
                        // instead of the results screen.
                        if (GameManager.Instance.CurrentEvent.IsCoopEventInEvents)
                        {
                            // The node is read from the difficulty that was just played.
                            if (GameManager.Instance.CurrentEpisode.GetDifficulty(_CompletedDifficultyIndex).Nodes[_CompletedFightNodeIndex].m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
                            {
                                int target_index = GameManager.Instance.CurrentAllianceEvent.FightProgressionData.Fight;
                                CooperativeTarget target = GameManager.Instance.CurrentAllianceEvent.coopTargets.GetTargetByFightIndex(target_index);
                                if (target != null && GameManager.Instance.CurrentAllianceEvent.coopTargets.CurrentTarget.ID == target.ID)
                                {
                                    GameManager.Instance.CurrentEvent.PvEModeData.UpdateProgressForPvEEventsPBServer(false);
                                }
                                else
                                {
                                    bUserTargetMismatch = true;
                                }
                            }
                            else
                            {
                                // Player health is saved on this path only when the event reward
                                // callback is disabled; the event progress save and analytics
                                // follow either way.
                                if (GameManager.Instance.DisablePvEEvntRewardCallBack)
                                {
                                    SavePlayerHealth(bPlayerWon);
                                }
                                GameManager.Instance.CurrentEvent.SaveProgress(null);
                                SendPvEEventFightEndRGA();
                            }
                        }
                        else
                        {
                            if (GameManager.Instance.DisablePvEEvntRewardCallBack)
                            {
                                SavePlayerHealth(bPlayerWon);
                            }
                            GameManager.Instance.CurrentEvent.SaveProgress(null);
                            SendPvEEventFightEndRGA();
                        }
                    }
                    break;
                }
            // The PvP result is applied first. Cooldowns are then set unless this is a tag match
            // in a sponsored event, and the team's player selections are cleared.
            case eGameMode.PVP_EVENT:
                {
                    OnPVPEventGameEnd(bPlayerWon);
                    if (!(PanelMenuVersus.Mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsSponsored))
                    {
                        GameManager.Instance.MyPlayerData.SetPvpCooldowns();
                    }
                    GameManager.Instance.MyPlayerData.CurrentTeam.ResetAllPlayerSelections();
                    break;
                }
            // Rival fights save both teams' health before the shared PvP result handler runs.
            case eGameMode.PVP_RIVAL:
                {
                    SavePlayerHealth(bPlayerWon);
                    SaveOpponentHealth();
                    OnPVPEventGameEnd(bPlayerWon);
                    break;
                }
            // This branch requires CurrentAllianceEvent to be set: its node and difficulty indices
            // are read first and feed SaveOpponentHealth.
            case eGameMode.ALLIANCE_EVENT:
                {
                    EventData alliance = GameManager.Instance.CurrentAllianceEvent;
                    currentNodeIndex = _CompletedFightNodeIndex = alliance.AllianceModeData.CurrentNodeIndex;
                    currentDiffIndex = _CompletedDifficultyIndex = alliance.AllianceModeData.CurrentDifficultyIndex;
                    // When an alliance event set is active, opponent health is saved and progress
                    // is sent to the server with COMPLETED on a win and ACTIVE on a loss.
                    if (alliance != null && alliance.IsAllianceEventSet)
                    {
                        SaveOpponentHealth(bPlayerWon);
                        GameManager.Instance.CurrentAllianceEvent.AllianceModeData.UpdateProgressForAlliancePBServer(bPlayerWon, bPlayerWon ? eStatus.COMPLETED : eStatus.ACTIVE, false, true, true);
                    }
                    else
                    {
                        // Otherwise a win advances alliance progression. A loss resets the streak,
                        // saves player health and applies the same coop-target rule as PvE events.
                        if (bPlayerWon)
                        {
                            alliance.AllianceModeData.HandleAllianceEventProgression(false);
                        }
                        else
                        {
                            alliance.AllianceModeData.ResetWinStreak();
                            SavePlayerHealth(bPlayerWon);
                            int diffIndex = GameManager.Instance.CurrentAllianceEvent.AllianceModeData.CurrentDifficultyIndex;
                            if (alliance.IsCoopEventInAlliance)
                            {
                                // The node is looked up in the current alliance difficulty to
                                // decide whether it is a coop node.
                                if (GameManager.Instance.CurrentEpisode.GetDifficulty(diffIndex).Nodes[_CompletedFightNodeIndex].m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
                                {
                                    int target_index = GameManager.Instance.CurrentAllianceEvent.FightProgressionData.Fight;
                                    CooperativeTarget target = alliance.coopTargets.GetTargetByFightIndex(target_index);
                                    if (target != null && alliance.coopTargets.CurrentTarget.ID == target.ID)
                                    {
                                        alliance.AllianceModeData.UpdateProgressForAlliancePBServer(false, eStatus.ACTIVE, false);
                                    }
                                    else
                                    {
                                        bUserTargetMismatch = true;
                                    }
                                }
                                else
                                {
                                    if (GameManager.Instance.DisablePvEEvntRewardCallBack)
                                    {
                                        SavePlayerHealth(bPlayerWon);
                                    }
                                    alliance.SaveProgress(null);
                                }
                            }
                            else
                            {
                                if (GameManager.Instance.DisablePvEEvntRewardCallBack)
                                {
                                    SavePlayerHealth(bPlayerWon);
                                }
                                alliance.SaveProgress(null);
                            }
                        }
                    }
                    break;
                }
        }
        // The indices are published after the switch, so every mode reports a value; the PvP modes
        // report the defaults.
        RGA.CompletedFightNodeIndex = _CompletedFightNodeIndex;
        RGA.CompletedFightSeasonIndex = _CompletedFightSeasonIndex;
        RGA.CompletedFightEpisodeIndex = _CompletedFightEpisodeIndex;
        RGA.CompletedDifficultyIndex = _CompletedDifficultyIndex;

        // Story tutorial fights send the intro-fight events with step 1, 2 or 3. The first two
        // always use the EASY shard reward, and the third uses the completed difficulty.
        if (GameManager.Instance.CurrentMode == eGameMode.STORY_MODE)
        {
            if (TutorialManager.Tutorial == eTutorial.GAMEPLAY_1)
            {
                RGA.On_FTUE_Intro_Fight_Complete(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, Gacha.GetFightRewardShards(eGameMode.STORY_MODE, eDifficulty.EASY), 1, _goldBalanceBefore, _cashBalanceBefore);
                RGA.On_FTUE_Intro_Fight_Reward(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, 1);
            }
            else if (TutorialManager.Tutorial == eTutorial.GAMEPLAY_2)
            {
                RGA.On_FTUE_Intro_Fight_Complete(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, Gacha.GetFightRewardShards(eGameMode.STORY_MODE, eDifficulty.EASY), 2, _goldBalanceBefore, _cashBalanceBefore);
                RGA.On_FTUE_Intro_Fight_Reward(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, 2);
            }
            else if (TutorialManager.Tutorial == eTutorial.GAMEPLAY_3)
            {
                // The cast turns the stored index directly into a difficulty, so difficulty
                // indices must follow the enum's order.
                RGA.On_FTUE_Intro_Fight_Complete(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, Gacha.GetFightRewardShards(eGameMode.STORY_MODE, (eDifficulty)_CompletedDifficultyIndex), 3, _goldBalanceBefore, _cashBalanceBefore);
                RGA.On_FTUE_Intro_Fight_Reward(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, 3);
            }

            // After any tutorial events, every story fight reports a fight end, using the extended
            // variant for extended stories.
            if (GameManager.Instance.StoryModeMgr.IsExtendedStory())
            {
                RGA.OnSPVE_FightEnd_EXT(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_beltBonusReward, bPlayerWon, m_fightQuit, GameManager.Instance.m_fightTime, Gacha.GetFightRewardShards(eGameMode.STORY_MODE, (eDifficulty)_CompletedDifficultyIndex), _CompletedFightNodeIndex, _CompletedFightEpisodeIndex, _CompletedFightSeasonIndex, _CompletedDifficultyIndex, _goldBalanceBefore, _cashBalanceBefore);
            }
            else
            {
                RGA.OnPveFightEnd(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_beltBonusReward, bPlayerWon, m_fightQuit, GameManager.Instance.m_fightTime, Gacha.GetFightRewardShards(eGameMode.STORY_MODE, (eDifficulty)_CompletedDifficultyIndex), _CompletedFightNodeIndex, _CompletedFightEpisodeIndex, _CompletedFightSeasonIndex, _CompletedDifficultyIndex, _goldBalanceBefore, _cashBalanceBefore);
            }
        }

        // The tutorial is completed only after the result handling, so the analytics above still
        // read the active tutorial step.
        TutorialManager.Instance.CompleteTutorial();

        GameManager.Instance.QuestManager.UpdateProgressForAllQuestsAtFightEndOnPBServer();

        // A delayed progression save passes true for both arguments; an immediate save passes
        // false for both.
        if (savingDelayed)
        {
            GameManager.Instance.MySaveData.Save(true, true);
        }
        else
        {
            GameManager.Instance.MySaveData.Save(false, false);
        }
        DebugUI.Instance.ClearLogs();
        RGA.UpdateMatchCountStats();
        GameManager.Instance.AchivementManager.ReportProgressAtGameEnd();
        // Pending notifications are shown last, after the save.
        PanelNotification.ShowPendingNotifications();
    }

    /// <summary>
    /// Sends the event fight-end analytics from the fields OnGameEnd stored, so it must run after
    /// OnGameEnd has filled them. For coop events it also reports whether the node is a coop node
    /// and the damage the active opponent took in the fight; otherwise it passes false, false and
    /// -1.
    /// </summary>
    public void SendPvEEventFightEndRGA()
    {
        if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.pveModeObjective == ePvEEventMode.COOP)
        {
            RGA.OnEventsFightEnd(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_beltBonusReward, bPlayerWonForRGA, m_fightQuit, GameManager.Instance.m_fightTime, Gacha.GetFightRewardShards(GameManager.Instance.CurrentMode, (eDifficulty)_CompletedDifficultyIndex), _CompletedFightNodeIndex, _CompletedDifficultyIndex, _goldBalanceBefore, _cashBalanceBefore, true, (GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE && true), GameManager.Instance.MyTagManager.OpponentTagTeam.GetActiveTagPlayer().HealthMgr.DamageInFight);
        }
        else
        {
            RGA.OnEventsFightEnd(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_beltBonusReward, bPlayerWonForRGA, m_fightQuit, GameManager.Instance.m_fightTime, Gacha.GetFightRewardShards(GameManager.Instance.CurrentMode, (eDifficulty)_CompletedDifficultyIndex), _CompletedFightNodeIndex, _CompletedDifficultyIndex, _goldBalanceBefore, _cashBalanceBefore, false, false, -1f);
        }
    }

    /// <summary>
    /// Applies a PvP result by versus mode. On a win, 1v1 processes rewards, adds points and
    /// shards, and sends session and season data; tag does the same per league, but only for
    /// session-based leagues; rivals grant the preset shards and advance rival progression. On a
    /// loss, streaks are reset and loss counts rise. Total respect points are recalculated after
    /// any win.
    /// </summary>
    void OnPVPEventGameEnd(bool playerWon)
    {
        if (playerWon)
        {
            if (PanelMenuVersus.Mode == eVersusMode.SINGLE)
            {
                // ModeProgress, ModeShards and ModePoints are static fields on PanelMenuVersus
                // written by this handler.
                PanelMenuVersus.ModeProgress = true;
                GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.Proceess1v1FightReward();
                GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.WinCount_1v1++;
                int pointsEarned = GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.CalculatePvP1v1RewardPoints();
                int shardsEarned = GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.CalculatePvP1v1ShardsRewardPoints();
                GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.IncrementWinStreak_1v1();
                PanelMenuVersus.ModeShards = shardsEarned;
                PanelMenuVersus.ModePoints = pointsEarned;
                // Points are added to the 1v1 respect total and shards to the inventory before the
                // session data is sent.
                GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_1v1 += pointsEarned;
                GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.AddGachaShards(GachaType.VERSUS_SHARDS, shardsEarned);

                GameManager.Instance.ProgressionData.PvPProgressionData.SendSessionData(GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData, "PvP_1v1", BriviTecMultiplayer.RG_Result_Type.Win, pointsEarned);
                //update on server 
                GameManager.Instance.ProgressionData.PvPProgressionData.UpdateSeasonsEvent(pointsEarned, "1vs1", false);
                // Progression receives one ten-thousandth per point earned. For example, 250
                // points pass 0.025.
                GameManager.Instance.UpdateProgression(eItemCategory.MAX, 0, 0.0001f * pointsEarned);
                // The external conversion tracker is called only when it is enabled.
                if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
                    RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.GACHA_SHARDS, (int)GachaType.VERSUS_SHARDS), shardsEarned, "REWARD_PVP");

                //RGA_Rewards
                RGA.OnPVP_FightRewards(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward.ItemList);
                RGA.OnPVP_FightEnd(true, GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, pointsEarned, shardsEarned, GachaType.VERSUS_SHARDS);
            }
            else if (PanelMenuVersus.Mode == eVersusMode.TAG)
            {
                // A tag win needs a current event, and rewards are applied only for session-based
                // leagues. In any other league a win here only sets ModeProgress.
                if (GameManager.Instance.EventManager.CurrentEvent != null)
                {
                    PanelMenuVersus.ModeProgress = true;
                    if (GameManager.Instance.CurrentEvent.league.bIsSessionBased)
                    {
                        PanelMenuVersus.ModeProgress = true;
                        // Sponsored events skip reward processing and the season update, but they
                        // still count the win and grant points and shards.
                        if (!GameManager.Instance.CurrentEvent.IsSponsored)
                        {
                            GameManager.Instance.EventManager.CurrentEvent.PvPTagModeData.ProceessTagFightReward();
                        }
                        GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.WinCount_Tag++;
                        GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.IncrementWinCount(GameManager.Instance.EventManager.CurrentEvent.league.id, GameManager.Instance.EventManager.CurrentEvent.mode);
                        int pointsEarned = GameManager.Instance.EventManager.CurrentEvent.PvPTagModeData.CalculatePvPTagRewardPoints();
                        int shardsEarned = GameManager.Instance.EventManager.CurrentEvent.PvPTagModeData.CalculatePvPTagShardsRewardPoints();
                        GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.IncrementWinStreak_Tag();
                        GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.IncrementWinsteak(GameManager.Instance.EventManager.CurrentEvent.league.id, GameManager.Instance.EventManager.CurrentEvent.mode);
                        GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_Tag += pointsEarned;

                        // Event-specific stats are keyed by league id and mode, alongside the
                        // global tag stats.
                        GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.AddRespectPoint(GameManager.Instance.EventManager.CurrentEvent.league.id, GameManager.Instance.EventManager.CurrentEvent.mode, pointsEarned); 

                        PanelMenuVersus.ModeShards = shardsEarned;
                        PanelMenuVersus.ModePoints = pointsEarned;
                        GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.AddGachaShards(GachaType.VERSUS_SHARDS, shardsEarned);
                        if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
                            RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.GACHA_SHARDS, (int)GachaType.VERSUS_SHARDS), shardsEarned, "REWARD_PVP");

                        GameManager.Instance.ProgressionData.PvPProgressionData.SendSessionData(GameManager.Instance.EventManager.CurrentEvent.PvPTagModeData.OpponentData, GameManager.Instance.EventManager.CurrentEvent, "PvP_Tag", BriviTecMultiplayer.RG_Result_Type.Win, pointsEarned);
                        GameManager.Instance.CurrentEvent.SaveProgress(null);
                        //update on server 
                        if (!GameManager.Instance.CurrentEvent.IsSponsored)
                        {
                            GameManager.Instance.ProgressionData.PvPProgressionData.UpdateSeasonsEvent(pointsEarned, "Tag_" + GameManager.Instance.EventManager.CurrentEvent.league.id, GameManager.Instance.EventManager.CurrentEvent.IsTeamSelect);
                        }

                        //RGA_Rewards
                        RGA.OnPVP_FightRewards(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward.ItemList, true, GameManager.Instance.CurrentEvent.league.id);
                        RGA.OnPVP_FightEnd(true, GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, pointsEarned, shardsEarned, GachaType.VERSUS_SHARDS, true, GameManager.Instance.CurrentEvent.league.id);
                        GameManager.Instance.UpdateProgression(eItemCategory.MAX, 0, 0.0001f * pointsEarned);
                    }
                }
            }
            else if (PanelMenuVersus.Mode == eVersusMode.RIVALS)
            {
                // Rivals grant whatever shard count PanelMenuVersus.ModeShards already holds;
                // nothing in this method computes it.
                GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.AddGachaShards(GachaType.VERSUS_SHARDS, PanelMenuVersus.ModeShards);
                if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
                    RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.GACHA_SHARDS, (int)GachaType.VERSUS_SHARDS), PanelMenuVersus.ModeShards, "REWARD_PVP");

                bool isPanelRewardShow = GameManager.Instance.ProgressionData.PvPRivalData.HandlePvpRivalsProgression();

                CharacterDetails CharPlayer = GameManager.Instance.MyTagManager.GetActivePlayerControlScript().MyHealthManager.MyCharDetailsRef;
                CharacterDetails CharOpponent = GameManager.Instance.MyTagManager.GetActiveOpponentControlScript().MyHealthManager.MyCharDetailsRef;
                RGA.OnRivalDefeated();
                RGA.OnRivalFightRewards(GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward.ItemList);
                RGA.OnRivalFightEnd(CharPlayer, CharOpponent, true, GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_reward, PanelMenuVersus.ModeShards, GachaType.VERSUS_SHARDS);

                // The revenge session stays on only if it was on and the reward panel was not
                // shown. For example, on with the panel shown turns it off, and on without the
                // panel keeps it on.
                GameManager.Instance.ProgressionData.PvPRivalData.IsRevengeSessionOn = GameManager.Instance.ProgressionData.PvPRivalData.IsRevengeSessionOn && !isPanelRewardShow;
            }
            else if (m_DebugLogs)
            {
                Debug.Log("Something is wrong mode = " + PanelMenuVersus.Mode);
            }
            GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.CalculateAllModeTotalRespectPoints();
        }
        else
        {
            // On a loss, 1v1 and tag reset the streak and count the loss; rivals only send
            // analytics.
            if (PanelMenuVersus.Mode == eVersusMode.SINGLE)
            {
                GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.ResetWinStreak_1v1();
                GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.LoseCount_1v1++;
                RGA.OnPVP_FightEnd(false, null, 0, 0, GachaType.MAX);
            }
            else if (PanelMenuVersus.Mode == eVersusMode.TAG)
            {
                // A tag loss is recorded only when there is a current event.
                if (GameManager.Instance.EventManager.CurrentEvent != null)
                {
                    GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.ResetWinStreak_Tag();
                    GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.ResetWinStreak(GameManager.Instance.EventManager.CurrentEvent.league.id, GameManager.Instance.EventManager.CurrentEvent.mode);
                    GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.LoseCount_Tag++;
                    GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.IncrementLoseCount(GameManager.Instance.EventManager.CurrentEvent.league.id, GameManager.Instance.EventManager.CurrentEvent.mode);

                    RGA.OnPVP_FightEnd(false, null, 0, 0, GachaType.MAX, true, GameManager.Instance.EventManager.CurrentEvent.league.id);
                }
            }
            else if (PanelMenuVersus.Mode == eVersusMode.RIVALS)
            {
                CharacterDetails CharPlayer = GameManager.Instance.MyTagManager.GetActivePlayerControlScript().MyHealthManager.MyCharDetailsRef;
                CharacterDetails CharOpponent = GameManager.Instance.MyTagManager.GetActiveOpponentControlScript().MyHealthManager.MyCharDetailsRef;
                RGA.OnRivalFightEnd(CharPlayer, CharOpponent, false, null, 0, GachaType.MAX);
            }
        }
    }

    /// <summary>
    /// Sets the big screen mat.
    /// </summary>
    void SetBigScreenMat()
    {
        // Loads one material per team member from Resources under 21_BigScreen/, named by the
        // character enum, and assigns an instantiated copy to the arena screens. Slots 0 to 2
        // exist per team, so members beyond the third get no slot. For example, a 2v3 match fills
        // P1_0, P1_1 and P2_0 through P2_2.
        if (UFE.MyLevelManager.m_arenaManager != null)
        {
            int p1Size = GameManager.Instance.MyTagManager.GetPlayerTeamSize();
            UFE.MyLevelManager.m_arenaManager.ScreenMatP1_0 = Instantiate(Resources.Load("21_BigScreen/" + GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList[0].CharacterDetails.CharNameEnum)) as Material;
            if (p1Size > 1)
            {
                UFE.MyLevelManager.m_arenaManager.ScreenMatP1_1 = Instantiate(Resources.Load("21_BigScreen/" + GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList[1].CharacterDetails.CharNameEnum)) as Material;
            }
            if (p1Size > 2)
            {
                UFE.MyLevelManager.m_arenaManager.ScreenMatP1_2 = Instantiate(Resources.Load("21_BigScreen/" + GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList[2].CharacterDetails.CharNameEnum)) as Material;
            }
            int p2Size = GameManager.Instance.MyTagManager.GetOpponentTeamSize();
            UFE.MyLevelManager.m_arenaManager.ScreenMatP2_0 = Instantiate(Resources.Load("21_BigScreen/" + GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList[0].CharacterDetails.CharNameEnum)) as Material;
            if (p2Size > 1)
            {
                UFE.MyLevelManager.m_arenaManager.ScreenMatP2_1 = Instantiate(Resources.Load("21_BigScreen/" + GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList[1].CharacterDetails.CharNameEnum)) as Material;
            }
            if (p2Size > 2)
            {
                UFE.MyLevelManager.m_arenaManager.ScreenMatP2_2 = Instantiate(Resources.Load("21_BigScreen/" + GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList[2].CharacterDetails.CharNameEnum)) as Material;
            }
        }
    }

    /// <summary>
    /// This functionw will be called when a round ends.
    /// </summary>
    /// <description>
    /// This function will be called when when one of the characters reaches their number of wins or the match ends.
    /// </description>
    /// <param name="winner">The player who won the round.</param>
    /// <param name="loser">The player who lost the round.</param>
    private void OnRoundEnds(UFECharacterInfo winner, UFECharacterInfo loser)
    {
        // Internet monitoring starts at round end when in-game checks are off; OnRoundBegins stops
        // it again under the same condition.
        if (!GameManager.Instance.CheckInternetInGame)
        {
            RGInternetConnectionUtil.StartMonitoringInternetConnection();
        }
        // The rest of the round-end handling runs in a coroutine so it can wait for the network.
        StartCoroutine(DelayedRoundEndForNetworkCheck(winner, loser));
    }

    /// <summary>
    /// When the fight-end network check is on and the current story season index is above 0, audio
    /// pauses and the coroutine yields every frame until the network returns, showing one retry
    /// popup. It then records the result, plays the end music and sound, starts DelayedRoundEnds
    /// and may play match-end voice lines.
    /// </summary>
    IEnumerator DelayedRoundEndForNetworkCheck(UFECharacterInfo winner, UFECharacterInfo loser)
    {
        if (GameManager.Instance.CheckInternetOnFightEnd)
        {
            if(GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentSeasonIndex>0)
            {
                if (AudioManager.Instance != null)
                    AudioManager.Instance.PauseAudio(true);
                while (!GameManager.Instance.IsNetworkAvailable)
                {
                    if (networkErrorPopup == null)
                    {
                        // The popup is created once and kept in networkErrorPopup. Its retry
                        // button closes it only when the network is back, and this loop ends on
                        // its own once the network is available.
                        networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "Offline", OnPopupNetworkError);
                        networkErrorPopup.restrictBackbutton = true;
                        networkErrorPopup.ShowPopup(ScriptLocalization.Get("k_POP_NETWORK_HEADER"), ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), ScriptLocalization.Get("k_BUTTON_RETRY"), false);
                        if (AudioManager.Instance != null)
                            AudioManager.Instance.PauseAudio(true);
                    }
                    yield return null; // wait until network is on again
                }
                if (AudioManager.Instance != null)
                    AudioManager.Instance.PauseAudio(false);
            }
        }

        float minWonRound = Mathf.Ceil(UFE.config.roundOptions.totalRounds / 2);
        bool gameEnded = (winner.currentLifePoints <= 0 || loser.currentLifePoints <= 0 || UFE.config.currentRound == UFE.config.roundOptions.totalRounds);

        // Marking the fight as ended stops the lack-of-action commentary and prevents
        // OnApplicationPause from pausing.
        m_fightEnded = true;
        m_winner = winner;
        m_loser = loser;

        if (AudioManager.Instance != null)
        {
            // Win music starts half a second later through Invoke by name; lose music starts at
            // once.
            bool playerWon = (winner == UFE.GetPlayer1());
            if (playerWon)
            {

                Invoke("WinMusic", 0.5f);
            }
            else
            {
                AudioManager.Instance.PlayMusic(0, matchLoseMusicIdentifier, true);
            }
            AudioManager.Instance.FadeAudio(eAudioSource.AMBIENT, 1);
            AudioManager.Instance.PlayAudio(eAudioSource.UI, matchEndSFXIdentifier);
        }

        // A quit skips the winner animation wait; otherwise DelayedRoundEnds waits the configured
        // duration. It is started by name, so it can only be stopped by that name.
        if (m_fightQuit)
        {
            StartCoroutine("DelayedRoundEnds", 0);
        }
        else
        {
            StartCoroutine("DelayedRoundEnds", UFE.config.m_winnerAnimDuration);
        }

        // Each configured voice line rolls independently and plays when soundProbability is at
        // least a roll from 0 to 99. For example, a probability of 30 plays on rolls 0 to 30,
        // which is 31 of the 100 values.
        foreach (SoundEffect effect in UFE.config.MatchEndVOEffects)
        {
            eAudioSource audioSource = effect.m_audioSource;

            if (effect.soundProbability >= UnityEngine.Random.Range(0, 100))
            {
                // Half the time the key gets a prefix from player 1's gender; otherwise it keeps
                // the generic prefix. The prefix is joined to the sound key.
                string sex = "G_";
                if (UnityEngine.Random.Range(0, 100) < 50)
                    sex = UFE.GetPlayer1ControlsScript().CharacterDetailsRef.m_IsMale ? "M_" : "F_";

                // Overriding is allowed only when the effect can override and its own second roll
                // passes.
                AudioManager.Instance.PlayVO(audioSource, sex + effect.soundKey, false, effect.overrideProbability >= UnityEngine.Random.Range(0, 100) && effect.canOverride);
                // A positive duration fades the voice line after that many seconds.
                if (effect.soundDuration > 0)
                    AudioManager.Instance.FadeVO(audioSource, effect.soundDuration);
            }
        }
    }

    void WinMusic()
    {
        AudioManager.Instance.PlayMusic(0, matchWinMusicIdentifier, true);
    }

    /// <summary>
    /// True while DelayedRoundEnds runs. The server callbacks act only while it is set, and each
    /// round start clears it.
    /// </summary>
    bool bFightEnded;
    /// <summary>
    /// In coop event fights, this first requests the fight leaderboard and waits up to about 10 s
    /// for a reply. It then switches the UI to ENDGAME, waits the given time and fires the game-end
    /// event. For coop fights it then waits up to about 60 s for a server response before showing
    /// the results screen or the defeated popup.
    /// </summary>
    IEnumerator DelayedRoundEnds(float time)
    {
        bFightEnded = true;
        if (GameManager.Instance.IsNetworkAvailable)
        {
            if (GameManager.Instance.CurrentAllianceEvent != null)
            {
                // A fight counts as coop when it is a PvE event with coop in events or an alliance
                // event with coop in alliance; the same test appears again after the game-end
                // event.
                if ((GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && GameManager.Instance.CurrentAllianceEvent.IsCoopEventInEvents) || ((GameManager.Instance.CurrentMode == eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentAllianceEvent.IsCoopEventInAlliance)))
                {
                    if (GameManager.Instance.CurrentAllianceEvent.league.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
                    {
                        if (GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
                        {
                            Debug.LogError("###COOP Getleaderboard call for lb_id = " + GameManager.Instance.CurrentAllianceEvent.fight_lb_id);
                            // Cleared before the request, so only a reply or failure that arrives
                            // after this point ends the wait.
                            bGetLeaderboardAtFightEndResponseReceived = false;
                            GameManager.Instance.EventManager.GetLeaderboards(GameManager.Instance.CurrentAllianceEvent, GameManager.Instance.CurrentAllianceEvent.fight_lb_id);
                            long getLeaberboardTimeStamp = GameManager.TimeInSeconds;
                            // Checked once a second against whole-second timestamps, so without a
                            // reply the wait ends roughly 10 seconds after the request.
                            while (!bGetLeaderboardAtFightEndResponseReceived && ((GameManager.TimeInSeconds - getLeaberboardTimeStamp) < 10)) //diff = 10 seconds
                            {
                                yield return new WaitForSeconds(1f);
                            }
                        }
                    }
                }
            }
        }

        // Invoked without a null check, so at least one handler must be attached; Awake attaches
        // one.
        UIManager.OnGameUITransitionEvent(UIManager.GameState.ENDGAME);

        // Winner animation time before the game-end event; it is 0 when the fight was quit.
        yield return new WaitForSeconds(time);
        // OnGameEnd is subscribed to UFE.OnGameEnds. For PvE events it resets
        // bReceivedServerResponse and bUserTargetMismatch, which the wait below reads.
        UFE.FireGameEnds(m_winner, m_loser);

        // Once the first upgrade tutorial is complete, each finished fight advances the rate-us
        // counter.
        if(GameManager.Instance.ProgressionData != null && GameManager.Instance.ProgressionData.TutorialData != null && GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1))
            GameManager.Instance.RateUsManager.PopupShowAfterTutorialFightCounter++;

        // A network popup left over from the round-end check is closed here.
        if (networkErrorPopup != null)
        {
            networkErrorPopup.ClosePopup(true);
        }
        if (GameManager.Instance.IsNetworkAvailable)
        {
            if (GameManager.Instance.CurrentAllianceEvent != null)
            {
                if ((GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && GameManager.Instance.CurrentAllianceEvent.IsCoopEventInEvents) || ((GameManager.Instance.CurrentMode == eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentAllianceEvent.IsCoopEventInAlliance)))
                {

                    if (GameManager.Instance.CurrentAllianceEvent.league.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
                    {
                        // The wait happens when player 1 won or when the fight is on a coop node.
                        if (m_winner.playerNum == 1 || GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
                        {
                            long serverResponseTimestamp = GameManager.TimeInSeconds;
                            if (PanelConnecting.OnDisplayConnectEvent != null)
                                PanelConnecting.OnDisplayConnectEvent(ScriptLocalization.Get("k_CONNECT_STATS"));
                            // The wait ends on a server response, on a target mismatch, or after
                            // roughly 60 s; the connecting panel shows in the meantime.
                            while (!bReceivedServerResponse && !bUserTargetMismatch && ((GameManager.TimeInSeconds - serverResponseTimestamp) < 60)) //diff = 60 seconds
                            {
                                yield return new WaitForSeconds(1f);
                            }
                            serverResponseTimestamp = 0;
                        }
                    }
                }
            }
        }
        // The connecting panel is hidden on every path, including those where it was never shown.
        if (PanelConnecting.OnHideConnectEvent != null)
            PanelConnecting.OnHideConnectEvent();
        // A target mismatch replaces the results screen with the defeated popup, whose button
        // returns to the menu.
        if (bUserTargetMismatch)
        {
            ShowUGEDefeatedPopup();
        }
        else
        {
            UIManager.OnGameUITransitionEvent(UIManager.GameState.RESULTS);
        }
        bFightEnded = false;
    }

    /// <summary>
    /// This function will be triggered when a round begins.
    /// </summary>
    /// <param name="i">The number of the round.</param>
    private void OnRoundBegins(int i)
    {
        // Each round start clears the fight-end flag, stops round-end internet monitoring when
        // in-game checks are off, holds the AI and freezes camera fixed updates for the intro. It
        // also starts the crowd ambience and logs the mode's fight-start event.
        bFightEnded = false;
        if (!GameManager.Instance.CheckInternetInGame)
        {
            RGInternetConnectionUtil.StopMonitoringInternetConnection();
        }
        (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).EnableDisableAIDecision(false);
        // Camera fixed updates stay off until DelayedRoundBegins resets the camera after the bell.
        PanelGameInput.ControlScript.cameraScript.disableFixedUpdate = true;
        AudioManager.Instance.PlayAudio(eAudioSource.AMBIENT, crowdLoopSFXIdentifier, true);
        AudioManager.Instance.FadeInAudio(eAudioSource.AMBIENT, 0.5f);
        switch (GameManager.Instance.CurrentMode)
        {
            case eGameMode.STORY_MODE:
                if (GameManager.Instance.StoryModeMgr.IsExtendedStory())
                {
                    RGA.OnSpveFightStart_EXT();
                }
                else
                {
                    RGA.OnPveFightStart();
                }
                break;
            case eGameMode.PVE_EVENT:
                RGA.OnEventsFightStart();
                break;
            case eGameMode.PVP_EVENT:
                if (PanelMenuVersus.Mode == eVersusMode.SINGLE)
                {
                    RGA.OnPVP_FightStart();
                }
                else if (PanelMenuVersus.Mode == eVersusMode.TAG)
                {
                    RGA.OnPVP_FightStart(true, GameManager.Instance.CurrentEvent != null ? GameManager.Instance.CurrentEvent.league.id : string.Empty);
                }
                break;
            case eGameMode.PVP_RIVAL:
                RGA.OnRivalFightStart();
                break;
        }
        // Stopping by name first means only one intro sequence runs if rounds begin back to back.
        StopCoroutine("DelayedRoundBegins");
        StartCoroutine("DelayedRoundBegins");
    }

    //intro animation code and other stuff
    IEnumerator DelayedRoundBegins()
    {

        // Runs the intro: idle camera and overlay clips, a wait for the arena load, the intro
        // clips, a 3-2-1 count on the big screen, input enable, the bell and start voice, and
        // finally the AI release after the AI's idle time.
        bFightEnded = false;

        // A match gets the title intro when the fight type has a title, the first opponent has
        // stat overrides, the match is ELIMINATION or HIAC, or the show type is beyond
        // FREE_AGENTS. HIAC uses the cage-top clips and enables the cage modifier for player 1.
        bool isSpecialMatch = FightBase.GetFightTitle(GameManager.Instance.CurrentFight.CurrentFightType)
            || GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList[0].CharacterDetails.StatOverrideValid || GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.ELIMINATION || GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.HIAC || GameManager.Instance.CurrentEpisode.m_showType > eShowType.FREE_AGENTS;

        if (!m_cameraAnim.enabled)
        {
            m_cameraAnim.enabled = true;
        }

        if (isSpecialMatch)
        {
            if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.HIAC)
            {
                m_cameraAnim.Play("ArenaIntroIdleCageTop");
                m_motionGraphicsAnim.Play("IdleGameCageTop");
                SetModifierAtStart(eModifierState.ENABLE, eModifierTypes.HellInTheCellCage, UFE.GetPlayer1ControlsScript());
            }
            else
            {
                m_cameraAnim.Play("ArenaIntroIdleTitle");
                m_motionGraphicsAnim.Play("IdleGameTitle");
            }

        }
        else
        {
            m_cameraAnim.Play("ArenaIntroIdle");
            m_motionGraphicsAnim.Play("IdleGame");
        }

        // Holds the countdown until RemoveLoadingAfterDelay marks the game as loaded.
        while (!m_isGameLoaded)
            yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.2f);

        // Input stays off through the countdown.
        EnableInput(false);

        SetBigScreenMat();

        if (isSpecialMatch)
        {
            if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.HIAC)
            {
                m_cameraAnim.Play("ArenaIntroCageTop");
                m_motionGraphicsAnim.Play("ExitGameCageTop");
            }
            else
            {
                m_cameraAnim.Play("ArenaIntroTitle");
                m_motionGraphicsAnim.Play("ExitGameTitle");
            }

            UFE.MyLevelManager.m_arenaManager.PlayModifierIntro();
            // Title intros wait 2 s after the intro clip before the count starts; normal intros
            // wait 0.35 s.
            yield return new WaitForSeconds(2);
        }
        else
        {
            m_cameraAnim.Play("ArenaIntro");
            m_motionGraphicsAnim.Play("ExitGame");
            yield return new WaitForSeconds(0.35f);
        }

        if (ArenaManager.OnSetSPMomentEvent != null)
            ArenaManager.OnSetSPMomentEvent(false, eCardTier.NONE);

        yield return new WaitForSeconds(0.35f);

        // The count shows 3, 2 and 1 at 0.65 s steps. For a normal intro, 0.35 + 0.35 s pass
        // before the 3 and then 0.65 s before each of 2, 1 and the begin text, about 2.65 s after
        // the intro clip starts.
        if (ArenaManager.OnSetBigScreenCountEvent != null)
        {
            ArenaManager.OnSetBigScreenCountEvent(3);
        }

        yield return new WaitForSeconds(0.65f);
        ControlsScript player = UFE.GetPlayer1ControlsScript();
        ControlsScript opponent = UFE.GetPlayer2ControlsScript();

        if (ArenaManager.OnSetBigScreenCountEvent != null)
        {
            ArenaManager.OnSetBigScreenCountEvent(2);
        }

        yield return new WaitForSeconds(0.65f);

        if (ArenaManager.OnSetBigScreenCountEvent != null)
        {
            ArenaManager.OnSetBigScreenCountEvent(1);
        }

        yield return new WaitForSeconds(0.65f);

        // The first and third gameplay tutorials leave input disabled at this point.
        if (TutorialManager.Tutorial != eTutorial.GAMEPLAY_1 && TutorialManager.Tutorial != eTutorial.GAMEPLAY_3)
        {
            EnableInput(true);
        }
        m_fightStarted = true;

        if (ArenaManager.OnSetBigScreenTextEvent != null)
        {
            ArenaManager.OnSetBigScreenTextEvent(ScriptLocalization.Get("k_BEGIN"), Color.white, 0, 0.65f);
            ArenaManager.OnAnimateModifierEvent("BriefcaseIdle");
        }

        UIManager.OnGameUITransitionEvent(UIManager.GameState.FIGHT);

        AudioManager.Instance.PlayAudio(eAudioSource.ENVIRONMENT, "Bell", false);

        if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.NoDQ)
        {
            AudioManager.Instance.PlayVO("Match Start No DQ");
        }
        else
        {
            AudioManager.Instance.PlayVO("Match Start");
        }

        // Camera animation and overlay are turned off, then ResetCam runs and camera fixed updates
        // are re-enabled.
        m_cameraAnim.enabled = false;
        m_motionGraphicsAnim.gameObject.SetActive(false);
        //spawn stem light
        m_arenaManager.AttachCharacterLight();

        PanelGameInput.ControlScript.cameraScript.ResetCam();
        PanelGameInput.ControlScript.cameraScript.disableFixedUpdate = false;
        // With in-game checks or an active tutorial, a missing network pauses the game right after
        // the bell.
        if (GameManager.Instance.CheckInternetInGame || TutorialManager.Active)
        {
            if (!GameManager.Instance.IsNetworkAvailable)
            {
                PauseInGame();
            }
        }
        // The AI is released by name after the delay the AI itself reports; that call also sets
        // Started and the fight start time.
        Invoke("EnableAIAfter321Fight", (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).getIdleTimeAfterStart());
        // Energy systems and abilities are told the countdown is over; the opponent's abilities
        // are checked before the player's.
        m_playerEnergySystem.set321FightComplete(true);
        m_opponentEnergySystem.set321FightComplete(true);
        opponent.checkAbilityStart();
        player.checkAbilityStart();

        opponent.setPinAbilityVariables();
        player.setPinAbilityVariables();

        // Alliance events also request the ranked leaderboard at round start.
        if (GameManager.Instance.CurrentMode==eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentAllianceEvent != null) {
            GameManager.Instance.EventManager.GetLeaderboards(GameManager.Instance.CurrentAllianceEvent, GameManager.Instance.CurrentAllianceEvent.ranked_lb_id);
        }
    }

    /// <summary>
    /// Pauses only during gameplay while the UI is in the FIGHT or EVENT state; otherwise it does
    /// nothing.
    /// </summary>
    public void PauseInGame()
    {
        if (GameManager.State == eGameState.GAME)
        {
            if (UIManager.StateGame == UIManager.GameState.FIGHT || UIManager.StateGame == UIManager.GameState.EVENT)
            {
                UIManager.OnGameUITransitionEvent(UIManager.GameState.PAUSE);
                UFE.PauseGame(true);
            }
        }
    }

    /// <summary>
    /// Invoked by name from DelayedRoundBegins. It releases the AI, marks Started and stores the
    /// realtime start that OnGameEnd subtracts from.
    /// </summary>
    void EnableAIAfter321Fight()
    {
        (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).EnableDisableAIDecision(true);
        _started = true;
        GameManager.Instance.m_fightTime = Time.realtimeSinceStartup;
        Debug.Log("FightTime : Start Fight = " + GameManager.Instance.m_fightTime);
    }

    /// <summary>
    /// Enables the input.
    /// </summary>
    /// <param name="enable"></param>
    void EnableInput(bool enable)
    {
        // All eight input groups are toggled together: attacks, swipes, block, charge, both
        // movement directions, specials and taunt. Passing false disables every one.
        UFE.MyLevelManager.InputHandler.m_disableTapAttacks = !enable;
        UFE.MyLevelManager.InputHandler.m_disableSwipeAttacks = !enable;
        UFE.MyLevelManager.InputHandler.m_disableBlock = !enable;
        UFE.MyLevelManager.InputHandler.m_disableCharge = !enable;
        UFE.MyLevelManager.InputHandler.m_disableFwd = !enable;
        UFE.MyLevelManager.InputHandler.m_disableBck = !enable;
        UFE.MyLevelManager.InputHandler.m_disableSpecialAttacks = !enable;
        UFE.MyLevelManager.InputHandler.m_disableTaunt = !enable;
    }

    /// <summary>
    /// Raises the game-begin event again; every tag-out kill path calls this after swapping
    /// characters.
    /// </summary>
    public void OnTagRefresh()
    {
        UFE.FireGameBegins();
    }

    /// <summary>
    /// AI to sleep , wait
    /// </summary>
    /// <returns></returns>
    public IEnumerator DelayAIForAWhile(float a_duration)
    {
        (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).EnableDisableAIDecision(false);
        // Turns AI decisions off for the given seconds and then back on. It must be started as a
        // coroutine, and it re-enables the AI at the end whatever changed in the meantime.
        yield return new WaitForSeconds(a_duration);
        (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).EnableDisableAIDecision(true);
    }

    /// <summary>
    /// Monitor Idle Characters
    /// </summary>
    void CheckIsInIdle()
    {
        // When both fighters are idle and the fight has not ended, the lack-of-action check is
        // rescheduled for idleTimer seconds. Cancelling first keeps a single pending call, so each
        // new idle report restarts the timer.
        if (UFE.GetPlayer1ControlsScript() != null & UFE.GetPlayer2ControlsScript() != null && UFE.GetPlayer1ControlsScript().m_isInIdle && UFE.GetPlayer2ControlsScript().m_isInIdle && !m_fightEnded)
        {
            CancelInvoke("SetCommentaryforLackOfAction");
            Invoke("SetCommentaryforLackOfAction", UFE.config.roundOptions.idleTimer);
        }
    }

    void SetCommentaryforLackOfAction()
    {
        // Re-checks idleness, then rolls each configured voice line in turn. The first line that
        // plays with a positive duration, or with a clip found playing on its source, schedules
        // CheckIsInIdle after that time and ends the method.
        if (UFE.GetPlayer1ControlsScript() != null & UFE.GetPlayer2ControlsScript() != null && UFE.GetPlayer1ControlsScript().m_isInIdle && UFE.GetPlayer2ControlsScript().m_isInIdle && !m_fightEnded)
        {
            foreach (SoundEffect effect in UFE.config.LackOfActionVOEffects)
            {
                eAudioSource audioSource = effect.m_audioSource;

                if (effect.soundProbability >= UnityEngine.Random.Range(0, 100))
                {
                    string sex = "G_";
                    if (UnityEngine.Random.Range(0, 100) < 50)
                        sex = UFE.GetPlayer1ControlsScript().CharacterDetailsRef.m_IsMale ? "M_" : "F_";

                    AudioManager.Instance.PlayVO(audioSource, sex + effect.soundKey, false, effect.overrideProbability >= UnityEngine.Random.Range(0, 100) && effect.canOverride);
                    if (effect.soundDuration > 0)
                    {
                        AudioManager.Instance.FadeVO(audioSource, effect.soundDuration);
                        Invoke("CheckIsInIdle", effect.soundDuration);
                        return;
                    }
                    else if (AudioManager.Instance.GetPlayingClip(audioSource) != null)
                    {
                        // Without a set duration, the wait uses the length of the clip currently
                        // playing on that source.
                        Invoke("CheckIsInIdle", AudioManager.Instance.GetPlayingClip(audioSource).length);
                        return;
                    }
                }
            }


            // Reached when no played line gave a wait time, so the idle timer is simply restarted.
            CheckIsInIdle();
        }
        return;
    }

    private void OnSubmissionActive(PanelGameQTEMatch submissionInfo)
    {
        submissionQTE = submissionInfo;
    }

    #region RGA
    /// <summary>
    /// Result data stored by OnGameEnd for analytics. SendPvEEventFightEndRGA reads these fields
    /// later, so they outlive that call.
    /// </summary>
    int _CompletedFightNodeIndex = -1;
    int _CompletedFightSeasonIndex = -1;
    int _CompletedFightEpisodeIndex = -1;
    long _goldBalanceBefore;
    long _cashBalanceBefore;
    int _CompletedDifficultyIndex;
    /// <summary>
    /// Set only in the PvE event branch of OnGameEnd.
    /// </summary>
    private bool bPlayerWonForRGA;
    /// <summary>
    /// Node and difficulty of the fight just played, set by OnGameEnd in story, PvE and alliance
    /// modes before SaveOpponentHealth uses them as keys. Rival fights keep earlier values, which
    /// their save path does not read.
    /// </summary>
    int currentNodeIndex;
    int currentDiffIndex;
    #endregion

    /// <summary>
    /// Copies each player team member's end health into the matching unlocked slot of the current
    /// team, matched by character key. Nodes without a fight and surprise fights are skipped.
    /// </summary>
    public void SavePlayerHealth(bool bPlayerWon)
    {
        if( !EpisodeNode.GetNodeFight(GameManager.Instance.CurrentEpisodeNode.m_nodeType) || GameManager.Instance.CurrentFight.CurrentFightType == eFightType.FIGHT_SURPRISE)
        {
            return;
        }

        int playerSize = GameManager.Instance.MyTagManager.GetPlayerTeamSize();
        if (playerSize<=0 || GameManager.Instance.MyTagManager.PlayerTagTeam == null)
        {
            Debug.LogError("Unable to save SavePlayerHealth " + playerSize);
            return;
        }

        List<TagPlayer> pL = GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList;

        for (int index = 0; index < pL.Count; index++)
        {
            for (int i = 0; i < GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count; i++)
            {
                if (GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].GetCharacter() != null && GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].IsUnlocked())
                {
                    if (pL[index].CharacterDetails.GetCharacterKey() == GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].GetCharacter().GetCharacterKey())
                    {
                        if (pL[index].HealthMgr != null)
                        {
                            float health = pL[index].HealthMgr.CurrentHealth <= 0 ? 0 : pL[index].HealthMgr.CurrentHealth;
                            if (m_DebugLogs)
                            {
                                Debug.Log("index = " + index + " | count = " + pL.Count);
                            }

                            if (pL[index].HealthMgr.MyCharDetailsRef != null)
                            {
                                if (m_DebugLogs)
                                    Debug.Log("slotIndex = " + i + " | health = " + pL[index].HealthMgr.MyCharDetailsRef.Health);
                                // The health manager's factor becomes the character's stored
                                // factor.
                                pL[index].HealthMgr.MyCharDetailsRef.CurrentHealthFactor = pL[index].HealthMgr.FactorHealth;
                                if (GameManager.Instance.CurrentMode == eGameMode.STORY_MODE)
                                {
                                    // A story win never leaves a member at zero: a factor of 0 or
                                    // less becomes 0.1.
                                    if(bPlayerWon && pL[index].HealthMgr.MyCharDetailsRef.CurrentHealthFactor <= 0)
                                    {
                                        pL[index].HealthMgr.MyCharDetailsRef.CurrentHealthFactor = 0.1f;
                                    }
                                }
                                // On a loss, the active member's factor is forced to 0 even if
                                // health remained.
                                if (!bPlayerWon && GameManager.Instance.MyTagManager.GetActivePlayerIndex() == index)
                                {
                                    pL[index].HealthMgr.MyCharDetailsRef.CurrentHealthFactor = 0.0f;
                                }
                                // Stored health is the factor times max health. For example, a
                                // factor of 0.1 and a Health of 1200 store 120.
                                pL[index].HealthMgr.MyCharDetailsRef.CurrentHealth = pL[index].HealthMgr.MyCharDetailsRef.CurrentHealthFactor * pL[index].HealthMgr.MyCharDetailsRef.Health;
                                GameManager.Instance.MyPlayerData.CurrentTeam.SetHealthForSlot(pL[index].HealthMgr.MyCharDetailsRef.CurrentHealth, i);
                            }
                            else
                            if (m_DebugLogs)
                                Debug.Log("SlotHealth is not updated.MyCharDetailsRef is null");
                        }
                        // The break leaves the slot loop at the first matching key, so each member
                        // updates at most one slot.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Saves the opponent team's health after the fight.
    /// </summary>
    /// <param name="bPlayerWon"></param>
    public void SaveOpponentHealth(bool bPlayerWon = false)
    {
        // Writes each opponent member's end health into the progress store of the current mode,
        // keyed by currentDiffIndex, currentNodeIndex, the fight index and the member index. Nodes
        // without a fight are skipped.
        if (!EpisodeNode.GetNodeFight(GameManager.Instance.CurrentEpisodeNode.m_nodeType) )
        {
            return;
        }

        int oppSize = GameManager.Instance.MyTagManager.GetOpponentTeamSize();
        if (oppSize<=0 || GameManager.Instance.MyTagManager.OpponentTagTeam == null)
        {
            Debug.LogError("Unable to save SaveOpponentHealth " + oppSize);
            return;
        }

        List<TagPlayer> health = GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList;
        for (int index = 0; index < health.Count; index++)
        {
            if (health[index].HealthMgr != null)
            {

                float health_value = health[index].HealthMgr.CurrentHealth <= 0 ? 0 : health[index].HealthMgr.CurrentHealth;

                // As for the player team, stored health is the factor times max health.
                health[index].HealthMgr.MyCharDetailsRef.CurrentHealthFactor = health[index].HealthMgr.FactorHealth;
                health[index].HealthMgr.MyCharDetailsRef.CurrentHealth = health[index].HealthMgr.MyCharDetailsRef.CurrentHealthFactor * health[index].HealthMgr.MyCharDetailsRef.Health;

                switch (GameManager.Instance.CurrentMode)
                {
                    case eGameMode.STORY_MODE:
                        GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).SetOpponentHealthAfterFight(currentDiffIndex,
                            currentNodeIndex, GameManager.Instance.CurrentFightIndex, index, health[index].HealthMgr.MyCharDetailsRef.CurrentHealth);
                        break;
                    case eGameMode.PVE_EVENT:
                        // PvE events with coop turn the health into a node damage score instead of
                        // plain health storage.
                        if (GameManager.Instance.CurrentEvent.IsCoopEventInEvents)
                        {
                            HandleHealthForCoopNode(currentDiffIndex, currentNodeIndex, health[index], index , bPlayerWon);
                        }
                        else
                        {
                            
                            GameManager.Instance.CurrentEvent.PvEModeData.SetOpponentHealthAfterFight(currentDiffIndex, currentNodeIndex, GameManager.Instance.CurrentFightIndex, index, health[index].HealthMgr.MyCharDetailsRef.CurrentHealth);
                        }
                        break;
                    case eGameMode.PVP_RIVAL:
                        GameManager.Instance.ProgressionData.PvPRivalData.SetOpponentHealthAfterFight(index, health[index].HealthMgr.MyCharDetailsRef.CurrentHealth);
                        break;
                    case eGameMode.ALLIANCE_EVENT:
                        {
                            if (GameManager.Instance.CurrentAllianceEvent.IsCoopEventInAlliance)
                            {
                                HandleHealthForCoopNode(currentDiffIndex, currentNodeIndex, health[index], index, bPlayerWon);
                            }
                            else
                            {
                                // Alliance events without coop use the alliance-set handler when a
                                // set is active, and otherwise the plain PvE-data storage on the
                                // alliance event.
                                if (GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
                                {
                                    HandleHealthForAllianceEventSet(currentDiffIndex, currentNodeIndex, health[index], index, bPlayerWon);
                                }
                                else
                                {
                                    GameManager.Instance.CurrentAllianceEvent.PvEModeData.SetOpponentHealthAfterFight(currentDiffIndex, currentNodeIndex, GameManager.Instance.CurrentFightIndex, index, health[index].HealthMgr.MyCharDetailsRef.CurrentHealth);
                                }
                            }
                            break;
                        }
                }
            }
        }

    }

   /// <summary>
   /// Sets the event's CurrentScore from the damage dealt: the full starting health on a win, or
   /// starting health minus remaining health on a loss, rounded up, with zero or negative damage
   /// scoring 1. For example, a start of 5000 and 3200.4 remaining scores 1800. On a non-coop node
   /// without an alliance set, it then stores the node index as the score and saves the opponent's
   /// health.
   /// </summary>
   public void HandleHealthForCoopNode(int currentDiffIndex , int currentNodeIndex , TagPlayer tagPlayer , int a_index, bool a_bPlayerWon)
    {
        float node_damage = 1f;

        if (a_bPlayerWon)
        {
            node_damage = GameManager.Instance.CurrentAllianceEvent.PvEModeData.NodeStartHealth;
        }
        else
        {
            float opponent_remaining_health = GameManager.Instance.CurrentAllianceEvent.PvEModeData.NodeStartHealth;
            node_damage = opponent_remaining_health - tagPlayer.HealthMgr.MyCharDetailsRef.CurrentHealth;
        }
        

        GameManager.Instance.CurrentAllianceEvent.PvEModeData.CurrentScore = (node_damage > 0) ? Mathf.CeilToInt(node_damage) : 1; 

        if (m_DebugLogs)
            Debug.LogError("CurrentScore = " + GameManager.Instance.CurrentAllianceEvent.PvEModeData.CurrentScore);
        if (!GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet && (GameManager.Instance.CurrentEpisode.m_difficulty[currentDiffIndex].Nodes[currentNodeIndex].m_nodeType != eNodeType.ALLIANCE_COOP_NODE))
        {
            GameManager.Instance.CurrentAllianceEvent.PvEModeData.CurrentScore = currentNodeIndex;
            GameManager.Instance.CurrentAllianceEvent.PvEModeData.SetOpponentHealthAfterFight(currentDiffIndex, currentNodeIndex, GameManager.Instance.CurrentFightIndex, a_index, tagPlayer.HealthMgr.MyCharDetailsRef.CurrentHealth);
        }
    }

    /// <summary>
    /// Scores the same way from the alliance data's starting health. On a non-coop node with an
    /// alliance set it also stores opponent health and updates the battle group with the damage
    /// truncated to int and a COMPLETED or ACTIVE status. For example, damage of 1799.6 scores 1800
    /// but sends 1799.
    /// </summary>
    public void HandleHealthForAllianceEventSet(int currentDiffIndex, int currentNodeIndex, TagPlayer tagPlayer, int a_index, bool a_bPlayerWon)
    {
        float node_damage = 1f;
        if (a_bPlayerWon)
        {
            node_damage = GameManager.Instance.CurrentAllianceEvent.AllianceModeData.NodeStartHealth;
        }
        else
        {
            float opponent_remaining_health = GameManager.Instance.CurrentAllianceEvent.AllianceModeData.NodeStartHealth;
            node_damage = opponent_remaining_health - tagPlayer.HealthMgr.MyCharDetailsRef.CurrentHealth;
        }

        GameManager.Instance.CurrentAllianceEvent.AllianceModeData.CurrentScore = (node_damage > 0) ? Mathf.CeilToInt(node_damage) : 1;
        if (m_DebugLogs)
            Debug.LogError("CurrentScore = " + GameManager.Instance.CurrentAllianceEvent.AllianceModeData.CurrentScore);
        if (GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet && (GameManager.Instance.CurrentEpisode.m_difficulty[currentDiffIndex].Nodes[currentNodeIndex].m_nodeType != eNodeType.ALLIANCE_COOP_NODE))
        {
            GameManager.Instance.CurrentAllianceEvent.AllianceModeData.SetOpponentHealthAfterFight(currentDiffIndex, currentNodeIndex, GameManager.Instance.CurrentFightIndex, a_index, tagPlayer.HealthMgr.MyCharDetailsRef.CurrentHealth);
            GameManager.Instance.CurrentAllianceEvent.AllianceModeData.UpdateBattleGroupDataForNode(currentNodeIndex, (int)(node_damage), (a_bPlayerWon) ? eStatus.COMPLETED : eStatus.ACTIVE);
        }
    }

    /// <summary>
    /// Only the center button of the offline popup acts, closing it when the network is back.
    /// Otherwise the popup stays and the round-end loop keeps waiting.
    /// </summary>
    void OnPopupNetworkError(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        PanelPopupOk popuptype = typeobj as PanelPopupOk;
        switch (buttonclicktype)
        {
            case PopupButtonClick.LeftButtonClick:
                break;
            case PopupButtonClick.CenterButtonClick:
                if (tag == "Offline")
                {
                    if (GameManager.Instance.IsNetworkAvailable)
                    {
                        popuptype.ClosePopup(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Fight-end wait flags. The server callbacks set them while bFightEnded is true; OnGameEnd
    /// clears the response flag for PvE events, and DelayedRoundEnds clears the leaderboard flag
    /// before its request.
    /// </summary>
    bool bReceivedServerResponse = false;
    bool bGetLeaderboardAtFightEndResponseReceived = false;
    /// <summary>
    /// Set by OnGameEnd or OnScoreUpdatedEvent when the fight's coop target differs from the
    /// current one. DelayedRoundEnds reads it to show the defeated popup instead of the results
    /// screen.
    /// </summary>
    public bool bUserTargetMismatch = false;

    /// <summary>
    /// During fight-end handling, any server failure releases both waits so the end flow continues,
    /// and shows a floating error for 5 s. Outside that window this handler ignores failures.
    /// </summary>
    void OnServerFailure(int error_code, string error_msg, string tag)
    {
        if (bFightEnded)
        {
            bGetLeaderboardAtFightEndResponseReceived = true;
            bReceivedServerResponse = true;
            FloatingText.Show("Oops Something Went Wrong!", Color.yellow, 5f);
        }
    }

    /// <summary>
    /// During fight-end handling, a score update releases both waits. For PvE coop nodes it also
    /// compares the fight's target with the current target and flags a mismatch when the IDs
    /// differ.
    /// </summary>
    void OnScoreUpdatedEvent(EventData eventData, RG_LeaderboardConfig lbConfig, RG_GameScores scores, string tag)
    {
        if (bFightEnded)
        {
            if (!bGetLeaderboardAtFightEndResponseReceived)
            {
                bGetLeaderboardAtFightEndResponseReceived = true;
            }

            if (GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && GameManager.Instance.CurrentEpisodeNode != null && GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
            {
                if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.coopTargets !=null && GameManager.Instance.CurrentAllianceEvent.coopTargets.CurrentTarget != null)
                {
                    int target_index = GameManager.Instance.CurrentAllianceEvent.FightProgressionData.Fight;
                    CooperativeTarget target = GameManager.Instance.CurrentAllianceEvent.coopTargets.GetTargetByFightIndex(target_index);
                    if (target != null && GameManager.Instance.CurrentAllianceEvent.coopTargets.CurrentTarget.ID != target.ID)
                    {
                        bUserTargetMismatch = true;
                        Debug.LogError(" bUserTargetMismatch " + bUserTargetMismatch);
                    }
                }
            }
            bReceivedServerResponse = true;
        }
    }

    public void PlayEndSound()
    {
        AudioManager.Instance.PlayAudioQueued(eAudioSource.ENVIRONMENT, "CountDown", false, 0, 0, 0, 0.5f);
    }

    /// <summary>
    /// Begins a tag-out: it freezes the AI and input, and clears requested and buffered cards on
    /// both sides. It also schedules input and AI to return after 1.5 s, marks the tagging side as
    /// in a tag, and clears stored inputs and moves on both fighters.
    /// </summary>
    public void StartTagOut(ControlsScript _TagOutControlScript)
    {
        (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).EnableDisableAIDecision(false);
        if (PanelGameInput.OnInputEnableEvent != null)
            PanelGameInput.OnInputEnableEvent(false);


        UFE.GetPlayer1ControlsScript().GetMyMoveMap().RequestingCard = null;
        UFE.GetPlayer2ControlsScript().GetMyMoveMap().RequestingCard = null;
        UFE.GetPlayer1ControlsScript().GetMyMoveMap().BufferedSPCard = null;
        UFE.GetPlayer2ControlsScript().GetMyMoveMap().BufferedSPCard = null;

        // Both re-enables run as coroutines on this component with the same 1.5 s delay.
        StartCoroutine(this.InputHandler.EnableInputsAfterDelay(1.5f));
        StartCoroutine((UFE.GetPlayer2Controller().cpuController as RalletecRandomAI)._EnableAIAfterDelay(1.5f));

        // Player 1 uses the input handler's flags and player 2 the AI controller's; any other
        // player number sets neither.
        if (_TagOutControlScript.playerNum == 1)
        {
            this.InputHandler.m_isInTagOutTrans = false;
            this.InputHandler.m_IsInTag = true;
        }
        else if (_TagOutControlScript.playerNum == 2)
        {
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_isInTagOutTrans = false;
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_isInTag = true;
        }


        UFE.GetPlayer1Controller().humanController.ClearAllInputs();
        (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).ResetInputs();
        _TagOutControlScript.storedMove = null;
        _TagOutControlScript.opControlsScript.storedMove = null;
    }

    /// <summary>
    /// Ends a tag-out by choosing the other of the first two members, swapping through the tag
    /// manager, notifying the callback manager and starting the tag-in, then hiding the outgoing
    /// model. For example, an active index of 0 gives 1 and any other index gives 0, so a third
    /// member is never chosen here.
    /// </summary>
    public void KillingTagOut(ControlsScript _TagOutControlScript)
    {
        int nextIndex = -1;

        if (_TagOutControlScript.playerNum == 1)
        {
            nextIndex = GameManager.Instance.MyTagManager.GetActivePlayerIndex() == 0 ? 1 : 0;

            GameManager.Instance.MyTagManager.SetPlayerToBeTaggedIn(nextIndex);
            GameManager.Instance.MyTagManager.OnTag(true);
            _TagOutControlScript.m_callBackMgr.OnTagPlayerFinished();
            InputHandler.StartTagInTransition();
        }
        else if (_TagOutControlScript.playerNum == 2)
        {
            nextIndex = GameManager.Instance.MyTagManager.GetActiveOpponentIndex() == 0 ? 1 : 0;
            GameManager.Instance.MyTagManager.SetOpponentToBeTaggedIn(nextIndex);
            GameManager.Instance.MyTagManager.OnTag(false);
            _TagOutControlScript.m_callBackMgr.OnTagAIFinished();
            ((UFE.GetPlayer2Controller().cpuController as RalletecRandomAI)).StartTagInTransition();
        }

        _TagOutControlScript.ResetMirrorsOnAnimEnd(_TagOutControlScript.playerNum);
        _TagOutControlScript.SetSkinnedMeshRenderer(false);

        UFE.MyLevelManager.OnTagRefresh();
    }

    /// <summary>
    /// Shows the incoming model, updates the HUD for the new active index, ends the tag-in
    /// transition flag and clears a stored TAG_TRANSITION_IN move. storedMove is dereferenced, so
    /// it must be non-null when this is called.
    /// </summary>
    public void StartTagIn(ControlsScript _TagInControlScript)
    {
        _TagInControlScript.SetSkinnedMeshRenderer(true);
        if (_TagInControlScript.playerNum == 1)
        {
            PanelGamePlayer.OnTagCharacterEvent(true, GameManager.Instance.MyTagManager.GetActivePlayerIndex());

            this.InputHandler.m_isInTagInTrans = false;
            // Stops the input handler's tag-in coroutine, which it keeps in m_TagInCoroutine.
            InputHandler.StopCoroutine(this.InputHandler.m_TagInCoroutine);
            if (_TagInControlScript.storedMove.m_basicType == eBasicMoveType.TAG_TRANSITION_IN)
                _TagInControlScript.storedMove = null;

            UFE.GetPlayer1Controller().humanController.ClearAllInputs();
        }
        else if (_TagInControlScript.playerNum == 2)
        {
            PanelGamePlayer.OnTagCharacterEvent(false, GameManager.Instance.MyTagManager.GetActiveOpponentIndex());

            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_isInTagInTrans = false;

            if (_TagInControlScript.storedMove.m_basicType == eBasicMoveType.TAG_TRANSITION_IN)
                _TagInControlScript.storedMove = null;

            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).ResetInputs();
        }
    }

    /// <summary>
    /// Finishes a tag-in: the model is shown, mirrors and hits are reset, the tag flags are cleared
    /// and input is re-enabled. A player tag restarts the AI after the configured delay; an AI tag
    /// re-enables it at once and counts the tag.
    /// </summary>
    public void KillingTagIn(ControlsScript _TagInControlScript)
    {
        _TagInControlScript.SetSkinnedMeshRenderer(true);
        _TagInControlScript.ResetMirrorsOnAnimEnd(_TagInControlScript.playerNum);
        _TagInControlScript.myHitBoxesScript.ResetHit();

        if (_TagInControlScript.playerNum == 1)
        {
            this.InputHandler.m_IsInTag = false;
            StartCoroutine((UFE.GetPlayer2Controller().cpuController as RalletecRandomAI)._EnableAIAfterDelay(GameManager.Instance.m_gameVariables.GameplayVariables.m_AIEnableDelayPlayerTag));
        }
        else if (_TagInControlScript.playerNum == 2)
        {
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_isInTag = false;
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).EnableDisableAIDecision(true);
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_TagCount++;
        }

        if (PanelGameInput.OnInputEnableEvent != null)
            PanelGameInput.OnInputEnableEvent(true);

    }

    #region New Tag Transition Methods
    /// <summary>
    /// First stage of the newer tag flow: it marks init-1 active and the tag input as not yet given
    /// for the tagging side, then clears inputs and stored moves on both fighters.
    /// </summary>
    public void NewTagOutInit1Start(ControlsScript _TagOutControlScript)
    {

        if (m_DebugLogs)
            Debug.LogError("New Tag Transition Init1 Start : " + _TagOutControlScript.gameObject.name);
        if (_TagOutControlScript.playerNum == 1)
        {
            this.InputHandler.m_IsTagInputGiven = false;
            this.InputHandler.m_IsTagInit1 = true;
        }
        else if (_TagOutControlScript.playerNum == 2)
        {
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagInit1 = true;
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagInputGiven = false;
        }

        UFE.GetPlayer1Controller().humanController.ClearAllInputs();
        (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).ResetInputs();
        _TagOutControlScript.storedMove = null;
        _TagOutControlScript.opControlsScript.storedMove = null;

    }

    /// <summary>
    /// Cancelling init-1 clears both flags for that side; _byHit only affects the log text.
    /// </summary>
    public void NewTagOutInit1Cancelled(ControlsScript _TagOutControlScript, bool _byHit)
    {
        if (m_DebugLogs)
            Debug.LogError("New Tag Transition Init1 Cancelled: " + _TagOutControlScript.gameObject.name + " Cause =  Hit " + _byHit);
        if (_TagOutControlScript.playerNum == 1)
        {
            this.InputHandler.m_IsTagInputGiven = false;
            this.InputHandler.m_IsTagInit1 = false;
        }
        else if (_TagOutControlScript.playerNum == 2)
        {
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagInit1 = false;
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagInputGiven = false;
        }
    }

    /// <summary>
    /// Moving to init-2 ends init-1 and marks the tag flow as successful for that side.
    /// </summary>
    public void NewTagOutInit2Start(ControlsScript _TagOutControlScript)
    {
        if (m_DebugLogs)
            Debug.LogError("New Tag Transition Init2 Start : " + _TagOutControlScript.gameObject.name);
        if (_TagOutControlScript.playerNum == 1)
        {
            this.InputHandler.m_IsTagInit1 = false;
            this.InputHandler.m_IsTagFlowSuccess = true;
        }
        else if (_TagOutControlScript.playerNum == 2)
        {
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagInit1 = false;
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagFlowSuccess = true;
        }
    }

    /// <summary>
    /// A reversed tag clears all three flow flags for that side.
    /// </summary>
    public void NewTagReversed(ControlsScript _TagOutControlScript)
    {
        if (m_DebugLogs)
            Debug.LogError("New Tag Transition Reversed : " + _TagOutControlScript.gameObject.name);
        if (_TagOutControlScript.playerNum == 1)
        {
            this.InputHandler.m_IsTagInputGiven = false;
            this.InputHandler.m_IsTagInit1 = false;
            this.InputHandler.m_IsTagFlowSuccess = false;
        }
        else if (_TagOutControlScript.playerNum == 2)
        {
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagInit1 = false;
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagInputGiven = false;
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagFlowSuccess = false;
        }
    }

    /// <summary>
    /// The work is deferred to a coroutine that waits for two ends of frame first.
    /// </summary>
    public void NewTagTagOutStart(ControlsScript _TagOutControlScript)
    {
        if (m_DebugLogs)
            Debug.LogError("New Tag Transition Out Start : " + _TagOutControlScript.gameObject.name);

        StartCoroutine(_NewTagOutStart(_TagOutControlScript));
    }

    IEnumerator _NewTagOutStart(ControlsScript _TagOutControlScript)
    {
        if (m_DebugLogs)
            Debug.LogError("New Tag Transition Out Coroutine : " + _TagOutControlScript.gameObject.name);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // For player 1's tag, the opponent's get-up override is off when the incoming member's
        // gender differs from the active opponent's; player 2's tag always passes true.
        var shouldOppOverride = true;
        if (_TagOutControlScript.playerNum == 1)
        {
            CharacterDetails incomingPlayer = GameManager.Instance.MyTagManager.PlayerTagTeam.GetPlayerAtIndex(GameManager.Instance.MyTagManager.PlayerTagTeam.GetPlayerIndexToBeTaggedIn()).CharacterDetailsRef;
            if (incomingPlayer.m_IsMale != GameManager.Instance.MyTagManager.OpponentTagTeam.GetActivePlayer().CharacterDetailsRef.m_IsMale)
            {
                shouldOppOverride = false;
            }

            GameManager.Instance.MyTagManager.GetActiveOpponentControlScript().MoveSet.ConnectGetUp(eStandUpType.IsAfterTagReaction, shouldOppOverride);
        }
        else if (_TagOutControlScript.playerNum == 2)
        {
            GameManager.Instance.MyTagManager.GetActivePlayerControlScript().MoveSet.ConnectGetUp(eStandUpType.IsAfterTagReaction, true);
        }
        // Benched members are turned to 90 degrees on the player team and -90 on the opponent
        // team.
        GameManager.Instance.MyTagManager.PlayerTagTeam.SetRotationForNonPlaying(90);
        GameManager.Instance.MyTagManager.OpponentTagTeam.SetRotationForNonPlaying(-90);
    }

    /// <summary>
    /// Completes the two-member tag: it swaps to the other of indices 0 and 1, resets mirrors and
    /// data on the outgoing and incoming fighters, updates the HUD and restarts the AI (delayed for
    /// a player tag, immediate for an AI tag). It then hides the outgoing model and re-fires game
    /// begin.
    /// </summary>
    public void NewTagOutKill(ControlsScript _TagOutControlScript)
    {
        if (m_DebugLogs)
            Debug.LogError("New Tag Transition Out KILL: " + _TagOutControlScript.gameObject.name);
        int nextIndex = -1;

        if (_TagOutControlScript.playerNum == 1)
        {
            nextIndex = GameManager.Instance.MyTagManager.GetActivePlayerIndex() == 0 ? 1 : 0;
            InputHandler.m_IsTagFlowSuccess = false;
            GameManager.Instance.MyTagManager.SetPlayerToBeTaggedIn(nextIndex);
            GameManager.Instance.MyTagManager.OnTag(true);
            _TagOutControlScript.m_callBackMgr.OnTagPlayerFinished();
            _TagOutControlScript.ResetMirrorsOnAnimEnd(_TagOutControlScript.playerNum);
            ControlsScript playerNext = GameManager.Instance.MyTagManager.GetActivePlayerControlScript();
            playerNext.ResetMirrorsOnAnimEnd(1);
            playerNext.ResetData();

            PanelGamePlayer.OnTagCharacterEvent(true, GameManager.Instance.MyTagManager.GetActivePlayerIndex());
            StartCoroutine((UFE.GetPlayer2Controller().cpuController as RalletecRandomAI)._EnableAIAfterDelay(GameManager.Instance.m_gameVariables.GameplayVariables.m_AIEnableDelayPlayerTag));
        }
        else if (_TagOutControlScript.playerNum == 2)
        {
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagFlowSuccess = false;
            nextIndex = GameManager.Instance.MyTagManager.GetActiveOpponentIndex() == 0 ? 1 : 0;
            GameManager.Instance.MyTagManager.SetOpponentToBeTaggedIn(nextIndex);
            GameManager.Instance.MyTagManager.OnTag(false);
            _TagOutControlScript.m_callBackMgr.OnTagAIFinished();
            _TagOutControlScript.ResetMirrorsOnAnimEnd(_TagOutControlScript.playerNum);
            ControlsScript playerNext = GameManager.Instance.MyTagManager.GetActiveOpponentControlScript();
            playerNext.ResetMirrorsOnAnimEnd(2);
            playerNext.ResetData();

            PanelGamePlayer.OnTagCharacterEvent(false, GameManager.Instance.MyTagManager.GetActiveOpponentIndex());
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).EnableDisableAIDecision(true);
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_TagCount++;

        }

        _TagOutControlScript.SetSkinnedMeshRenderer(false);

        UFE.MyLevelManager.OnTagRefresh();
    }

    /// <summary>
    /// When the incoming member's gender differs from the other team's active fighter, the other
    /// team tags in its first member of the incoming gender, if it has one. This resets moves and
    /// data on both active fighters, releases the tagging side's camera, and updates the HUD and
    /// health bar for the auto-tagged side.
    /// </summary>
    private void AutoTagOpponent(bool a_isPlayer, TagTeam a_myTagTeam, TagTeam a_oppTagTeam)
    {
        CharacterDetails incomingPlayer = a_myTagTeam.GetPlayerAtIndex(a_myTagTeam.GetPlayerIndexToBeTaggedIn()).CharacterDetailsRef;
        if (incomingPlayer.m_IsMale != a_oppTagTeam.GetActivePlayer().CharacterDetailsRef.m_IsMale)
        {
            // -1 means the other team has no member of that gender, and nothing changes.
            int mySameGenderPartner = a_oppTagTeam.GetPlayerIndexByGender(incomingPlayer.m_IsMale);
            if (mySameGenderPartner != -1)
            {
                a_oppTagTeam.GetActivePlayer().storedMove = null;
                a_oppTagTeam.GetActivePlayer().KillCurrentMove();
                a_oppTagTeam.GetActivePlayer().ResetData();
                a_myTagTeam.GetActivePlayer().storedMove = null;

                a_oppTagTeam.SetPlayerToBeTaggedIn(mySameGenderPartner);
                a_oppTagTeam.OnTag();
                a_oppTagTeam.GetActivePlayer().myHitBoxesScript.ResetHit();
                a_oppTagTeam.GetActivePlayer().storedMove = null;
                a_oppTagTeam.GetActivePlayer().currentMove = null;
                a_oppTagTeam.GetActivePlayer().ResetData();
                // HandleAutoTagStandup calls player 2's OnTagAIFinished after two end-of-frame
                // waits.
                StartCoroutine(HandleAutoTagStandup(a_oppTagTeam));

                (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).EnableDisableAIDecision(true);
                (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagFlowSuccess = false;
                // !a_isPlayer selects the HUD side of the team that was auto-tagged.
                PanelGamePlayer.OnTagCharacterEvent3v3(!a_isPlayer, a_oppTagTeam.GetPlayerIndex(), a_oppTagTeam.GetPlayerJustTaggedOutIndex());
                PanelGamePlayer.OnHealthInitEvent(!a_isPlayer, a_oppTagTeam.GetActivePlayer().CharacterDetailsRef.NameDisplay, a_oppTagTeam.GetActivePlayer().MyHealthManager.FactorHealth);
                a_myTagTeam.GetActivePlayer().cameraScript.ReleaseCam();
            }
        }
    }

    IEnumerator HandleAutoTagStandup(TagTeam a_oppTagTeam)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        UFE.GetPlayer2ControlsScript().m_callBackMgr.OnTagAIFinished();
        yield return 0;
    }

    /// <summary>
    /// Three-member variant: the tagging side brings in whichever member the tag manager already
    /// holds as pending, not a 0/1 swap, and the other team may auto-tag first to match genders.
    /// TAG_SUCCESS ability triggers then fire for the new active fighter and, with the extra true
    /// argument, for its opponent.
    /// </summary>
    public void NewTagOutKill3v3(ControlsScript _TagOutControlScript)
    {
        if (m_DebugLogs)
            Debug.LogError("New Tag Transition Out KILL: " + _TagOutControlScript.gameObject.name);
        if (_TagOutControlScript.playerNum == 1)
        {
            // The auto-tag runs before OnTag, so it compares against the member that is about to
            // come in.
            AutoTagOpponent(true, GameManager.Instance.MyTagManager.PlayerTagTeam, GameManager.Instance.MyTagManager.OpponentTagTeam);
            GameManager.Instance.MyTagManager.OnTag(true);
            _TagOutControlScript.m_callBackMgr.OnTagPlayerFinished();
            _TagOutControlScript.ResetMirrorsOnAnimEnd(_TagOutControlScript.playerNum);
            ControlsScript playerNext = GameManager.Instance.MyTagManager.GetActivePlayerControlScript();
            playerNext.ResetMirrorsOnAnimEnd(1);
            playerNext.ResetData();
            playerNext.myHitBoxesScript.ResetHit();
            PanelGamePlayer.OnTagCharacterEvent3v3(true, GameManager.Instance.MyTagManager.GetActivePlayerIndex(), GameManager.Instance.MyTagManager.PlayerTagTeam.GetPlayerJustTaggedOutIndex());
            StartCoroutine((UFE.GetPlayer2Controller().cpuController as RalletecRandomAI)._EnableAIAfterDelay(GameManager.Instance.m_gameVariables.GameplayVariables.m_AIEnableDelayPlayerTag));
            InputHandler.m_IsTagFlowSuccess = false;
        }
        else if (_TagOutControlScript.playerNum == 2)
        {
            AutoTagOpponent(false, GameManager.Instance.MyTagManager.OpponentTagTeam, GameManager.Instance.MyTagManager.PlayerTagTeam);
            GameManager.Instance.MyTagManager.OnTag(false);
            _TagOutControlScript.m_callBackMgr.OnTagAIFinished();
            _TagOutControlScript.ResetMirrorsOnAnimEnd(_TagOutControlScript.playerNum);
            ControlsScript playerNext = GameManager.Instance.MyTagManager.GetActiveOpponentControlScript();
            playerNext.ResetMirrorsOnAnimEnd(2);
            playerNext.ResetData();
            playerNext.myHitBoxesScript.ResetHit();
            PanelGamePlayer.OnTagCharacterEvent3v3(false, GameManager.Instance.MyTagManager.GetActiveOpponentIndex(), GameManager.Instance.MyTagManager.OpponentTagTeam.GetPlayerJustTaggedOutIndex());
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).EnableDisableAIDecision(true);
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_TagCount++;
            (UFE.GetPlayer2Controller().cpuController as RalletecRandomAI).m_IsTagFlowSuccess = false;
        }

        _TagOutControlScript.SetSkinnedMeshRenderer(false);

        UFE.MyLevelManager.OnTagRefresh();

        // The triggers run after OnTagRefresh, once the new active fighters are in place.
        if (_TagOutControlScript.playerNum == 1)
        {
            GameManager.Instance.MyTagManager.GetActivePlayerControlScript().CharacterDetailsRef.CheckForAbilityTriggers(GameManager.Instance.MyTagManager.GetActivePlayerControlScript().playerNum, eAbilityTriggerType.TAG_SUCCESS);
            GameManager.Instance.MyTagManager.GetActivePlayerControlScript().opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers(GameManager.Instance.MyTagManager.GetActivePlayerControlScript().opControlsScript.playerNum, eAbilityTriggerType.TAG_SUCCESS, true);
        }
        else if (_TagOutControlScript.playerNum == 2)
        {
            GameManager.Instance.MyTagManager.GetActiveOpponentControlScript().CharacterDetailsRef.CheckForAbilityTriggers(GameManager.Instance.MyTagManager.GetActiveOpponentControlScript().playerNum, eAbilityTriggerType.TAG_SUCCESS);
            GameManager.Instance.MyTagManager.GetActiveOpponentControlScript().opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers(GameManager.Instance.MyTagManager.GetActiveOpponentControlScript().opControlsScript.playerNum, eAbilityTriggerType.TAG_SUCCESS, true);
        }
    }
    #endregion New Tag Transition Methods

    /// <summary>
    /// Sending the app to the background pauses a fight that has started and is neither ended nor
    /// quit; a tutorial that has already frozen time is left alone.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause && m_fightStarted && !m_fightEnded && !m_fightQuit)
        {
            if(UnityEngine.Time.timeScale == 0 && TutorialManager.Active)
            {
                return;
            }
            UIManager.OnGameUITransitionEvent(UIManager.GameState.PAUSE);
            UFE.PauseGame(true);
        }
    }

    /// <summary>
    /// Sets the spawn effect at start.
    /// </summary>
    /// <param name="a_modifierState">modifier state</param>
    /// <param name="a_modifierType">modifier type</param>
    void SetModifierAtStart(eModifierState a_modifierState, eModifierTypes a_modifierType, ControlsScript a_controlScript)
    {
        // Builds a single-state modifier at frame 0 and passes it to the modifier manager for the
        // given fighter; the HIAC intro uses this for the cage.
        ModifierState state = new ModifierState();
        state.m_state = a_modifierState;
        state.m_frame = 0;
        ModifierObject spawnEffectObject = new ModifierObject();
        spawnEffectObject.m_type = a_modifierType;
        spawnEffectObject.m_state = new ModifierState[1];
        spawnEffectObject.m_state[0] = state;

        m_modifierManager.SetModifier(spawnEffectObject, spawnEffectObject.m_state[0], a_controlScript);
    }

    /// <summary>
    /// When the network is available and a coop event is running in the matching mode, this
    /// requests leaderboards for the current alliance event, but only on a coop node.
    /// </summary>
    public void CheckForUpdateForCoopNode()
    {
        if (GameManager.Instance.IsNetworkAvailable && GameManager.Instance.CurrentAllianceEvent != null)
        {
            if ((GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && GameManager.Instance.CurrentAllianceEvent.IsCoopEventInEvents) || ((GameManager.Instance.CurrentMode == eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentAllianceEvent.IsCoopEventInAlliance)))
            {

                {
                    if (GameManager.Instance.CurrentEpisodeNode != null && GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
                    {
                        GameManager.Instance.EventManager.GetLeaderboards(GameManager.Instance.CurrentAllianceEvent);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Requires a current alliance event with a current coop target, whose status is logged before
    /// the popup opens.
    /// </summary>
    public void ShowUGEDefeatedPopup()
    {
        Debug.LogError("###COOP CurrentTarget.Status = " + GameManager.Instance.CurrentAllianceEvent.coopTargets.CurrentTarget.Status.ToString());
        PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "UGEDefeated", OnUGEDefeatedPopup);
        popup.ShowPopup(ScriptLocalization.Get("k_UGE_DEFEATED_HEADER"), ScriptLocalization.Get("k_UGE_DEFEATED_TEXT"));
    }

    /// <summary>
    /// Any button closes the popup and sends the game back to the menu state.
    /// </summary>
    private void OnUGEDefeatedPopup(string tag, PopupButtonClick button, object obj)
    {
        (obj as PopUpBase).ClosePopup(true);
        GameManager.Instance.AttemptChangeState(eGameState.MENU);
    }
    
}
