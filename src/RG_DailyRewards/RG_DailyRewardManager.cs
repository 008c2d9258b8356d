using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace RG_DailyRewards
{
    public enum RewardStatus { LOCKED, UNLOCKED, CLAIMED }

    /// <summary>
    /// MONTHLY: one reward a day of the calendar month, claimed one a day in order; what is left
    /// unclaimed at the month's end is lost. STREAK: one reward a day in a row; a missed day starts
    /// it again, and after the last day it starts over.
    /// </summary>
    public enum TrackType { MONTHLY, STREAK }

    [Serializable]
    public class RG_RawRewardConfig
    {
        public string category;
        public int subType1;
        public int subType2 = -1;
        public int quantity;
        public bool isDoubler;
    }

    [Serializable]
    public class RG_DailyRewardConfig
    {
        public string id;
        public string RewardTitle;
        public TrackType type;
        public int unlockLevel;
        public List<RG_RawRewardConfig> rewards = new List<RG_RawRewardConfig>();
    }

    [Serializable]
    public class RG_DailyRewardConfigList
    {
        public List<RG_DailyRewardConfig> tracks = new List<RG_DailyRewardConfig>();
    }

    public class RG_RawRewardData
    {
        public string key;
        public RewardItem RewardItem;
        public RewardStatus status;
        public bool isDoubler;
    }

    /// <summary>
    /// Counts the time to the next day's unlock; the manager asks it each frame whether the day
    /// has turned.
    /// </summary>
    public class RG_DailyRewardTimer
    {
        private DateTime _unlockTime;

        /// <summary>
        /// Starts the count to the next midnight, when the next day unlocks, whether a claim was just
        /// made (claimed, as the popups call it) or not.
        /// </summary>
        public void ToStartUserReturnExecution(bool claimed)
        {
            _unlockTime = RG_DailyRewardManager.Now.Date.AddDays(1);
        }

        public TimeSpan Remaining
        {
            get { TimeSpan t = _unlockTime - RG_DailyRewardManager.Now; return t > TimeSpan.Zero ? t : TimeSpan.Zero; }
        }
    }

    /// <summary>
    /// One track of the daily reward calendar, worked out from the saved claims and the clock:
    /// which day is due, which are claimed, which are missed.
    /// </summary>
    public class RG_DailyRewardManager
    {
        public Action<RG_RawRewardData, int> RewardUnlocked;
        public Action<RG_RawRewardData, int> RewardClaimed;
        public Action RewardManagerStateChange;

        public RG_DailyRewardConfig Config { get; private set; }
        public List<RG_RawRewardData> RewardsList { get; private set; }
        public RG_DailyRewardTimer Timer { get; private set; }
        public int CurrentReward { get; private set; }

        private string _period;
        private DateTime _lastClaim;
        private bool _unlocked;

        public static DateTime Now { get { return DateTime.Now; } }
        public DateTime CurrentDateTime { get { return Now; } }

        string Key(string name) { return "DailyReward_" + Config.id + "_" + name; }

        public RG_DailyRewardManager(RG_DailyRewardConfig config)
        {
            Config = config;
            Timer = new RG_DailyRewardTimer();
            RewardsList = new List<RG_RawRewardData>();
            Load();
            Timer.ToStartUserReturnExecution(false);
        }

        public bool HasStarted
        {
            get
            {
                GameManager gm = GameManager.Instance;
                return RewardsList.Count > 0 && (Config.unlockLevel <= 0 || (gm != null && gm.MyPlayerData != null && gm.MyPlayerData.MyXpLevels.GetCurrentXpLevel() >= Config.unlockLevel));
            }
        }

        public bool HasAllClaimed { get { return CurrentReward >= RewardsList.Count; } }

        public bool CurrentRewardUnlocked
        {
            get { return HasStarted && !HasAllClaimed && RewardsList[CurrentReward].status == RewardStatus.UNLOCKED; }
        }

        public int DaysRemaining
        {
            get
            {
                DateTime now = Now;
                if (Config.type == TrackType.MONTHLY) return DateTime.DaysInMonth(now.Year, now.Month) - now.Day + 1;
                return Math.Max(0, RewardsList.Count - CurrentReward);
            }
        }

        public string RemainingTimeToUnlock
        {
            get { TimeSpan t = Timer.Remaining; return string.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds); }
        }

        string CurrentPeriod()
        {
            return Config.type == TrackType.MONTHLY ? Now.ToString("yyyyMM", CultureInfo.InvariantCulture) : Config.id;
        }

        void Load()
        {
            _period = PlayerPrefs.GetString(Key("period"), string.Empty);
            CurrentReward = PlayerPrefs.GetInt(Key("claimed"), 0);
            long last;
            _lastClaim = long.TryParse(PlayerPrefs.GetString(Key("last"), string.Empty), out last) ? new DateTime(last) : DateTime.MinValue;
            Refresh(false);
        }

        void Save()
        {
            PlayerPrefs.SetString(Key("period"), _period);
            PlayerPrefs.SetInt(Key("claimed"), CurrentReward);
            PlayerPrefs.SetString(Key("last"), _lastClaim.Ticks.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Works the calendar out for today: a new month or a broken streak starts the track
        /// again; the current day unlocks once a day has passed since the last claim.
        /// </summary>
        public void Refresh(bool notify)
        {
            DateTime today = Now.Date;
            bool reset = false;
            if (_period != CurrentPeriod())
            {
                reset = _period.Length > 0 || CurrentReward > 0;
                _period = CurrentPeriod();
                CurrentReward = 0;
                _lastClaim = DateTime.MinValue;
            }
            else if (Config.type == TrackType.STREAK && _lastClaim != DateTime.MinValue
                     && ((today - _lastClaim.Date).TotalDays > 1 || (CurrentReward >= Config.rewards.Count && _lastClaim.Date < today)))
            {
                // A missed day, or a finished streak on a new day, starts it again.
                reset = true;
                CurrentReward = 0;
                _lastClaim = DateTime.MinValue;
            }
            if (reset || RewardsList.Count == 0) BuildRewards();
            bool unlocked = CurrentReward < RewardsList.Count && _lastClaim.Date < today;
            for (int i = 0; i < RewardsList.Count; i++)
                RewardsList[i].status = i < CurrentReward ? RewardStatus.CLAIMED : (i == CurrentReward && unlocked ? RewardStatus.UNLOCKED : RewardStatus.LOCKED);
            if (reset) Save();
            bool wasUnlocked = _unlocked;
            _unlocked = unlocked;
            if (!notify) return;
            if (reset && RewardManagerStateChange != null) RewardManagerStateChange();
            else if (unlocked && !wasUnlocked && RewardUnlocked != null) RewardUnlocked(RewardsList[CurrentReward], CurrentReward);
        }

        void BuildRewards()
        {
            RewardsList.Clear();
            int count = Config.rewards.Count;
            if (count == 0) return;
            if (Config.type == TrackType.MONTHLY) count = DateTime.DaysInMonth(Now.Year, Now.Month);
            for (int i = 0; i < count; i++)
            {
                RG_RawRewardConfig c = Config.rewards[i % Config.rewards.Count];
                eItemCategory category = (eItemCategory)Enum.Parse(typeof(eItemCategory), c.category);
                RewardsList.Add(new RG_RawRewardData
                {
                    key = "Day " + (i + 1),
                    RewardItem = new RewardItem(category, c.subType1, c.subType2, c.quantity),
                    isDoubler = c.isDoubler
                });
            }
        }

        public void ClaimReward(RG_RawRewardData reward)
        {
            int index = RewardsList.IndexOf(reward);
            if (index != CurrentReward || reward.status != RewardStatus.UNLOCKED) return;
            reward.status = RewardStatus.CLAIMED;
            CurrentReward++;
            _lastClaim = Now;
            _unlocked = false;
            Save();
            if (RewardClaimed != null) RewardClaimed(reward, index);
        }
    }
}
