using System;
using UnityEngine;
using ZalreLia;
using ZalreLia.Utilities;
using ZalreLia.PushNotification;

public class LocalPushNotificationManager
{
    private bool hasRegistered;
    public string hasAcceptedRegisterNotification = "HasAskedForNotificationPermission";
    private string hasDeclinedRegisterNotificaiton = "hasDeclinedRegisterNotificaiton";
    private string lifeTimeFightCount = "lifeTimeFightCount";
    public enum LP_TYPE
    {
        GACHA_4HR,              //0
        GACHA_24HR,             //1
        DAILY_REWARD_WEEKLY,    //2
        DAILY_REWARD_MONTHLY,   //3
        ENERGY_REFILL,          //4
        PVP_STARS_READY,        //5
        PLAYER_IDLE_1_DAY,      //6
        PLAYER_IDLE_2_DAY,      //7
        PLAYER_IDLE_3_DAY,      //8
        PLAYER_IDLE_4_DAY,      //9
        PLAYER_IDLE_5_DAY,      //10
        PLAYER_IDLE_6_DAY,      //11
        PLAYER_IDLE_7_DAY,      //12
        RIVAL_REWARD_READY,     //13
        UNCOLLECTED_REWARDS,    //14
        STASH_ITEMS_EXPIRED,    //15
        EVERY_THREE_DAY,        //16
        MAX                    //17
    };

    private int unCollectedRewardsCount;
    public int UnCollectedRewardsCount {
        get
        {
            return unCollectedRewardsCount;
        }
        set
        {
            unCollectedRewardsCount = value;
        }
    }

    public LocalPushNotificationManager()
    {
        if (IsAndroid() || (IsiOS() && PlayerPrefs.HasKey(hasAcceptedRegisterNotification)))
        {
            RegisterForRemoteNotification();
        }
    }

    ~LocalPushNotificationManager()
    {
        RGPushNotification.onNotificationOpened -= onNotificationOpened;
    }

    private void RegisterForRemoteNotification()
    {
        hasRegistered = true;
        ZalreLiaLogs.Log("RG Push Notification Called");
        PluginsManager.RegisterRGPushNotification();
    }

    public static void onNotificationOpened(PushNotificationData[] push_data)
    {
        if (push_data != null)
        {
            if (cache_data)
            {
                cached_launch_push_data = push_data;
            }
            else
            {
                foreach (var item in push_data)
                {
                    ZalreLiaLogs.Log("Notification Push Data: " + item.DataForDeveloper);
                    ZalreLiaLogs.Log("Notification IsLocal: " + item.IsLocalNotification);
                    if (!RGA.BlockAllRGA && item.IsLocalNotification && item.isOpenedFromPush)
                    {
                        ZalreLiaManager.SendAnalyticsEvent("Local_Notif", item.pnid.ToString());
                    }
                }
            }
        }
    }

    public static void SendLocalPushRGA()
    {
        cache_data = false;
        onNotificationOpened(cached_launch_push_data);
        cached_launch_push_data = null;
    }

    static bool cache_data = true;
    static PushNotificationData[] cached_launch_push_data = null;

    public void LoadConfig()
    {
        LocalPushNotificationConfig.Instance.LoadConfig();
        if (LocalPushNotificationConfig.Instance != null &&
            LocalPushNotificationConfig.Instance.lpConfigList != null &&
            LocalPushNotificationConfig.Instance.lpConfigList.lpConfigs != null &&
            LocalPushNotificationConfig.Instance.lpConfigList.lpConfigs.Count != 0)
        {
            foreach (var item in LocalPushNotificationConfig.Instance.lpConfigList.lpConfigs)
            {
                if (!item.enabled)
                {
                    for (int i = 0; i < (int)LP_TYPE.MAX; i++)
                    {
                        if ((int)item.lpType == i)
                        {
                            RGPushNotification.CancelLocalNotification(i);
                        }
                    }
                }
            }
        }
    }

    public void SetNotification(LP_TYPE type, long timeInSeconds, string notificationTitle = "", string notificationmsg = "")
    {

        ZalreLiaLogs.Log("RG Push Notification Calling");
        int pnid = (int)type;
        if (LocalPushNotificationConfig.Instance != null &&
            LocalPushNotificationConfig.Instance.lpConfigList != null &&
            LocalPushNotificationConfig.Instance.lpConfigList.lpConfigs != null &&
            LocalPushNotificationConfig.Instance.lpConfigList.lpConfigs.Count > 0)
        {
            foreach (var item in LocalPushNotificationConfig.Instance.lpConfigList.lpConfigs)
            {
                if (item.lpType == type)
                {
                    if (!item.enabled)
                    {
                        return;
                    }
                }
            }
        }
     if(!hasRegistered || !this.IsTutorialComplete())
        return;
        ZalreLiaLogs.Log("RG Push Notification Called  Notification Type " + type + " Notification Time in seconds " + timeInSeconds + " Notifiation Title " + notificationTitle + " Notifiation Msg " + notificationmsg);
        PushNotificationData data = new PushNotificationData("", true);
        data.title = notificationTitle;
        data.message = notificationmsg;
        data.pnid = pnid;

        RGPushNotification.CancelLocalNotification(pnid);
        RGPushNotification.ScheduleLocalNotification(data, (timeInSeconds * 1000), "LocalPushNotification/" + type + ".jpg");
    }

    private bool IsTutorialComplete()
    {
       return GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1);
    }

    public bool IsAndroid()
    {
#if UNITY_ANDROID
        return true;
#else
        return false;
#endif
    }

    public bool IsiOS()
    {
#if UNITY_IPHONE
        return true;
#else
        return false;
#endif
    }
}
