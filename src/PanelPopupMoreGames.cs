/*
 * Shows a swipeable carousel of feed banners, with one page marker per feed and previous/next
 * arrows. LoadContents names each item by its index. OnCenterCallbackEvent reads that name back
 * when UICenterOnChild centers an item, then updates index, the marker highlights and the arrows.
 * The buttons move by centering the neighbouring entry of listGO.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupMoreGames : PopUpBase
{
    public UILabel labelTitle;

	public UIScrollView scrollView;
	public UIGrid grid;

	[Header("Contents")]
	public UIGrid gridContentMarkers;
	public UIWidget widgetContentPrev;
	public UIWidget widgetContentNext;
	private List<UISprite> _contentMarkers;
	private List<UIFeed> m_feeds;

    private int index;

    private List<GameObject> listGO = new List<GameObject>();
    
    void OnEnable()
    {
        grid.GetComponent<UICenterOnChild>().onCenter = OnCenterCallbackEvent;
    }

    protected virtual void RefreshPopup()
    {
        
    }

    public void ShowPopup(List<UIFeed> feeds)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

		m_feeds = feeds;
		LoadContents(feeds);
		ToggleNavigation();
	}

	protected virtual void LoadContents(List<UIFeed> feeds)
	{       
        GameObject objItem = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupMoreGamesObject");
        PanelPopupMoreGamesObject panelObj = null;

        listGO.Clear();

		for(int count = 0;count < feeds.Count;count++) {
			panelObj = NGUITools.AddChild(grid.gameObject,objItem).GetComponent<PanelPopupMoreGamesObject>();
			panelObj.name = count.ToString();
			panelObj.EnableItem(feeds[count]);
            listGO.Add(panelObj.gameObject);
		}
		grid.Reposition();
		scrollView.ResetPosition();


		_contentMarkers = new List<UISprite>();
		// The first marker reuses the marker grid's existing child. Every further one is cloned
		// from it and dimmed to 0.25 alpha.
		objItem = gridContentMarkers.transform.GetChild(0).gameObject;
		for(int count = 0;count < feeds.Count; count++){
			if(count == 0){
				_contentMarkers.Add(objItem.GetComponent<UISprite>());
				continue;
			}

			GameObject obj = NGUITools.AddChild(gridContentMarkers.gameObject, objItem);
			_contentMarkers.Add(obj.GetComponent<UISprite>());
			_contentMarkers[count].alpha = 0.25f;
		}

		gridContentMarkers.Reposition();
	}

	private void OnCenterCallbackEvent(GameObject centerGO) {
		int center = Utility.ParseStrToInt(centerGO.name, 0);
		// Brightens the new center's marker and dims the one it replaces.
		if(index != center){
			_contentMarkers[center].alpha = 1f;
			_contentMarkers[index].alpha = 0.25f;
			index = center;
			ToggleNavigation();
		}
	}

	private void ToggleNavigation(){
		// With three feeds, index 0 hides Prev, index 2 hides Next, and index 1 shows both.
		widgetContentPrev.cachedGameObject.SetActive(index > 0);
		widgetContentNext.cachedGameObject.SetActive(index < (m_feeds.Count-1));
	}
#region BUTTON EVENTS

	private void OnButton_GameClick() {
	}

	private void OnButton_Prev() {
		if(index - 1 >= 0){
			grid.GetComponent<UICenterOnChild>().CenterOn(listGO[index -1].transform);
		}
	}

	private void OnButton_Next() {
		if(index + 1 <= listGO.Count - 1){
			grid.GetComponent<UICenterOnChild>().CenterOn(listGO[index +1].transform);
		}
	}
		
#endregion
	
}
