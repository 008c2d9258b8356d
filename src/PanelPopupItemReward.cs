/*
 * Shows a popup of reward tiles that pop in one by one, then fly to the matching menu counters
 * when the player closes it. Each ShowPopup overload builds a list of ItemInfo and hands it to
 * LoadItems, which fills at most five grid rows and removes those entries from the shared itemInfo
 * list. The intro runs in DelayedLoadItems, and the first close press only skips it through
 * ForceLoadItems. A later close press runs DelayedClaimItems, which sends each shown tile off
 * through DelayedClaimItem. If itemInfo still holds entries, it loads the next page; otherwise it
 * closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Script that controls the logic for the Item Reward Ui
/// </summary>
public class PanelPopupItemReward : PopUpBase
{
	#region Protected Var
	/// <summary>
	/// Set once the intro coroutine has run, so OnEnableRewards only replays the intro for items
	/// that were loaded while the popup was inactive.
	/// </summary>
	protected bool stateInit;
	/// <summary>
	/// True while the claim sequence runs; OnButton_Close ignores presses until DelayedLoadItems or
	/// ForceLoadItems clears it.
	/// </summary>
	protected bool stateClaim;
	/// <summary>
	/// Whether navigation was already showing when the popup opened, so the claim sequence only
	/// shows and hides it when it was hidden.
	/// </summary>
	protected bool navActive;

	/// <summary>
	/// Number of tiles filled by the last LoadItems call; the intro and claim loops run over this
	/// many entries, not over itemObjects.Count.
	/// </summary>
	protected int itemCount;
	/// <summary>
	/// Entries still waiting for a later page; it is the same list object passed to LoadItems, so
	/// that list is emptied as pages are shown.
	/// </summary>
	protected List<ItemInfo> itemInfo;
	/// <summary>
	/// Tile pool that grows as needed and is reused on each page; tiles past the current page are
	/// disabled, not destroyed.
	/// </summary>
	protected List<PanelMenuItemObject> itemObjects;
	#endregion

	#region Variables
	/// <summary>
	/// Height removed from each overlay sprite when the page fits on one grid row.
	/// </summary>
	private const float OFFSET_SMALL = 192f;
	private const float TIME_TWEEN = 0.25f;
	
	/// <summary>
	/// True until the intro finishes or is skipped; while true, a close press skips the intro
	/// rather than claiming.
	/// </summary>
	protected bool stateAnim = true;

	public UISprite spriteBackground;
	public UISprite spriteNPC;
	public UIWidget widgetContent;
	public GameObject objTitle;
	public UILabel labelTitle;
	public UISprite[] spriteOverlayBkg;
	public UISprite[] spriteOverlay;
	
	public UIPanel panelItems;
	public UIGrid gridItems;
	public UIWidget widgetDrag;
	
	public UIPanel panelClaim;
	public UILabel labelClose;

	public GameObject objTime;
	public UILabel labelCollectionTime;

	[Header("VFX")]
	public ParticleSpawnner vfxClaim;
	#endregion

	#region Functions
	/// <summary>
	/// Entries that ItemInfo.Equals matches are merged: currency and XP add to Value, other items
	/// to Quantity. For example, two matching non-currency entries of 3 and 5 give one tile, with 5
	/// added to the Quantity of the entry built from the first.
	/// </summary>
	public void ShowPopup(string title, List<GachaItem> items)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
		labelTitle.text = title;
		objTime.SetActive (false);

		ItemInfo info = null;
		List<ItemInfo> list = new List<ItemInfo>();
		for (var i = 0; i < items.Count; i++)
		{
			info = list.Find(x => x.Equals(items[i]));
			if (info != null)
			{
				if (info.Item == eItemCategory.CURRENCY || info.Item == eItemCategory.XP)
				{
					info.Value += items[i].Quantity;
				}
				else
				{
					info.Quantity += items[i].Quantity;
				}
			}
			else
			{
				list.Add(new ItemInfo(items[i]));
			}
		}

		navActive = UIManager.Instance.NavigationActive;
		LoadItems(list, true);
	}
	public void ShowPopup(string title, List<RewardItem> items)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
		labelTitle.text = title;
		objTime.SetActive (false);

		ItemInfo info = null;
		List<ItemInfo> list = new List<ItemInfo>();
		for (var i = 0; i < items.Count; i++)
		{
			info = list.Find(x => x.Equals(items[i]));
			if (info != null)
			{
				if (info.Item == eItemCategory.CURRENCY || info.Item == eItemCategory.XP)
				{
					info.Value += items[i].Quantity;
				}
				else
				{
					info.Quantity += items[i].Quantity;
				}
			}
			else
			{
				list.Add(new ItemInfo(items[i]));
			}
		}

		navActive = UIManager.Instance.NavigationActive;
		LoadItems(list, true);
	}
	/// <summary>
	/// The list is used as given, with no merging, and LoadItems removes nulls and shown entries
	/// from this same list.
	/// </summary>
	public void ShowPopup(string title, List<ItemInfo> items)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
		labelTitle.text = title;
		objTime.SetActive (false);

		navActive = UIManager.Instance.NavigationActive;
		LoadItems(items, true);
	}

	/// <summary>
	/// Bundles are expanded into their item list, and each quantity is multiplied by count; for
	/// example, a bundle entry of 2 bought 3 times shows 6.
	/// </summary>
	public void ShowPopup(string title, StoreDataItem storeItem, int count)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
		labelTitle.text = title;
		objTime.SetActive (false);

		List<ItemInfo> list = new List<ItemInfo>();
		ItemInfo info = null;
	
		if (storeItem.ItemCat == eItemCategory.ITEM_BUNDLE) {
			List<GachaItem> bundleInfo = GameManager.Instance.MyWareHouse.BundleCollection.GetBundlePack ((eBundleCollectionType)storeItem.SubType1).GetBundleItemList ();
			for (int i = 0; i < bundleInfo.Count; i++) {
				info = new ItemInfo (bundleInfo [i]);
				info.Quantity *= count;
				list.Add (info);
			}
		} else {
			info = new ItemInfo (storeItem, true);
			info.Quantity *= count;
			list.Add (info);
		}

		navActive = UIManager.Instance.NavigationActive;
		LoadItems(list, true);
	}

	public void SetTimeInfo(string text)
	{
		objTime.SetActive (true);
		labelCollectionTime.text = text;
	}

	/// <summary>
	/// Nulls are removed first, so TOTAL and the sort only see real entries.
	/// </summary>
	protected virtual void LoadItems(List<ItemInfo> items, bool sort)
	{
		GameObject objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		PanelMenuItemObject itemObjPanel = null;

		for (var i = items.Count - 1; i >= 0; i--)
		{
			if (items[i] == null)
			{
				items.RemoveAt(i);
			}
		}

		// Caps a page at five grid rows; with maxPerLine 4, 30 items show 20 now and leave 10 for
		// the next page.
		var TOTAL = Mathf.Min(gridItems.maxPerLine * 5, items.Count);
		itemCount = 0;

		if (spriteNPC != null)
		{
			spriteNPC.enabled = !UIManager.LowWidth;
		}

		if (sort)
		{
			items.Sort((x, y) => x.Compare(y));
		}
		itemInfo = items;

		if (itemObjects == null)
		{
			itemObjects = new List<PanelMenuItemObject>();
		}
		else
		{
			// Only a reused pool has a scroll offset left from the last page that needs clearing.
			panelItems.GetComponent<UIScrollView>().ResetPosition();
		}

		for (var i = 0; i < TOTAL; i++)
		{
			if (i < itemObjects.Count)
			{
				//Reuse
				itemObjPanel = itemObjects[i];
				itemObjPanel.transform.parent = gridItems.transform;
				// Zero-length tweens snap a reused tile back after it was flown away and shrunk by
				// the claim animation.
				TweenPosition.Begin(itemObjPanel.gameObject, 0f, Vector3.zero);
				TweenScale.Begin(itemObjPanel.gameObject, 0f, Vector3.one);
				TweenAlpha.Begin(itemObjPanel.gameObject, 0f, 0f);

				NGUITools.MarkParentAsChanged(itemObjPanel.gameObject);
			}
			else
			{
				//New
				GameObject obj = NGUITools.AddChild(gridItems.gameObject, objPrefab);
				obj.name = itemCount.ToString("00") + "_Reward";
				itemObjPanel = obj.GetComponent<PanelMenuItemObject>();
				itemObjPanel.InitItem(false);
				itemObjects.Add(itemObjPanel);
			}

			itemObjPanel.EnableItem(items[i]);
			// Tiles start invisible and unclickable; DelayedLoadItems fades them in and turns
			// their colliders on.
			itemObjPanel.GetComponent<UIWidget>().alpha = 0f;
			itemObjPanel.GetComponent<Collider>().enabled = false;
			itemCount++;
		}

		// Hides pooled tiles left over from a bigger earlier page.
		for (var i = TOTAL; i < itemObjects.Count; i++)
		{
			itemObjects[i].DisableItem();
		}
		//Remove the items attached to the panel
		itemInfo.RemoveRange(0, itemCount);

		Vector3 pos = Vector3.zero;
		// Two rows or fewer fit without scrolling, so the grid is centred and the scroll bar
		// hidden.
		if (TOTAL <= gridItems.maxPerLine * 2)
		{
			pos = gridItems.transform.localPosition;
			pos.x = 0f;
			pos.y = 0f;

			gridItems.pivot = UIWidget.Pivot.Center;
			gridItems.transform.localPosition = pos;

			panelItems.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Center;
			panelItems.GetComponent<UIScrollView>().verticalScrollBar.gameObject.SetActive(false);
		}

		// A single row also moves the title down 96 and shortens each overlay by OFFSET_SMALL.
		if (TOTAL <= gridItems.maxPerLine)
		{
			pos = objTitle.transform.localPosition;
			pos.y -= 96f;
			objTitle.transform.localPosition = pos;

			foreach (UISprite sl in spriteOverlayBkg)
			{
				sl.height -= (int)OFFSET_SMALL;
			}

			foreach (UISprite s in spriteOverlay)
			{
				s.height -= (int)OFFSET_SMALL;
			}
		}

		//Refresh the panel
		panelItems.GetComponent<UIScrollView>().ResetPosition();
		// The clip rect follows the first overlay's size, so overlay edits above must come before
		// this.
		panelItems.SetRect(0f, 0f, spriteOverlay[0].width, spriteOverlay[0].height);
		panelItems.GetComponent<UIScrollView>().UpdateScrollbars();

		widgetDrag.height = spriteOverlay[0].height;
		widgetDrag.UpdateAnchors();

		gridItems.enabled = true;
		gridItems.Reposition();
		panelItems.GetComponent<UIScrollView>().ResetPosition();

		// Stops any intro or claim coroutine still running; when called from DelayedClaimItems
		// this also ends that coroutine.
		StopAllCoroutines();
		// Coroutines cannot start on an inactive object, so in that case the intro waits for
		// OnEnable.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(DelayedLoadItems());
		}
	}

	private void OnEnable()
	{
		OnEnableRewards();
	}

	protected virtual void OnEnableRewards()
	{
		// Only replays when LoadItems has filled tiles but the intro never ran.
		if (!stateInit && itemObjects != null)
		{
			StopAllCoroutines();
			StartCoroutine(DelayedLoadItems());
		}
	}

	protected virtual IEnumerator DelayedLoadItems()
	{
		stateInit = true;

		// Starts one tile every 0.075s; with 8 tiles the last starts at 0.525s and input turns on
		// at about 0.725s.
		for (var i = 0; i < itemCount; i++)
		{
			StartCoroutine("DelayedLoadItem", itemObjects[i].gameObject);
			yield return new WaitForSeconds(0.075f);
		}

		yield return new WaitForSeconds(0.125f);

		// Colliders turn on only after the last tile has started its pop.
		for (var i = 0; i < itemCount; i++)
		{
			itemObjects[i].GetComponent<Collider>().enabled = true;
		}

		labelClose.enabled = true;
		widgetDrag.GetComponent<Collider>().enabled = true;
		stateAnim = false;
		stateClaim = false;

		yield break;
	}

	protected IEnumerator DelayedLoadItem(GameObject obj)
	{
		// Pops from 0.2 scale up to 1.2 over 0.125s and then back to 1, while alpha fades in over
		// TIME_TWEEN.
		obj.transform.localScale = Vector3.one * 0.2f;
		TweenScale.Begin(obj, 0.125f, Vector3.one * 1.2f);
		TweenAlpha.Begin(obj, TIME_TWEEN, 1f);
		yield return new WaitForSeconds(0.125f);
		TweenScale.Begin(obj, 0.125f, Vector3.one);
	}

	/// <summary>
	/// Shows every pooled tile at once, at full scale and alpha, with its collider on, and clears
	/// the same flags DelayedLoadItems would have.
	/// </summary>
	protected virtual void ForceLoadItems(bool closeText)
	{
		StopAllCoroutines();

		GameObject obj = null;
		for (var i = 0; i < itemObjects.Count; i++)
		{
			obj = itemObjects[i].gameObject;
			obj.GetComponent<Collider>().enabled = true;
			TweenScale.Begin(obj, 0f, Vector3.one);
			TweenAlpha.Begin(obj, 0f, 1f);
		}

		if (closeText)
		{
			labelClose.enabled = true;
		}
		widgetDrag.GetComponent<Collider>().enabled = true;
		stateAnim = false;
		stateClaim = false;
	}

	protected IEnumerator DelayedClaimItems()
	{
		// Copied before the loop, because LoadItems at the end resets itemCount.
		int max = itemCount;
		widgetDrag.GetComponent<Collider>().enabled = false;

		stateClaim = true;
		labelClose.enabled = false;
		if (!navActive)
		{
			// Shows navigation so the squad, loot and currency targets the tiles fly to are on
			// screen.
			UIManager.Instance.ToggleNavigation(true, true);
		}
		TweenAlpha.Begin(spriteBackground.cachedGameObject, 0.5f, 0f);
		if (spriteNPC != null)
		{
			TweenAlpha.Begin(spriteNPC.cachedGameObject, TIME_TWEEN, 0f);
		}

		for (var i = 0; i < itemObjects.Count; i++)
		{
			itemObjects[i].GetComponent<Collider>().enabled = false;
		}

		for (var i = 0; i < max; i++)
		{
			// True when i % maxPerLine is 0, which is the first tile of each row; with 4 per line
			// it fires at 0, 4 and 8, so each row is scrolled back into view.
			if (((i % gridItems.maxPerLine) * 2) == 0)
			{
				panelItems.GetComponent<UIScrollView>().ResetPosition();
			}
			StartCoroutine("DelayedClaimItem", itemObjects[i]);
			yield return new WaitForSeconds(0.125f);
		}
		panelItems.GetComponent<UIScrollView>().ResetPosition();

		// Entries left over from LoadItems mean another page, so the backdrop returns and the next
		// tiles load instead of closing.
		if (itemInfo != null && itemInfo.Count > 0)
		{
			// Lets the last tiles land before LoadItems stops their claim coroutines.
			yield return new WaitForSeconds(TIME_TWEEN);
			TweenAlpha.Begin(spriteBackground.cachedGameObject, TIME_TWEEN, 1f);
			widgetContent.GetComponent<TweenScale>().ResetToBeginning();
			widgetContent.GetComponent<TweenScale>().PlayForward();
			if (spriteNPC != null)
			{
				TweenAlpha.Begin(spriteNPC.cachedGameObject, TIME_TWEEN, 1f);
			}
			LoadItems(itemInfo, true);
		}
		else
		{
			// Last page: fade out, put navigation back the way it was, then raise the tally event
			// and close.
			TweenAlpha.Begin(widgetContent.cachedGameObject, TIME_TWEEN, 0f);
			yield return new WaitForSeconds(0.5f);
			if (!navActive)
			{
				UIManager.Instance.ToggleNavigation(false, false);
				yield return new WaitForSeconds(TIME_TWEEN);
			}
			PanelMenuPlayer.OnToggleTallyEvent.Invoke(true);
			base.OnButton_Close();
		}

		yield break;
	}

	private IEnumerator DelayedClaimItem(PanelMenuItemObject itemObj)
	{
		var panelNavigation = FindObjectOfType<PanelMenuNavigation>();
		var panelPlayer = FindObjectOfType<PanelMenuPlayer>();
		// Without both menu panels there is no target, so the tile is left where it is.
		if (panelNavigation == null || panelPlayer == null)
		{
			yield break;
		}

		Vector3 targetPos = Vector3.zero;
		// Moves the tile under panelClaim so it leaves the scroll panel's clip while it flies.
		itemObj.transform.parent = panelClaim.cachedTransform;
		NGUITools.MarkParentAsChanged(itemObj.gameObject);

		switch (itemObj.Info.Item)
		{
			case eItemCategory.CHARACTERS:
				targetPos = panelNavigation.GetNavigationObject(PanelMenuNavigation.NavigationState.SQUAD).transform.position;
				break;
			case eItemCategory.CURRENCY:
				UISprite currency;
				// A Subtype1 of 1 flies to the soft currency sprite, and any other value flies to
				// the hard currency sprite.
				if (itemObj.Info.Subtype1 == 1)
				{
					currency = panelPlayer.spriteCurrencySoft;
				}
				else
				{
					currency = panelPlayer.spriteCurrencyHard;
				}
				targetPos = currency.transform.position;
				break;
			case eItemCategory.XP:
				targetPos = panelPlayer.barExperience.transform.position;
				break;
			default:
				targetPos = panelNavigation.GetNavigationObject(PanelMenuNavigation.NavigationState.LOOT).transform.position;
				break;
		}

		// The last argument makes the target a world position, because targetPos comes from other
		// panels' transforms.
		TweenPosition.Begin(itemObj.gameObject, TIME_TWEEN, targetPos, true).method = UITweener.Method.EaseIn;
		TweenScale.Begin(itemObj.gameObject, TIME_TWEEN, Vector3.one * 0.1f).method = UITweener.Method.EaseIn;

		yield return new WaitForSeconds(TIME_TWEEN);

		//Play a fancy effect
		vfxClaim.PlayParticle(targetPos);
		if (AudioManager.Instance != null) {AudioManager.Instance.PlayAudio(eAudioSource.UI, "Upgrade_Level");}

		// After the tile lands, the matching player counter is told to animate, and currency
		// passes its Value along; character and default items raise no event.
		switch (itemObj.Info.Item)
		{
			case eItemCategory.CHARACTERS:
				//No need to animate unlock, done that already
				break;
			case eItemCategory.CURRENCY:
				if (itemObj.Info.Subtype1 == 1)
				{
					PanelMenuPlayer.OnSoftCurrencyToggleEvent.Invoke(true, true, itemObj.Info.Value);
				}
				else
				{
					PanelMenuPlayer.OnHardCurrencyToggleEvent.Invoke(true, true, itemObj.Info.Value);
				}
				break;
			case eItemCategory.XP:
				PanelMenuPlayer.OnExperienceToggleEvent.Invoke(true, true);
				break;
		}

		itemObj.DisableItem();

		yield break;
	}

	protected override void OnButton_Close()
	{
		// The first press during the intro only finishes it; the claim needs a further press.
		if (this.stateAnim)
		{
			ForceLoadItems(true);
		}
		else
		{
			if (stateClaim)
			{
				return;
			}
			StartCoroutine(DelayedClaimItems());
		}
	}
	#endregion
}
