/*
 * Fills the bundle info popup by overriding its parent's LoadBundle and LoadContents. LoadBundle
 * finds the store entry, sets the localized title and description, turns every bundle item into an
 * ItemInfo and passes the list on. LoadContents builds one row per item, listing recurring rewards
 * first while a subscription is active. A subscription info button, shown only for subscription
 * bundles, opens either an in-house notice or the platform subscription popup.
 */
using System.Collections.Generic;
using System.Linq;

using ZalreLia.Billing;
using ZalreLia.Utilities;

using UnityEngine;

/// <summary> Opened popup screen showing a store bundle's description and contents. </summary>
public class PanelPopupStoreBundleInfo : PanelPopupStoreItemInfo
{
    #region Properties
    [HeaderAttribute("Bundle")]
    public UILabel labelDesc;
    public GameObject buttonSubscriptionInfo;
    #endregion Properties

    private List<PanelPopupStoreBundleItemObject> bundleItems;

    protected override void LoadBundle(BundlePack bundle, ItemInfo info)
    {
        // With no bundle the popup closes instead of showing empty contents.
        if (bundle == null)
        {
            ClosePopup();
            return;
        }

        // The store entry already set on the popup wins; otherwise it is looked up from the item
        // info.
        StoreDataItem itemStore;
        if (_itemStore != null)
        {
            itemStore = _itemStore;
        }
        else
        {
            itemStore = GameManager.Instance.MyStoreDataManager.GetStoreDataItem(info);
        }

        // Without a store entry the title falls back to the upper-cased collection type name and
        // the description stays empty.
        labelTitle.text = (itemStore != null ? I2.Loc.ScriptLocalization.Get(itemStore.PackName) : bundle.m_eBundleCollectionType.ToString().ToUpper());
        var isRTL = itemStore != null && I2.Loc.LocalizationManager.CanApplyRTLFix(itemStore.PackName + "_Description");

        var descText = itemStore != null ? I2.Loc.ScriptLocalization.Get(itemStore.PackName + "_Description", isRTL, 70) : string.Empty;
        labelDesc.text = descText;

        List<ItemInfo> items = new List<ItemInfo>();
        for (int i = 0; i < bundle.m_BundleItems.Count; i++)
        {
            items.Add(new ItemInfo(bundle.m_BundleItems[i]));
        }

        objItem.transform.localScale = Vector3.one;

        LoadContents(items);

        buttonSubscriptionInfo.SetActive(_itemStore.m_inhouseSubscription || _itemStore.m_PurchaseType == (int)ePurchaseType.Subscription);
    }
    
    protected override void LoadContents(List<ItemInfo> items)
    {
        int i;
        // Count is read before any reordering, which changes only the order of the rows, not their
        // number.
        int count = items.Count;

        GameObject prefabItem = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        GameObject prefabBundle = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupStoreBundleItemObject");

        PanelPopupStoreBundleItemObject popItem = null;
        PanelMenuItemObject pmItem = null;

        // Recurring items go first while an in-house subscription is not INACTIVE or a platform
        // subscription reports SUBSCRIBED. OrderByDescending puts true before false and is stable,
        // so items keep their bundle order within each group.
        if (_itemStore.m_inhouseSubscription && _itemStore.m_subscriptionState != eSubscriptionState.INACTIVE)
        {
            items = items.OrderByDescending(obj => obj.Recursive).ToList();
        }
        else if (_itemStore.m_PurchaseType == (int)ePurchaseType.Subscription)
        {
            if (IAPManager.Instance.subscriptionStatusList != null && IAPManager.Instance.subscriptionStatusList.ContainsKey(_itemStore.m_ItemID))
            {
                if (IAPManager.Instance.subscriptionStatusList[_itemStore.m_ItemID] == RGIAPErrorCodes.SUBSCRIBED)
                {
                    items = items.OrderByDescending(obj => obj.Recursive).ToList();
                }
            }
        }

        // Replaced on every call; holds the rows in display order.
        bundleItems = new List<PanelPopupStoreBundleItemObject>();
        for (i = 0; i < count; i++)
        {
            popItem = NGUITools.AddChild(gridContents.gameObject, prefabBundle).GetComponent<PanelPopupStoreBundleItemObject>();
            pmItem = NGUITools.AddChild(popItem.objItem, prefabItem).GetComponent<PanelMenuItemObject>();
            pmItem.InitItem(false);
            pmItem.EnableItem(items[i]);
            pmItem.GetComponent<Collider>().enabled = false;

            popItem.EnableItem(pmItem, _itemStore);
            bundleItems.Add(popItem);
        }

        gridContents.enabled = true;
        gridContents.Reposition();
    }

    /// <summary>
    /// In-house subscriptions get a scrolling text popup about non-renewing subscriptions, and
    /// platform subscriptions get PanelPopupSubscriptionInfo for this item. Any other item does
    /// nothing.
    /// </summary>
    private void OnButton_Subscription_Info()
    {
        if (_itemStore.m_inhouseSubscription)
        {
            PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOkScroll", string.Empty, OnPopupSubscriptionInfo);
            string title = I2.Loc.ScriptLocalization.Get("k_SUBSCRIPTION_INFO_HEADER");
            string description = I2.Loc.ScriptLocalization.Get("k_IOS_BEFORE_SUBSCRIPTION_NON_AUTO_RENEW");
            popup.ShowPopup(title, description, true);
        }
        else if(_itemStore.m_PurchaseType == (int)ePurchaseType.Subscription)
        {
            var popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupSubscriptionInfo>("PanelPopupSubscriptionInfo", string.Empty, OnPopupSubscription);
            popup.ShowPopup(_itemStore);
        }
    }

    /// <summary>
    /// Closes the message popup passed in obj and leaves the bundle popup open.
    /// </summary>
    private void OnPopupSubscriptionInfo(string tag, PopupButtonClick button, object obj)
    {
        PopUpBase popup = obj as PopUpBase;

        switch (button)
        {
            case PopupButtonClick.CloseButtonClick:
                popup.ClosePopup(true);
                break;
        }
    }
}
