/*
 * Hosts the social menu screen and switches between its inbox, quest and chat sub-panels, with a
 * search panel laid over the chat list. Sub-panels and other code reach it through the static
 * actions, which InitializePanel subscribes and DestroyPanel removes. Every state change goes
 * through the State setter, so the old sub-panel is disabled and the new one enabled before _state
 * is stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelMenuSocial : PanelBase
{
    public static System.Action OnSocialBackEvent;
    public static System.Action<eSocialState> OnSocialAttemptChangeStateEvent;
    public static System.Action<int, int> OnSocialRefreshEvent;
    public static System.Action OnSocialSearchUser;

	public PanelMenuSocialInbox		panelInbox;
	public PanelMenuSocialQuest		panelQuest;
	public PanelMenuSocialChat		panelChat;
    public PanelMenuSocialSearch	panelSearch;

	private eSocialState			_state;
	/// <summary>
	/// Assigning State is not a plain store: it runs ChangeState, which swaps the visible
	/// sub-panel.
	/// </summary>
	public eSocialState State       { get { return this._state; } set { this.ChangeState (value); } }

    public override void	InitializePanel ()
	{
		this.panelInbox.Initialize (true);
		this.panelQuest.Initialize (true);
		this.panelChat.Initialize (true);
        this.panelSearch.Initialize(true);

        OnSocialBackEvent += this.OnSocialBack;
		OnSocialAttemptChangeStateEvent += this.OnSocialAttemptChangeState;
        OnSocialSearchUser += this.OnSocialSearchUserActive;
    }

    public override void DestroyPanel ()
	{
		this.panelInbox.DeinitializePanel ();

		OnSocialBackEvent -= this.OnSocialBack;
		OnSocialAttemptChangeStateEvent -= this.OnSocialAttemptChangeState;
        OnSocialSearchUser -= this.OnSocialSearchUserActive;
    }

    public override void	PrepareEnablePanel (bool instant)
    {
        // On the first show no sub-panel is active, so the setter picks the inbox. Later shows
        // re-enable the remembered sub-panel instantly instead of animating a switch.
        if (this._state == eSocialState.NONE)
        {
            this.State = eSocialState.INBOX;
        }
        else
        {
            switch (this._state)
            {
                case eSocialState.INBOX:    this.panelInbox.Enable (true); break;
                case eSocialState.QUEST:    this.panelQuest.Enable (true); break;
                case eSocialState.CHAT:     this.panelChat.Enable (true); break;
            }
        }

		UIManager.OnMenuSubstateChangeEvent (1);
		UIManager.Instance.ToggleBackground (true, false);

		MenuManager.OnCameraBlurEvent (true);
		// The current state's integer value is passed as the selected tab index, so the tab order
		// from GetSubNavigation has to match eSocialState's values. Tab clicks come back through
		// OnAttemptSubNavigation.
		PanelMenuSubNavigation.OnSubNavigationNavEvent ((int)this._state, PanelMenuSocial.GetSubNavigation(), this.OnAttemptSubNavigation);
		PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount (0, this.panelInbox.GetInboxMessageCount ());
		PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount (1, GameManager.Instance.QuestManager.GetNewQuestCount ());
        
        // Subscribed here and removed in PrepareDisablePanel, so badge refreshes reach the
        // sub-navigation only while this screen is up. Slot 0 is the inbox tab and slot 1 the
        // quest tab.
        OnSocialRefreshEvent += OnSocialRefresh;
    }

    public override void PrepareDisablePanel (bool instant)
    {
        switch (this._state)
        {
            case eSocialState.INBOX:    this.panelInbox.Disable (true); break;
            case eSocialState.QUEST:    this.panelQuest.Disable (true); break;
            case eSocialState.CHAT:     this.panelChat.Disable (true); break;
        }

        OnSocialRefreshEvent -= OnSocialRefresh;
    }

    private void ChangeState (eSocialState newState)
	{
		// The outgoing sub-panel is disabled first. NONE matches no case, so nothing is hidden on
		// the first switch.
		switch (this._state)
		{
			case eSocialState.INBOX:    this.panelInbox.Disable (false); break;
            case eSocialState.QUEST:    this.panelQuest.Disable (false); break;
			case eSocialState.CHAT:     this.panelChat.Disable (false); break;
		}

		switch (newState)
		{
			case eSocialState.INBOX:    this.panelInbox.Enable (false); break;
            case eSocialState.QUEST:	this.panelQuest.Enable (false); break;
			case eSocialState.CHAT:     this.panelChat.Enable (false); break;
		}

		this._state = newState;
    }

    /// <summary>
    /// Maps a tab index straight to an eSocialState. ChangeState always stores the new state, so
    /// the returned comparison holds once the setter has run.
    /// </summary>
    private bool OnAttemptSubNavigation (int index)
	{
		eSocialState state = (eSocialState)index;
		this.State = state;
		return this._state == state;
	}

	private static List<string>	GetSubNavigation ()
	{
		return new List<string>()
		{
			I2.Loc.ScriptLocalization.Get ("k_INBOX_TEXT"),
			I2.Loc.ScriptLocalization.Get ("k_MODE_QUEST")
		};
	}

    private void OnSocialBack ()
	{
		switch (this._state)
		{
			// In the inbox, Back first leaves an open message for the list, and only from the list
			// returns to the previous menu. Input is ignored while the inbox is animating.
			case eSocialState.INBOX:
			{
				if (this.panelInbox.InTransition)
				    return;

				switch (this.panelInbox.State)
				{
					case eInboxState.LIST:      UIManager.OnMenuUITransitionEvent (UIManager.StateMenuPrev); break;
					case eInboxState.MESSAGE:   this.panelInbox.State = eInboxState.LIST; break;
				}
				break;
			}
			default:
			{
				if (this.panelQuest.InTransition)
				    return;

				if (this.panelChat.InTransition)
				    return;

                UIManager.OnMenuUITransitionEvent (UIManager.StateMenuPrev);
				break;
			}
		}
	}

    private void OnSocialAttemptChangeState (eSocialState newState)
	{
		// A request for the state already shown is dropped, so the current sub-panel is not
		// disabled and re-enabled.
		if (this._state != newState)
		    this.State = newState;
	}

    private void OnSocialRefresh (int inbox, int quests)
	{
		PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount (0, inbox);
        PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount (1, quests);
	}

    private void OnSocialSearchUserActive()
    {
        // Each call flips the search panel. Showing it hides the chat list, and hiding it brings
        // the list back; either way the grid is re-laid out and scrolled to the start.
        if (this.panelSearch.gameObject.activeSelf == false)
        {
            this.panelSearch.Enable(false);

            this.panelChat.objChat.SetActive(false);
            this.panelChat.gridChats.Reposition();
            this.panelChat.scrollChats.ResetPosition();
        }
        else
        {
            this.panelSearch.Disable(false);

            this.panelChat.objChat.SetActive(true);
            this.panelChat.gridChats.Reposition();
            this.panelChat.scrollChats.ResetPosition();
        }
    }
}
