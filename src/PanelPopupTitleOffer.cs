/*
 * Runs a gold-priced offer popup. ShowPopup stores the offer, builds its gold cost, blocks the
 * back button, hides the close and buy buttons, creates one item object per non-null reward and
 * starts DelayedLoadItems. That coroutine reveals the items one by one, slides the base price
 * aside and counts it down to the discounted total. It then shows the buttons, picks a badge from
 * the sum of reward tiers and turns the item colliders back on. With instant set, the staged waits
 * are skipped and the price tweens run with zero duration. Purchasing goes through the wallet,
 * with OnAttemptPurchase as the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using UnityEngine;
using NorneRex;

public class PanelPopupTitleOffer : PopUpBase
{
	[Header("Base")]
	public GameObject buttonClose;

	public UIGrid gridItems;

	public ParticleSpawnner vfxReveal;

	public UILabel labelInfo;

	public UISprite spriteNPC;

	[Header("Badge")]
	public GameObject objBadge;

	public UILabel labelBadge;

	[Header("Discount")]
	public ParticleSpawnner vfxCost;

	public GameObject objCostInit;

	public UIWidget widgetCostInit;

	public UILabel labelCostInit;

	public UISprite spriteCostInit;

	public UISprite spriteCostSlash;

	public UISprite spriteCostArrow;

	public UIWidget widgetCostDiscount;

	public UILabel labelCostDiscount;

	public UISprite spriteCostDiscount;

	[Header("Buttons")]
	public GameObject objButtons;

	public GameObject buttonCost;

	public UILabel labelCost;

	public UISprite spriteCost;

	public GameObject buttonStore;

	private string SPRITE_NPC_INIT = "dortedex_Chairman_Serious";

	private string SPRITE_NPC_OFFER = "dortedex_Chairman_Talking";

	/// <summary>
	/// Badge text keys for the three deal levels, chosen from the total of the offer's reward
	/// tiers.
	/// </summary>
	private string KEY_DEAL_1 = "k_POP_TITLE_OFFER_DEAL_1";

	private string KEY_DEAL_2 = "k_POP_TITLE_OFFER_DEAL_2";

	private string KEY_DEAL_3 = "k_POP_TITLE_OFFER_DEAL_3";

	/// <summary>
	/// State set in ShowPopup and read later by the reveal coroutine, the cost layout and the
	/// purchase callback.
	/// </summary>
	private TitleMatchOfferItem _offer;

	private List<RewardItem> _items;

	private CurrencyAmount _cost;

	private List<PanelPopupTitleOfferItemObject> itemObjects;

	public void ShowPopup(TitleMatchOfferItem offer, bool instant)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
		_offer = offer;
		_items = _offer.RewardsItemList;
		_cost = new CurrencyAmount(eCurrency.Gold, offer.CostTotal);
		spriteCostSlash.enabled = !GameManager.Instance.MyStoreDataManager.m_DisableSlashedPricing;
		// The back button stays blocked until DelayedLoadItems finishes and releases it.
		restrictBackbutton = true;
		buttonClose.SetActive(false);
		objButtons.SetActive(false);
		labelInfo.text = string.Empty;
		spriteNPC.spriteName = SPRITE_NPC_INIT;
		// The badge tweens are rewound here so they can play forward again once the offer has been
		// revealed.
		objBadge.GetComponent<TweenAlpha>().ResetToBeginning();
		objBadge.GetComponent<TweenScale>().ResetToBeginning();
		LoadItems(instant);
		LoadCost();
	}

	private void LoadItems(bool instant)
	{
		int num = _items.Count;
		GameObject original = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupTitleOfferObject");
		GameObject original2 = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		itemObjects = new List<PanelPopupTitleOfferItemObject>();
		for (int i = 0; i < num; i++)
		{
			// Null rewards are skipped, but RewardTiers is still indexed by the same i, so each
			// tier pairs with its reward's position in the list rather than with itemObjects.
			if (_items[i] == null)
			{
				continue;
			}
			ItemInfo itemInfo = new ItemInfo(_items[i]);
			PanelPopupTitleOfferItemObject component = NGUITools.AddChild(gridItems.gameObject, original).GetComponent<PanelPopupTitleOfferItemObject>();
			component.InitItem(_offer.RewardTiers[i], NGUITools.AddChild(component.objItem, original2).GetComponent<PanelMenuItemObject>(), itemInfo);
			// Item colliders stay off until the end of DelayedLoadItems.
			component.Item.GetComponent<Collider>().enabled = false;
			itemObjects.Add(component);
		}
		gridItems.Reposition();
		// Stops any reveal still running from an earlier ShowPopup before the new one starts.
		StopAllCoroutines();
		StartCoroutine("DelayedLoadItems", instant);
	}

	private IEnumerator DelayedLoadItems(bool instant)
	{
		int count = itemObjects.Count;
		if (!instant)
		{
			labelInfo.text = ScriptLocalization.Get("k_POP_TITLE_OFFER_DESC_INIT");
			yield return new WaitForSeconds(1f);
		}
		for (int j = 0; j < count; j++)
		{
			itemObjects[j].ToggleItem();
			if (!instant)
			{
				AudioManager.Instance.PlayAudio(eAudioSource.UI, "Upgrade_Level");
				vfxReveal.PlayParticle(itemObjects[j].transform.position);
				yield return new WaitForSeconds(0.5f);
			}
		}
		if (!instant)
		{
			yield return new WaitForSeconds(0.5f);
		}
		labelCostInit.text = (labelCostDiscount.text = _offer.CostBase.ToString());
		// The width is the label's printed width, plus 10, plus the currency icon width scaled by
		// its parent's x scale. The label and icon sit at +width/2 and -width/2, for example 50 +
		// 10 + 40 = 100, giving 50 and -50.
		float width = labelCostInit.printedSize.x + 10f + (float)spriteCostInit.width * spriteCostInit.cachedTransform.parent.localScale.x;
		labelCostInit.cachedTransform.localPosition = (labelCostDiscount.cachedTransform.localPosition = new Vector3(width / 2f, 0f));
		spriteCostInit.cachedTransform.parent.localPosition = (spriteCostDiscount.cachedTransform.parent.localPosition = new Vector3((0f - width) / 2f, 0f));
		if (!instant)
		{
			vfxCost.PlayParticle(objCostInit.transform.position);
			TweenAlpha.Begin(widgetCostInit.cachedGameObject, 0f, 1f);
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			// Instant mode jumps to the end state of the discount animation: the base price sits
			// at x -160 faded to 0.25, and the discounted price, slash and arrow are fully
			// visible.
			TweenPosition.Begin(objCostInit, 0f, new Vector3(-160f, 0f)).method = UITweener.Method.EaseInOut;
			TweenAlpha.Begin(widgetCostDiscount.cachedGameObject, 0f, 1f).method = UITweener.Method.EaseInOut;
			TweenAlpha.Begin(widgetCostInit.cachedGameObject, 0f, 0.25f);
			TweenAlpha.Begin(spriteCostSlash.cachedGameObject, 0f, 1f);
			TweenAlpha.Begin(spriteCostArrow.cachedGameObject, 0f, 1f);
		}
		if (!instant)
		{
			TweenPosition.Begin(objCostInit, 0.5f, new Vector3(-160f, 0f)).method = UITweener.Method.EaseInOut;
			TweenAlpha.Begin(widgetCostDiscount.cachedGameObject, 0.25f, 1f, 0f).method = UITweener.Method.EaseInOut;
			TweenAlpha.Begin(widgetCostInit.cachedGameObject, 0.25f, 0.25f, 0f);
			TweenAlpha.Begin(spriteCostSlash.cachedGameObject, 0.25f, 1f);
			TweenAlpha.Begin(spriteCostArrow.cachedGameObject, 0.5f, 1f);
			yield return new WaitForSeconds(0.5f);
			vfxCost.PlayParticle(widgetCostDiscount.cachedTransform.position);
		}
		int value2 = _offer.CostBase;
		int costTotal = _offer.CostTotal;
		float value3 = value2;
		// The rate is the whole difference per second, so the countdown lasts about one second
		// whatever its size. For example, a base of 1000 and a total of 600 give -400 per second,
		// about 6.7 per frame at 60 fps. Mathf.Max stops the count exactly on the total, which
		// ends the loop.
		float num = (float)(costTotal - value2) / 1f;
		if (!instant && value2 > costTotal)
		{
			AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Numbers", true);
			while (value2 > costTotal)
			{
				value3 += num * Time.deltaTime;
				value2 = Mathf.Max(costTotal, Mathf.FloorToInt(value3));
				labelCostDiscount.text = value2.ToString();
				yield return 0;
			}
			AudioManager.Instance.FadeAudio(eAudioSource.UI_STATE, 0.25f);
		}
		labelCostDiscount.text = costTotal.ToString();
		if (!instant)
		{
			yield return new WaitForSeconds(0.5f);
		}
		spriteNPC.spriteName = SPRITE_NPC_OFFER;
		spriteNPC.MakePixelPerfect();
		// The player's soft currency is compared with the offer total to show either the buy
		// button or the store button.
		int value4 = (int)(long)GameManager.Instance.MyPlayerData.MyWallet.SoftCurrency;
		buttonCost.SetActive(_offer.CostTotal <= value4);
		buttonStore.SetActive(_offer.CostTotal > value4);
		objButtons.SetActive(true);
		buttonClose.SetActive(true);
		restrictBackbutton = false;
		// A reward tier sum of 8 or more gives deal 3 at badge scale 1, a sum of 4 to 7 gives deal
		// 2 at 0.9, and anything lower gives deal 1 at 0.8. The info text picks description 1, 2
		// or 3 at random, because the integer Random.Range excludes its upper bound.
		int num2 = 0;
		for (int k = 0; k < _offer.RewardTiers.Count; k++)
		{
			num2 += _offer.RewardTiers[k];
		}
		string text = KEY_DEAL_1;
		string text2 = $"k_POP_TITLE_OFFER_DESC_{UnityEngine.Random.Range(1, 4)}";
		float to = 0.8f;
		if (num2 >= 8)
		{
			text = KEY_DEAL_3;
			to = 1f;
		}
		else if (num2 >= 4)
		{
			text = KEY_DEAL_2;
			to = 0.9f;
		}
		objBadge.GetComponent<TweenScale>().to = Vector3.one * to;
		objBadge.GetComponent<TweenAlpha>().PlayForward();
		objBadge.GetComponent<TweenScale>().PlayForward();
		labelBadge.text = ScriptLocalization.Get(text);
		labelInfo.text = ScriptLocalization.Get(text2);
		yield return new WaitForSeconds(0.1f);
		AudioManager.Instance.PlayAudio(eAudioSource.UI, "Badge_Unlock");
		for (int l = 0; l < itemObjects.Count; l++)
		{
			itemObjects[l].Item.GetComponent<Collider>().enabled = true;
		}
	}

	private void LoadCost()
	{
		// Centres the cost label and currency icon the same way as the coroutine does, using a
		// fixed 64 for the icon and gap.
		labelCost.text = _cost.Amount.ToString();
		float num = labelCost.printedSize.x + 64f;
		spriteCost.cachedTransform.parent.localPosition = new Vector3((0f - num) / 2f, 0f);
		labelCost.cachedTransform.localPosition = new Vector3(num / 2f, 0f);
	}

	private void OnButton_Purchase()
	{
		// Taps are ignored while the popup is in transition.
		if (!InTransition)
		{
			GameManager.Instance.MyPlayerData.MyWallet.AttemptTransaction(_cost.Currency, (int)_cost.Amount, "TitleOffer", 1, OnAttemptPurchase);
		}
	}

	private void OnAttemptPurchase(bool success)
	{
		if (success)
		{
			// On success the offer is marked purchased, its rewards are processed and each item is
			// logged, using Value for currency and Quantity for other items. The game is then
			// saved and the reward popup is shown before this popup leaves through OnButton_Right.
			_offer.isPurchased = true;
			RewardAnalyser.ProcessRewardList(_offer.RewardsItemList, 1f, "TitleOffer");
			foreach (RewardItem rewards in _offer.RewardsItemList)
			{
				ItemInfo itemInfo = new ItemInfo(rewards);
				RGA.On_BundleItemPurchased(RGA.GetCurrentScreen(), string.Empty, "Successful", new GachaItem(itemInfo.Item, itemInfo.Subtype1, itemInfo.Subtype2, (itemInfo.Item != eItemCategory.CURRENCY) ? itemInfo.Quantity : itemInfo.Value), null, string.Empty, string.Empty, "Title_Match_Offer", string.Empty, string.Empty);
			}
			RGA.On_TitleItemPurchased("Successful", true, _cost);
			GameManager.Instance.MySaveData.Save();
			PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>().ShowPopup(ScriptLocalization.Get("k_POP_TITLE_OFFER_REWARDS"), _items);
			OnButton_Right();
		}
		else
		{
			// A failed transaction is logged with a default amount and the popup closes.
			RGA.On_TitleItemPurchased("UnSuccessful", false, default(NorneRex.dm));
			OnButton_Close();
		}
	}
}
