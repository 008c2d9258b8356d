/*
 * Event news popup that picks up to three rewards for an event, a banner texture and localized
 * info text, and shows them. The EventData overload chooses the rewards and texture, then hands
 * off to the lower-level ShowPopup. That overload plays the popup sound, sets the labels and RTL
 * alignment, and calls LoadRewards to spawn one item object per shown reward.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PanelPopupNewsEvent : PopUpBase
{
    const int REWARD_MAX = 3;

    public UILabel labelEvent;
    public UILabel labelInfo;
    public UITexture textureEvent;
    public UIGrid gridRewards;

    #region Function
    public void ShowPopup(EventData eventData, string info)
    {
        List<RewardItem> rewards = new List<RewardItem>();

        // PvP events with rank rewards show the first rank tier's rewards; all other events fall
        // back to episode difficulty rewards.
        if (eventData.mode == eGameMode.PVP_EVENT && eventData.rankRewards != null && eventData.rankRewards.Count > 0)
        {
            rewards = eventData.rankRewards[0].Rewards;
        }
        else
        {
            int difficulty = 2;
            EpisodeDifficulty diff = null;

            // Tries difficulties 2, 1 and 0 in that order and stops at the first one with a
            // non-empty reward list. If none has one, diff is whatever difficulty 0 returned, and
            // its list is still used when it is not null, even if empty.
            do
            {
                diff = eventData.m_episodeData.GetDifficulty(difficulty);
                difficulty--;

                if(diff != null && diff.m_difficultyReward != null && diff.m_difficultyReward.ItemList != null && diff.m_difficultyReward.ItemList.Count > 0)
                {
                    break;
                }
            }
            while (difficulty >= 0);

            if (diff != null && diff.m_difficultyReward != null && diff.m_difficultyReward.ItemList != null)
            {
                rewards = diff.m_difficultyReward.ItemList;
            }
        }

        // Rewards are ordered by item category rank, so the capped list keeps the lowest-ranked
        // categories.
        rewards = rewards.OrderBy(x => ItemBase.GetItemOrder(x.ItemCat)).ToList();

        string bg = eventData.modeData.bgName;

        // A mode without a background name uses the common PvE banner.
        if (string.IsNullOrEmpty(bg))
        {
            bg = "PveBannerCommonBg";
        }

        bool fixRTL = I2.Loc.LocalizationManager.CanApplyRTLFix(info);
        // A set eventBgTextureURL is passed straight through as the texture; otherwise the banner
        // is loaded from Resources by name.
        if (eventData.eventBgTextureURL != null)
        {
            ShowPopup(eventData.league.name, I2.Loc.ScriptLocalization.Get(info, fixRTL, 28), fixRTL, eventData.eventBgTextureURL, rewards);
        }
        else
        {
            ShowPopup(eventData.league.name, I2.Loc.ScriptLocalization.Get(info, fixRTL, 28), fixRTL, Resources.Load<Texture>("03_UI_Assets/Textures/Events/" + bg), rewards);
        }
    }

    public void ShowPopup(string name, string info, bool fixRTL, Texture texture, List<RewardItem> rewards)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        labelEvent.text = name;
        // Right alignment is used only when the language is right-to-left and the info text
        // accepted the RTL fix.
        labelInfo.alignment = I2.Loc.LocalizationManager.IsRight2Left && fixRTL ? NGUIText.Alignment.Right : NGUIText.Alignment.Left;
        labelInfo.text = info;
        textureEvent.mainTexture = texture;

        LoadRewards(rewards);
    }

    void LoadRewards(List<RewardItem> rewards)
    {
        int i;
        // At most REWARD_MAX items are shown, so a list of five rewards yields three objects.
        int size = Mathf.Min(REWARD_MAX, rewards.Count);
        GameObject objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        PanelMenuItemObject script = null;

        for (i = 0; i < size; i++)
        {
            script = NGUITools.AddChild(gridRewards.gameObject, objPrefab).GetComponent<PanelMenuItemObject>();
            script.InitItem(false);
            script.EnableItem(new ItemInfo(rewards[i]));
        }

        gridRewards.Reposition();
    }
    #endregion
}
