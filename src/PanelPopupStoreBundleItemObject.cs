/*
 * Displays one row of a bundle's contents: the item's title and, for subscription bundles, when
 * the reward arrives and its total over the subscription days. The select button forwards to the
 * wrapped menu item through SendMessage.
 */
using ZalreLia.Utilities;
using UnityEngine;
using ZalreLia.Billing;

public class PanelPopupStoreBundleItemObject : MonoBehaviour
{
    public UILabel labelDesc;
    public UILabel labelDuration;
    public UILabel labelTotal;
    public GameObject objItem;


    private PanelMenuItemObject _item;

    public void EnableItem(PanelMenuItemObject itemObj, StoreDataItem storeItem)
    {
        _item = itemObj;
        labelDesc.text = PanelMenuItemObject.GetTitle(_item.Info);

        if (storeItem.m_inhouseSubscription || storeItem.m_PurchaseType == (int)ePurchaseType.Subscription)
        {
            // Marks the subscription as active when the in-house state is not INACTIVE or the
            // platform status is SUBSCRIBED; this changes only the wording for non-recurring
            // items.
            bool recursiveItemCollected = false;
            int subscriptionDays = 0;
            if (storeItem.m_inhouseSubscription)
            {
                recursiveItemCollected = storeItem.m_subscriptionState != eSubscriptionState.INACTIVE;
                subscriptionDays = storeItem.m_inhouseSubscriptionDays;
            }
            else
            {
                subscriptionDays = storeItem.m_SubscriptionDays;
                if(IAPManager.Instance.subscriptionStatusList!=null && IAPManager.Instance.subscriptionStatusList.ContainsKey(storeItem.m_ItemID))
                {
                    recursiveItemCollected = IAPManager.Instance.subscriptionStatusList[storeItem.m_ItemID] == RGIAPErrorCodes.SUBSCRIBED;
                }
            }

            // Raises the title to make room for the duration and total labels.
            labelDesc.cachedTransform.localPosition = new Vector3(-112, 48);

            labelDuration.cachedGameObject.SetActive(true);
            // Recurring items show the recurring-time text; other items show the collected text
            // while the subscription is active and the right-now text otherwise.
            labelDuration.text = I2.Loc.ScriptLocalization.Get(itemObj.Info.Recursive ? "k_REWARD_RECURSIVE_TIME" :
                                                                recursiveItemCollected ? "k_BUTTON_COLLECTED" : "k_RIGHT_NOW");

            labelTotal.cachedGameObject.SetActive(itemObj.Info.Recursive);
            if (itemObj.Info.Recursive)
            {
                // Total is Value for currency items and Quantity for anything else, multiplied by
                // the subscription days; a Quantity of 5 over 30 days gives 150.
                labelTotal.text = string.Format(I2.Loc.ScriptLocalization.Get("k_REWARD_RECURSIVE_TOTAL"),
                                                (itemObj.Info.Item == eItemCategory.CURRENCY ? itemObj.Info.Value : itemObj.Info.Quantity) * subscriptionDays);
            }
        }
        else
        {
            labelDesc.cachedTransform.localPosition = new Vector3(-112, 0);
            labelDuration.cachedGameObject.SetActive(false);
            labelTotal.cachedGameObject.SetActive(false);
        }
    }

    private void OnButton_Select()
    {
        _item.SendMessage("OnButton_Select");
    }
}
