/*
 * Shows one news banner: EnableNews binds a feed, sets the texture, title and subtitle, and may
 * start a coroutine that refreshes the timer label every half second while the feed has time.
 * ToggleNews fades the whole banner in or out, and DisableNews unbinds and deactivates it. Taps
 * send the feed, and swipes send the reversed direction, to PanelMenuHome's events.
 */
using UnityEngine;
using System.Collections;
using System.Extension;

public class PanelMenuHomeNewsObject : MonoBehaviour
{
	public UITexture texture;
	public UIWidget widgetInfo;
	public UILabel labelTitle;
	public UILabel labelSubtitle;
	public UIWidget widgetTimer;
	public UILabel labelTimer;
	public UISprite spriteTimer;
	public UISprite spriteDetails;

	private UIFeed _feed;

	public void EnableNews(UIFeed feed)
	{
		_feed = feed;
		
		Utility.TextureRemove(texture);
		// The banner image of newFeed is used when present; otherwise the feed's own banner.
		texture.mainTexture = (feed.newFeed != null) ? feed.newFeed.GetBannerImage() : feed.banner;

		if (feed.hasDetails)
		{
			labelTitle.text = feed.text;

			if (I2.Loc.LocalizationManager.IsRight2Left)
			{
				// In right-to-left languages the subtitle is limited to one line.
				labelSubtitle.maxLineCount = 1;
			}

			labelSubtitle.text = feed.subtext;

			widgetInfo.alpha = 1;
		}
		else
		{
			widgetInfo.alpha = 0;
		}

		if (feed.hasTime)
		{
			widgetTimer.alpha = feed.hasTime ? 1 : 0;
		}
		
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		// Unity cannot start a coroutine on an object inactive in the hierarchy, so the countdown
		// starts only when active; otherwise the timer is hidden.
		if (feed.hasTime && gameObject.activeInHierarchy)
		{
			StartCoroutine("DelayedUpdateNews");
		}
		else
		{
			widgetTimer.alpha = 0f;
		}
		
		// The banner starts transparent; the feed's SetNews fades in the selected one.
		ToggleNews(false, true);
	}

	void OnEnable()
	{
		// Re-enabling with a bound feed restarts the countdown, which stopped when the object was
		// disabled.
		if (_feed.isNotNull())
		{
			StopCoroutine("DelayedUpdateNews");
			StartCoroutine("DelayedUpdateNews");
		}
		else
		{
			widgetTimer.alpha = 0f;
		}
	}

	/// <summary>
	/// Gets the feed identifier.
	/// </summary>
	/// <returns>The feed identifier.</returns>
	public int GetFeedId()
	{
		if(_feed.newFeed == null)
		{
			// Sentinel id returned when the feed has no newFeed.
			return -99999;
		}
		return _feed.newFeed.feedId;
	}

	IEnumerator DelayedUpdateNews()
	{
		widgetTimer.alpha = 1;
		// Refreshes every half second until hasTime is false, then hides the timer after one more
		// half second.
		while (_feed != null && _feed.hasTime)
		{
			widgetTimer.alpha = 1;
			labelTimer.text = _feed.timeLeftTxt;
			yield return new WaitForSeconds(0.5f);
		}
		yield return new WaitForSeconds(0.5f);
		widgetTimer.alpha = 0f;
	}

	public void ToggleNews(bool toggle, bool instant = false)
	{
		TweenAlpha tweener = TweenAlpha.Begin(gameObject, (instant == true ? 0f : 0.25f), (toggle == true ? 1f : 0f), 0f);
	}
	
	public void DisableNews()
	{
		_feed = null;
		if (gameObject.activeSelf)
			gameObject.SetActive(false);
	}

	void OnButton_Select()
	{
		if (_feed == null)
			return;
		PanelMenuHome.OnFeedSelectEvent(_feed);
	}

	void OnSwipe_Next(int dir)
	{
		// The swipe direction is negated before it is passed on.
		PanelMenuHome.OnFeedNextEvent(-dir, false);
	}

	void OnDestroy()
	{
		if (texture != null)
		{
			texture.mainTexture = null;
			texture = null;
		}
	}
}
