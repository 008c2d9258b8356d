/*
 * Shows one inbox message: its image, title, description, expiry timer, link text and reward
 * items, with claim and delete buttons chosen by the message's reward and visited flags.
 * EnableMessage fills the view and, for timed messages, starts the once-a-second UpdateTime
 * countdown. The countdown raises the inbox panel's expire event when it reaches zero. Reward
 * items are drawn from a pool that InitMessage creates and GetItem grows on demand. The button
 * handlers only forward the current message through PanelMenuSocialInbox's static events, so that
 * panel must have subscribed first.
 */
#pragma warning disable 0414, 0109
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Extension;
using System.IO;
using BriviTec;
using System;

public class PanelMenuSocialInboxMessage : MonoBehaviour {
	private const int INIT_ITEMS = 4;

	public UIPanel panelMessage;
	public UITable tableMessage;
	public UITexture textureMessage;
	public UILabel labelTitle;
	public UILabel labelTimer;
	public UILabel labelDesc;
	public UILabel labelURL;
	public GameObject objItems;
	public GameObject objClan;
	public UISprite spriteItemsBkg;
	public UIGrid gridItems;
	public GameObject objClaim;
	public GameObject objClaimed;
	public UILabel labelClanName;
	public UILabel labelClanTag;
	public UILabel labelClanMemberCount;
	public UISprite spriteClanIcon;
	public GameObject buttonDelete;
	public GameObject buttonClaim;

	private List<PanelMenuItemObject> itemObjects;
	private InboxMessage _message;

	public InboxMessage Message
	{
		get { return _message; }
	}

	/// <summary>
	/// Must run before EnableMessage, which relies on the itemObjects pool built here.
	/// </summary>
	public void InitMessage() {
		InitItems();

		panelMessage.SetRect(0f, 0f, (UIManager.RelativeSize).x, 664f);
	}

	void OnDownloadImage(Texture2D _img) {
    textureMessage.mainTexture = _img;
    _img = null;
	}


IEnumerator loadTexture(string url=null){

		Debug.LogError(File.Exists(url) + "  path ::::::::: " + url);

		yield return new WaitForEndOfFrame();
		WWW www = new WWW ("file:///" + url);
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.LogError ("Error loading... : " + www.error);
		}
		else {
			Destroy(textureMessage.mainTexture);
			textureMessage.mainTexture = www.texture;
		}
		www.Dispose ();
		www = null;
		StopCoroutine (loadTexture (null));
		yield return 0;
	}


	/// <summary>
	/// The delete button appears for non-reward messages and for claimed rewards; the claim button
	/// appears only for unclaimed rewards, so exactly one of them is shown.
	/// </summary>
	public void EnableMessage(InboxMessage msg) {

		_message = msg;
		objClan.SetActive(false);

		if (!string.IsNullOrEmpty(_message.m_RefRewardMsg.RewardImgUrl)) {
			textureMessage.gameObject.SetActive(true);
			textureMessage.mainTexture = _message.m_RefRewardMsg.GetRewardImage();
		}
		else {
			textureMessage.gameObject.SetActive(false);
		}

		labelTitle.text = _message.m_RefRewardMsg.RewardName;
		labelDesc.text = _message.m_RefRewardMsg.Description;

		if (_message.m_bIsRewardMessage) {
			if (!_message.m_RefRewardMsg.IsRewardVisited()) {
				objClaim.SetActive(true);
				objClaimed.SetActive(false);
			}
			else {
				objClaim.SetActive(false);
				objClaimed.SetActive(true);
			}
		}
		else {
			objClaim.SetActive(false);
			objClaimed.SetActive(false);
		}

		if (_message.m_bIsTimerActive) {
			labelTimer.cachedGameObject.SetActive(true);

			if (_message.m_RefRewardMsg.RemainingTime  > 0) {
				// RemainingTime is in milliseconds and is divided by 1000 to give whole seconds
				// for formatting.
				labelTimer.text = string.Format(I2.Loc.ScriptLocalization.Get("k_INBOX_MSG_EXPIRES_IN"), BriviTec.BriviTecMultiplayer.FormattedTime(_message.m_RefRewardMsg.RemainingTime / 1000));
			}
			else {
				labelTimer.text = string.Empty;
			}
		}
		else {
			labelTimer.gameObject.SetActive(false);
		}

		if(!string.IsNullOrEmpty(_message.m_URLText)) {
			labelURL.cachedGameObject.SetActive(true);
			labelURL.text = _message.m_URLText;
		}
		else {
			labelURL.gameObject.SetActive(false);
		}

		if (_message.m_RewardItem != null && _message.m_RewardItem.Count > 0) {
			LoadItems(_message.m_RewardItem, _message.m_RefRewardMsg.IsRewardVisited());
		}
		else {
			objItems.SetActive(false);
		}
		objClan.SetActive(false);

		buttonDelete.SetActive(!_message.m_bIsRewardMessage || _message.m_RefRewardMsg.IsRewardVisited());
		buttonClaim.SetActive(_message.m_bIsRewardMessage && !_message.m_RefRewardMsg.IsRewardVisited());

		tableMessage.Reposition();
		tableMessage.repositionNow = true;
		tableMessage.transform.localPosition = new Vector3(0f, 312f);
#pragma warning disable 618
		panelMessage.GetComponent<UIScrollView>().ResetPosition();
#pragma warning restore 618

		// The coroutine is stopped and restarted by name so only one countdown runs. It is started
		// only when the object is active, since a coroutine cannot start on an inactive object.
		if (_message.m_bIsTimerActive && gameObject.activeSelf && gameObject.activeInHierarchy) {
			StopCoroutine("UpdateTime");
			StartCoroutine("UpdateTime");
		}
	}

	/// <summary>
	/// m_ElapseTime is decremented before the first wait, so a 90-second value shows 89 right away.
	/// Once it reaches zero, the expire event fires on every tick. The inbox panel then removes the
	/// message and, when loading another message, restarts this loop.
	/// </summary>
	IEnumerator UpdateTime() {
		while (true) {
			_message.m_ElapseTime--;
			if (_message.m_ElapseTime > 0) {
				labelTimer.text = string.Format(I2.Loc.ScriptLocalization.Get("k_INBOX_MSG_EXPIRES_IN"), BriviTec.BriviTecMultiplayer.FormattedTime((long)_message.m_ElapseTime));
			}
			else {
				labelTimer.text = string.Empty;
			}

			if (_message.m_ElapseTime <= 0) {
				PanelMenuSocialInbox.OnInboxExpireEvent(_message);
			}
			yield return new WaitForSeconds(1f);
		}
	}

	public void Disable() {
		StopAllCoroutines();
		if (gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
	}

	private void InitItems() {
		GameObject objGrid = gridItems.gameObject;

		int i;
		int count = INIT_ITEMS;
		GameObject objItem;
		GameObject objItemPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		PanelMenuItemObject item = null;
		itemObjects = new List<PanelMenuItemObject>();

		for (i = 0; i < count; i++) {
			objItem = NGUITools.AddChild(objGrid, objItemPrefab);
			objItem.name = "Item_" + i.ToString("00");
			item = objItem.GetComponent<PanelMenuItemObject>();
			item.InitItem(true);
			itemObjects.Add(item);
		}
	}

	/// <summary>
	/// The background height follows the number of grid rows. For example, 5 items at 4 per line
	/// give 2 rows, so 232*2-16 = 448; a single row stays at 232. Claimed items are drawn inactive,
	/// and pooled items past the count are disabled.
	/// </summary>
	private void LoadItems(List<RewardItem> items, bool claimed) {
		int i, count;
		int index = 0;
		int max = Mathf.CeilToInt((float)items.Count / (float)gridItems.maxPerLine);
		spriteItemsBkg.height = max > 1?(232 * max) - 16:232;
		PanelMenuItemObject item = null;

		for (i = 0; i < items.Count; i++) {
			item = GetItem(index);
			if (item != null) {
				item.EnableItem(new ItemInfo(items[i]));
				item.Inactive = claimed;
			}

			index++;
		}

		count = index;
		for (i = count; i < itemObjects.Count; i++) {
			itemObjects[i].DisableItem();
		}

		objItems.SetActive(true);
		gridItems.enabled = true;
		gridItems.Reposition();
	}

	/// <summary>
	/// Grows the pool when a message has more items than the pool holds, so indexes past INIT_ITEMS
	/// still return an item.
	/// </summary>
	private PanelMenuItemObject GetItem(int index) {
		if (index < itemObjects.Count) {
			return itemObjects[index];
		}
		GameObject objItem = NGUITools.AddChild(gridItems.gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject"));
		objItem.name = "Item_" + index.ToString("00");
		PanelMenuItemObject item = objItem.GetComponent<PanelMenuItemObject>();
		item.InitItem(false);
		itemObjects.Add(item);

		return item;
	}

	private void OnButton_Collect() {
		PanelMenuSocialInbox.OnInboxCollectEvent(_message);
	}

	private void OnButton_Delete() {
		PanelMenuSocialInbox.OnInboxDeleteEvent(_message);
	}

	private void OnButton_URL() {
		PanelMenuSocialInbox.OnInboxURLClick(_message);
	}
	private void OnButton_ViewClan() {
		PanelMenuSocialInbox.OnClanViewClick(_message);
	}

	/// <summary>
	/// Destroys the shown texture together with this component.
	/// </summary>
	private void OnDestroy() {
		Debug.LogError("in the inbox message ondisable");
		Destroy(textureMessage.mainTexture);
		textureMessage.mainTexture = null;
	}
}
