/*
 * Shows one row of the claim popup: the track title and an item view set up with that track's
 * reward.
 */
using UnityEngine;

public class PanelPopupDailyRewardsClaimObject : MonoBehaviour
{
    [SerializeField]
    public UILabel labelTitle;
    [SerializeField]
    public GameObject objItem;

    public void EnableReward(string title, PanelMenuItemObject item, RewardItem reward)
    {
        labelTitle.text = title;
        item.InitItem(false);
        item.EnableItem(new ItemInfo(reward));
    }
}
