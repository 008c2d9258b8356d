/*
 * Draws one row of the sponsored event pop-up: a rank band label, a highlight when the player's
 * rank falls in that band, and the first reward item's icon and text. EnableReward sets the labels
 * and background, then LoadReward fills the item from that reward's first entry.
 */
using System;
using UnityEngine;
using I2.Loc;
using ZalreLia.Utilities;

public class PanelPopupEventSponsorRewardsObject : MonoBehaviour
{
    private const string SPRITE_DEFAULT = "ButtonMetalBlack";
    private const string SPRITE_CURRENT = "ButtonMetalSilver";
    private const string PATH_TEXTURE_SPONSOR = "03_UI_Assets/Textures/SponsoredEvents";
    public UISprite spriteBackground;

    [Header("Item")]
    public UITexture textureItem;
    public UILabel labelItem;

    [Header("Rank")]
    public UILabel labelRank;
    public UILabel labelRankCurrent;

    //-------------------------------------------------------------------------
    // Methods
    //-------------------------------------------------------------------------
    public void EnableReward(int prevLimit, long playerRank, RwdData reward)
    {
        bool isCurrent = false;

        string text = ScriptLocalization.Get("k_RANK");
        if (reward.Operation != RwdCondition.eOperator.equ
            && reward.Operation != RwdCondition.eOperator.none
            && reward.Operation != RwdCondition.eOperator.max
            && reward.Operation != RwdCondition.eOperator.min)
        {
            // Same band labelling as the standard rank rows: prevLimit 3 and Limit 10 show Rank 4
            // - 10, and the player matches ranks 4 through 10. A rank of -1 never matches.
            int prev = prevLimit == reward.Limit ? prevLimit - 1 : prevLimit + 1;
            int max = (int)reward.Limit;
            labelRank.text = string.Format(text + " {0}", prev == max ? string.Empty + prev : prev + " - " + max);
            isCurrent = playerRank > -1
                && playerRank >= prevLimit + 1
                && playerRank <= reward.Limit;
        }
        else if (reward.Operation == RwdCondition.eOperator.equ)
        {
            labelRank.text = string.Format(text + " {0}", reward.Limit);
            isCurrent = playerRank > -1
                && playerRank == reward.Limit;
        }
        else if (reward.Operation == RwdCondition.eOperator.min)
        {
            labelRank.text = string.Format(text + " {0}", "> " + reward.Limit);
            isCurrent = playerRank > -1
                && playerRank > reward.Limit;
        }

        spriteBackground.spriteName = isCurrent ? SPRITE_CURRENT : SPRITE_DEFAULT;

        labelRankCurrent.enabled = isCurrent;

        // Only the first entry of the reward's list is displayed; an empty or null list shows N/A
        // with no texture.
        LoadReward((reward.Rewards != null && reward.Rewards.Count > 0) ? reward.Rewards[0] : null);

        if (!gameObject.activeSelf) gameObject.SetActive(true);
    }

    public void DisableReward()
    {
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    private void LoadReward(RewardItem rewardItem)
    {
        if (rewardItem == null)
        {
            textureItem.mainTexture = null;
            labelItem.text = "N/A";
            return;
        }

        switch (rewardItem.ItemCat)
        {
            case eItemCategory.SPONSORED_EV_ITEM:
                switch ((eItemSponsoredCategory)rewardItem.SubType1)
                {
                    case eItemSponsoredCategory.MT_DEW:
                        {
                            // For the one handled sponsored subtype, SubType2 selects the reward
                            // record. If none is found, the method returns and the slot keeps
                            // whatever texture and text it already had.
                            EllaRexRwdItem rwdItem = GameManager.Instance.MyWareHouse.EllaRexRwds.GetEllaRexRwdItem((eEllaRexRwdID)rewardItem.SubType2);

                            if (rwdItem == null) return;
                            if (textureItem.mainTexture != null)
                            {
                                textureItem.mainTexture = null;
                            }
                            // Icons uploaded to the server load from their URL; otherwise m_Icon
                            // names a texture under the sponsored events resources folder.
                            if (rwdItem.isImageUploadedOnServer(rwdItem.m_Icon))
                            {
                                textureItem.mainTexture = RGImageUtil.GetImageFromUrl(rwdItem.m_Icon);
                            }
                            else
                            {
                                textureItem.mainTexture = Resources.Load<Texture>(PATH_TEXTURE_SPONSOR + "/EllaRexEvents/" + rwdItem.m_Icon);
                            }
                            labelItem.text = rwdItem.m_RwdText.ToUpper();
                        }
                        break;


                }
                // Items of any other category or subtype leave the slot's texture and text
                // unchanged.
                break;

        }
    }

    /// <summary>
    /// Drops the item texture reference when the row is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (textureItem != null)
        {
            textureItem.mainTexture = null;
            textureItem = null;
        }

    }
}
