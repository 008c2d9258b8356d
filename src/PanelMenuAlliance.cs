/*
 * Runs the alliance screen. InitializePanel publishes the instance and subscribes to the static
 * events for user details, invites and season refresh, and DestroyPanel undoes this. Enabling
 * shows the background and the home panel, then raises OnEnterAlliances. The home panel keeps the
 * current tab; each change toggles the events sub-panel and sends the tab, its localized labels
 * and its own tap handler through the sub-navigation event. Donation data is read from the CDN
 * path on first use.
 */
using System;
using System.Collections.Generic;
using BriviTec;
using UnityEngine;

/// <summary>
/// The alliance screen: its home panel with the sub-navigation (info, members, chat, events,
/// treasury) and the donation rules that the alliance's items read.
/// </summary>
public class PanelMenuAlliance : PanelBase
{
    public static Action OnEnterAlliances;
    public static Action<RG_User> OnAllianceUserInfoEvent;
    public static Action<RG_User> OnAllianceSendInviteEvent;
    public static Action OnAllianceSeasonRefreshEvent;

    /// <summary>
    /// Cleared on destroy only when it still points here, so a newer panel's instance is not
    /// erased.
    /// </summary>
    public static PanelMenuAlliance Instance { get; private set; }

    public PanelMenuAllianceHome panelHome;
    public PanelMenuAllianceEvents panelEvents;

    private DonationRequestDataWrapper _donationData;

    public DonationRequestDataWrapper DonationData
    {
        get
        {
            // Loaded on first read and cached; a null result is tried again on the next read.
            if (_donationData == null)
                _donationData = (DonationRequestDataWrapper)new iCDNUnityJSON().GetObject(StringIdentifier.CDN_PATH_DONATION_COLLECTION, typeof(DonationRequestDataWrapper));
            return _donationData;
        }
    }

    public eAllianceHomeState HomeState { get { return panelHome.State; } }

    public static string GetRoleSprite(ClanRole role)
    {
        // The sprite name is the prefix followed by the role's enum name, case unchanged.
        return "IconAllianceRole_" + role.ToString();
    }

    public static string GetRoleText(ClanRole role)
    {
        // Unlike the sprite name, the key upper-cases the enum name.
        return I2.Loc.ScriptLocalization.Get("k_ALLIANCE_ROLE_" + role.ToString().ToUpper());
    }

    public override void InitializePanel()
    {
        Instance = this;
        panelHome.Initialize(true);
        OnAllianceUserInfoEvent += OnAllianceUserInfo;
        OnAllianceSendInviteEvent += OnAllianceSendInvite;
        OnAllianceSeasonRefreshEvent += OnAllianceSeasonRefresh;
    }

    public override void DestroyPanel()
    {
        OnAllianceUserInfoEvent -= OnAllianceUserInfo;
        OnAllianceSendInviteEvent -= OnAllianceSendInvite;
        OnAllianceSeasonRefreshEvent -= OnAllianceSeasonRefresh;
        if (Instance == this) Instance = null;
    }

    public override void PrepareEnablePanel(bool instant)
    {
        UIManager.Instance.ToggleBackground(true, instant);
        panelHome.Enable(instant);
        if (OnEnterAlliances != null) OnEnterAlliances();
    }

    public override void PrepareDisablePanel(bool instant)
    {
        // Only sub-panels that are active get disabled.
        if (panelHome.Active) panelHome.Disable(instant);
        if (panelEvents.Active) panelEvents.Disable(instant);
    }

    /// <summary>
    /// A season changed: the alliance's leagues are asked for again.
    /// </summary>
    void OnAllianceSeasonRefresh()
    {
        GameManager.Instance.EventManager.SortEvents(true);
    }

    void OnAllianceUserInfo(RG_User user)
    {
        // Ignored when there is no user or during a transition.
        if (user == null || InTransition) return;
        BriviTecMultiplayer.Instance.GetProfile(user.userName, "CHAT_PAYLOAD_ALLIANCE_USER_DETAIL_TAG");
    }

    void OnAllianceSendInvite(RG_User user)
    {
        if (user != null) BriviTecMultiplayer.Instance.InviteToClan(user.userName);
    }
}

/// <summary>
/// The alliance home: one sub-panel per tab of the sub-navigation.
/// </summary>
public class PanelMenuAllianceHome : PanelMenuAllianceBase
{
    /// <summary>
    /// NONE until the first enable, which turns it into INFO.
    /// </summary>
    private eAllianceHomeState _state = eAllianceHomeState.NONE;

    public eAllianceHomeState State
    {
        get { return _state; }
        // Setting goes through ChangeState, so setting the current value does nothing.
        set { ChangeState(value); }
    }

    public List<string> GetSubNavigation()
    {
        List<string> list = new List<string>();
        // Tabs follow enum order from INFO to TREASURY inclusive, each labelled with "k_ALLIANCE_"
        // plus its enum name.
        for (eAllianceHomeState s = eAllianceHomeState.INFO; s <= eAllianceHomeState.TREASURY; s++)
            list.Add(I2.Loc.ScriptLocalization.Get("k_ALLIANCE_" + s.ToString()));
        return list;
    }

    public bool OnAttemptSubNavigation(int index)
    {
        // The return value tells the sub-navigation whether the tap was taken; taps during a
        // transition are refused.
        if (InTransition) return false;
        ChangeState((eAllianceHomeState)index);
        return true;
    }

    public override void PrepareEnablePanel(bool instant)
    {
        if (_state == eAllianceHomeState.NONE) _state = eAllianceHomeState.INFO;
        // Forced, so the events sub-panel and the navigation are brought in line even when the tab
        // is unchanged, such as when re-entering on INFO.
        ChangeState(_state, true);
    }

    void ChangeState(eAllianceHomeState state, bool force = false)
    {
        if (state == _state && !force) return;
        PanelMenuAllianceEvents events = PanelMenuAlliance.Instance != null ? PanelMenuAlliance.Instance.panelEvents : null;
        // The events sub-panel belongs only to the EVENTS tab: it closes before the state changes
        // and opens after.
        if (events != null && state != eAllianceHomeState.EVENTS && events.Active) events.Disable(false);
        _state = state;
        if (events != null && state == eAllianceHomeState.EVENTS && !events.Active) events.Enable(false);
        // Sends the tab as an int, the tab labels, and OnAttemptSubNavigation to receive later
        // taps.
        if (PanelMenuSubNavigation.OnSubNavigationNavEvent != null)
            PanelMenuSubNavigation.OnSubNavigationNavEvent((int)_state, GetSubNavigation(), OnAttemptSubNavigation);
    }
}
