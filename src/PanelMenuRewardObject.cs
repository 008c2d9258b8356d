/*
 * A reward slot that wraps an item object. InitReward must run first to attach and initialize the
 * item. EnableReward then shows the item's info and claimed state, ToggleClaimed switches the
 * claimed mark and the item's Inactive flag together, and DisableReward hides the slot.
 */
using UnityEngine;
using BriviTec;

public class PanelMenuRewardObject : MonoBehaviour
{

    public GameObject objClaimed;
    public GameObject objItem;

    protected PanelMenuItemObject _item;

    public void InitReward(PanelMenuItemObject item)
    {
        _item = item;
        _item.InitItem(true);
    }

    public void EnableReward(ItemInfo info, bool claimed)
    {
        _item.EnableItem(info);
        _item.Inactive = claimed;
        objClaimed.SetActive(claimed);

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public void ToggleClaimed(bool toggle)
    {
        objClaimed.SetActive(toggle);
        _item.Inactive = toggle;
    }

    public void DisableReward()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }
}
