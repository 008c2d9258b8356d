/*
 * Lists the current unlocked reward of each started track in a compact popup and lets the player
 * claim them all, either at normal quantity or multiplied after a rewarded video ad. ShowPopup
 * fills the list through InitRewards, which also sets showRewardDoubler; InitButtons then shows
 * the ad button only when that flag, the ad configuration and video availability all allow it.
 * ClaimRewards scales each quantity by the multiplier before processing it. OnButton_Calendar
 * replaces this popup with the full calendar popup.
 */
using System.Collections.Generic;
using ZalreLia.AdMediation;
using UnityEngine;

public class PanelPopupDailyRewardsClaim : PopUpBase
{
    public UILabel labelTitle;
    public UILabel labelButton;
    public UIGrid gridRewards;
    public UIGrid gridButtons;

    public GameObject buttonAd;

    private List<PanelPopupDailyRewardsClaimObject> claimObjects;
    /// <summary>
    /// Starts true in InitRewards and turns false as soon as one listed reward is not marked as a
    /// doubler, so the ad is offered only when every listed reward is a doubler or nothing was
    /// listed.
    /// </summary>
    private bool showRewardDoubler;

    #region POPUP_METHODS

    public void ShowPopup()
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
        labelTitle.text = I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_TITLE");
        InitRewards();
        InitButtons();
    }

    #endregion

    #region INIT_METHODS

    private void InitRewards()
    {
        showRewardDoubler = true;

        if (RG_DailyReward.Instance != null &&
           RG_DailyReward.Instance.DailyRewardManager != null &&
           RG_DailyReward.Instance.DailyRewardManager.Count > 0)
        {
            int i;
            int claimCount = 0;

            GameObject claimPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupDailyRewardsClaimObject");
            GameObject itemPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
            PanelPopupDailyRewardsClaimObject rewardObj = null;

            claimObjects = new List<PanelPopupDailyRewardsClaimObject>();

            for (i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
            {
                // Only tracks that have started and have their current reward unlocked get a row.
                if (RG_DailyReward.Instance.DailyRewardManager[i].HasStarted && RG_DailyReward.Instance.DailyRewardManager[i].CurrentRewardUnlocked)
                {
                    rewardObj = NGUITools.AddChild(gridRewards.gameObject, claimPrefab).GetComponent<PanelPopupDailyRewardsClaimObject>();

                    rewardObj.EnableReward(I2.Loc.ScriptLocalization.Get(RG_DailyReward.Instance.DailyRewardManager[i].Config.RewardTitle),
                                                         NGUITools.AddChild(rewardObj.objItem, itemPrefab).GetComponent<PanelMenuItemObject>(),
                                                         RG_DailyReward.Instance.DailyRewardManager[i].RewardsList[RG_DailyReward.Instance.DailyRewardManager[i].CurrentReward].RewardItem);

                    if (showRewardDoubler && !RG_DailyReward.Instance.DailyRewardManager[i].RewardsList[RG_DailyReward.Instance.DailyRewardManager[i].CurrentReward].isDoubler)
                    {
                        showRewardDoubler = false;
                    }

                    claimCount++;
                }

                // The grid is laid out again after every manager, including managers that added no
                // row.
                gridRewards.Reposition();
                gridRewards.enabled = true;
            }

            labelButton.text = claimCount > 1 ?
                I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_CLAIM_ALL") : I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_CLAIM");
        }
        else
        {
            // With no managers at all the popup closes straight away; ShowPopup still runs
            // InitButtons afterwards.
            ClosePopup(true);
        }
    }

    #endregion

    #region CLAIM_REWARDS

    private void ClaimRewards(float multiplier)
    {
        List<RewardItem> RwdList = new List<RewardItem>();
        PanelMenuPlayer.OnToggleTallyEvent(false);

        for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
        {
            if (RG_DailyReward.Instance.DailyRewardManager[i].CurrentRewardUnlocked &&
                RG_DailyReward.Instance.DailyRewardManager[i].CurrentReward < RG_DailyReward.Instance.DailyRewardManager[i].RewardsList.Count)
            {
                RG_DailyRewards.RG_RawRewardData reward = RG_DailyReward.Instance.DailyRewardManager[i].RewardsList[RG_DailyReward.Instance.DailyRewardManager[i].CurrentReward];
                RG_DailyReward.Instance.DailyRewardManager[i].ClaimReward(reward);

                RG_DailyReward.Instance.DailyRewardManager[i].Timer.ToStartUserReturnExecution(true);

                // The scaled quantity is truncated toward zero and stored on the reward item
                // before processing; 25 with a multiplier of 1.5 gives 37.
                reward.RewardItem.Quantity = (int)(reward.RewardItem.Quantity * multiplier);
                RewardAnalyser.ProcessRewardItem(reward.RewardItem, 1.0f, "REWARD_DAILY");
                RwdList.Add(new RewardItem(reward.RewardItem));

                // A multiplier above 1 is reported as an ad click instead of a daily reward, so
                // the else branch always passes false as the last argument.
                if (multiplier > 1)
                {
                    RGA.On_Ad_Clicked("Double_Rewards", reward.RewardItem);
                }
                else
                {
                    string day = reward.key.Replace("Day ", string.Empty);

                    int RewardDay = 0;

                    int.TryParse(day, out RewardDay);

                    RGA.OnDailyReward(
                        RG_DailyReward.Instance.DailyRewardManager[i].Config.RewardTitle,
                        RewardDay,
                        reward.RewardItem,
                        multiplier > 1);
                }
            }
        }

        PanelMenuNavigation.OnRefreshNavigationEvent.Invoke(PanelMenuNavigation.NavigationState.SQUAD);
        PanelMenuNavigation.OnRefreshNavigationEvent.Invoke(PanelMenuNavigation.NavigationState.LOOT);

        GameManager.Instance.MySaveData.Save(false);
        ClosePopup(true);
        RG_DailyReward.Instance.DisplayDailyReward(RwdList);
    }

    #endregion

    #region UI_CALLBACK_METHODS

    private void InitButtons()
    {
        MONETIZATION_DATA adData = AdMonetizationVariables.Instance.GetAdMonetizationItem("RewardDoubler");
        // The button appears only if the ad entry is enabled, a video is available, and every
        // listed reward allows doubling.
        buttonAd.SetActive(showRewardDoubler && adData.IsEnable && RGAdSupportManager.IsVideoAvailable("RewardDoubler"));

        gridButtons.Reposition();
        gridButtons.enabled = true;
    }

    private void OnButton_Ad()
    {
        // The callback resumes audio in every case, but it claims with the configured param_1 as
        // the multiplier only when the request succeeded and the reward should be released;
        // otherwise nothing is claimed and the popup stays open.
        RGAdSupportManager.ShowVideoRewardAd("RewardDoubler", delegate (AdRequestInfo callBackObj)
        {
            RGAdSupportManager.ResumeAudio();
            if (callBackObj.IsRequestSuccessfull && callBackObj.ShouldReleaseReward)
            {
                MONETIZATION_DATA adData = AdMonetizationVariables.Instance.GetAdMonetizationItem("RewardDoubler");
                ClaimRewards(adData.param_1);
            }
        });
    }

    private void OnButton_Claim()
    {
        // A multiplier of 1 leaves every quantity unchanged and sends the plain daily-reward
        // analytics.
        ClaimRewards(1);
    }

    private void OnButton_Calendar()
    {
        // This popup is closed first, and the full calendar popup is then opened and built.
        ClosePopup(true);

        PanelPopupDailyRewards popUp = PopupManager.GetInstance.ActivatePopUp<PanelPopupDailyRewards>("PanelPopupDailyRewards", string.Empty);
        popUp.ShowPopup();
    }

    #endregion
}
