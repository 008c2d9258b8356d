/*
 * Loads tandem-tag animation clips named on cards in both tag teams' decks, and plays one on a
 * teammate's Animator during a tandem move. Initialize starts one Init coroutine per team; both
 * create their dictionary before their first yield, so the field ends up holding the opponent
 * run's dictionary and both runs fill that one. StartTandemAction picks a teammate, shows it,
 * overrides its "Default" clip and records the teammate's index. StopTandemAction hides either
 * that recorded teammate or, on a tag transition, the player just tagged out. Start must be called
 * before Stop, since the index is -1 until then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TagAnimController : MonoBehaviour
{
    /// <summary>
    /// Replaced by a freshly instantiated copy of "MC_Controller" in each Init and each
    /// StartTandemAction.
    /// </summary>
    RuntimeAnimatorController m_animatorController;

    Dictionary<string, AnimationClip> m_animDict = null;

    /// <summary>
    /// -1 until StartTandemAction records the teammate it animated.
    /// </summary>
    int m_tandemMateIndex = -1;
    public int TandemMateIndex
    {
        get
        {
            return m_tandemMateIndex;
        }
    }

    /// <summary>
    /// ControlsScript of the teammate used by the latest StartTandemAction.
    /// </summary>
    public ControlsScript m_PartnerControl;

    void Start()
    {

    }

    public void Initialize()
    {
        StartCoroutine(Init(GameManager.Instance.MyTagManager.PlayerTagTeam));
        StartCoroutine(Init(GameManager.Instance.MyTagManager.OpponentTagTeam));
    }
    private IEnumerator Init(TagTeam a_tagTeam)
    {
        List<Card> cardsWithTandem = new List<Card>();

        // Assigns a new dictionary to the shared field, which the other team's Init also writes
        // to.
        m_animDict = new Dictionary<string, AnimationClip>();
        m_animatorController = Instantiate(Resources.Load("MC_Controller")) as RuntimeAnimatorController;

        yield return null;

        foreach (var item in a_tagTeam.PlayerList)
        {
            foreach (var kvp in item.m_currentDeck.m_cardDict)
            {
                if (kvp.Value.m_isTandemTagMove)
                {
                    cardsWithTandem.Add(kvp.Value);
                }
            }
        }

        yield return null;

        foreach (var item in cardsWithTandem)
        {
            // Clips come from prefabs under the tandem-tag animation folder, named by the card.
            UnityEngine.Object cObj = Resources.Load("15_ThirdPersonAnimations/TandemTagActions/" + item.m_tandemTagAnimName);
            if (cObj != null)
            {
                // Skips animation names already loaded by either team.
                if (!m_animDict.ContainsKey(item.m_tandemTagAnimName))
                {
                    // Uses the same SpecialGuestAnim holder as the guest loader and stores a copy
                    // of its clip.
                    m_animDict.Add(item.m_tandemTagAnimName, Instantiate((cObj as GameObject).GetComponent<SpecialGuestAnim>().m_animClip) as AnimationClip);
                }
                cObj = null;
            }
        }
    }
    public void StartTandemAction(Card a_currentCard, int a_playerNum, AnimationClip a_animClip = null, int teamMateIndex = -1)
    {
        TagTeam a_playerTeam;

        if (a_playerNum == 1)
        {
            a_playerTeam = GameManager.Instance.MyTagManager.PlayerTagTeam;
        }
        else
        {
            a_playerTeam = GameManager.Instance.MyTagManager.OpponentTagTeam;
        }

        // With no index passed, the team's SomeFunc2_3v3(0) supplies the teammate index.
        if (teamMateIndex == -1)
        {
            teamMateIndex = a_playerTeam.SomeFunc2_3v3(0);
        }

        m_tandemMateIndex = teamMateIndex;

        GameObject charObj = a_playerTeam.GetPlayerObjectAtIndex(teamMateIndex);
        ControlsScript charCont = a_playerTeam.GetPlayerAtIndex(teamMateIndex);

        MoveSetScript currentMoveset = charCont.MoveSet;
        GameObject currentAnimGo = currentMoveset.gameObject;

        m_PartnerControl = charCont;

        // Puts the character and its animator object at their parents' origins before showing
        // them.
        charObj.transform.localPosition = Vector3.zero;
        currentAnimGo.transform.localPosition = Vector3.zero;

        charObj.SetActive(true);

        charCont.SetSkinnedMeshRenderer(true);

        Animator anim = currentAnimGo.GetComponent<Animator>();

        anim.enabled = true;

        m_animatorController = Instantiate(Resources.Load("MC_Controller")) as RuntimeAnimatorController;

        AnimatorOverrideController tAOC = new AnimatorOverrideController();
        tAOC.runtimeAnimatorController = m_animatorController;
        // An explicit clip takes priority; otherwise the card's tandem animation name must be in
        // m_animDict, or the lookup throws.
        if (a_animClip == null)
        {
            tAOC["Default"] = m_animDict[a_currentCard.m_tandemTagAnimName];
        }
        else
        {
            tAOC["Default"] = a_animClip;
        }

        anim.runtimeAnimatorController = tAOC;

        // Player 1 plays unmirrored with the character object facing 0 degrees; otherwise it plays
        // mirrored and the animator's object is turned 270 degrees about Y.
        if (a_playerNum == 1)
        {
            anim.SetBool("Mirror", false);
            charObj.transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            anim.SetBool("Mirror", true);
            currentAnimGo.transform.eulerAngles = new Vector3(0, 270, 0);
        }

        anim.Play("Default", 0, 0f);
        anim.speed = 1;
    }

    /// <summary>
    /// Undoes StartTandemAction for one team: disables the animator, hides the meshes, then
    /// deactivates the character.
    /// </summary>
    public void StopTandemAction(Card a_currentCardint, int a_playerNum, bool a_isTagTandemTrnsition)
    {
        TagTeam a_playerTeam;

        if (a_playerNum == 1)
        {
            a_playerTeam = GameManager.Instance.MyTagManager.PlayerTagTeam;
        }
        else
        {
            a_playerTeam = GameManager.Instance.MyTagManager.OpponentTagTeam;
        }
        int a_teamAvatarIndex = -1;
        // On a tag transition the avatar to hide is the player just tagged out; otherwise it is
        // the teammate StartTandemAction recorded.
        if (a_isTagTandemTrnsition)
        {
            a_teamAvatarIndex = a_playerTeam.GetPlayerJustTaggedOutIndex();
        }
        else
        {
            a_teamAvatarIndex = m_tandemMateIndex;
        }

        GameObject charObj = a_playerTeam.GetPlayerObjectAtIndex(a_teamAvatarIndex);
        ControlsScript charCont = a_playerTeam.GetPlayerAtIndex(a_teamAvatarIndex);

        MoveSetScript currentMoveset = charCont.MoveSet;
        GameObject currentAnimGo = currentMoveset.gameObject;

        Animator anim = currentAnimGo.GetComponent<Animator>();
        anim.enabled = false;
        charCont.SetSkinnedMeshRenderer(false);
        charObj.SetActive(false);
    }
}
