/*
 * Runs the inbox list screen and turns a downloaded reward list into InboxMessage entries. Each
 * time the panel opens it requests the reward list; OnRewardListDownload rebuilds the messages,
 * updates the badge count and refills a fixed pool of pooled rows. Rows and the message view talk
 * back through the static events, which InitializePanel subscribes and DeinitializePanel
 * unsubscribes. The State property switches between the list and a single-message view, and the
 * collect, claim-all and delete handlers change each message's visited and collected flags before
 * the badges and list are refreshed.
 */
#pragma warning disable 0414, 0109
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using ZalreLia.InboxSystem;
using System.Extension;
using BriviTec;
using ZalreLia.Utilities;

/// <summary>
/// Static events raised by the rows and the message view. Because they are static, every
/// subscription from InitializePanel must be undone by DeinitializePanel, or a second
/// InitializePanel call would run each handler twice.
/// </summary>
public class PanelMenuSocialInbox : PanelBase {
	public static System.Action<InboxMessage> OnInboxCollectEvent;
	public static System.Action<InboxMessage> OnInboxReadEvent;
	public static System.Action<InboxMessage> OnInboxDeleteEvent;
	public static System.Action<InboxMessage> OnInboxExpireEvent;
	public static System.Action<InboxMessage> OnInboxURLClick;
	public static System.Action<InboxMessage> OnClanViewClick;

	/// <summary>
	/// Number of pooled row objects created once; also the count passed to the wrapping grid.
	/// </summary>
	private const int INIT_INBOX = 6;

	public GameObject objList;
	public UIPanel panelList;
	public UIGridWrap gridList;
	public GameObject objListEmpty;
	public GameObject objMessage;
	public UILabel labelButtonBack;
	public UILabel labelButtonNext;
	public GameObject buttonBack;
	public GameObject buttonNext;
	public GameObject buttonClaimAll;

	public PanelMenuSocialInboxMessage inboxMessage;

	private List<InboxMessage> inboxMessages;
	private List<PanelMenuSocialInboxObject> inboxObjects;
	/// <summary>
	/// Position of the shown message in inboxMessages, or -1 before any message has been opened.
	/// </summary>
	private int inboxIndex = -1;

	private eInboxState _state = eInboxState.NONE;

	public eInboxState State {
		get { return _state; }
		set {
			ChangeState(value);
		}
	}

	/// <summary>
	/// InitList has to run before any LoadList call, because LoadList indexes the inboxObjects pool
	/// that InitList builds.
	/// </summary>
	public override void InitializePanel() {
		InitList();
		InitMessage();

		inboxMessages = new List<InboxMessage>();

		OnInboxCollectEvent += OnInboxCollect;
		OnInboxReadEvent += OnInboxRead;
		OnInboxDeleteEvent += OnInboxDeleteMessage;
		OnInboxExpireEvent += OnInboxExpireMessage;
		OnInboxURLClick += OnInboxURL;
		OnClanViewClick += OnClanView;
	}

	public void DeinitializePanel() {
		OnInboxCollectEvent -= OnInboxCollect;
		OnInboxReadEvent -= OnInboxRead;
		OnInboxDeleteEvent -= OnInboxDeleteMessage;
		OnInboxExpireEvent -= OnInboxExpireMessage;
		OnInboxURLClick -= OnInboxURL;
		OnClanViewClick -= OnClanView;
	}

	/// <summary>
	/// The reward list arrives asynchronously through OnRewardListDownload, so the list is first
	/// drawn from whatever messages are already held. Setting State to LIST only reloads when the
	/// state actually changes; if it is already LIST, the download callback does the refresh.
	/// </summary>
	public override void PrepareEnablePanel(bool instant) {
		ZalreLia.InboxSystem.InboxSystem.GetRewardList(OnRewardListDownload, false);
		if (State != eInboxState.NONE) {
			State = eInboxState.LIST;
		}
		else {
			LoadList();
		}
		RGAdSupportManager.ShowInterstitialAd_Delay("inbox", 1f);
	}

	/// <summary>
	/// Setting the current state again does nothing. Otherwise the old view is hidden before the
	/// new one is shown, and entering LIST always reloads the rows. _state is assigned last, so the
	/// switch above still sees the old value.
	/// </summary>
	private void ChangeState(eInboxState newState) {
		if (_state == newState) return;

		switch (_state) {
			case eInboxState.LIST:
				objList.SetActive(false);
				break;
			case eInboxState.MESSAGE:
				objMessage.SetActive(false);
				break;
		}

		switch (newState) {
			case eInboxState.LIST:
				objList.SetActive(true);
				LoadList();
				break;

			case eInboxState.MESSAGE:
				objMessage.SetActive(true);
				break;
		}
		_state = newState;
	}

	/// <summary>
	/// Removing a message also marks it collected. In the message view the index is moved back if
	/// the last entry was removed. For example, with 3 messages and index 2, one removal leaves
	/// Count 2, so the index becomes 1 and that message loads. With 1 message and index 0, the
	/// index becomes -1 and the view falls back to the list.
	/// </summary>
	private void RemoveMessage(InboxMessage msg, bool delete) {
		if (inboxMessages.Contains(msg)) {
			inboxMessages.Remove(msg);
			msg.m_RefRewardMsg.SetIsRewardCollected(true);
		}

		switch (_state) {
			case eInboxState.MESSAGE:
				if (inboxIndex == inboxMessages.Count) {
					inboxIndex--;
				}
				if (inboxMessages != null && inboxIndex >= 0 && inboxIndex < inboxMessages.Count) {
					LoadMessage(inboxMessages[inboxIndex]);
				}
				else {
					State = eInboxState.LIST;
				}
				break;
			case eInboxState.LIST:
				LoadList();
				break;
		}
	}

	/// <summary>
	/// Builds the row pool under the grid. If the prefab fails to load, the method returns before
	/// the pool list is created.
	/// </summary>
	private void InitList() {

		gridList.Init(INIT_INBOX, 652f, WrapList);

		GameObject objGrid = gridList.gameObject;

		int i;
		int count = INIT_INBOX;
		GameObject objInbox;
		GameObject objInboxPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSocialInboxObject");
		PanelMenuSocialInboxObject inbox = null;
		if (objInboxPrefab == null) {
			Debug.LogError("No Inbox Object!");
			return;
		}
		inboxObjects = new List<PanelMenuSocialInboxObject>();

		for (i = 0; i < count; i++) {
			objInbox = NGUITools.AddChild(objGrid, objInboxPrefab);
			objInbox.name = "Inbox_" + i.ToString("00");
			inbox = objInbox.GetComponent<PanelMenuSocialInboxObject>();
			inboxObjects.Add(inbox);
			inboxObjects[i].DisableMessage();
		}
		panelList.SetRect(0f, 0f, (UIManager.RelativeSize).x, 652f);
	}

	/// <summary>
	/// Fills at most INIT_INBOX rows, and WrapList supplies the rest while scrolling. Each
	/// message's remaining time is turned into seconds so that the countdown in the message view
	/// can run down from it.
	/// </summary>
	private void LoadList() {

		int i, count;
		int countActive = 0;

		count = Mathf.Min(inboxMessages.Count, inboxObjects.Count);

		for (i = 0; i < count; i++) {
			// RemainingTime is in milliseconds. For example, 90000 becomes 90 seconds, which the
			// message view's countdown then decrements.
			inboxMessages[i].m_ElapseTime = (float)TimeSpan.FromMilliseconds(inboxMessages[i].m_RefRewardMsg.RemainingTime).TotalSeconds;
			inboxObjects[i].EnableMessage(i, inboxMessages[i]);
			countActive++;
		}

		for (i = countActive; i < inboxObjects.Count; i++) {
			inboxObjects[i].DisableMessage();
		}

		Vector3 pos = gridList.transform.localPosition;
		// When there are more than 3 messages, the grid shifts 16 units left.
		pos.x = inboxMessages.Count > 3?-16f:0f;
		gridList.transform.localPosition = pos;
		gridList.Reposition(inboxMessages.Count);
		panelList.GetComponent<UIScrollView>().ResetPosition();
		// The empty placeholder and the claim-all button follow the counts: the button shows only
		// while some reward message is still unvisited.
		objListEmpty.SetActive(countActive <= 0);
		buttonClaimAll.SetActive(GetInboxRewardMessageCount() > 0);
	}

	/// <summary>
	/// index selects the pooled row object and row selects the data entry. A row past the end of
	/// the messages is hidden.
	/// </summary>
	private void WrapList(int index, int row) {

		int i = row;
		int count = inboxMessages.Count;

		if (i < count) {
			inboxObjects[index].EnableMessage(i, inboxMessages[i]);
		}
		else {
			inboxObjects[index].DisableMessage();
		}
	}

	private void UpdateBadges(int inboxMsgCount) {
		PanelMenuPlayer.OnInboxRefreshEvent(inboxMsgCount);
	}

	private void InitMessage() {
		inboxMessage.InitMessage();
	}

	/// <summary>
	/// The back button is dimmed to 0.25 alpha and its collider turned off at index 0. The next
	/// button gets the same treatment at the last index. For example, with 3 messages and index 0,
	/// back is disabled and next is enabled. An unvisited reward message stays unvisited, so its
	/// claim stays open; any other message is marked visited.
	/// </summary>
	private void LoadMessage(InboxMessage msg) {

		inboxIndex = inboxMessages.IndexOf(msg);
		if (inboxIndex > 0) {
			buttonBack.GetComponent<UIWidget>().alpha = 1f;
			labelButtonBack.effectStyle = UILabel.Effect.Outline;
			buttonBack.GetComponent<Collider>().enabled = true;
		}
		else {
			buttonBack.GetComponent<UIWidget>().alpha = 0.25f;
			labelButtonBack.effectStyle = UILabel.Effect.None;
			buttonBack.GetComponent<Collider>().enabled = false;
		}
		if (inboxIndex < inboxMessages.Count - 1) {
			buttonNext.GetComponent<UIWidget>().alpha = 1f;
			labelButtonNext.effectStyle = UILabel.Effect.Outline;
			buttonNext.GetComponent<Collider>().enabled = true;
		}
		else {
			buttonNext.GetComponent<UIWidget>().alpha = 0.25f;
			labelButtonNext.effectStyle = UILabel.Effect.None;
			buttonNext.GetComponent<Collider>().enabled = false;
		}
		if (msg.m_bIsRewardMessage && !msg.m_RefRewardMsg.IsRewardVisited()) {
			msg.m_RefRewardMsg.SetIsRewardVisited(false);
		}
		else {
			msg.m_RefRewardMsg.SetIsRewardVisited(true);
		}
		// The badge counts every message not yet visited.
		UpdateBadges(inboxMessages.Count(m => !m.m_RefRewardMsg.IsRewardVisited()));
		inboxMessage.EnableMessage(msg);
	}

	/// <summary>
	/// The list is rebuilt from scratch in reverse order of rewardList. When ClearInboxOnLaunch is
	/// set, reward messages already visited are marked collected and left out. isAllRead stays true
	/// only if every kept message is visited. The flag is cleared afterwards, so this pruning
	/// happens only on the first download after it is set.
	/// </summary>
	private void OnRewardListDownload(List<ZalreLia.InboxSystem.Reward> rewardList) {
		if (inboxMessages == null) {
			inboxMessages = new List<InboxMessage>();
		}
		else {
			inboxMessages.Clear();
		}
		bool isAllRead = true;
		if (rewardList.isNotNull()) {
			for (int i = rewardList.Count - 1; i >= 0; i--) {
				InboxMessage mesg = new InboxMessage();
				mesg.Init(rewardList[i]);
				if(mesg.m_bIsRewardMessage && mesg.m_RefRewardMsg.IsRewardVisited() && GameManager.Instance.ClearInboxOnLaunch) {
					mesg.m_RefRewardMsg.SetIsRewardCollected(true);
				}
				else {
					inboxMessages.Add(mesg);
					if(!rewardList[i].IsRewardVisited()) {
						isAllRead = false;
					}
				}
			}
		}
		GameManager.Instance.ClearInboxOnLaunch = false;
		UpdateBadges(inboxMessages.Count(m => !m.m_RefRewardMsg.IsRewardVisited()));
		LoadList();
        string readType = "MESSAGES";
        string readState = isAllRead?"READ":"UNREAD";
        RGA.OnSocialInbox(readType, readState);
	}

	/// <summary>
	/// Uses the same visited rule as LoadMessage, then switches to the message view before loading
	/// the message.
	/// </summary>
	private void OnInboxRead(InboxMessage message) {
		if (message.m_bIsRewardMessage && !message.m_RefRewardMsg.IsRewardVisited()) {
			message.m_RefRewardMsg.SetIsRewardVisited(false);
		}
		else {
			message.m_RefRewardMsg.SetIsRewardVisited(true);
		}
		UpdateBadges(inboxMessages.Count(m => !m.m_RefRewardMsg.IsRewardVisited()));
		State = eInboxState.MESSAGE;
		LoadMessage(message);
	}
	private void OnInboxURL(InboxMessage msg) {
		if (msg.m_URL.isNotEmpty()) {
			Application.OpenURL(msg.m_URL);
		}
	}
	/// <summary>
	/// Expiry only removes the message while this panel is active in the hierarchy.
	/// </summary>
	private void OnInboxExpireMessage(InboxMessage message) {
		if (gameObject.activeInHierarchy) {
			OnInboxDeleteMessage(message);
		}
	}
	private void OnInboxDeleteMessage(InboxMessage msg) {
		RemoveMessage(msg, true);
	}

	/// <summary>
	/// Only unvisited messages can be collected. A progression reward requires a network
	/// connection, otherwise nothing happens; when connected it requests saved user data with the
	/// message's version and marks the message collected. Other rewards are granted locally, shown
	/// in a popup and saved.
	/// </summary>
	private void OnInboxCollect(InboxMessage msg) {
		if (!msg.m_RefRewardMsg.IsRewardVisited()) {
			if (msg.IsProgressionReward) {
				if (GameManager.IsNetworkConnected()) {
					BriviTecMultiplayer.Instance.GetUserSavedData(null, msg.version, "progressionSyncInbox");
					PanelMenuPlayer.OnToggleTallyEvent(false);
					msg.m_RefRewardMsg.SetIsRewardVisited(true);
					msg.m_RefRewardMsg.SetIsRewardCollected(true);
					inboxMessage.EnableMessage(msg);
					UpdateBadges(inboxMessages.Count(m => !m.m_RefRewardMsg.IsRewardVisited()));
					RGA.OnInbox(msg);
				}
			}
			else {
				PanelMenuPlayer.OnToggleTallyEvent(false);
				msg.m_RefRewardMsg.SetIsRewardVisited(true);
				RewardAnalyser.ProcessRewardList(msg.m_RewardItem, source:"REWARD_INBOX");
				PanelPopupItemReward popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", "purchase_success", OnPopupButtonRewards);
				popup.ShowPopup(I2.Loc.ScriptLocalization.Get(msg.m_RewardItem.Count > 1 ? "k_INBOX REWARDS" : "k_INBOX REWARD"), msg.m_RewardItem);
				inboxMessage.EnableMessage(msg);
				GameManager.Instance.MySaveData.Save(false);
				UpdateBadges(inboxMessages.Count(m => !m.m_RefRewardMsg.IsRewardVisited()));
                RGA.OnInbox(msg);
			}
		}

	}

	/// <summary>
	/// Gathers the items of every unvisited reward message that has items into one list, marks each
	/// one visited, then grants and shows everything in a single popup. For example, two messages
	/// with one item each give 2 items, which selects the plural title key.
	/// </summary>
	private void ClaimAllRewards() {
		List<RewardItem> totalRewards = new List<RewardItem>();
		for (int i = 0; i < inboxMessages.Count; i++) {
			if (!inboxMessages[i].m_RefRewardMsg.IsRewardVisited() && inboxMessages[i].m_bIsRewardMessage && inboxMessages[i].m_RewardItem!=null && inboxMessages[i].m_RewardItem.Count>0) {
				totalRewards.AddRange(inboxMessages[i].m_RewardItem);
				inboxMessages[i].m_RefRewardMsg.SetIsRewardVisited(true);
                RGA.OnInbox(inboxMessages[i], true);
			}
		}
		PanelMenuPlayer.OnToggleTallyEvent(false);
		RewardAnalyser.ProcessRewardList(totalRewards, source: "REWARD_INBOX");
		PanelPopupItemReward popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", "purchase_success", OnPopupButtonRewards);
		popup.ShowPopup(I2.Loc.ScriptLocalization.Get(totalRewards.Count > 1 ? "k_INBOX REWARDS" : "k_INBOX REWARD"), totalRewards);
		GameManager.Instance.MySaveData.Save(false);
		UpdateBadges(inboxMessages.Count(m => !m.m_RefRewardMsg.IsRewardVisited()));
		LoadList();
	}

	/// <summary>
	/// On close, the overdrive rewards are shown with this same handler as their callback, so a
	/// later close continues the chain.
	/// </summary>
	private void OnPopupButtonRewards(string tag, PopupButtonClick button, object typeobj) {
		switch (button) {
			case PopupButtonClick.CloseButtonClick:
				RewardAnalyser.DisplayOverdriveRewards(OnPopupButtonRewards);
				break;
		}
	}

	public int GetInboxMessageCount() {
		return inboxMessages.Count(m => !m.m_RefRewardMsg.IsRewardVisited());
	}

	public int GetInboxRewardMessageCount() {
		// Counts unvisited reward messages only; LoadList uses this to show or hide the claim-all
		// button.
		return inboxMessages.Where(m => m.m_bIsRewardMessage == true).Count(m => !m.m_RefRewardMsg.IsRewardVisited());
	}

	private void OnClanView(InboxMessage msg) {
	}

	/// <summary>
	/// On the first message, Back returns to the list instead of loading another message.
	/// </summary>
	private void OnButton_Back() {
		if (inboxIndex > 0) {
			LoadMessage(inboxMessages[inboxIndex - 1]);
		}
		else if (State != eInboxState.NONE) {
			State = eInboxState.LIST;
		}
	}
	private void OnButton_Next() {
		if (inboxIndex < inboxMessages.Count - 1) {
			LoadMessage(inboxMessages[inboxIndex + 1]);
		}
	}

	private void OnButton_ClaimAll() {
		ClaimAllRewards();
    }
}
