using System.Collections;
using UnityEngine;

/// <summary>
/// The opponent's AI: while its decisions are on it picks the next move type from the weighted
/// move matrix of its behaviour (after the opponent's last move), tries a reversal when the
/// player casts a special, and casts the card its move map gives for that move type.
/// </summary>
public class RalletecRandomAI : AbstractInputController
{
    public ControlsScript m_self;
    public ControlsScript m_opponent;
    public MoveMapBase m_moveMap;
    public MoveRelation m_moveRelation;
    public float m_smartnessIndex;
    public bool m_isInTag, m_isInTagInTrans, m_isInTagOutTrans;
    public bool m_IsTagFlowSuccess, m_IsTagInit1, m_IsTagInputGiven;
    public int m_TagCount;

    bool m_decisionsOn, m_decisionsDisabled, m_tutorial;
    float m_nextDecision;
    int m_difficulty = 50;
    eAiBalanceInfo m_behaviour = eAiBalanceInfo.B1_Normal;
    eMoveType m_prefMove = eMoveType.MAX;
    eMoveType m_lastOpponentMove = eMoveType.TAP;
    MoveWeightMatrix m_matrix;
    AiReversalManager m_reversal = new AiReversalManager();
    AIProbabilitySystem m_probability = new AIProbabilitySystem();

    public void Initialize(ControlsScript a_self, ControlsScript a_opponent)
    {
        m_self = a_self;
        m_opponent = a_opponent;
        m_moveMap = a_self.GetMyMoveMap();
        m_moveRelation = GameManager.Instance.MyWareHouse.MyMoveRelation;
        m_reversal.Initialize(this);
        if (m_matrix == null && GameManager.Instance.CurrentFight != null)
            SetBehaviour(GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0));
    }

    public void SetBehaviour(OpponentData a_data)
    {
        if (a_data == null) return;
        m_behaviour = a_data.m_aiBehaviour;
        m_difficulty = a_data.m_aiDifficulty;
        int b = (int)m_behaviour;
        string key = b >= 1 && b <= 4 ? ((eAIDecisionMatrix)((b - 1) * 2)).ToString().Split('_')[0] : "Normal";
        m_matrix = null;
        if (Resources.Load("04_AI_Configs/Weighted_Matrices/" + key + "_Easy") != null && Resources.Load("04_AI_Configs/Weighted_Matrices/" + key + "_Hard") != null)
        {
            m_matrix = new MoveWeightMatrix();
            m_matrix.ConfigureDecisionMatrix(this, key + "_Easy", key + "_Hard", m_difficulty);
        }
    }

    public void InitializeMoveMapAI() { m_moveMap = m_self.GetMyMoveMap(); }
    public void EnableDisableAIDecision(bool a_on) { m_decisionsOn = a_on; }
    public void DisableAIDecisions(bool a_off) { m_decisionsDisabled = a_off; }
    public void TutorialDisableDecisions(bool a_off) { m_tutorial = a_off; }
    public float getIdleTimeAfterStart() { return Mathf.Lerp(1.5f, 0.5f, m_difficulty / 100f); }
    public void ResetInputs() { ClearAllInputs(); m_nextDecision = Time.time + 0.5f; }
    public void StartTagInTransition() { m_isInTagInTrans = true; }
    public void SetAbilityMovePref(int a_playerNum, eAbilityCategoryType a_type) { if (a_playerNum == 2) m_prefMove = m_self.CharacterDetailsRef.getMoveTriggerPref(); }
    public void CancelAbilityMovePref(int a_playerNum, eAbilityCategoryType a_type) { if (a_playerNum == 2) m_prefMove = eMoveType.MAX; }

    public IEnumerator _EnableAIAfterDelay(float a_delay)
    {
        yield return new WaitForSeconds(a_delay);
        EnableDisableAIDecision(true);
    }

    // With the player stunned the next decision comes at once.
    public void TakeDecisionForOpponentStun() { m_nextDecision = 0f; }

    public void TutorialAttack() { Cast(eMoveType.TAP); }
    public void TutorialChargeAttack() { StartCoroutine(ChargedSpecial()); }
    public void TutorialMoveForward() { Cast(eMoveType.DASH_FOWARD); }

    void Update()
    {
        if (m_self == null || m_opponent == null || !UFE.IsRoundOn || UFE.IsPaused) return;
        if (!m_decisionsOn || m_decisionsDisabled || m_tutorial || m_isInTag) return;
        Card opCard = m_opponent.GetCurrentCard();
        // The matrix rows are the basic moves the AI answers.
        if (opCard != null && (opCard.m_type == eMoveType.TAP || opCard.m_type == eMoveType.SWIPE || opCard.m_type == eMoveType.CHARGE || opCard.m_type == eMoveType.BLOCK))
            m_lastOpponentMove = opCard.m_type;
        if (opCard != null && opCard.isSpecial() && m_opponent.currentMove != null && m_opponent.currentMove.currentFrame == 1)
        {
            Card card = null;
            eReversalResult result = eReversalResult.NONE;
            m_reversal.MakeReversalDecision(ref card, ref result);
            if (result == eReversalResult.REVERSE && card != null && m_probability.GetPercentage(0) < m_difficulty)
            {
                m_self.Reverse(card);
                return;
            }
        }
        if (m_self.currentMove != null || Time.time < m_nextDecision) return;
        m_nextDecision = Time.time + Mathf.Lerp(1.2f, 0.4f, m_difficulty / 100f);
        eMoveType next = m_prefMove;
        if (next == eMoveType.MAX && m_matrix != null) next = m_matrix.GetMoveByHash(m_lastOpponentMove);
        if (next == eMoveType.MAX)
        {
            eMoveType[] basic = { eMoveType.TAP, eMoveType.TAP, eMoveType.SWIPE, eMoveType.BLOCK, eMoveType.CHARGE, eMoveType.SPECIAL_MOVE };
            next = basic[m_probability.GetAttackIndex(basic.Length)];
        }
        Cast(next);
    }

    // The tutorial's scripted charged attack: the AI winds up, then plays its shared special, which the
    // player learns to reverse with the special of the same tier.
    IEnumerator ChargedSpecial()
    {
        Cast(eMoveType.CHARGE);
        yield return new WaitForSeconds(0.5f);
        Card card = m_moveMap.GetSpecialCardByTier(eCardTier.SP_SHARED);
        if (card != null) m_self.CastMove(MoveInfo.FromCard(card), card, false);
    }

    void Cast(eMoveType a_type)
    {
        if (m_self == null) return;
        eButton button;
        switch (a_type)
        {
            case eMoveType.TAP: button = eButton.TAP; break;
            case eMoveType.SWIPE: button = eButton.RIGHT_SWIPE; break;
            case eMoveType.SWIPE_FAR: button = eButton.RIGHT_SWIPE_FAR; break;
            case eMoveType.CHARGE: button = eButton.CHARGE; break;
            case eMoveType.BLOCK: button = eButton.BLOCK; break;
            case eMoveType.DASH_BACKWARD: button = eButton.DASH_BACK; break;
            case eMoveType.DASH_FOWARD: button = eButton.DASH_FORWARD; break;
            case eMoveType.TAUNT: button = eButton.TAUNT; break;
            case eMoveType.SPECIAL_MOVE:
            case eMoveType.SIGNATURE:
            case eMoveType.SUPER:
                for (eButton b = eButton.MOVE_1; b <= eButton.MOVE_3; b++)
                    if (m_self.CastButton(b)) return;
                button = eButton.TAP;
                break;
            default: button = eButton.TAP; break;
        }
        if (!m_self.CastButton(button) && button != eButton.TAP) m_self.CastButton(eButton.TAP);
    }
}
