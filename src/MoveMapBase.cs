/*
 * Maps a fighter's input buttons to cards from its current deck and turns button presses into move
 * lookups. Init must run first. It fills m_inputMap: each move-type button holds a list of deck
 * cards, the three special slots hold single cards drawn per tier from a shuffled list of
 * specials, and MAX holds null. GetButtonPress resolves a button to one card, can store it as the
 * requesting card, and asks the move lookup for that card's initial press. When a special is
 * spent, RemoveUsedButton clears its slot and ReassignNewButton refills empty slots, stepping
 * through each tier with its own index.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;

public class MoveMapBase
{
    /// <summary>
    /// Values are mixed: a List&lt;Card&gt; for move-type buttons, a single Card for the special
    /// slots, or null. Readers tell them apart by exact runtime type before casting.
    /// </summary>
    protected Dictionary<eButton, object> m_inputMap = null;
    protected MoveLookUpInfo m_moveLookUp = new MoveLookUpInfo();
    private TagPlayer m_CurrentChar;
    private Card m_requestCard = null;
    private Card m_BufferedReqSPCard = null;
    public Card m_chargeSuccessCard = null;
    private List<Card> m_shuffledSPCardList = null;
    private int m_currentSPCardIndex = 0;
    private int m_shuffledSPCardListLength = 0;
    /// <summary>
    /// One rotating index per special tier. Each index is kept across calls, so successive picks
    /// from a tier step forward instead of repeating; see GetNewCardFromList.
    /// </summary>
    private int m_currentChargeCardIndex = 0;
    private int m_currentSharedCardIndex = 0;
    private int m_currentSignatureCardIndex = 0;
    private int m_currentSuperCardIndex = 0;
    private const string m_playerId = "P";
    private bool m_DEBUG_Player1Logs = false;
    private bool m_DEBUG_Player2Logs = false;

    /// <summary>
    /// Assigning goes through SetRequestCard, which logs; ForceSetRequestCard writes the field
    /// directly with its own logging.
    /// </summary>
    public Card RequestingCard { get { return m_requestCard; } set { SetRequestCard(value); } }


    public Card BufferedSPCard
    {
        get { return m_BufferedReqSPCard; }
        set
        {
            m_BufferedReqSPCard = value;

            if (IsPlayer1LogsEnabled)
            {
                Debug.LogError("Buffered Request Card Set For Player 1: " + m_CurrentChar.CharacterDetails.m_name + " | " + ((m_BufferedReqSPCard != null) ? m_BufferedReqSPCard.m_name : "NULL"));
            }

            if (IsPlayer2LogsEnabled)
            {
                Debug.LogError("Buffered Request Card Set For Player 2: " + m_CurrentChar.CharacterDetails.m_name + " | " + ((m_BufferedReqSPCard != null) ? m_BufferedReqSPCard.m_name : "NULL"));
            }

            // Runs on every assignment, null included, so m_CurrentChar must already have been set
            // by Init.
            m_CurrentChar.GetControlScript().RemoveStoredMoveOnBufferedSP();
        }
    }
    public MoveLookUpInfo MyMoveLookUp { get { return m_moveLookUp; } }
    public TagPlayer CurrentPlayerConfig { get { return m_CurrentChar; } }
    public Deck CurrentDeck { get { return m_CurrentChar.m_currentDeck; } }

    public bool IsPlayer1LogsEnabled
    {
        get
        {
            bool a_result = false;
            // Logging needs both the flag and a matching player number, so an instance logs only
            // for the side whose control script it holds.
            if (m_DEBUG_Player1Logs)
            {
                a_result = m_CurrentChar.GetControlScript().playerNum == 1;
            }

            return a_result;
        }
    }
    public bool IsPlayer2LogsEnabled
    {
        get
        {
            bool a_result = false;
            if (m_DEBUG_Player2Logs)
            {
                a_result = m_CurrentChar.GetControlScript().playerNum == 2;
            }

            return a_result;
        }
    }


    public MoveMapBase()
    {
        m_inputMap = new Dictionary<eButton, object>();
    }

    public void Init(TagPlayer a_CurrentPlayer)
    {
        // Clearing first lets Init run again on the same instance, since Dictionary.Add throws on
        // a key that is already present.
        m_inputMap.Clear();
        m_CurrentChar = a_CurrentPlayer;

        m_inputMap.Add(eButton.TAP, m_CurrentChar.m_currentDeck.GetCardsOfType(eMoveType.TAP));
        m_inputMap.Add(eButton.RIGHT_SWIPE, m_CurrentChar.m_currentDeck.GetCardsOfType(eMoveType.SWIPE));
        m_inputMap.Add(eButton.RIGHT_SWIPE_FAR, m_CurrentChar.m_currentDeck.GetCardsOfType(eMoveType.SWIPE_FAR));
        m_inputMap.Add(eButton.CHARGE, m_CurrentChar.m_currentDeck.GetCardsOfType(eMoveType.CHARGE));
        m_inputMap.Add(eButton.DASH_BACK, m_CurrentChar.m_currentDeck.GetCardsOfType(eMoveType.DASH_BACKWARD));
        m_inputMap.Add(eButton.DASH_FORWARD, m_CurrentChar.m_currentDeck.GetCardsOfType(eMoveType.DASH_FOWARD));
        m_inputMap.Add(eButton.DASH_FORWARD_FAR, m_CurrentChar.m_currentDeck.GetCardsOfType(eMoveType.DASH_FORWARD_FAR));
        m_inputMap.Add(eButton.BLOCK, m_CurrentChar.m_currentDeck.GetCardsOfType(eMoveType.BLOCK));
        m_inputMap.Add(eButton.TAUNT, m_CurrentChar.m_currentDeck.GetCardsOfType(eMoveType.TAUNT));

        // Get 3 Random Specials
        m_shuffledSPCardList = (List<Card>)m_CurrentChar.m_currentDeck.GetCardsOfType(true);

        // The specials are shuffled once here; every later tier pick and random special draw reads
        // this order.
        Utility.ShuffleList(ref m_shuffledSPCardList);

        m_shuffledSPCardListLength = m_shuffledSPCardList.Count;

        // With fewer than three specials the MOVE_1 to MOVE_3 keys are never added, yet the
        // methods that index those keys directly expect them to be present.
        if (m_shuffledSPCardListLength >= 3)
        {
            List<Card> m_selectedCardList = new List<Card>();
            // Each pick is given the cards already chosen, so the three slots hold distinct cards:
            // super tier first, then signature, then shared.
            m_inputMap.Add(eButton.MOVE_1, GetExclusiveCard(m_selectedCardList, eCardTier.SP_SUPER));
            m_selectedCardList.Add(((Card)m_inputMap[eButton.MOVE_1]));

            m_inputMap.Add(eButton.MOVE_2, GetExclusiveCard(m_selectedCardList, eCardTier.SP_SIGNATURE));
            m_selectedCardList.Add(((Card)m_inputMap[eButton.MOVE_2]));
            m_inputMap.Add(eButton.MOVE_3, GetExclusiveCard(m_selectedCardList, eCardTier.SP_SHARED));
            m_currentSPCardIndex = 2;//Since we are getting 3 index
        }

        m_inputMap.Add(eButton.TAG, m_CurrentChar.m_currentDeck.GetCardsOfType(eMoveType.TAG_TRANSITION));

        // MAX maps to null, so a lookup that ends on MAX returns null instead of hitting a missing
        // key.
        m_inputMap.Add(eButton.MAX, null);

    }

    public void SetMoveLookUp(MoveInfo[] a_moves)
    {
        m_moveLookUp.SetCharacterMoves(a_moves);
    }
    // 2 3 4
    public bool ReassignNewButton()
    {
        // Refills every empty slot among button values 2 to 4 and returns true if at least one got
        // a card. A slot stays null when its tier has no card left outside the slots.
        bool a_Result = false;

        for (int i = 2; i <= 4; i++)
        {
            Card a_temp = ((Card)m_inputMap[(eButton)i]);
            if (a_temp == null)
            {
                // The exclusion list holds all three slots' current contents, nulls included, so a
                // refill never repeats a card still shown.
                List<Card> m_selectedCardList = new List<Card>();
                m_selectedCardList.Add(((Card)m_inputMap[eButton.MOVE_1]));
                m_selectedCardList.Add(((Card)m_inputMap[eButton.MOVE_2]));
                m_selectedCardList.Add(((Card)m_inputMap[eButton.MOVE_3]));
                // Refill tiers differ from Init's: value 2 draws from SP_CHARGE, 3 from
                // SP_SIGNATURE and 4 from SP_SHARED.
                eCardTier temp_tier = i == 2 ? eCardTier.SP_CHARGE : (i == 3 ? eCardTier.SP_SIGNATURE : eCardTier.SP_SHARED);

                Card spCard = GetExclusiveCard(m_selectedCardList, temp_tier);

                if (spCard != null)
                {
                    AssignCardForButton(((eButton)i), spCard);
                    a_Result = true;
                }
            }
        }

        return a_Result;
    }

    private bool ManageModifier(Card a_card)
    {
        // A special with an always-on modifier is active in any match, and one with an ordinary
        // modifier only in a NoDQ match; all other cards get false.
        if (a_card.m_alwaysModifierOn & a_card.isSpecial())
        {
            return true;
        }

        if (a_card.m_hasModifier & a_card.isSpecial())
        {
            if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.NoDQ)
            {
                return true;
            }

        }


        return false;
    }

    private Card GetExclusiveCard(List<Card> a_cardList, eCardTier a_tier)
    {
        Card exModCard = null;
        // The shuffled specials are filtered to the tier minus the excluded cards, then that
        // tier's own index picks one. A tier other than the four handled yields null, and the
        // modifier flag is written onto the chosen card itself.
        List<Card> result = GetCardListForTier(a_cardList, a_tier);

        if (result != null && result.Count > 0)
        {
            if (a_tier == eCardTier.SP_CHARGE)
            {
                exModCard = GetNewCardFromList(result, ref m_currentChargeCardIndex);
            }
            else if (a_tier == eCardTier.SP_SHARED)
            {
                exModCard = GetNewCardFromList(result, ref m_currentSharedCardIndex);
            }
            else if (a_tier == eCardTier.SP_SIGNATURE)
            {
                exModCard = GetNewCardFromList(result, ref m_currentSignatureCardIndex);
            }
            else if (a_tier == eCardTier.SP_SUPER)
            {
                exModCard = GetNewCardFromList(result, ref m_currentSuperCardIndex);
            }
        }

        if (exModCard != null)
        {
            exModCard.m_isModifierActive = ManageModifier(exModCard);
        }

        return exModCard;
    }

    private Card GetNewCardFromList(List<Card> a_selectedCards, ref int a_currentIndex)
    {
        // Advances before reading, so starting at 0 with three cards the picks go 1, 2, then wrap
        // to 0. The filtered list is rebuilt on each call and may shrink, so the index is checked
        // against the current Count.
        a_currentIndex = a_currentIndex + 1;
        if (a_currentIndex >= a_selectedCards.Count)
        {
            a_currentIndex = 0;
        }

        Card temp = a_selectedCards[a_currentIndex];
        return temp;
    }

    private void AssignCardForButton(eButton a_button, Card a_card)
    {
        m_inputMap[a_button] = a_card;
    }

    public string GetButtonKey(eButton a_button, bool a_saveCard, Card a_chargeCard = null, int a_playerNum = 1)
    {
        return CreateKeyForButtonPress(GetButtonPress(a_button, a_saveCard, a_chargeCard, a_playerNum), a_playerNum);
    }

    public string CreateKeyForButtonPress(ButtonPress a_button, int a_playerNum = 1)
    {
        // Concatenating the enum uses its name, so player 2 with ButtonPress.NONE gives the key
        // "P2NONE".
        return m_playerId + a_playerNum + a_button;
    }

    public ButtonPress GetButtonPress(eButton a_button, bool a_saveCard, Card a_chargeCard, int a_playerNum = 1)
    {
        Card temp_Card = null;

        // Check if Button actually exists
        if (m_inputMap.ContainsKey(a_button) && m_inputMap[a_button] != null)
        {
            // Exact type test: a single Card is used as it is, while a list has one card chosen
            // from it.
            if (m_inputMap[a_button].GetType() != typeof(List<Card>))
            {
                temp_Card = (Card)m_inputMap[a_button];
            }
            else
            {
                List<Card> temp_Deck = (List<Card>)m_inputMap[a_button];

                if (a_chargeCard == null)
                {
                    // Random.Range with ints excludes the upper bound, so any index from 0 to
                    // Count-1 can be picked.
                    temp_Card = temp_Deck[Random.Range(0, temp_Deck.Count)];
                }
                else if (temp_Deck != null && temp_Deck.Count > 0)
                {
                    // The loop does not stop on a match, so the last card sharing the charge
                    // card's charge type wins; with no match the random pick below is used.
                    for (int i = 0; i < temp_Deck.Count; i++)
                    {
                        if (temp_Deck[i].m_chargeType == a_chargeCard.m_chargeType)
                        {
                            temp_Card = temp_Deck[i];
                        }
                    }
                }

                if (temp_Card == null)
                {
                    temp_Card = temp_Deck[Random.Range(0, temp_Deck.Count)];
                }
            }
        }

        ButtonPress resultButton = ButtonPress.NONE;

        if (temp_Card == null)
        {
            return resultButton;
        }

        // The card is stored through the RequestingCard setter before the lookup, so it is saved
        // even when the lookup then gives NONE.
        if (a_saveCard)
        {
            RequestingCard = temp_Card;
        }

        // After clear the lookup is null and the result stays NONE.
        if (m_moveLookUp != null)
        {
            resultButton = m_moveLookUp.GetInitButtonPressByCard(temp_Card);
        }

        return resultButton;
    }


    public void ForceSetRequestCard(Card a_card)
    {
        if (IsPlayer1LogsEnabled)
        {
            if (a_card != null)
            {
                Debug.Log("P1 : Force Set Requesting Card Set to = " + a_card.m_name);
            }
            else
            {
                Debug.Log("P1 : Force Set Requesting Card is NULL");
            }
        }

        if (IsPlayer2LogsEnabled)
        {
            if (a_card != null)
            {
                Debug.Log("P2 : Force Set Requesting Card Set to = " + a_card.m_name);
            }
            else
            {
                Debug.Log("P2 : Force Set Requesting Card is NULL");
            }
        }


        // Writes the field directly, bypassing SetRequestCard and its frame-stamped error logs.
        m_requestCard = a_card;
    }

    private void SetRequestCard(Card a_card)
    {
        if (IsPlayer1LogsEnabled)
        {
            Debug.LogError("Requesting Card : Player1 = " + m_CurrentChar.CharacterDetails.m_name + " Setting Request Card: " + ((a_card != null) ? a_card.m_name : "NULL")
                + " " + Time.frameCount);
        }

        if (IsPlayer2LogsEnabled)
        {
            Debug.LogError("Requesting Card : Player2 = " + m_CurrentChar.CharacterDetails.m_name + " Setting Request Card: " + ((a_card != null) ? a_card.m_name : "NULL")
                + " " + Time.frameCount);
        }

        // Every branch stores a_card, so the request card always ends up as the argument; only the
        // logging differs from ForceSetRequestCard.
        if (a_card == null)
        {
            m_requestCard = a_card;
        }
        else
        {
            if (m_requestCard != null && !m_requestCard.m_isSpecial)
            {
                m_requestCard = a_card;
            }
            else
            {
                m_requestCard = a_card;
            }
        }
    }

    public Card GetCard(eButton a_button)
    {
        // Returns only single-card entries. A list-valued button or a missing key logs and returns
        // null, while a button mapped to null returns null without a log.
        if (m_inputMap.ContainsKey(a_button))
        {
            if (m_inputMap[a_button] == null)
            {
                return null;
            }
            else if (m_inputMap[a_button].GetType() != typeof(List<Card>))
            {
                return ((Card)m_inputMap[a_button]);
            }
        }

        Debug.Log("No Result: " + a_button);
        return null;
    }

    public Card GetCardByMoveType(eMoveType a_move)
    {
        // Returns the first matching entry met while enumerating the dictionary, or null when none
        // matches.
        foreach (KeyValuePair<eButton, object> entry in m_inputMap)
        {
            if (entry.Value == null)
            {
                continue;
            }

            if (entry.Value.GetType() != typeof(List<Card>))
            {
                if (((Card)entry.Value).m_type == a_move)
                {
                    return ((Card)entry.Value);
                }
            }
            else
            {
                List<Card> a_list = (List<Card>)entry.Value;
                // Only a list's first card is checked, relying on each list being built from one
                // move type in Init; a matching list returns a random member.
                if (a_list[0].m_type == a_move)
                {
                    return ((Card)a_list[UnityEngine.Random.Range(0, a_list.Count)]);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the special card which reside on UIbutton which is playing UI animations
    /// </summary>
    /// <param name="a_button">A button UI button gameobject Special1,.. etc</param>
    /// <returns></returns>
    public Card GetCardForUiButton(GameObject a_button)
    {
        Card result = (Card)m_inputMap[Utility.ParseEnum<eButton>(eButton.MAX, a_button.name)];
        return result;
    }

    /// <summary>
    /// Gets the first card in the input map that is mapped to the given button
    /// </summary>
    /// <param name="a_button"></param>
    /// <returns></returns>
    public Card GetCardWitheMyButton(eMyButton a_button)
    {
        Card temp = null;
        foreach (KeyValuePair<eButton, object> entry in m_inputMap)
        {
            object value = entry.Value;
            if (value != null)
            {

                if (entry.Value.GetType() != typeof(List<Card>))
                {
                    Card c = (Card)entry.Value;

                    if (c.m_myButton == a_button)
                    {
                        temp = (Card)entry.Value;
                    }
                }
                else
                {
                    // For a list, the first card in list order with this button wins; a single
                    // card is compared directly.
                    List<Card> a_list = ((List<Card>)entry.Value).Where(q => q.m_myButton == a_button).ToList();

                    if (a_list != null && a_list.Count > 0)
                    {
                        temp = a_list[0];
                    }
                }

                if (temp != null)
                {
                    return temp;
                }


            }
        }
        Debug.Log("No Card Found in InputMap For Button: " + a_button);
        return temp;
    }

    public Card GetCardFromDeckByMyButton(eMyButton a_button)
    {
        Card temp = null;
        // Searches the whole deck rather than the input map, so it also finds cards that no button
        // currently holds.
        List<KeyValuePair<string, Card>> a_list = m_CurrentChar.m_currentDeck.m_cardDict.Where(q => q.Value.m_myButton == a_button).ToList();

        if (a_list != null && a_list.Count > 0)
        {
            return a_list[0].Value;
        }

        Debug.Log("No Card Found in Deck For Button: " + a_button);


        return temp;
    }

    public eButton GeteButtonForCard(Card a_card)
    {
        eButton a_result = eButton.MAX;

        foreach (KeyValuePair<eButton, object> entry in m_inputMap)
        {
            if (entry.Value != null)
            {

                if (entry.Value.GetType() == typeof(List<Card>))
                {
                    // Cards are matched by m_key, not by reference; MAX is returned when no entry
                    // holds the card.
                    List<Card> a_list = ((List<Card>)entry.Value).Where(q => q.m_key == a_card.m_key).ToList();

                    if (a_list != null && a_list.Count > 0)
                    {
                        a_result = entry.Key;
                        break;
                    }
                }
                else
                {
                    if (((Card)entry.Value).m_key == a_card.m_key)
                    {
                        a_result = entry.Key;
                        break;
                    }
                }
            }
        }



        return a_result;
    }

    public void RemoveUsedButton(Card a_card)
    {
        // When the card is in no special slot this gives MAX, whose entry is already null, so only
        // the refill below has an effect.
        eButton m_reqEbutton = GetSpecialForCard(a_card);
        m_inputMap[m_reqEbutton] = null;
        ReassignNewButton();
    }

    private eButton GetSpecialForCard(Card a_card)
    {
        // Scans only button values 2 to 4, comparing by m_key, and returns MAX for a null card or
        // no match.
        for (int i = 2; i <= 4; i++)
        {
            if (a_card != null)
            {
                Card temp = ((Card)m_inputMap[(eButton)i]);

                if (temp != null && temp.m_key == a_card.m_key)
                {
                    return (eButton)i;
                }
            }
        }

        return eButton.MAX;
    }

    public Card GetAnyReversalCardForTier(List<eCardTier> a_tierList, Card a_cardToReverse)
    {
        return GetAnyReversalCardByCheckingMove(a_tierList, a_cardToReverse);
    }

    public Card GetReversalCardFromCurrentList(eCardTier a_tier, Card a_source)
    {
        MoveInfo a_temp_move = null;
        List<Card> m_cardList = new List<Card>();
        List<Card> m_resultCards = new List<Card>();
        // Only the three slot cards are candidates, filtered to the tier; the first with a reverse
        // reaction against a_source is returned.
        m_cardList.Add(((Card)m_inputMap[eButton.MOVE_1]));
        m_cardList.Add(((Card)m_inputMap[eButton.MOVE_2]));
        m_cardList.Add(((Card)m_inputMap[eButton.MOVE_3]));

        foreach (Card card in m_cardList)
        {
            if (card == null)
            {
                continue;
            }

            if (card.m_specialTier == a_tier)
            {
                m_resultCards.Add(card);
            }
        }


        if (m_resultCards == null)
        {
            string GGdetail = "Result List NULL";
            string GGplayer = m_CurrentChar.GetControlScript().playerNum == 1 ? "Player" : "AI";
            RGA.OnGameplay_ErrorsNullCard(GGdetail, GGplayer, m_CurrentChar.GetControlScript().currentMove, m_CurrentChar.GetCharacterDetails());
            return null;
        }
        else if (m_resultCards.Count < 1)
        {
            return null;
        }

        Card mod_move = null;
        for (int i = 0; i < m_resultCards.Count; i++)
        {
            mod_move = m_resultCards[i];
            // A card counts only if the move lookup has a reverse reaction from a_source to it;
            // otherwise it is dropped and the next is tried.
            a_temp_move = MyMoveLookUp.GetReverseReactionForCard(a_source, mod_move);
            if (a_temp_move != null)
            {
                break;
            }
            else
            {
                mod_move = null;
            }
        }

        if (mod_move == null)
        {
            Debug.Log("No Reversal Move Asset for card: " + a_source.GetLocalizedCardName() + " (" + a_source.m_loopType);
        }


        return mod_move;

    }

    private Card GetAnyReversalCardByCheckingMove(List<eCardTier> a_tierList, Card a_source)
    {
        List<Card> a_result = CurrentDeck.GetReverseCardListByTier(a_tierList);
        MoveInfo a_temp_move = null;
        if (a_result == null)
        {
            Debug.Log("Result List is NULL");
            DebugUI.Instance.LogOnScreen("Result List NULL");
            RGA.OnGameplay_Errors("Result List NULL");
            return null;
        }
        else if (a_result.Count < 1)
        {
            Debug.Log("Result List is EMPTY");
            return null;
        }

        // Shuffling makes the result random among cards that have a reaction, since the loop takes
        // the first one that does.
        Utility.ShuffleList(ref a_result);

        Card mod_move = null;
        for (int i = 0; i < a_result.Count; i++)
        {
            mod_move = a_result[i];
            a_temp_move = MyMoveLookUp.GetReverseReactionForCard(a_source, mod_move);
            if (a_temp_move != null)
            {
                break;
            }
            else
            {
                Debug.Log("No Reversal Move Asset for card: " + a_source.GetLocalizedCardName() + " (" + a_source.m_loopType + ") " +
                    "To: " + mod_move.GetLocalizedCardName() + " (" + mod_move.m_loopType + ") ");
                mod_move = null;
            }
        }

        if (mod_move == null)
        {
            Debug.Log("No Reversal Move Asset for card: " + a_source.GetLocalizedCardName() + " (" + a_source.m_loopType);
        }


        return mod_move;
    }

    public Card GetAnySpecial()
    {
        // Uses the length stored by Init; the int overload of Random.Range excludes the upper
        // bound, so any index from 0 to length-1 can be returned.
        return m_shuffledSPCardList[Random.Range(0, m_shuffledSPCardListLength)];
    }

    public Card GetExclusiveChargeCard()
    {
        List<Card> m_selectedCardList = new List<Card>();
        // An empty exclusion list lets any charge-tier special qualify, and the call still
        // advances the shared charge index.
        Card exChargeCard = GetExclusiveCard(m_selectedCardList, eCardTier.SP_CHARGE);

        return exChargeCard;
    }

    public Card GetSpecialCardByTier(eCardTier a_specialTier)
    {
        List<Card> a_result = m_shuffledSPCardList.Where(q => q.m_isSpecial == true && q.m_specialTier == a_specialTier).ToList();

        if (a_result != null && a_result.Count > 0)
        {
            return a_result[Random.Range(0, a_result.Count)];
        }

        return null;
    }

    public List<Card> GetCardListForTier(List<Card> a_cards, eCardTier a_cardTier)
    {
        List<Card> a_result = m_shuffledSPCardList;

        // Where and ToList build a new list, so the shuffled list itself is not reordered or
        // changed; excluded cards are skipped by List.Contains.
        a_result = a_result.Where(q => !(a_cards.Contains(q)) && q.m_specialTier == a_cardTier).ToList();

        return a_result;
    }

    public Card GetSpecialCardInCostRange(int a_minCost, int a_maxCost)
    {
        // Both bounds are inclusive: a range of 2 to 4 accepts costs 2, 3 and 4.
        List<Card> a_result = m_shuffledSPCardList.Where(q => q.m_cost >= a_minCost && q.m_cost <= a_maxCost && q.m_isSpecial == true).ToList();

        if (a_result != null && a_result.Count > 0)
        {
            return a_result[Random.Range(0, a_result.Count)];
        }

        return null;
    }

    public void clear()
    {
        if (m_inputMap != null)
        {
            m_inputMap.Clear();
        }

        if (m_moveLookUp != null)
        {
            m_moveLookUp.ClearMoveLookUpInfo();
            // Init refills the input map but does not recreate the lookup, so after this
            // GetButtonPress returns NONE.
            m_moveLookUp = null;
        }
        m_CurrentChar = null;
        m_requestCard = null;
        m_BufferedReqSPCard = null;
        m_chargeSuccessCard = null;
    }
}
