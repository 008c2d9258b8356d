/*
 * Routes each touch button of the fight through Cast. Cast refuses a button while its lock flag,
 * the time-ended flag or the tag flag is set, or when player 1 has no ControlsScript, and
 * otherwise hands the button to CastButton. EnableAll sets all the lock flags together, either
 * directly, through the static OnInputEnableEvent once InitControlCallbacks has subscribed, or
 * after a delay. After SetTimeEnded, Cast refuses every button until InitControlCallbacks clears
 * the flag again. A tag press picks the partner before it casts TAG.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The fight's touch input: each gesture of the player (tap, swipe, hold, block, dash, taunt,
/// special slots, tag) is turned into a button of the player's move map and cast by the player's
/// ControlsScript, unless that kind of input is locked.
/// </summary>
public class PanelGameInput : PanelBase
{
    /// <summary>
    /// Static, so one raise reaches every subscribed instance: true clears all the lock flags and
    /// false sets them.
    /// </summary>
    public static System.Action<bool> OnInputEnableEvent;
    /// <summary>
    /// Raised only after a CHARGE press got through Cast and CastButton returned true.
    /// </summary>
    public event System.Action OnChargeAttackEvent;

    /// <summary>
    /// Each flag locks one kind of input, and Cast reads the flag that the caller passes with its
    /// button.
    /// </summary>
    public bool m_disableTapAttacks, m_disableSwipeAttacks, m_disableBlock, m_disableCharge;
    public bool m_disableFwd, m_disableBck, m_disableSpecialAttacks, m_disableTaunt;
    /// <summary>
    /// m_IsInTag blocks every Cast, and m_isInTagInTrans stays true for 1.5 s after
    /// StartTagInTransition.
    /// </summary>
    public bool m_IsInTag, m_isInTagInTrans, m_isInTagOutTrans;
    public bool m_IsTagFlowSuccess, m_IsTagInit1, m_IsTagInputGiven;
    public Coroutine m_TagInCoroutine;
    /// <summary>
    /// Set by SetTimeEnded and cleared only by InitControlCallbacks.
    /// </summary>
    bool m_timeEnded;

    public Camera cameraUI;

    /// <summary>
    /// Looked up on every read, so the player's current ControlsScript is used each time; callers
    /// check for null.
    /// </summary>
    public static ControlsScript ControlScript { get { return UFE.GetPlayer1ControlsScript(); } }

    // The fight starts when its input comes up in the fight scene: the two sides, then the arena.
    public override void CompleteEnablePanel()
    {
        LevelManager level = LevelManager.Instance;
        // Without a LevelManager nothing starts, and a level that already has an InputHandler is
        // not started a second time.
        if (level == null || level.InputHandler != null) return;
        level.AttemptStartGame(cameraUI);
        level.LoadArena();
    }

    public void InitControlCallbacks()
    {
        m_timeEnded = false;
        // Removing before adding keeps a single subscription when this runs more than once.
        OnInputEnableEvent -= EnableAll;
        OnInputEnableEvent += EnableAll;
    }

    /// <summary>
    /// The static event outlives the panel, so the handler has to be removed here.
    /// </summary>
    void OnDestroy() { OnInputEnableEvent -= EnableAll; }

    void EnableAll(bool a_enable)
    {
        // Only the lock flags change; the tag and time-ended flags keep their values.
        m_disableTapAttacks = m_disableSwipeAttacks = m_disableBlock = m_disableCharge = !a_enable;
        m_disableFwd = m_disableBck = m_disableSpecialAttacks = m_disableTaunt = !a_enable;
    }

    public void DisableInputAll() { EnableAll(false); }
    public void EnableInputAll() { EnableAll(true); }

    public IEnumerator EnableInputsAfterDelay(float a_delay)
    {
        yield return new WaitForSeconds(a_delay);
        // Goes through the static event, so every subscribed panel unlocks, and a panel that never
        // ran InitControlCallbacks stays locked.
        if (OnInputEnableEvent != null) OnInputEnableEvent(true);
    }

    public void SetTimeEnded(eMatchType a_matchType)
    {
        m_timeEnded = true;
        // m_timeEnded stays set, so a later enable event that clears the lock flags still leaves
        // Cast refusing.
        EnableAll(false);
    }

    public void StartTagInTransition()
    {
        m_isInTagInTrans = true;
        // If this coroutine is stopped early, m_isInTagInTrans stays true.
        m_TagInCoroutine = StartCoroutine(TagInTransition());
    }

    IEnumerator TagInTransition()
    {
        yield return new WaitForSeconds(1.5f);
        m_isInTagInTrans = false;
    }

    public void MoveCharacterForward(bool a_move)
    {
        // A false argument does nothing; the dash itself is governed by the forward lock.
        if (a_move) Cast(eButton.DASH_FORWARD, m_disableFwd);
    }

    bool Cast(eButton a_button, bool a_locked)
    {
        // Returns true only when CastButton accepted the button, and OnButton_Charge relies on
        // that result.
        if (a_locked || m_timeEnded || m_IsInTag || ControlScript == null) return false;
        return ControlScript.CastButton(a_button);
    }

    public void OnButton_Tap() { Cast(eButton.TAP, m_disableTapAttacks); }
    public void OnButton_Swipe() { Cast(eButton.RIGHT_SWIPE, m_disableSwipeAttacks); }
    public void OnButton_SwipeFar() { Cast(eButton.RIGHT_SWIPE_FAR, m_disableSwipeAttacks); }
    public void OnButton_Block() { Cast(eButton.BLOCK, m_disableBlock); }
    public void OnButton_DashBack() { Cast(eButton.DASH_BACK, m_disableBck); }
    public void OnButton_DashForward() { Cast(eButton.DASH_FORWARD, m_disableFwd); }
    public void OnButton_Taunt() { Cast(eButton.TAUNT, m_disableTaunt); }
    public void OnButton_Special1() { Cast(eButton.MOVE_1, m_disableSpecialAttacks); }
    public void OnButton_Special2() { Cast(eButton.MOVE_2, m_disableSpecialAttacks); }
    public void OnButton_Special3() { Cast(eButton.MOVE_3, m_disableSpecialAttacks); }

    public void OnButton_Charge()
    {
        // A locked charge makes Cast return false, so the event is not raised.
        if (Cast(eButton.CHARGE, m_disableCharge) && OnChargeAttackEvent != null) OnChargeAttackEvent();
    }

    // A reversal of the opponent's special with a special of the same tier.
    public void OnButton_Reversal()
    {
        if (m_disableSpecialAttacks || ControlScript == null) return;
        Card card = null;
        // CanSelfReverse fills card by ref; a result of 0 or more sends that card to Reverse, and
        // a negative result does nothing.
        if (GameManager.Instance.MyWareHouse.MyMoveRelation.CanSelfReverse(ControlScript, ControlScript.GetMyMoveMap(), ref card) >= 0f)
            ControlScript.Reverse(card);
    }

    public void OnButton_Tag()
    {
        TagTeam team = GameManager.Instance.MyTagManager.PlayerTagTeam;
        // With no team, or a negative partner index, there is nobody to tag in.
        int partner = team == null ? -1 : team.GetPartnerToTagIn();
        if (m_IsInTag || m_timeEnded || partner < 0 || ControlScript == null) return;
        // The partner is set and the press recorded before casting; TAG passes no lock, and the
        // other checks already ran above.
        team.SetPlayerToBeTaggedIn(partner);
        m_IsTagInputGiven = true;
        Cast(eButton.TAG, false);
    }
}
