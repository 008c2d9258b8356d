/*
 * Holds references for one daily reward grid: its texture, its UIGrid, an assignable reward
 * manager and a list of reward objects that callers fill in place.
 */
using System.Collections.Generic;
using RG_DailyRewards;
using UnityEngine;

public class PanelDailyRewardGrid : MonoBehaviour
{
    public UITexture textureGrid;
    public UIGrid Grid;

    public RG_DailyRewardManager RewardManager { get; set; }

    private List<PanelMenuDailyRewardObject> _rewardObjects =
        new List<PanelMenuDailyRewardObject>();
    public List<PanelMenuDailyRewardObject> RewardObjects
    {
        get { return _rewardObjects; }
    }
}
