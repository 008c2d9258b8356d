// Stand-in for the fighting engine's ControlsScript: one fighter; plays a move frame by frame, lands its hits on the other side through the game's HealthManager, tags through the game's tag flow, and at zero life brings in a partner or ends the round.
using System.Collections;
using UnityEngine;

public class ControlsScript : MonoBehaviour
{
    public int playerNum;
    public int mirror = 1;
    public ControlsScript opControlsScript;
    public UFECharacterInfo myInfo;
    public CharacterDetails CharacterDetailsRef;
    public TagPlayer m_myTagPlayer;
    public HealthManager MyHealthManager;
    public CallBackManager m_callBackMgr;
    public MoveSetScript MoveSet;
    public HitBoxesScript myHitBoxesScript;
    public CameraScript cameraScript;
    public MoveInfo currentMove;
    public MoveInfo storedMove;
    public bool isBlocking;
    public bool introPlayed;
    public bool isInSpecialMoveFlow;
    public bool m_isInIdle = true;
    public bool m_eSavedTriggerForBigDamage;
    public bool m_eSavedTriggerForHealth;
    public int m_iContReversalCount;
    public float normalizedDistance = 0.5f;
    public float stunTime;
    Card m_currentCard;
    Card m_storedCard;
    bool m_pin;

    public Card GetCurrentCard() { return m_currentCard; }
    public MoveMapBase GetMyMoveMap() { return m_myTagPlayer != null ? m_myTagPlayer.m_moveMap : null; }
    EnergySystem MyEnergy
    {
        get { return UFE.MyLevelManager == null ? null : (playerNum == 1 ? UFE.MyLevelManager.m_playerEnergySystem : UFE.MyLevelManager.m_opponentEnergySystem); }
    }

    public void Setup(int a_playerNum)
    {
        playerNum = a_playerNum;
        MyHealthManager = gameObject.AddComponent<HealthManager>();
        m_callBackMgr = gameObject.AddComponent<CallBackManager>();
        m_callBackMgr.m_isPlayer = a_playerNum == 1;
        MoveSet = gameObject.AddComponent<MoveSetScript>();
        myHitBoxesScript = gameObject.AddComponent<HitBoxesScript>();
        cameraScript = gameObject.AddComponent<CameraScript>();
    }

    // Casts the move that the game's move map gives for a button of the game's input.
    public bool CastButton(eButton a_button)
    {
        MoveMapBase map = GetMyMoveMap();
        if (map == null || !UFE.IsRoundOn || UFE.IsPaused || UFE.IsPinning || stunTime > 0f) return false;
        // Only the card that this press requests is cast, none where its button has no card.
        map.RequestingCard = null;
        ButtonPress press = map.GetButtonPress(a_button, true, null, playerNum);
        Card card = map.RequestingCard;
        if (card == null) return false;
        MoveInfo move = null;
        for (int i = 0; myInfo != null && i < myInfo.moves.Length && press != ButtonPress.NONE; i++)
            if (myInfo.moves[i] != null && myInfo.moves[i].buttonExecution.Length > 0 && myInfo.moves[i].buttonExecution[0] == press) move = myInfo.moves[i];
        if (move == null) move = MoveInfo.FromCard(card);
        return CastMove(move, card);
    }

    public bool CastMove(MoveInfo a_move, Card a_card, bool a_pay = true)
    {
        if (a_pay && a_card.isSpecial())
        {
            EnergySystem energy = MyEnergy;
            if (energy != null && energy.m_energy < a_card.m_cost) return false;
            if (energy != null) energy.ConsumeEnergy(a_card.m_cost);
        }
        if (currentMove != null)
        {
            storedMove = a_move;
            m_storedCard = a_card;
            return true;
        }
        currentMove = a_move;
        currentMove.currentFrame = 0;
        m_currentCard = a_card;
        isBlocking = a_card.m_type == eMoveType.BLOCK;
        isInSpecialMoveFlow = a_card.isSpecial();
        m_isInIdle = false;
        bool tag = a_card.m_type == eMoveType.TAG_TRANSITION;
        // The player's special cast at the other side at or below the pin's health plays its init
        // into a pin instead of its hits.
        m_pin = a_pay && playerNum == 1 && a_card.isSpecial() && !tag
            && opControlsScript.MyHealthManager.FactorHealth <= GameVariables.Instance.GameplayVariables.PIN_HEALTH_QTE;
        if (a_pay && a_card.isSpecial() && !tag && GetMyMoveMap() != null) GetMyMoveMap().RemoveUsedButton(a_card);
        if (m_callBackMgr != null) m_callBackMgr.OnSetMove(a_move);
        if (a_move.m_reversalType == eReversalResult.INIT_1) OpenReversalWindow(true);
        // A dash moves the fighter toward the other side or away from it.
        if (a_card.m_type == eMoveType.DASH_FOWARD || a_card.m_type == eMoveType.DASH_BACKWARD)
        {
            float step = a_card.m_type == eMoveType.DASH_FOWARD ? -0.25f : 0.25f;
            normalizedDistance = Mathf.Clamp01(normalizedDistance + step);
            if (opControlsScript != null) opControlsScript.normalizedDistance = normalizedDistance;
        }
        // The tag runs the game's tag flow: its init, then the tag out.
        LevelManager level = UFE.MyLevelManager;
        if (tag && level != null && a_move.m_reversalType == eReversalResult.INIT_1) level.NewTagOutInit1Start(this);
        else if (tag && level != null)
        {
            level.NewTagOutInit2Start(this);
            level.NewTagTagOutStart(this);
        }
        return true;
    }

    // While a special's init plays the other side may reverse it; the caster's callbacks tell of its window.
    void OpenReversalWindow(bool a_open)
    {
        ControlsScript op = opControlsScript;
        if (op == null) return;
        float time = currentMove != null ? currentMove.totalFrames / 30f : 0f;
        if (a_open) m_callBackMgr.OnReversalWindowOpen(time);
        else m_callBackMgr.OnReversalWindowClose();
        if (op.playerNum != 1 || PanelGameSpecial.OnSpecialReversalEvent == null) return;
        Card reversal = null;
        if (a_open && GameManager.Instance.MyWareHouse.MyMoveRelation.CanSelfReverse(op, op.GetMyMoveMap(), ref reversal) >= 0f)
            PanelGameSpecial.OnSpecialReversalEvent(op.GetMyMoveMap().GeteButtonForCard(reversal), time);
        else
            PanelGameSpecial.OnSpecialReversalEvent(eButton.MAX, 0f);
    }

    // Reverses the other side's move with a card of this side's move map.
    public bool Reverse(Card a_card)
    {
        if (opControlsScript == null || opControlsScript.currentMove == null) return false;
        EnergySystem energy = MyEnergy;
        if (energy != null && energy.m_energy < a_card.m_cost) return false;
        if (energy != null) energy.ConsumeEnergy(a_card.m_cost);
        if (opControlsScript.currentMove.m_reversalType == eReversalResult.INIT_1) opControlsScript.OpenReversalWindow(false);
        if (opControlsScript.m_currentCard.m_type == eMoveType.TAG_TRANSITION && UFE.MyLevelManager != null)
            UFE.MyLevelManager.NewTagReversed(opControlsScript);
        opControlsScript.KillCurrentMove();
        KillCurrentMove();
        m_iContReversalCount++;
        opControlsScript.m_iContReversalCount = 0;
        MoveInfo move = MoveInfo.FromCard(a_card);
        move.m_reversalType = eReversalResult.REVERSE;
        if (m_callBackMgr != null) m_callBackMgr.OnReverse();
        Trigger(this, eAbilityTriggerType.REVERSE_SUCCESS);
        return CastMove(move, a_card, false);
    }

    void Update()
    {
        // Only the two fighters in the ring play.
        if (UFE.IsPaused || UFE.IsPinning || !UFE.IsRoundOn || (this != UFE.GetPlayer1ControlsScript() && this != UFE.GetPlayer2ControlsScript())) return;
        // A move's frames run on the game clock: at time scale 0 the fighters hold.
        if (Time.deltaTime <= 0f) return;
        if (MyHealthManager.CurrentHealth <= 0f)
        {
            // A knocked-out fighter's partner with health left takes its place; else the round ends.
            if (!TagInPartner()) UFE.FireRoundEnds(this);
            return;
        }
        if (stunTime > 0f)
        {
            stunTime -= Time.deltaTime;
            return;
        }
        if (currentMove == null) return;
        currentMove.currentFrame++;
        for (int i = 0; i < currentMove.hits.Length; i++)
            if (currentMove.hits[i].activeFrame == currentMove.currentFrame && !m_pin) LandHit(currentMove.hits[i]);
        if (currentMove != null && currentMove.currentFrame >= currentMove.totalFrames) EndMove();
    }

    bool TagInPartner()
    {
        TagManager tags = GameManager.Instance.MyTagManager;
        TagTeam team = playerNum == 1 ? tags.PlayerTagTeam : tags.OpponentTagTeam;
        int partner = team.GetPartnerToTagIn();
        if (partner < 0 || UFE.MyLevelManager == null) return false;
        // The other side gets up from its move, as after a tag out.
        KillCurrentMove();
        opControlsScript.MoveSet.ConnectGetUp(eStandUpType.IsAfterTagReaction, true);
        team.SetPlayerToBeTaggedIn(partner);
        UFE.MyLevelManager.NewTagOutKill3v3(this);
        return true;
    }

    void LandHit(Hit a_hit)
    {
        ControlsScript op = opControlsScript;
        if (op == null || op.MyHealthManager == null) return;
        bool blocked = op.isBlocking && !a_hit.unblockable;
        float damage = blocked ? a_hit.damageOnBlock : a_hit.damageOnHit;
        op.MyHealthManager.DamageMe(ref damage, currentMove, a_hit, blocked);
        EnergySystem mine = MyEnergy, theirs = op.MyEnergy;
        if (blocked)
        {
            if (theirs != null) theirs.AddEnergyOnBlock();
            if (mine != null) mine.ConsumeEnergyOnBlock();
            op.m_callBackMgr.OnBlockHit(a_hit);
            Trigger(op, eAbilityTriggerType.BLOCK_SUCCESS);
        }
        else
        {
            if (mine != null) mine.AddEnergyOnHit(a_hit.damageOnHit);
            if (theirs != null) theirs.AddEnergyGotHit(a_hit.damageOnHit);
            op.m_callBackMgr.OnHit(a_hit);
            // A clean hit stops the other side's basic move (its hit reaction).
            if (op.m_currentCard != null && !op.m_currentCard.isSpecial()) { op.KillCurrentMove(); op.m_isInIdle = true; }
            Trigger(this, eAbilityTriggerType.HIT_SUCCESS);
            if (m_currentCard != null)
            {
                if (m_currentCard.m_type == eMoveType.TAP || m_currentCard.m_type == eMoveType.SWIPE) Trigger(this, eAbilityTriggerType.TAP_SWIPE_SUCCESS);
                else if (m_currentCard.m_type == eMoveType.CHARGE) Trigger(this, eAbilityTriggerType.CHARGE_SUCESS);
                else if (m_currentCard.isSpecial()) Trigger(this, eAbilityTriggerType.SPECIAL_SUCCESS);
            }
        }
    }

    static void Trigger(ControlsScript a_winner, eAbilityTriggerType a_type)
    {
        a_winner.CharacterDetailsRef.CheckForAbilityTriggers(a_winner.playerNum, a_type, false, -1f);
        a_winner.opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers(a_winner.opControlsScript.playerNum, a_type, true, -1f);
    }

    void EndMove()
    {
        MoveInfo next = storedMove;
        Card nextCard = m_storedCard;
        bool tagOut = currentMove.m_basicType == eBasicMoveType.TAG_TRANSITION_OUT;
        if (currentMove.m_reversalType == eReversalResult.INIT_1) OpenReversalWindow(false);
        if (m_pin)
        {
            KillCurrentMove();
            StartCoroutine(Pin());
            return;
        }
        MoveInfo follow = currentMove.followUp;
        if (follow == null && currentMove.m_reversalType == eReversalResult.INIT_1 && GetMyMoveMap() != null && m_currentCard != null)
            follow = GetMyMoveMap().MyMoveLookUp.GetSuccessMoveForCard(m_currentCard);
        if (follow != null && m_currentCard != null)
        {
            next = follow;
            nextCard = m_currentCard;
        }
        KillCurrentMove();
        // At the tag out's end the partner comes in.
        if (tagOut && UFE.MyLevelManager != null)
        {
            UFE.MyLevelManager.NewTagOutKill3v3(this);
            return;
        }
        if (next != null && nextCard != null && UFE.IsRoundOn)
        {
            CastMove(next, nextCard, next.m_reversalType != eReversalResult.SUCCESS);
            return;
        }
        m_isInIdle = true;
        if (m_callBackMgr != null) m_callBackMgr.OnIdle();
        if (LevelManager.OnWrestlerWentIdle != null) LevelManager.OnWrestlerWentIdle();
    }

    // The pin: the fighters hold while the player sets the swing meter of the game's QTE panel; three
    // counts set in its middle zone win the round, a set outside it is a kick-out and the fight goes on.
    // The pinned side's move ends with the pin, so none of its hits lands after a kick-out.
    IEnumerator Pin()
    {
        UFE.SetPinning(true);
        opControlsScript.KillCurrentMove();
        UIManager.OnGameUITransitionEvent(UIManager.GameState.EVENT);
        GameObject panel = FindObjectOfType<PanelGameQTE>().panelSwing;
        panel.SetActive(true);
        PanelGameQTESwing swing = panel.GetComponent<PanelGameQTESwing>();
        swing.ResetMeter();
        int count = 0;
        while (count < 3 && UFE.IsRoundOn)
        {
            yield return new WaitUntil(swing.GetMeterSet);
            if (!swing.GetMeterMiddle()) break;
            count++;
            // The referee's count.
            yield return new WaitForSeconds(1f);
            swing.ResetMeter();
        }
        panel.SetActive(false);
        UFE.SetPinning(false);
        if (count == 3) UFE.FireRoundEnds(opControlsScript);
        else UIManager.OnGameUITransitionEvent(UIManager.GameState.FIGHT);
        m_isInIdle = true;
    }

    public void KillCurrentMove()
    {
        currentMove = null;
        storedMove = null;
        m_currentCard = m_storedCard = null;
        isBlocking = m_pin = false;
        isInSpecialMoveFlow = false;
    }

    public void ResetData()
    {
        KillCurrentMove();
        stunTime = 0f;
        m_iContReversalCount = 0;
        m_isInIdle = true;
    }

    public void RemoveStoredMoveOnBufferedSP()
    {
        storedMove = null;
        m_storedCard = null;
    }

    public void SetStunStateStunAnim(float a_duration)
    {
        KillCurrentMove();
        stunTime = a_duration;
        myInfo.currentCombatStance = CombatStances.Stance2;
        StartCoroutine(EndStun(a_duration));
    }

    IEnumerator EndStun(float a_duration)
    {
        yield return new WaitForSeconds(a_duration);
        myInfo.currentCombatStance = CombatStances.Stance1;
    }

    // This side gives up the round.
    public void EndRound()
    {
        UFE.FireRoundEnds(this);
    }

    public void checkAbilityStart()
    {
        CharacterDetailsRef.CheckForAbilityTriggers(playerNum, eAbilityTriggerType.START_MATCH, false, -1f);
    }

    public void setPinAbilityVariables() { }
    public void setPinVariables() { }
    public void ResetMirrorsOnAnimEnd(int a_playerNum) { mirror = a_playerNum == 1 ? -1 : 1; }
    public void SetSkinnedMeshRenderer(bool a_show) { }
}
