/*
 * Loads the daily reward tracks once from the JSON config and keeps one RG_DailyRewardManager per
 * track in a single instance that lives across scenes. Every frame it calls Refresh(true) on each
 * manager. It also shows the claimed rewards in the item reward popup.
 */
using System.Collections.Generic;
using RG_DailyRewards;
using UnityEngine;

/// <summary>
/// Owns the daily reward tracks (from DailyRewards/DailyRewardConfig in Resources) and turns
/// their days over as the clock passes midnight.
/// </summary>
public class RG_DailyReward : MonoBehaviour
{
    public const string CONFIG_PATH = "DailyRewards/DailyRewardConfig";

    public static RG_DailyReward Instance { get; private set; }

    public List<RG_DailyRewardManager> DailyRewardManager { get; private set; }

    void Awake()
    {
        // A second copy destroys itself, so only the first instance owns the tracks.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        DailyRewardManager = new List<RG_DailyRewardManager>();
        // If the config cannot be read, the manager list stays empty and Update does nothing.
        RG_DailyRewardConfigList list = (RG_DailyRewardConfigList)new iCDNUnityJSON().GetObject(CONFIG_PATH, typeof(RG_DailyRewardConfigList));
        if (list != null)
            foreach (RG_DailyRewardConfig config in list.tracks) DailyRewardManager.Add(new RG_DailyRewardManager(config));
    }

    void OnDestroy()
    {
        // Instance is cleared only when this object is the live instance, so a destroyed duplicate
        // leaves it intact.
        if (Instance == this) Instance = null;
    }

    void Update()
    {
        for (int i = 0; i < DailyRewardManager.Count; i++) DailyRewardManager[i].Refresh(true);
    }

    /// <summary>
    /// Shows what the claim gave.
    /// </summary>
    public void DisplayDailyReward(List<RewardItem> rewards)
    {
        // Nothing is shown for a null or empty reward list.
        if (rewards == null || rewards.Count == 0) return;
        PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null)
            .ShowPopup(I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_TITLE"), rewards);
    }
}
