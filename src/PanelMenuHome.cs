/*
 * Runs the home menu panel: it slides the left character card, the right news-and-widgets panel
 * and the extra button grid on and off screen, routes static event hooks to instance handlers, and
 * plays a chain of popups when the home screen is entered. InitializePanel works out the on and
 * off positions and subscribes the handlers, and DestroyPanel unsubscribes them.
 * PrepareEnablePanel and PrepareDisablePanel tween the three groups between those positions.
 * CompleteEnablePanel starts DelayedSubscriptionCheck, which waits for each popup to close before
 * it opens the next. The static sessionInit and sessionRelaunch flags outlive any one panel and
 * decide which popups appear once per session.
 */
using I2.Loc;
using ZalreLia;
using ZalreLia.Utilities;
using System;
using System.Collections.Generic;
using TapjoyUnity;
using UnityEngine;

public class PanelMenuHome : PanelBase
{
	private const float WIDTH_SIDES = 860f;
	/// <summary>
	/// These static hooks let other code reach the panel without holding a reference to it. Each
	/// one is bound in InitializePanel and unbound in DestroyPanel. Because they start null,
	/// calling one directly while no panel is subscribed throws.
	/// </summary>
	public static Action OnHomeBackEvent = null;
	public static Action<eCharacterNames, eRarity, UIFeed> OnCharacterFeatureEvent;
	public static Action<UIFeed> OnFeedSelectEvent;
	public static Action<int, bool> OnFeedNextEvent;
	public static Action<List<UIFeed>, bool> OnFeedRefreshEvent;
	public static Action<bool> OnWidgetRefreshEvent;
	public static Action<string> OnOfferSelectEvent;

	public UIFeedController feedController;
	/// <summary>
	/// Stored by OnCharacterFeature and read by OnButton_Character; it stays null until the first
	/// feature event arrives.
	/// </summary>
	private UIFeed characterFeed;

	[Header("Left")]
	public UIWidget widgetLeft;
	public Replay replayController;
	public PanelMenuHomeGameServices widgetGameServices;
	public ButtonMoreGames moreGames;
	public UIGrid gridExtra;
	public UIWidget widgetCharacter;
	public PanelMenuHomeCharacterObject featureCharacter;

	[Header("Right")]
	public UIPanel panelRight;
	public UISprite spriteBkgRight;
	public PanelMenuHomeNewsFeed featureNews;
	public UIGrid gridWidgets;
	public PanelMenuHomeTimedGacha widgetHomeTimedGacha;
	public PanelMenuHomeDailyReward widgetHomeDailyReward;
	public PanelMenuHomeQuest widgetHomeQuest;
	public PanelMenuHomeScanWrestler widgetHomeTTL;
	public PanelMenuHomeOffer widgetHomeOffer;

	/// <summary>
	/// The on and off pairs are tween targets: posExtra for gridExtra, posLeft for widgetCharacter,
	/// posRight for panelRight.
	/// </summary>
	private Vector3 posExtraOn;
	private Vector3 posExtraOff;

	private Vector3 posLeftOn;
	private Vector3 posLeftOff;
	private Vector3 posCharacterOn;

	private Vector3 posRightOn;
	private Vector3 posRightOff;

	/// <summary>
	/// Kept only so OnButton_Character can report the featured character to analytics.
	/// </summary>
	private CharacterDetails m_currCharDetails;

	/// <summary>
	/// sessionInit turns true after the first full popup chain and is cleared only by
	/// ResetSessionInitFlag. sessionRelaunch is set by SessionRelaunch and cleared near the end of
	/// the chain.
	/// </summary>
	private static bool sessionInit;
	private static bool sessionRelaunch;

	public override void InitializePanel()
	{
		posExtraOn = gridExtra.transform.localPosition;
		// The extra grid hides 1024 units to the left of its laid-out position.
		posExtraOff = posExtraOn + new Vector3(-1024f, 0f);

		posRightOn = panelRight.cachedTransform.localPosition;
		posLeftOff = new Vector3(-UIManager.RelativeSize.x, 0f);
		posRightOff = new Vector3(UIManager.RelativeSize.x, 0f);

		float relativeWidth = UIManager.RelativeSize.x;

		posLeftOn = widgetCharacter.cachedTransform.localPosition;
		// Each off position sits 1720 units past the half-screen edge. For example, with a
		// relative width of 1920, posLeftOff.x = -960 - 1720 = -2680 and posRightOff.x = 960 +
		// 1720 = 2680.
		posLeftOff = new Vector3((relativeWidth / -2f) - 1720f, 0f);

		// With a width of 1920, the right panel rests at 1920 / 4 - 96 = 384.
		posRightOn = new Vector3(relativeWidth / 4f - 96f, 0f);
		posRightOff = new Vector3((relativeWidth / 2f) + 1720f, 0f);

		// The right background is placed once, 144 units right of the panel's on position, and is
		// not tweened.
		spriteBkgRight.cachedTransform.localPosition = new Vector3(posRightOn.x + 144f, 0f);

		// When the ResolutionX layout applies, the news feed and its markers move up 24, the
		// widget grid and the character card move up 48, and the extra grid moves right 88.
		// posLeftOff.y copies the new on height so the card still slides straight across.
		if (UIManager.ResolutionX)
		{
			Vector3 pos = featureNews.transform.localPosition;
			pos.y += 24f;
			featureNews.transform.localPosition = pos;

			pos = featureNews.gridMarkers.transform.localPosition;
			pos.y += 24f;
			featureNews.gridMarkers.transform.localPosition = pos;

			pos = gridWidgets.transform.localPosition;
			pos.y += 48f;
			gridWidgets.transform.localPosition = pos;

			posLeftOn.y += 48f;
			posLeftOff.y = posLeftOn.y;
			posExtraOn.x += 88f;
		}

		widgetHomeTimedGacha.InitGacha();
		widgetHomeDailyReward.InitRewards();
		widgetHomeTTL.InitTTL();

		// Each InitializePanel adds one subscription per hook, so it must be paired with exactly
		// one DestroyPanel, or every event would reach the handlers twice.
		OnCharacterFeatureEvent += OnCharacterFeature;
		OnFeedSelectEvent += OnFeedSelect;
		OnFeedNextEvent += OnFeedNext;
		OnFeedRefreshEvent += OnFeedRefresh;
		OnHomeBackEvent += OnHomeBack;
		OnWidgetRefreshEvent += OnWidgetRefresh;
		OnOfferSelectEvent += OnOfferSelect;

		featureNews.InitFeed();
		feedController.Init();
		replayController.Init();
		widgetGameServices.InitServices();

		gridExtra.Reposition();
	}
	public override void DestroyPanel()
	{
		OnCharacterFeatureEvent -= OnCharacterFeature;
		OnFeedSelectEvent -= OnFeedSelect;
		OnFeedNextEvent -= OnFeedNext;
		OnFeedRefreshEvent -= OnFeedRefresh;
		OnHomeBackEvent -= OnHomeBack;
		OnWidgetRefreshEvent -= OnWidgetRefresh;
		OnOfferSelectEvent -= OnOfferSelect;
	}

	public override void PrepareEnablePanel(bool instant)
	{
		PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
		GameManager.Instance.MyStoreDataManager.ValidateStoreNewsFeed();

		// Menu substate, camera, background and blur are switched to the home setup before the
		// panel content is refreshed and slid in.
		UIManager.OnMenuSubstateChangeEvent(UIManager.HomeStateName.MAIN_MENU);
		UIManager.Instance.ToggleCamera(MenuManager.CameraState.HOME);
		UIManager.Instance.ToggleBackground(false, true);
		MenuManager.OnCameraBlurEvent(false);

		replayController.Enable();
		widgetGameServices.ResetServices();

		gridExtra.Reposition();

		feedController.Enable();
		// Re-enables the four widgets and then fits the widget grid to the space it now needs.
		OnWidgetRefresh(true);

		// When instant is true the tweens have zero duration, so the groups snap into place.
		float timeOn = instant ? 0f : delayOn;

		TweenPosition.Begin(panelRight.cachedGameObject, timeOn, posRightOn).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(widgetCharacter.cachedGameObject, timeOn, posLeftOn).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(gridExtra.gameObject, timeOn, posExtraOn).method = UITweener.Method.EaseInOut;

		// Only the remote value "1" shows the more-games button; any other value shows the
		// game-services widget instead.
		bool useMoreGames = (PluginsManager.GetVariableValue("ENABLE_HOMESCREEN_MORE_GAMES") == "1") ? true : false;
		widgetGameServices.gameObject.SetActive(!useMoreGames);
		moreGames.gameObject.SetActive(useMoreGames);
	}

	public override void CompleteEnablePanel()
	{
		// The popup chain starts only after the enable transition has finished.
		StartCoroutine(DelayedSubscriptionCheck());
	}

	public override void PrepareDisablePanel(bool instant)
	{
		feedController.Disable();
		replayController.Disable();

		widgetHomeDailyReward.DisableRewards();

		// The news-feed view count goes to analytics only when both the count and the tracked feed
		// id are positive. The count is then zeroed so the same views are not sent again.
		if (featureNews.m_TrackingCount > 0 && GameManager.Instance.m_trackNewsFeedID > 0)
		{
			RGA.OnNewsFeedTrackCount(GameManager.Instance.m_trackNewsFeedID, featureNews.m_TrackingCount);
			featureNews.m_TrackingCount = 0;
		}

		float timeOff = instant ? 0f : delayOff;

		TweenPosition.Begin(panelRight.cachedGameObject, timeOff, posRightOff).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(widgetCharacter.cachedGameObject, timeOff, posLeftOff).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(gridExtra.gameObject, timeOff, posExtraOff).method = UITweener.Method.EaseInOut;
	}

	private System.Collections.IEnumerator DelayedSubscriptionCheck()
	{
		// sessionSave is true only on the first run of the session. Showing a daily-reward claim
		// clears it, which skips the quiet save near the end.
		bool sessionSave = !sessionInit;

		if (!sessionInit)
		{
			// Only the first run offers a new promotion; the loop yields one frame at a time until
			// that popup closes.
			if (GameManager.Instance.m_PromotionEvent.ShowAvailableNewPromotion(null))
			{
				do
				{
					yield return 0;

				} while (PopupManager.GetInstance.PopupActive);
			}
		}

		if (!sessionInit || sessionRelaunch)
		{
			// The brand-choice popup needs the UPGRADE_1 tutorial done and a valid active team
			// config. Because && short-circuits, SetValidActiveTeamConfig runs only once the
			// tutorial is complete.
			if (GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1) &&
				GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.SetValidActiveTeamConfig())
			{
				List<eShowType> teams = GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.GetMyActiveShowTypeList();

				// The popup is shown only when at least two show types exist: the left button
				// picks teams[0] and the right picks teams[1]. Any other button keeps the current
				// choice, but the theme is still reset and the choice logged.
				if (teams != null && teams.Count >= 2)
				{
					PanelPopupBrandEvent m_popup_brandEvent = PopupManager.GetInstance.ActivatePopUp<PanelPopupBrandEvent>("PanelPopupBrandEvent", string.Empty, delegate (string tag, PopupButtonClick button, object obj)
					{
						PopUpBase popUp = obj as PopUpBase;

						switch (button)
						{
							case PopupButtonClick.LeftButtonClick:
								GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.SelectTeamShowType(teams[0], true);
								break;
							case PopupButtonClick.RightButtonClick:
								GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.SelectTeamShowType(teams[1], true);
								break;
						}

						UIManager.Instance.ResetTheme(true);
						RGA.Choose_Faction(GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.GetMySelectedShowType());

						popUp.ClosePopup(true);
					});

					m_popup_brandEvent.ShowPopup();

					do
					{
						yield return 0;

					} while (PopupManager.GetInstance.PopupActive);
				}
			}
		}


		yield return new WaitForSeconds(0.2f);

		// Check Purchased Subscriptions
		IAPManager.Instance.CheckSubscriptionPrducts(GameManager.Instance.ProgressionData.SubscriptionSaveData.GetActiveInhouseSubscriptions(GameManager.TimeInSeconds));

		while (PopupManager.GetInstance.PopupActive)
		{
			yield return 0;
		}

		// The flag is cleared before the store check starts, and the loop below waits each frame
		// until IAPManager sets it true again; if it is never set, the chain stops here.
		IAPManager.Instance.isDoneSuscriptionCheck = false;
		StartCoroutine(IAPManager.Instance.CheckStoreSubscriptionPrducts());

		while (!IAPManager.Instance.isDoneSuscriptionCheck)
		{
			yield return 0;
		}

		if (GameManager.Instance != null)
		{
			if (GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1))
			{
				if ((RG_DailyReward.Instance != null) && (RG_DailyReward.Instance.DailyRewardManager != null))
				{
					if (RG_DailyReward.Instance.DailyRewardManager.Count > 0)
					{
						for (int index = 0; index < RG_DailyReward.Instance.DailyRewardManager.Count; ++index)
						{
							var drDatas = RG_DailyReward.Instance.DailyRewardManager[index];

							// Every daily-reward track that has started and has an unlocked reward
							// gets its own claim popup, shown one after another.
							if (drDatas.HasStarted && drDatas.CurrentRewardUnlocked)
							{
								PanelPopupDailyRewardsClaim m_popup_claimDR = PopupManager.GetInstance.ActivatePopUp<PanelPopupDailyRewardsClaim>("PanelPopupDailyRewardsClaim", string.Empty, null);
								m_popup_claimDR.ShowPopup();
								sessionSave = false;

								do
								{
									yield return 0;

								} while (PopupManager.GetInstance.PopupActive);
							}
						}
					}
				}
			}
		}

		// In-game offers
		if (!OfferManager.Instance.AttemptOffer(eIngameOfferPlacement.PAID_USER_HOME_SCREEN, new PaidUserOfferCondition(), string.Empty))
		{
			// The home-screen offer is tried only when the paid-user offer was not shown, and only
			// in that case does the chain wait for a popup to close.
			OfferManager.Instance.AttemptOffer(eIngameOfferPlacement.HOME_SCREEN, new HomeScreenOfferCondition(), string.Empty);

			while (PopupManager.GetInstance.PopupActive)
			{
				yield return 0;
			}
		}

		if (sessionRelaunch)
		{
			sessionRelaunch = false;
		}

		if (!sessionInit)
		{
			// sessionInit is set before the Facebook reward runs, so later visits skip this whole
			// block.
			sessionInit = true;

			if (!GameManager.Instance.MyPlayerData.m_isFBLoginRewarded)
			{
				if (AsyncGameManager.GetInstance.IsFBLinked)
				{
					while (PopupManager.GetInstance.PopupActive)
					{
						yield return 0;
					}

					// The reward amount comes from a remote variable, with 0 as the fallback. The
					// rewarded flag is set even when the amount is 0, so no popup appears, but the
					// save and the login event still happen.
					int goldAmount = Utility.ParseStrToInt(PluginsManager.GetVariableValue("FACEBOOK_LOGIN_REWARD"), 0);
					GameManager.Instance.MyPlayerData.m_isFBLoginRewarded = true;

					if (goldAmount > 0)
					{
						List<RewardItem> rewardList = new List<RewardItem>();
						rewardList.Add(new RewardItem(eItemCategory.CURRENCY, 0, 0, goldAmount));

						if (PanelMenuPlayer.OnToggleTallyEvent != null)
						{
							// The tally is switched off before the reward is applied.
							PanelMenuPlayer.OnToggleTallyEvent(false);
						}

						RewardAnalyser.ProcessRewardList(rewardList, 1, "REWARD_FACEBOOK");

						PanelPopupItemReward m_popup_reward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);
						m_popup_reward.ShowPopup(ScriptLocalization.Get("k_FACEBOOK_LOGIN_REWARD"), rewardList);
					}

					GameManager.Instance.MySaveData.Save();

					RGA.OnLoginReward("FB_Banner", goldAmount);

					ZalreLiaLogs.Log("Homescreen Tapjoy GetCurrencyBalance");
					global::TapjoyUnity.Tapjoy.GetCurrencyBalance();
				}
			}

			if (sessionSave)
			{
				GameManager.Instance.MySaveData.Save(false);
			}


			while (PopupManager.GetInstance.PopupActive)
			{
				yield return 0;
			}
			// When the priority promotion shows, OnPopup_Promo calls CompleteEnableInit after a
			// button press; otherwise it is called here, so each first run reaches it once.
			if (!GameManager.Instance.m_PromotionEvent.ShowAvailablePriorityPromotion(OnPopup_Promo))
			{
				CompleteEnableInit();
			}
		}
		else if (GameManager.Instance.MyStoreDataManager.GetStoreDataItemGOWValid() && PanelMenuPlayer.OnStoreOfferEvent != null)
		{
			// Visits after the first skip the interstitial and only raise the store offer when one
			// is valid.
			PanelMenuPlayer.OnStoreOfferEvent(true);
		}

	}

	/// <summary>
	/// A close click does not call ClosePopup here. A right click first moves to the events or
	/// versus menu, based on the tag. Every path ends in CompleteEnableInit.
	/// </summary>
	private void OnPopup_Promo(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		PopUpBase popUp = typeobj as PopUpBase;

		switch (buttonclicktype)
		{
			case PopupButtonClick.CloseButtonClick:
				break;
			case PopupButtonClick.RightButtonClick:
				if (tag == "PVE_EVENT")
				{
					UIManager.OnMenuUITransitionEvent(UIManager.MenuState.EVENTS);
				}
				if (tag == "PVP_EVENT")
				{
					UIManager.OnMenuUITransitionEvent(UIManager.MenuState.VERSUS);
				}
				popUp.ClosePopup(true);
				break;
			default:
				popUp.ClosePopup(true);
				break;
		}

		CompleteEnableInit();
	}

	private void CompleteEnableInit()
	{
		Utility.RefreshLabels(gameObject);
		// Requests the home-screen interstitial ad with a one-second delay.
		RGAdSupportManager.ShowInterstitialAd_Delay("home_screen", 1f, null);
		if (GameManager.Instance.MyStoreDataManager.GetStoreDataItemGOWValid() && PanelMenuPlayer.OnStoreOfferEvent != null)
		{
			PanelMenuPlayer.OnStoreOfferEvent(true);
		}
	}

	public static void ResetSessionInitFlag()
	{
		sessionInit = false;
	}

	public static void SessionRelaunch()
	{
		sessionRelaunch = true;
	}

	private void OnHomeBack()
	{
		UIManager.OnMenuQuitPopupEvent();
	}

	private void OnFeedSelect(UIFeed feed)
	{
		// Clicks during a panel transition are ignored. Feeds that have a news entry are logged by
		// id; other feeds are logged with id 0 and their tag.
		if (InTransition)
		{
			return;
		}

		if (feed.newFeed != null)
		{
			RGA.OnNewsFeed(feed.newFeed.feedId, string.Empty);
		}
		else
		{
			RGA.OnNewsFeed(0, feed.tag);
		}

		feedController.OnFeedClick(feed);
	}

	private void OnFeedNext(int dir, bool auto)
	{
		featureNews.NextNews(dir);
		// Manual steps move the feed scroll to the news index; automatic steps leave the scroll
		// alone.
		if (!auto)
		{
			feedController.ResetScroll(featureNews.Index);
		}
	}

	private void OnFeedRefresh(List<UIFeed> feeds, bool instant)
	{
		// Refreshes are dropped while the panel is inactive unless they are instant.
		if (!Active && !instant)
		{
			return;
		}

		featureNews.LoadFeed(feeds);

		if (PluginsManager.GetVariableValue("ENABLE_HOMESCREEN_MORE_GAMES") == "1")
		{
			// The more-games button is shown only when the feed list exists and has entries, and
			// textures load only then.
			moreGames.gameObject.SetActive(GameManager.Instance.moreGamesFeeds != null && GameManager.Instance.moreGamesFeeds.Count > 0);
			if (GameManager.Instance.moreGamesFeeds != null && GameManager.Instance.moreGamesFeeds.Count > 0)
			{
				moreGames.UpdateTextures();
			}
		}
	}

	private void OnCharacterFeature(eCharacterNames name, eRarity rarity, UIFeed feed)
	{
		characterFeed = feed;

		CharacterDetails details = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(name, rarity, true);
		// Rank and level data are set up before the card shows the rating.
		details.InitCharacterDetailsForRankAndLevel();

		featureCharacter.EnableCharacter(details);
		m_currCharDetails = details;
		if (MenuManager.OnUnitPlayerPreviewEvent != null)
		{
			MenuManager.OnUnitPlayerPreviewEvent(details.Info, MenuManager.CameraState.HOME);
		}

	}

	private void OnWidgetRefresh(bool enable)
	{
		if (enable)
		{
			widgetHomeTimedGacha.EnableGacha(TimeGachaVisibleOption.BOTH);
			widgetHomeDailyReward.EnableRewards();
			widgetHomeQuest.EnableQuest();
			widgetHomeOffer.EnableOffers();
		}

		// The count starts at 1 and adds one for each active offer, gacha, quest and daily-reward
		// widget.
		int widgets = 1;

		if (widgetHomeOffer.gameObject.activeInHierarchy) { widgets++; }
		if (widgetHomeTimedGacha.gameObject.activeInHierarchy) { widgets++; }
		if (widgetHomeQuest.gameObject.activeInHierarchy) { widgets++; }
		if (widgetHomeDailyReward.gameObject.activeInHierarchy) { widgets++; }

		gridWidgets.Reposition();
		float gridWidth = widgets * gridWidgets.cellWidth;
		// This simplifies to half the width minus posLeftOn.x minus half the card width. For
		// example, 960 + 500 - 200 = 1260 for a width of 1920, posLeftOn.x = -500 and a card 400
		// wide. Five cells of 300 give 1500 >= 1260, so the scale is 0.84.
		float relativeWidth = UIManager.RelativeSize.x + ((-UIManager.RelativeSize.x / 2f) - posLeftOn.x - widgetCharacter.width / 2f);
		if (gridWidth >= relativeWidth)
		{
			gridWidgets.transform.localScale = Vector3.one * relativeWidth / (gridWidth);
		}
		else
		{
			gridWidgets.transform.localScale = Vector3.one;
		}
	}

	private void OnOfferSelect(string id)
	{
		if (InTransition)
		{
			return;
		}

		StoreDataItem data = null;

		// The id is looked up first among store items and then among active in-game offers. With a
		// match the store opens at that product; otherwise it opens at the offer section.
		if (!string.IsNullOrEmpty(id))
		{
			data = GameManager.Instance.MyStoreDataManager.GetStoreDataItem(id);
			if (data == null)
			{
				data = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOfferItem(id);
			}
		}

		if (data != null)
		{
			PanelMenuStore.OnStoreProductNavigationEvent(id, true, true);
		}
		else
		{
			PanelMenuStore.OnStoreSubNavigationEvent(GameManager.Instance.MyStoreDataManager.GetStoreSectionOffer(), eStoreDisplay.IAP, true);
		}

		UIManager.OnMenuUITransitionEvent(UIManager.MenuState.STORE);

		if (!RGA.BlockAllRGA)
		{
			// The analytics value is the id, then ";", then the offer's remaining seconds, or
			// nothing if no item was found.
			string gowTime = (data != null) ? (data.m_EndTime - GameManager.TimeInSeconds).ToString() : string.Empty;
			ZalreLiaManager.SendAnalyticsEvent("GOW_Portal", id + ";" + gowTime);
		}
	}

	private void OnButton_GameServices()
	{
		if (InTransition)
		{
			return;
		}

		if (!GameManager.IsNetworkConnected())
		{
			// One shared offline popup is created on first use and reused afterwards. When this
			// method creates it, no button callback is attached.
			if (PanelNetworkServerErrorPopUp.networkErrorPopup == null)
			{
				PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "Offline", null);
			}
			PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup(ScriptLocalization.Get("k_POP_NETWORK_HEADER"), ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), ScriptLocalization.Get("k_BUTTON_RETRY"), false);

			return;
		}

		// A signed-in user toggles the services widget; anyone else is sent to Google sign-in.
		if (DORTEDEXGameServices.Instance.IsUserLoggedIn())
		{
			widgetGameServices.ToggleServices();
		}
		else
		{
			DORTEDEXGameServices.Instance.GoogleSignIn();
		}
	}

	private void OnButton_Achievements()
	{
		if (InTransition)
		{
			return;
		}

		DORTEDEXGameServices.Instance.ShowAchievements();
	}

	private void OnButton_LogOut()
	{
		if (InTransition)
		{
			return;
		}

		DORTEDEXGameServices.Instance.SignOut();
	}

	private void OnButton_Character()
	{
		if (InTransition)
		{
			return;
		}

		// characterFeed must already be set by a feature event. Navigation takes priority over
		// buying the feed's pack, and the analytics event waits for the tutorial and a known
		// character.
		if (characterFeed.navigate != UIFeedNavigation.NONE)
		{
			feedController.GotoScreen(characterFeed);
		}
		else if (!string.IsNullOrEmpty(characterFeed.packname))
		{
			feedController.BuyProduct(characterFeed.packname, "WR_LOOTCASE");
		}

		if (GameManager.Instance != null)
		{
			if (GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1))
			{
				if (m_currCharDetails != null)
				{
					RGA.OnHomeMenuSuperStarInfo(m_currCharDetails);
				}
			}
		}
	}

	public void OnButton_DailyRewards()
	{
		if (InTransition)
		{
			return;
		}

		if (RG_DailyReward.Instance != null && RG_DailyReward.Instance.DailyRewardManager != null
	  && RG_DailyReward.Instance.DailyRewardManager.Count > 0)
		{
			// Opens the daily-rewards popup for the first started track only.
			for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
			{
				var drDatas = RG_DailyReward.Instance.DailyRewardManager[i];

				if (drDatas.HasStarted)
				{
					PanelPopupDailyRewards m_popup_dr = PopupManager.GetInstance.ActivatePopUp<PanelPopupDailyRewards>("PanelPopupDailyRewards", string.Empty, null);
					m_popup_dr.ShowPopup();

					break;
				}

			}
		}
	}

	private void OnButton_Quests()
	{
		if (InTransition)
		{
			return;
		}

		PanelMenuSocial.OnSocialAttemptChangeStateEvent(eSocialState.QUEST);
		UIManager.OnMenuUITransitionEvent(UIManager.MenuState.SOCIAL);
	}

	public void OnButton_ScanModel()
	{
		if (InTransition)
		{
			return;
		}

		if (GameManager.Instance.IsTTLEnabled)
		{
			if (GameManager.Instance.IsNetworkAvailable)
			{
				UIManager.OnMenuUITransitionEvent(UIManager.MenuState.TTL);
			}
			else
			{
				{
					if (PanelNetworkServerErrorPopUp.networkErrorPopup == null)
					{
						// The retry callback is attached only when this call creates the shared
						// popup.
						PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "Offline", OnPopupButtonPressed);
					}
					PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup(ScriptLocalization.Get("k_POP_NETWORK_HEADER"), ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"),
						ScriptLocalization.Get("k_BUTTON_RETRY"), false);
				}
			}
		}
	}

	private void OnPopupButtonPressed(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		PopUpBase popUp = (PopUpBase)typeobj;

		// If the network is back, the method does nothing. If it is still down, it shows floating
		// text while another popup is open, otherwise it shows the offline popup again, and it
		// logs the error either way.
		if (!GameManager.IsNetworkConnected())
		{
			if (PopupManager.GetInstance.PopupActive)
			{
				FloatingText.Show(ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), Color.red, 3f);
			}
			else
			{
				if (PanelNetworkServerErrorPopUp.networkErrorPopup == null)
				{
					PanelNetworkServerErrorPopUp.networkErrorPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "Offline", OnPopupButtonPressed);
				}
				PanelNetworkServerErrorPopUp.networkErrorPopup.ShowPopup(ScriptLocalization.Get("k_POP_NETWORK_HEADER"), ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"),
					ScriptLocalization.Get("k_BUTTON_RETRY"), false);
			}

			RGA.OnNetworkError();

			return;
		}
	}

	private void OnButton_MoreGames()
	{
		// Nothing happens unless more-games feeds have loaded.
		if (GameManager.Instance.moreGamesFeeds != null && GameManager.Instance.moreGamesFeeds.Count > 0)
		{
			PanelPopupMoreGames m_popup_mg = PopupManager.GetInstance.ActivatePopUp<PanelPopupMoreGames>("PanelPopupMoreGames", string.Empty, null);
			m_popup_mg.ShowPopup(GameManager.Instance.moreGamesFeeds);

			if (!RGA.BlockAllRGA)
			{
				ZalreLiaManager.SendAnalyticsEvent("More_Games", string.Empty);
			}
		}
	}
}
