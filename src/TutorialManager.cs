/*
 * Runs the scripted first-time lessons, both in-fight lessons and menu walk-throughs, as
 * coroutines on one MonoBehaviour. InitGameplayTutorial loads the story-mode season, episode,
 * node, fight and squad for a chosen fight lesson and stores that lesson in the static _tutorial.
 * StartGameplayTutorial later reads _tutorial back to start the matching fight coroutine.
 * StartMenuTutorial runs one menu coroutine: the loot lesson chains into STORY_1, and the two
 * story menu lessons end by calling InitGameplayTutorial for the next fight. The coroutines poll
 * UI and fight state each frame and drive PanelTutorial through its static events. They count
 * player actions by hooking the OnTutorialCounter overloads onto game callbacks, which raise the
 * shared _tutorialCounter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every public entry point starts with StopAllCoroutines, so a new lesson cancels any lesson or
/// text coroutine still running on this component.
/// </summary>
public class TutorialManager : MonoBehaviour {

  /// <summary>
  /// Hits the first fight lesson requires at each stage. Each value is compared against
  /// _tutorialCounter and is also passed to the progress bar as its target.
  /// </summary>
  private const int COUNT_ATTACK_TAP = 3;
  private const int COUNT_ATTACK_SWIPE = 3;
  private const int COUNT_ATTACK_BLOCK = 1;
  private const int COUNT_ATTACK_CHARGE = 1;
  /// <summary>
  /// The current lesson, kept static so Tutorial can be read without the instance.
  /// InitGameplayTutorial and the menu coroutines set it. CompleteTutorial resets it to NONE for
  /// every lesson except GAMEPLAY_2, and for that lesson the second fight coroutine resets it once
  /// the results screen appears.
  /// </summary>
  private static eTutorial _tutorial = eTutorial.NONE;

  /// <summary>
  /// True while DelayedTutorialText waits for PanelTutorial to call back OnTutorialTextComplete. It
  /// is a single flag, so each text coroutine that is started sets it again.
  /// </summary>
  private bool _tutorialText = false;
  private bool _tutorialEnd = false;
  /// <summary>
  /// Shared by every step. A step hooks a counter callback, sets this to 0 and polls it, and each
  /// OnTutorialCounter overload adds one.
  /// </summary>
  private int _tutorialCounter = 0;
  /// <summary>
  /// Static, so Active reports it without the instance. Lesson coroutines set it true
  /// (ReSetTutorial does too). CompleteTutorial clears it for lessons other than GAMEPLAY_2, and so
  /// do the ends of the second and third fight lessons.
  /// </summary>
  private static bool _tutorialActive = false;
  private static TutorialManager _instance = null;
  /// <summary>
  /// Selects which RGA event a counter callback sends before counting. An empty string, or any tag
  /// that no switch in the callbacks handles, sends no event.
  /// </summary>
  private string m_tutorialCounterTag = string.Empty;


  #region Properties
  /// <summary>
  /// Read by other code to tell whether a lesson is in progress. It stays true after GAMEPLAY_2 is
  /// completed, until the second fight coroutine reaches the results screen.
  /// </summary>
  public static bool Active {
    get { return _tutorialActive; }
  }

  public static eTutorial Tutorial {
    get { return _tutorial; }
  }

  /// <summary>
  /// Settable from outside, so other code can replace the instance that Awake registered.
  /// </summary>
  public static TutorialManager Instance {
    get { return _instance; }
    set { _instance = value; }
  }

  /// <summary>
  /// Set false when a lesson coroutine starts. Set true at the end of the three fight lessons and
  /// the upgrade lesson; the other menu lessons leave it false.
  /// </summary>
  public bool TutorialEnd {
    get { return _tutorialEnd; }
  }
  #endregion

#region Monobehavior Methods
/// <summary>
/// The first component to wake claims the static instance. A later one returns early and leaves the
/// registered instance unchanged, but is not destroyed.
/// </summary>
private void Awake() {
    if (_instance != null) { return; }
    _instance = this;
  }

#endregion

#region Methods - Gameplay

  /// <summary>
  /// Prepares the fight for a lesson without starting it. Any value other than GAMEPLAY_1 to
  /// GAMEPLAY_3 only stops running coroutines. StartGameplayTutorial must be called afterwards,
  /// once the fight scene exists, to run the lesson itself.
  /// </summary>
  public void InitGameplayTutorial(eTutorial tutorial) {
    StopAllCoroutines();

    switch (tutorial) {
      case eTutorial.GAMEPLAY_1:
        InitGameplayTutorial_1();
        break;

      case eTutorial.GAMEPLAY_2:
        InitGameplayTutorial_2();
        break;

      case eTutorial.GAMEPLAY_3:
        InitGameplayTutorial_3();
        break;
    }
  }

  /// <summary>
  /// Sets up the first fight. It zeroes overall progression, points the game at story -1, season 0,
  /// episode 0, node 0, fight 0, and puts the configured lesson character into a locked story team
  /// at rank and level 0. The player tag team holds only that one character, and the opponent tag
  /// team holds every opponent in the fight.
  /// </summary>
  private void InitGameplayTutorial_1() {
    GameManager gameManager = GameManager.Instance;

    eCharacterNames pChar = gameManager.m_gameVariables.TutorialData.TutorialChar_1;
    eRarity rarity = gameManager.m_gameVariables.TutorialData.Tutorial_CharRarity_1;

    GameManager.Instance.OverallGameProgression = 0.0;
    _tutorial = eTutorial.GAMEPLAY_1;

    gameManager.CurrentMode = eGameMode.STORY_MODE;
    // The tutorial story is addressed by index -1, and the same index is passed to GetStory on the
    // next line so both refer to the same story.
    gameManager.StoryModeMgr.StoryIndex = -1;
    gameManager.CurrentSeason = gameManager.StoryModeMgr.GetStory(-1).SeasonList[0];
    gameManager.CurrentEpisode = gameManager.CurrentSeason._EpisodeData[0];
    gameManager.CurrentEpisodeNode = gameManager.CurrentEpisode.GetDifficulty(0).Nodes[0];

    PanelMenuStory.NodeProgressIndex = 0;
    // SetFightType runs before GetSelectedFight on the next line, so the fight read back reflects
    // the type chosen here; node progress is set to 0 to match node 0.
    gameManager.CurrentEpisode.m_difficulty[0].Nodes[0].m_nodeFightList[0].SetFightType(0, 0);
    gameManager.CurrentFight = gameManager.CurrentEpisode.m_difficulty[0].Nodes[0].m_nodeFightList[0].GetSelectedFight();

    AddCharacterToTeam(pChar, rarity, 0);

    gameManager.MyPlayerData.MyTeam.GetTeam(eGameMode.STORY_MODE).TeamEditable = false;

    Team squad = gameManager.MyPlayerData.MyTeam.GetTeam(eGameMode.STORY_MODE);

    CharacterDetails myCharacter = gameManager.MyWareHouse.MyCharMasterCollection.GetCharacter(pChar, rarity, true);
    
    // Stats are initialised before CurrentHealth is copied from Health, so the character starts
    // the fight at the full health of its rank-0, level-0 stats.
    myCharacter.InitCharacterDetailsForRankAndLevel(0, 0, 1.0f, 0);
    myCharacter.CurrentHealth = myCharacter.Health;

    squad.SetCharacterForSlot(myCharacter, 0);
    squad.TeamEditable = false;

    List<CharacterDetails> playerTeam = new List<CharacterDetails>();
    // Only the first character of the current team goes into the player tag team, so the player
    // has no partner to tag in during this fight.
    playerTeam.Add(GameManager.Instance.MyPlayerData.CurrentTeam.GetCharacterListForTeam()[0]);
    gameManager.MyTagManager.InitPlayerTagTeam(playerTeam, "Player1");
    gameManager.MyTagManager.InitOpponentTagTeam(GameManager.Instance.CurrentFight.GetAllOpponents(), "Player2");

    RGA.OnPveBeginEpisode();
  }

  /// <summary>
  /// Sets up the second fight: episode 1, node 0, fight 0. Unlike the first lesson it leaves
  /// overall progression alone and fills the story squad with two configured characters through
  /// SetCharactersForSlots. The tag team still receives only the first character of the current
  /// team, and the fight start is reported as STORY_1.
  /// </summary>
  private void InitGameplayTutorial_2() {
    GameManager gameManager = GameManager.Instance;

    eCharacterNames pCharFirst = gameManager.m_gameVariables.TutorialData.TutorialChar_2_1;
    eCharacterNames pCharSecond = gameManager.m_gameVariables.TutorialData.TutorialChar_2_2;
    eRarity rarity = gameManager.m_gameVariables.TutorialData.Tutorial_CharRarity_2;

    _tutorial = eTutorial.GAMEPLAY_2;

    gameManager.CurrentMode = eGameMode.STORY_MODE;
    gameManager.StoryModeMgr.StoryIndex = -1;
    gameManager.CurrentSeason = gameManager.StoryModeMgr.GetStory(-1).SeasonList[0];
    gameManager.CurrentEpisode = gameManager.CurrentSeason._EpisodeData[1];
    gameManager.CurrentEpisodeNode = gameManager.CurrentEpisode.GetDifficulty(0).Nodes[0];

    PanelMenuStory.NodeProgressIndex = 0;
    gameManager.CurrentEpisode.m_difficulty[0].Nodes[0].m_nodeFightList[0].SetFightType(0, 0);
    gameManager.CurrentFight = gameManager.CurrentEpisode.m_difficulty[0].Nodes[0].m_nodeFightList[0].GetSelectedFight();

    Team squad = gameManager.MyPlayerData.MyTeam.GetTeam(eGameMode.STORY_MODE);

    List<SquadInfo> squadInfo = new List<SquadInfo>();
    squadInfo.Add(new SquadInfo(pCharFirst, rarity));
    squadInfo.Add(new SquadInfo(pCharSecond, rarity));

    squad.SetCharactersForSlots(eGameMode.STORY_MODE, squadInfo);

    List<CharacterDetails> playerTeam = new List<CharacterDetails>();
    playerTeam.Add(GameManager.Instance.MyPlayerData.CurrentTeam.GetCharacterListForTeam()[0]);
    gameManager.MyTagManager.InitPlayerTagTeam(playerTeam, "Player1");
    gameManager.MyTagManager.InitOpponentTagTeam(GameManager.Instance.CurrentFight.GetAllOpponents(), "Player2");

    RGA.OnPveBeginEpisode();
    RGA.On_FTUE_Fight_Start(eTutorial.STORY_1);
  }
  

  /// <summary>
  /// Sets up the third fight on node 1 of episode 1, with node progress 1 and fight type 1. The
  /// squad list puts the second configured character first, the reverse of the second lesson, and
  /// the fight start is reported as STORY_2.
  /// </summary>
  private void InitGameplayTutorial_3() {
    GameManager gameManager = GameManager.Instance;

    eCharacterNames pCharFirst = gameManager.m_gameVariables.TutorialData.TutorialChar_2_1;
    eCharacterNames pCharSecond = gameManager.m_gameVariables.TutorialData.TutorialChar_2_2;
    eRarity rarity = gameManager.m_gameVariables.TutorialData.Tutorial_CharRarity_2;

    _tutorial = eTutorial.GAMEPLAY_3;

    gameManager.CurrentMode = eGameMode.STORY_MODE;
    gameManager.StoryModeMgr.StoryIndex = -1;
    gameManager.CurrentSeason = gameManager.StoryModeMgr.GetStory(-1).SeasonList[0];
    gameManager.CurrentEpisode = gameManager.CurrentSeason._EpisodeData[1];
    gameManager.CurrentEpisodeNode = gameManager.CurrentEpisode.GetDifficulty(0).Nodes[1];

    PanelMenuStory.NodeProgressIndex = 1;
    gameManager.CurrentEpisode.m_difficulty[0].Nodes[1].m_nodeFightList[0].SetFightType(1, 0);
    gameManager.CurrentFight = gameManager.CurrentEpisode.m_difficulty[0].Nodes[1].m_nodeFightList[0].GetSelectedFight();

    Team squad = gameManager.MyPlayerData.MyTeam.GetTeam(eGameMode.STORY_MODE);

    List<SquadInfo> squadInfo = new List<SquadInfo>();
    squadInfo.Add(new SquadInfo(pCharSecond, rarity));
    squadInfo.Add(new SquadInfo(pCharFirst, rarity));

    squad.SetCharactersForSlots(eGameMode.STORY_MODE, squadInfo);

    List<CharacterDetails> playerTeam = new List<CharacterDetails>();
    playerTeam.Add(GameManager.Instance.MyPlayerData.CurrentTeam.GetCharacterListForTeam()[0]);
    gameManager.MyTagManager.InitPlayerTagTeam(playerTeam, "Player1");
    gameManager.MyTagManager.InitOpponentTagTeam(GameManager.Instance.CurrentFight.GetAllOpponents(), "Player2");

    RGA.On_FTUE_Fight_Start(eTutorial.STORY_2);
  }

  /// <summary>
  /// Fetches the character at the given rarity and resets it to rank and level 0. Health is filled
  /// after the stats are set, and the character is then placed in the given story-team slot.
  /// </summary>
  private void AddCharacterToTeam(eCharacterNames id, eRarity rarity, int slot) {
    CharacterDetails myCharacter = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(id, rarity, true);

    myCharacter.InitCharacterDetailsForRankAndLevel(0,0,1.0f,0);
    myCharacter.CurrentHealth = myCharacter.Health;

    GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.STORY_MODE).SetCharacterForSlot(myCharacter, slot);
  }

  // Game mode start
  public void StartGameplayTutorial() {
    // Dispatches on the stored _tutorial set by InitGameplayTutorial, not on an argument. NONE and
    // menu values start nothing. The coroutines are started by name string, so renaming one of the
    // Delayed methods breaks this dispatch without a compile error.
    StopAllCoroutines();

    switch (_tutorial) {
      case eTutorial.GAMEPLAY_1:
        StartCoroutine("DelayedGameplayTutorial_1");
        break;

      case eTutorial.GAMEPLAY_2:
        StartCoroutine("DelayedGameplayTutorial_2");
        break;

      case eTutorial.GAMEPLAY_3:
        StartCoroutine("DelayedGameplayTutorial_3");
        break;
    }
  }

  // Game mode update
  private IEnumerator DelayedGameplayTutorial_1() {
    // Teaches tap, swipe, block and charge attacks, then a special attack, one stage at a time.
    // Input starts fully disabled and each stage enables only its own input flag. Each stage hooks
    // a counter onto a fight callback, waits on _tutorialCounter, then unhooks and disables the
    // flag again before the next stage. The opponent AI stays passive except where the code drives
    // it directly.
    GameManager gameManager = GameManager.Instance;
    PanelGameInput inputHandler = LevelManager.Instance.InputHandler;
    ControlsScript playerControls = UFE.GetPlayer1ControlsScript();
    ControlsScript oppControls = UFE.GetPlayer2ControlsScript();
    PanelGameSpecial panelSpecial = FindObjectOfType<PanelGameSpecial>();
    GameObject objWidget = null;

    // Init tutorial, disable all opponent AI decisions
    _tutorialActive = true;
    // Lesson flags are set before waiting for the level to start, so Active is already true while
    // the fight loads.
    _tutorialEnd = false;

    PanelTutorial.OnTutorialEnableEvent(true, false, false);
    PanelTutorial.OnTutorialHideEvent(true, false, false);

    OpponentData oppData = GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0);
    // The cast assumes player 2's CPU controller is a RalletecRandomAI. With decisions off, the
    // opponent acts only when this coroutine calls its Tutorial methods.
    RalletecRandomAI ai = (RalletecRandomAI)UFE.GetPlayer2Controller().cpuController;
    ai.TutorialDisableDecisions(true);

    // Everything is locked first; each stage below unlocks one input flag on inputHandler.
    DisableInputAll();

    while (!LevelManager.Started) {
      yield return 0;
    }

    // Disable energy system for tutorial
    UFE.MyLevelManager.m_playerEnergySystem.m_ftueMultiplier = 0.0f;
    // The player's multiplier goes back to 1 after the charge stage. This coroutine never restores
    // the opponent's; the third lesson sets it back to 1.
    UFE.MyLevelManager.m_opponentEnergySystem.m_ftueMultiplier = 0.0f;

    // Wait for fight intro
    PanelTutorial.OnTutorialHideEvent(false, false, false);

    // The instruction text is started without being awaited, so the hint and progress bar below
    // appear while the text is still on screen.
    RGA.OnFTUE_Intro_Fight1("Welcome");

    {
        List<string> tutorialTextList = new List<string>();
        tutorialTextList.Add("k_TUT_GAMEPLAY_1_3");

        StartCoroutine(DelayedTutorialText(tutorialTextList, false, false));
    }
    // The tap hint is placed a quarter of the relative UI width along positive x. The block stage
    // uses the same offset along negative x, so the two hints appear on opposite sides.
    PanelTutorial.OnTutorialInputEvent("Tap", new Vector3(UIManager.RelativeSize.x / 4.0f, 0.0f), true);
    PanelTutorialProgress.OnProgressInitEvent(I2.Loc.ScriptLocalization.Get("k_TUT_GAMEPLAY_1_3_2"), 0, COUNT_ATTACK_TAP);

    // Wait for tap attack
    if (panelSpecial == null) {
      panelSpecial = FindObjectOfType<PanelGameSpecial>();
    }

    // The tag is set before hooking the opponent's OnHit, so the first counted hit already sends
    // the tap event. The counter is reset after hooking, and it starts from 0 for this stage.
    m_tutorialCounterTag = "TAP";

    inputHandler.m_disableTapAttacks = false;
    oppControls.m_callBackMgr.Del_OnHit += OnTutorialCounter;
    _tutorialCounter = 0;

    // The first wait only ends when one hit lands. That first hit switches the screen from the
    // hint to the progress bar. The second wait then runs until the third hit, for example hits 1,
    // 2, 3 giving a counter of 3, which ends the loop.
    while (_tutorialCounter == 0) {
      yield return 0;
    }

    PanelTutorialProgress.OnProgressEnableEvent(true, false);
    PanelTutorial.OnTutorialHideEvent(true, false, true);
    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);

    while (_tutorialCounter < COUNT_ATTACK_TAP) {
      yield return 0;
    }

    // Taps are disabled and the callback is removed before the pause, so extra hits during the
    // delays are not counted toward the swipe stage. The full bar stays up for 0.5 seconds before
    // it is hidden.
    inputHandler.m_disableTapAttacks = true;
    oppControls.m_callBackMgr.Del_OnHit -= OnTutorialCounter;

    yield return new WaitForSeconds(0.5f);
    
    PanelTutorialProgress.OnProgressEnableEvent(false, false);
    m_tutorialCounterTag = string.Empty;

    yield return new WaitForSeconds(0.75f);
    PanelTutorial.OnTutorialHideEvent(false, false, false);

    {
        List<string> tutorialTextList = new List<string>();
        tutorialTextList.Add("k_TUT_GAMEPLAY_1_4");

        StartCoroutine(DelayedTutorialText(tutorialTextList, false, false));
    }
    PanelTutorial.OnTutorialInputEvent("Drag", Vector3.zero, false);
    PanelTutorialProgress.OnProgressInitEvent(I2.Loc.ScriptLocalization.Get("k_TUT_GAMEPLAY_1_4_2"), 0, COUNT_ATTACK_SWIPE);

    // Wait for swipe attack
    inputHandler.m_disableSwipeAttacks = false;

    // The swipe stage repeats the tap stage's pattern on the same opponent OnHit callback, with
    // its own tag and a target of COUNT_ATTACK_SWIPE.
    m_tutorialCounterTag = "SWIPE";
    
    oppControls.m_callBackMgr.Del_OnHit += OnTutorialCounter;
    _tutorialCounter = 0;

    while (_tutorialCounter == 0) {
      yield return 0;
    }

    PanelTutorialProgress.OnProgressEnableEvent(true, false);
    PanelTutorial.OnTutorialHideEvent(true, false, true);
    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);


    while (_tutorialCounter < COUNT_ATTACK_SWIPE) {
      yield return 0;
    }

    inputHandler.m_disableSwipeAttacks = true;
    oppControls.m_callBackMgr.Del_OnHit -= OnTutorialCounter;

    yield return new WaitForSeconds(0.5f);

    PanelTutorialProgress.OnProgressEnableEvent(false, false);
    m_tutorialCounterTag = string.Empty;

    yield return new WaitForSeconds(0.75f);
    PanelTutorial.OnTutorialHideEvent(false, false, false);


    {
        List<string> tutorialTextList = new List<string>();
        tutorialTextList.Add("k_TUT_GAMEPLAY_1_5");

        StartCoroutine(DelayedTutorialText(tutorialTextList, false, false));
    }
    PanelTutorial.OnTutorialInputEvent("Default", new Vector3(-UIManager.RelativeSize.x / 4.0f, 0.0f), true);
    PanelTutorialProgress.OnProgressInitEvent(I2.Loc.ScriptLocalization.Get("k_TUT_GAMEPLAY_1_5_2"), 0, COUNT_ATTACK_BLOCK);

    // Wait for block
    inputHandler.m_disableBlock = false;

    // The block stage counts the player's OnBlockHit rather than opponent hits. It first waits for
    // the player to hold block at all, because the opponent only attacks inside the loop below.
    m_tutorialCounterTag = "BLOCK";

    playerControls.m_callBackMgr.Del_OnBlockHit += OnTutorialCounter;
    _tutorialCounter = 0;

    while (!playerControls.isBlocking) {
      yield return 0;
    }

    PanelTutorialProgress.OnProgressEnableEvent(true, false);
    PanelTutorial.OnTutorialHideEvent(true, false, true);
    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    

    // Each pass makes the AI attack once and waits a second. If no blocked hit was counted and the
    // player has let go of block, the progress bar is hidden and the instruction and hint return
    // until block is held again. For example, if the player releases before the hit lands, the
    // counter stays 0, the prompt reappears, and the next pass attacks again.
    while (_tutorialCounter < COUNT_ATTACK_BLOCK) {
      ai.TutorialAttack();
      yield return new WaitForSeconds(1.0f);

      if (_tutorialCounter < COUNT_ATTACK_BLOCK && !playerControls.isBlocking) { 
        PanelTutorialProgress.OnProgressEnableEvent(false, false);
        PanelTutorial.OnTutorialHideEvent(false, false, false);
        List<string> tutorialTextList = new List<string>();
        tutorialTextList.Add("k_TUT_GAMEPLAY_1_5");

        StartCoroutine(DelayedTutorialText(tutorialTextList, false, false));
        PanelTutorial.OnTutorialInputEvent("Default", new Vector3(-UIManager.RelativeSize.x / 4.0f, 0.0f), true);

        while (!playerControls.isBlocking) {
          yield return 0;
        }

        PanelTutorial.OnTutorialHideEvent(true, false, true);
        PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
        PanelTutorialProgress.OnProgressEnableEvent(true, false);
      }
    }

    PanelTutorialProgress.OnProgressEnableEvent(false, false);

    inputHandler.m_disableBlock = true;
    playerControls.m_callBackMgr.Del_OnBlockHit -= OnTutorialCounter;
    // The block input and callback are cleared before the one-second pause so no late blocked hit
    // counts toward the charge stage.
    m_tutorialCounterTag = string.Empty;

    yield return new WaitForSeconds(1.0f);
    PanelTutorial.OnTutorialHideEvent(false, false, false);

    {
        List<string> tutorialTextList = new List<string>();
        tutorialTextList.Add("k_TUT_GAMEPLAY_1_7");

        StartCoroutine(DelayedTutorialText(tutorialTextList, false, false));
    }
    PanelTutorial.OnTutorialInputEvent("Default", new Vector3(UIManager.RelativeSize.x / 4.0f, 0.0f), true);

    // Wait for charge attack
    inputHandler.m_disableCharge = false;

    // The charge stage hooks the input handler's charge event, which binds to the parameterless
    // OnTutorialCounter. That overload sends the CHARGE event and counts one.
    RGA.OnFTUE_Intro_Fight1("Charge_Attack");

    m_tutorialCounterTag = "CHARGE";

    inputHandler.OnChargeAttackEvent += OnTutorialCounter;
    _tutorialCounter = 0;

    while (_tutorialCounter < COUNT_ATTACK_CHARGE) {
      yield return 0;
    }

    // No progress bar was set up for the charge stage, so only the hint is cleared here.
    PanelTutorial.OnTutorialHideEvent(true, false, false);
    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    
    inputHandler.m_disableCharge = true;
    inputHandler.OnChargeAttackEvent -= OnTutorialCounter;
    m_tutorialCounterTag = string.Empty;

    // Wait for player to return to idle
    yield return new WaitForSeconds(1.0f);
    // After the charge, the lesson waits one second and then for one idle callback from the player
    // before unlocking the fight, so free play does not begin mid-animation.
    playerControls.m_callBackMgr.Del_OnIdle += OnTutorialCounter;
    _tutorialCounter = 0;

    while (_tutorialCounter < 1) {
      yield return 0;
    }

    playerControls.m_callBackMgr.Del_OnIdle -= OnTutorialCounter;
    EnableInputAll();
    // Input and AI decisions are switched on for a stretch of free fighting, and the player's
    // energy multiplier is set back to 1 so energy can build.
    ai.TutorialDisableDecisions(false);

    
    // Enable energy system for tutorial
    UFE.MyLevelManager.m_playerEnergySystem.m_ftueMultiplier = 1.0f;

    // Wait for SP Attacks
    if (UFE.MyLevelManager.m_playerEnergySystem.m_energy < 8.0f) {
      // The energy prompt appears only when the player has less than 8 energy at this point;
      // otherwise the wait is skipped. The progress bar is set up with a target of 0, so it shows
      // the label rather than a count.
      PanelTutorialProgress.OnProgressInitEvent(I2.Loc.ScriptLocalization.Get("k_TUT_GAMEPLAY_1_9_2"), 0, 0);
      PanelTutorialProgress.OnProgressEnableEvent(true, false);

      while (UFE.MyLevelManager.m_playerEnergySystem.m_energy < 8.0f) {
        yield return 0;
      }

      PanelTutorialProgress.OnProgressEnableEvent(false, true);
    }

    RGA.OnFTUE_Intro_Fight1("Enables_SP_Attack");

    // Both sides are frozen again before the special stage. Only special attacks are re-enabled
    // below, and the widget for special slot 0 is highlighted with the tap hint at its position.
    DisableInputAll();
    ai.TutorialDisableDecisions(true);
    yield return new WaitForSeconds(1.0f);

    inputHandler.m_disableSpecialAttacks = false;

    objWidget = panelSpecial.GetSpecialObject(0).gameObject;
    PanelTutorial.OnTutorialWidgetEvent(objWidget, true, false);
    PanelTutorial.OnTutorialHideEvent(false, false, false);
    PanelTutorial.OnTutorialHeightEvent(-112.0f);

    {
        List<string> tutorialTextList = new List<string>();
        tutorialTextList.Add("k_TUT_GAMEPLAY_1_10_2");

        StartCoroutine(DelayedTutorialText(tutorialTextList, true, true));
    }
    PanelTutorial.OnTutorialInputEvent("Tap", objWidget.transform.position, false);

    // Every move the player starts is passed to OnTutorialCounterSpecialMove, which counts only
    // moves whose reversal type is INIT_1.
    playerControls.m_callBackMgr.Del_OnSetMove += OnTutorialCounterSpecialMove;
    _tutorialCounter = 0;

    while (_tutorialCounter < 1) {
      yield return 0;
    }

    playerControls.m_callBackMgr.Del_OnSetMove -= OnTutorialCounterSpecialMove;
    // Once the special is used, the AI steps forward, and the panel height is set back to -434
    // before the tutorial panel is disabled.
    ai.TutorialMoveForward();

    PanelTutorial.OnTutorialHeightEvent(-434.0f);
    PanelTutorial.OnTutorialWidgetEvent(objWidget, false, false);
    PanelTutorial.OnTutorialHideEvent(true, false, false);
    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialEnableEvent(false, false, false);

    _tutorialEnd = true;
  }

  /// <summary>
  /// Teaches the pin meter. The opponent fights with its configured behaviour, and a pointer shows
  /// the special when the opponent's health drops low. Once the pin QTE opens, the player must land
  /// three meter successes. A fail freezes time for an explanation, and a tap outside the middle
  /// zone shows the tap-zone prompt. The lesson ends at the results screen with a save.
  /// </summary>
  private IEnumerator DelayedGameplayTutorial_2() {
    GameManager gameManager = GameManager.Instance;
    PanelGameInput inputHandler = LevelManager.Instance.InputHandler;
    ControlsScript playerControls = UFE.GetPlayer1ControlsScript();
    ControlsScript oppControls = UFE.GetPlayer2ControlsScript();
    PanelGameQTE panelQTE = null;
    PanelGameQTESwing panelQTESwing = null;
    PanelGameResults panelResults = null;
    GameObject objWidget = null;
    PanelGameSpecial pnlSpecial = null;

    GameObject tutorialObj = null;
    bool specialVisible = false;
    bool specialVisibleNew = specialVisible;

    bool displayedSpecial = false;
    
    OpponentData oppData = GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0);
    RalletecRandomAI ai = (RalletecRandomAI)UFE.GetPlayer2Controller().cpuController;
    // The AI is configured from the fight's first opponent data, and its decisions are never
    // disabled in this lesson.
    ai.SetBehaviour(oppData);
    

    // Wait for level manager to start
    while (!LevelManager.Started) {
      yield return 0;
    }

    
    // Wait for QTE PIN
    if (pnlSpecial == null) {
      pnlSpecial = FindObjectOfType<PanelGameSpecial>();
    }

    // Each frame until the game enters the EVENT state: once the opponent's health factor is at or
    // below the pin threshold and the grid shows more than one special, a pointer is placed 96
    // units above special slot 2's object. Example: health falls to the threshold with two
    // specials showing, so the pointer appears and displayedSpecial latches true. If the grid then
    // hides, or one special or fewer remains, the pointer is cleared and the flags reset, so it
    // can appear again.
    while (UIManager.StateGame != UIManager.GameState.EVENT) {
      float healthMin = GameVariables.Instance.GameplayVariables.PIN_HEALTH_QTE;

      if (oppControls.MyHealthManager.FactorHealth <= healthMin && !displayedSpecial) {
        tutorialObj = pnlSpecial.GetSpecialObject(2).objSpecial;

        specialVisibleNew = pnlSpecial.gridSpecials.gameObject.activeInHierarchy && pnlSpecial.GetSpecialCount() > 1;

        if (specialVisible != specialVisibleNew) {
          if (specialVisibleNew) {
            PanelTutorial.OnTutorialBlockEvent(false);
            PanelTutorial.OnTutorialEnableEvent(true, false, true);
            PanelTutorial.OnTutorialHideEvent(true, false, true);
            PanelTutorial.OnTutorialInputEvent("PointDown", tutorialObj.transform.TransformPoint(new Vector3(0, 96)), false);
          } else {
            PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
          }

          specialVisible = specialVisibleNew;
          displayedSpecial = specialVisibleNew;
        }
      } else if (!pnlSpecial.gridSpecials.gameObject.activeInHierarchy || pnlSpecial.GetSpecialCount() <= 1) {
        if (displayedSpecial && tutorialObj != null) {
          PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
          PanelTutorial.OnTutorialEnableEvent(false, false, false);

          displayedSpecial = false;
          specialVisible = false;
          specialVisibleNew = false;
        }
      }

      yield return 0;
    }

    // The pointer is removed if it was still showing when the EVENT state began.
    if (displayedSpecial && tutorialObj != null) {
      PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
      PanelTutorial.OnTutorialEnableEvent(false, false, false);
      PanelTutorial.OnTutorialHideEvent(true, false, true);
    }

    // Wait for QTE PIN widget
    while (panelQTE == null) {
      // FindObjectOfType returns null until the QTE panel exists, so both lookups are retried once
      // per frame.
      panelQTE = FindObjectOfType<PanelGameQTE>();
      yield return 0;
    }

    while (panelQTESwing == null) {
      panelQTESwing = panelQTE.panelSwing.GetComponent<PanelGameQTESwing>();
      yield return 0;
    }

    objWidget = panelQTESwing.barMeter.gameObject;

    // The lesson flags are raised only here, so Active is false during the fight leading up to the
    // pin.
    _tutorialActive = true;
    _tutorialEnd = false;

    panelQTESwing.SetTutorialPin(true);
    PanelTutorial.OnTutorialEnableEvent(true, false, true);
    PanelTutorial.OnTutorialHideEvent(true, false, true);
    PanelTutorial.OnTutorialHeightEvent(-92.0f);
    RGA.On_FTUE_PIN("Pin_Meter", "Pin_Meter", string.Empty);
    Time.timeScale = 1.0f;
    _tutorialCounter = 0;
    // Misses are counted locally and sent with each success report.
    int _unsuccessfulCount = 0;

    // Runs until three successes. Each pass first waits until the meter reaches its middle zone or
    // is set.
    while (_tutorialCounter < 3) {
      
      // Wait for middle zone or successful hit
      while (!panelQTESwing.GetMeterMiddle() && !panelQTESwing.GetMeterSet()) { 

        if (panelQTESwing.tutorialFail) {
          // Time is frozen while the miss text shows. DelayedTutorialText waits by yielding
          // frames, and those still run at a time scale of 0. A WaitForSeconds placed here would
          // never finish until the time scale went back to 1.
          Time.timeScale = 0.0f;
          PanelTutorial.OnTutorialHideEvent(false, false, false);
          
          yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_GAMEPLAY_2_4" }, true, true));
          _unsuccessfulCount++;
          RGA.On_FTUE_PIN("Pin_Meter_Miss", "Opponent_Breakout", string.Empty);

          PanelTutorial.OnTutorialHideEvent(true, false, false);
          panelQTESwing.tutorialFail = false;

          Time.timeScale = 1.0f;
        }
        yield return 0;
      }
      
      // Tutorial is not in the middle of the meter
      if (!panelQTESwing.GetMeterSet()) {
        // The meter reached the middle without being set, so the tap-zone text and bar highlight
        // stay up until the player sets it.
        PanelTutorial.OnTutorialHideEvent(false, false, false);
        StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_GAMEPLAY_2_3" }, false, false));
        PanelTutorial.OnTutorialWidgetEvent(objWidget, true, false);

        // Wait for successful player end QTE
        while (!panelQTESwing.GetMeterSet()) {
          yield return 0;
        }

        RGA.On_FTUE_PIN("Pin_Meter_Tap", "Tap_Zone", string.Empty);
        PanelTutorial.OnTutorialWidgetEvent(objWidget, false, false);
        PanelTutorial.OnTutorialHideEvent(true, false, false);
      }

      _tutorialCounter++;
      // The success number is appended to both event names and the miss count is turned into a
      // string. For example, the second success after one miss sends "Pin_Meter_Tap2",
      // "Pin_Success2" and "1".
      RGA.On_FTUE_PIN("Pin_Meter_Tap" + _tutorialCounter, "Pin_Success" + _tutorialCounter, _unsuccessfulCount + string.Empty);

      // Wait for QTE meter prompt PIN from opponent
      if (_tutorialCounter < 3) {
        // After the first and second successes, the loop waits for the meter to clear before
        // looking for the next prompt. After the third success, it moves straight on to waiting
        // for results.
        while (panelQTESwing.GetMeterSet()) {
          yield return 0;
        }
      }
    }

    while (UIManager.StateGame != UIManager.GameState.RESULTS) {
      yield return 0;
    }
    RGA.On_FTUE_XP_Increase("XP_Increase", "Increase_Manager_Level");
    RGA.On_FTUE_XP_Increase("Char_Upgrade", "Use_Cash");

    gameManager.MySaveData.Save();
    yield return new WaitForEndOfFrame();

    // The lesson is reset here rather than in CompleteTutorial, which keeps GAMEPLAY_2 and Active
    // set until this point.
    _tutorialActive = false;
    _tutorialEnd = true;
    _tutorial = eTutorial.NONE;


    yield break;
  }

  /// <summary>
  /// Teaches the reversal. The opponent fights freely until special slot 2 is ready. Then both
  /// sides freeze and the AI is scripted through a charge attack until its reversal window opens,
  /// and time stops while the player is pointed at the reversal control. After the reversal, the
  /// fight resumes, and the same low-health special pointer as in the pin lesson runs until
  /// ENDGAME.
  /// </summary>
  private IEnumerator DelayedGameplayTutorial_3() { 
    GameManager gameManager = GameManager.Instance;
    ControlsScript oppControls = UFE.GetPlayer2ControlsScript();
    PanelGameSpecial pnlSpecial = null;

    GameObject tutorialObj = null;
    bool specialVisible = false;
    bool specialVisibleNew = specialVisible;

    bool displayedSpecial = false;

    _tutorialActive = true;
    _tutorialEnd = false;
    
    OpponentData oppData = gameManager.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0);
    RalletecRandomAI ai = (RalletecRandomAI)UFE.GetPlayer2Controller().cpuController;
    // The AI is configured from the fight's first opponent data, then given free decisions once
    // the level has started.
    ai.SetBehaviour(oppData);

    while (!LevelManager.Started) {
      yield return 0;
    }

    EnableInputAll();
    ai.TutorialDisableDecisions(false);

    if (pnlSpecial == null) {
      pnlSpecial = FindObjectOfType<PanelGameSpecial>();
    }

    // Free fighting continues until special slot 2 reports Ready, which starts the scripted part.
    while (!pnlSpecial.GetSpecialObject(2).Ready) {
      yield return 0;
    }

    // Mock do nothing instruction
    DisableInputAll();
    // Input and AI decisions are both off, so the two forward steps and the charge attack below
    // are the only things the opponent does.
    ai.TutorialDisableDecisions(true);

    yield return new WaitForSeconds(0.25f);
    ai.TutorialMoveForward();

    yield return new WaitForSeconds(0.25f);
    ai.TutorialMoveForward();

    PanelTutorial.OnTutorialEnableEvent(true, false, false);
    PanelTutorial.OnTutorialHideEvent(false, false, false);
    PanelTutorial.OnTutorialHeightEvent(-112.0f);
    yield return new WaitForEndOfFrame();

    // The text is awaited, so the AI's scripted attack only starts after the player dismisses it.
    yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_GAMEPLAY_3_1" }, true, true));
    PanelTutorial.OnTutorialHideEvent(true, false, false);

    yield return new WaitForSeconds(0.25f);
    ai.TutorialMoveForward();

    yield return new WaitForSeconds(0.25f);
    ai.TutorialChargeAttack();

    yield return new WaitForSeconds(0.25f);
    // The counter is hooked onto the opponent's reversal-window callback just after the charge
    // attack. The loop ends on the first window opening.
    UFE.GetPlayer2ControlsScript().m_callBackMgr.Del_OnReversalWindowOpen += OnTutorialCounter;
    _tutorialCounter = 0;

    while (_tutorialCounter < 1) {
      yield return 0;
    }

    UFE.GetPlayer2ControlsScript().m_callBackMgr.Del_OnReversalWindowOpen -= OnTutorialCounter;
    yield return new WaitForSeconds(1.0f);
    
    if (pnlSpecial == null) {
      pnlSpecial = FindObjectOfType<PanelGameSpecial>();
    }

    // Time is frozen for the reversal prompt, and every wait until the time scale is restored is a
    // frame yield or a text coroutine that yields frames. A scaled WaitForSeconds here would never
    // finish.
    Time.timeScale = 0.0f;

    PanelTutorial.OnTutorialHideEvent(false, false, false);
    yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_GAMEPLAY_3_2", "k_TUT_GAMEPLAY_3_3" }, true, true));

    RGA.On_FTUE_Reversal("Intro_Fight3", "Signature_Move");

    PanelTutorial.OnTutorialHeightEvent(-112.0f);
    // This text is not awaited, so the reversal hint, highlight and special input are set up while
    // it shows.
    StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_GAMEPLAY_3_5" }, true, true));
    tutorialObj = pnlSpecial.GetSpecialObject(2).objReversal;
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);
    LevelManager.Instance.InputHandler.m_disableSpecialAttacks = false;

    // The reversal event is static on PanelGameSpecial, so the handler is removed right after the
    // first reversal; otherwise it would go on counting reversals later on.
    PanelGameSpecial.OnSpecialReversalEvent += OnTutorialCounter;
    _tutorialCounter = 0;

    while (_tutorialCounter < 1) {
      yield return 0;
    }

    PanelGameSpecial.OnSpecialReversalEvent -= OnTutorialCounter;

    LevelManager.Instance.InputHandler.m_disableSpecialAttacks = true;
    // Time resumes only after special input has been disabled again.
    Time.timeScale = 1.0f;

    RGA.On_FTUE_Reversal("Intro_Fight3", "Reverse_Signature");
    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialEnableEvent(false, false, false);
    PanelTutorial.OnTutorialHideEvent(true, false, true);

    yield return new WaitForSeconds(1.0f);
    EnableInputAll();
    ai.TutorialDisableDecisions(false);
    // Input, AI decisions and the opponent's energy gain all come back after a one-second pause.
    // The first lesson sets the opponent multiplier to 0, and this is the only place it is set
    // back to 1.
    UFE.MyLevelManager.m_opponentEnergySystem.m_ftueMultiplier = 1.0f;

    // Nothing is pointed out until the opponent's health factor reaches the pin threshold. After
    // that, the same pointer loop as the pin lesson runs until the fight's ENDGAME state.
    float healthMin = GameVariables.Instance.GameplayVariables.PIN_HEALTH_QTE;
    displayedSpecial = false;

    while (oppControls.MyHealthManager.FactorHealth > healthMin) {
      yield return 0;
    }

    PanelTutorial.OnTutorialBlockEvent(false);
    PanelTutorial.OnTutorialEnableEvent(true, false, false);

    tutorialObj = pnlSpecial.GetSpecialObject(2).objSpecial;
    specialVisible = false;
    specialVisibleNew = specialVisible;

    while (UIManager.StateGame != UIManager.GameState.ENDGAME) {
      if (oppControls.MyHealthManager.FactorHealth <= healthMin && !displayedSpecial) {
        tutorialObj = pnlSpecial.GetSpecialObject(2).objSpecial;

        specialVisibleNew = pnlSpecial.gridSpecials.gameObject.activeInHierarchy && pnlSpecial.GetSpecialCount() > 1;

        if (specialVisible != specialVisibleNew) {
          if (specialVisibleNew) {
            PanelTutorial.OnTutorialBlockEvent(false);
            PanelTutorial.OnTutorialEnableEvent(true, false, true);
            PanelTutorial.OnTutorialHideEvent(true, false, true);
            PanelTutorial.OnTutorialInputEvent("PointDown", tutorialObj.transform.TransformPoint(new Vector3(0, 96)), false);
          } else {
            PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
          }

          specialVisible = specialVisibleNew;
          displayedSpecial = specialVisibleNew;
        }
      } else if (!pnlSpecial.gridSpecials.gameObject.activeInHierarchy || pnlSpecial.GetSpecialCount() <= 1) {
        if (displayedSpecial && tutorialObj != null) {
          PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
          PanelTutorial.OnTutorialEnableEvent(false, false, false);

          displayedSpecial = false;
          specialVisible = false;
          specialVisibleNew = false;
        }
      }

      yield return 0;
    }

    if (displayedSpecial && tutorialObj != null) {
      PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
      PanelTutorial.OnTutorialEnableEvent(false, false, false);
      PanelTutorial.OnTutorialHideEvent(true, false, true);
    }

    // The pointer and panel are cleared unconditionally at the end, in addition to the cleanup
    // just above that runs only when the pointer was showing.
    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialEnableEvent(false, false, false);
    _tutorialActive = false;
    _tutorialEnd = true;
  }

  #endregion

#region Methods - Gameplay : Utility 
/// <summary>
/// Both wrappers go through the level manager's input handler, so they act on whichever handler the
/// current level has.
/// </summary>
private void DisableInputAll() {
    UFE.MyLevelManager.InputHandler.DisableInputAll();
  }

  private void EnableInputAll() {
    UFE.MyLevelManager.InputHandler.EnableInputAll();
  }

  /// <summary>
  /// The overloads share one name so that each "+= OnTutorialCounter" binds to whichever signature
  /// that callback's delegate uses. Every overload adds one to _tutorialCounter and pushes the new
  /// value to the progress bar. This parameterless one sends an event only for the CHARGE tag.
  /// </summary>
  private void OnTutorialCounter() {
    switch (m_tutorialCounterTag) {
      case "CHARGE":
        RGA.OnFTUE_Intro_Fight1("Tap_Hold_Release_Right");
        break;
    }

    _tutorialCounter++;
    PanelTutorialProgress.OnProgressUpdateEvent(_tutorialCounter);
  }

  /// <summary>
  /// Sends the event before counting, so the attempt number is the counter plus one. For example,
  /// the third tap hit arrives with the counter at 2 and sends "Tap_Right3".
  /// </summary>
  private void OnTutorialCounter(Hit hit) {
    switch (m_tutorialCounterTag) {
      case "TAP":
        RGA.OnFTUE_Intro_Fight1("Tap_Right" + (_tutorialCounter + 1));
        break;

      case "SWIPE":
        RGA.OnFTUE_Intro_Fight1("Swipe_Right" + (_tutorialCounter + 1));
        break;

      case "BLOCK":
        RGA.OnFTUE_Intro_Fight1("Tap_Hold_Left");
        break;
    }

    _tutorialCounter++;
    PanelTutorialProgress.OnProgressUpdateEvent(_tutorialCounter);
  }

  private void OnTutorialCounter(MoveInfo move) {
    _tutorialCounter++;
    PanelTutorialProgress.OnProgressUpdateEvent(_tutorialCounter);
  }

  /// <summary>
  /// Moves whose reversal type is not INIT_1 are ignored, so ordinary attacks during the special
  /// stage do not end it.
  /// </summary>
  private void OnTutorialCounterSpecialMove(MoveInfo move) {
    if (move.m_reversalType == eReversalResult.INIT_1) {
      RGA.OnFTUE_Intro_Fight1("Use_SP");
      _tutorialCounter++;
      PanelTutorialProgress.OnProgressUpdateEvent(_tutorialCounter);
    }
  }

  private void OnTutorialCounter(float reverseTime) {
    _tutorialCounter++;
    PanelTutorialProgress.OnProgressUpdateEvent(_tutorialCounter);
  }

  // Special move reverse
  private void OnTutorialCounter(eButton button, float reverseTime) {
    // Counts each reversal from the static PanelGameSpecial event, whatever its button or time.
    _tutorialCounter++;
    PanelTutorialProgress.OnProgressUpdateEvent(_tutorialCounter);
  }
  #endregion Methods - Gameplay : Utility

#region Methods - Menu Tutorial

  /// <summary>
  /// Starts one menu lesson by coroutine name, after stopping anything running. Values without a
  /// case only stop coroutines. The method names must match the strings exactly.
  /// </summary>
  public void StartMenuTutorial(eTutorial tutorial) {
    StopAllCoroutines();

    switch (tutorial) {
      case eTutorial.LOOT_1:
        StartCoroutine("DelayedMenuTutorialLoot_1");
        break;

      case eTutorial.STORY_1:
        StartCoroutine("DelayedMenuTutorialStory_1");
        break;

      case eTutorial.STORY_2:
        StartCoroutine("DelayedMenuTutorialStory_2");
        break;

      case eTutorial.UPGRADE_1:
        StartCoroutine("DelayedMenuTutorialUpgrade_1");
        break;

      case eTutorial.HEAL_1:
        StartCoroutine("DelayedMenuTutorialHeal_1");
        break;

      case eTutorial.REVIVE_1:
        StartCoroutine("DelayedMenuTutorialRevive_1");
        break;

      case eTutorial.TEAM_1:
        StartCoroutine("DelayedMenuTutorialTeam_1");
        break;
    }
  }

  /// <summary>
  /// Walks the player through two starter loot cases. Each case is skipped when its reward
  /// character is already owned. For each case still needed, the currency to buy it is granted and
  /// shown, the store popup is run, the case is granted, the same currency is spent, and the case
  /// is opened. Then LOOT_1 is marked complete, the game is saved, and the story lesson starts.
  /// </summary>
  private IEnumerator DelayedMenuTutorialLoot_1() {
    GameManager gameManager = GameManager.Instance;
    PanelMenuNavigation pnlNavigation = FindObjectOfType<PanelMenuNavigation>();
    PanelMenuLoot pnlLoot = FindObjectOfType<PanelMenuLoot>();
    PanelPopupStoreItemInfo pnlItemInfo = null;
    PanelPopupItemReward pnlItemReward = null;

    // The two costs come from the tutorial data. A currency type of None skips both the granting
    // and the spending of that currency.
    NorneRex.dm itemCost = new NorneRex.dm(GameVariables.Instance.TutorialData.Tutorial_CostType, GameVariables.Instance.TutorialData.Tutorial_CostAmt);
    NorneRex.dm itemCost2 = new NorneRex.dm(GameVariables.Instance.TutorialData.Tutorial_CostType2, GameVariables.Instance.TutorialData.Tutorial_CostAmt2);
    GachaItem itemInfo = null;
    ItemInfo itemReward = null;

    // The owned and new-character lists are cleared before the first ownership check below. The
    // navigation is refreshed only when the new-character list existed.
    if (gameManager.MyPlayerData.OwnedCharacters != null) {
      gameManager.MyPlayerData.OwnedCharacters.Clear();
    }

    if (gameManager.MyPlayerData.NewOwnedCharacters != null) {
      gameManager.MyPlayerData.NewOwnedCharacters.Clear();
      PanelMenuNavigation.OnRefreshNavigationEvent(PanelMenuNavigation.NavigationState.SQUAD);
    }

    _tutorialActive = true;
    _tutorialEnd = false;

    _tutorial = eTutorial.LOOT_1;

    PanelTutorial.OnTutorialEnableEvent(true, false, false);
    PanelTutorial.OnTutorialHideEvent(true, false, true);

    // Wait for menu intro       
    while (!UIManager.IntroComplete) {
      // The panel stays enabled but hidden until the menu intro completes and one more second
      // passes.
      yield return 0;
    }

    yield return new WaitForSeconds(1.0f);

    // Play off event, Wait for loot prompt
    PanelTutorial.OnTutorialEnableEvent(true, true, false);
    PanelTutorial.OnTutorialHideEvent(false, false, false);

    // The first loot steps run only if the first lesson character is missing. The check uses
    // TutorialChar_2_1 with Tutorial_CharRarity_1.
    if (gameManager.MyPlayerData.GetOwnedCharacter(GameVariables.Instance.TutorialData.TutorialChar_2_1, GameVariables.Instance.TutorialData.Tutorial_CharRarity_1) == null) {

      RGA.On_Episode2_Available();

      yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_LOOT_1_1" }, true, true));

      PanelTutorial.OnTutorialHideEvent(true, false, false);
      itemInfo = new GachaItem(eItemCategory.GACHA, (int)GachaType.FTUE1, 0, 1);
      itemReward = new ItemInfo(eItemCategory.CURRENCY, (int)itemCost.CurrencyType, 0, (int)itemCost.Amount, 0);

      if (itemCost.CurrencyType != NorneRex.eCurrency.None) {
        // Play purchase
        if (PanelMenuPlayer.OnToggleTallyEvent != null) {
          PanelMenuPlayer.OnToggleTallyEvent(false);
        }

        // The case's price is granted here and spent after the store popup. For example, a price
        // of 100 adds 100 and later removes 100, so the wallet ends where it began.
        gameManager.MyPlayerData.MyWallet.AddCurrency(itemCost.CurrencyType, (int)itemCost.Amount, null, false, null, "REWARD_FTUE");

        pnlItemReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward");
        pnlItemReward.ShowPopup(PanelMenuItemObject.GetTitle(eItemCategory.CURRENCY, (int)itemCost.CurrencyType), new List<ItemInfo>() { itemReward });

        while (PopupManager.GetInstance.PopupActive) {
          yield return 0;
        }
      }

      pnlItemInfo = PopupManager.GetInstance.ActivatePopUp<PanelPopupStoreItemInfo>("PanelPopupStoreItemInfo");
      pnlItemInfo.restrictBackbutton = true;
      pnlItemInfo.ShowPopupOverride(new ItemInfo(itemInfo), itemCost);

      while (PopupManager.GetInstance.PopupActive) {
        yield return 0;
      }

      // The case is added once the store popup has closed, whatever the player did in it.
      gameManager.MyPlayerData.MyPlayerInventory.MyItemsInventory.AddGacha(GachaType.FTUE1, 1);

      if (itemCost.CurrencyType != NorneRex.eCurrency.None) {
        gameManager.MyPlayerData.MyWallet.SpendCurrency(itemCost.CurrencyType, (int)itemCost.Amount, "com.seldetro.wwemayhem.gacha.ftue1", 1, null, false);
      }


      // Play reward
      pnlItemReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward");
      pnlItemReward.ShowPopup(PanelMenuItemObject.GetTitle(eItemCategory.GACHA, (int)GachaType.FTUE1), new List<GachaItem>() { itemInfo });

      // Wait for player to leave pop-up
      while (PopupManager.GetInstance.PopupActive) {
        yield return 0;
      }
      // After the reward popup closes, the menu moves to the loot screen and waits for its
      // transition. It then waits 0.75 seconds of real time before the open sequence.
      UIManager.OnMenuUITransitionEvent(UIManager.MenuState.LOOT);
      PanelMenuLoot.OnAttemptLootClaimEvent(GachaType.MAX, true);

      if (pnlLoot == null) {
        pnlLoot = FindObjectOfType<PanelMenuLoot>();
      }

      while (pnlLoot.InTransition) {
        yield return 0;
      }

      yield return StartCoroutine(Utility.WaitForRealSeconds(0.75f));

      //POP loot case one  
      yield return StartCoroutine("DelayedMenuTutorialLootOpen", GachaType.FTUE1);

      PanelTutorial.OnTutorialHideEvent(false, false, false);
      yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_LOOT_1_4", "k_TUT_LOOT_1_5" }, true, true));
    }

    // The second case runs only if the second lesson character is missing. It switches to the loot
    // screen only if the first block did not already leave the menu there.
    if (gameManager.MyPlayerData.GetOwnedCharacter(GameVariables.Instance.TutorialData.TutorialChar_2_2, GameVariables.Instance.TutorialData.Tutorial_CharRarity_2) == null) {
      // Wait for loot prompt
      if (UIManager.StateMenu != UIManager.MenuState.LOOT) {
        UIManager.OnMenuUITransitionEvent(UIManager.MenuState.LOOT);
        PanelMenuLoot.OnAttemptLootClaimEvent(GachaType.MAX, true);

        if (pnlLoot == null) {
          pnlLoot = FindObjectOfType<PanelMenuLoot>();
        }

        while (pnlLoot.InTransition) {
          yield return 0;
        }

        yield return StartCoroutine(Utility.WaitForRealSeconds(0.75f));
      }

      PanelTutorial.OnTutorialHideEvent(true, false, false);

      itemInfo = new GachaItem(eItemCategory.GACHA, (int)GachaType.FTUE2, 0, 1);
      itemReward = new ItemInfo(eItemCategory.CURRENCY, (int)itemCost2.CurrencyType, 0, (int)itemCost2.Amount, 0);

      if (itemCost2.CurrencyType != NorneRex.eCurrency.None) {
        // Play purchase
        if (PanelMenuPlayer.OnToggleTallyEvent != null) {
          PanelMenuPlayer.OnToggleTallyEvent(false);
        }

        // The same add-then-spend pattern as the first case, using the second cost.
        gameManager.MyPlayerData.MyWallet.AddCurrency(itemCost2.CurrencyType, (int)itemCost2.Amount, null, false, null, "REWARD");

        pnlItemReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward"); 
        pnlItemReward.ShowPopup(PanelMenuItemObject.GetTitle(eItemCategory.CURRENCY, (int)itemCost2.CurrencyType), new List<ItemInfo>() { itemReward });

        while (PopupManager.GetInstance.PopupActive) {
          yield return 0;
        }
      }

      pnlItemInfo = PopupManager.GetInstance.ActivatePopUp<PanelPopupStoreItemInfo>("PanelPopupStoreItemInfo");
      pnlItemInfo.restrictBackbutton = true;
      pnlItemInfo.ShowPopupOverride(new ItemInfo(itemInfo), itemCost2);

      while (PopupManager.GetInstance.PopupActive) {
        yield return 0;
      }

      // The second case is granted after the store popup closes, and before its cost is spent.
      gameManager.MyPlayerData.MyPlayerInventory.MyItemsInventory.AddGacha(GachaType.FTUE2, 1);

      if (itemCost2.CurrencyType != NorneRex.eCurrency.None) {
        gameManager.MyPlayerData.MyWallet.SpendCurrency(itemCost2.CurrencyType, (int)itemCost2.Amount, GachaType.FTUE2.ToString(), 1, null, false);
      }

      // Play reward
      pnlItemReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward");
      pnlItemReward.ShowPopup(PanelMenuItemObject.GetTitle(eItemCategory.GACHA, (int)GachaType.FTUE2), new List<GachaItem>() { itemInfo });

      if (RGGameOfWhalesManager.IsGameOfWhalesEnable) {
        RGGameOfWhalesManager.Converting("shop", "com.seldetro.wwemayhem.gacha.ftue2", 1, "REWARD_FTUE");
      }

      while (PopupManager.GetInstance.PopupActive) {
        yield return 0;
      }

      // Create new loot buttons
      pnlLoot.LoadGachaLoot(eGachaTabType.MAIN);

      //POP loot case two
      yield return StartCoroutine("DelayedMenuTutorialLootOpen", GachaType.FTUE2);
    }

    // Tutorial completed
    gameManager.ProgressionData.TutorialData.SetTutorialComplete(eTutorial.LOOT_1);
    // The completion is recorded directly instead of through CompleteTutorial, so _tutorial still
    // reads LOOT_1 until the story lesson replaces it.
    gameManager.MySaveData.Save();

    yield return new WaitForEndOfFrame();
    // This is the last statement, so the StopAllCoroutines inside StartMenuTutorial ends this
    // coroutine with nothing left to run, and the story lesson starts after it.
    StartMenuTutorial(eTutorial.STORY_1);
  }

  /// <summary>
  /// Shows a drag hint on the given case's button until the case opens, then waits for the whole
  /// loot sequence. The case button must already exist in the loot panel when this starts.
  /// </summary>
  private IEnumerator DelayedMenuTutorialLootOpen(GachaType gacha) {
    PanelMenuLoot pnlLoot = UIManager.Instance.GetComponentInChildren<PanelMenuLoot>();
    GameObject tutorialObj = null;
    bool dragActive;

      tutorialObj = pnlLoot.GetLootSelectObject(gacha).gameObject;

      PanelTutorial.OnTutorialHideEvent(false, false, false);
      PanelTutorial.OnTutorialEnableEvent(true, false, false);
      // The text is not awaited, so the drag hint appears while it is shown.
      StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_LOOT_1_3" }, true, false));

    if (gacha == GachaType.FTUE1) {
      RGA.On_FTUE_LootCase("Loot1", "Drag_Lootcase1");
    } else if (gacha == GachaType.FTUE2) {
      RGA.On_FTUE_LootCase("Loot2", "Drag_Lootcase2");
    }

      PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);
      PanelTutorial.OnTutorialInputEvent("Drag", tutorialObj.transform.position, false);

      // The loop tracks drag state from the panel's current value, so a drag already in progress
      // is not treated as a new one.
      dragActive = pnlLoot.DragActive;

      do {
        // If a drag ends without opening the case, the hint comes back. If a drag starts, the hint
        // hides. For example: drag starts, the hint hides; the drag is released short, the hint
        // returns. The loop runs at least once and ends when LootOpen turns true.
        if (dragActive && !pnlLoot.DragActive) {
          PanelTutorial.OnTutorialHideEvent(false, false, false);
      PanelTutorial.OnTutorialInputEvent("Drag", tutorialObj.transform.position, false);

      dragActive = false;
        } else if(!dragActive && pnlLoot.DragActive) {
          PanelTutorial.OnTutorialHideEvent(true, false, false);
          PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
          dragActive = true;

        }

        yield return 0;
      } while (!MenuManager.Instance.LootOpen);

      PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
      PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
      PanelTutorial.OnTutorialHideEvent(true, false, true);
    // Play loot sequence

    yield return new WaitForEndOfFrame();

    // It waits for the loot sequence to start and then to end. Waiting only for LootActive to be
    // false could pass before the sequence had begun.
    while (!MenuManager.Instance.LootActive) {
      yield return 0;
    }

    while (MenuManager.Instance.LootActive) {
      yield return 0;
    }
  }

  /// <summary>
  /// Sets the story squad to the two lesson characters, opens the story screen on node selection,
  /// and points at node 0 until it is picked. Then it picks the first character for the squad and
  /// points at the fight button. When the fight starts, STORY_1 is completed and the second fight
  /// lesson is set up.
  /// </summary>
  private IEnumerator DelayedMenuTutorialStory_1() {
    GameManager gameManager = GameManager.Instance;
    PanelMenuNavigation pnlNavigation = FindObjectOfType<PanelMenuNavigation>();
    PanelMenuNodeSelect pnlNodeSelect = FindObjectOfType<PanelMenuNodeSelect>();
    PanelMenuSquadSelect pnlSquadSelect = FindObjectOfType<PanelMenuSquadSelect>();
    PanelMenuStory pnlStory = FindObjectOfType<PanelMenuStory>();
    Team storyTeam = null;

    GameObject tutorialObj = null;

    eCharacterNames charID_1 = gameManager.m_gameVariables.TutorialData.TutorialChar_2_1;
    eCharacterNames charID_2 = gameManager.m_gameVariables.TutorialData.TutorialChar_2_2;
    eRarity rarity = gameManager.m_gameVariables.TutorialData.Tutorial_CharRarity_2;

    // The flags and lesson are set before the menu intro finishes, so Active is true while the
    // intro plays.
    _tutorialActive = true;
    _tutorialEnd = false;

    _tutorial = eTutorial.STORY_1;

    PanelTutorial.OnTutorialEnableEvent(true, false, false);
    PanelTutorial.OnTutorialHideEvent(true, false, true);

    // Wait for menu intro
    while (!UIManager.IntroComplete) {
      yield return 0;
    }

    yield return new WaitForSeconds(0.5f);

    storyTeam = gameManager.MyPlayerData.MyTeam.GetTeam(eGameMode.STORY_MODE);

    List<SquadInfo> info = new List<SquadInfo>();
    info.Add(new SquadInfo(charID_1, rarity));
    info.Add(new SquadInfo(charID_2, rarity));
    // The squad is filled before the story screen opens, so the screen shows both characters.
    storyTeam.SetCharactersForSlots(eGameMode.STORY_MODE, info);

    yield return new WaitForEndOfFrame();
    UIManager.OnMenuUITransitionEvent(UIManager.MenuState.STORY);

    if (pnlStory == null) {
      pnlStory = FindObjectOfType<PanelMenuStory>();
    }

    while (pnlStory.InTransition) {
      yield return 0;
    }

    // Node selection is forced if the story panel opened in any other state.
    if (pnlStory.State != eStoryState.SELECT_NODE) {
      pnlStory.State = eStoryState.SELECT_NODE;
    }

    // Real-time waits keep counting even when the time scale is not 1.
    yield return new WaitForSecondsRealtime(pnlStory.delayOn);

    if (pnlNodeSelect == null) {
      pnlNodeSelect = FindObjectOfType<PanelMenuNodeSelect>();
    }

    yield return new WaitForSecondsRealtime(pnlNodeSelect.delayOn);

    while (pnlNodeSelect.InTransition) {
      yield return 0;
    }

    // It waits for the scroll's SpringPanel to be added and then to finish, so the node position
    // read below is where the list has come to rest.
    while (pnlNodeSelect.panelNodeScroll.GetComponent<SpringPanel>() == null) {
      yield return 0;
    }

    while (pnlNodeSelect.panelNodeScroll.GetComponent<SpringPanel>().enabled) {
      yield return 0;
    }
      
    tutorialObj = pnlNodeSelect.GetNodeObject(0, false).gameObject;
    // Drag scrolling on the node is turned off while it is pointed at, so the list cannot move it
    // away from the hint. It is turned back on once squad selection starts.
    tutorialObj.GetComponentInChildren<UIDragScrollView>().enabled = false;
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);
    PanelTutorial.OnTutorialHideEvent(true, true, false);
        
    // Wait for node select
    while (pnlStory.State != eStoryState.SELECT_SQUAD) {
      yield return 0;
    }
    
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    tutorialObj.GetComponentInChildren<UIDragScrollView>().enabled = true;

    // Wait for squad select
    if (pnlSquadSelect == null) {
      pnlSquadSelect = FindObjectOfType<PanelMenuSquadSelect>();
    }

    while (pnlSquadSelect.InTransition) {
      yield return 0;
    }

    PanelTutorial.OnTutorialHideEvent(true, true, false);
    // The first lesson character is set as the squad pick before the fight button is pointed out.
    PanelMenuSquadSelect.OnSquadSetEvent(new SquadInfo(charID_1, rarity));
    tutorialObj = pnlSquadSelect.buttonFight.gameObject;
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);
    PanelTutorial.OnTutorialHideEvent(true, true, false);

    RGA.On_FTUE_Node_Select(eTutorial.STORY_1);

    // Wait for player to fight
    while (!UIManager.Instance.BlockActive) {
      // A UI block becoming active is taken as the sign that the fight was started.
      yield return 0;
    }

    PanelTutorial.OnTutorialHideEvent(true, false, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    // CompleteTutorial runs while _tutorial is still STORY_1, so it marks that lesson done and
    // resets the state before GAMEPLAY_2 is loaded.
    CompleteTutorial();
  
    InitGameplayTutorial(eTutorial.GAMEPLAY_2);
  }

  /// <summary>
  /// Matches the first story lesson with these changes: it targets node 1, picks the second
  /// character, and waits for any TweenPosition on node selection to finish. Its final wait also
  /// ends if the game state leaves MENU. It then sets up the third fight lesson.
  /// </summary>
  private IEnumerator DelayedMenuTutorialStory_2() {
    GameManager gameManager = GameManager.Instance;
    PanelMenuNavigation pnlNavigation = FindObjectOfType<PanelMenuNavigation>();
    PanelMenuNodeSelect pnlNodeSelect = FindObjectOfType<PanelMenuNodeSelect>();
    PanelMenuSquadSelect pnlSquadSelect = FindObjectOfType<PanelMenuSquadSelect>();
    PanelMenuStory pnlStory = FindObjectOfType<PanelMenuStory>();
    Team storyTeam = null;

    GameObject tutorialObj = null;

    eCharacterNames charID_1 = gameManager.m_gameVariables.TutorialData.TutorialChar_2_1;
    eCharacterNames charID_2 = gameManager.m_gameVariables.TutorialData.TutorialChar_2_2;
    eRarity rarity = gameManager.m_gameVariables.TutorialData.Tutorial_CharRarity_2;

    _tutorialActive = true;
    _tutorialEnd = false;

    _tutorial = eTutorial.STORY_2;

    PanelTutorial.OnTutorialEnableEvent(true, false, false);
    PanelTutorial.OnTutorialHideEvent(true, false, true);

    // Wait for menu intro
    while (!UIManager.IntroComplete) {
      yield return 0;
    }

    yield return new WaitForSeconds(0.5f);

    storyTeam = gameManager.MyPlayerData.MyTeam.GetTeam(eGameMode.STORY_MODE);

    List<SquadInfo> info = new List<SquadInfo>();
    info.Add(new SquadInfo(charID_1, rarity));
    info.Add(new SquadInfo(charID_2, rarity));
    storyTeam.SetCharactersForSlots(eGameMode.STORY_MODE, info);

    yield return new WaitForEndOfFrame();
    UIManager.OnMenuUITransitionEvent(UIManager.MenuState.STORY);

    if (pnlStory == null) {
      pnlStory = FindObjectOfType<PanelMenuStory>();
    }

    // Unlike the first story lesson, this one does not wait for the story panel's transition, and
    // relies on the fixed delays that follow instead.
    if (pnlStory.State != eStoryState.SELECT_NODE) {
      pnlStory.State = eStoryState.SELECT_NODE;
    }

    yield return new WaitForSecondsRealtime(pnlStory.delayOn);
    yield return new WaitForEndOfFrame();
    yield return new WaitForSeconds(0.1f);

    if (pnlNodeSelect == null) {
      pnlNodeSelect = FindObjectOfType<PanelMenuNodeSelect>();
    }

    yield return new WaitForSecondsRealtime(pnlNodeSelect.delayOn);

    while (pnlNodeSelect.InTransition) {
      yield return 0;
    }

    // Node selection may have no TweenPosition. The wait only applies when one is present.
    if (pnlNodeSelect.GetComponent<TweenPosition>() != null) {
      while (pnlNodeSelect.GetComponent<TweenPosition>().enabled) {
        yield return 0;
      }
    }

    while (pnlNodeSelect.panelNodeScroll.GetComponent<SpringPanel>() == null) {
      yield return 0;
    }

    while (pnlNodeSelect.panelNodeScroll.GetComponent<SpringPanel>().enabled) {
      yield return 0;
    }
      
    // Node 1 is the second lesson's node, matching node progress index 1 used in the third fight
    // setup.
    tutorialObj = pnlNodeSelect.GetNodeObject(1, false).gameObject;
    tutorialObj.GetComponentInChildren<UIDragScrollView>().enabled = false;
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);
    PanelTutorial.OnTutorialHideEvent(true, true, false);
        
    // Wait for node select
    while (pnlStory.State != eStoryState.SELECT_SQUAD) {
      yield return 0;
    }

    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    tutorialObj.GetComponentInChildren<UIDragScrollView>().enabled = true;

    // Wait for squad select
    if (pnlSquadSelect == null) {
      pnlSquadSelect = FindObjectOfType<PanelMenuSquadSelect>();
    }

    while (pnlSquadSelect.InTransition) {
      yield return 0;
    }

    PanelTutorial.OnTutorialHideEvent(true, true, false);
    PanelMenuSquadSelect.OnSquadSetEvent(new SquadInfo(charID_2, rarity));
    tutorialObj = pnlSquadSelect.buttonFight.gameObject;
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);

    RGA.On_FTUE_Node_Select(eTutorial.STORY_2);

    // Wait for player to fight
    while (!UIManager.Instance.BlockActive && GameManager.State == eGameState.MENU) {
      // The loop also ends if the game state leaves MENU, so a fight started without raising the
      // UI block still moves the lesson on.
      yield return 0;
    }

    PanelTutorial.OnTutorialHideEvent(true, false, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    CompleteTutorial();

    // CompleteTutorial has just reset the lesson to NONE, and InitGameplayTutorial then sets it to
    // GAMEPLAY_3.
    InitGameplayTutorial(eTutorial.GAMEPLAY_3);
  }

  /// <summary>
  /// Guides the player to open a character, apply a level-up item and upgrade. It makes sure at
  /// least one level-up item exists by granting tier-1 materials. After the upgrade, it returns to
  /// the story menu, completes and saves, then shows the end-of-tutorial offer. If the player has
  /// two or more show types, it finally asks them to choose one.
  /// </summary>
  private IEnumerator DelayedMenuTutorialUpgrade_1() {
    GameManager gameManager = GameManager.Instance;
    PanelMenuNavigation pnlNavigation = FindObjectOfType<PanelMenuNavigation>();
    PanelMenuSquadInfo pnlSquadInfo = FindObjectOfType<PanelMenuSquadInfo>();
    GameObject tutorialObj = null;

    _tutorialActive = true;
    _tutorialEnd = false;

    _tutorial = eTutorial.UPGRADE_1;

    PanelTutorial.OnTutorialEnableEvent(true, false, false);
    PanelTutorial.OnTutorialHideEvent(true, false, true);

    // Wait for menu intro
    while (!UIManager.IntroComplete) {
      yield return 0;
    }

    // When the menu is not already on the story screen, the lesson waits 0.75 seconds before
    // switching.
    if (UIManager.StateMenu != UIManager.MenuState.STORY) {
      yield return new WaitForSeconds(0.75f);
    }


    if (UIManager.StateMenu != UIManager.MenuState.SQUAD) {
      UIManager.OnMenuUITransitionEvent(UIManager.MenuState.SQUAD);

      if (pnlSquadInfo == null) {
        pnlSquadInfo = FindObjectOfType<PanelMenuSquadInfo>();
      }
    } else if (pnlSquadInfo == null) {
      pnlSquadInfo = FindObjectOfType<PanelMenuSquadInfo>();
    }

    while (pnlSquadInfo.InTransition) {
      yield return 0;
    }

    PanelTutorial.OnTutorialHideEvent(false, false, false);
    yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_UPGRADE_1_1" }, true, true));
    RGA.On_FTUE_Upgrade("Superstars", "View & Upgrade", string.Empty);

    // The list's panel depth is saved, raised to 21 while the select objects are highlighted, and
    // put back after a character is chosen. A higher depth draws the list above lower-depth
    // panels.
    int depth = pnlSquadInfo.panelSelect.GetComponent<PanelMenuSquadInfoSelect>().scrollView.panel.depth;

    pnlSquadInfo.panelSelect.HighlightSelectObjects(true);
    pnlSquadInfo.panelSelect.GetComponent<PanelMenuSquadInfoSelect>().scrollView.panel.depth = 21;

    StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_UPGRADE_1_2" }, true, false));

    // Wait for character select
    while (pnlSquadInfo.State != eSquadInfoState.DETAILS) {
      yield return 0;
    }

    pnlSquadInfo.panelSelect.HighlightSelectObjects(false);

    while (pnlSquadInfo.panelDetails.InTransition) {
      yield return 0;
    }

    // The details panel may have no TweenPosition, so the null check comes first and the wait ends
    // at once when there is none.
    while (pnlSquadInfo.panelDetails.GetComponent<TweenPosition>() != null && pnlSquadInfo.panelDetails.GetComponent<TweenPosition>().enabled) {
      yield return 0;
    }

    RGA.On_FTUE_Upgrade("Superstars_Upgrade", "Tap_Wrestler_Upgrade", pnlSquadInfo.panelDetails.Character.NameDisplay);
    PanelTutorial.OnTutorialHideEvent(true, false, false);

    pnlSquadInfo.panelSelect.GetComponent<PanelMenuSquadInfoSelect>().scrollView.panel.depth = depth;

    yield return StartCoroutine(Utility.WaitForRealSeconds(0.75f));

    List<PanelMenuSquadInfoUpgradeObject> upgradeObjects = pnlSquadInfo.panelDetails.GetLevelUpObjects();

    // While the details panel lists no level-up items, one tier-1 material is added, the list is
    // refreshed, a frame passes, and the list is read again. If the player has none, the first
    // pass usually supplies one, and the loop then ends.
    while (upgradeObjects.Count <= 0) {
      gameManager.MyPlayerData.MyPlayerInventory.AddLevelUpMaterial(eTierType.TIER_1, eCharacterColors.TRANSPERENT);
      
      if (RGGameOfWhalesManager.IsGameOfWhalesEnable) {
        RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.CHAR_LEVELUP_MATERIAL, 1, 0), 1, "REWARD_FTUE");
      }

      PanelMenuSquadInfoDetails.OnLevelUpItemRefreshEvent();

      yield return 0;
      upgradeObjects = pnlSquadInfo.panelDetails.GetLevelUpObjects();
    }

    // Wait for level up object
    tutorialObj = upgradeObjects[0].gameObject;
    // Only the first level-up item is pointed out, and the lesson waits until that item is
    // selected.
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);

    while (!upgradeObjects[0].Selected) {
      yield return 0;
    }

    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    // The parameter joins the two enum names and a count of 1 with "|", giving
    // "TRANSPERENT|TIER_1|1".
    string _rgaParamStr = eCharacterColors.TRANSPERENT.ToString() + "|" + eTierType.TIER_1.ToString() + "|1";

    RGA.On_FTUE_Upgrade("Superstars_Upgrade", "Use_Protein_Shakes", _rgaParamStr);


    // Wait for level up button
    PanelTutorial.OnTutorialHideEvent(true, true, false);
    // The upgrade button is highlighted once an item is selected, and the lesson waits until the
    // level-up is active.
    tutorialObj = pnlSquadInfo.panelDetails.buttonUpgrade;
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);

    // Wait for player to upgrade
    while (!pnlSquadInfo.panelDetails.LevelUpActive) {
      yield return 0;
    }

    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialHideEvent(true, false, false);

    // It waits for LEVELUP and then for DETAILS. The panel is already in DETAILS before the
    // upgrade, so waiting for DETAILS alone would pass at once.
    while (pnlSquadInfo.State != eSquadInfoState.LEVELUP) {
      yield return 0;
    }

    while (pnlSquadInfo.State != eSquadInfoState.DETAILS) {
      yield return 0;
    }

    while (pnlSquadInfo.panelDetails.GetComponent<TweenPosition>() != null && pnlSquadInfo.panelDetails.GetComponent<TweenPosition>().enabled) {
      yield return 0;
    }

    // Display results and remainder of tutorial
    yield return new WaitForSeconds(0.75f);

    // Return to overview screen
    pnlSquadInfo.State = eSquadInfoState.SELECT;

    // After leaving details, it waits for both the details tween and the level-up tween to settle
    // before moving to the story menu.
    while (pnlSquadInfo.panelDetails.GetComponent<TweenPosition>() != null && pnlSquadInfo.panelDetails.GetComponent<TweenPosition>().enabled) {
      yield return 0;
    }

    while (pnlSquadInfo.panelLevelUp.GetComponent<TweenPosition>() != null && pnlSquadInfo.panelLevelUp.GetComponent<TweenPosition>().enabled) {
      yield return 0;
    }

    // Return to main menu prompt
    UIManager.OnMenuUITransitionEvent(UIManager.MenuState.STORY);
    yield return StartCoroutine(Utility.WaitForRealSeconds(1.0f));
    PanelTutorial.OnTutorialHideEvent(true, false, false);

    // Return to main menu screen
    PanelTutorial.OnTutorialEnableEvent(false, false, false);
    // The lesson is marked ended, completed and saved before the offer, so closing the offer or
    // the later popup cannot leave it incomplete.
    _tutorialEnd = true;
    CompleteTutorial();
    gameManager.MySaveData.Save();
    FacebookController.Instance.LogCompletedTutorialEvent("Upgrade", true);

    //offer manager first session offer
    OfferManager.Instance.AttemptOffer(eIngameOfferPlacement.FTUE_END, new FtueEndOfferCondition());



    // The do-while yields at least one frame before checking, so an offer popup opened just above
    // is seen as active.
    do {
      yield return 0;
    } while (PopupManager.GetInstance.PopupActive || PanelConnecting.isActive);

    if (GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.SetValidActiveTeamConfig ()) {
        List<eShowType> teams = GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.GetMyActiveShowTypeList ();

        if (teams != null && teams.Count >= 2) {
            // The left button selects the first show type and the right button the second. Any
            // other button selects nothing, but still resets the theme, reports the current show
            // type and closes the popup.
            PopupManager.GetInstance.ActivatePopUp<PanelPopupBrandEvent> ("PanelPopupBrandEvent", string.Empty, delegate(string tag, PopupButtonClick button, object obj) {
                PopUpBase pnl = obj as PopUpBase;

                switch (button) { 
                    case PopupButtonClick.LeftButtonClick: 
                        GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.SelectTeamShowType (teams [0], true);
                        break;
                    case PopupButtonClick.RightButtonClick:
                        GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.SelectTeamShowType (teams [1], true);
                        break;
                }
                
                UIManager.Instance.ResetTheme(true);
                RGA.Choose_Faction(GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.GetMySelectedShowType());
                pnl.ClosePopup(true);
            }).ShowPopup();
            
            do {
                yield return 0;
            } while (PopupManager.GetInstance.PopupActive);
        }
    }
  }

  /// <summary>
  /// Makes sure the player owns at least one XXL heal kit, points them to the heal button and then
  /// to the kit's use button, and waits until the kit count changes. It then shows a closing text,
  /// leaves the items screen, completes and saves.
  /// </summary>
  private IEnumerator DelayedMenuTutorialHeal_1() {
    GameManager gameManager = GameManager.Instance;
    PanelMenuSquadSelect pnlSquadSelect = FindObjectOfType<PanelMenuSquadSelect>();
    PanelMenuItems pnlItems = FindObjectOfType<PanelMenuItems>();
    GameObject tutorialObj = null;

    eHealKitType healKit = eHealKitType.HEAL_KIT_XXL;

    _tutorialActive = true;
    _tutorialEnd = false;

    _tutorial = eTutorial.HEAL_1;

    // The count is read before any grant and is used below to detect use. For example, with 0 kits
    // one is granted and the count becomes 1; using it drops the inventory to 0 and ends the wait.
    int count = gameManager.MyPlayerData.MyPlayerInventory.GetHealReviveKitCount(healKit);

    if (count < 1) {
      gameManager.MyPlayerData.MyPlayerInventory.AddHealReviveKitToInventory(healKit);
      RGA.OnHeal_ReviveBuy(healKit, count, 1, new NorneRex.dm(), true);
      count = 1;
      
      if (RGGameOfWhalesManager.IsGameOfWhalesEnable) {
        RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.HEAL_REVIVE_KIT, (int)healKit), 1, "REWARD_FTUE");
      }
    }

    PanelTutorial.OnTutorialEnableEvent(true, true, false);
    PanelTutorial.OnTutorialHideEvent(false, false, false);
    yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_HEAL_1_1" }, true, true));
    PanelTutorial.OnTutorialHideEvent(true, true, false);

    // The squad select panel was looked up once at the start and is not looked up again, so it
    // must already exist when this lesson starts.
    tutorialObj = pnlSquadSelect.buttonHeal;
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);

    // Wait for item prompt
    while (UIManager.StateMenu != UIManager.MenuState.ITEMS) {
      yield return 0;
    }

    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    // One frame passes after the menu reaches ITEMS before the items panel is looked up.
    yield return 0;

    // Wait for heal
    if (pnlItems == null) {
      pnlItems = FindObjectOfType<PanelMenuItems>();
    }

    PanelMenuItemSelectObject itemObj = pnlItems.GetHealReviveObject(healKit);

    // The delay uses scaled time, unlike the real-time waits in the story lessons.
    yield return new WaitForSeconds(pnlItems.panelHealRevives.delayOn);

    while (pnlItems.InTransition || pnlItems.panelHealRevives.InTransition) {
      yield return 0;
    }

    while (pnlItems.panelHealRevives.GetComponent<TweenPosition>() != null && pnlItems.panelHealRevives.GetComponent<TweenPosition>().enabled) {
      yield return 0;
    }

    while (pnlItems.panelHealRevivesScroll.GetComponent<SpringPanel>() != null && pnlItems.panelHealRevivesScroll.GetComponent<SpringPanel>().enabled) {
      yield return 0;
    }
    
    // If the selector shows less than one, it is set to one before the player is pointed at its
    // use button.
    if (itemObj.Amount < 1) {
      itemObj.SetAmount(1);
    }

    tutorialObj = itemObj.buttonUse;
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);

    // The wait ends on any change in the kit count, not on a drop to a set value.
    while (gameManager.MyPlayerData.MyPlayerInventory.GetHealReviveKitCount(healKit) == count) {
      yield return 0;
    }

    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);

    PanelTutorial.OnTutorialHideEvent(false, false, false);
    yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_HEAL_1_2" }, true, true));
    
    PanelTutorial.OnTutorialHideEvent(true, false, false);
    // It asks the items screen to go back and waits until the menu has left ITEMS before
    // completing.
    PanelMenuItems.OnItemsBackEvent();

    while (UIManager.StateMenu == UIManager.MenuState.ITEMS) {
      yield return 0;
    }

    yield return StartCoroutine(Utility.WaitForRealSeconds(0.5f));

    PanelTutorial.OnTutorialEnableEvent(false, false, false);
    CompleteTutorial();
    gameManager.MySaveData.Save();
  }

  /// <summary>
  /// Works the same way as the heal lesson, with an XXL revive kit and its own text keys.
  /// </summary>
  private IEnumerator DelayedMenuTutorialRevive_1() {
    GameManager gameManager = GameManager.Instance;
    PanelMenuSquadSelect pnlSquadSelect = FindObjectOfType<PanelMenuSquadSelect>();
    PanelMenuItems pnlItems = FindObjectOfType<PanelMenuItems>();
    GameObject tutorialObj = null;

    eHealKitType reviveKit = eHealKitType.REVIVE_KIT_XXL;

    _tutorialActive = true;
    _tutorialEnd = false;

    _tutorial = eTutorial.REVIVE_1;

    // As in the heal lesson, this starting count is what the use wait compares against.
    int count = gameManager.MyPlayerData.MyPlayerInventory.GetHealReviveKitCount(reviveKit);

    if (count < 1) {
      gameManager.MyPlayerData.MyPlayerInventory.AddHealReviveKitToInventory(reviveKit);
      RGA.OnHeal_ReviveBuy(reviveKit, count, 1, new NorneRex.dm(), true);
      count = 1;

      if (RGGameOfWhalesManager.IsGameOfWhalesEnable) {
        RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.HEAL_REVIVE_KIT, (int)reviveKit), 1, "REWARD_FTUE");
      }
    }

    PanelTutorial.OnTutorialEnableEvent(true, true, false);
    PanelTutorial.OnTutorialHideEvent(false, false, false);
    yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_REVIVE_1_1" }, true, true));
    PanelTutorial.OnTutorialHideEvent(true, true, false);

    tutorialObj = pnlSquadSelect.buttonHeal;
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);

    // Wait for item prompt
    while (UIManager.StateMenu != UIManager.MenuState.ITEMS) {
      yield return 0;
    }

    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    yield return 0;

    // Wait for revive
    if (pnlItems == null) {
      pnlItems = FindObjectOfType<PanelMenuItems>();
    }

    PanelMenuItemSelectObject itemObj = pnlItems.GetHealReviveObject(reviveKit);

    yield return new WaitForSeconds(pnlItems.panelHealRevives.delayOn);

    while (pnlItems.InTransition || pnlItems.panelHealRevives.InTransition) {
      yield return 0;
    }

    while (pnlItems.panelHealRevives.GetComponent<TweenPosition>() != null && pnlItems.panelHealRevives.GetComponent<TweenPosition>().enabled) {
      yield return 0;
    }

    while (pnlItems.panelHealRevivesScroll.GetComponent<SpringPanel>() != null && pnlItems.panelHealRevivesScroll.GetComponent<SpringPanel>().enabled) {
      yield return 0;
    }

    if (itemObj.Amount < 1) {
      itemObj.SetAmount(1);
    }

    tutorialObj = itemObj.buttonUse;
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);

    while (gameManager.MyPlayerData.MyPlayerInventory.GetHealReviveKitCount(reviveKit) == count) {
      yield return 0;
    }

    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);

    PanelTutorial.OnTutorialHideEvent(false, false, false);
    yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_REVIVE_1_2" }, true, true));

    PanelTutorial.OnTutorialHideEvent(true, false, false);
    PanelMenuItems.OnItemsBackEvent();

    while (UIManager.StateMenu == UIManager.MenuState.ITEMS) {
      yield return 0;
    }

    yield return StartCoroutine(Utility.WaitForRealSeconds(0.5f));

    PanelTutorial.OnTutorialEnableEvent(false, false, false);
    CompleteTutorial();
    gameManager.MySaveData.Save();
  }

  /// <summary>
  /// Walks through opening the team list, picking a list entry and closing the list again, then
  /// completes and saves. The team select panel is looked up once at the start and must already
  /// exist.
  /// </summary>
  private IEnumerator DelayedMenuTutorialTeam_1() {
    GameManager gameManager = GameManager.Instance;
    PanelMenuSquadSelectTeam pnlTeamSelect = FindObjectOfType<PanelMenuSquadSelectTeam>();
    PanelMenuSquadSelectListObject squadObj = null;
    GameObject tutorialObj = null;

    _tutorialActive = true;
    _tutorialEnd = false;

    _tutorial = eTutorial.TEAM_1;

    // The panel is placed at height -434 for the intro and moved to -112 for the later text.
    PanelTutorial.OnTutorialEnableEvent(true, true, false);
    PanelTutorial.OnTutorialHeightEvent(-434.0f);
    PanelTutorial.OnTutorialHideEvent(false, false, false);
    yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_TEAM_1_1" }, true, true));

    // Wait for current team display
    while (pnlTeamSelect.InTransition) {
      // The current team object is read only after the panel's transition, so the hint uses its
      // settled position.
      yield return 0;
    }

    tutorialObj = pnlTeamSelect.GetTeamObject().gameObject;
    StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_TEAM_1_2" }, true, false));
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);

    // Wait for team list page to display
    while (!pnlTeamSelect.panelList.gameObject.activeSelf) {
      // The list opening is detected by its GameObject becoming active, and its closing by it
      // becoming inactive again.
      yield return 0;
    }

    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    
    while (pnlTeamSelect.panelList.InTransition) {
      yield return 0;
    }

    // One more frame passes after the list's transition before the list entry is read and pointed
    // at.
    yield return 0;

    squadObj = pnlTeamSelect.GetSelectListObject();
    tutorialObj = squadObj.gameObject;
    StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_TEAM_1_3" }, true, false));
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);

    // Wait for player to switch team
    while (!squadObj.Selected) {
      yield return 0;
    }

    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    yield return 0;
    PanelTutorial.OnTutorialHeightEvent(-112.0f);
    yield return StartCoroutine(DelayedTutorialText(new List<string>() { "k_TUT_TEAM_1_4" }, true, true));
    PanelTutorial.OnTutorialHideEvent(true, false, false);

    tutorialObj = pnlTeamSelect.buttonList;
    PanelTutorial.OnTutorialInputEvent("Default", tutorialObj.transform.position, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, true, false);

    // Wait for player to exit
    while (pnlTeamSelect.panelList.gameObject.activeSelf) {
      yield return 0;
    }

    PanelTutorial.OnTutorialInputEvent(string.Empty, Vector3.zero, false);
    PanelTutorial.OnTutorialWidgetEvent(tutorialObj, false, false);
    yield return 0;

    yield return StartCoroutine(Utility.WaitForRealSeconds(0.5f));

    PanelTutorial.OnTutorialEnableEvent(false, false, false);
    // CompleteTutorial marks TEAM_1 done and clears the lesson and the Active flag.
    CompleteTutorial();
    gameManager.MySaveData.Save();
  }

#endregion Methods - Menu Tutorial

  /// <summary>
  /// Clears the current lesson but sets the active flag true. It stays true until CompleteTutorial
  /// or the end of the second or third fight lesson clears it.
  /// </summary>
  public void ReSetTutorial() {
    _tutorial = eTutorial.NONE;
    _tutorialActive = true;
  }

  /// <summary>
  /// The opponent always gets the default key. The player gets "Deck_FTUE_1" only during the first
  /// fight lesson, and the default in every other lesson.
  /// </summary>
  public string GetDeckKey(string defaultKey, bool player) {
    if (!player) {
      return defaultKey;
    }

    switch (_tutorial) {
      case eTutorial.GAMEPLAY_1:
        return "Deck_FTUE_1";
    }

    return defaultKey;
  }

  /// <summary>
  /// Marks whatever lesson is current as complete in the progression data.
  /// </summary>
  public void CompleteTutorial() {
    GameManager.Instance.ProgressionData.TutorialData.SetTutorialComplete(_tutorial);

    // For GAMEPLAY_2 the lesson and active flag are kept, so the second fight coroutine can finish
    // its results steps before it resets them itself.
    if (_tutorial == eTutorial.GAMEPLAY_2) {
      return;
    }

    _tutorial = eTutorial.NONE;
    _tutorialActive = false;
  }

  /// <summary>
  /// Hands the text keys to PanelTutorial with OnTutorialTextComplete as the callback, then yields
  /// frames until that callback clears the flag. Callers that yield on this coroutine wait for the
  /// text. Callers that only start it go on at once. Frame yields keep it running when the time
  /// scale is 0.
  /// </summary>
  private IEnumerator DelayedTutorialText(List<string> text, bool block, bool continueEnabled) {
    _tutorialText = true;
    PanelTutorial.OnTutorialContinueEvent(continueEnabled);
    PanelTutorial.OnTutorialTextEvent(text, block, OnTutorialTextComplete);

    while (_tutorialText) {
      yield return 0;
    }

    yield break;
  }

  /// <summary>
  /// Called by PanelTutorial when the text finishes. It releases whichever text coroutine is
  /// polling the shared flag.
  /// </summary>
  private void OnTutorialTextComplete() {
    _tutorialText = false;
  }
}
