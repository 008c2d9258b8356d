// Stand-in for the maker's SDK services: inbox (holds the messages the game gives it), pricing tool (holds the prices of src/Resources/PricingTool.json), local push notifications (kept in a list and logged), news feed (no feed server), location (off).
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalreLia.Utilities;

public interface IStore { int Quantity { get; } }

namespace ZalreLia.InboxSystem
{
    public class Reward
    {
        public string rewardName, description, rewardData, npc_icon_url;
        public int RewardId;
        public string RewardName { get { return rewardName; } }
        public string Description { get { return description; } }
        public string RewardImgUrl { get { return npc_icon_url; } }
        public Texture GetRewardImage() { return RGImageUtil.GetImageFromUrl(npc_icon_url); }
        public long createdTimeStamp, expiredTimeStamp;
        bool visited, collected;
        public long RemainingTime { get { return expiredTimeStamp > 0 ? Math.Max(0, expiredTimeStamp - Util.GetMilliSeconds(DateTime.UtcNow)) : 0; } }
        public bool IsRewardVisited() { return visited; }
        public void SetIsRewardVisited(bool v) { visited = v; }
        public void SetIsRewardCollected(bool c) { collected = c; }
        public bool IsLive { get { return !collected && (expiredTimeStamp <= 0 || RemainingTime > 0); } }
    }

    public static class InboxSystem
    {
        public static List<Reward> Rewards = new List<Reward>();

        public static void PushLocalRewardData(Reward r)
        {
            if (r.createdTimeStamp == 0) r.createdTimeStamp = Util.GetMilliSeconds(DateTime.UtcNow);
            r.RewardId = Rewards.Count + 1;
            Rewards.Add(r);
            ZalreLiaLogs.Log("Inbox: " + r.rewardName + " | " + r.rewardData);
        }

        public static void GetRewardList(Action<List<Reward>> cb, bool fromServer) { cb(Rewards.FindAll(r => r.IsLive)); }
        public static int GetNewRewardCount() { return Rewards.FindAll(r => r.IsLive && !r.IsRewardVisited()).Count; }
    }
}

namespace ZalreLia.PricingTool
{
    public class Item : IStore
    {
        public string Name, Discount, Extra_1 = string.Empty, Extra_2 = string.Empty;
        public int Price1, Price2, Price3, Price4, Order;
        public int Quantity { get; set; }
        public bool IsOnSale, IsOnDiscount;
    }

    public class ItemCollection
    {
        public List<Item> Items = new List<Item>();
        public Item GetItem(string id) { return Items.Find(i => i.Name == id); }
    }

    public static class PricingTool
    {
        static ItemCollection items;

        public static ItemCollection GetItems()
        {
            if (items == null)
            {
                TextAsset t = Resources.Load<TextAsset>("PricingTool");
                items = new ItemCollection();
                if (t != null) items.Items = JsonHelper.DeserializeObject<List<Item>>(t.text);
            }
            return items;
        }
    }
}

namespace ZalreLia.PushNotification
{
    public class PushNotificationData
    {
        public string title, message, DataForDeveloper;
        public int pnid;
        public bool IsLocalNotification, isOpenedFromPush;
        public DateTime time;
        public PushNotificationData(string data, bool isLocal) { DataForDeveloper = data; IsLocalNotification = isLocal; }
    }

    public static class RGPushNotification
    {
        public static event Action<PushNotificationData[]> onNotificationOpened;
        public static List<PushNotificationData> Scheduled = new List<PushNotificationData>();

        public static void ScheduleLocalNotification(PushNotificationData data, long delayMs, string image)
        {
            data.time = DateTime.Now.AddMilliseconds(delayMs);
            Scheduled.Add(data);
            ZalreLiaLogs.Log("Push scheduled: id " + data.pnid + " at " + data.time.ToString("yyyy-MM-dd HH:mm:ss") + " \"" + data.title + "\" " + data.message);
        }

        public static void CancelLocalNotification(int id)
        {
            if (Scheduled.RemoveAll(d => d.pnid == id) > 0) ZalreLiaLogs.Log("Push cancelled: id " + id);
        }
    }
}

namespace ZalreLia.NewsFeedPlugin
{
    public class NewsFeed
    {
        public int feedId;
        public string callOfAction;
        public bool canShow = true, isConditional;
        public void SetCanShowFlag(bool b) { canShow = b; }
        public void DownloadImages() { }
        public bool IsBannerImageDownloaded() { return false; }
        public Texture GetBannerImage() { return null; }
    }

    public static class NewsFeedManager
    {
        public static void GetUpdatedNewsFeedList(Action<List<NewsFeed>> cb) { cb(new List<NewsFeed>()); }
    }
}

namespace ZalreLia.Location
{
    public struct LocationPopupParams
    {
        public string permissionDisabledTitle, permissionDisabledMsg, appSettingsEducationalMsg, serviceDisabledTitle, serviceDisabledMsg, okText, cancelText, settingsText, appSettingText;
    }

    public struct RGLocation { public double latitude, longitude; }

    public static class RGLocationManager
    {
        public static bool IsLocationPermissionGranted() { return false; }
        public static bool IsLocationServiceEnabled() { return false; }
        public static void AskForLocationPermissionAndService(LocationPopupParams p, Action<bool, bool> cb) { cb(false, false); }
        public static RGLocation GetUserLocation() { return new RGLocation(); }
    }
}
