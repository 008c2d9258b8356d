/*
 * Runs the store screen: a row of section tabs above a horizontally scrolling strip of item
 * groups, plus item info popups, purchases and analytics calls. The static Action fields work as a
 * message bus. InitializePanel subscribes the instance handlers and builds the tab and group
 * objects that every later method indexes, so it must run before anything else; DestroyPanel
 * unsubscribes them. The current section (_state) and display filter (_display) are shared state.
 * ChangeState, LoadNav and LoadGroups read them, and LoadGroups restarts UpdateStoreItems, which
 * lays out the groups and then polls item validity. Soft-currency purchases go through the wallet
 * to OnAttemptBuy; in-app purchases go to IAPManager.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

public class PanelMenuStore : PanelBase
{
	/// <summary>
	/// Static hooks that other screens raise to drive this panel. They start null; the += in
	/// InitializePanel makes them hold the handler, and the -= in DestroyPanel takes it off again.
	/// </summary>
	public static Action<eItemCategory,int,bool,bool> OnStoreCategoryNavigationEvent = null;
	public static Action<string,bool,bool> OnStoreProductNavigationEvent = null;
	public static Action<int,eStoreDisplay,bool> OnStoreSubNavigationEvent = null;
	public static Action<StoreDataItem,bool,string> OnStoreAttemptInfoEvent = null;
	public static Action<StoreDataItem,int> OnStoreAttemptPurchaseEvent = null;
	public static Action OnStoreRefreshEvent = null;
	/// <summary>
	/// Not subscribed here; OnAttemptBuy raises it, after a null check, with the item and the total
	/// quantity bought.
	/// </summary>
	public static Action<StoreDataItem,int> OnStoreItemPurchaseSuccessEvent = null;
	public static Action<StoreDataItem,StoreDataItem,string> OnStoreBundleChoiceEvent = null;
	public static Action OnStoreBackEvent = null;
	
	/// <summary>
	/// Number of group objects made up front by InitGroups; GetGroupObject adds more when a section
	/// has more groups than this.
	/// </summary>
	private const int INIT_GROUPS = 5;
	public GameObject objNav;
	public UIPanel panelNavScroll;
	public UIWidget widgetDragNav;
	public UIGrid gridNav;
	public GameObject objStore;
	public GameObject objGroupScroll;
	public GameObject objPanelGroupsBase;
	public UIPanel panelGroupsScroll;
	public GameObject objGroups;
	public UIWidget widgetDragGroups;
	public UIScrollBar scrollBar;
	
	/// <summary>
	/// When true, OnStoreAttemptPurchase ignores requests.
	/// </summary>
	private bool statePurchase = false;
	/// <summary>
	/// countPurchase is the purchase count times the item's Quantity, and amountPurchase is the raw
	/// count. Buying 3 of an item with Quantity 5 gives countPurchase 15 and amountPurchase 3.
	/// </summary>
	private int countPurchase = 0;
	private int countNav = 0;
	private int amountPurchase = 0;
	private int offerIndex = 0;
	/// <summary>
	/// widthScroll is the visible width of the group strip and widthOffset is the total width of
	/// the laid-out groups. RefreshGroup clamps its scroll target to the range 0 to widthOffset
	/// minus widthScroll.
	/// </summary>
	private float widthScroll = 0f;
	private float widthOffset = 0f;
	
	/// <summary>
	/// Purchase details are kept in fields because the wallet reports back through the OnAttemptBuy
	/// callback, which has no other access to them.
	/// </summary>
	private ItemInfo itemPurchase = null;
	private StoreDataItem storeItemPurchase = null;
	
	private List<PanelMenuStoreNavObject> navObjects = null;
	private List<PanelMenuStoreGroupObject> groupObjects = null;
	private PanelMenuEdgeObject edgeObject = null;
	
	/// <summary>
	/// Maps a section index to its pending badge count. It is static, so it is built once by the
	/// first InitNav and outlives the panel. ChangeState removes an entry when its section is
	/// opened.
	/// </summary>
	private static Dictionary<Int32,Int32> navBadgeDict = null;
	
	private eStoreDisplay _display = eStoreDisplay.NONE;
	/// <summary>
	/// Where OnStoreBack returns to. NONE and -1 mean there is nothing to return to, and
	/// OnStoreBack then leaves the store.
	/// </summary>
	private eStoreDisplay _displayPrev = eStoreDisplay.NONE;
	private Int32 _statePrev = -1;
	/// <summary>
	/// A pending scroll target set by the navigation handlers, given either as itemInfo or as the
	/// product ID itemInfoID. RefreshGroup uses it once the groups are laid out and then clears it.
	/// </summary>
	private Boolean itemInfoPopup = false;
	private String itemInfoID = string.Empty;
	private ItemInfo itemInfo = null;
	
	private Int32 _state = 0;
	/// <summary>
	/// Writes go through ChangeState, so setting State also updates highlights and badges and
	/// reloads the groups.
	/// </summary>
	public Int32 State
	{
		get { return _state; }
		set { ChangeState(value); }
	}
	
	#region Base_Panel
	public override void InitializePanel()
	{
		Single screenWidth = UIManager.RelativeSize.x;
		// offerIndex must be read before InitOffers, which uses it to pick the section that gets
		// the daily and in-game offers.
		offerIndex = GameManager.Instance.MyStoreDataManager.GetStoreSectionOffer();
		
		InitOffers();
		InitNav(screenWidth);
		InitGroups(screenWidth);
		PanelMenuStore.OnStoreCategoryNavigationEvent += this.OnStoreCategoryNavigation;
		PanelMenuStore.OnStoreProductNavigationEvent += this.OnStoreProductNavigation;
		PanelMenuStore.OnStoreSubNavigationEvent += this.OnStoreSubNavigation;
		PanelMenuStore.OnStoreAttemptInfoEvent += this.OnStoreAttemptInfo;
		PanelMenuStore.OnStoreAttemptPurchaseEvent += this.OnStoreAttemptPurchase;
		PanelMenuStore.OnStoreRefreshEvent += this.OnStoreRefresh;
		PanelMenuStore.OnStoreBundleChoiceEvent += this.OnStoreBundleChoice;
		PanelMenuStore.OnStoreBackEvent += this.OnStoreBack;
	}
	
	public override void DestroyPanel()
	{
		PanelMenuStore.OnStoreCategoryNavigationEvent -= this.OnStoreCategoryNavigation;
		PanelMenuStore.OnStoreProductNavigationEvent -= this.OnStoreProductNavigation;
		PanelMenuStore.OnStoreSubNavigationEvent -= this.OnStoreSubNavigation;
		PanelMenuStore.OnStoreAttemptInfoEvent -= this.OnStoreAttemptInfo;
		PanelMenuStore.OnStoreAttemptPurchaseEvent -= this.OnStoreAttemptPurchase;
		PanelMenuStore.OnStoreRefreshEvent -= this.OnStoreRefresh;
		PanelMenuStore.OnStoreBundleChoiceEvent -= this.OnStoreBundleChoice;
		PanelMenuStore.OnStoreBackEvent -= this.OnStoreBack;
	}
	
	public override void PrepareEnablePanel(Boolean instant)
	{
		// Clears the sub-navigation bar, switches the menu substate, shows the background and
		// blurs the camera before the store slides in.
		PanelMenuSubNavigation.OnSubNavigationNavEvent.Invoke(-1, null, null);
		UIManager.OnMenuSubstateChangeEvent.Invoke(1);
		UIManager.Instance.ToggleBackground(true);
		MenuManager.OnCameraBlurEvent.Invoke(true);
		
		// LoadNav enables or disables each tab for the current display before the Valid check on
		// the selected tab.
		LoadNav();
		
		// A negative state, such as the -1 that SetValidState can leave, is reset to 0 so that
		// navObjects can be indexed.
		if ( _state < 0) State = 0;
		if (!navObjects[_state].Valid) SetValidState();
		
		LoadGroups(true);
		List<StoreSection> sections = GameManager.Instance.MyStoreDataManager.m_StoreData.m_StoreSectionList;
		// Checked again because SetValidState can set the state to -1.
		if ( _state > -1)
			RGA.StoreTabButtonClicks( sections[State].m_StoreSectionID+"|"+ State.ToString());
		
		RGAdSupportManager.ShowInterstitialAd_Delay("store", 1f);
		// Slides the nav and store back to the origin over delayOn, or at once when instant is
		// set.
		TweenPosition.Begin(objNav, instant ? 0f : delayOn, Vector3.zero).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(objStore, instant ? 0f : delayOn, Vector3.zero).method = UITweener.Method.EaseInOut;
		if (UIManager.ResolutionX)
			edgeObject.EnableEdge(instant ? 0f : delayOn);
	}
	
	public override void PrepareDisablePanel(Boolean instant)
	{
		// Clears the back target so that Back after the store is reopened leaves the store instead
		// of returning to an old section.
		_displayPrev = eStoreDisplay.NONE;	_statePrev = -1;
		
		// Moves the nav 2048 up and the store 2048 down, off screen.
		TweenPosition.Begin(objNav, instant ? 0f : delayOff, new Vector3(0f, 2048f)).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(objStore, instant ? 0f : delayOff, new Vector3(0f, -2048f)).method = UITweener.Method.EaseInOut;
		if (UIManager.ResolutionX)
			edgeObject.DisableEdge(instant ? 0f : delayOff);
	}
	#endregion
	
	#region Nav_Methods
	/// <summary>
	/// Moves the highlight, scrolls the tab row, clears the new section's badge and reloads the
	/// groups. Scrolling happens only when the tabs are wider than the screen. For example, with a
	/// cellWidth of 200, 8 visible tabs and a width of 1280, 1600 &gt; 1280: a tab left of centre
	/// springs the panel to +200, one right of centre to -200, and a centred tab springs it back to
	/// zero.
	/// </summary>
	private void ChangeState(Int32 newState)
	{
		// Setting the same state does nothing, including no group reload. OnStoreRefresh calls
		// LoadGroups directly for that.
		if (_state == newState) return;
		
		if (_state > -1) navObjects[_state].HighlightNav(false, 0f);
		if (newState > -1)
		{
			navObjects[newState].HighlightNav(true, 0f);
			Single x = navObjects[newState].transform.localPosition.x;
			Single w = UIManager.RelativeSize.x;
			if (countNav*gridNav.cellWidth > w)
			{
				if ((x < 0f) && (panelNavScroll.clipOffset.x > -gridNav.cellWidth))
					SpringPanel.Begin(panelNavScroll.cachedGameObject, new Vector3(gridNav.cellWidth, 0f), 8f);
				else if ((x > 0f) && (panelNavScroll.clipOffset.x < gridNav.cellWidth))
					SpringPanel.Begin(panelNavScroll.cachedGameObject, new Vector3(-gridNav.cellWidth, 0f), 8f);
				else if (x == 0f)
					SpringPanel.Begin(panelNavScroll.cachedGameObject, Vector3.zero, 8f);
			}
		}

		// Opening a section clears its badge for the rest of the session and tells PanelMenuPlayer
		// to recount. A newState of -1 never matches, because the keys run from 0 upwards.
		if ( ( navBadgeDict != null ) && navBadgeDict.ContainsKey(newState) )
		{
			navBadgeDict.Remove(newState);
			navObjects[newState].SetBadge(0);
			
			PanelMenuPlayer.OnStoreBadgeEvent.Invoke();
		}
		
		// _state is assigned before LoadGroups because the coroutine reads it to pick the groups.
		_state = newState;

		// While the panel is inactive, the groups are loaded later by PrepareEnablePanel.
		if ( Active ) LoadGroups(true);
	}
	
	private void InitOffers()
	{
		LoadOffers( GameManager.Instance.MyStoreDataManager.GetStoreSectionGroups(offerIndex, eStoreDisplay.ALL));
	}
	
	/// <summary>
	/// Edits the given group lists in place, putting offers into group 0. Items tagged "daily" or
	/// "ingame" are removed before being added again, so calling this again on the same lists does
	/// not duplicate them. Empty or null input does nothing.
	/// </summary>
	private void LoadOffers(List<StoreSectionGroup> groups)
	{
		if( groups == null || groups.Count <= 0)
			return;
		
		// Daily offers apply only when the plugin variable is the string "1".
		if (ZalreLia.PluginsManager.GetVariableValue("ENABLE_DAILY_OFFERS") == "1") {
			groups[0].m_StoreDataItemList.RemoveAll(elem => elem.m_OfferTag == "daily");
			long lastOfferTime = Utility.ParseStrToInt64(GameManager.Instance.ProgressionData.OfferData.m_dailyOfferPurchaseDate, 0);
			if (groups.Count > 0)
			{
				// Today's offer is added only when the last daily-offer purchase fell on a
				// different day from OfferManager.ShiftedTime. A purchase made yesterday shows the
				// offer; a purchase made today hides it.
				if (GameManager.ConvertFromUnixTimestamp(lastOfferTime).Date != OfferManager.ShiftedTime.Date)
				{
					DailyOfferItem item = GameManager.Instance.MyWareHouse.MyDailyOfferCollection.GetTodaysOffer(GameManager.Instance.MyStoreDataManager.m_ItemCollection);
					if (item != null && item.m_StoreDataItem != null)
						groups[0].m_StoreDataItemList.Add(item.m_StoreDataItem);
				}
			}
		}
		
		if (OfferManager.Instance.isIngameOfferEnable) {
			// Runs before the active offers are read below, so anything it starts for the STORE
			// placement is included.
			OfferManager.Instance.AttemptOffer( eIngameOfferPlacement.STORE);
			
			groups[0].m_StoreDataItemList.RemoveAll(elem => elem.m_OfferTag == "ingame");
			List<ActiveIngameOfferItem> activeIngameOffers = GameManager.Instance.ProgressionData.OfferData.GetAllActiveIngameOffer( OfferManager.TimeInSeconds);
			
			if (activeIngameOffers != null)
			{
				foreach (var activeIngameOffer in activeIngameOffers)
				{
					List<StoreDataItem> items = OfferManager.Instance.GetStoreDataItem( activeIngameOffer, GameManager.Instance.MyStoreDataManager.m_ItemCollection);
					// Only offers that resolve to exactly one item are shown here. That item's ID
					// is removed from every group and then added to group 0, so it appears once,
					// at the front.
					if ( items != null && items.Count == 1 && items[0] != null)
					{
						for (int i = 0; i < groups.Count; i++)
						{
							groups[i].m_StoreDataItemList.RemoveAll( elem => elem.m_ItemID == items[0].m_ItemID);
						}
						groups[0].m_StoreDataItemList.Add( items[0]);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Makes one tab per store section, named "00_Nav", "01_Nav" and so on. If the prefab is
	/// missing, it logs an error and leaves navObjects null.
	/// </summary>
	private void InitNav(Single width)
	{
		List<StoreSection> sections = GameManager.Instance.MyStoreDataManager.m_StoreData.m_StoreSectionList;
		Int32 i;
		Int32 count = sections.Count;
		GameObject tempObj;
		
		GameObject template = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuStoreNavObject");
		PanelMenuStoreNavObject tempComp = null;
		if (template == null)
		{
			Debug.LogError("No PanelMenuStoreNavObject!");
			return;
		}
		
		navObjects = new List<PanelMenuStoreNavObject>();
		for (i = 0; i < count; i++)
		{
			tempObj = NGUITools.AddChild(gridNav.gameObject, template);
			tempObj.name = String.Format("{0}_Nav", i.ToString("00"));
			tempComp = tempObj.GetComponent<PanelMenuStoreNavObject>();
			tempComp.InitializeNav(i);
			tempComp.HighlightNav(false, 0f);
			navObjects.Add(tempComp);
		}

		// Badges are computed only the first time, because navBadgeDict is static.
		if ( navBadgeDict == null) InitNavBadge(count);
		
		gridNav.enabled = true;
		gridNav.Reposition();
		
		// The tab row is clipped to the full screen width and 148 high.
		panelNavScroll.SetRect(0f, 0f, width, 148f);
		widgetDragNav.width = (Int32)width;
		
		if ( PanelMenuPlayer.OnStoreBadgeEvent != null) PanelMenuPlayer.OnStoreBadgeEvent.Invoke();
	}
	
	/// <summary>
	/// Stores only sections whose badge is above zero, so ContainsKey elsewhere means a badge is
	/// pending.
	/// </summary>
	private void InitNavBadge(Int32 sections)
	{
		navBadgeDict = new Dictionary<Int32, Int32>();
		for (Int32 i = 0; i < sections; i++)
		{
			Int32 badge = GameManager.Instance.MyStoreDataManager.GetStoreSectionBadge(i, true);
			if (badge > 0) navBadgeDict.Add(i, badge);
		}
	}
	
	/// <summary>
	/// Shows the tabs that are valid for the current display, with their localized titles,
	/// highlights and badges, and hides the rest. countNav counts the visible tabs. When one or
	/// none is visible, the tab row becomes transparent and the group area moves up 96 into its
	/// space. That move animates over 0.35 s only while the panel is active.
	/// </summary>
	private void LoadNav()
	{
		GameManager gameManager = GameManager.Instance;
		List<StoreSection> sections = gameManager.MyStoreDataManager.m_StoreData.m_StoreSectionList;
		countNav = 0;
		for (Int32 i = 0; i < navObjects.Count; i++)
		{
			if ( gameManager.MyStoreDataManager.GetStoreSectionValid(i, _display))
			{
				navObjects[i].EnableNav( ScriptLocalization.Get( sections[i].m_StoreSectionID));
				navObjects[i].HighlightNav( i == _state, 0f);
				navObjects[i].SetBadge( navBadgeDict.ContainsKey(i) ? navBadgeDict[i] : 0);
				
				countNav++;
			}
			else navObjects[i].DisableNav();
		}
		
		gridNav.enabled = true;
		gridNav.Reposition();
		
		TweenAlpha.Begin(objNav, 0f, countNav > 1 ? 1f : 0f, 0f);
		TweenPosition.Begin(objPanelGroupsBase, Active ? 0.35f : 0f, countNav > 1 ? Vector3.zero : new Vector3(0f, 96f)).method = UITweener.Method.EaseOut;
	}
	
	/// <summary>
	/// Sums the pending badges of sections that are valid for the given display. For example, with
	/// {1:2, 4:3} and only section 4 valid, it returns 3. navBadgeDict is filled by InitNav.
	/// </summary>
	public static Int32 GetNavBadge( eStoreDisplay display)
	{
		Int32 badgeCount = 0;
		StoreDataManager dataManager = GameManager.Instance.MyStoreDataManager;
		foreach (var item in navBadgeDict) {
			if( dataManager.GetStoreSectionValid(item.Key, display))
				badgeCount += item.Value;
		}
		return badgeCount;
	}
	#endregion
	
	#region Group_Methods
	/// <summary>
	/// Creates the first pool of group objects and sizes the scroll area. With
	/// UIManager.ResolutionX set, 176 is taken off the width, the strip and scrollbar move up 24,
	/// and an edge object is added. For example, at width 1280 without ResolutionX, objGroups sits
	/// at x = -640, both scrollbar widgets get height 1188, and the clip rect is 1280 by 832.
	/// </summary>
	private void InitGroups(Single width)
	{
		Int32 i;
		Int32 initCount = PanelMenuStore.INIT_GROUPS;
		GameObject tempObj;
		
		GameObject template = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuStoreGroupObject");
		if (template == null)
		{
			Debug.LogError("No StoreGroupObject!");
			return;
		}
		
		groupObjects = new List<PanelMenuStoreGroupObject>();
		for (i = 0; i < initCount; i++)
		{
			tempObj = NGUITools.AddChild(objGroups, template);
			tempObj.name = String.Format("{0}_Group", i.ToString("00"));
			
			groupObjects.Add(tempObj.GetComponent<PanelMenuStoreGroupObject>());
			groupObjects[i].InitGroup(true);
		}

		Single availWidth = width;
		if (UIManager.ResolutionX ) { 
			availWidth -= 176f;
			
			Vector3 tempPos = objGroupScroll.transform.localPosition;
			tempPos.y += 24f;
			objGroupScroll.transform.localPosition = tempPos;
			
			tempPos = scrollBar.transform.localPosition;
			tempPos.y += 24f;
			scrollBar.transform.localPosition = tempPos;
			
			edgeObject = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuEdgeObject")).GetComponent<PanelMenuEdgeObject>();
			edgeObject.InitEdge(width);
		}
		
		// Shifts the group container left by half the width, so that groups placed from offset 0
		// start at the left edge.
		objGroups.transform.localPosition = new Vector3(-availWidth/2f, objGroups.transform.localPosition.y);
		
		scrollBar.foregroundWidget.height = (Int32)availWidth - 92;
		scrollBar.backgroundWidget.height = (Int32)availWidth - 92;
		
		panelGroupsScroll.SetRect(0f, 0f, availWidth, 832f);
		widgetDragGroups.width = (Int32)availWidth;
		
		widgetDragGroups.MarkAsChanged();
		
		widthScroll = availWidth;
	}
	
	/// <summary>
	/// Returns a pooled group, or creates and appends a new one. UpdateStoreItems asks for indices
	/// 0, 1, 2 and so on in order, so a new object's list position matches the index in its name.
	/// </summary>
	private PanelMenuStoreGroupObject GetGroupObject(Int32 index)
	{
		if (index < groupObjects.Count) return groupObjects[index];
		
		GameObject template = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuStoreGroupObject");
		PanelMenuStoreGroupObject newObj = NGUITools.AddChild(objGroups, template).GetComponent<PanelMenuStoreGroupObject>();
		newObj.gameObject.name = String.Format("{0}_Group", index.ToString("00"));
		newObj.InitGroup(false);
		
		groupObjects.Add(newObj);
		
		return newObj;
	}
	
	/// <summary>
	/// Starts the coroutine by name so that StopCoroutine by the same name can end the previous run
	/// first. Only one UpdateStoreItems runs at a time.
	/// </summary>
	private void LoadGroups(Boolean init)
	{
		base.StopCoroutine("UpdateStoreItems");
		base.StartCoroutine("UpdateStoreItems", init);
	}
	
	private IEnumerator UpdateStoreItems(Boolean init)
	{
		GameManager gameManager = GameManager.Instance;
		List<StoreSectionGroup> groups = gameManager.MyStoreDataManager.GetStoreSectionGroups( _state, _display);			
		// Section 0 counts as featured, and that flag is passed to GetItemValid below.
		Boolean featured = (_state == 0);
		// The offer section gets daily and in-game offers applied to the freshly fetched groups.
		if ( _state == offerIndex) LoadOffers(groups);
		
		Int32 index = 0;
		Int32 max = groups != null ? groups.Count : 0;
		Single offset = 0f;
		String time = String.Empty;
		
		PanelMenuStoreGroupObject groupObj = null;
		for (Int32 i = 0; i < max; i++)
		{
			groupObj = GetGroupObject(i);
			if (groupObj != null)
			{
				// Each group is placed at the running offset. The index advances only for groups
				// with non-zero width. For widths 400, 0 and 300, the offsets are 0, 400 and 400,
				// and the indices are 0, 1 and 1.
				groupObj.EnableGroup(index, groups[i], offset);
				
				offset += groupObj.Width;
				if (groupObj.Width > 0f) index++;
			}
		}
		widthOffset = offset;
		
		// Pooled groups beyond this section's count are hidden.
		for (Int32 i = max; i < groupObjects.Count; i++)
		{
			groupObjects[i].DisableGroup();
		}
		
		// A fresh load scrolls back to the start; a refresh keeps the current scroll position.
		if (init)
			panelGroupsScroll.GetComponent<UIScrollView>().ResetPosition();
		else
			panelGroupsScroll.GetComponent<UIScrollView>().UpdatePosition();
		
		// Runs after layout so that a pending target can be found and its position read.
		RefreshGroup();
		
		// With any groups present, this loop polls every 0.25 s until LoadGroups stops it or the
		// object is disabled.
		while (max > 0)
		{
			for (Int32 i = 0; i < max; i++)
			{
				for (Int32 j = 0; j < groups[i].m_StoreDataItemList.Count; j++)
				{
					gameManager.MyStoreDataManager.Validate_Release_Visbility_Discount_Bonus(groups[i].m_StoreDataItemList[j]);
					// When a group reports that an item failed to update but the item is still
					// valid, OnStoreRefresh rebuilds the tabs and groups. That path can stop and
					// restart this same coroutine.
					if ( !groupObjects[i].UpdateItem(j))
						if( groups[i].m_StoreDataItemList[j].GetItemValid( featured, false))
							// Attempt A Group Refreash
							OnStoreRefresh();
				}
			}
			
			yield return new WaitForSeconds( 0.25f);
		}
	}
	
	/// <summary>
	/// Scrolls to the pending target and optionally opens its info popup. The target is matched by
	/// ItemInfo first, otherwise by product ID. The position is centred and clamped; for example, a
	/// match at 1500 with a view of 1280 and content of 3000 gives 1500 - 640 = 860, clamped to
	/// 0..1720, and the panel springs to -860. The pending target is cleared whether or not a match
	/// was found.
	/// </summary>
	private void RefreshGroup()
	{
		if (itemInfo != null)
		{
			Int32 i;
			StoreDataItem tempItem = null;
			Single tempPos = 0f;
			i = 0;
			while (i < groupObjects.Count)
			{
				if ( groupObjects[i].GetItemMatch(itemInfo, out tempItem, out tempPos))
				{
					tempPos -= widthScroll/2f;
					tempPos = Mathf.Clamp(tempPos, 0f, widthOffset-widthScroll);
					SpringPanel.Begin(panelGroupsScroll.cachedGameObject, new Vector3(-tempPos, 0f), 8f);
					break;
				}
				
				++i;
			}
			
			if ( itemInfoPopup && tempItem != null)
				OnStoreAttemptInfo(tempItem, true, String.Empty);
			
			itemInfo = null;
			itemInfoPopup = false;
		}
		else if ( !String.IsNullOrEmpty(itemInfoID))
		{
			Int32 i;
			StoreDataItem tempItem = null;
			Single tempPos = 0f;
			i = 0;
			while (i < groupObjects.Count)
			{
				if ( groupObjects[i].GetItemMatch(itemInfoID, out tempItem, out tempPos))
				{
					tempPos -= widthScroll/2f;
					tempPos = Mathf.Clamp(tempPos, 0f, widthOffset-widthScroll);
					SpringPanel.Begin(panelGroupsScroll.cachedGameObject, new Vector3(-tempPos, 0f), 8f);
					break;
				}
				
				++i;
			}
			
			if ( itemInfoPopup && tempItem != null)
				OnStoreAttemptInfo(tempItem, true, String.Empty);
			
			itemInfoID = String.Empty;
			itemInfoPopup = false;
		}
	}
	
	/// <summary>
	/// Picks a tab to show. It searches for a valid tab from the current one to the end, then from
	/// the start up to the current one, and then asks for a default section for each of the display
	/// values 0, 1 and 2 in turn. If all of these fail, the state becomes -1.
	/// </summary>
	private void SetValidState()
	{
		Int32 i;
		Int32 valid = -1;
		i = Mathf.Max(_state, 0);
		while (i < navObjects.Count)
		{
			if (navObjects[i].Valid)
			{
				valid = i;
				break;
			}
			
			++i;
		}
		
		if (valid == -1)
		{
			i = 0;
			while (i < _state)
			{
				if (navObjects[i].Valid)
				{
					valid = i;
					break;
				}
				
				++i;
			}
		}
		
		if (valid == -1)
		{
			Int32 global = -1;
			Int32 displayMax = 2;
			i = 0;
			while (i <= displayMax)
			{
				global = GameManager.Instance.MyStoreDataManager.GetStoreSectionDefault((eStoreDisplay)i);
				if (global > -1)
				{
					valid = global;
					break;
				}
				
				++i;
			}
		}
		
		// -1 is accepted; ChangeState then only removes the old highlight.
		State = valid;
	}
	#endregion
	
	#region Action_Methods
	/// <summary>
	/// During a transition, only instant requests are handled. It looks up the section for the
	/// category and stops if there is none or it is invalid for that display. It then records the
	/// target. If that section is already shown, it scrolls now, but only when active and not in
	/// transition. Otherwise it switches sections, and the group load scrolls after layout.
	/// </summary>
	private void OnStoreCategoryNavigation(eItemCategory item, Int32 subType1, bool instant, bool popup)
	{
		if (InTransition && !instant) return;
		
		eStoreDisplay display = eStoreDisplay.NONE;
		Int32 section = GameManager.Instance.MyStoreDataManager.GetStoreSection(item, subType1, out display);
		if (section == -1 || !GameManager.Instance.MyStoreDataManager.GetStoreSectionValid(section, display)) return;
		
		itemInfo = new ItemInfo( item, subType1);
		itemInfoID = string.Empty;
		itemInfoPopup = popup;
		
		if (_state == section)
		{
			if (Active && !InTransition) RefreshGroup();
			return;
		}
		
		OnStoreSubNavigation(section, display, instant);		
	}
	
	/// <summary>
	/// Works like category navigation but matches by product ID. It checks only that a section was
	/// found, not that the section is valid.
	/// </summary>
	private void OnStoreProductNavigation(string productID, bool instant, bool popup)
	{
		if (InTransition && !instant) return;
		
		eStoreDisplay display = eStoreDisplay.NONE;
		Int32 section = GameManager.Instance.MyStoreDataManager.GetStoreSection(productID, out display);
		if (section == -1) return;
		
		itemInfo = null;
		itemInfoID = productID;
		itemInfoPopup = popup;
		
		if (_state == section)
		{
			if (Active && !InTransition) RefreshGroup();
			return;
		}
		
		OnStoreSubNavigation(section, display, instant);
	}
	
	/// <summary>
	/// If the display changes to anything other than NONE, the old display and section are saved as
	/// the back target, but only while the panel is active. LoadNav then re-evaluates the tabs
	/// before State changes. The analytics label is the section ID, then "|", then the index.
	/// </summary>
	private void OnStoreSubNavigation(Int32 newState, eStoreDisplay newDisplay, bool instant)
	{
		if (InTransition && !instant) return;
		if (_state == newState && _display == newDisplay) return;
		
		if (_display != newDisplay && newDisplay != eStoreDisplay.NONE)
		{
			if (Active)
			{
				_displayPrev = _display;
				_statePrev = _state;
			}
			
			_display = newDisplay;
			LoadNav();
		}
		
		State = newState;
		List<StoreSection> sections = GameManager.Instance.MyStoreDataManager.m_StoreData.m_StoreSectionList;
		RGA.StoreTabButtonClicks( sections[newState].m_StoreSectionID+"|"+newState.ToString());
	}
	
	/// <summary>
	/// Opens the bundle or the item info popup, tagged "itemID;devPayload" so that OnPopUpItem can
	/// split it when the popup closes. The analytics category comes from substrings of devPayload,
	/// checked in the order daily, offer, then WR_LOOTCASE. An offer whose item ID contains '|'
	/// counts as dual.
	/// </summary>
	private void OnStoreAttemptInfo(StoreDataItem item ,bool instant, string title)
	{
		if (InTransition && !instant) return;
		
		if ( item.ItemCat == eItemCategory.ITEM_BUNDLE)
		{
			PanelPopupStoreBundleInfo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupStoreBundleInfo>("PanelPopupStoreBundleInfo", item.m_ItemID.ToString() + ";" + item.m_devPayload, this.OnPopUpItem);
			popup.ShowPopup( item, item.GetItemCost( true), title);
		}
		else {
			PanelPopupStoreItemInfo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupStoreItemInfo>("PanelPopupStoreItemInfo", item.m_ItemID.ToString() + ";" + item.m_devPayload, this.OnPopUpItem);
			popup.ShowPopup( item, item.GetItemCost( true), title);
		}
		if (Utility.Contains(item.m_devPayload, "daily") || Utility.Contains(item.m_devPayload, "offer") || Utility.Contains(item.m_devPayload, "WR_LOOTCASE"))
		{
			String category = string.Empty;
			if (Utility.Contains(item.m_devPayload, "daily"))
			{
				category = "Daily_Offers";
			} else if (Utility.Contains(item.m_devPayload, "offer"))
			{
				if(item.m_ItemID.Split('|').Length>1)
				{
					category = "InGame_Offers_Dual";
				}else{
					category = "InGame_Offers";
				}
			}else if (Utility.Contains(item.m_devPayload, "WR_LOOTCASE"))
			{
				category = "Buy_Wrestler_Lootcase";
			}
			RGA.OnItemAttemptPurchase( string.Empty, item.m_ItemID, false, category, item.m_devPayload);
		}
		else if (item.m_inhouseSubscription)
		{
			RGA.OnItemAttemptPurchase( string.Empty, item.m_ItemID, false, "Subscription", item.m_inhouseSubscriptionDays.ToString());
		}
		else
		{
			List<StoreSection> sections = GameManager.Instance.MyStoreDataManager.m_StoreData.m_StoreSectionList;
			RGA.OnItemAttemptPurchase( sections[State].m_StoreSectionID+"|"+ State.ToString(), item.m_ItemID);
		}
	}
	
	/// <summary>
	/// Shows only when both items are bundles. The tag "id1|id2;payload" contains '|', so
	/// OnPopUpItem logs it as a dual in-game offer when the payload contains "offer".
	/// </summary>
	private void OnStoreBundleChoice(StoreDataItem item_1, StoreDataItem item_2, string title)
	{
		if (item_1.ItemCat != eItemCategory.ITEM_BUNDLE || item_2.ItemCat != eItemCategory.ITEM_BUNDLE) return;
		
		if (String.IsNullOrEmpty(title)) title = ScriptLocalization.Get("k_OFFER_1_OF_2");
		
		PanelPopupStoreBundleChoice popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupStoreBundleChoice>("PanelPopupStoreBundleChoice", item_1.m_ItemID.ToString() + "|" + item_2.m_ItemID.ToString() + ";" + item_1.m_devPayload, this.OnPopUpItem);
		popup.ShowPopup( title, item_1, item_2);
	}

	/// <summary>
	/// When a store popup closes, logs the abandoned attempt with the flag set to true. It relies
	/// on the tag holding a ';', as built by the three popups opened above, and uses the part
	/// before it as the item ID and the part after it as the payload.
	/// </summary>
	private void OnPopUpItem(String tag, PopupButtonClick button, object obj)
	{
		if (button == PopupButtonClick.CloseButtonClick) {
			var tagResult = tag.Split(';');
			if (Utility.Contains(tagResult[1], "daily") || Utility.Contains(tagResult[1], "offer") || Utility.Contains(tagResult[1], "WR_LOOTCASE"))
			{
				String category = string.Empty;
				if (Utility.Contains(tagResult[1], "daily"))
				{
					category = "Daily_Offers";
				} else if (Utility.Contains(tagResult[1], "offer"))
				{
					if(tagResult[0].Split('|').Length>1){
						category = "InGame_Offers_Dual";
					}else{
						category = "InGame_Offers";
					}
				}else if (Utility.Contains(tagResult[1], "WR_LOOTCASE"))
				{
					category = "Buy_Wrestler_Lootcase";
				}
				RGA.OnItemAttemptPurchase( string.Empty, tagResult[0], true, category, tagResult[1]);
			}
			else
			{
				List<StoreSection> sections = GameManager.Instance.MyStoreDataManager.m_StoreData.m_StoreSectionList;
				RGA.OnItemAttemptPurchase( sections[State].m_StoreSectionID+"|"+ State.ToString(), tagResult[0], true);
			}
		}
	}

	
	/// <summary>
	/// When the cost's ayo is InApp, the purchase goes to IAPManager if the network is up;
	/// otherwise the shared offline popup is shown. Any other cost is charged from the wallet at
	/// ayp times count, computed as Int64 and then cast to Int32. For example, ayp 250 with count 4
	/// charges 1000. The result arrives in OnAttemptBuy. A count below 1 is ignored.
	/// </summary>
	private void OnStoreAttemptPurchase(StoreDataItem item, Int32 count)
	{
		if (InTransition || statePurchase) return;
		
		NorneRex.dm cost = item.GetItemCost( true);
		List<StoreSection> sections = GameManager.Instance.MyStoreDataManager.m_StoreData.m_StoreSectionList;
		if (cost.ayo == NorneRex.eCurrency.InApp)
		{
			if (GameManager.Instance.IsNetworkAvailable)
				IAPManager.Instance.PurchaseIAPItem( item, sections[State].m_StoreSectionID+"|"+ State.ToString());
			else {
				// The network error popup is shared through a static field and is created only if
				// none exists yet.
				if (PanelNetworkServerErrorPopUp.networkErrorPopup == null)
					PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "Offline", OnPopupButtonPressed);
				PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup( ScriptLocalization.Get("k_POP_NETWORK_HEADER"), ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), ScriptLocalization.Get("k_BUTTON_RETRY"));
			}
		}
		else
		{
			if (count < 1) return;
			
			storeItemPurchase = item;
			itemPurchase = new ItemInfo(item, false);
			countPurchase = count*itemPurchase.Quantity;
			amountPurchase = count;
			GameManager.Instance.MyPlayerData.MyWallet.DecrementCurrency(cost.ayo, (ObscuredInt)(Int32)((Int64)cost.ayp * count), storeItemPurchase.m_ItemID, count, OnAttemptBuy);
		}
	}
	
	
	/// <summary>
	/// Handles the offline popup's retry. If the network is still down, it shows floating text when
	/// another popup is up, or reopens the error popup otherwise, and logs a network error. Once
	/// the network is connected, it does nothing.
	/// </summary>
	private void OnPopupButtonPressed(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		PopUpBase popup = (PopUpBase)typeobj;
		if (!GameManager.IsNetworkConnected()) {
			if (PopupManager.GetInstance.PopupActive) {
				FloatingText.Show(ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), Color.red, 3);
			} else {
				if (PanelNetworkServerErrorPopUp.networkErrorPopup == null)
					PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "Offline", OnPopupButtonPressed);
				PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup( ScriptLocalization.Get("k_POP_NETWORK_HEADER"), ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), ScriptLocalization.Get("k_BUTTON_RETRY"));
			}
			RGA.OnNetworkError();

		}
	}

	
	/// <summary>
	/// Wallet callback. On failure, it logs the failed purchase under the same payload-based
	/// categories as OnStoreAttemptInfo. On success it hides the tally, processes the rewards,
	/// raises the success event, updates the loot screen for gacha items, logs with the time left
	/// on the offer, saves, plays a sound and shows the reward popup.
	/// </summary>
	private void OnAttemptBuy(Boolean success)
	{		
		List<StoreSection> sections = GameManager.Instance.MyStoreDataManager.m_StoreData.m_StoreSectionList;
		string category = sections[State].m_StoreSectionID+"|"+ State.ToString();
		if (!success)
		{
			if (Utility.Contains(storeItemPurchase.m_devPayload, "daily") || Utility.Contains(storeItemPurchase.m_devPayload, "offer") || Utility.Contains(storeItemPurchase.m_devPayload, "WR_LOOTCASE"))
			{
				String maincategory = string.Empty;
				if (Utility.Contains(storeItemPurchase.m_devPayload, "daily"))
				{
					maincategory = "Daily_Offers";
				} else if (Utility.Contains(storeItemPurchase.m_devPayload, "offer"))
				{
					maincategory = "InGame_Offers";
					eIngameOfferId offerId = Utility.ParseEnum<eIngameOfferId>( eIngameOfferId.NONE, storeItemPurchase.m_devPayload);
					if ( offerId != eIngameOfferId.NONE)
					{
						ActiveIngameOfferItem activeOffer = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOffer(offerId);
						if ( activeOffer != null && activeOffer.offeritem != null && activeOffer.offeritem.m_lstStoreDataItem != null && activeOffer.offeritem.m_lstStoreDataItem.Count > 1) {
							maincategory = "InGame_Offers_Dual";
						}
					}
				} else if (Utility.Contains(storeItemPurchase.m_devPayload, "WR_LOOTCASE"))
				{
					maincategory = "Buy_Wrestler_Lootcase";
				}
				RGA.On_ItemPurchasedFailed( string.Empty, storeItemPurchase.m_ItemID, "UnSuccessful", maincategory, string.Empty, string.Empty, storeItemPurchase.m_devPayload);
			}
			else if (storeItemPurchase.m_inhouseSubscription)
			{
				RGA.On_ItemPurchasedFailed( string.Empty, storeItemPurchase.m_ItemID, "UnSuccessful", "Subscription", string.Empty, string.Empty, storeItemPurchase.m_inhouseSubscriptionDays.ToString());
			}
			else
			{
				RGA.On_ItemPurchasedFailed( category, storeItemPurchase.m_ItemID, "UnSuccessful", string.Empty, string.Empty, string.Empty, storeItemPurchase.m_devPayload);
			}
		}

		else if (countPurchase > 0 && itemPurchase != null)
		{
			PanelMenuPlayer.OnToggleTallyEvent(false);
			RewardAnalyser.ProcessStoreItem(storeItemPurchase, itemPurchase, amountPurchase, category);
			if (PanelMenuStore.OnStoreItemPurchaseSuccessEvent != null) PanelMenuStore.OnStoreItemPurchaseSuccessEvent(storeItemPurchase, countPurchase);
			if (storeItemPurchase.ItemCat == eItemCategory.GACHA && PanelMenuLoot.OnLootGachaUpdateEvent != null)
				PanelMenuLoot.OnLootGachaUpdateEvent((GachaType)storeItemPurchase.SubType1);
			if (Utility.Contains(storeItemPurchase.m_devPayload, "daily") || Utility.Contains(storeItemPurchase.m_devPayload, "offer") || Utility.Contains(storeItemPurchase.m_devPayload, "WR_LOOTCASE"))
			{
				String maincategory = String.Empty;
				String timesecs = String.Empty;
				if (Utility.Contains(storeItemPurchase.m_devPayload, "daily"))
				{
					// Seconds left until the end of the shifted day. At 18:00, 24h - 18h gives
					// 21600.
					timesecs = (TimeSpan.FromHours(24) - OfferManager.ShiftedTime.TimeOfDay).TotalSeconds.ToString();
					maincategory = "Daily_Offers";
				} else if (Utility.Contains(storeItemPurchase.m_devPayload, "offer"))
				{
					maincategory = "InGame_Offers";
					eIngameOfferId offerId = Utility.ParseEnum<eIngameOfferId>( eIngameOfferId.NONE, storeItemPurchase.m_devPayload);
					if ( offerId != eIngameOfferId.NONE)
					{
						ActiveIngameOfferItem activeOffer = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOffer(offerId);
						if ( activeOffer != null && activeOffer.offeritem != null) {
							// The offer's end time is the trigger time plus its duration in
							// seconds, minus now, floored at 0. Triggered at 1000 with a 2 h
							// duration (7200 s) and now at 5000, this gives 3200.
							Int64 timeLeft = ( activeOffer.triggeredTimeInSecs + (Int64)(TimeSpan.FromHours(activeOffer.offeritem.m_DurationHrs).TotalSeconds)) - OfferManager.TimeInSeconds;
							timesecs = ( timeLeft >= 0 ? timeLeft : 0).ToString();
							if ( activeOffer.offeritem.m_lstStoreDataItem != null && activeOffer.offeritem.m_lstStoreDataItem.Count > 1) {
								maincategory = "InGame_Offers_Dual";
							}
						}
					}
				} else if (Utility.Contains(storeItemPurchase.m_devPayload, "WR_LOOTCASE"))
				{
					maincategory = "Buy_Wrestler_Lootcase";
				}
				RGA.On_ItemPurchasedGameCurrency(  string.Empty, storeItemPurchase.m_ItemID, "Successful", countPurchase, itemPurchase, storeItemPurchase, maincategory, storeItemPurchase.m_devPayload, timesecs);
				
			}
			else if (storeItemPurchase.m_inhouseSubscription)
			{
				RGA.On_ItemPurchasedGameCurrency(  string.Empty, storeItemPurchase.m_ItemID, "Successful", countPurchase, itemPurchase, storeItemPurchase, "Subscription", storeItemPurchase.m_inhouseSubscriptionDays.ToString());
			}
			else
			{
				RGA.On_ItemPurchasedGameCurrency( category, storeItemPurchase.m_ItemID, "Successful", countPurchase, itemPurchase, storeItemPurchase, string.Empty, storeItemPurchase.m_devPayload);
			}
			// Saves after the rewards have been processed, so the purchase and its rewards are
			// stored together.
			GameManager.Instance.MySaveData.Save(false, false);
			
			// Play Purchased SFX
			if (AudioManager.Instance != null)
				AudioManager.Instance.PlayAudioQueued(eAudioSource.UI_STATE, "Purchased", false, 0f, 0f, 0f, 0.1f);
			
			PanelPopupItemReward popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", String.Empty, this.OnPopupButtonRewards);
			popup.ShowPopup( ScriptLocalization.Get("k_PURCHASE_SUCCESS_LABEL"), storeItemPurchase, amountPurchase);
			NorneRex.dm cost = storeItemPurchase.GetItemCost( true);
			if (cost.ayo == 0)
				FacebookController.Instance.LogSpentCreditsEvent( storeItemPurchase.m_ItemID, (storeItemPurchase.ItemCat).ToString(), cost.ayp );
		}
	}
		
	
	/// <summary>
	/// When the reward popup closes, follows up by category. Bundles and characters start the
	/// overdrive reward chain. Gacha opens the loot screen and claims it, once its open time is 0
	/// or has passed. Kits and boosts are passed to the squad select screen.
	/// </summary>
	private void OnPopupButtonRewards(String tag, PopupButtonClick button, object typeobj)
	{
		if (button != PopupButtonClick.CloseButtonClick) return;
		
		switch(itemPurchase.Item)
		{
		case eItemCategory.ITEM_BUNDLE:
		case eItemCategory.CHARACTERS:
			RewardAnalyser.DisplayOverdriveRewards( this.OnPopupButtonOverdrive);
			break;
		case eItemCategory.GACHA:
			Gacha gacha = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference( (GachaType)itemPurchase.Subtype1);
			if (gacha != null && ((gacha.m_OpenEpocTime == 0L) || (gacha.m_OpenEpocTime > 0L && gacha.m_OpenEpocTime <= GameManager.TimeInSeconds)))
			{
				if (UIManager.StateMenu != UIManager.MenuState.LOOT)
				{
					UIManager.OnMenuUITransitionEvent(UIManager.MenuState.LOOT);
					// Passes UIManager.StateMenuPrev as read after the transition to LOOT.
					PanelMenuLoot.OnLootBackOverrideEvent(UIManager.StateMenuPrev);
				}
				PanelMenuLoot.OnLootSubStateChangeEvent(eLootState.GACHA, true);
				PanelMenuLoot.OnAttemptLootClaimEvent(gacha.m_eGachaCollectionType, true);
			}
			break;
		case eItemCategory.HEAL_REVIVE_KIT:
		case eItemCategory.BOOSTS:
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			PanelMenuSquadSelect.OnSquadItemPurchaseEvent(itemPurchase);
			break;
		}
	}
	
	/// <summary>
	/// Passes itself as the callback, so closing each overdrive popup asks RewardAnalyser for the
	/// next one.
	/// </summary>
	private void OnPopupButtonOverdrive(String tag, PopupButtonClick button, object typeobj)
	{
		if (button != PopupButtonClick.CloseButtonClick) return;
		
		RewardAnalyser.DisplayOverdriveRewards(this.OnPopupButtonOverdrive);
	}
	
	/// <summary>
	/// Re-evaluates the tabs. If the current section is still valid, it reloads the groups and
	/// keeps the scroll position; otherwise it moves to a valid section.
	/// </summary>
	private void OnStoreRefresh()
	{
		LoadNav();
		if ( GameManager.Instance.MyStoreDataManager.GetStoreSectionValid( _state, _display))
		{
			LoadGroups( false);
		}
		else SetValidState();
	}
	#endregion
	
	#region Back_Method
	/// <summary>
	/// Returns to the saved section and display if there is one. Otherwise it leaves the store for
	/// the previous menu, except for the states listed below.
	/// </summary>
	private void OnStoreBack()
	{
		if ( _displayPrev != eStoreDisplay.NONE && _statePrev > -1)
		{
			OnStoreSubNavigation( _statePrev, _displayPrev, false);
			// Cleared after the call because OnStoreSubNavigation, when the panel is active and
			// the display changes, saves the current spot as a new back target.
			_displayPrev = eStoreDisplay.NONE;
			_statePrev = -1;
		}
		else switch ( UIManager.StateMenuPrev)
			{	// if selected out from store or settings or tournament then do not goto them again like back
			case UIManager.MenuState.STORE :
			case UIManager.MenuState.SETTINGS :
			case UIManager.MenuState.SOCIAL :
			case UIManager.MenuState.TTL :
				break;
			default :
				UIManager.OnMenuUITransitionEvent( UIManager.StateMenuPrev);
				break;
			}
	}
	#endregion
}
