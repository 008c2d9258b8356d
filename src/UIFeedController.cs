/*
 * Keeps the home menu's news feed: it builds a feed list from the downloaded remote feeds (Init
 * with load set, then OnNewsFeedDownload) or from the built-in inAppFeeds. FilterOut then splits
 * that list into offer and feature lists, drops entries outside the player's XP range or failing
 * store and league checks, adds generated daily, starter pack and social banners, backfills from
 * inAppFeeds, sorts by position and pushes the result to PanelMenuHome. Enable starts a one-second
 * TimeUpdate loop that prunes expired feeds, steps the offer carousel index and rotates the
 * featured character. Clicks pass through OnFeedClick and ProcessFeed, which open a URL, handle
 * social tags, switch menu screens or start a purchase, then drop one-time feeds. Init must run
 * before Enable, because TimeUpdate reads the cached gObject and FilterOut reads feeds.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Extension;
using ZalreLia.NewsFeedPlugin;
using ZalreLia.Utilities;
using I2.Loc;
using ZalreLia;

[RequireComponent(typeof(UIPanel))]
public class UIFeedController : MonoBehaviour
{
	/// <summary>
	/// Set in Init; TimeUpdate loops only while this object is active in the hierarchy, so it must
	/// be set before Enable starts that loop.
	/// </summary>
	private GameObject gObject;
	[HideInInspector]
	public List<UIFeed> feeds;
	[HideInInspector]
	public List<UIFeed> featurefeeds;
	[HideInInspector]
	public List<UIFeed> offerfeeds;
	/// <summary>
	/// Built-in feeds used as a fallback when nothing else is available, and as the backfill source
	/// in LoadOrAppendOffline.
	/// </summary>
	public List<UIFeed> inAppFeeds;

	/// <summary>
	/// Generated feeds are held in fields so each is added to feeds only once and can be removed
	/// from both lists when its condition lapses.
	/// </summary>
	private UIFeed dailyOfferFeed;
	private UIFeed starterPackOfferFeed;
	private UIFeed facebookFeed;

	private UIFeed _temp;
	public bool load = true;
	/// <summary>
	/// Seconds since the last carousel step; a step happens when it exceeds 5, so about every 6
	/// ticks, or 9 ticks after ResetScroll sets it to -3.
	/// </summary>
	private float elapseSec = 0;
	/// <summary>
	/// Compared with the current feature feed's stayDuration to decide when to rotate.
	/// </summary>
	private float featureElapseSec = 0;
	/// <summary>
	/// Wraps to 0 once it reaches offerfeeds.Count.
	/// </summary>
	private int newsIndex;
	private int featureIndex;
	private bool canScroll = true;
	/// <summary>
	/// True only when more than one feature feed exists, so a single feature never rotates.
	/// </summary>
	private bool canTransist = true;
	private bool primaryActive = false;
	public TextAsset assetText;

	void Awake()
	{
		// Subscribed here and removed in OnDestroy, so both handlers keep running while the
		// controller is disabled.
		BriviTec.BriviTecMultiplayer.OnGetLeagueInfoSuccessEvent += OnLeagueInfoSuccess;
		AsyncMessageManager.LinkingSocialAccount += OnFBLogin;
	}

	/// <summary>
	/// On destroy the class instance.
	/// </summary>
	void OnDestroy()
	{
		BriviTec.BriviTecMultiplayer.OnGetLeagueInfoSuccessEvent -= OnLeagueInfoSuccess;
		AsyncMessageManager.LinkingSocialAccount -= OnFBLogin;
		// Each list, inAppFeeds included, is emptied here after its texture and NewsFeed
		// references are dropped.
		DestroyFeedTexture (feeds);
		DestroyFeedTexture (featurefeeds);
		DestroyFeedTexture (offerfeeds);
		DestroyFeedTexture (inAppFeeds);
		PluginsManager.DestroyNewsFeedListImages ();
	}

	/// <summary>
	/// Handles an upcoming league: the feed in feeds with the same leagueID and showUpcoming set
	/// gets a window from now until the league's start time, joins offerfeeds, and the list is
	/// re-sorted and pushed.
	/// </summary>
	void OnLeagueInfoSuccess (BriviTec.RG_League arg1, string arg2)
	{
		if (arg1.Status == BriviTec.BriviTecMultiplayer.RG_LeagueStatus.UpComing) {
			var f = feeds.FirstOrDefault (f1 => f1.leagueID == arg1.id);
			if (f != null && f.showUpcoming) {
				f.league = arg1;
				f.startTime = GameManager.TimeInSeconds;
				f.endTime = arg1.startTimeStamp;
				offerfeeds.Add (f);
				offerfeeds = offerfeeds.OrderByDescending (f1 => f1.position).ToList ();
				PanelMenuHome.OnFeedRefreshEvent (offerfeeds, false);
			}
		}
	}

	public void Init ()
	{
		// Cached for TimeUpdate's loop condition.
		gObject = gameObject;

		canScroll = true;

		// When load is true the remote list is requested and processed in OnNewsFeedDownload.
		// Otherwise a copy of the built-in inAppFeeds is used, and only if there are any.
		if (load) {
			NewsFeedManager.GetUpdatedNewsFeedList (OnNewsFeedDownload);
		} else {
			// When load is false and inAppFeeds is empty, feeds keeps its current content and
			// FilterOut does not run.
			if (inAppFeeds.Any()) {
				feeds = new List<UIFeed> (inAppFeeds);
				FilterOut ();
			}
		}
	}

	/// <summary>
	/// Re-runs FilterOut so generated banners and XP filters match the current player state, then
	/// starts the one-second loop.
	/// </summary>
	public void Enable ()
	{
		elapseSec = 0;
		featureElapseSec = 0;

		FilterOut();

		InitFromEvents (offerfeeds);

		PanelMenuHome.OnFeedRefreshEvent (offerfeeds, true);
		StartCoroutine (TimeUpdate ());
	}

	public void Disable ()
	{
		// This also ends a running DelayedCheckFacebookLike or DelayedGiveFacebookFollowReward
		// started from a click.
		StopAllCoroutines ();
	}

	/// <summary>
	/// Delays the next automatic step by three extra seconds. An index past the end is not clamped
	/// here; with 3 offers and index 4, the next step makes it 5, which wraps to 0.
	/// </summary>
	public void ResetScroll (int index)
	{
		elapseSec = -3;
		newsIndex = index;
	}

    /// <summary>
    /// Callback for the remote request. Each showable NewsFeed carries a JSON UIFeed in
    /// callOfAction; the NewsFeed stays attached as newFeed for image downloads, conditional checks
    /// and the one-time flag.
    /// </summary>
    public void OnNewsFeedDownload (List<NewsFeed> newsFeedList)
	{
        
		// Clearing before the null check means a null download leaves feeds empty and skips
		// FilterOut, so offerfeeds keeps its previous content.
		feeds.Clear ();
		if (newsFeedList == null) {
			return;
		}

		for (int i = 0; i < newsFeedList.Count; i++) {
			if (newsFeedList [i].canShow) {
				var feed = JsonUtility.FromJson<UIFeed> (newsFeedList [i].callOfAction);
				feed.newFeed = newsFeedList [i];
				feeds.Add (feed);
			}
		}

		// Passing true builds a fresh daily feed and appends it to feeds, so the in-app fallback
		// below only applies when there is neither a remote feed nor a daily offer.
		CheckAndAddDailyOfferFeed (true);

		bool isFeedLoaded = (newsFeedList.isNotNull () && newsFeedList.Count > 0);
		if (!feeds.Any ()) {
			// The new list copies references: adding to or removing from feeds leaves inAppFeeds
			// as it is, but the UIFeed objects are shared.
			feeds = new List<UIFeed> (inAppFeeds);
		}

		FilterOut ();
	}
		
	private void FilterOut ()
	{
		if (feeds.isNull () && !feeds.Any ())
		{
			return;
		}

		// Generated banners must be in feeds before the category split so that they land in
		// offerfeeds.
		CheckAndAddIngameOfferFeed ();
		CheckAndAddFaceBookFeed ();

		offerfeeds = feeds.Where (f => f.category == UIFeedCategory.OFFER).ToList ();
		featurefeeds = feeds.Where (f => f.category == UIFeedCategory.FEATURE).ToList ();
		// Filled only while empty, so the more-games list is taken from the first feed list that
		// reaches this point; GotoScreen reads it for the popup.
		if (GameManager.Instance.moreGamesFeeds == null || GameManager.Instance.moreGamesFeeds.Count == 0) {
			GameManager.Instance.moreGamesFeeds = feeds.Where (f => f.category == UIFeedCategory.MORE_GAMES).ToList ();
		}

		// Runs backwards so Remove does not shift entries that are still to be visited. The pair
		// -1/-1 disables the XP check; otherwise a feed stays only if xp_min <= level <= xp_max.
		// For example, with min 5 and max 10, level 3 is removed and level 7 kept.
		for (int i = offerfeeds.Count - 1; i >= 0; i--) {
			if (offerfeeds [i].xp_min == -1 && offerfeeds [i].xp_max == -1) {
				continue;
			}
			if (offerfeeds [i].xp_min > GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel || offerfeeds [i].xp_max < GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel) {
				offerfeeds.Remove (offerfeeds [i]);
			}
		}
		for (int j = featurefeeds.Count - 1; j >= 0; j--) {
			if (featurefeeds [j].xp_min == -1 && featurefeeds [j].xp_max == -1) {
				continue;
			}
			if (featurefeeds [j].xp_min > GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel || featurefeeds [j].xp_max < GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel) {
				featurefeeds.Remove (featurefeeds [j]);
			}
		}

		// Conditional remote feeds stay only when the store accepts their feedId, and those start
		// their image download; non-conditional feeds are not touched.
		for (int i = offerfeeds.Count - 1; i >= 0; i--) {
			if (offerfeeds [i].newFeed != null && offerfeeds [i].newFeed.isConditional && GameManager.Instance.MyStoreDataManager.IsValidStoreNewsFeed (offerfeeds [i].newFeed.feedId)) {
				offerfeeds [i].newFeed.DownloadImages ();
			} else if (offerfeeds [i].newFeed != null && offerfeeds [i].newFeed.isConditional) {
				offerfeeds.Remove (offerfeeds [i]);
			}
		}
		// The list passed in is offerfeeds itself, so league-based feeds whose league cannot be
		// set up are removed from it directly.
		InitFromEvents (offerfeeds);
		CheckandRemoveInactive (offerfeeds);
		CheckandRemoveInactiveFeatureFeed (featurefeeds);

		LoadOrAppendOffline ();

		// Higher position comes first; OrderByDescending is stable, so ties keep their earlier
		// order.
		offerfeeds = offerfeeds.OrderByDescending (f => f.position).ToList ();
		featurefeeds = featurefeeds.OrderByDescending (f => f.position).ToList ();
		this.canTransist = featurefeeds.Count > 1;
		// The first feature is announced at once. Enum.Parse is not caught here, so an eventname
		// whose parts are not valid names throws out of FilterOut before the refresh.
		if (featurefeeds.Any ()) {
			featureIndex = 0;
			var targes = featurefeeds [featureIndex].eventname.Split ('|');
			eCharacterNames name = (eCharacterNames)Enum.Parse (typeof(eCharacterNames), Convert.ToString (targes [0]));
			eRarity rarity = (eRarity)Enum.Parse (typeof(eRarity), Convert.ToString (targes [1]));
			PanelMenuHome.OnCharacterFeatureEvent (name, rarity, featurefeeds [featureIndex]);
		}
		// Passing false only refreshes the existing daily feed's weekday banner, texts and timer,
		// or removes it if today's offer was already bought.
		CheckAndAddDailyOfferFeed (false);
		for (int i = 0; i < offerfeeds.Count; i++) {
			// The daily feed is skipped because its banner comes from Resources rather than from a
			// NewsFeed.
			if (offerfeeds [i].tag != "daily") {
				if (offerfeeds [i].banner == null) {
					offerfeeds [i].banner = offerfeeds [i].newFeed.GetBannerImage ();
				}
			}
		}

		// Remote feeds whose banner has not finished downloading drop out until a later FilterOut;
		// feeds without newFeed always stay.
		offerfeeds = offerfeeds.Where (x => x.newFeed == null || x.newFeed.IsBannerImageDownloaded ()).ToList ();
		PanelMenuHome.OnFeedRefreshEvent (offerfeeds, false);
	}

	/// <summary>
	/// If a list is empty, it is replaced by all in-app feeds of its category. Otherwise only
	/// in-app feeds marked alwayspresents and not already in the list, compared by reference, are
	/// appended.
	/// </summary>
	private void LoadOrAppendOffline ()
	{
		if (!this.offerfeeds.Any ()) {
			this.offerfeeds = this.inAppFeeds.Where (f => f.category == UIFeedCategory.OFFER).ToList ();
		} else {
			this.offerfeeds.AddRange (this.inAppFeeds.Where (f => f.category == UIFeedCategory.OFFER && f.alwayspresents && !this.offerfeeds.Contains (f)).ToList ());
		}

		if (!this.featurefeeds.Any ()) {
			this.featurefeeds = this.inAppFeeds.Where (f => f.category == UIFeedCategory.FEATURE).ToList ();
		} else {
			this.featurefeeds.AddRange (this.inAppFeeds.Where (f => f.category == UIFeedCategory.FEATURE && f.alwayspresents && !this.featurefeeds.Contains (f)).ToList ());
		}
	}

	/// <summary>
	/// Checks once per second until the object leaves the hierarchy; after that, Enable has to
	/// start a new loop.
	/// </summary>
	IEnumerator TimeUpdate ()
	{
		while (gObject.activeInHierarchy) {
			yield return new WaitForSeconds (1f);
			// Expired entries are removed and the lists refilled before any index is used in this
			// tick.
			CheckandRemoveInactiveFeatureFeed (featurefeeds);
			CheckandRemoveInactive (offerfeeds);
			if (canScroll) {
				elapseSec += 1;
				try {
					if (elapseSec > 5) {
						this.newsIndex += 1;
						elapseSec = 0;
						if (this.newsIndex >= this.offerfeeds.Count) {
							this.newsIndex = 0;
						}
						// Only newsIndex is kept here; the panel moves its own view in response to
						// this event.
						PanelMenuHome.OnFeedNextEvent (1, true);
					}

					featureElapseSec += 1;
					// The index wraps modulo the count, so with 3 features an index of 2 goes back
					// to 0.
					if (canTransist && featureElapseSec > featurefeeds [featureIndex].stayDuration) {
						featureElapseSec = 0;
						featureIndex = (featureIndex + 1) % featurefeeds.Count;
						var targes = featurefeeds [featureIndex].eventname.Split ('|');
						eCharacterNames name = (eCharacterNames)Enum.Parse (typeof(eCharacterNames), Convert.ToString (targes [0]));
						eRarity rarity = (eRarity)Enum.Parse (typeof(eRarity), Convert.ToString (targes [1]));

						PanelMenuHome.OnCharacterFeatureEvent (name, rarity, featurefeeds [featureIndex]);
					}
				} catch {
				}
			}
		}
	}

	/// <summary>
	/// Removes expired offers, giving league feeds a second chance: if InitFromLeague succeeds, the
	/// feed is kept and a refresh is requested. Removal always acts on the offerfeeds field,
	/// whatever list is passed in.
	/// </summary>
	private void CheckandRemoveInactive (List<UIFeed> feeds)
	{
		bool needsRefresh = false;
		var removed = feeds.Where (f =>
		{
			var expired = f.isExpired ();
			if (expired)
			{

				bool isLeagueChecked = true;
				if (f.leagueID.isNotEmpty () && f.InitFromLeague (out isLeagueChecked)) {
					expired = false;
					needsRefresh = true;
				}
			}
			return expired;

		}).ToList ();

		foreach (var feed in removed)
		{
			offerfeeds.Remove (feed);
		}
		LoadOrAppendOffline ();
		// The panel is refreshed only when something was removed or revived.
		if (removed.Count > 0 || needsRefresh)
		{
			PanelMenuHome.OnFeedRefreshEvent (offerfeeds, false);
		}
	}

	/// <summary>
	/// Unlike the offer version, this one has no league revival and sends no refresh event.
	/// </summary>
	private void CheckandRemoveInactiveFeatureFeed (List<UIFeed> feeds)
	{
		var removed = feeds.Where (f =>
		{
			var expired = f.isExpired ();

			return expired;
		}).ToList ();


		foreach (var feed in removed)
		{
			featurefeeds.Remove (feed);
		}
		LoadOrAppendOffline ();
	}

	private void CheckAndAddDailyOfferFeed (bool createNew)
	{
		// Applies only when the remote variable equals "1".
		if (PluginsManager.GetVariableValue ("ENABLE_DAILY_OFFERS") == "1")
		{
			// A missing or unparsable purchase date becomes 0, the Unix epoch, which never matches
			// today, so the offer is shown.
			long purchaseSeconds = Utility.ParseStrToInt64 (GameManager.Instance.ProgressionData.OfferData.m_dailyOfferPurchaseDate, 0);
      		DateTime purchaseDate =  GameManager.ConvertFromUnixTimestamp(purchaseSeconds);
			// Dates are compared on the shifted offer clock; buying the offer today removes the
			// banner until the shifted day changes.
			if (purchaseDate.Date != OfferManager.ShiftedTime.Date)
			{
				DailyOfferItem dailyOffer = GameManager.Instance.MyWareHouse.MyDailyOfferCollection.GetTodaysOffer (GameManager.Instance.MyStoreDataManager.m_ItemCollection);
				if (dailyOffer != null && dailyOffer.m_showInNewsFeed)
				{
					if (createNew)
					{
						dailyOfferFeed = new UIFeed ();
					}

					// With createNew false and no earlier daily feed, nothing is updated.
					if (dailyOfferFeed != null)
					{
						dailyOfferFeed.category = UIFeedCategory.OFFER;
						dailyOfferFeed.startTime = 1;
						// Banner and text keys are chosen by the shifted weekday's name.
						dailyOfferFeed.banner = UnityEngine.Resources.Load ("03_UI_Assets/Textures/NewsFeed/DailyOffers/" + OfferManager.ShiftedTime.DayOfWeek.ToString ()) as Texture;
						dailyOfferFeed.navigate = UIFeedNavigation.STORE_OFFERS;
						dailyOfferFeed.text = ScriptLocalization.Get ("k_NEWSFFED_" + OfferManager.ShiftedTime.DayOfWeek);
						dailyOfferFeed.subtext = ScriptLocalization.Get ("k_NEWSFFED_" + OfferManager.ShiftedTime.DayOfWeek + "_Description");
						dailyOfferFeed.tag = "daily";
						dailyOfferFeed.showtimer = true;
						dailyOfferFeed.packname = dailyOffer.m_StoreDataItem.m_ItemID;
						dailyOfferFeed.endTime = dailyOffer.m_StoreDataItem.m_EndTime;
						// Remaining seconds: an end time of 1000 at a current time of 400 gives
						// 600.
						dailyOfferFeed.elapsetime = dailyOffer.m_StoreDataItem.m_EndTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds;
						if (createNew)
						{
							feeds.Add (dailyOfferFeed);
						}
					}
				}
			}
			else
			{
				if (dailyOfferFeed != null)
				{
					offerfeeds.Remove (dailyOfferFeed);
					feeds.Remove (dailyOfferFeed);
					dailyOfferFeed = null;
				}
			}
		}
	}

	private void CheckAndAddIngameOfferFeed ()
	{
		// When in-game offers are disabled, this method changes nothing, so an existing starter
		// pack feed stays.
		if (OfferManager.Instance.isIngameOfferEnable)
		{
			ActiveIngameOfferItem activeOffer = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOfferByPlacement (eIngameOfferPlacement.FTUE_END, OfferManager.TimeInSeconds);
			if (activeOffer != null)
			{
				List<StoreDataItem> dataItems = OfferManager.Instance.GetStoreDataItem (activeOffer, GameManager.Instance.MyStoreDataManager.m_ItemCollection);
				// A banner is only shown for an active FTUE_END offer with exactly one store item;
				// any other count removes it.
				if (dataItems != null && dataItems.Count == 1 && dataItems[0] != null)
				{
					if(starterPackOfferFeed == null)
					{
						starterPackOfferFeed = new UIFeed ();
						feeds.Add (starterPackOfferFeed);
					}

					if (starterPackOfferFeed != null)
					{
						starterPackOfferFeed.category = UIFeedCategory.OFFER;
						starterPackOfferFeed.startTime = 1;
						// A server-hosted image is taken from the cache or downloaded; otherwise
						// the URL string is used as a Resources name. The built-in starter pack
						// texture covers the remaining cases.
						if (Utility.isImageUploadedOnServer (activeOffer.offeritem.m_ImageUrl)) {
							starterPackOfferFeed.banner = RGImageUtil.GetImageFromUrl (activeOffer.offeritem.m_ImageUrl);
							if (starterPackOfferFeed.banner == null) {
								// The banner is set later by the callback; the feed stays listed
								// meanwhile because FilterOut's banner filter only applies to
								// feeds with a newFeed.
								RGImageUtil.DownloadImagesFromUrl (activeOffer.offeritem.m_ImageUrl, (callBack) => {
									starterPackOfferFeed.banner = RGImageUtil.GetImageFromUrl (activeOffer.offeritem.m_ImageUrl);
								});
							}
						} else {
							if(!string.IsNullOrEmpty(activeOffer.offeritem.m_ImageUrl)){
								starterPackOfferFeed.banner = UnityEngine.Resources.Load ("03_UI_Assets/Textures/NewsFeed/IngameOffers/" + activeOffer.offeritem.m_ImageUrl) as Texture;
							}
						}
						if (starterPackOfferFeed.banner == null) {
							starterPackOfferFeed.banner = UnityEngine.Resources.Load ("03_UI_Assets/Textures/NewsFeed/IngameOffers/StarterPack") as Texture;
						}
						starterPackOfferFeed.navigate = UIFeedNavigation.STORE_OFFERS;
						starterPackOfferFeed.text = ScriptLocalization.Get ("k_NEWSFFED_StarterPack");
						starterPackOfferFeed.subtext = ScriptLocalization.Get ("k_NEWSFFED_StarterPack_Description");
						starterPackOfferFeed.tag = "ingameOffer";
						starterPackOfferFeed.showtimer = true;
						starterPackOfferFeed.packname = dataItems [0].m_ItemID;
						starterPackOfferFeed.endTime = dataItems [0].m_EndTime;
						starterPackOfferFeed.elapsetime = dataItems[0].m_EndTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds;
					}
				}
				else
				{
					if (starterPackOfferFeed != null)
					{
						offerfeeds.Remove (starterPackOfferFeed);
						feeds.Remove (starterPackOfferFeed);
						starterPackOfferFeed = null;
					}
				}
			}
			else if (starterPackOfferFeed != null)
			{
				offerfeeds.Remove (starterPackOfferFeed);
				feeds.Remove (starterPackOfferFeed);
				starterPackOfferFeed = null;
			}
		}
	}

	/// <summary>
	/// One facebookFeed object serves both banner kinds, and its tag decides the click action. The
	/// follow banner wins when it is enabled, the player has not followed yet, and the player is
	/// below level 3, already linked, or the login banner is off; otherwise the login banner is
	/// considered.
	/// </summary>
	private void CheckAndAddFaceBookFeed()
	{
		bool enableLoginFeed = PluginsManager.GetVariableValue ("ENABLE_FB_LOGIN_BANNER") == "1";
		bool enableFollowFeed = PluginsManager.GetVariableValue ("ENABLE_FB_FOLLOW_US_BANNER") == "1";
		bool isFollowingUs = PlayerPrefs.GetInt ("FACEBOOK_FOLLOW_US", 0) == 1;

		if (enableFollowFeed && !isFollowingUs) {
			if (GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel < 3 || AsyncGameManager.GetInstance.IsFBLinked || !enableLoginFeed) {
				if (facebookFeed == null) {
					facebookFeed = new UIFeed ();
					feeds.Add (facebookFeed);
				}

				if (facebookFeed != null) {
					facebookFeed.category = UIFeedCategory.OFFER;

					facebookFeed.banner = UnityEngine.Resources.Load ("03_UI_Assets/Textures/NewsFeed/FaceBook/FaceBook_FollowUs") as Texture;
					facebookFeed.text = ScriptLocalization.Get ("k_FB_NEWSFEED_FOLLOWUS_Heading");
					facebookFeed.subtext = ScriptLocalization.Get ("k_FB_NEWSFEED_FOLLOWUS_Description");
					facebookFeed.tag = "facebook_follow_us";
					facebookFeed.showtimer = false;
				}
				return;
			}
		}

		// The login banner needs level 3 or more, no linked account and no earlier login reward;
		// when neither banner applies, any existing one is removed.
		if (enableLoginFeed && GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= 3 && !AsyncGameManager.GetInstance.IsFBLinked && !GameManager.Instance.MyPlayerData.m_isFBLoginRewarded) {
			if (facebookFeed == null) {
				facebookFeed = new UIFeed ();
				feeds.Add (facebookFeed);
			}

			if (facebookFeed != null) {
				facebookFeed.category = UIFeedCategory.OFFER;

				facebookFeed.banner = UnityEngine.Resources.Load ("03_UI_Assets/Textures/NewsFeed/FaceBook/FaceBook") as Texture;

				int reward = Utility.ParseStrToInt (PluginsManager.GetVariableValue ("FACEBOOK_LOGIN_REWARD"), 0);
				// The reward amount is formatted into the heading only when it is positive.
				string text = reward > 0 ? string.Format (ScriptLocalization.Get ("k_FB_NEWSFEED_LOGIN_Heading"), reward) : ScriptLocalization.Get ("k_FB_NEWSFEED_LOGIN_Heading");
				facebookFeed.text = text;
				facebookFeed.subtext = ScriptLocalization.Get ("k_FB_NEWSFEED_LOGIN_Description");
				facebookFeed.tag = "facebook_login";
				facebookFeed.showtimer = false;
			}
		} else {
			if (facebookFeed != null) {
				offerfeeds.Remove (facebookFeed);
				feeds.Remove (facebookFeed);
				facebookFeed = null;
			}
		}
	}

	/// <summary>
	/// With native likes enabled, a valid login goes on to the like check, and without one a login
	/// is started first. Otherwise following is trusted on click, and the reward is paid after
	/// opening the page.
	/// </summary>
	private void ProcessFaceBookFeed(string tag)
	{
		if (tag == "facebook_follow_us") {
			bool enableFBLike = PluginsManager.GetVariableValue ("ENABLE_NATIVE_FACEBOOK_LIKE") == "1";
			if (enableFBLike) {
				if (AsyncGameManager.GetInstance.IsUserFBVaild) {
					StartCoroutine (DelayedCheckFacebookLike ());
				} else {
					AsyncGameManager.GetInstance.FacebookLogin ();
				}
			} else {
				int reward = Utility.ParseStrToInt (PluginsManager.GetVariableValue ("FACEBOOK_FOLLOWUS_REWARD"), 0);
				// Stored before opening the page so CheckAndAddFaceBookFeed does not recreate the
				// follow banner.
				PlayerPrefs.SetInt ("FACEBOOK_FOLLOW_US", 1);
				if (reward > 0) {
					StartCoroutine (DelayedGiveFacebookFollowReward (reward));
				}
				Application.OpenURL (ScriptLocalization.Get ("k_FB_FOLLOW_US_LINK"));
				if (facebookFeed != null) {
					offerfeeds.Remove (facebookFeed);
					feeds.Remove (facebookFeed);
					facebookFeed = null;
					PanelMenuHome.OnFeedRefreshEvent (offerfeeds, true);
				}
			}
		} else if(tag == "facebook_login") {
			AsyncGameManager.GetInstance.FacebookLogin ();
		}
	}

	/// <summary>
	/// Waits a second, then grants the currency reward, shows the popup, saves and logs the reward.
	/// </summary>
	IEnumerator DelayedGiveFacebookFollowReward(int reward)
	{
		yield return new WaitForSeconds (1f);

		List<RewardItem> goldReward = new List<RewardItem> ();
		goldReward.Add (new RewardItem (eItemCategory.CURRENCY, 0, 0, reward));

		//close the coin fly
		if (PanelMenuPlayer.OnToggleTallyEvent != null) {
			PanelMenuPlayer.OnToggleTallyEvent (false);
		}
		RewardAnalyser.ProcessRewardList (goldReward, 1f, "REWARD_FACEBOOK");
		PanelPopupItemReward popupReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward> ("PanelPopupItemReward");
		popupReward.ShowPopup (ScriptLocalization.Get ("k_FACEBOOK_FOLLOWUS_REWARD"), goldReward);

		GameManager.Instance.MySaveData.Save (true, false);
		RGA.OnLoginReward ("FB_Folow", reward);
	}

	/// <summary>
	/// Shows the connecting panel and opens the like page, then waits five seconds before asking
	/// whether the like happened.
	/// </summary>
	IEnumerator DelayedCheckFacebookLike()
	{
		if (PanelConnecting.OnDisplayConnectEvent != null) {
			PanelConnecting.OnDisplayConnectEvent (ScriptLocalization.Get ("k_CONNECT_MISC"));
		}
		FacebookController.Instance.GoToFacebookLike ();
		yield return new WaitForSeconds (5f);
		Debug.LogError ("CheckUserLikes........");
		FacebookController.Instance.CheckUserLikes ();
		// Polls once per frame until the like check reports it is finished.
		do {
			yield return 0;
		} while (FacebookController.Instance.checkingFBLike);
		if(PanelConnecting.OnHideConnectEvent != null) {
			PanelConnecting.OnHideConnectEvent ();
		}

		// The follow flag and banner removal happen only after a confirmed like, even when the
		// configured reward is 0.
		if (FacebookController.Instance.isFBLiked) {
			int reward = Utility.ParseStrToInt (PluginsManager.GetVariableValue ("FACEBOOK_FOLLOWUS_REWARD"), 0);
			if (reward > 0) {
				List<RewardItem> goldReward = new List<RewardItem> ();
				goldReward.Add (new RewardItem (eItemCategory.CURRENCY, 0, 0, reward));

				//close the coin fly
				if (PanelMenuPlayer.OnToggleTallyEvent != null) {
					PanelMenuPlayer.OnToggleTallyEvent (false);
				}
				RewardAnalyser.ProcessRewardList (goldReward, 1f, "REWARD_FACEBOOK");
				PanelPopupItemReward popupReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward> ("PanelPopupItemReward");
				popupReward.ShowPopup (ScriptLocalization.Get ("k_FACEBOOK_FOLLOWUS_REWARD"), goldReward);
				GameManager.Instance.MySaveData.Save (true, false);
				RGA.OnLoginReward ("FB_Folow", reward);
			}

			PlayerPrefs.SetInt ("FACEBOOK_FOLLOW_US", 1);
			if (facebookFeed != null) {
				offerfeeds.Remove (facebookFeed);
				feeds.Remove (facebookFeed);
				facebookFeed = null;
				PanelMenuHome.OnFeedRefreshEvent (offerfeeds, true);
			}
		}
	}

	/// <summary>
	/// The reward is paid once: the flag is set before saving, so later logins skip it. The login
	/// banner is removed on every callback, successful or not.
	/// </summary>
	void OnFBLogin(BriviTec.BriviTecMultiplayer.RG_Login_Type type, string tag, bool success)
	{
		if (!GameManager.Instance.MyPlayerData.m_isFBLoginRewarded && success && type == BriviTec.BriviTecMultiplayer.RG_Login_Type.Facebook) {
			int reward = Utility.ParseStrToInt (PluginsManager.GetVariableValue ("FACEBOOK_LOGIN_REWARD"), 0);
			GameManager.Instance.MyPlayerData.m_isFBLoginRewarded = true;
			if (reward > 0) {
				List<RewardItem> goldReward = new List<RewardItem> ();
				goldReward.Add (new RewardItem (eItemCategory.CURRENCY, 0, 0, reward));
				//close the coin fly
				if (PanelMenuPlayer.OnToggleTallyEvent != null) {
					PanelMenuPlayer.OnToggleTallyEvent (false);
				}
				RewardAnalyser.ProcessRewardList (goldReward, 1f, "REWARD_FACEBOOK");
				PanelPopupItemReward popupReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward> ("PanelPopupItemReward");
				popupReward.ShowPopup (ScriptLocalization.Get ("k_FACEBOOK_LOGIN_REWARD"), goldReward);
			}
			GameManager.Instance.MySaveData.Save (true, false);
			// Logged even when the reward is 0.
			RGA.OnLoginReward ("FB_Banner", reward);
		}
		if (facebookFeed != null && facebookFeed.tag == "facebook_login") {
			offerfeeds.Remove (facebookFeed);
			feeds.Remove (facebookFeed);
			facebookFeed = null;
			PanelMenuHome.OnFeedRefreshEvent (offerfeeds, true);
		}

		if (success) {
			FacebookController.Instance.LogCompletedRegistrationEvent (RGA.GetCurrentScreen(false));
		}
	}

	/// <summary>
	/// Works on the list passed in. League feeds whose InitFromLeague returns false or throws are
	/// collected first and removed after the pass, so the list is not changed while ForEach walks
	/// it.
	/// </summary>
	public void InitFromEvents(List<UIFeed> feeds)
	{
		var completed = new List<UIFeed> ();
		feeds.ForEach (f =>
		{
			bool isLeagueChecked = false;
			try
			{
				if (f.leagueID.isNotEmpty ()) {
					isLeagueChecked = true;
					if (!f.InitFromLeague (out isLeagueChecked)) {
						completed.Add (f);
					}
				}
			} catch {
				completed.Add (f);
			}


		});
		completed.ForEach (f =>
		{
			feeds.Remove (f);

		});
	}

	/// <summary>
	/// A null feed is ignored.
	/// </summary>
	public void OnFeedClick(UIFeed feed)
	{
		if(feed.isNull())
		{
			return;
		}
		_temp = feed;
		ProcessFeed (feed);
    }

	/// <summary>
	/// Order of precedence: URL first, then social tags, then screen navigation, and a direct
	/// purchase only when navigate is NONE and a packname exists.
	/// </summary>
	private void ProcessFeed(UIFeed feed)
	{
		if (feed.url.isNotEmpty()) {
			Application.OpenURL (feed.url);
		} else if (!string.IsNullOrEmpty (feed.tag) && feed.tag.Contains ("facebook")) {
			ProcessFaceBookFeed (feed.tag);
		} else {
			if (feed.navigate != UIFeedNavigation.NONE) {
				GotoScreen (feed);
			} else if (feed.packname.isNotEmpty()) {
				BuyProduct (feed.packname, "BANNER_OFFER");
			}
		}
		// Runs after whichever action was taken.
		CheckAndRemoveOneTime (feed);
	}

	/// <summary>
	/// One-time feeds leave both lists and their NewsFeed is flagged not to show; the catch covers
	/// feeds without a newFeed.
	/// </summary>
	private void CheckAndRemoveOneTime(UIFeed feed)
	{
		if (feed.isNotNull () && feed.onetime) {
			this.feeds.Remove (feed);
			this.offerfeeds.Remove(feed);
			try
			{
				feed.newFeed.SetCanShowFlag(false);
			}
			catch
			{

			}

			PanelMenuHome.OnFeedRefreshEvent (offerfeeds, false);
		}
	}

	/// <summary>
	/// A packname that matches a store item tags its payload with the banner source and makes it a
	/// deep link, using the item's SubType1 as the index; otherwise index stays -1.
	/// </summary>
	public void GotoScreen(UIFeed feed)
	{
		int index = -1;
		bool isdeeplink= false;
		StoreDataItem targetItem = null;
		if (!string.IsNullOrEmpty (feed.packname)) {
			targetItem = GameManager.Instance.MyStoreDataManager.SearchStoreDataItem (feed.packname);
			if (targetItem != null) {
				targetItem.m_devPayload = "BANNER_OFFER;newsfeed";
				index = targetItem.SubType1;
				isdeeplink = true;
			}
		}
		switch (feed.navigate) {
		case UIFeedNavigation.ALLIANCE_MODE:
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.ALLIANCE);
			break;
		case UIFeedNavigation.PVP_MODE:
			UIManager.OnMenuUITransitionEvent (UIManager.MenuState.VERSUS);
			break;
		case UIFeedNavigation.SUPERSTARS:
			UIManager.OnMenuUITransitionEvent (UIManager.MenuState.SQUAD);
			break;
		case UIFeedNavigation.LOOT_CASES:
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.LOOT);
			PanelMenuLoot.OnLootSubStateChangeEvent (eLootState.GACHA, true);
			break;
		case UIFeedNavigation.STORE:
			PanelMenuStore.OnStoreCategoryNavigationEvent (eItemCategory.ITEM_BUNDLE, index, true, isdeeplink);
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.SOCIAL :
			UIManager.OnMenuUITransitionEvent (UIManager.MenuState.SOCIAL);
			break;
		case UIFeedNavigation.SETTINGS :
			UIManager.OnMenuUITransitionEvent (UIManager.MenuState.SETTINGS);
			break;
		case UIFeedNavigation.STORY :
			UIManager.OnMenuUITransitionEvent (UIManager.MenuState.STORY);
			break;
		case UIFeedNavigation.EVENTS:
			UIManager.OnMenuUITransitionEvent(UIManager.MenuState.EVENTS);
			break;
		case UIFeedNavigation.LOOT_STASH:
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.LOOT);
			PanelMenuLoot.OnLootSubStateChangeEvent (eLootState.STASH, true);
			break;
		case UIFeedNavigation.LOOT_ITEMS:
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.LOOT);
			PanelMenuLoot.OnLootSubStateChangeEvent (eLootState.INVENTORY, true);
			break;
		case UIFeedNavigation.STORE_BOOST:
			PanelMenuStore.OnStoreCategoryNavigationEvent (eItemCategory.BOOSTS, index, true, isdeeplink);
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.STORE_ENERGY:
			PanelMenuStore.OnStoreCategoryNavigationEvent (eItemCategory.ENERGY_REFILLS, index, true, isdeeplink);
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.STORE_GOLD:
			if (targetItem != null) {
				PanelMenuStore.OnStoreProductNavigationEvent (feed.packname, true, isdeeplink);
			} else {
				PanelMenuStore.OnStoreCategoryNavigationEvent (eItemCategory.CURRENCY, 0, true, isdeeplink);
			}
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.STORE_HEAL:
			PanelMenuStore.OnStoreCategoryNavigationEvent (eItemCategory.HEAL_REVIVE_KIT, 1, true, false);
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.STORE_LOOTCASES:
			if (targetItem != null) {
				PanelMenuStore.OnStoreProductNavigationEvent (feed.packname, true, isdeeplink);
			} else {
				PanelMenuStore.OnStoreCategoryNavigationEvent (eItemCategory.GACHA, -1, true, false);
			}
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.STORE_OFFERS:
			if (targetItem != null) {
				PanelMenuStore.OnStoreProductNavigationEvent (feed.packname, true, isdeeplink);
			} else {
				PanelMenuStore.OnStoreSubNavigationEvent (GameManager.Instance.MyStoreDataManager.GetStoreSectionOffer (), eStoreDisplay.IAP, true);
			}
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.STORE_REVIVE:
			// Without a matched item, the team and revive cases fall back to fixed indices.
			PanelMenuStore.OnStoreCategoryNavigationEvent (eItemCategory.HEAL_REVIVE_KIT, (index==-1?4:index), true, isdeeplink);
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.STORE_REVIVE_TEAM:
			PanelMenuStore.OnStoreCategoryNavigationEvent (eItemCategory.HEAL_REVIVE_KIT, (index==-1?12:index), true, isdeeplink);
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.STORE_HEAL_TEAM:
			PanelMenuStore.OnStoreCategoryNavigationEvent (eItemCategory.HEAL_REVIVE_KIT, (index==-1?8:index), true, isdeeplink);
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.STORE_FEATURED:
			PanelMenuStore.OnStoreSubNavigationEvent (0, eStoreDisplay.NONE, true);
			UIManager.OnMenuUITransitionEvent.Invoke(UIManager.MenuState.STORE);
			break;
		case UIFeedNavigation.GET_MORE_GAMES:
			// The popup opens only when the more-games list is not empty; analytics is skipped
			// when blocked.
			if (GameManager.Instance.moreGamesFeeds != null && GameManager.Instance.moreGamesFeeds.Count > 0) {
				PanelPopupMoreGames popupMenu = PopupManager.GetInstance.ActivatePopUp<PanelPopupMoreGames> ("PanelPopupMoreGames");
				popupMenu.ShowPopup (GameManager.Instance.moreGamesFeeds);
				if (!RGA.BlockAllRGA) {
					ZalreLiaManager.SendAnalyticsEvent ("More_Games", string.Empty);
				}
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Uses GetStoreDataItem, unlike GotoScreen's SearchStoreDataItem. The payload becomes fromTab
	/// plus ";newsfeed", for example "BANNER_OFFER;newsfeed".
	/// </summary>
	public void BuyProduct(string productId, string fromTab)
	{
		StoreDataItem targetItem = GameManager.Instance.MyStoreDataManager.GetStoreDataItem (productId);
		if (targetItem != null) {
			targetItem.m_devPayload = fromTab + ";newsfeed";
			PanelMenuStore.OnStoreAttemptInfoEvent (targetItem, true, string.Empty);
		}
	}

	/// <summary>
	/// Only references are cleared; no Texture is destroyed here.
	/// PluginsManager.DestroyNewsFeedListImages runs separately in OnDestroy.
	/// </summary>
	private void DestroyFeedTexture(List<UIFeed> _feeds)
	{
		for (int i = 0; i < _feeds.Count; i++) {
			if (_feeds [i].banner != null) {
				_feeds [i].banner = null;
			}
			if (_feeds [i].thumbnail != null) {
				_feeds [i].thumbnail = null;
			}
			if (_feeds [i].preview != null) {
				_feeds [i].preview = null;
			}
			_feeds [i].newFeed = null;
		}
		_feeds.Clear ();
		_feeds = null;
	}
}
