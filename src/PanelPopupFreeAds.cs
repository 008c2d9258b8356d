/*
 * Offers a store item for free through a rewarded video or an offer wall. ShowPopup stores the
 * item and its ad placement, and enables each button by availability. The video handler closes the
 * pop-up and shows the ad. Only when the ad result says the reward should be released does the
 * callback grant the reward, save, show a reward pop-up and report the ad.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using ZalreLia.AdMediation;
using ZalreLia;
using ZalreLia.Utilities;

/// <summary>
/// Panel popup free ad.
/// </summary>
public class PanelPopupFreeAds : PopUpBase
{
    public UILabel labelTitle;

    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject goVideoAd;
    public GameObject goTapjoy;


    StoreDataItem _item;
    string _adPlacement = string.Empty;

    List<GameObject> listGO = new List<GameObject>();

    #region Unity Funcs
    void OnEnable()
    {
    }
    #endregion

    #region Private Funcs
    protected virtual void RefreshPopup()
    {
    }
    #endregion

    #region Public Funcs

    public void ShowPopup(StoreDataItem storeItem)
    {
        _item = storeItem;
        _adPlacement = storeItem.GetItemAdPlacement();
        goVideoAd.GetComponent<UIButton>().isEnabled = storeItem.GetItemAdAvailable();
        goTapjoy.GetComponent<UIButton>().isEnabled = RGTapjoyManager.IsOfferWallAvailable();

        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
    }

    void OnButton_VideoAd()
    {
        // The pop-up closes before the ad request; the grant runs later, inside the callback.
        OnButton_Close();
        RGAdSupportManager.ShowVideoRewardAd(_adPlacement, (AdRequestInfo callBackObj) =>
        {
            RGAdSupportManager.ResumeAudio();
            if (callBackObj.IsRequestSuccessfull && callBackObj.ShouldReleaseReward)
            {
                MONETIZATION_DATA moneyData = AdMonetizationVariables.Instance.GetAdMonetizationItem(_adPlacement);
                // The quantity granted comes from this placement's monetization entry and is
                // written into the store item before it is processed.
                _item.m_StoreItemRef.Quantity = (int)moneyData.param_1;

                if (PanelMenuPlayer.OnToggleTallyEvent != null) PanelMenuPlayer.OnToggleTallyEvent(false);
                RewardAnalyser.ProcessStoreItem(_item, new ItemInfo(_item, false), 1, string.Empty, string.Empty, false, "REWARD_AD");

                // Saves right after the grant, before the reward pop-up opens.
                GameManager.Instance.MySaveData.Save(false, false);

                PanelPopupItemReward itemRewardPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null) as PanelPopupItemReward;
                itemRewardPopup.ShowPopup(ScriptLocalization.Get("k_AdReward"), _item, 1);

                RGA.On_Ad_Clicked(_item.ItemCat.ToString(), new RewardItem(_item.ItemCat, _item.SubType1, _item.SubType2, (int)moneyData.param_1));
            }
        });

        // Sent as soon as the ad is requested, whatever the ad's outcome, unless analytics are
        // blocked.
        if (!RGA.BlockAllRGA)
            ZalreLiaManager.SendAnalyticsEvent("Collect_Gold", "Watch_Ad;;;;;;" + GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel + ";;;;");
    }

    /// <summary>
    /// Raises the button tapjoy event.
    /// </summary>
    void OnButton_Tapjoy()
    {
        // Closes the pop-up and opens the offer wall for the named placement; no reward is handled
        // here.
        OnButton_Close();
        ZalreLiaLogs.Log("Tapjoy ShowOfferwall Free_Coins_Offerwall");
        RGTapjoyManager.ShowOfferwall("Free_Coins_Offerwall");

        if (!RGA.BlockAllRGA)
            ZalreLiaManager.SendAnalyticsEvent("Collect_Gold", "Tapjoy;;;;;;" + GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel + ";;;;");

    }
    #endregion
}
