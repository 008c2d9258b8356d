/*
 * Manages the timed gachas kept in the player's TimedGachaInventory. Initialize adds one
 * TimedGacha per TIME_BASED collection entry with its timer at -1, which SetTimedGacha's
 * non-positive check treats as not running. SetTimedGacha starts a countdown for every empty gacha
 * whose timer is not running and schedules a local notification. UpdateTimeGacha polls running
 * timers and grants one gacha when a countdown ends, which keeps that gacha out of SetTimedGacha's
 * reach until its quantity returns to 0.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class TimedGachaManager
{
    public TimedGachaManager()
    {
    }

    public void Initialize()
    {
        GachaCollection gachaCollection = GameManager.Instance.MyWareHouse.MyGachaWarehouse.m_GachaCollection;
        for (int i = 0; i < gachaCollection.m_GachaCollectionList.Count; i++)
        {
            if (gachaCollection.m_GachaCollectionList[i].m_eGachaCategory == eGachaCategory.TIME_BASED)
            {
                TimedGacha timedGacha = new TimedGacha(gachaCollection.m_GachaCollectionList[i].m_eGachaCollectionType);
                timedGacha.MyGachaTimer.TimeInSeconds = -1;
                // Calling Initialize again on a filled inventory throws, because Dictionary.Add
                // rejects a gacha type that is already present.
                GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory.Add(timedGacha.GachaType, timedGacha);
            }
        }
    }

    public void SetTimedGacha()
    {
        Dictionary<GachaType, TimedGacha> TimedGachaInventory = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory;

        foreach (KeyValuePair<GachaType, TimedGacha> tItem in TimedGachaInventory)
        {
            if ((tItem.Value.Quantity == 0) && (tItem.Value.MyGachaTimer.TimeInSeconds <= 0))
            {
                // The deadline is absolute: server time plus the gacha's duration, so 1000 + 14400
                // gives 15400.
                tItem.Value.MyGachaTimer.TimeInSeconds = ((ObscuredLong)BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds + tItem.Value.GachaRef.m_TimeInSecond);
                if (GameManager.Instance != null && GameManager.Instance.LpnManager != null)
                {
                    if (tItem.Value.GachaType == GachaType.HOURLY)
                    {
                        // Only HOURLY and DAILY get a notification, scheduled for the gacha's
                        // duration from now. Other time-based types start their timer without one.
                        GameManager.Instance.LpnManager.SetNotification(LocalPushNotificationManager.LP_TYPE.GACHA_4HR,
                            tItem.Value.GachaRef.m_TimeInSecond,
                            ScriptLocalization.Get("k_LOCAL_PUSH_LOOT_HOURLY_TITLE"),
                            ScriptLocalization.Get("k_LOCAL_PUSH_LOOT_HOURLY"));
                    }
                    else if (tItem.Value.GachaType == GachaType.DAILY)
                    {
                        GameManager.Instance.LpnManager.SetNotification(LocalPushNotificationManager.LP_TYPE.GACHA_24HR,
                            tItem.Value.GachaRef.m_TimeInSecond,
                            ScriptLocalization.Get("k_LOCAL_PUSH_LOOT_DAILY_TITLE"),
                            ScriptLocalization.Get("k_LOCAL_PUSH_LOOT_DAILY"));
                    }
                }
            }
        }
    }

    public void UpdateTimeGacha()
    {
        // Until the UPGRADE_1 tutorial step is complete, no timer is checked and no gacha is
        // granted.
        if (GameManager.Instance != null && !GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1))
        {
            return;
        }

        Dictionary<GachaType, TimedGacha> TimedGachaInventory = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory;

        foreach (KeyValuePair<GachaType, TimedGacha> tItem in TimedGachaInventory)
        {
            // Short-circuiting means UpdateTime() runs only for empty gachas with a running timer.
            // When it returns 0 or less, the gacha is granted by setting Quantity to 1 rather than
            // adding to it, so the quantity never goes above 1 here.
            if ((tItem.Value.Quantity == 0) && (tItem.Value.MyGachaTimer.TimeInSeconds > 0) && (tItem.Value.MyGachaTimer.UpdateTime() <= 0))
            {
                if (tItem.Value.Quantity == 0)
                {
                    GameManager.Instance.UpdateProgression(eItemCategory.GACHA, (int)tItem.Value.GachaType, 1);
                }
                tItem.Value.Quantity = 1;

                if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
                {
                    RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.GACHA, (int)tItem.Value.GachaType), 1, "REWARD_TIME");
                }
            }
        }
    }
}
