/*
 * Preloads a character object and an animation clip for each guest named on cards in both tag
 * teams' current decks, then shows, animates and hides a guest for a given card. Initialiaze
 * starts a coroutine that splits the work over frames and fills two dictionaries, one keyed by
 * guest name and one by guest animation name. GetGuestObject, PlayGuest and StopGuest look up a
 * card's guest in those dictionaries, which are null until the coroutine creates them. All guest
 * instances are parented to this object, so turning it turns every guest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SpecialGuestController : MonoBehaviour
{
    /// <summary>
    /// One hidden instance per distinct guest name, shared by every card that names that guest.
    /// </summary>
    public Dictionary<string, GameObject> m_charDict = null;
    /// <summary>
    /// One copied clip per distinct guest animation name.
    /// </summary>
    public Dictionary<string, AnimationClip> m_animDict = null;

    /// <summary>
    /// Base controller whose "Default" clip PlayGuest overrides on each play.
    /// </summary>
    public RuntimeAnimatorController m_animatorController;

    void OnDestroy()
    {
        m_charDict.Clear();
        m_charDict = null;

        m_animDict.Clear();
        m_animDict = null;
    }
    public void Initialiaze()
    {
        StartCoroutine(Init());
    }
    private IEnumerator Init()
    {
        TagTeam a_playerTeam = GameManager.Instance.MyTagManager.PlayerTagTeam;
        TagTeam a_oppTeam = GameManager.Instance.MyTagManager.OpponentTagTeam;

        m_charDict = new Dictionary<string, GameObject>();
        m_animDict = new Dictionary<string, AnimationClip>();

        List<Card> cardsWithGuest = new List<Card>();
        foreach (var item in a_playerTeam.PlayerList)
        {
            foreach (var kvp in item.m_currentDeck.m_cardDict)
            {
                if (kvp.Value.m_isGuestInvolved)
                {
                    cardsWithGuest.Add(kvp.Value);
                }
            }
        }

        // Yields a frame between the player scan, the opponent scan and the loading, spreading the
        // work.
        yield return null;

        foreach (var item in a_oppTeam.PlayerList)
        {
            foreach (var kvp in item.m_currentDeck.m_cardDict)
            {
                if (kvp.Value.m_isGuestInvolved)
                {
                    cardsWithGuest.Add(kvp.Value);
                }
            }
        }

        yield return null;

        foreach (var item in cardsWithGuest)
        {
            // Path is built from the gender folder string for the card and the guest name.
            UnityEngine.Object cObj = Resources.Load("06_CharacterAssets/" + StringIdentifier.GetMaleFemaleString(item.m_isGuestMale) + "/" + item.m_guestName);
            if (cObj != null)
            {
                // Skips names already loaded, so a guest on several cards is instantiated once.
                if (!m_charDict.ContainsKey(item.m_guestName))
                {
                    m_charDict.Add(item.m_guestName, GameObject.Instantiate(cObj) as GameObject);
                    // Parented under this object with world position kept, then hidden until
                    // PlayGuest shows it.
                    m_charDict[item.m_guestName].transform.SetParent(gameObject.transform, true);
                    m_charDict[item.m_guestName].SetActive(false);

                    QuickCharacterController charCon = m_charDict[item.m_guestName].GetComponent<QuickCharacterController>();

                    if (charCon != null)
                    {
                        charCon.ManageAccessories();
                    }
                    // Adds a TextureReleaseComponent to each new guest and calls Reset on it.
                    m_charDict[item.m_guestName].AddComponent<TextureReleaseComponent>().Reset();
                }
                cObj = null;
            }

            cObj = Resources.Load("15_ThirdPersonAnimations/GuestAnimation/" + item.m_guestAnimName);
            if (cObj != null)
            {
                if (!m_animDict.ContainsKey(item.m_guestAnimName))
                {
                    // Copies the clip held by the loaded prefab's SpecialGuestAnim component.
                    m_animDict.Add(item.m_guestAnimName, Instantiate((cObj as GameObject).GetComponent<SpecialGuestAnim>().m_animClip) as AnimationClip);
                }
                cObj = null;
            }
        }
    }
    /// <summary>
    /// Returns null when the card's guest was not loaded.
    /// </summary>
    public GameObject GetGuestObject(Card a_card)
    {
        if (!m_charDict.ContainsKey(a_card.m_guestName))
            return null;

        return m_charDict[a_card.m_guestName];
    }
    public void PlayGuest(Card a_card,int a_playerNum)
    {
        if (!m_charDict.ContainsKey(a_card.m_guestName))
            return;

        m_charDict[a_card.m_guestName].SetActive(true);

        Animator anim = m_charDict[a_card.m_guestName].GetComponent<Animator>();
        // A fresh override controller per play maps the "Default" slot to this card's clip; the
        // card's animation name must be in m_animDict, or the lookup throws.
        AnimatorOverrideController tAOC = new AnimatorOverrideController();
        tAOC.runtimeAnimatorController = m_animatorController;
        tAOC["Default"] = m_animDict[a_card.m_guestAnimName];
        anim.runtimeAnimatorController = tAOC;

        // Player 1 plays unmirrored with this object facing 0 degrees; any other number plays
        // mirrored with this object, and so all guests under it, turned 180 degrees about Y.
        if (a_playerNum == 1)
        {
            anim.SetBool("Mirror", false);
            gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            anim.SetBool("Mirror", true);
            gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
        }
        // Restarts the clip at time 0 on layer 0.
        anim.Play("Default", 0, 0f);
        anim.speed = 1;
    }
    public void StopGuest(Card a_card)
    {
        if (!m_charDict.ContainsKey(a_card.m_guestName))
            return;

        m_charDict[a_card.m_guestName].SetActive(false);
    }
}
