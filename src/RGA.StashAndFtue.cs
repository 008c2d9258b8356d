/*
 * Reports player actions in the stash, store, EULA screen and first-time tutorial as analytics
 * events. Each entry point returns at once when BlockAllRGA is set. Some tutorial steps are also
 * dropped when BlockGameRGA is set. Each method builds a semicolon- or bar-joined parameter
 * string, mostly through GetCompleteParamString and GetBarSeperatorParam. It passes that string to
 * ZalreLiaManager.SendAnalyticsEvent and, in most cases, sends the same values to PrintEventLogs.
 * Reward events are split per currency item so each carries a currency, an amount and a balance,
 * while rewards without currency yield one plain event.
 */
using UnityEngine;
using ZalreLia;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public partial class RGA {

    /// <summary>
    /// Groups the selected stash entries into one record per item kind and sends one Stash_Sell
    /// event per kind with its total sale value. items holds positions into StashItems, not item
    /// ids, so each position must lie within StashItems or the indexer throws. Two entries are the
    /// same kind when category, Subtype1 and Subtype2 all match. For example, twelve selected
    /// copies of one material produce a single event with quantity 12.
    /// </summary>
    public static void OnStashSell(List<int> items, List<OwnedItem> StashItems)
    {
        // Every public entry point in this class section checks this flag before doing any work,
        // so setting it silences all of them.
        if (BlockAllRGA)
            return;

        // Holds one record per distinct kind, in the order each kind is first met while walking
        // the sorted positions.
        List<StashItemInfoRGA> selectedInfo = new List<StashItemInfoRGA>();
        int i = 0;
        int index = 0;

        // Sorting builds a new list, so the caller's list keeps its order. Walking positions from
        // highest to lowest decides which entry of each kind is met first. That first entry
        // supplies the recorded selling cost and fixes the kind's place in the event order.
        // Example: positions [2,5,3] are visited as 5, 3, 2.
        items = items.OrderByDescending(x => x).ToList();

        var itemsList = StashItems;

        for (i = 0; i < items.Count; i++)
        {
            index = items[i];

            // Only the categories listed below are counted. An entry of any other category is
            // passed over and produces no event.
            switch (itemsList[index].m_eCategory)
            {
                case eItemCategory.CHAR_LEVELUP_MATERIAL:
                    {
                        // The as cast yields null when the entry's runtime type does not match its
                        // category, and such an entry is skipped rather than counted.
                        OwnedLevelUpMaterial tmpLevelUpMaterial = itemsList[index] as OwnedLevelUpMaterial;

                        if (tmpLevelUpMaterial != null)
                        {
                            bool itemManaged = false;

                            // For level-up materials Subtype2 is read as a colour and Subtype1 as
                            // a tier. Both feed only the display name; grouping compares the raw
                            // subtype values.
                            eCharacterColors color = (eCharacterColors)itemsList[index].Info.Subtype2;
                            eTierType tier = (eTierType)itemsList[index].Info.Subtype1;

                            // Linear search for an existing record of the same kind. A record is
                            // added only when no match was found, so at most one record can ever
                            // match and each entry raises the quantity by exactly one.
                            for (int j = 0; j < selectedInfo.Count; j++)
                            {
                                if (selectedInfo[j].itemCategory == itemsList[index].m_eCategory && selectedInfo[j].itemSubType1 == itemsList[index].Info.Subtype1 && selectedInfo[j].itemSubType2 == itemsList[index].Info.Subtype2)
                                {
                                    itemManaged = true;
                                    selectedInfo[j].itemQuantity++;
                                }
                            }

                            if (!itemManaged)
                            {
                                StashItemInfoRGA tmpInfo = new StashItemInfoRGA();

                                tmpInfo.itemCategory = itemsList[index].m_eCategory;
                                tmpInfo.itemSubType1 = itemsList[index].Info.Subtype1;
                                tmpInfo.itemSubType2 = itemsList[index].Info.Subtype2;
                                // Cost is taken once, from the first entry of the kind. Later
                                // entries of that kind only raise the quantity, and the event
                                // multiplies this unit cost by the final count.
                                tmpInfo.itemCost = tmpLevelUpMaterial.m_LevelUpMaterial.m_SellingCost;
                                // Counts the entry that created this record; every later match
                                // adds one more.
                                tmpInfo.itemQuantity++;
                                // The name is the colour and tier joined by GetBarSeperatorParam.
                                // The category is put in front later, when the event string is
                                // built.
                                tmpInfo.itemName = GetBarSeperatorParam(color.ToString(),tier.ToString());
                                selectedInfo.Add(tmpInfo);
                            }
                        }

                        break;
                    }
                case eItemCategory.CHAR_RANKUP_MATERIAL:
                    {
                        OwnedRankUpMaterial tmpRankMaterial = itemsList[index] as OwnedRankUpMaterial;

                        if (tmpRankMaterial != null)
                        {
                            bool itemManaged = false;

                            eRankUpMaterialTypes rank;
                            // Rank-up materials keep the material type in Subtype2 and the tier in
                            // Subtype1, the same field layout that level-up materials use.
                            rank = (eRankUpMaterialTypes)itemsList[index].Info.Subtype2;

                            eTierType tier = (eTierType)itemsList[index].Info.Subtype1;

                            for (int j = 0; j < selectedInfo.Count; j++)
                            {
                                if (selectedInfo[j].itemCategory == itemsList[index].m_eCategory && selectedInfo[j].itemSubType1 == itemsList[index].Info.Subtype1 && selectedInfo[j].itemSubType2 == itemsList[index].Info.Subtype2)
                                {
                                    itemManaged = true;
                                    selectedInfo[j].itemQuantity++;
                                }
                            }

                            if (!itemManaged)
                            {
                                StashItemInfoRGA tmpInfo = new StashItemInfoRGA();

                                tmpInfo.itemCategory = itemsList[index].m_eCategory;
                                tmpInfo.itemSubType1 = itemsList[index].Info.Subtype1;
                                tmpInfo.itemSubType2 = itemsList[index].Info.Subtype2;
                                tmpInfo.itemCost = tmpRankMaterial.m_RankUpMaterial.m_SellingCost;
                                tmpInfo.itemQuantity++;
                                tmpInfo.itemName = GetBarSeperatorParam(rank.ToString(),tier.ToString());
                                selectedInfo.Add(tmpInfo);
                            }
                        }
                        break;
                    }
                case eItemCategory.ENERGY_REFILLS:
                    {
                        OwnedEnergyRefills tmpOwnedEnergyRefill = itemsList[index] as OwnedEnergyRefills;

                        if (tmpOwnedEnergyRefill != null)
                        {
                            bool itemManaged = false;

                            eEnergyRefillsTypes refillsType;
                            // Energy refills, heal kits, boosts and auto-win tickets name
                            // themselves from Subtype1 alone, yet grouping still compares Subtype2
                            // as well.
                            refillsType = (eEnergyRefillsTypes)itemsList[index].Info.Subtype1;
                            
                            for (int j = 0; j < selectedInfo.Count; j++)
                            {
                                if (selectedInfo[j].itemCategory == itemsList[index].m_eCategory && selectedInfo[j].itemSubType1 == itemsList[index].Info.Subtype1 && selectedInfo[j].itemSubType2 == itemsList[index].Info.Subtype2)
                                {
                                    itemManaged = true;
                                    selectedInfo[j].itemQuantity++;
                                }
                            }

                            if (!itemManaged)
                            {
                                StashItemInfoRGA tmpInfo = new StashItemInfoRGA();

                                tmpInfo.itemCategory = itemsList[index].m_eCategory;
                                tmpInfo.itemSubType1 = itemsList[index].Info.Subtype1;
                                tmpInfo.itemSubType2 = itemsList[index].Info.Subtype2;
                                tmpInfo.itemCost = tmpOwnedEnergyRefill.m_EnergyRefillsRef.m_SellingCost;
                                tmpInfo.itemQuantity++;
                                tmpInfo.itemName = refillsType.ToString();
                                selectedInfo.Add(tmpInfo);
                            }
                        }
                        break;
                    }
                case eItemCategory.HEAL_REVIVE_KIT:
                    {
                        OwnedHealReviveKit tmpOwnedHealKit = itemsList[index] as OwnedHealReviveKit;

                        if (tmpOwnedHealKit != null)
                        {
                            bool itemManaged = false;

                            eHealKitType kitType;
                            kitType = (eHealKitType)itemsList[index].Info.Subtype1;


                            for (int j = 0; j < selectedInfo.Count; j++)
                            {
                                if (selectedInfo[j].itemCategory == itemsList[index].m_eCategory && selectedInfo[j].itemSubType1 == itemsList[index].Info.Subtype1 && selectedInfo[j].itemSubType2 == itemsList[index].Info.Subtype2)
                                {
                                    itemManaged = true;
                                    selectedInfo[j].itemQuantity++;
                                }
                            }

                            if (!itemManaged)
                            {
                                StashItemInfoRGA tmpInfo = new StashItemInfoRGA();

                                tmpInfo.itemCategory = itemsList[index].m_eCategory;
                                tmpInfo.itemSubType1 = itemsList[index].Info.Subtype1;
                                tmpInfo.itemSubType2 = itemsList[index].Info.Subtype2;
                                tmpInfo.itemCost = tmpOwnedHealKit.m_HealthKitRef.m_SellingCost;
                                tmpInfo.itemQuantity++;
                                tmpInfo.itemName =  kitType.ToString();
                                selectedInfo.Add(tmpInfo);
                            }
                        }
                        break;
                    }
                case eItemCategory.BOOSTS:
                    {
                        OwnedBoostInfo tmpOwnedBoost = itemsList[index] as OwnedBoostInfo;

                        if (tmpOwnedBoost != null)
                        {
                            bool itemManaged = false;

                            eBoostID boostid;
                            // The boost id taken from Subtype1 serves only as the display name for
                            // the record.
                            boostid = (eBoostID)itemsList[index].Info.Subtype1;

                            for (int j = 0; j < selectedInfo.Count; j++)
                            {
                                if (selectedInfo[j].itemCategory == itemsList[index].m_eCategory && selectedInfo[j].itemSubType1 == itemsList[index].Info.Subtype1 && selectedInfo[j].itemSubType2 == itemsList[index].Info.Subtype2)
                                {
                                    itemManaged = true;
                                    selectedInfo[j].itemQuantity++;
                                }
                            }

                            if (!itemManaged)
                            {
                                StashItemInfoRGA tmpInfo = new StashItemInfoRGA();

                                tmpInfo.itemCategory = itemsList[index].m_eCategory;
                                tmpInfo.itemSubType1 = itemsList[index].Info.Subtype1;
                                tmpInfo.itemSubType2 = itemsList[index].Info.Subtype2;
                                tmpInfo.itemCost = tmpOwnedBoost.m_BoostBaseRef.m_SellingCost;
                                tmpInfo.itemQuantity++;
                                tmpInfo.itemName = boostid.ToString();
                                selectedInfo.Add(tmpInfo);
                            }
                        }
                        break;
                    }

                case eItemCategory.OVERDRIVE_MATERIAL:
                    {
                        OwnedOverDriveMaterial tmpOwnedOverDrive = itemsList[index] as OwnedOverDriveMaterial;

                        if (tmpOwnedOverDrive != null)
                        {
                            bool itemManaged = false;

                            eRarity rarity;

                            // For overdrive and the three skill-material categories, Subtype1 is a
                            // rarity and Subtype2 a colour.
                            rarity = (eRarity)itemsList[index].Info.Subtype1;

                            for (int j= 0; j < selectedInfo.Count; j++)
						    {
                                if (selectedInfo[j].itemCategory == itemsList[index].m_eCategory && selectedInfo[j].itemSubType1 == itemsList[index].Info.Subtype1 && selectedInfo[j].itemSubType2 == itemsList[index].Info.Subtype2)
						        {
						            itemManaged = true;
                                    selectedInfo[j].itemQuantity++;
						        }
						    }

                            if (!itemManaged)
                            {
                                StashItemInfoRGA tmpInfo = new StashItemInfoRGA();

                                tmpInfo.itemCategory = itemsList[index].m_eCategory;
                                tmpInfo.itemSubType1 = itemsList[index].Info.Subtype1;
                                tmpInfo.itemSubType2 = itemsList[index].Info.Subtype2;
                                tmpInfo.itemCost = tmpOwnedOverDrive.m_OverDriveMaterial.m_SellingCost;
                                tmpInfo.itemQuantity++;
                                eCharacterColors cType = (eCharacterColors)tmpInfo.itemSubType2;
                                // These names are built with literal bar separators and already
                                // begin with the category. Because the final event string puts the
                                // category in front again, the category appears twice in what is
                                // sent.
                                tmpInfo.itemName = itemsList[index].m_eCategory.ToString() + "|" + rarity.ToString() + "|" + cType.ToString();
                                selectedInfo.Add(tmpInfo);
                            }

                        }
                        break;
                    }
                case eItemCategory.SKILL_MATERIAL_SMASH:
                    {
                        OwnedSmashingSkillMaterial tmpOwnedSmash = itemsList[index] as OwnedSmashingSkillMaterial;

                        if (tmpOwnedSmash != null)
                        {
                            bool itemManaged = false;

                            eRarity rarity;

                            rarity = (eRarity)itemsList[index].Info.Subtype1;

                            for (int j = 0; j < selectedInfo.Count; j++)
                            {
                                if (selectedInfo[j].itemCategory == itemsList[index].m_eCategory && selectedInfo[j].itemSubType1 == itemsList[index].Info.Subtype1 && selectedInfo[j].itemSubType2 == itemsList[index].Info.Subtype2)
                                {
                                    itemManaged = true;
                                    selectedInfo[j].itemQuantity++;
                                }
                            }

                            if (!itemManaged)
                            {
                                StashItemInfoRGA tmpInfo = new StashItemInfoRGA();

                                tmpInfo.itemCategory = itemsList[index].m_eCategory;
                                tmpInfo.itemSubType1 = itemsList[index].Info.Subtype1;
                                tmpInfo.itemSubType2 = itemsList[index].Info.Subtype2;
                                tmpInfo.itemCost = tmpOwnedSmash.m_SmashingSkillMaterial.m_SellingCost;
                                tmpInfo.itemQuantity++;
                                eCharacterColors cType = (eCharacterColors)tmpInfo.itemSubType2;
                                tmpInfo.itemName = itemsList[index].m_eCategory.ToString() + "|" + rarity.ToString() + "|" + cType.ToString();
                                selectedInfo.Add(tmpInfo);
                            }

                        }
                        break;
                    }
                case eItemCategory.SKILL_MATERIAL_STEAL:
                    {
                        OwnedStealSkillMaterial tmpOwnedSteal = itemsList[index] as OwnedStealSkillMaterial;

                        if (tmpOwnedSteal != null)
                        {
                            bool itemManaged = false;

                            eRarity rarity;

                            rarity = (eRarity)itemsList[index].Info.Subtype1;

                            for (int j = 0; j < selectedInfo.Count; j++)
                            {
                                if (selectedInfo[j].itemCategory == itemsList[index].m_eCategory && selectedInfo[j].itemSubType1 == itemsList[index].Info.Subtype1 && selectedInfo[j].itemSubType2 == itemsList[index].Info.Subtype2)
                                {
                                    itemManaged = true;
                                    selectedInfo[j].itemQuantity++;
                                }
                            }

                            if (!itemManaged)
                            {
                                StashItemInfoRGA tmpInfo = new StashItemInfoRGA();

                                tmpInfo.itemCategory = itemsList[index].m_eCategory;
                                tmpInfo.itemSubType1 = itemsList[index].Info.Subtype1;
                                tmpInfo.itemSubType2 = itemsList[index].Info.Subtype2;
                                tmpInfo.itemCost = tmpOwnedSteal.m_StealSkillMaterial.m_SellingCost;
                                tmpInfo.itemQuantity++;
                                eCharacterColors cType = (eCharacterColors)tmpInfo.itemSubType2;
                                tmpInfo.itemName = itemsList[index].m_eCategory.ToString() + "|" + rarity.ToString() + "|" + cType.ToString();
                                selectedInfo.Add(tmpInfo);
                            }

                        }
                        break;
                    }
                case eItemCategory.SKILL_MATERIAL_STYLE:
                    {
                        OwnedStyleSkillMaterial tmpOwnedStyle = itemsList[index] as OwnedStyleSkillMaterial;

                        if (tmpOwnedStyle != null)
                        {
                            bool itemManaged = false;

                            eRarity rarity;

                            rarity = (eRarity)itemsList[index].Info.Subtype1;

                            for (int j = 0; j < selectedInfo.Count; j++)
                            {
                                if (selectedInfo[j].itemCategory == itemsList[index].m_eCategory && selectedInfo[j].itemSubType1 == itemsList[index].Info.Subtype1 && selectedInfo[j].itemSubType2 == itemsList[index].Info.Subtype2)
                                {
                                    itemManaged = true;
                                    selectedInfo[j].itemQuantity++;
                                }
                            }

                            if (!itemManaged)
                            {
                                StashItemInfoRGA tmpInfo = new StashItemInfoRGA();

                                tmpInfo.itemCategory = itemsList[index].m_eCategory;
                                tmpInfo.itemSubType1 = itemsList[index].Info.Subtype1;
                                tmpInfo.itemSubType2 = itemsList[index].Info.Subtype2;
                                tmpInfo.itemCost = tmpOwnedStyle.m_StyleSkillMaterial.m_SellingCost;
                                tmpInfo.itemQuantity++;
                                eCharacterColors cType = (eCharacterColors)tmpInfo.itemSubType2;
                                tmpInfo.itemName = itemsList[index].m_eCategory.ToString() + "|" + rarity.ToString() + "|" + cType.ToString();
                                selectedInfo.Add(tmpInfo);
                            }

                        }
                        break;
                    }
                case eItemCategory.AUTO_WIN_TICKET:
                    {
                        OwnedAutoWinTicket tmpOwnedAutoWinTicket = itemsList[index] as OwnedAutoWinTicket;

                        if (tmpOwnedAutoWinTicket != null)
                        {
                            bool itemManaged = false;

                            eEpisodeDifficulty ticketType;

                            // Auto-win tickets group by the difficulty stored in Subtype1.
                            ticketType = (eEpisodeDifficulty)itemsList[index].Info.Subtype1;

                            for (int j = 0; j < selectedInfo.Count; j++)
                            {
                                if (selectedInfo[j].itemCategory == itemsList[index].m_eCategory && selectedInfo[j].itemSubType1 == itemsList[index].Info.Subtype1 && selectedInfo[j].itemSubType2 == itemsList[index].Info.Subtype2)
                                {
                                    itemManaged = true;
                                    selectedInfo[j].itemQuantity++;
                                }
                            }

                            if (!itemManaged)
                            {
                                StashItemInfoRGA tmpInfo = new StashItemInfoRGA();

                                tmpInfo.itemCategory = itemsList[index].m_eCategory;
                                tmpInfo.itemSubType1 = itemsList[index].Info.Subtype1;
                                tmpInfo.itemSubType2 = itemsList[index].Info.Subtype2;
                                tmpInfo.itemCost = tmpOwnedAutoWinTicket.m_AutoWinTicket.m_SellingCost;
                                tmpInfo.itemQuantity++;  
                                tmpInfo.itemName = ticketType.ToString();
                                selectedInfo.Add(tmpInfo);
                            }

                        }
                        break;
                    }

                    

            }
        }

        
        // Sends one event per kind. The item string puts the category-and-name pair in the first
        // slot, the quantity in the second, the player's XP level in the seventh and SourceStr in
        // the eleventh.
        foreach (StashItemInfoRGA _info in selectedInfo)
        {
            string _iteminfo = GetCompleteParamString(GetBarSeperatorParam(_info.itemCategory.ToString(), _info.itemName),
                            _info.itemQuantity.ToString(),string.Empty,string.Empty,string.Empty,string.Empty,
                            GetXPLevel(),string.Empty,string.Empty,string.Empty, SourceStr);
          

            // The analytics call receives the string 1 in the slot where other events pass an
            // integer currency code, while the log call receives the Cash name. Both report unit
            // cost times quantity, so a cost of 40 for 3 units gives 120. Both also report the
            // cash balance at the moment of sending.
            ZalreLiaManager.SendAnalyticsEvent("Stash_Sell",
                              _iteminfo,
                              1.ToString(), (_info.itemCost*_info.itemQuantity).ToString(),
                              GetCashBalance());
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Stash_Sell", _iteminfo,
                              NorneRex.eCurrency.Cash.ToString(), (_info.itemCost * _info.itemQuantity).ToString(),
                              GetCashBalance());         
        }
        selectedInfo.Clear();
        selectedInfo = null;
    }


    /// <summary>
    /// Sends a bare Store event with an empty parameter. Unlike the other entry points, it writes
    /// nothing to PrintEventLogs.
    /// </summary>
    public static void OnStore()
    {
        if (BlockAllRGA)
            return;
         
        ZalreLiaManager.SendAnalyticsEvent("Store", string.Empty);
    }


    #region EULA
    /// <summary>
    /// Records acceptance of the EULA as a fixed Continue event.
    /// </summary>
    public static void OnEULA_Accept()
    {
        if (BlockAllRGA)
            return;

        ZalreLiaManager.SendAnalyticsEvent("EULA", "Continue");
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "EULA", "Continue");
    }
    #endregion EULA

    #region FTUE_Intro

    public static void OnFTUE_Intro_Fight1(string a_param1)
    {
        if (BlockAllRGA)
            return;
        
        // When only game-play events are blocked, every intro step except Welcome is dropped.
        // a_param1 must not be null in that mode because Equals is called on it. With BlockGameRGA
        // off, a_param1 is never inspected and is only concatenated.
        if (BlockGameRGA && !a_param1.Equals("Welcome"))
            return;

        ZalreLiaManager.SendAnalyticsEvent("FTUE", "Intro_Fight1" + ";" + a_param1);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", "Intro_Fight1" + ";" + a_param1);
    }

    /// <summary>
    /// Reports completion of one of the three intro fights. tutFightNo selects the labels; a value
    /// outside 1 to 3 leaves the parameter string empty, and the event is still sent. _goldBefore
    /// and _cashBefore are the balances before the reward, and the reward's currency amounts are
    /// added onto them.
    /// </summary>
    public static void On_FTUE_Intro_Fight_Complete(Reward _reward, int _fightShards,int tutFightNo,long _goldBefore,long _cashBefore)
    {
        if (BlockAllRGA)
            return;
        
        string s1 = string.Empty;
        int Xp_val = 0;

        bool source= false;
        // One pass records the XP amount and whether the reward holds any currency. If several XP
        // entries exist, the last one wins.
        for (int i = 0; i < _reward.ItemList.Count; i++)
        {
            if (_reward.ItemList[i].ItemCat == eItemCategory.XP)
            {
                Xp_val = _reward.ItemList[i].Quantity;
            }

            if (_reward.ItemList[i].ItemCat == eItemCategory.CURRENCY)
            {
                 source = true;
            }
        }

        if (tutFightNo == 1)
        {
            string a_param = "Intro_Fight1_Complete";
            string a_param1 = "Complete1";
            string a_param2 = string.Empty;
            string a_param3 = string.Empty;
            string a_param4 = string.Empty;
            string a_param5 = string.Empty;

            // GetXPStatus turns the reward's XP amount into the seventh field. It receives 0 when
            // the reward has no XP entry.
            string a_param6 = GetXPStatus(Xp_val);
            string a_param7 = string.Empty;
            string a_param8 = string.Empty;
            
            // Builds the shard field from the STORY label, the shards earned in this fight and the
            // player's current STORY shard total, nested through two bar joins.
            string a_param9 = GetBarSeperatorParam(GetBarSeperatorParam("STORY", _fightShards.ToString()),GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.STORY_SHARDS).ToString());
            // SourceStr fills the last slot only when the reward contains currency, which marks
            // the event as a currency source.
            string a_param10 = source ? SourceStr : string.Empty;

            s1 = GetCompleteParamString(a_param, a_param1, a_param2, a_param3, a_param4, a_param5, a_param6, a_param7, a_param8, a_param9, a_param10);
        }
        else if (tutFightNo == 2)
        {
            string a_param = "Intro_Fight2_Complete";
            string a_param1 = "Complete2";
            string a_param2 = string.Empty;
            string a_param3 = string.Empty;
            string a_param4 = string.Empty;
            string a_param5 = string.Empty;

            string a_param6 = GetXPStatus(Xp_val);
            string a_param7 = string.Empty;
            string a_param8 = string.Empty;
           
            string a_param9 = GetBarSeperatorParam(GetBarSeperatorParam("STORY",_fightShards.ToString()), GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.STORY_SHARDS).ToString());
            string a_param10 = source ? SourceStr : string.Empty;

            s1 = GetCompleteParamString(a_param, a_param1, a_param2, a_param3, a_param4, a_param5, a_param6, a_param7, a_param8, a_param9, a_param10);
        }
        else if (tutFightNo == 3)
        {
            string a_param = "Intro_Fight3_Complete";
            string a_param1 = "Complete3";
            string a_param2 = string.Empty;
            string a_param3 = string.Empty;
            string a_param4 = string.Empty;
            string a_param5 = string.Empty;

            string a_param6 = GetXPStatus(Xp_val);
            string a_param7 = string.Empty;
            // Fight 3 puts the shard field in the ninth slot instead of the tenth slot used by
            // fights 1 and 2, so field positions differ between the three events.
            string a_param8 = GetBarSeperatorParam(GetBarSeperatorParam("STORY", _fightShards.ToString()), GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.STORY_SHARDS).ToString());

            string a_param9 = string.Empty;
            string a_param10 = source ? SourceStr: string.Empty;

            s1 = GetCompleteParamString(a_param, a_param1, a_param2, a_param3, a_param4, a_param5, a_param6, a_param7, a_param8, a_param9, a_param10);
        }

        // The running balances start from the values before the reward and grow with each currency
        // entry, so each event reports the balance after its own amount. Example: with gold before
        // at 100, reward entries of 50 gold and then 20 gold give events with balances 150 and
        // 170.
        long goldBalSend=_goldBefore;
        long cashBalSend=_cashBefore;

        if (source)
        {                  
            for (int i = 0; i < _reward.ItemList.Count; i++)
            {
                if (_reward.ItemList[i].ItemCat == eItemCategory.CURRENCY)
                {
                    NorneRex.eCurrency cur_type = (NorneRex.eCurrency) _reward.ItemList[i].SubType1;
                    int quan = _reward.ItemList[i].Quantity;

                    if (cur_type == NorneRex.eCurrency.Gold)
                    {                 
                        goldBalSend += quan;
                    }
                    else if (cur_type == NorneRex.eCurrency.Cash)
                    {
                        cashBalSend += quan;
                    }

                    // Analytics receives the currency as its integer code, while the log receives
                    // its name. Any currency other than Gold reports the cash running balance, and
                    // entries of currencies other than Gold or Cash add nothing to either balance.
                    ZalreLiaManager.SendAnalyticsEvent("FTUE", s1, ((int) cur_type).ToString(), quan.ToString(),
                                      cur_type == NorneRex.eCurrency.Gold
                                          ? goldBalSend.ToString()
                                          : cashBalSend.ToString());

                    PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", s1, cur_type.ToString(), quan.ToString(),
                                      cur_type == NorneRex.eCurrency.Gold
                                          ? goldBalSend.ToString()
                                          : cashBalSend.ToString());

                }              

            }
        }
        else
        {
            // Without currency in the reward, a single event carries only the parameter string,
            // with no amount or balance.
            ZalreLiaManager.SendAnalyticsEvent("FTUE", s1);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", s1);
     
        }


    }

    /// <summary>
    /// Reports reward collection after an intro fight as a fixed prefix for the fight number
    /// followed by the formatted reward item list. For fight numbers outside 1 to 3 only the item
    /// list is sent, and the event goes out even if that list is empty.
    /// </summary>
    public static void On_FTUE_Intro_Fight_Reward(Reward _reward,int tutFightNo)
    {
        if (BlockAllRGA)
            return;

        string rewardinfo = string.Empty;

        if(tutFightNo == 1)
            rewardinfo = "Intro_Fight1_Reward" + ";" + "Fight1_Reward_Collect" + ";";
        else if(tutFightNo == 2)
             rewardinfo = "Intro_Fight2_Reward" + ";" + "Fight2_Reward_Collect" + ";";
        else if (tutFightNo == 3)
            rewardinfo = "Intro_Fight3_Reward" + ";" + "Fight3_Reward_Collect" + ";";

        // GetParamList_RewardAll_FTUE formats every reward item into one string, which is appended
        // after the trailing semicolon of the prefix.
        string a_param7 = GetParamList_RewardAll_FTUE(_reward.ItemList);

        rewardinfo +=  a_param7;

        ZalreLiaManager.SendAnalyticsEvent("FTUE", rewardinfo);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", rewardinfo);
    }

    #endregion FTUE_Intro

    #region FTUE_Episode1
    /// <summary>
    /// Reports Episode 1 completion as one event per currency item in the reward, or one plain
    /// event when there is none. Unlike the intro fights, balances come from GetGoldBalance and
    /// GetCashBalance at send time, so they show whatever is credited when this method runs.
    /// </summary>
    public static void On_FTUE_Episode1_Complete(Reward _reward)
    {
        if (BlockAllRGA)
            return;
        
        string s1 = string.Empty;
        int Xp_val = 0;
        bool source = false;    

        for (int i = 0; i < _reward.ItemList.Count; i++)
        {
            if (_reward.ItemList[i].ItemCat == eItemCategory.XP)
            {
                Xp_val = _reward.ItemList[i].Quantity;
            }

            if (_reward.ItemList[i].ItemCat == eItemCategory.CURRENCY)
            {
                source = true;
            }
        }

        string a_param = "Episode1_Complete";
        string a_param1 = "Episode1_Complete";
        string a_param2 = string.Empty;
        string a_param3 = string.Empty;
        string a_param4 = string.Empty;
        string a_param5 = string.Empty;
        string a_param6 = string.Empty;
        string a_param7 = string.Empty;
        string a_param8 = string.Empty;
        string a_param9 = string.Empty;
        // SourceStr fills the eleventh slot only when the reward contains currency. All other
        // slots after the two labels stay empty.
        string a_param10 = source ? SourceStr : string.Empty;

        s1 = GetCompleteParamString(a_param, a_param1, a_param2, a_param3, a_param4, a_param5, a_param6, a_param7, a_param8, a_param9, a_param10);


            

        if (source)
        {

            for (int i = 0; i < _reward.ItemList.Count; i++)
            {
                if (_reward.ItemList[i].ItemCat == eItemCategory.CURRENCY)
                {
                    NorneRex.eCurrency cur_type = (NorneRex.eCurrency)_reward.ItemList[i].SubType1;
                    int quan = _reward.ItemList[i].Quantity;

                    var evnt = "FTUE";
                    // Each currency entry becomes its own event with the integer currency code.
                    // The balance is read from the live getters instead of being summed here, and
                    // currencies other than Gold report the cash balance.
                    ZalreLiaManager.SendAnalyticsEvent(evnt, s1, ((int)cur_type).ToString(), quan.ToString(), cur_type == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());

                    PrintEventLogs(MethodBase.GetCurrentMethod().Name, evnt, s1, cur_type.ToString(), quan.ToString(), cur_type == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());
                }
            }

        }
        else
        {
            var evnt = "FTUE";
            ZalreLiaManager.SendAnalyticsEvent(evnt, s1);

            PrintEventLogs(MethodBase.GetCurrentMethod().Name, evnt, s1);
        }


    }

    /// <summary>
    /// Reports the Episode 1 reward list. Unlike the intro fight reward event, nothing is sent when
    /// the formatted item list is empty.
    /// </summary>
    public static void On_FTUE_Episode1_Reward(Reward _reward)
    {
        if (BlockAllRGA)
            return;
        
        string s1 = string.Empty;
        s1 = "Episode1_Reward" + ";" + "Episode1_Reward_Collect" + ";"; 

        string itemlist = GetParamList_RewardAll_FTUE(_reward.ItemList);

        s1 += itemlist;


        if (itemlist != string.Empty)
        {
            ZalreLiaManager.SendAnalyticsEvent("FTUE", s1);

            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", s1);
        
        }


          

    }
    #endregion FTUE_Episode1

    #region FTUE_HomeMenu

    /// <summary>
    /// Forwards a home menu tutorial step, joining the fixed Home_Menu label and the caller's step
    /// name with a semicolon.
    /// </summary>
    public static void On_FTUE_Home_Menu(string a_param1)
    {
        if (BlockAllRGA)
            return;
        
        ZalreLiaManager.SendAnalyticsEvent("FTUE", "Home_Menu" + ";" + a_param1);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", "Home_Menu" + ";" + a_param1);
    }

    #endregion FTUE_HomeMenu

    #region FTUE_LootCase
    /// <summary>
    /// Forwards a loot case tutorial step as the two caller-supplied labels joined by a semicolon,
    /// with no filtering under BlockGameRGA.
    /// </summary>
    public static void On_FTUE_LootCase(string a_param,string a_param1)
    {
        if (BlockAllRGA)
            return;
        
        ZalreLiaManager.SendAnalyticsEvent("FTUE", a_param + ";" + a_param1);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", a_param + ";" + a_param1);
    }

    /// <summary>
    /// Reports the opening of a tutorial loot case. A parameter string is built only for a
    /// character item from an FTUE1 or FTUE2 case; any other item or case type sends an event with
    /// an empty string. The character text comes from the player's owned character details, looked
    /// up by name and rarity.
    /// </summary>
    public static void On_FTUE_Lootcase_Open(GachaType eType, GachaItem _item)
    {
        if (BlockAllRGA)
            return;
        
        string s = string.Empty;

        int ftueLootIdx = 0;
        string characterName = string.Empty;
        if (_item.ItemCat == eItemCategory.CHARACTERS)
        {
            // For character items, m_subType1 holds the character name and m_subType2 the rarity.
            eCharacterNames charName = (eCharacterNames)_item.m_subType1;
            eRarity rarity = (eRarity)_item.m_subType2;
            characterName = GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(charName, rarity));

            if (eType == GachaType.FTUE1)
            {
                ftueLootIdx = 1;
                // The sixth and seventh slots are fixed to 1 and Unowned, and the XP level goes in
                // the ninth slot.
                s = GetCompleteParamString("Lootcase_Open1", "Lootcase_Type1", "Lootcase_" + eType.ToString(), _item.ItemCat.ToString(), characterName, "1", "Unowned",
                          string.Empty, GetXPLevel(), string.Empty, string.Empty);

            }
            else if (eType == GachaType.FTUE2)
            {
                ftueLootIdx = 2;
                s = GetCompleteParamString("Lootcase_Open2", "Lootcase_Type2", "Lootcase_" + eType.ToString(), _item.ItemCat.ToString(), characterName, "1", "Unowned",
                          string.Empty, GetXPLevel(), string.Empty, string.Empty);
            }

        }
       

        ZalreLiaManager.SendAnalyticsEvent("FTUE", s);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", s);

        // The follow-up reward event depends only on the character text being non-empty. A
        // character from a case other than FTUE1 or FTUE2 still triggers it, with ftueLootIdx left
        // at 0, which gives the labels Loot_Reward0 and Character_Added0.
        if (!string.IsNullOrEmpty(characterName))
            On_FTUE_LOOTCASE_REWARD(ftueLootIdx, characterName);
        
    }

    /// <summary>
    /// Reports the character granted by a tutorial loot case, numbering both labels with the case
    /// index. For index 2 the string begins Loot_Reward2;Character_Added2; and ends with the
    /// character text.
    /// </summary>
    private static void On_FTUE_LOOTCASE_REWARD(int ftueLootIdx, string characterInfo)
    {
        if (BlockAllRGA)
            return;
        
        string s = "Loot_Reward" + ftueLootIdx + ";" + "Character_Added" + ftueLootIdx + ";" + characterInfo;

        ZalreLiaManager.SendAnalyticsEvent("FTUE", s);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", s);
    }

    #endregion FTUE_LootCase

    #region FTUE_PIN
    /// <summary>
    /// Reports a pin tutorial step as three semicolon-joined labels. With BlockGameRGA set, the
    /// Pin_Meter, Tap_Zone and Opponent_Breakout steps are dropped, and a_param1 must then be
    /// non-null because Equals is called on it.
    /// </summary>
    public static void On_FTUE_PIN(string a_param,string a_param1,string a_param2)
    {
        if (BlockAllRGA)
            return;
        
        if (BlockGameRGA)
        {
            if (a_param1.Equals("Pin_Meter") || a_param1.Equals("Tap_Zone") || a_param1.Equals("Opponent_Breakout"))
                return;
        }

        ZalreLiaManager.SendAnalyticsEvent("FTUE", a_param + ";" + a_param1 + ";" + a_param2);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", a_param + ";" + a_param1 + ";" + a_param2);
    }
    #endregion FTUE_PIN

    #region FTUE_XPIncrease
    /// <summary>
    /// Forwards an XP increase tutorial step as two semicolon-joined labels, with no filtering
    /// under BlockGameRGA.
    /// </summary>
    public static void On_FTUE_XP_Increase(string a_param,string a_param1)
    {
        if (BlockAllRGA)
            return;
        
        ZalreLiaManager.SendAnalyticsEvent("FTUE", a_param  + ";" + a_param1);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", a_param + ";" + a_param1);
    }
    #endregion FTUE_XPIncrease

    #region FTUE_Reversal
    /// <summary>
    /// Reports a reversal tutorial step. With BlockGameRGA set, the Signature_Move and
    /// Reverse_Signature steps are dropped, and a_param1 must then be non-null.
    /// </summary>
    public static void On_FTUE_Reversal(string a_param, string a_param1)
    {
        if (BlockAllRGA)
            return;
        
        if (BlockGameRGA)
        {
            if (a_param1.Equals("Signature_Move") || a_param1.Equals("Reverse_Signature"))
                return;
        }
        ZalreLiaManager.SendAnalyticsEvent("FTUE", a_param + ";" + a_param1);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", a_param + ";" + a_param1);
    }
    #endregion FTUE_Reversal

    #region FTUE_Intro_Fight_3_Complete
    /// <summary>
    /// Sends one event per currency item in the reward, each tagged with a literal Source in the
    /// eleventh slot, or a single untagged event when no currency is found. Unlike the other
    /// completion events, the analytics call receives the currency name instead of its integer
    /// code.
    /// </summary>
    public static void On_FTUE_Intro_Fight_Complete3(string a_param, string a_param1, Reward _Reward)
    {
        if (BlockAllRGA)
            return;

        NorneRex.eCurrency _CurType = NorneRex.eCurrency.None;
        int _CurQuant = -1;
        string cuurency_item_detail = string.Empty;
        for (int i = 0; i < _Reward.ItemList.Count; i++)
        {
            if (_Reward.ItemList[i].ItemCat == eItemCategory.CURRENCY)
            {
                _CurType = (NorneRex.eCurrency)_Reward.ItemList[i].SubType1;
                _CurQuant = _Reward.ItemList[i].Quantity;
                // The string depends only on a_param and a_param1, so it is the same for every
                // currency entry even though it is rebuilt inside the loop.
                cuurency_item_detail = GetCompleteParamString(a_param, a_param1,
                                                string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "Source");

                var evnt = "FTUE";
                ZalreLiaManager.SendAnalyticsEvent(evnt, cuurency_item_detail, _CurType.ToString(), _CurQuant.ToString(), _CurType == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance()); 

                PrintEventLogs(MethodBase.GetCurrentMethod().Name, evnt, cuurency_item_detail, _CurType.ToString(), _CurQuant.ToString(),_CurType == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());
            }
        }
        // _CurType keeps the last currency seen. This fallback runs only when no currency item was
        // found, or when the last one's SubType1 casts to None. In that second case, both the
        // earlier per-currency events and this plain event are sent.
        if (_CurType == NorneRex.eCurrency.None)
        {
            cuurency_item_detail = GetCompleteParamString(a_param, a_param1,
                                               string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

            ZalreLiaManager.SendAnalyticsEvent("FTUE", cuurency_item_detail);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", cuurency_item_detail);
        }
    }
    #endregion FTUE_Intro_Fight_3_Complete

    #region FTUE_Season1_Complete
    /// <summary>
    /// Reports Season 1 completion the same way as Episode 1: one event per currency item with
    /// balances read at send time, or one plain event when the reward holds no currency.
    /// </summary>
    public static void On_FTUE_Season1_Complete(Reward _reward)
    {
        if (BlockAllRGA)
            return;
       
        string s1 = string.Empty;
        int Xp_val = 0;
        bool source = false;

        for (int i = 0; i < _reward.ItemList.Count; i++)
        {
            if (_reward.ItemList[i].ItemCat == eItemCategory.XP)
            {
                Xp_val = _reward.ItemList[i].Quantity;
            }

            if (_reward.ItemList[i].ItemCat == eItemCategory.CURRENCY)
            {
                source = true;
            }
        }

        string a_param = "Season1_Complete";
        string a_param1 = "Season1_Complete";
        string a_param2 = string.Empty;
        string a_param3 = string.Empty;
        string a_param4 = string.Empty;
        string a_param5 = string.Empty;
        string a_param6 = string.Empty;
        string a_param7 = string.Empty;
        string a_param8 = string.Empty;
        string a_param9 = string.Empty;
        // As in the other completion events, SourceStr is set only when at least one reward item
        // is currency.
        string a_param10 = source ? SourceStr : string.Empty;

        s1 = GetCompleteParamString(a_param, a_param1, a_param2, a_param3, a_param4, a_param5, a_param6, a_param7, a_param8, a_param9, a_param10);

        if (source)
        {

            for (int i = 0; i < _reward.ItemList.Count; i++)
            {
                if (_reward.ItemList[i].ItemCat == eItemCategory.CURRENCY)
                {
                    NorneRex.eCurrency cur_type = (NorneRex.eCurrency)_reward.ItemList[i].SubType1;
                    int quan = _reward.ItemList[i].Quantity;

                    var evnt = "FTUE";
                    // Each currency entry sends the integer currency code and its amount. Gold
                    // reports the gold balance, and every other currency reports the cash balance.
                    ZalreLiaManager.SendAnalyticsEvent(evnt, s1, ((int)cur_type).ToString(), quan.ToString(), cur_type == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());

                    PrintEventLogs(MethodBase.GetCurrentMethod().Name, evnt, s1, cur_type.ToString(), quan.ToString(), cur_type == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());
                }
            }

        }
        else
        {
            var evnt = "FTUE";
            ZalreLiaManager.SendAnalyticsEvent(evnt, s1);

            PrintEventLogs(MethodBase.GetCurrentMethod().Name, evnt, s1);
        }

    }
    #endregion FTUE_Season1_Complete
}
