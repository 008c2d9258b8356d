// Stand-in for the fighting engine's UFE class: builds the two sides from the game's tag teams, runs the round and raises the game's begin/end events.
using System.Collections.Generic;
using UnityEngine;

public class GUIOptions { public float gameFadeDuration = 0.5f; }
public class RoundOptions { public int totalRounds = 1; public float idleTimer = 5f; }

public class GlobalInfo
{
    public RoundOptions roundOptions = new RoundOptions();
    public GUIOptions gameGUI = new GUIOptions();
    public int currentRound;
    public List<StageOptions> stages = new List<StageOptions> { new StageOptions() };
    public StageOptions selectedStage;
    public float gameSpeed = 1f;
    public float m_winnerAnimDuration = 3f;
    public SoundEffect[] MatchEndVOEffects = new SoundEffect[0];
    public SoundEffect[] LackOfActionVOEffects = new SoundEffect[0];
}

public static class UFE
{
    public delegate void GameBeginHandler(UFECharacterInfo player1, UFECharacterInfo player2, StageOptions stage);
    public delegate void GameEndsHandler(UFECharacterInfo winner, UFECharacterInfo loser);
    public delegate void RoundBeginsHandler(int newInt);

    public static event GameBeginHandler OnGameBegin;
    public static event GameEndsHandler OnGameEnds;
    public static event GameEndsHandler OnRoundEnds;
    public static event RoundBeginsHandler OnRoundBegins;

    public static GlobalInfo config = new GlobalInfo();
    static UFEController p1Controller, p2Controller;
    static ControlsScript p1, p2;
    static bool roundBegun, roundOver, paused, pinning;
    static GameObject root;

    // Once the player's input is on, a round waits for the player's taps while it runs.
    static UFE() { Host.AddWaitCheck(() => IsRoundOn && !paused && MyLevelManager != null && MyLevelManager.InputHandler != null && !MyLevelManager.InputHandler.m_disableTapAttacks); }
    public static LevelManager MyLevelManager { get { return LevelManager.Instance; } }
    public static bool IsRoundOn { get { return roundBegun && !roundOver; } }
    public static bool IsPaused { get { return paused; } }
    public static bool IsPinning { get { return pinning; } }

    public static UFECharacterInfo LoadCharacters(CharacterDetails a_details, bool a_isPlayer, float a_health)
    {
        UFECharacterInfo info = ScriptableObject.CreateInstance<UFECharacterInfo>();
        info.characterName = a_details.m_name;
        info.playerNum = a_isPlayer ? 1 : 2;
        info.lifePoints = info.currentLifePoints = a_health;
        return info;
    }

    public static void _StartGame(float fadeTime, bool a_loadArena)
    {
        config.currentRound = 1;
        config.selectedStage = config.stages[0];
        roundBegun = roundOver = paused = pinning = false;
        if (root != null) Object.Destroy(root);
        root = new GameObject("UFE");
        p1Controller = root.AddComponent<UFEController>();
        p1Controller.humanController = root.AddComponent<InputController>();
        p2Controller = root.AddComponent<UFEController>();
        p2Controller.cpuController = root.AddComponent<RalletecRandomAI>();
        p2Controller.isCPU = true;
        TagManager tags = GameManager.Instance.MyTagManager;
        tags.PlayerTagTeam.Spawn(true, root.transform);
        tags.OpponentTagTeam.Spawn(false, root.transform);
        tags.PlayerTagTeam.LoadMoves();
        tags.OpponentTagTeam.LoadMoves();
        tags.PlayerTagTeam.LoadReversals(tags.OpponentTagTeam);
        tags.OpponentTagTeam.LoadReversals(tags.PlayerTagTeam);
        SetActiveFighters();
        // The guests that the two decks' cards bring in.
        if (MyLevelManager != null) MyLevelManager.m_guestController.Initialiaze();
        if (MyLevelManager != null && MyLevelManager.m_playerEnergySystem != null)
        {
            // Each side's energy system follows its own fighter.
            MyLevelManager.m_playerEnergySystem.m_isPlayer = true;
            MyLevelManager.m_opponentEnergySystem.m_isPlayer = false;
        }
    }

    static void SetActiveFighters()
    {
        TagManager tags = GameManager.Instance.MyTagManager;
        p1 = tags.GetActivePlayerControlScript();
        p2 = tags.GetActiveOpponentControlScript();
        p1.opControlsScript = p2;
        p2.opControlsScript = p1;
        p1.mirror = -1;
        p2.mirror = 1;
        p1Controller.controlsScript = p1;
        p2Controller.controlsScript = p2;
        p1.MyHealthManager.SetCharacterControllers(p1);
        p2.MyHealthManager.SetCharacterControllers(p2);
        if (p2Controller.cpuController != null) ((RalletecRandomAI)p2Controller.cpuController).Initialize(p2, p1);
        if (MyLevelManager != null)
        {
            SetEnergy(MyLevelManager.m_playerEnergySystem, p1);
            SetEnergy(MyLevelManager.m_opponentEnergySystem, p2);
        }
    }

    // The energy rules of the match and of the fighter in the ring.
    static void SetEnergy(EnergySystem a_energy, ControlsScript a_fighter)
    {
        if (a_energy == null) return;
        if (GameManager.Instance.CurrentFight != null) a_energy.SetEnergyVariablesPerMode(GameManager.Instance.CurrentFight.CurrentMatchType);
        CharacterDetails d = a_fighter.CharacterDetailsRef;
        a_energy.SetCharEnergyVariables(Mathf.InverseLerp(d.m_MinEnergyGain, d.m_MaxEnergyGain, d.m_EnergyGainClassBonus));
    }

    public static void FireGameBegins()
    {
        SetActiveFighters();
        if (OnGameBegin != null) OnGameBegin(p1.myInfo, p2.myInfo, config.selectedStage);
        if (!roundBegun)
        {
            roundBegun = true;
            p1.introPlayed = p2.introPlayed = true;
            if (PanelGamePlayer.OnHealthInitEvent != null)
            {
                PanelGamePlayer.OnHealthInitEvent(true, p1.CharacterDetailsRef.NameDisplay, p1.MyHealthManager.FactorHealth);
                PanelGamePlayer.OnHealthInitEvent(false, p2.CharacterDetailsRef.NameDisplay, p2.MyHealthManager.FactorHealth);
            }
            if (PanelGameSpecial.OnSpecialResetEvent != null) PanelGameSpecial.OnSpecialResetEvent(true, true);
            if (OnRoundBegins != null) OnRoundBegins(config.currentRound);
        }
    }

    public static void FireRoundEnds(ControlsScript a_loser)
    {
        if (roundOver) return;
        roundOver = true;
        ControlsScript winner = a_loser.opControlsScript;
        winner.myInfo.currentLifePoints = winner.MyHealthManager.CurrentHealth;
        a_loser.myInfo.currentLifePoints = Mathf.Min(0f, a_loser.MyHealthManager.CurrentHealth);
        winner.KillCurrentMove();
        a_loser.KillCurrentMove();
        if (OnRoundEnds != null) OnRoundEnds(winner.myInfo, a_loser.myInfo);
    }

    public static void FireGameEnds(UFECharacterInfo winner, UFECharacterInfo loser)
    {
        if (OnGameEnds != null) OnGameEnds(winner, loser);
    }

    public static void PauseGame(bool a_pause)
    {
        paused = a_pause;
        Time.timeScale = a_pause ? 0f : config.gameSpeed;
    }

    public static void SetPinning(bool a_pin) { pinning = a_pin; }

    public static bool IsInSpecial()
    {
        return (p1 != null && p1.isInSpecialMoveFlow) || (p2 != null && p2.isInSpecialMoveFlow);
    }

    public static bool IsInCinematicMode() { return IsInSpecial(); }

    public static UFECharacterInfo GetPlayer1() { return p1 != null ? p1.myInfo : null; }
    public static UFECharacterInfo GetPlayer2() { return p2 != null ? p2.myInfo : null; }
    public static ControlsScript GetPlayer1ControlsScript() { return p1; }
    public static ControlsScript GetPlayer2ControlsScript() { return p2; }
    public static UFEController GetPlayer1Controller() { return p1Controller; }
    public static UFEController GetPlayer2Controller() { return p2Controller; }
}
