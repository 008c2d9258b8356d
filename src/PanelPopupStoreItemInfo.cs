/*
 * Store popups built on NGUI widgets. PanelPopupStoreItemInfo lays one store item over the base
 * item-info popup: purchase limit, cost button, discount or bonus tag, quantity stepper and
 * subscription button states. ShowPopup fills _itemStore, _amountMax and _cost, and SetCost runs
 * before SetDiscount and SetAmount because both read _cost. Two coroutines poll every 0.25
 * seconds; on a timer or subscription change they call ShowPopup again with refresh set, or close
 * the popup. The other classes are a subscription-terms popup opened from the purchase button, a
 * surprise-fight character popup and a synergy list popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using ZalreLia.Billing;
using NorneRex;

public class PanelPopupStoreItemInfo : PanelPopupItemInfo {
	[Header("Texture")]
	public GameObject objTexture;
	public UITexture textureItem;

	[Header("Tag")]
	public GameObject objTag;
	public UISprite spriteTag;
	public UILabel labelTag;
	public UILabel labelTagAlt;

	public GameObject objGOW;

	[Header("Discount")]
	public GameObject objDiscount;
	public UILabel labelDiscount;

	[Header("Amount")]
	public GameObject objAmount;
	public UIWidget widgetAmountSubtract;
	public UIWidget widgetAmountAdd;
	public UILabel labelAmount;

	[Header("Cost")]
	public GameObject objButtons;
	public UILabel labelCost;
	public UISprite spriteCost;
	public UISprite spriteCostBkg;
	public GameObject buttonCost;
	public GameObject buttonIAP;
	public UISprite spriteButtonIAP;
	public UILabel labelIAP;
	public UILabel labelIAPPrice;
	public GameObject buttonFree;
	public UILabel labelUnavailable;

	[Header("Timer")]
	public GameObject objTimer;
	public UILabel labelTimer;

	[Header("NPC")]
	public UISprite spriteNPC;

	/// <summary>
	/// _amount is the quantity chosen with the stepper. _amountMax is its upper bound, and 0 or
	/// less means nothing more can be bought.
	/// </summary>
	private int _amount;
	private int _amountMax;

	protected StoreDataItem _itemStore;
	/// <summary>
	/// Kept from SetCost or ShowPopupOverride. SetAmount and SetDiscount branch on its Type, and
	/// the coroutines pass it back into ShowPopup.
	/// </summary>
	private dm _cost;
	/// <summary>
	/// Set in SetAmount only when IAPManager's status list has the item, so otherwise it keeps its
	/// earlier value. OnButton_Purchase reads it to block or redirect a purchase.
	/// </summary>
	protected RGIAPErrorCodes eSubscriptionCode;

	private const string PATH_STORE = "03_UI_Assets/Textures/Store/{0}";
	private const string PATH_STORE_DEFAULT = "03_UI_Assets/Textures/Store/GOWDefault";

	/// <summary>
	/// Reset to INACTIVE on every InApp SetAmount and changed only for in-house subscriptions. It
	/// gates the timer, the purchase button and DelayedUpdateSubscription.
	/// </summary>
	private eSubscriptionState _subscriptionState;
	private SavedSubscription _subscriptionItem;

	#region OVERRIDE
	/// <summary>
	/// Each coroutine is stopped by name before it is started again, so repeated refreshes never
	/// leave two polling loops on the same popup.
	/// </summary>
	protected override void RefreshPopup() {
		base.RefreshPopup();

		if (_itemStore != null && _itemStore.GetItemTimerValid()) {
			objTimer.SetActive(true);
			StopCoroutine("DelayedUpdateTimer");
			StartCoroutine("DelayedUpdateTimer");
		}
		else {
			objTimer.SetActive(false);
		}

		if (_itemStore != null && _itemStore.m_inhouseSubscription) {
			StopCoroutine("DelayedUpdateSubscription");
			if (gameObject.activeInHierarchy) {
				StartCoroutine("DelayedUpdateSubscription");
			}
		}
	}

	/// <summary>
	/// Store fields are assigned first because SetCost, SetDiscount and SetAmount all read
	/// _itemStore.
	/// </summary>
	public void ShowPopup(StoreDataItem item, dm cost, string title = "", bool refresh = false) {
		_itemStore = item;

		// A limit of -1 means unlimited, capped at 99. Example: limit 5 with 3 bought gives 2;
		// limit 5 with 5 bought gives 0, which takes the sold-out branch below.
		_amountMax = (item.m_PurchaseLimitCount > -1 ? item.m_PurchaseLimitCount - GameManager.Instance.ProgressionData.StoreData.GetPurchaseCount(item.m_ItemID) : 99);

		SetCost(cost);
		SetDiscount();
		objGOW.SetActive(item.m_GOW_IsOfferItem && item.m_GOW_IsOfferItemVisible);

		if (_amountMax > 0) {
			SetAmount(1);
			SetPurchaseable(item.m_bIsPurschaseEnabled);
		}
		else {
			SetAmount(0);
			SetPurchaseable(false);
		}

		// Refresh calls from the coroutines skip the base ShowPopup, so only price, tag, timer and
		// title are rebuilt, not the item visuals.
		if (!refresh) {
			ShowPopup(new ItemInfo(item, true));
		}

		// Only gacha and bundle items swap the item object for a texture. They try the server
		// image first, then a Resources texture named by m_Icon, then the default art (bundles
		// only). With none found, objItem stays visible.
		switch (item.ItemCat) {
		case eItemCategory.GACHA:
		case eItemCategory.ITEM_BUNDLE:
			Texture texture = null;

			if (item.isImageUploadedOnServer()) {
				texture = ZalreLia.Utilities.RGImageUtil.GetImageFromUrl(item.m_Icon);
			}

			if (texture == null && !string.IsNullOrEmpty(item.m_Icon)) {
				texture = Resources.Load<Texture>(string.Format(PATH_STORE, item.m_Icon));
			}

			if (texture == null && item.ItemCat == eItemCategory.ITEM_BUNDLE) {
				texture = Resources.Load<Texture>(PATH_STORE_DEFAULT);
			}
			if (texture != null) {
				Utility.TextureRemove(textureItem);
				textureItem.mainTexture = texture;
				objTexture.SetActive(true);
				// The texture takes objItem's position, which SetCost may already have shifted,
				// before objItem is hidden.
				objTexture.transform.localPosition = objItem.transform.localPosition;
				objItem.SetActive(false);
				texture = null;
			}
			break;
		}

		labelTitle.text = string.IsNullOrEmpty(title) ? PanelMenuStoreItem.GetTitle(item) : title;

		// _subscriptionState was just set by SetAmount, so the countdown is hidden while an
		// in-house subscription is running. Unity cannot start coroutines on an inactive
		// GameObject, hence the activeInHierarchy check.
		if (_itemStore.GetItemTimerValid() && _subscriptionState == eSubscriptionState.INACTIVE) {
			objTimer.SetActive(true);
			StopCoroutine("DelayedUpdateTimer");

			if (gameObject.activeInHierarchy) {
				StartCoroutine("DelayedUpdateTimer");
			}
		}
		else {
			objTimer.SetActive(false);
		}

		if (_itemStore.m_inhouseSubscription) {
			StopCoroutine("DelayedUpdateSubscription");
			if (gameObject.activeInHierarchy) {
				StartCoroutine("DelayedUpdateSubscription");
			}
		}

		// The NPC sprite is dropped on narrow screens.
		spriteNPC.enabled = !UIManager.LowWidth;
	}

	/// <summary>
	/// Shows any ItemInfo without a store item. _itemStore is null, so the tag, timer and
	/// subscription paths are skipped, quantity is fixed at 1 and the close button is hidden.
	/// </summary>
	public void ShowPopupOverride(ItemInfo info, dm cost, string title = "") {
		_itemStore = null;
		_amountMax = 1;

		objTag.SetActive(false);
		objDiscount.SetActive(false);
		objButtons.transform.localPosition = Vector3.zero;
		buttonClose.SetActive(false);

		if (cost.Type != eCurrency.None) {
			SetCost(cost);
		}
		else {
			// A None cost skips SetCost, so the item is not shifted down; SetAmount then shows
			// only the free button.
			_cost = new dm(eCurrency.None, 0);
		}

		SetAmount(1);
		SetPurchaseable(true);

		ShowPopup(info);

		labelTitle.text = string.IsNullOrEmpty(title) ? PanelMenuItemObject.GetTitle(info) : title;
		objTimer.SetActive(false);

		spriteNPC.enabled = !UIManager.LowWidth;
	}

	/// <summary>
	/// Four currencies get an icon. Any other type hides the icon and stepper and moves the item
	/// down. Example: base 38, +14 with a timer = 52, -24 with a discount = 28, -16 with a custom
	/// tag = 12 units down. The tag moves up 80.
	/// </summary>
	private void SetCost(dm c) {
		_cost = c;

		switch (c.Type) {
		case eCurrency.Gold:
		case eCurrency.Cash:
		case eCurrency.Hustle:
		case eCurrency.Stable:
			spriteCost.spriteName = PanelMenuItemObject.GetCurrencyIcon(c.Type, true);
			spriteCost.MakePixelPerfect();
			spriteCost.enabled = true;
			break;
		default:
			float height = 38;
			if (_itemStore != null && _itemStore.GetItemTimerValid()) {
				height += 14;
			}

			if (_itemStore != null && (_itemStore.m_bPriceDiscountActive || (_itemStore.m_bQtyBonusActive && _itemStore.m_GOW_IsOfferItem && _itemStore.m_GOW_IsOfferItemVisible))) {
				height -= 24;
			}

			if (_itemStore != null && !string.IsNullOrEmpty(_itemStore.m_CustomTag)) {
				height -= 16;
			}

			Vector3 pos = objItem.transform.localPosition;
			pos.y -= height;
			objTexture.transform.localPosition = objItem.transform.localPosition = pos;
			if (objCharacterBase != null) {
				objCharacterBase.transform.localPosition = pos;
			}

			pos = objTag.transform.localPosition;
			pos.y += 80;
			objTag.transform.localPosition = pos;

			objAmount.SetActive(false);
			spriteCost.enabled = false;
			break;
		}
	}

	/// <summary>
	/// Picks one of three tag layouts: price discount, visible GOW quantity bonus, or custom tag
	/// only. It needs _itemStore set, so it is reached only from ShowPopup.
	/// </summary>
	private void SetDiscount() {
		if (_itemStore.m_bPriceDiscountActive) {
			string prev = string.Empty;
			float val = 0;

			// For InApp the current store price is parsed and the slashed price is rebuilt from
			// the discount. Example: "4.99" with 20 gives 4.99 × 1.2 = 5.988, shown with the
			// currency as "5.99".
			if (_cost.Type == eCurrency.InApp) {
				prev = IAPManager.Instance.GetIAPPrice(_itemStore.m_ItemID);
				if (!string.IsNullOrEmpty(prev)) {
					val = Convert.ToSingle(prev);
				}
			}

			string cost = string.Empty;
			string currency = IAPManager.Instance.GetIAPCurrency(_itemStore.m_ItemID);
			dm norm = _itemStore.GetItemCost(false);
			float dis = _itemStore.GetItemDiscount();

			if (!string.IsNullOrEmpty(currency)) {
				cost = string.Format(currency + " {0:0.00}", val * (1 + dis / 100f));
			}

			// Non-InApp items show the undiscounted cost floored to an integer; InApp items show
			// the rebuilt price string.
			labelDiscount.text = (_cost.Type != eCurrency.InApp) ? string.Format("{0}", Mathf.FloorToInt((float)norm.Value)) : cost;
			// The slashed price is hidden when purchase is disabled, or for InApp items when the
			// store manager turns slashed pricing off.
			objDiscount.SetActive(_itemStore.m_bIsPurschaseEnabled && (_cost.Type != eCurrency.InApp || !GameManager.Instance.MyStoreDataManager.m_DisableSlashedPricing));
			
			// A custom tag needs two lines: the taller sprite (92) holds the custom text raised by
			// 18, and the percent goes in labelTagAlt.
			if (!string.IsNullOrEmpty(_itemStore.m_CustomTag)) {
				spriteTag.height = 92;
				labelTag.text = _itemStore.m_CustomTag;
				labelTag.cachedTransform.localPosition = new Vector3(0, 18);

				labelTagAlt.text = string.Format(ScriptLocalization.Get("k_STORE_DISCOUNT"), Mathf.FloorToInt(dis));
			}
			else {
				spriteTag.height = 52;
				labelTag.text = string.Format(ScriptLocalization.Get("k_STORE_DISCOUNT"), Mathf.FloorToInt(dis));
				labelTag.cachedTransform.localPosition = Vector3.zero;

				labelTagAlt.text = string.Empty;
			}

			objTag.SetActive(true);
		}
		else if (_itemStore.m_bQtyBonusActive && _itemStore.m_GOW_IsOfferItem && _itemStore.m_GOW_IsOfferItemVisible) {
			// Bonus as a share of the base quantity. Example: bonus 50 on quantity 200 gives 25,
			// floored when shown.
			float percent = _itemStore.m_QtyBonus / (float)_itemStore.m_StoreItemRef.Quantity * 100;

			if (!string.IsNullOrEmpty(_itemStore.m_CustomTag)) {
				spriteTag.height = 92;
				labelTag.text = _itemStore.m_CustomTag;
				labelTag.cachedTransform.localPosition = new Vector3(0, 18);

				labelTagAlt.text = string.Format(ScriptLocalization.Get("k_STORE_DISCOUNT_QTY"), Mathf.FloorToInt(percent));
			}
			else {
				spriteTag.height = 52;
				labelTag.text = string.Format(ScriptLocalization.Get("k_STORE_DISCOUNT_QTY"), Mathf.FloorToInt(percent));
				labelTag.cachedTransform.localPosition = Vector3.zero;

				labelTagAlt.text = string.Empty;
			}

			objTag.SetActive(true);
		}
		else {
			if (!string.IsNullOrEmpty(_itemStore.m_CustomTag)) {
				spriteTag.height = 52;
				labelTag.text = _itemStore.m_CustomTag;
				labelTag.cachedTransform.localPosition = Vector3.zero;

				labelTagAlt.text = string.Empty;

				objTag.SetActive(true);
			}
			else {
				objTag.SetActive(false);
			}

			objDiscount.SetActive(false);
		}

		// Buttons drop 16 units only for a price discount, leaving room for the slashed price.
		objButtons.transform.localPosition = new Vector3(0, (_itemStore.m_bPriceDiscountActive ? -16 : 0));
	}

	/// <summary>
	/// The stepper buttons dim to 0.25 alpha at the bounds, and the cost button dims at amount 0.
	/// The button setup then depends on _cost.Type.
	/// </summary>
	public void SetAmount(int amt) {
		_amount = amt;
		labelAmount.text = _amount.ToString();

		widgetAmountSubtract.alpha = (_amount <= 1) ? 0.25f : 1;
		widgetAmountAdd.alpha = (_amount >= _amountMax) ? 0.25f : 1;

		buttonCost.GetComponent<UIWidget>().alpha = (amt > 0) ? 1 : 0.25f;

		// InApp swaps the cost button for the IAP button. The price comes from IAPManager, with
		// the localized "get" text when empty.
		switch (_cost.Type) {
		case eCurrency.InApp:
			if (buttonCost.activeSelf)
				buttonCost.SetActive(false);

			if (!buttonIAP.activeSelf)
				buttonIAP.SetActive(true);

			string price = IAPManager.Instance.GetIAPPriceWithLocalCurrency(_itemStore.m_ItemID);

			if (string.IsNullOrEmpty(price))
				price = ScriptLocalization.Get("k_GET_TEXT");

			labelIAPPrice.text = (_cost.Type == eCurrency.InApp) ? price : string.Empty;

			spriteButtonIAP.color = Color.white;
			labelIAPPrice.color = Color.white;
			labelIAP.color = Color.white;

			// The label's height is reset on each call because the COLLECT branch moves it to 0.
			Vector3 pos = labelIAP.transform.localPosition;
			labelIAP.transform.localPosition = new Vector3(pos.x, 20.63f, pos.z);

			_subscriptionState = eSubscriptionState.INACTIVE;

			if (_itemStore.m_inhouseSubscription) {
				_subscriptionItem = GameManager.Instance.ProgressionData.SubscriptionSaveData.GetSubscription(_itemStore.m_ItemID);

				if (_subscriptionItem != null) {
					_subscriptionState = _subscriptionItem.GetStatus(GameManager.TimeInSeconds);
				}

				// The slashed price is hidden once the subscription is owned.
				if (objDiscount.activeSelf && _subscriptionState != eSubscriptionState.INACTIVE) {
					objDiscount.SetActive(false);
				}

				if (_subscriptionState == eSubscriptionState.INACTIVE) {
					labelIAP.text = ScriptLocalization.Get("k_subscribe");
					string periodKey;
					// Period suffix by days: up to 7 is weekly, 8–15 is half-month and more is
					// monthly, so 30 days shows "price/monthly".
					if (_itemStore.m_inhouseSubscriptionDays <= 7) {
						periodKey = "k_subscribe_weekly";
					}
					else if (_itemStore.m_inhouseSubscriptionDays <= 15) {
						periodKey = "k_subscribe_halfmonth";
					}
					else {
						periodKey = "k_subscribe_monthly";
					}
					labelIAPPrice.text = string.Format("{0}/{1}", labelIAPPrice.text, ScriptLocalization.Get(periodKey));
				}
				else if (_subscriptionState == eSubscriptionState.COLLECT) {
					labelIAP.text = ScriptLocalization.Get("k_BUTTON_COLLECT");
					labelIAPPrice.text = string.Empty;
					labelIAP.transform.localPosition = new Vector3(pos.x, 0, pos.z);
				}
				else {
					labelIAP.text = ScriptLocalization.Get("k_COLLECT_IN");
					labelIAPPrice.text = "Time";
					spriteButtonIAP.color = new Color(0, 0, 0, 0.5f);
					labelIAPPrice.color = new Color(1, 1, 1, 0.4f);
					labelIAP.color = new Color(0.19f, 0.87f, 0.22f);
				}
			}
            else if (_itemStore.m_PurchaseType == 3) {
				labelIAP.text = ScriptLocalization.Get("k_subscribe");

				if (IAPManager.Instance.subscriptionStatusList !=null && IAPManager.Instance.subscriptionStatusList.ContainsKey(_itemStore.m_ItemID)) {
					eSubscriptionCode = IAPManager.Instance.subscriptionStatusList[_itemStore.m_ItemID];
				}

				if(eSubscriptionCode == RGIAPErrorCodes.ERROR_IAP_SUBSCRIPTION_ALREADY_SUBSCRIBED)
                {
					labelIAP.text = ScriptLocalization.Get("k_subscribed");
					spriteButtonIAP.color = new Color(0, 0, 0, 0.5f);
					labelIAPPrice.color = new Color(1, 1, 1, 0.4f);
					labelIAP.color = new Color(0.19f, 0.87f, 0.22f);
                }

				string periodKey;
				if (_itemStore.m_SubscriptionDays <= 7) {
					periodKey = "k_subscribe_weekly";
				}
				else if (_itemStore.m_SubscriptionDays <= 15) {
					periodKey = "k_subscribe_halfmonth";
				}
				else {
					periodKey = "k_subscribe_monthly";
				}
				labelIAPPrice.text = string.Format("{0}/{1}", labelIAPPrice.text, ScriptLocalization.Get(periodKey));
            }
            else {
				labelIAP.text = ScriptLocalization.Get("k_get_now");
			}
			break;
		case eCurrency.None:
			if (buttonCost.activeSelf)
				buttonCost.SetActive(false);

			if (buttonIAP.activeSelf)
				buttonIAP.SetActive(false);

			buttonFree.SetActive(true);
			break;
		case eCurrency.Gold:
		case eCurrency.Cash:
			if (!buttonCost.activeSelf)
				buttonCost.SetActive(true);

			if (buttonIAP.activeSelf)
				buttonIAP.SetActive(false);

			// The unit value is cast to int before multiplying, so 150 × 3 shows 450.
			labelCost.text = string.Format("{0}", (int)_cost.Value * _amount);

			// Label and icon sit on either side of centre. Example: a printed width of 120 gives
			// width 212 and a background of 276, raised to the 292 minimum.
			float width = labelCost.printedSize.x + 92;
			labelCost.cachedTransform.localPosition = new Vector3(-width / 2, 0);
			spriteCost.cachedTransform.localPosition = new Vector3(width / 2, 0);

			spriteCostBkg.width = ((width + 64) > 292 ? (int)width + 64 : 292);
			break;
		// Hustle and Stable land here as well, so they show an icon from SetCost but an empty cost
		// label.
		default:
			labelCost.text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Buttons and the unavailable label are always shown opposite to each other.
	/// </summary>
	public void SetPurchaseable(bool purchaseable) {
		objButtons.SetActive(purchaseable);
		labelUnavailable.enabled = !purchaseable;
	}

	/// <summary>
	/// Every 0.25 seconds the manager revalidates the item and the label copies m_timeDisplay. When
	/// the timer expires, it waits one frame, then closes if the item is no longer valid or
	/// rebuilds it through ShowPopup with refresh set.
	/// </summary>
	private IEnumerator DelayedUpdateTimer() {
		StoreDataManager manager = GameManager.Instance.MyStoreDataManager;

		while (_itemStore != null && _itemStore.GetItemTimerValid()) {
			manager.Validate_Release_Visbility_Discount_Bonus(_itemStore);
			labelTimer.text = _itemStore.m_timeDisplay;
			yield return new WaitForSeconds(0.25f);
		}
		yield return new WaitForEndOfFrame();

		if (!_itemStore.GetItemValid(false, true)) {
			ClosePopup(true);
		}
		else {
			ShowPopup(_itemStore, _cost, labelTitle.text, true);
		}
	}

	/// <summary>
	/// Runs while an in-house subscription is not INACTIVE, writing the countdown in UPDATE_TIMER.
	/// After each wait it compares the new status; on a change it stores it, then closes on
	/// INACTIVE or re-shows. That ShowPopup stops this loop and starts a fresh one.
	/// </summary>
	private IEnumerator DelayedUpdateSubscription() {
		while (_subscriptionItem != null && _subscriptionState != eSubscriptionState.INACTIVE) {
			eSubscriptionState newState = eSubscriptionState.INACTIVE;
			if (_subscriptionState != eSubscriptionState.INACTIVE) {
				newState = _subscriptionItem.GetStatus(GameManager.TimeInSeconds);
				if (_subscriptionState == eSubscriptionState.COLLECT) {
					//don't update for collecting
				}
				else if (_subscriptionState == eSubscriptionState.UPDATE_TIMER) {
					labelIAPPrice.text = BriviTec.BriviTecMultiplayer.FormattedTime(_subscriptionItem.nextCollectionTime - GameManager.TimeInSeconds);
				}
			}
			yield return new WaitForSeconds(0.25f);
			if (_subscriptionState != newState) {
				_subscriptionState = newState;
				yield return new WaitForEndOfFrame();
				if (newState == eSubscriptionState.INACTIVE) {
					ClosePopup(true);
				}
				else {
					ShowPopup(_itemStore, _cost, labelTitle.text, true);
				}
			}
		}
	}

	#endregion

	#region INPUT
	/// <summary>
	/// The stepper stays within 1.._amountMax, and SetAmount updates the total each time.
	/// </summary>
	private void OnButton_Subtract() {
		if (_amount > 1) {
			SetAmount(_amount - 1);
		}
	}

	private void OnButton_Add() {
		if (_amount < _amountMax) {
			SetAmount(_amount + 1);
		}
	}

	/// <summary>
	/// A running in-house subscription only acts on COLLECT: it closes and asks IAPManager to check
	/// that subscription; other states return with the popup open. Type 3 items check the status
	/// code first. Other items fire the store purchase event with the chosen amount. Override
	/// popups only play a sound.
	/// </summary>
	private void OnButton_Purchase() {
		if (_itemStore != null) {
			if (_subscriptionState != eSubscriptionState.INACTIVE) {
				if (_subscriptionItem != null && _subscriptionState == eSubscriptionState.COLLECT) {
					ClosePopup(true);
					IAPManager.Instance.CheckSubscriptionPrducts(new List<SavedSubscription>() { _subscriptionItem });
				}
				return;
			}
            else if (_itemStore.m_PurchaseType == 3)
            {
				if (eSubscriptionCode == RGIAPErrorCodes.ERROR_IAP_SUBSCRIPTION_ALREADY_SUBSCRIBED) {
					return;
				}
				if (eSubscriptionCode == RGIAPErrorCodes.ERROR_IAP_SUBSCRIPTION_DEVICE_LIMIT) {
					// A device-limit status shows an error popup instead of the terms, leaving
					// this popup open.
					PanelPopupOk popuplimit = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOkScroll", string.Empty, OnPopupSubscriptionLimit);
					popuplimit.ShowPopup(ScriptLocalization.Get("k_PURCHASE_FAILURE_LABEL"), ScriptLocalization.Get("k_SUBSCRIPTION_DEVICE_LIMIT"));
					return;
				}
				// The purchase for type 3 happens in OnPopupSubscription, when the terms popup is
				// closed.
				PanelPopupSubscriptionInfo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupSubscriptionInfo>("PanelPopupSubscriptionInfo", string.Empty, OnPopupSubscription);
				popup.ShowPopup(_itemStore);
				return;

			}
			else {
				PanelMenuStore.OnStoreAttemptPurchaseEvent(_itemStore, _amount);
			}
		}
		else if (AudioManager.Instance != null) {
			AudioManager.Instance.PlayAudioQueued(eAudioSource.UI_STATE, "Purchased", false);
		}

		ClosePopup(true);
	}

    /// <summary>
    /// Returns zero so the base popup adds no offset; SetCost and ShowPopup position the item
    /// instead.
    /// </summary>
    protected override Vector3 GetItemOffset(ItemInfo info) {
		return Vector3.zero;
	}

	/// <summary>
	/// Only the close button is handled, and it dismisses just the error popup.
	/// </summary>
	private void OnPopupSubscriptionLimit(string tag, PopupButtonClick button, object obj) {
		PopUpBase popup = obj as PopUpBase;

		switch (button) {
			case PopupButtonClick.CloseButtonClick:
				popup.ClosePopup(true);
				break;
		}

	}

	/// <summary>
	/// Closing the terms popup confirms the purchase. It fires the store purchase event for the
	/// current item and amount, then closes this popup too.
	/// </summary>
	protected void OnPopupSubscription(string tag, PopupButtonClick button, object obj) {
		PopUpBase popup = obj as PopUpBase;

		switch (button) {
			case PopupButtonClick.CloseButtonClick:
				popup.ClosePopup(true);
				PanelMenuStore.OnStoreAttemptPurchaseEvent(_itemStore, _amount);
				ClosePopup(true);
				break;
		}
	}
	#endregion

	/// <summary>
	/// Drops the texture reference when destroyed; nothing is unloaded here.
	/// </summary>
	void OnDestroy() {
		if (textureItem != null) {
			textureItem.mainTexture = null;
			textureItem = null;
		}
	}
}

/// <summary>
/// Shows subscription terms for one item, reading its status fresh from IAPManager and defaulting
/// to ERROR_NONE when absent. If already subscribed, the IAP button is hidden and the after-renewal
/// text is shown. Otherwise the price gets the same weekly, half-month or monthly suffix as the
/// store popup, with the before-renewal text.
/// </summary>
public class PanelPopupSubscriptionInfo : PopUpBase {

	public UILabel labelTitle;
	public UILabel labelInfo;
	public UILabel labelButton;
	public GameObject buttonClose;

	[Header("IAP")]
	public GameObject buttonIAP;
	public UISprite spriteButtonIAP;
	public UILabel labelIAP;
	public UILabel labelIAPPrice;

	public string privacyLink;
	public string eulaLink;

	public void ShowPopup(StoreDataItem item) {
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);

		if (labelTitle != null) {
			labelTitle.text = ScriptLocalization.Get("k_SUBSCRIPTION_INFO_HEADER");
		}
		if (labelButton != null) {
			labelButton.text = ScriptLocalization.Get("k_BUTTON_OK");
		}
		RGIAPErrorCodes eSubscriptionCode = RGIAPErrorCodes.ERROR_NONE;
		if (IAPManager.Instance.subscriptionStatusList != null && IAPManager.Instance.subscriptionStatusList.ContainsKey(item.m_ItemID)) {
			eSubscriptionCode = IAPManager.Instance.subscriptionStatusList[item.m_ItemID];
		}

		if (eSubscriptionCode == RGIAPErrorCodes.ERROR_IAP_SUBSCRIPTION_ALREADY_SUBSCRIBED) {
			buttonIAP.SetActive(false);
		}
		else {
			buttonIAP.SetActive(true);
			string price = IAPManager.Instance.GetIAPPriceWithLocalCurrency(item.m_ItemID);
			if (string.IsNullOrEmpty(price))
				price = ScriptLocalization.Get("k_GET_TEXT");


			labelIAP.text = ScriptLocalization.Get("k_subscribe");
			string periodKey;
			if (item.m_SubscriptionDays <= 7) {
				periodKey = "k_subscribe_weekly";
			}
			else if (item.m_SubscriptionDays <= 15) {
				periodKey = "k_subscribe_halfmonth";
			}
			else {
				periodKey = "k_subscribe_monthly";
			}
			labelIAPPrice.text = string.Format("{0}/{1}", price, ScriptLocalization.Get(periodKey));
		}
		string info = string.Empty;
		if (eSubscriptionCode == RGIAPErrorCodes.ERROR_IAP_SUBSCRIPTION_ALREADY_SUBSCRIBED) {
			info = ScriptLocalization.Get("k_ANDROID_AFTER_SUBSCRIPTION_AUTO_RENEW");
		}
		else {
			info = ScriptLocalization.Get("k_ANDROID_BEFORE_SUBSCRIPTION_AUTO_RENEW");
		}
		if (labelInfo != null)
			labelInfo.text = info;

	}

	/// <summary>
	/// privacyLink and eulaLink hold localization keys; the localized value is what gets opened.
	/// </summary>
	private void OnButton_Privacy() {
		Application.OpenURL(ScriptLocalization.Get(privacyLink));
	}

	private void OnButton_eula() {
		Application.OpenURL(ScriptLocalization.Get(eulaLink));
	}
}

/// <summary>
/// Fills the frame by rarity and the character texture. A star count of 0 or more turns on that
/// many star sprites (3 of 5 means the first three), using the overdrive sprite when OverDriveLevel
/// is above 0, and hides the hero badge. A negative count shows the hero badge instead.
/// </summary>
public class PanelPopupSurpriseFight : PopUpBase {
	public UISprite spriteFrame;
	public UITexture textureCharacter;

	public UIGrid gridStars;
	public UISprite[] spriteStars;

	public UISprite spriteHero;

	public UILabel labelDesc;

	public void ShowPopup(CharacterDetails details) {
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);

		spriteFrame.spriteName = PanelMenuSquadObject.GetCharacterFrame(details.CharacterRarity);
		spriteFrame.MakePixelPerfect();
		textureCharacter.mainTexture = details.GetCharacterTexture();

		int stars = details.GetCharacterStars();
		if (stars >= 0) {
			for (int i = 0; i < spriteStars.Length; i++) {
				spriteStars[i].cachedGameObject.SetActive(i < stars);
				spriteStars[i].spriteName = details.OverDriveLevel > 0 ? "SquadStarOverdrive" : "SquadStar";
			}
			spriteHero.cachedTransform.parent.gameObject.SetActive(false);
			gridStars.gameObject.SetActive(true);
			gridStars.Reposition();
		}
		else {
            spriteHero.spriteName = details.OverDriveLevel > 0 ? "StarHeroOverdrive" : "StarHero";
			spriteHero.cachedTransform.parent.gameObject.SetActive(true);
			gridStars.gameObject.SetActive(false);
		}

		// Random.Range with int bounds excludes the upper one, so one of three description keys (1
		// to 3) is chosen.
		labelDesc.text = string.Format(ScriptLocalization.Get("k_POP_SURPRISE_DESC_" + UnityEngine.Random.Range(1, 4)), details.NameDisplay);
	}
}

/// <summary>
/// Adds one prefab row to the grid per non-null synergy config. Missing details or an empty list
/// closes the popup at once.
/// </summary>
public class PanelPopupSynergy : PopUpBase {
	public UILabel labelTitle;

	public UIGrid gridSynergy;

	public void ShowPopup(CharacterDetails details) {
		if (details == null || details.m_SynergyList == null || details.m_SynergyList.Count <= 0) {
			ClosePopup(true);
			return;
		}

		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);

		int i;
		int count = details.m_SynergyList.Count;
		// The row prefab is loaded from Resources on each call.
		GameObject prefab = Resources.Load("03_UI_Assets/Prefabs/Popup/PanelPopupSynergyObject") as GameObject;
		PanelPopupSynergyObject panel = null;

		SynergyConfig config = null;

		labelTitle.text = details.NameDisplay.ToUpper() + " " + ScriptLocalization.Get("k_SYNERGIES_LABEL");

		for (i = 0; i < count; i++) {
			config = details.m_SynergyList[i];
			if (config == null)
				continue;
			panel = NGUITools.AddChild(gridSynergy.gameObject, prefab).GetComponent<PanelPopupSynergyObject>();
			panel.EnableSynergy(config, details.NameDisplay, true);
		}
	}
	/// <summary>
	/// Looks up the owned character by id and rarity, then shows it against the given team.
	/// </summary>
	public void ShowPopup(eCharacterNames id, eRarity rarity, List<CharacterDetails> team){
		ShowPopup(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(id, rarity), team);
	}
	public void ShowPopup(CharacterDetails details, List<CharacterDetails> team) {
		if (details == null || details.m_SynergyList == null || details.m_SynergyList.Count <= 0) {
			ClosePopup(true);
			return;
		}

		int count = details.m_SynergyList.Count;
		GameObject prefab = Resources.Load("03_UI_Assets/Prefabs/Popup/PanelPopupSynergyObject") as GameObject;
		PanelPopupSynergyObject panel = null;

		SynergyConfig config = null;
		
		CharacterDetails details2;

		labelTitle.text = details.NameDisplay.ToUpper() + " " + ScriptLocalization.Get("k_SYNERGIES_LABEL");

		for (int i = 0; i < count; i++) {
			config = details.m_SynergyList[i];
			if (config == null)
				continue;
			panel = NGUITools.AddChild(gridSynergy.gameObject, prefab).GetComponent<PanelPopupSynergyObject>();
			// Find runs at once, so the captured loop index is still current. A team member whose
			// m_IsActualChar equals the enabling name is passed as the partner; with no match the
			// row gets false and no partner.
			details2 = team.Find(x => x.m_IsActualChar == details.m_SynergyList[i].m_Requirements.m_eEnablingCharName);
			if (details2 != null) {
				panel.EnableSynergy(config, details.NameDisplay, true, details2);
			}
			else {
				panel.EnableSynergy(config, details.NameDisplay, false);
			}
		}
	}
}
