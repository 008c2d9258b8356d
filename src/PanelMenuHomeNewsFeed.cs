/*
 * Runs a carousel of news banners with dot markers. InitFeed must run first: it creates INIT_NEWS
 * pooled news objects under gridNews and INIT_MARKER markers, the scene's spriteMarker plus
 * clones. LoadFeed then fills one news object per feed, growing the pool if needed, hides the
 * rest, shows one marker per feed when there are at least two, and selects a banner. SetNews and
 * NextNews move the selection, dimming the old marker and banner and highlighting the new ones.
 * m_TrackingCount counts each selection of a banner whose feed id matches GameManager's tracked
 * id.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelMenuHomeNewsFeed : MonoBehaviour
{
	// ------------------------------------------------------------------------
	// VARIABLES
	// ------------------------------------------------------------------------
	private const int INIT_NEWS = 10;
	private const int INIT_MARKER = 10;
	private const float TIME_TRANSITION = 0.25f;
	
	public UIGrid gridNews;
	public UIGrid gridMarkers;
	
	public UISprite spriteMarker;
	
	/// <summary>
	/// Selected banner; -1 means none. It starts at 0, the default for an int.
	/// </summary>
	private int newsIndex;
	private int newsMax;
	
	private List<PanelMenuHomeNewsObject> newsObjects;
	private List<UISprite> markerObjects;

	public int m_TrackingCount;

	// ------------------------------------------------------------------------
	// MUTATORS
	// ------------------------------------------------------------------------
	public int Index { get { return newsIndex; } }
	
	// ------------------------------------------------------------------------
	// FUNCTIONS
	// ------------------------------------------------------------------------
	public void InitFeed()
	{
		InitNews();
		InitMarkers();
	}

	public void LoadFeed(List<UIFeed> feeds)
	{
		LoadNews(feeds);
		LoadMarkers(feeds.Count);
		if (newsMax > 0)
		{
			// Keeps the previous selection if it still fits, e.g. index 4 after a reload with 3
			// feeds falls back to 0.
			if (newsIndex < 0 || newsIndex > (feeds.Count - 1))
			{
				SetNews(0, true);
			}
			else
			{
				SetNews(newsIndex, true);
			}
		}
		else
		{
			// With no feeds, -1 deselects the old banner and selects nothing.
			SetNews(-1, true);
		}
	}
		
	// ------------------------------------------------------------------------
	// NEWS
	// ------------------------------------------------------------------------
	private void InitNews()
	{
		// If the prefab fails to load, this logs an error and returns, leaving newsObjects unset.
		GameObject resource = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuHomeNewsObject", typeof(GameObject)) as GameObject;
		if (resource == null)
		{
			Debug.LogError("No PanelMenuHomeNewsObject!");
			return;
		}

		newsObjects = new List<PanelMenuHomeNewsObject>();
		for (int i = 0; i < INIT_NEWS; i++)
		{
			GameObject copy = NGUITools.AddChild(gridNews.gameObject, resource) as GameObject;
			copy.name = (i < INIT_NEWS ? "0" + i : i.ToString()) + "_Enemy";
			
			PanelMenuHomeNewsObject panelMenuHomeAnnouncementObject = copy.GetComponent<PanelMenuHomeNewsObject>();
			panelMenuHomeAnnouncementObject.DisableNews();
			newsObjects.Add(panelMenuHomeAnnouncementObject);
		}
	}
	
	private void LoadNews(List<UIFeed> feeds)
	{
		// Get NEWS
		int index = 0;
		PanelMenuHomeNewsObject panelMenuHomeNewsObject = null;
		// newsMax follows the feed count, not the pool size, so it bounds NextNews wrapping.
		newsMax = feeds.Count;
		for (int i = 0; i < newsMax; i++)
		{
			panelMenuHomeNewsObject = GetNewsObject(index);
			if (panelMenuHomeNewsObject != null)
			{
				panelMenuHomeNewsObject.EnableNews(feeds[i]);
			}
			index++;
		}		
		
		// Disable NEWS
		for (int i = index; i < newsObjects.Count; i++)
		{
			// Pooled objects past the feed count are hidden and unbound, e.g. 3 feeds with 10
			// pooled hides 3 to 9.
			newsObjects[i].DisableNews();
		}	
	}
	
	public void SetNews(int index, bool instant)
	{
		// Instant changes use zero-second tweens.
		float tweenTime = instant == true ? 0f : TIME_TRANSITION;
		if (newsIndex > -1)
		{
			// The old marker returns to the unselected look (half alpha, 0.6 scale) and its banner
			// fades out.
			TweenAlpha.Begin(markerObjects[newsIndex].cachedGameObject, tweenTime, 0.5f, 0f);
			TweenScale.Begin(markerObjects[newsIndex].cachedGameObject, tweenTime, Vector3.one * 0.6f);
			newsObjects[newsIndex].ToggleNews(false, instant);
		}
		
		newsIndex = index;
		if (newsIndex > -1)
		{
			TweenAlpha.Begin(markerObjects[newsIndex].cachedGameObject, tweenTime, 1f, 0f);
			TweenScale.Begin(markerObjects[newsIndex].cachedGameObject, tweenTime, Vector3.one);
			newsObjects[newsIndex].ToggleNews(true, instant);

			// GetFeedId returns a sentinel when the feed has no newFeed, so only feeds with a
			// newFeed can match.
			if (newsObjects[newsIndex].GetFeedId() == GameManager.Instance.m_trackNewsFeedID)
				m_TrackingCount++;
		}
	}
	
	public void NextNews(int dir)
	{
		// Wraps both ways, e.g. with newsMax 3, index 0 and dir -1 gives 2, and index 2 and dir 1
		// gives 0.
		int index = newsIndex + dir;
		if (index < 0)
			index = (newsMax - 1);
		else if (index >= newsMax)
			index = 0;
		SetNews(index, false);
	}
	
	/// <summary>
	/// Forward-only variant that always steps by one.
	/// </summary>
	private void NextNews()
	{
		int index = newsIndex + 1;
		if (index >= newsMax)
			index = 0;
		SetNews(index, false);
	}
	
	private PanelMenuHomeNewsObject GetNewsObject(int index)
	{
		// Returns the pooled object or creates and appends a new one; LoadNews asks for indices in
		// order, so a new object's index matches its list position.
		if (newsObjects.Count > index)
		{
			return newsObjects[index];
		}
		else
		{
			Object resource = Resources.Load<GameObject>("Prefabs/UI/Menu/PanelMenuHomeNewsObject");
			GameObject copy = NGUITools.AddChild(gridNews.gameObject, (GameObject)resource) as GameObject;
			copy.name = "News_" + (index < INIT_NEWS ? "0" + index : index.ToString()); ;

			PanelMenuHomeNewsObject newsObject = copy.GetComponent<PanelMenuHomeNewsObject>();
			newsObjects.Add(newsObject);

			return newsObject;
		}
	}
	
	// ------------------------------------------------------------------------
	// MARKERS
	// ------------------------------------------------------------------------
	private void InitMarkers()
	{
		// One fewer clone is made because spriteMarker itself is the first marker.
		int max = INIT_MARKER - 1;
		GameObject spriteMarkerGameObject = spriteMarker.cachedGameObject;
		
		GameObject copy;
		UISprite copySprite = null;
		markerObjects = new List<UISprite>();
		markerObjects.Add(spriteMarker);

		for (int i = 0; i < max; i++)
		{
			copy = NGUITools.AddChild(gridMarkers.gameObject, spriteMarkerGameObject) as GameObject;
			copySprite = copy.GetComponent<UISprite>();
			// Clones start dimmed, shrunk and hidden, matching the unselected look SetNews uses.
			copySprite.alpha = 0.5f;
			copySprite.cachedTransform.localScale = Vector3.one * 0.6f;
			copySprite.cachedGameObject.SetActive(false);
			markerObjects.Add(copySprite);
		}
	}
	
	private void LoadMarkers(int count)
	{
		// One or no feed shows no markers.
		if (count > 1)
		{
			// The pool grows to fit the feed, then only the first count markers are shown.
			while (markerObjects.Count < count)
			{
				// Passing the current Count makes GetMarkerObject create and append a clone, so
				// each pass grows the list by one.
				UISprite addedSprite = GetMarkerObject(markerObjects.Count);
				addedSprite.alpha = 0.5f;
				addedSprite.cachedTransform.localScale = Vector3.one * 0.6f;
			}
			for (int i = 0; i < markerObjects.Count; i++)
			{
				markerObjects[i].cachedGameObject.SetActive(i < count);
			}
			// Repositioning after the toggles packs the visible markers together.
			gridMarkers.Reposition();
		}
		else
		{
			for (int i = 0; i < markerObjects.Count; i++)
			{
				markerObjects[i].cachedGameObject.SetActive(false);
			}
		}

	}
	
	private UISprite GetMarkerObject(int index)
	{
		if (markerObjects.Count > index)
		{
			return markerObjects[index];
		}
		else
		{
			GameObject resource = spriteMarker.cachedGameObject;
			GameObject copy = NGUITools.AddChild(gridMarkers.gameObject, resource) as GameObject;
			copy.name = "Marker_" + (index < INIT_NEWS ? "0" + index : index.ToString());
			
			UISprite copySprite = copy.GetComponent<UISprite>();
			markerObjects.Add(copySprite);
			return copySprite;
		}
	}
}
