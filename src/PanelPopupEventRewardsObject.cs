/*
 * Draws one row of the event rewards pop-up, either as a milestone row with a progress bar or as a
 * rank row with a band label and lock overlay. InitRewards must run first: it creates a main
 * reward widget, five item slots and a private copy of the banner material. Each EnableReward
 * overload fills the labels and background sprite, then calls LoadRewards. LoadRewards sorts the
 * reward's items, sends the first to the banner through LoadRewardMain and puts the rest into the
 * slots. DelayedTallyReward is a coroutine that animates the milestone bar, and OnDestroy clears
 * texture references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using ZalreLia.Utilities;
using System.Linq;
using UnityEngine.UI;

public class PanelPopupEventRewardsObject : MonoBehaviour
{
    /// <summary>
    /// Number of secondary item slots per row; items after the first (main) one fill these in
    /// sorted order.
    /// </summary>
    private const int INIT_REWARDS = 5;
    private const string SPRITE_DEFAULT = "ButtonMetalBlack";
    private const string SPRITE_CURRENT = "ButtonMetalSilver";

    private const string PATH_TEXTURE = "03_UI_Assets/Textures/Events/";
    private const string PATH_TEXTURE_DEFAULT = "PveBannerCommonBg";
    public UISprite spriteBackground;

    [Header("Rank")]
    public GameObject objRank;
    public UILabel labelRank;
    public UILabel labelRankCurrent;
    public GameObject objRankLocked;
    public UILabel labelRankLocked;

    [Header("Milestone")]
    public GameObject objMilestone;
    public UILabel labelMilestone;
    public UILabel labelPoints;
    public UIProgressBar barProgress;
    public UILabel labelProgress;

    [Header("Feature")]
    public UITexture textureMain;
    public GameObject objCharacter;
    public GameObject objCharacterClaimed;
    public UITexture textureCharacter;
    public UILabel labelCharacter;
    public UIGrid gridCharacterStars;
    public UISprite[] spriteCharacterStars;
    public GameObject objCharacterHero; // If stars = -1 , show HERO

    [Header("Items")]
    public UISprite spriteItemsBkg;
    public GameObject objItem;
    public UIGrid gridItems;

    private Material matMain;
    private PanelMenuRewardObject rewardMain;
    private List<PanelMenuRewardObject> rewardObjects;

    //-------------------------------------------------------------------------
    // Methods
    //-------------------------------------------------------------------------
    public void InitRewards()
    {
        int count = INIT_REWARDS;
        GameObject goPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuRewardObject");
        GameObject goItemPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        PanelMenuRewardObject script = null;

        // Main
        rewardMain = NGUITools.AddChild(objItem, goPrefab).GetComponent<PanelMenuRewardObject>();
        rewardMain.InitReward(NGUITools.AddChild(rewardMain.objItem, goItemPrefab).GetComponent<PanelMenuItemObject>());

        // Items
        rewardObjects = new List<PanelMenuRewardObject>();
        for (int i = 0; i < count; i++)
        {
            GameObject goReward = NGUITools.AddChild(gridItems.gameObject, goPrefab);
            goReward.name = "Reward_" + i.ToString("00");
            script = goReward.GetComponent<PanelMenuRewardObject>();
            script.InitReward(NGUITools.AddChild(script.objItem, goItemPrefab).GetComponent<PanelMenuItemObject>());
            rewardObjects.Add(script);
        }

        // Main Img
        matMain = new Material(textureMain.material);
        textureMain.material = matMain;
    }

    public void EnableReward(int index, int milestone, long score, RwdData reward)
    {
        labelMilestone.text = (index + 1).ToString();

        // Progress fraction, capped at 1. A score of 250 against a Limit of 1000 gives 0.25, shown
        // as 25% and 250 / 1000; any score at or above the limit shows 100% and the complete text.
        float scoreFactor = Mathf.Min(1f, score / (float)reward.Limit);
        labelProgress.text = string.Format("{0}%", Mathf.FloorToInt(scoreFactor * 100));
        labelPoints.text = score >= reward.Limit ?
            ScriptLocalization.Get("k_QUEST_PROGRESS_COMPLETE") :
            string.Format("{0} / {1}", score, reward.Limit);
        barProgress.Set(scoreFactor);

        if (objRank.activeSelf) objRank.SetActive(false);
        if (!objMilestone.activeSelf) objMilestone.SetActive(true);

        spriteBackground.spriteName = (index == milestone) ? SPRITE_CURRENT : SPRITE_DEFAULT;

        // A milestone counts as claimed once the score reaches its limit; this dims a character
        // reward and passes the claimed flag to the item slots.
        LoadRewards(reward, score >= reward.Limit);
        if (!gameObject.activeSelf) gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills a rank row and returns true when the player falls in this row's band; the caller uses
    /// that result to stop highlighting later rows. Top-percent rewards compare a percentile
    /// derived from rank and total, while other rewards compare the rank itself. prevLimit is the
    /// previous row's limit, or 0 at the start of a group.
    /// </summary>
    public bool EnableReward(int prevLimit, long playerRank, long total, long score, bool locked, RwdData reward)
    {
        bool isCurrent = false;

        if (reward.IsTopPercent)
        {
            // Stays -1 when rank or total is 0 or less, which makes every top-percent check below
            // false.
            float playerPercent = -1f;
            if (playerRank > 0 && total > 0)
            {
                if (playerRank == total)
                {
                    playerPercent = 100f;
                }
                else
                {
                    // The percentile rounds up. Rank 37 of 1000 gives 3.7, so 4, which falls in a
                    // top 5% band but not a top 3% one; a rank equal to the total gives 100.
                    playerPercent = Mathf.CeilToInt(((float)playerRank / total) * 100f);
                }
            }
            if (reward.Operation == RwdCondition.eOperator.range)
            {
                labelRank.text = string.Format(ScriptLocalization.Get("k_POP_REWARDS_RANK_TOP_LIMIT"), reward.LimitMin, reward.LimitMax);
                isCurrent = playerPercent > -1
                    && playerPercent >= reward.LimitMin
                    && playerPercent <= reward.LimitMax;
            }
            else if (reward.Operation == RwdCondition.eOperator.min)
            {
                labelRank.text = string.Format("> {0}%", reward.Limit);
                isCurrent = playerPercent > -1
                    && playerPercent > reward.Limit;
            }
            else if (prevLimit == 0)
            {
                // First top-percent row of a group: it matches any percentile up to Limit.
                labelRank.text = string.Format(ScriptLocalization.Get("k_POP_REWARDS_RANK_TOP"), reward.Limit);
                isCurrent = playerPercent > -1
                    && playerPercent <= reward.Limit;
            }
            else
            {
                // Later rows match the band above the previous limit up to Limit; prevLimit 5 and
                // Limit 10 take percentiles 6 through 10.
                labelRank.text = string.Format(ScriptLocalization.Get("k_POP_REWARDS_RANK_TOP_LIMIT"), prevLimit, reward.Limit);
                isCurrent = playerPercent > -1
                    && playerPercent <= reward.Limit
                    && playerPercent > prevLimit;
            }
        }
        else
        {
            string text = ScriptLocalization.Get("k_RANK") + " {0}";
            if (reward.Operation != RwdCondition.eOperator.equ
                && reward.Operation != RwdCondition.eOperator.none
                && reward.Operation != RwdCondition.eOperator.max
                && reward.Operation != RwdCondition.eOperator.min)
            {
                // Builds the shown range from the previous limit. prevLimit 3 and Limit 10 give 4
                // - 10; prevLimit 0 and Limit 1 give just 1; equal limits such as 5 and 5 give 4 -
                // 5.
                int prev = prevLimit == reward.Limit ? prevLimit - 1 : prevLimit + 1;
                int max = (int)reward.Limit;
                labelRank.text = string.Format(text, prev == max ? string.Empty + prev : prev + " - " + max);
                // The match always uses prevLimit + 1 through Limit inclusive, independent of the
                // label adjustment above.
                isCurrent = playerRank > -1
                    && playerRank >= prevLimit + 1
                    && playerRank <= reward.Limit;
            }
            else if (reward.Operation == RwdCondition.eOperator.equ)
            {
                labelRank.text = string.Format(text, reward.Limit);
                isCurrent = playerRank > -1
                    && playerRank == reward.Limit;
            }
            else if (reward.Operation == RwdCondition.eOperator.min)
            {
                labelRank.text = string.Format(text, "> " + reward.Limit);
                isCurrent = playerRank > -1
                    && playerRank > reward.Limit;
            }
        }

        if (!objRank.activeSelf) objRank.SetActive(true);
        if (objMilestone.activeSelf) objMilestone.SetActive(false);

        spriteBackground.spriteName = isCurrent ? SPRITE_CURRENT : SPRITE_DEFAULT;

        labelRankCurrent.enabled = isCurrent;

        // Rank rows never show the claimed state.
        LoadRewards(reward, false);

        double score2 = 0;
        // The lock overlay appears when the caller passes locked, or when IsScoreEligible rejects
        // the score. In the second case, its out value is shown as the required score.
        if (locked || !reward.IsScoreEligible(score, out score2))
        {
            labelRankLocked.text = locked ? ScriptLocalization.Get("k_SEASON_REWARD_RANK") :
                string.Format(ScriptLocalization.Get("k_POP_REWARDS_SCORE_REQ"), score2);
            if (!objRankLocked.activeSelf) objRankLocked.SetActive(true);
        }
        else if (objRankLocked.activeSelf) objRankLocked.SetActive(false);

        if (!gameObject.activeSelf) gameObject.SetActive(true);

        return isCurrent;
    }

    public void DisableRewards()
    {
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    private void LoadRewards(RwdData reward, bool claimed)
    {
        // Sort reward items
        List<ItemInfo> itemList = new List<ItemInfo>();
        // Items are sorted with ItemInfo.Compare, so the first becomes the large main display and
        // the rest fill the slots in order. Unused slots are hidden, and the slot background shows
        // only when at least one secondary item remains.
        for (int i = 0; i < reward.Rewards.Count; i++) itemList.Add(new ItemInfo(reward.Rewards[i]));
        itemList.Sort(
            delegate (ItemInfo x, ItemInfo y)
            {
                return x.Compare(y);
            }
        );

        // Load Main
        if (itemList.Count > 0)
        {
            LoadRewardMain(itemList[0], claimed);
            itemList.RemoveAt(0);
        }

        // Load Items
        int i2 = 0;
        for (; i2 < itemList.Count; i2++) rewardObjects[i2].EnableReward(itemList[i2], claimed);
        for (i2 = itemList.Count; i2 < rewardObjects.Count; i2++) rewardObjects[i2].DisableReward();
        spriteItemsBkg.enabled = itemList.Count > 0;
    }

    private void LoadRewardMain(ItemInfo info, bool claimed)
    {
        switch (info.Item)
        {
            case eItemCategory.CHARACTERS:
                // The character is looked up from Subtype1 and Subtype2. When none is found, the
                // character panel and claimed mark are hidden, but the banner still switches to
                // the common background.
                CharacterDetails character =
                    GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter((eCharacterNames)info.Subtype1, (eRarity)info.Subtype2, false);
                if (character != null)
                {
                    labelCharacter.text = character.NameDisplay;

                    Utility.TextureRemove(textureCharacter);
                    textureCharacter.mainTexture = character.GetCharacterLogoTexture();

                    // A star count of -1 shows the hero marker instead of stars; otherwise exactly
                    // the first stars sprites are shown and the grid is re-laid out.
                    int stars = character.GetCharacterStars();
                    if (stars != -1)
                    {
                        for (int i2 = 0; i2 < spriteCharacterStars.Length; i2++)
                        {
                            spriteCharacterStars[i2].cachedGameObject.SetActive(i2 < stars);
                        }
                        gridCharacterStars.enabled = true; 
                        gridCharacterStars.Reposition();
                    }
                    objCharacterHero.SetActive(stars == -1);
                    gridCharacterStars.gameObject.SetActive(stars != -1);
                }

                // The banner background is chosen by the character's colour class, falling back to
                // the common banner for a missing character or an unlisted class.
                string color = PATH_TEXTURE_DEFAULT;
                if (character != null)
                {
                    switch (character.CharacterColor)
                    {
                        case eCharacterColors.BRAWLER: color = "PveBannerBrawlerBg"; break;
                        case eCharacterColors.HIGHFLYER: color = "PveBannerHighFlyerBg"; break;
                        case eCharacterColors.POWERHOUSE: color = "PveBannerPowerHouseBg"; break;
                        case eCharacterColors.SHOWMAN: color = "PveBannerShowmanBg"; break;
                        case eCharacterColors.TECHNICAL: color = "PveBannerTechnicianBg"; break;
                        case eCharacterColors.WILDCARD: color = "PveBannerWildcardBg"; break;
                    }
                }
                matMain.mainTexture = null;
                matMain.mainTexture = Resources.Load<Texture>(PATH_TEXTURE + color);
                // Claimed characters are drawn at half brightness and get the claimed marker.
                textureCharacter.color = claimed ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
                objCharacterClaimed.SetActive(character != null && claimed);
                objCharacter.SetActive(character != null);
                objItem.SetActive(false);
                break;

            default:
                // Any other category renders through the main reward widget on the common banner,
                // with the character panel hidden.
                rewardMain.EnableReward(info, claimed);
                matMain.mainTexture = null;
                matMain.mainTexture = Resources.Load<Texture>(PATH_TEXTURE + "PveBannerCommonBg");
                objItem.SetActive(true);
                objCharacter.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Coroutine that counts the milestone display from score toward scoreTarget over about time
    /// seconds, stepping once per frame while a looping sound plays. The shown value is capped at
    /// scoreMax. For example, score 0, target 500, max 1000 and time 2 advance 250 per second and
    /// stop with the bar at half and 500 / 1000. If the target is not above the score, the labels
    /// are left as they were and the sound starts and stops.
    /// </summary>
    public IEnumerator DelayedTallyReward(double score, double scoreTarget, double scoreMax, float time)
    {
        float scoreDisplay = (float)score;
        float scoreDisplayTarget = Mathf.Min((float)scoreTarget, (float)scoreMax);
        float scoreDisplayMax = (float)scoreMax;
        // Rate in points per second; it is multiplied by the frame time below.
        float stepVal = (float)(scoreTarget - score) / time;
        float scoreFactor = 0;
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Numbers", true);
        }
        while (scoreDisplay < scoreDisplayTarget)
        {
            scoreDisplay += stepVal * Time.deltaTime;
            if (scoreDisplay > scoreTarget) scoreDisplay = scoreDisplayTarget;
            scoreFactor = Mathf.Min(1f, scoreDisplay / scoreDisplayMax);
            labelProgress.text = string.Format("{0}%", Mathf.FloorToInt(scoreFactor * 100));
            labelPoints.text = string.Format("{0} / {1}", Mathf.FloorToInt(scoreDisplay), scoreDisplayMax);
            barProgress.Set(scoreFactor);
            yield return 0;
        }
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.StopAudio(eAudioSource.UI_STATE);
        }
    }

    /// <summary>
    /// Drops the texture references held by the widgets and by the row's material copy when the row
    /// is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (textureMain != null)
        {
            textureMain.mainTexture = null;
            textureMain = null;
        }
        if (matMain != null)
        {
            matMain.mainTexture = null;
            matMain = null;
        }
        if (textureCharacter != null)
        {
            textureCharacter.mainTexture = null;
            textureCharacter = null;
        }
    }
}
