/*
 * Sorts a character's MoveInfo entries by reversal type into separate lists once, then answers
 * lookups that match a card's loop type, button, blockable type or pin type against those lists.
 * SetCharacterMoves must run first to fill the lists, and the getters only read them, returning
 * null or an empty list when nothing matches. Reverse, reaction-reverse and aggressive-pin lookups
 * pick at random among all matches, while the others return the first match in list order.
 * Button-press lookups go through two dictionaries that cache the press found per card button,
 * split between special and basic cards.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveLookUpInfo
{
    /// <summary>
    /// Caches from a card's eMyButton to the ButtonPress resolved for it, one for basic cards and
    /// one for special cards. They are filled lazily by the GetInitButtonPressByCard paths and are
    /// never emptied here, so the first match for a key is reused until a non-NONE value
    /// overwrites it.
    /// </summary>
    private Dictionary<eMyButton, ButtonPress> m_myButtonLookUp = new Dictionary<eMyButton, ButtonPress>();
    private Dictionary<eMyButton, ButtonPress> m_specialButtonLookUp = new Dictionary<eMyButton, ButtonPress>();
    /// <summary>
    /// Each list holds the moves of one reversal type, filled by SetCharacterMoves in the order of
    /// its input array, and that order decides which entry the first-match getters return.
    /// </summary>
    private List<MoveInfo> m_basicMoves = new List<MoveInfo>();
    private List<MoveInfo> m_initMoves = new List<MoveInfo>();
    private List<MoveInfo> m_loopMoves = new List<MoveInfo>();
    private List<MoveInfo> m_successMoves = new List<MoveInfo>();
    private List<MoveInfo> m_reverseMoves = new List<MoveInfo>();
    private List<MoveInfo> m_reverseReactionMoves = new List<MoveInfo>();
    private List<MoveInfo> m_loopDamage = new List<MoveInfo>();

    /// <summary>
    /// Holds INIT_1 moves flagged as pin type, while non-pin INIT_1 moves go to m_initMoves
    /// instead.
    /// </summary>
    private List<MoveInfo> m_initMovesForPin = new List<MoveInfo>();

    public MoveLookUpInfo()
    {

    }

    ~MoveLookUpInfo()
    {

    }

    /// <summary>
    /// Empties the lists and sets them to null, so afterwards SetCharacterMoves and the getters
    /// that loop over these lists would throw NullReferenceException; call it only when the
    /// instance is finished with. The reaction-reverse list and both button caches keep their
    /// references.
    /// </summary>
    public void ClearMoveLookUpInfo()
    {
        this.m_basicMoves.Clear();
        this.m_initMoves.Clear();
        this.m_loopMoves.Clear();
        this.m_successMoves.Clear();
        this.m_reverseMoves.Clear();
        this.m_reverseReactionMoves.Clear();

        this.m_basicMoves = null;
        this.m_initMoves = null;
        this.m_loopMoves = null;
        this.m_successMoves = null;
        this.m_reverseMoves = null;
        this.m_initMovesForPin = null;
    }

    public void SetCharacterMoves(MoveInfo[] a_moves)
    {
        // Clears the per-type lists before refilling them; the pin init list is not cleared here,
        // so each call appends to it.
        this.m_basicMoves.Clear();
        this.m_initMoves.Clear();
        this.m_loopMoves.Clear();
        this.m_successMoves.Clear();
        this.m_reverseMoves.Clear();
        this.m_reverseReactionMoves.Clear();
        for (int i = 0; i < a_moves.Length; ++i)
        {
            // Branch order matters: a non-pin INIT_1 move takes the first branch, and a pin INIT_1
            // move falls through the others to the last. For example, moves of types LOOP, INIT_1
            // with m_isPinType set, and BASIC land in m_loopMoves, m_initMovesForPin and
            // m_basicMoves. A move of any other reversal type goes to no list.
            if (a_moves[i].m_isPinType == false && a_moves[i].m_reversalType == eReversalResult.INIT_1)
                this.m_initMoves.Add(a_moves[i]); // this is init for grappling position only
            else if (a_moves[i].m_reversalType == eReversalResult.LOOP)
                this.m_loopMoves.Add(a_moves[i]);
            else if (a_moves[i].m_reversalType == eReversalResult.SUCCESS)
                this.m_successMoves.Add(a_moves[i]);
            else if (a_moves[i].m_reversalType == eReversalResult.REVERSE)
                this.m_reverseMoves.Add(a_moves[i]);
            else if (a_moves[i].m_reversalType == eReversalResult.REACTION_REVERSE)
                this.m_reverseReactionMoves.Add(a_moves[i]);
            else if (a_moves[i].m_reversalType == eReversalResult.BASIC)
                this.m_basicMoves.Add(a_moves[i]);
            else if (a_moves[i].m_isPinType && a_moves[i].m_reversalType == eReversalResult.INIT_1)
                this.m_initMovesForPin.Add(a_moves[i]);  // this is for pin
        }
    }

    /// <summary>
    /// Collects every reverse move whose source loop type matches the current card and whose target
    /// loop type matches the next card, then picks one at random, or returns null when none match.
    /// </summary>
    public MoveInfo GetReverseMoveForCard(Card a_currentCard, Card a_nextCard, bool a_missType = false)
    {
        List<MoveInfo> reverseMoves = new List<MoveInfo>();

        for (int i = 0; i < this.m_reverseMoves.Count; ++i)
        {
            if (this.m_reverseMoves[i].m_reversalType == eReversalResult.REVERSE 
                && this.m_reverseMoves[i].m_sourceLoopType == a_currentCard.m_loopType
                && this.m_reverseMoves[i].m_targetLoopType == a_nextCard.m_loopType)
            {
                reverseMoves.Add(this.m_reverseMoves[i]);
            }
        }

        if (reverseMoves != null && reverseMoves.Count > 0)
        {
            // Unity's integer Random.Range excludes the upper bound, so with 3 matches the index
            // is 0, 1 or 2.
            return reverseMoves[Random.Range(0, reverseMoves.Count)];
        }
        else
            return null;
    }

    /// <summary>
    /// Uses the same matching and random pick as GetReverseMoveForCard, but over REACTION_REVERSE
    /// moves.
    /// </summary>
    public MoveInfo GetReverseReactionForCard(Card a_currentCard, Card a_nextCard)
    {

        List<MoveInfo> reverseMoves = new List<MoveInfo>();

        for (int i = 0; i < this.m_reverseReactionMoves.Count; ++i)
        {
            if (this.m_reverseReactionMoves[i].m_reversalType == eReversalResult.REACTION_REVERSE && this.m_reverseReactionMoves[i].m_sourceLoopType == a_currentCard.m_loopType
                && this.m_reverseReactionMoves[i].m_targetLoopType == a_nextCard.m_loopType)
            { 
                reverseMoves.Add(this.m_reverseReactionMoves[i]);
            }
        }

        if (reverseMoves != null && reverseMoves.Count > 0)
        {
            return reverseMoves[Random.Range(0, reverseMoves.Count)];
        }
        else
            return null;
    }

    /// <summary>
    /// Returns the first loop move whose source loop type equals the card's, or null.
    /// </summary>
    public MoveInfo GetLoopMoveForCard(Card a_card)
    {
        MoveInfo result = null;

        for(int i = 0; i < this.m_loopMoves.Count; ++i)
        {
            if(this.m_loopMoves[i].m_reversalType == eReversalResult.LOOP && this.m_loopMoves[i].m_sourceLoopType == a_card.m_loopType)
            {
                result = this.m_loopMoves[i];
                break;
            }
        }
        return result;
    }

    public MoveInfo GetSuccessMoveForCard(Card a_card)
    {
        // Submission cards skip the success list and resolve to the first pin init move of the
        // card's pin type, regardless of aggressiveness.
        if(a_card != null && a_card.m_isSubmission == true)
        {
            return this.GetInitMoveForPin(a_card.m_pinType);
        }
        
        MoveInfo result = null;

        for (int i = 0; i < this.m_successMoves.Count; ++i)
        {
            // Matches on source loop type and on the first entry of myButton only; the null and
            // length checks keep moves with no buttons from throwing.
            if (this.m_successMoves[i].m_reversalType == eReversalResult.SUCCESS
                && this.m_successMoves[i].m_sourceLoopType == a_card.m_loopType
                && this.m_successMoves[i].myButton != null
                && this.m_successMoves[i].myButton.Length > 0
                && this.m_successMoves[i].myButton[0] == a_card.m_myButton)
            {
                result = this.m_successMoves[i];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first basic move whose first myButton entry equals the card's button, or null;
    /// loop type plays no part here.
    /// </summary>
    public MoveInfo GetBasicMoveForCard(Card a_card)
    {
        MoveInfo result = null;

        for (int i = 0; i < this.m_basicMoves.Count; ++i)
        {
            if (this.m_basicMoves[i].m_reversalType == eReversalResult.BASIC
                && this.m_basicMoves[i].myButton != null
                && this.m_basicMoves[i].myButton.Length > 0
                && this.m_basicMoves[i].myButton[0] == a_card.m_myButton)
            {
                result = this.m_basicMoves[i];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Init moves are matched on target loop type rather than source, plus the card's blockable
    /// type, and the first match wins.
    /// </summary>
    public MoveInfo GetInitMoveForCard(Card a_card)
    {
        MoveInfo result = null;

        for (int i = 0; i < this.m_initMoves.Count; ++i)
        {
            if (this.m_initMoves[i].m_reversalType == eReversalResult.INIT_1
                && this.m_initMoves[i].m_targetLoopType == a_card.m_loopType
                && this.m_initMoves[i].m_blockableType == a_card.m_blockableType)
            {
                result = this.m_initMoves[i];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Special cards resolve through init moves, others through basic moves; each consults and
    /// fills its own button cache first.
    /// </summary>
    public ButtonPress GetInitButtonPressByCard(Card a_card)
    {
        if(a_card.m_isSpecial)
        {
            return GetInitButtonPressByCard_ForSpecial(a_card);
        }
        else
        {
            return GetInitButtonPressByCard_ForBasic(a_card);
        }
    }

    /// <summary>
    /// Resolves to the first buttonExecution entry of the card's init move. NONE is returned, and
    /// nothing is cached, when no move matches or the move has no button executions.
    /// </summary>
    private ButtonPress GetInitButtonPressByCard_ForSpecial(Card a_card)
    {
        ButtonPress result = ButtonPress.NONE;

        // Special cards use their own cache, kept apart from the basic card cache.
        if (this.m_specialButtonLookUp.ContainsKey(a_card.m_myButton) == true)
        {
            return this.m_specialButtonLookUp[a_card.m_myButton];
        }

        MoveInfo move = this.GetInitMoveForCard(a_card);

        if(move == null)
        {
            return ButtonPress.NONE;
        }

        if (move.buttonExecution != null && move.buttonExecution.Length > 0)
        {
            result = move.buttonExecution[0];
            this.AddKeyToLookUp(this.m_specialButtonLookUp, a_card.m_myButton, result);
        }

        return result;
    }

    private ButtonPress GetInitButtonPressByCard_ForBasic(Card a_card)
    {
        ButtonPress result = ButtonPress.NONE;

        // A cached press takes precedence over everything below, including the block rule.
        if (this.m_myButtonLookUp.ContainsKey(a_card.m_myButton) == true)
        {
            return this.m_myButtonLookUp[a_card.m_myButton];
        }

        // Cards keyed "block" map to Button5 without any move lookup, and this result is not
        // cached.
        if(a_card.m_key == "block")
        {
            return ButtonPress.Button5;
        }

        // Falls back to the basic move matched by button; the result is NONE when that move is
        // missing or has no button executions.
        MoveInfo move = this.GetBasicMoveForCard(a_card);

        if(move == null)
        {
            return ButtonPress.NONE;
        }

        if (move.buttonExecution != null && move.buttonExecution.Length > 0)
        {
            result = move.buttonExecution[0];
            this.AddKeyToLookUp(this.m_myButtonLookUp, a_card.m_myButton, result);
        }

        return result;
    }

    /// <summary>
    /// Stores only non-NONE values, adding or overwriting, so a failed lookup leaves the cache
    /// untouched and is tried again on the next call.
    /// </summary>
    private void AddKeyToLookUp(Dictionary<eMyButton, ButtonPress> a_lookUp, eMyButton a_key, ButtonPress a_value)
    {
        if (a_value != ButtonPress.NONE)
        {
            if (a_lookUp.ContainsKey(a_key) == false)
            {
                a_lookUp.Add(a_key, a_value);
            }
            else
            {
                a_lookUp[a_key] = a_value;
            }
        }
    }

    /// <summary>
    /// Gathers all pin init moves matching both pin type and aggressiveness, then returns one at
    /// random, or null when none match.
    /// </summary>
    public MoveInfo GetInitMoveForPin(ePinType a_pinType, bool a_isAgressive)
    {
        List<MoveInfo> result = new List<MoveInfo>();

        for (int i = 0; i < m_initMovesForPin.Count; ++i)
        {
            if (this.m_initMovesForPin[i].m_isPinType && this.m_initMovesForPin[i].m_reversalType == eReversalResult.INIT_1
                && this.m_initMovesForPin[i].m_pinType == a_pinType && this.m_initMovesForPin[i].m_isAgressivePin == a_isAgressive)
            {
                result.Add(this.m_initMovesForPin[i]);
            }
        }

        if (result != null && result.Count > 0)
        {
            return result[Random.Range(0, result.Count)];
        }

        return null;
    }

    /// <summary>
    /// Returns the first pin init move of the given pin type, ignoring aggressiveness;
    /// GetSuccessMoveForCard uses this for submission cards.
    /// </summary>
    public MoveInfo GetInitMoveForPin(ePinType a_pinType)
    {
        MoveInfo result = null;

        for (int i = 0; i < this.m_initMovesForPin.Count; ++i)
        {
            if (this.m_initMovesForPin[i].m_isPinType && this.m_initMovesForPin[i].m_reversalType == eReversalResult.INIT_1 && this.m_initMovesForPin[i].m_pinType == a_pinType)
            {
                result = this.m_initMovesForPin[i];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Searches basic moves only, returning the first stand-up move whose stand type matches, or
    /// null.
    /// </summary>
    public MoveInfo GetStandupMove(eStandUpType a_standType)
    {
        MoveInfo result = null;

        for (int i = 0; i < this.m_basicMoves.Count; ++i)
        {
            if (this.m_basicMoves[i].m_reversalType == eReversalResult.BASIC
                && this.m_basicMoves[i].m_isStandupType == true
                && this.m_basicMoves[i].m_standType == a_standType)
            {
                result = this.m_basicMoves[i];
                break;
            }
        }
        return result;
    }

    public List<MoveInfo> GetChargeInMoves()
    {
        List<MoveInfo> result = new List<MoveInfo>();

        for (int i = 0; i < this.m_basicMoves.Count; ++i)
        {
            // The break after the first CHARGE move means the returned list holds at most one
            // move, and it is empty rather than null when none exist.
            if (this.m_basicMoves[i].m_reversalType == eReversalResult.BASIC
                && this.m_basicMoves[i].m_basicType == eBasicMoveType.CHARGE)
            {
                result.Add(this.m_basicMoves[i]);
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns every basic move whose basic type appears in a_requiredTypes, in list order, so an
    /// empty a_requiredTypes gives an empty list.
    /// </summary>
    public List<MoveInfo> GetBasicMovesOfTypes(List<eBasicMoveType> a_requiredTypes)
    {
        List<MoveInfo> result = new List<MoveInfo>();

        for (int i = 0; i < this.m_basicMoves.Count; ++i)
        {
            if (this.m_basicMoves[i].m_reversalType == eReversalResult.BASIC && a_requiredTypes.Contains(this.m_basicMoves[i].m_basicType))
            {
                result.Add(this.m_basicMoves[i]);
            }
        }

        return result;
    }
}
