/*
 * Offers a set of reward items for gold at a reduced price. ShowPopup stores the offer and mode in
 * static fields, resets the UI, builds one covered slot per reward and lays out the purchase
 * button. It then starts DelayedLoadItems, which reveals the slots, counts the price down from
 * base to total, and unlocks the buttons and badge. The static offer stays set after this instance
 * goes away, so Valid and the parameterless ShowPopup can bring it back. Closing, escape or a
 * finished purchase clear it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using I2.Loc;
using BriviTec;

public class PanelPopupUpgradeOffer : PopUpBase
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

	/// <summary>
	/// Static so a pending offer outlives this popup instance; it is reset to null and NONE on
	/// close, escape and purchase result.
	/// </summary>
	private static UpgradeOfferItem	_offer; 
	private static eGameMode 		_offerMode;

	private List<RewardItem> 			_items;
	private NorneRex.CurrencyAmount 		_cost;
	private List<PanelPopupTitleOfferItemObject> itemObjects;

	private string SPRITE_NPC_INIT 	= "dortedex_Boss_Serious";
	private string SPRITE_NPC_OFFER = "dortedex_Boss_Talking";

	private string KEY_DEAL_1 		= "k_POP_TITLE_OFFER_DEAL_1";
	private string KEY_DEAL_2 		= "k_POP_TITLE_OFFER_DEAL_2";
	private string KEY_DEAL_3 		= "k_POP_TITLE_OFFER_DEAL_3";

	#region PROPERTIES
	public static UpgradeOfferItem Offer
	{
		get { return _offer; }
	}

	public static eGameMode Mode
	{
		get { return _offerMode; }
	}

	/// <summary>
	/// True only when an offer is stored for exactly this mode and PopupManager reports no popup
	/// active.
	/// </summary>
	public static bool Valid(eGameMode mode)
	{
		if(_offerMode != mode)
			return false;

		if(_offer == null)
			return false;

		if(PopupManager.GetInstance.PopupActive == true)
			return false;
		
		return true;
	}
	#endregion

	/// <summary>
	/// Re-shows the stored offer with instant true, which skips every paced wait; _offer must
	/// already be set, as Valid checks.
	/// </summary>
	public void ShowPopup()
	{
		ShowPopup(_offer, _offerMode, true);
	}
	
	public void ShowPopup(UpgradeOfferItem offer, eGameMode mode, bool instant)
	{
		// INIT
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

		_offer 								= offer;
		_offerMode							= mode;

		_items 								= _offer.RewardsItemList;
		// The purchase always charges gold, at CostTotal, the price the countdown ends on.
		_cost 								= new NorneRex.CurrencyAmount(NorneRex.eCurrency.Gold, offer.CostTotal);

		spriteCostSlash.enabled 			= !GameManager.Instance.MyStoreDataManager.m_DisableSlashedPricing;

		// Back, close and purchase controls stay locked until DelayedLoadItems reaches its button
		// step.
		restrictBackbutton 					= true;
		buttonClose.SetActive(false);
		objButtons.SetActive(false);

		labelInfo.text 						= string.Empty;
		spriteNPC.spriteName 				= SPRITE_NPC_INIT;

		// Rewinding the badge tweens lets the PlayForward calls at the end of the sequence replay
		// from the start.
		objBadge.GetComponent<TweenAlpha>().ResetToBeginning();
		objBadge.GetComponent<TweenScale>().ResetToBeginning();

		// LOAD CONTENTS
		LoadItems(instant);
		LoadCost();
	}

	#region ITEMS
	private void LoadItems(bool instant)
	{
		int l 							= _items.Count;
		GameObject item;

		GameObject prefabItem			= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupTitleOfferObject");
		GameObject prefabItemObj		= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");

		PanelPopupTitleOfferItemObject itemObj	= null;
		ItemInfo itemInfo				= null;

		itemObjects 					= new List<PanelPopupTitleOfferItemObject>();

		// INIT ITEMS
		for(int i=0; i<l; i++)
		{
			// Null rewards are skipped, but RewardTiers is still read at index i, so each tier
			// stays paired with its own reward.
			if(_items[i] == null)
				continue;

			itemInfo					= new ItemInfo(_items[i]);

			item 						= NGUITools.AddChild(gridItems.gameObject, prefabItem);
			itemObj 					= item.GetComponent<PanelPopupTitleOfferItemObject>();
			// The menu item is created under the slot's objItem, and InitItem fills it and covers
			// it.
			itemObj.InitItem(_offer.RewardTiers[i], NGUITools.AddChild(itemObj.objItem, prefabItemObj).GetComponent<PanelMenuItemObject>(), itemInfo);
			// Colliders stay off during the reveal so items can't be tapped; the last step of
			// DelayedLoadItems turns them back on.
			itemObj.Item.GetComponent<Collider>().enabled = false;
			itemObjects.Add(itemObj);
		}

		gridItems.Reposition();

		// ANIMATE
		StopAllCoroutines();
		// Stopping first keeps an earlier sequence from animating the same widgets when ShowPopup
		// is called again.
		StartCoroutine("DelayedLoadItems", instant);
	}

	/// <summary>
	/// With instant false, each step is paced with waits, sounds and particles. With instant true,
	/// the same end state comes from zero-length tweens. Only the 0.1 second wait before the badge
	/// sound applies in both modes.
	/// </summary>
	private IEnumerator DelayedLoadItems(bool instant)
	{
		int l 		= itemObjects.Count;

		// DELAY
		if(instant == false)
		{
			// Shown only during the paced reveal; the badge step replaces it with a random
			// description.
			labelInfo.text = ScriptLocalization.Get("k_POP_TITLE_OFFER_DESC_INIT");
			yield return new WaitForSeconds(1f);
		}

		for(int i=0; i<l; i++)
		{
			// TOGGLE
			itemObjects[i].ToggleItem();
			
			if(instant == false)
			{
				// SOUND, VFX
				AudioManager.Instance.PlayAudio(eAudioSource.UI, "Upgrade_Level");
				vfxReveal.PlayParticle(itemObjects[i].transform.position);
				
				yield return new WaitForSeconds(0.5f);
			}
		}

		if(instant == false)
			yield return new WaitForSeconds(0.5f);

		// LOAD COSTS
		labelCostInit.text				= labelCostDiscount.text = _offer.CostBase.ToString();

		// Both rows hold the same text, so they share one layout. For example, a label 40 wide
		// plus an icon 30 wide at scale 1 plus 10 gives w = 80, putting the label at +40 and the
		// icon at -40.
		float w 						= labelCostInit.printedSize.x + spriteCostInit.width * spriteCostInit.cachedTransform.parent.localScale.x + 10f;

		labelCostInit.cachedTransform.localPosition 				= labelCostDiscount.cachedTransform.localPosition 				= new Vector3(w / 2f, 0);
		spriteCostInit.cachedTransform.parent.localPosition	= spriteCostDiscount.cachedTransform.parent.localPosition	= new Vector3(-w / 2f, 0);

		// DELAY
		if(instant == false)
		{
			// UPDATE INIT COST, VFX, SOUND
			vfxCost.PlayParticle(objCostInit.transform.position);
			TweenAlpha.Begin(widgetCostInit.cachedGameObject, 0, 1, 0);

			yield return new WaitForSeconds(0.5f);
		}

		// FADE TO FINAL COST
		TweenPosition.Begin(objCostInit, 				instant ? 0 : 0.5f, new Vector3(-160f, 0)).method = UITweener.Method.EaseInOut;
		TweenAlpha.Begin(widgetCostDiscount.cachedGameObject, 	instant ? 0 : 0.25f, 1, 0).method = UITweener.Method.EaseInOut;
		TweenAlpha.Begin(widgetCostInit.cachedGameObject, 		instant ? 0 : 0.25f, 0.25f, 0);
		TweenAlpha.Begin(spriteCostSlash.cachedGameObject, 		instant ? 0 : 0.25f, 1, 0);
		TweenAlpha.Begin(spriteCostArrow.cachedGameObject, 		instant ? 0 : 0.5f, 1, 0);

		if(instant == false)
		{
			// VFX
			yield return new WaitForSeconds(0.5f);
			vfxCost.PlayParticle(widgetCostDiscount.cachedTransform.position);
		}
		
		// ANIMATE COSTS
		int currentCost					= _offer.CostBase;
		int finalCost					= _offer.CostTotal;

		float currentValue 				= currentCost;
		// Spreading the difference over one second makes the count take about a second. Base 1000
		// and total 600 give -400 per second, roughly 6.7 per frame at 60 fps.
		float changePerSecond 			= (finalCost - currentCost) / 1f;

		// Counts only when the total is below the base; otherwise the final text is set directly
		// below.
		if(instant == false && currentCost > finalCost)
		{
			// SOUND
			AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Numbers", true);

			while(currentCost > finalCost)
			{
				currentValue 			= currentValue + changePerSecond * Time.deltaTime;
				// Clamping with Max keeps an overshoot in the last frame from showing a value
				// below finalCost, and it also ends the loop.
				currentCost 			= Mathf.Max(finalCost, Mathf.FloorToInt(currentValue));
				labelCostDiscount.text 	= currentCost.ToString();
				yield return 0;
			}

			AudioManager.Instance.FadeAudio(eAudioSource.UI_STATE, 0.25f);
		}

		// Set in every case, so instant or no-discount runs still end on the exact total.
		labelCostDiscount.text			= finalCost.ToString();

		// DELAY
		if(instant == false)
			yield return new WaitForSeconds(0.5f);

		// LOAD NPC
		spriteNPC.spriteName			= SPRITE_NPC_OFFER;
		spriteNPC.MakePixelPerfect();

		int currentCoins	= (int)GameManager.Instance.MyPlayerData.MyWallet.Gold;

		// LOAD BUTTONS
		buttonCost.SetActive(_offer.CostTotal <= currentCoins);
		buttonStore.SetActive(_offer.CostTotal > currentCoins);
		objButtons.SetActive(true);

		buttonClose.SetActive(true);
		restrictBackbutton 				= false;

		// LOAD BADGE
		int totalTierPoints				= 0;
		// The badge level comes from the sum of all tiers, including those whose reward was null.
		// For example, tiers 1, 1, 0 sum to 2, which selects deal 2 at scale 0.9.
		for(int i=0; i<_offer.RewardTiers.Count; i++)
			totalTierPoints				+= _offer.RewardTiers[i];

		string keyDeal					= KEY_DEAL_1;
		// Random.Range with int bounds excludes the upper one, so the key ends in 1, 2 or 3.
		string keyInfo					= string.Format("k_POP_TITLE_OFFER_DESC_{0}", Random.Range(1, 4));
		float scaleBadge				= 0.8f;

		if(totalTierPoints >= 3)
		{
			keyDeal						= KEY_DEAL_3;
			scaleBadge					= 1;
		}
		else if(totalTierPoints >= 2)
		{
			keyDeal						= KEY_DEAL_2;
			scaleBadge					= 0.9f;
		}
		
		// PLAY BADGE ANIM
		objBadge.GetComponent<TweenScale>().to 		= Vector3.one * scaleBadge;
		
		// The target scale is set before playing, so the badge grows to its tier's size.
		objBadge.GetComponent<TweenAlpha>().PlayForward();
		objBadge.GetComponent<TweenScale>().PlayForward();

		labelBadge.text 				= ScriptLocalization.Get(keyDeal);
		labelInfo.text 					= ScriptLocalization.Get(keyInfo);

		// DELAY
		yield return new WaitForSeconds(0.1f);

		// SOUND, VFX
		AudioManager.Instance.PlayAudio(eAudioSource.UI, "Badge_Unlock");

		// COLLIDERS
		for(int i=0; i<itemObjects.Count; i++)
			itemObjects[i].Item.GetComponent<Collider>().enabled = true;
	}
	#endregion

	#region COST
	/// <summary>
	/// Lays out the purchase button. w is the text width plus a fixed 64, with the icon placed at
	/// -w/2 and the label at +w/2.
	/// </summary>
	private void LoadCost()
	{
		labelCost.text					= _cost.Amount.ToString();

		float w 						= labelCost.printedSize.x + 64f;
		spriteCost.cachedTransform.parent.localPosition = new Vector3(-w / 2f, 0);
		labelCost.cachedTransform.localPosition 		= new Vector3(w / 2f, 0);
	}
	#endregion

	public override void EscapeKeyHandler()
	{
		// Clearing the static offer makes Valid return false afterward.
		_offer							= null;
		_offerMode 						= eGameMode.NONE;
		
		base.EscapeKeyHandler();
	}

	protected override void OnButton_Close()
	{
		// Same reset as escape before the base close behaviour.
		_offer 							= null;
		_offerMode 						= eGameMode.NONE;

		base.OnButton_Close();
	}

	#region BUTTONS
	private void OnButton_Purchase()
	{		
		// Ignored while the popup is in transition; the wallet reports the outcome through
		// OnAttemptPurchase.
		if(InTransition)
			return;

		GameManager.Instance.MyPlayerData.MyWallet.UseCurrencies(_cost.Currency, (int)_cost.Amount, "UpgradeOffer", 1, OnAttemptPurchase);
	}
	#endregion

	private void OnAttemptPurchase(bool success)
	{
		// On success, rewards are processed, each one is logged to analytics, the game is saved,
		// and the reward popup is shown. On failure, the attempt is logged and the popup closes.
		if(success == true)
		{
			// ADD DEAL REWARDS
			RewardAnalyser.ProcessRewardList(_offer.RewardsItemList, 1f, "UpgradeOffer");

			foreach(RewardItem item in _offer.RewardsItemList)
			{
				ItemInfo reward 	= new ItemInfo(item);

				// Currency rewards report their Value as the amount; other rewards report their
				// Quantity.
				RGA.On_BundleItemPurchased(RGA.GetCurrentScreen(false), string.Empty, "Successful",
				                           new GachaItem(reward.Item, reward.Subtype1, reward.Subtype2, reward.Item == eItemCategory.CURRENCY ? reward.Value : reward.Quantity),
				                           null, string.Empty, string.Empty, "Upgrade_Offer_On_Loss", string.Empty, string.Empty);
			}

			RGA.On_UpgradeItemPurchased("Successful", true, _cost);
			GameManager.Instance.MySaveData.Save(false, false);

			// SHOW PANEL
			PanelPopupItemReward popup 	= PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);
			// _items is the same list taken from the offer when the popup was shown.
			popup.ShowPopup(ScriptLocalization.Get("k_POP_TITLE_OFFER_REWARDS"), _items);
			OnButton_Right();
		}
		else
		{
			RGA.On_UpgradeItemPurchased("UnSuccessful", false, default(NorneRex.CurrencyAmount));

			OnButton_Close();
		}
		
		// Clearing here also covers the success path, which leaves through OnButton_Right, not the
		// overridden OnButton_Close.
		_offer								= null;
		_offerMode							= eGameMode.NONE;
	}
}
