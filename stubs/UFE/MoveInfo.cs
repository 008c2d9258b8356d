// Stand-in for the fighting engine's MoveInfo and Hit: a move's frames, the buttons that cast it and its hits, as the game's code reads them.
using UnityEngine;

public class Hit
{
    public int activeFrame = 6;
    public float damageOnHit = 1f;
    // A blocked hit lands a fifth of a clean one's damage.
    public float damageOnBlock = 0.2f;
    public bool unblockable;
    public float m_stunDamageMultiplier = 1f;
}

public class RopeAnimInfo
{
    public eRopeAnimations m_ropeAnim;
    public eRopeControllerType m_ropeControllerType;
}

public class MoveInfo : ScriptableObject
{
    public RopeAnimInfo[] ropes = new RopeAnimInfo[0];
    public string moveName;
    public int totalFrames = 20;
    public int currentFrame;
    public ButtonPress[] buttonExecution = new ButtonPress[0];
    public eMyButton[] myButton = new eMyButton[0];
    public Hit[] hits = new Hit[0];
    public MoveInfo[] opponentOverride = new MoveInfo[0];
    public eReversalResult m_reversalType = eReversalResult.BASIC;
    public eBasicMoveType m_basicType;
    public eCardBlockableType m_blockableType;
    public eLoopType m_sourceLoopType;
    public eLoopType m_targetLoopType;
    public ePinType m_pinType;
    public bool m_isPinType;
    public bool m_isAgressivePin;
    public bool m_isStandupType;
    public eStandUpType m_standType;
    public MoveInfo followUp;

    public static MoveInfo FromCard(Card a_card)
    {
        MoveInfo move = ScriptableObject.CreateInstance<MoveInfo>();
        move.name = move.moveName = a_card.m_name;
        move.myButton = new eMyButton[] { a_card.m_myButton };
        move.m_blockableType = a_card.m_blockableType;
        move.m_sourceLoopType = move.m_targetLoopType = a_card.m_loopType;
        move.m_pinType = a_card.m_pinType;
        bool attack = a_card.m_type == eMoveType.TAP || a_card.m_type == eMoveType.SWIPE || a_card.m_type == eMoveType.SWIPE_FAR || a_card.m_type == eMoveType.CHARGE || a_card.isSpecial();
        if (a_card.m_type == eMoveType.TAP) move.m_basicType = eBasicMoveType.T2T_ATTACK_TAP;
        else if (a_card.m_type == eMoveType.SWIPE || a_card.m_type == eMoveType.SWIPE_FAR) move.m_basicType = eBasicMoveType.T2T_ATTACK_SWIPE;
        // A charged attack winds up before it strikes: it lasts twice a basic move.
        else if (a_card.m_type == eMoveType.CHARGE) { move.m_basicType = eBasicMoveType.CHARGE; move.totalFrames *= 2; }
        else if (a_card.m_type == eMoveType.TAUNT) move.m_basicType = eBasicMoveType.TAUNT;
        if (a_card.m_type == eMoveType.TAG_TRANSITION)
        {
            // A tag starts with its init (the other side may reverse it), then the fighter tags out.
            move.m_reversalType = eReversalResult.INIT_1;
            MoveInfo tagOut = ScriptableObject.CreateInstance<MoveInfo>();
            tagOut.name = tagOut.moveName = a_card.m_name + " Out";
            tagOut.m_basicType = eBasicMoveType.TAG_TRANSITION_OUT;
            tagOut.m_reversalType = eReversalResult.SUCCESS;
            move.followUp = tagOut;
            return move;
        }
        if (attack) move.hits = new Hit[] { NewHit(a_card, move.totalFrames / 2) };
        if (a_card.isSpecial())
        {
            // A special starts with its init (the opponent's reversal window, its hit at the end), then plays out.
            move.m_reversalType = eReversalResult.INIT_1;
            move.totalFrames = 45;
            move.hits = new Hit[] { NewHit(a_card, 45) };
            MoveInfo success = ScriptableObject.CreateInstance<MoveInfo>();
            success.name = success.moveName = a_card.m_name + " Success";
            success.myButton = move.myButton;
            success.m_reversalType = eReversalResult.SUCCESS;
            success.m_sourceLoopType = success.m_targetLoopType = a_card.m_loopType;
            success.totalFrames = 60;
            success.hits = new Hit[] { NewHit(a_card, 30) };
            move.followUp = success;
        }
        return move;
    }

    static Hit NewHit(Card a_card, int a_frame)
    {
        Hit hit = new Hit();
        hit.unblockable = a_card.m_blockableType == eCardBlockableType.UNBLOCKABLE;
        hit.activeFrame = a_frame;
        return hit;
    }
}
