/*
 * Drives the in-match HUD: health bars, tag-team portraits, ability slots, and either a countdown
 * timer or a ladder meter depending on match type. InitializePanel builds five ability slots per
 * side, fills the tag portraits from the tag manager, picks timer or ladder state in InitHealth,
 * then subscribes private handlers to the static events that game code raises, and DestroyPanel
 * removes the same handlers. Each handler routes by side, where true or a number of 1 means the
 * player and anything else the opponent. The countdown is a coroutine started on enable and
 * stopped on disable, and both the timer and a full ladder meter end the match through
 * SetTimeEnded on the input handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelGamePlayer : PanelBase
{
    //create delegates
    public static Action<bool,string, float>   OnHealthInitEvent;
    public static Action<bool, int, float>     OnHealthDamageEvent;
    public static Action<bool, int>     OnTagCharacterEvent;
    public static Action<bool, int, int>     OnTagCharacterEvent3v3;

    /// <summary>
    /// The init and end events carry a player number that the handlers re-derive with
    /// AbilityBase.GetAbilityPlayer; OnAbilityRefreshEvent takes the side number directly, 1
    /// meaning the player grid.
    /// </summary>
    public static Action<int, AbilityBase> OnAbilityInitEvent;
    public static Action<int, eCharacterAbility, eAbilityCategoryType> OnAbilityEndEvent;
    public static Action<int> OnAbilityRefreshEvent;

    /// <summary>
    /// Only subscribed in LADDER and MITB matches; the bool on damage doubles the amount, and the
    /// bool on reset chooses between clearing the meter and fading it out.
    /// </summary>
    public static Action<float, bool> OnLadderDamageEvent;
    public static Action<bool> OnLadderResetEvent;

    public static Action<bool, float> OnPinAdjustMultiplier;

   

    public GameObject objPlayer;
    public PanelGamePlayerObject playerObj;
    /// <summary>
    /// Tag portraits per side; slot 0 starts as the active one, matching the zero defaults of
    /// indexPlayer and indexOpponent.
    /// </summary>
    public PanelGamePlayerTagObject[] playerTagObjs;

    public GameObject objOpponent;
    public PanelGamePlayerObject opponentObj;
    public PanelGamePlayerTagObject[] opponentTagObjs;

    public GameObject buttonPause;
    public GameObject buttonCheat;

    [Header("Timer")]
    public GameObject objTimer;
    public UILabel labelTimer;

    [Header("Ladder")]
    public GameObject objLadder;
    public UISprite spriteLadderFill;
    public ParticleSpawnner vfxLadderInit;
    public ParticleSpawnner vfxLadderActive;

    [Header("Ability")]
    public UIGrid gridTagPlayer;
    public UIGrid gridTagOpponent;
    public UIGrid gridAbilityPlayer;
    public UIGrid gridAbilityOpponent;

    /// <summary>
    /// Stays NONE until InitHealth stores the match type, so any check made before InitHealth runs
    /// sees NONE.
    /// </summary>
    private eMatchType matchType = eMatchType.NONE;
    /// <summary>
    /// Remaining countdown in seconds, decremented in place by DelayedTimer, so disabling and
    /// re-enabling the panel resumes from what is left rather than from the full time; 0 means no
    /// countdown.
    /// </summary>
    private float timerMatch;
    /// <summary>
    /// Last seconds value shown, kept so the warning tweens fire once per change of second rather
    /// than every frame.
    /// </summary>
    private int timerSeconds;

    /// <summary>
    /// Set when the meter first reaches its maximum so SetTimeEnded and the VFX fire once until
    /// OnLadderReset clears it.
    /// </summary>
    private bool ladderDamageFull;
    private float ladderDamage;
    private float ladderDamageMax;

    // active tag indexes
    int indexPlayer, indexOpponent;

    /// <summary>
    /// Five pooled slots per side created in InitAbilities; slots are reused rather than created
    /// per ability, so a sixth concurrent ability on one side has no slot.
    /// </summary>
    List<PanelGamePlayerAbilityObject> abilityPlayerObjects;
    List<PanelGamePlayerAbilityObject> abilityOpponentObjects;

    // ------------------------------------------------------------------------
    public override void InitializePanel()
    {
        // InitHealth must run before the ladder check below, since it is the step that sets
        // matchType; with the order reversed the ladder handlers would never be subscribed.
        InitAbilities();

        InitHealth(GameManager.Instance.CurrentFight.CurrentMatchType);

        // When UIManager.ResolutionX is set, both side panels move 132 units toward the centre and
        // the ladder 48 units up.
        if (UIManager.ResolutionX)
        {
            objPlayer.transform.localPosition += new Vector3(132f, 0f, 0f);
            objOpponent.transform.localPosition += new Vector3(-132f, 0f, 0f);
            // Life & Ladder
            objLadder.transform.localPosition += new Vector3(0f, 48f, 0f);
        }

        buttonCheat.gameObject.SetActive(false);

        // delegates (static, so they are unsubscribed again in DestroyPanel)
        OnHealthInitEvent           += OnHealthInit;
        OnHealthDamageEvent         += OnHealthDamage;
        OnTagCharacterEvent3v3      += OnTagCharacter3v3;

        OnAbilityInitEvent          += OnAbilityInit;
        OnAbilityEndEvent           += OnAbilityEnd;
        OnAbilityRefreshEvent       += OnAbilityRefresh;

        // Same condition as in DestroyPanel, so the ladder handlers are removed exactly when they
        // were added.
        if (matchType == eMatchType.LADDER || matchType == eMatchType.MITB)
        {
            OnLadderDamageEvent += OnLadderDamage;
            OnLadderResetEvent += OnLadderReset;
        }

        OnPinAdjustMultiplier += OnPinAdjust;
    }

    // ------------------------------------------------------------------------ UI TRANSITIONS
    public override void PrepareEnablePanel(bool instant)
    {
        // The pause button is shown only when no tutorial is running.
        buttonPause.SetActive(TutorialManager.Tutorial == eTutorial.NONE);

        // Only RUMBLE and HIAC set a positive timer; ladder and other matches leave it at 0 and
        // get no countdown.
        if (timerMatch > 0)
        {
            // Started by name so that StopAllCoroutines on disable halts it; the coroutine itself
            // waits until the fight has started.
            StartCoroutine("DelayedTimer");
        }
    }
    public override void PrepareDisablePanel(bool instant)
    {
        // Stops the countdown, while timerMatch keeps its remaining value for the next enable.
        StopAllCoroutines();
    }
    public override void DestroyPanel()
    {
        // UnSubscribe From Events
        PanelGamePlayer.OnHealthInitEvent -= OnHealthInit;
        PanelGamePlayer.OnHealthDamageEvent -= OnHealthDamage;
        PanelGamePlayer.OnTagCharacterEvent3v3 -= OnTagCharacter3v3;

        PanelGamePlayer.OnAbilityInitEvent -= OnAbilityInit;
        PanelGamePlayer.OnAbilityEndEvent -= OnAbilityEnd;
        PanelGamePlayer.OnAbilityRefreshEvent -= OnAbilityRefresh;

        if (matchType == eMatchType.LADDER || matchType == eMatchType.MITB)
        {
            PanelGamePlayer.OnLadderDamageEvent -= OnLadderDamage;
            PanelGamePlayer.OnLadderResetEvent -= OnLadderReset;
        }
        PanelGamePlayer.OnPinAdjustMultiplier -= OnPinAdjust;

        // clean abilities
        if (abilityPlayerObjects != null)
        {
            // The lists are null if InitializePanel never ran; clearing drops the references only,
            // and this code does not destroy the slot GameObjects.
            abilityPlayerObjects.Clear();
        }

        if (abilityOpponentObjects != null)
        {
            abilityOpponentObjects.Clear();
        }

        abilityOpponentObjects = null;
        abilityPlayerObjects = null;
    }

    // ------------------------------------------------------------------------
    private void InitAbilities()
    {
        // Fixed pool size per side. Every slot starts disabled, and because this runs before
        // InitializePanel subscribes its handlers, the refresh events raised by DisableAbility
        // here do not reach this panel.
        int cnt = 5;
        GameObject goAbility = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Game/PanelGamePlayerAbilityObject");
        PanelGamePlayerAbilityObject any = null;

        abilityPlayerObjects = new List<PanelGamePlayerAbilityObject>();
        for (int i = 0; i < cnt; i++)
        {
            // NGUITools.AddChild instantiates the prefab under the grid, so the grid lays the
            // slots out.
            GameObject go = NGUITools.AddChild(gridAbilityPlayer.gameObject, goAbility);
            go.name = "Ability_" + i;

            any = go.GetComponent<PanelGamePlayerAbilityObject>();
            any.DisableAbility();

            abilityPlayerObjects.Add(any);
        }
    
        abilityOpponentObjects = new List<PanelGamePlayerAbilityObject>();
        for (int i = 0; i < cnt; i++)
        {
            GameObject go = NGUITools.AddChild(gridAbilityOpponent.gameObject, goAbility);
            go.name = "Ability_" + i;

            any = go.GetComponent<PanelGamePlayerAbilityObject>();
            any.DisableAbility();

            abilityOpponentObjects.Add(any);
        }

        // Set before the first Reposition so the initial layout already uses the custom order.
        gridAbilityPlayer.onCustomSort = OnAbilitySort;
        gridAbilityPlayer.Reposition();

        gridAbilityOpponent.onCustomSort = OnAbilitySort;
        gridAbilityOpponent.Reposition();
    }
   
    // ------------------------------------------------------------------------
    private void InitHealth(eMatchType match)
    {
        CharacterDetails player = null;
        TagTeam tagTeam = null;
        Material mat = null;

        // Init Tags
        mat = Resources.Load<Material>("03_UI_Assets/Materials/Game/PlayerHUD");
        tagTeam = GameManager.Instance.MyTagManager.PlayerTagTeam;

        for (int i = 0; i < playerTagObjs.Length; i++)
        {
            player = tagTeam.GetPlayerDetails(i);
            // Each tag gets its own copy of the side's HUD material, so tags hold separate
            // material instances instead of sharing the loaded asset.
            playerTagObjs[i].InitTag(new Material(mat));

            // Slots for which the team returns no details are disabled; the fourth EnableTag
            // argument marks slot 0 as the starting active tag.
            if (player != null)
            {
                playerTagObjs[i].EnableTag(i, true, (float)player.CurrentHealthFactor, i == 0, player);
            }
            else
                playerTagObjs[i].DisableTag();
        }
        mat = Resources.Load<Material>("03_UI_Assets/Materials/Game/OpponentHUD");
        tagTeam = GameManager.Instance.MyTagManager.OpponentTagTeam;

        for (int i = 0; i < opponentTagObjs.Length; i++)
        {
            player = tagTeam.GetPlayerDetails(i);
            opponentTagObjs[i].InitTag(new Material(mat));

            if (player != null)
            {
                opponentTagObjs[i].EnableTag(i, false, (float)player.CurrentHealthFactor, i == 0, player);
            }
            else
                opponentTagObjs[i].DisableTag();
        }

        // Player
        playerObj.InitMatchType(match);
        opponentObj.InitMatchType(match);

        // Match Type
        switch (match)
        {
            case eMatchType.RUMBLE:
                timerMatch = GameVariables.Instance.GameplayVariables.FIGHT_TIMER_RUMBLE;
                // Shows whole minutes and zero-padded seconds; a timer of 125 gives 2 and 125 % 60
                // = 5, shown as "2:05".
                labelTimer.text = string.Format("{0:0}:{1:00}", Mathf.FloorToInt(timerMatch / 60f), Mathf.FloorToInt((int)timerMatch % 60));
                objTimer.SetActive(true);
                break;
            case eMatchType.HIAC:
                timerMatch = GameVariables.Instance.GameplayVariables.FIGHT_TIMER_HIAC;
                labelTimer.text = string.Format("{0:0}:{1:00}", Mathf.FloorToInt(timerMatch / 60f), Mathf.FloorToInt((int)timerMatch % 60));
                objTimer.SetActive(true);
                break;
            case eMatchType.LADDER:
            case eMatchType.MITB:
                // Ladder and MITB use a damage meter instead of a clock: its capacity comes from
                // FIGHT_TIMER_LADDER, and timerMatch is zeroed so no countdown starts.
                ladderDamage = 0;
                ladderDamageMax = GameVariables.Instance.GameplayVariables.FIGHT_TIMER_LADDER;
                ladderDamageFull = false;
                objLadder.SetActive(true);
                timerMatch = 0f;
                break;
            default:
                timerMatch = 0f;
                break;
        }

        // Stored last; InitializePanel and DestroyPanel read it to decide on the ladder
        // subscriptions.
        this.matchType = match;
    }
    private void OnHealthInit(bool player, string name, float health)
    {
        if (player)
        {
            playerObj.InitPlayer(name, health);
        }
        else
        {
            opponentObj.InitPlayer(name, health);
        }
    }
    private void OnHealthDamage(bool player, int damage, float health)
    {
        if (player)
        {
            playerObj.DamagePlayer(health);
        }
        else
        {
            opponentObj.DamagePlayer(health);
        }
    }
    private void OnPinAdjust(bool player, float value)
    {
        if (player)
        {
            playerObj.setPinAdjustMultiplier(value);
        }
        else
        {
            opponentObj.setPinAdjustMultiplier(value);
        }   
    }
    private void OnTagCharacter(bool player, int index)
    {
        int other = -1;
        if (player)
        {
            playerTagObjs[indexPlayer].MoveTag(playerTagObjs[index].Index, gridTagPlayer.cellHeight, false);

            other = (index == 0) ? 1 : 0;
            playerTagObjs[indexPlayer].Health = GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList[other].GetControlScript().MyHealthManager.FactorHealth;

            playerTagObjs[index].MoveTag(0, gridTagPlayer.cellHeight, true);
            indexPlayer = index;
            
            playerObj.ReInitHealthBarValueOnTag(GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList[indexPlayer].GetControlScript().MyHealthManager.FactorHealth);
        }
        else
        {
            opponentTagObjs[indexOpponent].MoveTag(opponentTagObjs[index].Index, gridTagOpponent.cellHeight, false);

            other = (index == 0) ? 1 : 0;
            opponentTagObjs[indexOpponent].Health = GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList[other].GetControlScript().MyHealthManager.FactorHealth;

            opponentTagObjs[index].MoveTag(0, gridTagOpponent.cellHeight, true);
            indexOpponent = index;

            opponentObj.ReInitHealthBarValueOnTag(GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList[indexOpponent].GetControlScript().MyHealthManager.FactorHealth);
        }
    }
    /// <summary>
    /// Swaps the active tag: the current portrait takes the incoming portrait's Index slot, and the
    /// incoming one moves to slot 0 and is marked active, with cellHeight as the row spacing. With
    /// indexPlayer 0 and _TagInIndex 2, portrait 0 goes to portrait 2's slot and portrait 2 goes to
    /// slot 0.
    /// </summary>
    private void OnTagCharacter3v3(bool player, int _TagInIndex, int _TagOutIndex)
    {
        if (player)
        {
            playerTagObjs[indexPlayer].MoveTag(playerTagObjs[_TagInIndex].Index, gridTagPlayer.cellHeight, false);
            // The outgoing portrait shows the health factor of the character that was tagged out.
            playerTagObjs[indexPlayer].Health = GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList[_TagOutIndex].GetControlScript().MyHealthManager.FactorHealth;
            playerTagObjs[_TagInIndex].MoveTag(0, gridTagPlayer.cellHeight, true);

            // Updated only after both moves, since the first move uses the old value to find the
            // outgoing portrait.
            indexPlayer = _TagInIndex;

            // The main bar then shows the newly active character's health.
            playerObj.ReInitHealthBarValueOnTag(GameManager.Instance.MyTagManager.PlayerTagTeam.GetActivePlayer().MyHealthManager.FactorHealth);
        }
        else
        {
            opponentTagObjs[indexOpponent].MoveTag(opponentTagObjs[_TagInIndex].Index, gridTagOpponent.cellHeight, false);
            opponentTagObjs[indexOpponent].Health = GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList[_TagOutIndex].GetControlScript().MyHealthManager.FactorHealth;
            opponentTagObjs[_TagInIndex].MoveTag(0, gridTagOpponent.cellHeight, true);

            indexOpponent = _TagInIndex;

            opponentObj.ReInitHealthBarValueOnTag(GameManager.Instance.MyTagManager.OpponentTagTeam.GetActivePlayer().MyHealthManager.FactorHealth);
        }
    }

    // ------------------------------------------------------------------------
    private void OnAbilityInit(int playerNum, AbilityBase ability)
    {
        PanelGamePlayerAbilityObject any = null;

        // set user of ability (we cannot trust on event playerNum!)
        int playerUser = AbilityBase.GetAbilityPlayer(ability.m_eAbilityType, playerNum);

        // Player
        if (playerUser == 1)
        {
            // Reuses a slot already showing the same ability so a re-triggered ability refreshes
            // in place; otherwise the first inactive slot is taken, and if all five are busy the
            // ability is not shown.
            any = abilityPlayerObjects.Find(x => x.Ability == ability.m_eAbility);
            
            // set another one
            if (any == null)
            {
                any = abilityPlayerObjects.Find(x => !x.Active);
            }

            // set ability content
            if (any != null)
            {
                // The third argument is true when the ability's user is the side that raised the
                // event, which selects the positive VFX over the negative one.
                any.EnableAbility(ability, playerUser, playerUser == playerNum);
                gridAbilityPlayer.Reposition();
            }
        }
        // Opponent
        else
        {
            // Same lookup on the opponent pool.
            any = abilityOpponentObjects.Find(x => x.Ability == ability.m_eAbility);

            // set another one
            if (any == null)
            {
                any = abilityOpponentObjects.Find(x => !x.Active);
            }

            // set ability content
            if (any != null)
            {
                any.EnableAbility(ability, playerUser, playerUser == playerNum);
                gridAbilityOpponent.Reposition();
            }
        }
    }
    /// <summary>
    /// Hides the slot showing this ability on the resolved side, then re-lays out that grid;
    /// DisableAbility also raises OnAbilityRefreshEvent, so the grid can be repositioned twice.
    /// </summary>
    private void OnAbilityEnd(int playerNum, eCharacterAbility ability, eAbilityCategoryType abilityType)
    {
        PanelGamePlayerAbilityObject any = null;

        // set user of ability (we cannot trust on event playerNum!)
        int playerUser = AbilityBase.GetAbilityPlayer(abilityType, playerNum);

        // Player
        if (playerUser == 1)
        {
            // Matches by ability id only; if no slot holds it, nothing is disabled but the grid is
            // still repositioned.
            any = abilityPlayerObjects.Find(x => x.Ability == ability);

            // end ability content
            if (any != null)
            {
                any.DisableAbility();
            }
        }
        // Opponent
        else
        {
            any = abilityOpponentObjects.Find(x => x.Ability == ability);

            // end ability content
            if (any != null)
            {
                any.DisableAbility();
            }
        }

        // refresh
        if (playerUser == 1)
        {
            gridAbilityPlayer.Reposition();
        }
        else
        {
            gridAbilityOpponent.Reposition();
        }
    }
    /// <summary>
    /// Any number other than 1 repositions the opponent grid, including the 0 sent by a slot
    /// disabled before it was ever enabled.
    /// </summary>
    private void OnAbilityRefresh(int num)
    {
        if (num == 1)
        {
            gridAbilityPlayer.Reposition();
        }
        else
        {
            gridAbilityOpponent.Reposition();
        }
    }  
    /// <summary>
    /// Comparer for both grids: two active slots sort by ascending Timer, and an active slot
    /// compared with an inactive one sorts after it.
    /// </summary>
    private static int OnAbilitySort(Transform a, Transform b)
    {
        PanelGamePlayerAbilityObject objA = a.GetComponent<PanelGamePlayerAbilityObject>();
        PanelGamePlayerAbilityObject objB = b.GetComponent<PanelGamePlayerAbilityObject>();

        if (objA.Active && objB.Active)
        {
            return objA.Timer.CompareTo(objB.Timer);
        }
        else
        {
            return (objA.Active && !objB.Active) ? 1 : -1;
        }
    }

    // ------------------------------------------------------------------------
    private void OnLadderDamage(float damage, bool dead)
    {
        // The dead flag doubles the hit; with a maximum of 100, 30 damage with dead true adds 60
        // and sets the fill to 0.6.
        ladderDamage += (dead) ? (damage * 2) : damage;

        spriteLadderFill.fillAmount = ladderDamage / ladderDamageMax;
        // The meter keeps accumulating past the maximum, but the flag lets the end-of-time call
        // and the VFX fire only on the first crossing.
        if (!ladderDamageFull && ladderDamage >= ladderDamageMax)
        {
            LevelManager.Instance.InputHandler.SetTimeEnded(matchType);

            // VFX
            vfxLadderInit.PlayParticle();
            vfxLadderActive.PlayParticle();

            ladderDamageFull = true;
        }
    }
    /// <summary>
    /// Always stops the looping active VFX; enable clears the meter and shows it at once with a
    /// zero-duration alpha tween to 1, otherwise it fades out over half a second without clearing
    /// the damage.
    /// </summary>
    private void OnLadderReset(bool enable)
    {
        // VFX
        vfxLadderActive.StopParticle(true);

        if (enable)
        {
            ladderDamage = 0f;
            spriteLadderFill.fillAmount = 0f;
            ladderDamageFull = false;

            TweenAlpha.Begin(objLadder, 0f, 1f);
        }
        else
        {
             TweenAlpha.Begin(objLadder, 0.5f, 0f);
        }
    }

    // ------------------------------------------------------------------------
    private IEnumerator DelayedTimer()
    {
        // Holds the countdown until the fight starts, checking once per frame.
        while (!LevelManager.Instance.m_fightStarted)
        {
            yield return 0;
        }

        // The int cast truncates before CeilToInt, so this is the whole seconds within the current
        // minute; 9.7 gives 9.
        int secondsNew = timerSeconds = Mathf.CeilToInt((int)timerMatch % 60);
        TweenColor tweenColor = labelTimer.GetComponent<TweenColor>();
        TweenScale tweenScale = labelTimer.GetComponent<TweenScale>();

        while (timerMatch > 0f)
        {
            timerMatch -= Time.deltaTime;
            // Just below zero the cast gives 0, as for -0.02, and the clamp below keeps any
            // negative result at 0.
            secondsNew = Mathf.CeilToInt((int)timerMatch % 60);

            if (secondsNew < 0) secondsNew = 0;
            if (timerSeconds != secondsNew)
            {
                timerSeconds = secondsNew;
                // The colour and scale pulse fires once per second whenever the in-minute seconds
                // are 1 to 10, which also happens at, for example, 1:05.
                if (secondsNew <= 10 && secondsNew > 0)
                {
                    tweenColor.ResetToBeginning();
                    tweenColor.PlayForward();

                    tweenScale.ResetToBeginning();
                    tweenScale.PlayForward();
                }
            }

            // Minutes come from the float and seconds from the clamped value; 75.4 shows "1:15".
            labelTimer.text = string.Format("{0:0}:{1:00}", Mathf.FloorToInt(timerMatch / 60f), secondsNew);

            yield return 0;
        }

        // Clamps to 0 and shows 0:00 with an NGUI red colour tag before telling the input handler
        // that time has run out.
        timerMatch = 0f;
        labelTimer.text = "[FF0000]0:00";
        
        LevelManager.Instance.InputHandler.SetTimeEnded(matchType);
    }

    // ------------------------------------------------------------------------
    private void OnButton_Pause()
    {
        // prevent input during transition
        if (InTransition) return;

        // prevent input on tutorial
        if (TutorialManager.Active) return;

        // The game is paused first, then the UI manager switches to the pause state.
        UFE.PauseGame(true);
        
        UIManager.OnGameUITransitionEvent(UIManager.GameState.PAUSE);
    }
    private void OnButton_Cheat()
    {
        // prevent input during transition
        if (InTransition) return;

        // prevent input on tutorial
        if (TutorialManager.Active) return;

        // Same flow as the pause button but switches to the cheat state; the cheat button itself
        // is hidden in InitializePanel.
        UFE.PauseGame(true);

        UIManager.OnGameUITransitionEvent(UIManager.GameState.CHEAT);
    }
}
