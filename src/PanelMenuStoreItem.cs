/*
 * Fills one store tile from a StoreDataItem and routes its taps. InitItem runs once to link the
 * tile to its scroll view and hide it. EnableItem binds an item and draws the title, price, tag
 * and timer in a fixed order, and DisableItem unbinds it. UpdateItem refreshes the countdown
 * whenever it is called. The bound _item is the state every method reads, and a null _item turns
 * UpdateItem and both button handlers into no-ops.
 */
using UnityEngine;
using NorneRex;

// Base of the store's tiles: title, tag, price button (currency or real money), slashed price
// of a discount and the time left of a timed offer. Subclasses draw the icon and the quantity.
// A tap on the tile opens the item's info; a tap on the price button buys it, or opens the info
// first for items that ask for it.
public class PanelMenuStoreItem : MonoBehaviour
{
    [Header("Store Item")]
    public UILabel labelTitle;
    public GameObject objTag;
    public UILabel labelTag;
    public GameObject objDiscount;
    public UILabel labelDiscount;
    public GameObject buttonCost;
    public UILabel labelCost;
    public UISprite spriteCost;
    public GameObject buttonIAP;
    public UILabel labelIAPPrice;
    public GameObject objTimer;
    public UILabel labelTimer;

    protected StoreDataItem _item;
    protected UIScrollView _scroll;
    protected int _index;
    protected int _indexDisplay;
    protected bool _discountPrice;
    protected bool _discountQuantity;

    public StoreDataItem Item { get { return _item; } }

    public virtual void InitItem(bool postLaunch)
    {
        // The parent scroll view is handed to the UIDragScrollView, if there is one, so that
        // dragging on the tile drives that list.
        _scroll = NGUITools.FindInParents<UIScrollView>(gameObject);
        UIDragScrollView drag = GetComponent<UIDragScrollView>();
        if (drag != null) drag.scrollView = _scroll;
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    public void EnableItem(int index, int indexDisplay, StoreDataItem item)
    {
        // The item and the flags are stored before any Load call because LoadCost, LoadTag and the
        // subclass hooks read them from these fields.
        _index = index;
        _indexDisplay = indexDisplay;
        _item = item;
        _discountPrice = item.m_bPriceDiscountActive;
        _discountQuantity = item.m_bQtyBonusActive && item.m_QtyBonus > 0;
        // Stops coroutines started for the item this tile showed before, so none of them keeps
        // writing to it.
        StopAllCoroutines();
        if (!gameObject.activeSelf) gameObject.SetActive(true);

        labelTitle.text = GetTitle(item);
        // One cost is shared by LoadCost and LoadTag so both show the same price; LoadTag asks for
        // GetItemCost(false) separately to get the slashed price.
        dm cost = item.GetItemCost(true);
        LoadCost(cost);
        LoadTag(cost);
        LoadQuantity();
        LoadIcon();
        UpdateItem();
    }

    public void DisableItem()
    {
        // Clearing the item makes later UpdateItem calls return false and the buttons do nothing.
        _item = null;
        StopAllCoroutines();
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    // Refreshes the time left; false once the tile shows no item.
    public bool UpdateItem()
    {
        if (_item == null) return false;
        bool timer = _item.GetItemTimerValid();
        objTimer.SetActive(timer);
        if (timer)
        {
            long now = GameManager.TimeInSeconds;
            // A release time of -1 means none. While the release time is still ahead the countdown
            // runs to it, otherwise to m_EndTime: with now at 100 and release at 160, the label
            // shows 60 seconds.
            long end = (_item.m_ReleaseTime != -1 && now < _item.m_ReleaseTime) ? _item.m_ReleaseTime : _item.m_EndTime;
            labelTimer.text = PanelMenuItemObject.GetTimer(Mathf.Max(0, (int)(end - now)));
        }
        return true;
    }

    protected virtual void LoadQuantity() { }

    protected virtual void LoadIcon() { }

    private void LoadCost(dm cost)
    {
        // Exactly one of the two buttons is shown: the real-money button for InApp, the currency
        // button otherwise.
        bool iap = cost.ayo == eCurrency.InApp;
        buttonIAP.SetActive(iap);
        buttonCost.SetActive(!iap);
        if (iap)
        {
            string price = IAPManager.Instance.GetIAPPriceWithLocalCurrency(_item.m_ItemID);
            labelIAPPrice.text = string.IsNullOrEmpty(price) ? I2.Loc.ScriptLocalization.Get("k_GET_TEXT") : price;
        }
        else if (cost.ayo == eCurrency.None || cost.ayp <= 0f)
        {
            // No currency, or a value of zero or less, shows k_GET_TEXT and hides the icon.
            labelCost.text = I2.Loc.ScriptLocalization.Get("k_GET_TEXT");
            spriteCost.enabled = false;
        }
        else
        {
            labelCost.text = string.Format("{0}", (int)cost.ayp);
            spriteCost.spriteName = PanelMenuItemObject.GetCurrencyIcon(cost.ayo, true);
            spriteCost.enabled = true;
        }
    }

    private void LoadTag(dm cost)
    {
        string tag = _item.m_CustomTag;
        // A price discount takes priority. The quantity tag needs no custom tag and a positive
        // base quantity, which also avoids a division by zero: a bonus of 50 on a quantity of 200
        // gives 50*100/200 = 25.
        if (_discountPrice)
        {
            // Left empty for InApp costs, which keeps objDiscount hidden below.
            labelDiscount.text = cost.ayo != eCurrency.InApp ? string.Format("{0}", Mathf.FloorToInt(_item.GetItemCost(false).ayp)) : string.Empty;
            if (string.IsNullOrEmpty(tag)) tag = string.Format(I2.Loc.ScriptLocalization.Get("k_STORE_DISCOUNT"), Mathf.FloorToInt(_item.GetItemDiscount()));
        }
        else if (_discountQuantity && string.IsNullOrEmpty(tag) && _item.m_StoreItemRef != null && _item.m_StoreItemRef.Quantity > 0)
            tag = string.Format(I2.Loc.ScriptLocalization.Get("k_STORE_DISCOUNT_QTY"), Mathf.FloorToInt(_item.m_QtyBonus * 100f / _item.m_StoreItemRef.Quantity));
        objDiscount.SetActive(_discountPrice && !string.IsNullOrEmpty(labelDiscount.text));
        objTag.SetActive(!string.IsNullOrEmpty(tag));
        labelTag.text = tag ?? string.Empty;
    }

    public static string GetTitle(StoreDataItem item)
    {
        if (!string.IsNullOrEmpty(item.PackName)) return I2.Loc.ScriptLocalization.Get(item.PackName);
        return PanelMenuItemObject.GetTitle(item.ItemCat, item.SubType1, item.SubType2);
    }

    private void OnButton_Select()
    {
        if (_item != null && PanelMenuStore.OnStoreAttemptInfoEvent != null) PanelMenuStore.OnStoreAttemptInfoEvent(_item, false, string.Empty);
    }

    private void OnButton_Purchase()
    {
        if (_item == null) return;
        // Popup items and bundles open the info view instead of buying; others raise the purchase
        // event with a quantity of one.
        if (_item.m_PopupItem || _item.ItemCat == eItemCategory.ITEM_BUNDLE) OnButton_Select();
        else if (PanelMenuStore.OnStoreAttemptPurchaseEvent != null) PanelMenuStore.OnStoreAttemptPurchaseEvent(_item, 1);
    }
}
