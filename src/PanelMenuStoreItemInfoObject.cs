/*
 * One row in an offer's content list. It wraps a PanelMenuItemObject and shows the item's title,
 * and for subscription offers it also shows a duration line and a total over the subscription
 * days. InitItem has to run before EnableItem because it stores the wrapped item object.
 */
using UnityEngine;

public class PanelMenuStoreItemInfoObject : MonoBehaviour
{
    public UILabel labelDesc;
    public UILabel labelDuration;
    public UILabel labelTotal;
    public GameObject objItem;

    private PanelMenuItemObject _item;

    /// <summary>
    /// Hands both the outer and the inner scroll view to the PanelInputScrollMulti on this row.
    /// </summary>
    public void InitItem(PanelMenuItemObject itemObj, UIScrollView scrollHoriz, UIScrollView scrollVert)
    {
        _item = itemObj;
        _item.InitItem(false);

        GetComponent<PanelInputScrollMulti>().scrollViewHorizontal = scrollHoriz;
        GetComponent<PanelInputScrollMulti>().scrollViewVertical = scrollVert;
    }

    public void EnableItem(ItemInfo item, StoreDataItem storeItem)
    {
        _item.EnableItem(item);

        labelDesc.text = PanelMenuItemObject.GetTitle(_item.Info);
        // Subscriptions are either in-house or store-billed. An in-house one counts as active when
        // its state is not INACTIVE. A store-billed one counts as active only when IAPManager
        // lists its item id as PURCHASE_ALREADY_OWNED, so a missing list or key means inactive.
        if (storeItem.m_inhouseSubscription || storeItem.m_PurchaseType == (int)BundlePurchaseType.SUBSCRIPTION)
        {
            bool isSubscriptionActive = false;
            int days = 0;
            if (storeItem.m_inhouseSubscription)
            {
                isSubscriptionActive = (storeItem.m_subscriptionState != eSubscriptionState.INACTIVE);
                days = storeItem.m_inhouseSubscriptionDays;
            }
            else
            {
                days = storeItem.m_SubscriptionDays;
                if (IAPManager.Instance.subscriptionStatusList != null && IAPManager.Instance.subscriptionStatusList.ContainsKey(storeItem.m_ItemID))
                {
                    isSubscriptionActive = IAPManager.Instance.subscriptionStatusList[storeItem.m_ItemID] == ZalreLia.Billing.RGIAPErrorCodes.PURCHASE_ALREADY_OWNED;
                }
            }
            // The description moves up 40 to make room for the duration and total labels below it.
            labelDesc.cachedTransform.localPosition = new Vector3(-44f, 40f);
            labelDuration.cachedGameObject.SetActive(true);
            // Recursive items always show the recurring-reward text. Other items show "collected"
            // while the subscription is active and "right now" otherwise.
            labelDuration.text = I2.Loc.ScriptLocalization.Get(item.Recursive ? "k_REWARD_RECURSIVE_TIME" : ( isSubscriptionActive ? "k_BUTTON_COLLECTED" : "k_RIGHT_NOW"));
            labelTotal.cachedGameObject.SetActive(item.Recursive);
            if (item.Recursive)
            {
                // Total is the per-period amount times the subscription days, using Value for
                // currency and Quantity otherwise; for example, Value 50 over 30 days shows 1500.
                labelTotal.text = string.Format(I2.Loc.ScriptLocalization.Get("k_REWARD_RECURSIVE_TOTAL"), ((item.Item == eItemCategory.CURRENCY )? item.Value : item.Quantity )* days );
            }
        }
        else
        {
            labelDesc.cachedTransform.localPosition = new Vector3(-44f, 0f);
            labelDuration.cachedGameObject.SetActive(false);
            labelTotal.cachedGameObject.SetActive(false);
        }

        if (!gameObject.activeSelf) gameObject.SetActive(true);
    }

    public void DisableItem()
    {
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    // Callbacks
    private void OnButton_Select()
    {
        // Passes the row's select button on to the wrapped item object through SendMessage.
        _item.SendMessage("OnButton_Select");
    }
}
