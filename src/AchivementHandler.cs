using UnityEngine;
using ZalreLia.InboxSystem;

#region Helper Classes
[System.Serializable]
public class AchData
{
    public eAchivementType type;
    public string achievementId;
    public int threshold;
    public int goldRwd;
};

public class AchivementBase
{
    public string AchivementID { get; set; }
    public string GooglePlayAchivementID { get; set; }
    public eAchivementType AchivementType { get; set; }
    public int Threshold { get; set; }
    public int Count { get; set; }
    public bool IsComplete;
    public int goldRwd;
    public bool IsRewarded;
    /// <summary>
    /// Separator between packed fields. It must not appear inside AchivementID, or Load will
    /// misalign the fields.
    /// </summary>
    public string rewardata = string.Empty;
    private const string _sep = "$$;";
    
    /// <summary>
    /// A null entry leaves every field unchanged, including the empty ID.
    /// </summary>
    public void SetAchData(AchData adata, int index)
    {
        if (adata != null)
        {
            // The ID is the entry's index in the configuration list, not the platform ID.
            // Reordering the list changes which saved record matches which achievement.
            AchivementID = string.Empty + index;
            GooglePlayAchivementID = adata.achievementId;
            AchivementType = adata.type;
            Threshold = adata.threshold;
            goldRwd = adata.goldRwd;
            Print();
        }
    }

    void Print()
    {
        string s = string.Format("Achivement : AchivementID = {0} ; GooglePlayAchivementID = {1} ; AchivementType = {2}", AchivementID, GooglePlayAchivementID, AchivementType);
    }

    public string GetAchHeadingText()
    {
        // The localization key is built from the enum name, so renaming an enum value breaks its
        // heading lookup.
        string s = "k_ach_" + AchivementType;
        return I2.Loc.ScriptLocalization.Get(s);
    }

    public string GetAchCompleteText()
    {
        string s = string.Empty;
        switch (AchivementType)
        {
            case eAchivementType.StoryAccomplish1:
            case eAchivementType.StoryAccomplish2:
            case eAchivementType.StoryAccomplish3:
            case eAchivementType.StoryAccomplish4:
            case eAchivementType.StoryAccomplish5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_STORIED_ACCOMPLISH"), Threshold);
                break;
            case eAchivementType.SomethingSpecial1:
            case eAchivementType.SomethingSpecial2:
            case eAchivementType.SomethingSpecial3:
            case eAchivementType.SomethingSpecial4:
            case eAchivementType.SomethingSpecial5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_SOMETHING_SPECIAL"), Threshold);
                break;
            case eAchivementType.Starman1:
            case eAchivementType.Starman2:
            case eAchivementType.Starman3:
            case eAchivementType.Starman4:
            case eAchivementType.Starman5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_CHAR_OWNED_TYPE"), Threshold, "One");
                break;
            case eAchivementType.TwoCool1:
            case eAchivementType.TwoCool2:
            case eAchivementType.TwoCool3:
            case eAchivementType.TwoCool4:
            case eAchivementType.TwoCool5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_CHAR_OWNED_TYPE"), Threshold, "Two");
                break;
            case eAchivementType.ThreesACrowd1:
            case eAchivementType.ThreesACrowd2:
            case eAchivementType.ThreesACrowd3:
            case eAchivementType.ThreesACrowd4:
            case eAchivementType.ThreesACrowd5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_CHAR_OWNED_TYPE"), Threshold, "Three");
                break;
            case eAchivementType.FourTheWin1:
            case eAchivementType.FourTheWin2:
            case eAchivementType.FourTheWin3:
            case eAchivementType.FourTheWin4:
            case eAchivementType.FourTheWin5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_CHAR_OWNED_TYPE"), Threshold, "Four");
                break;
            case eAchivementType.OneToWatch1:
            case eAchivementType.OneToWatch2:
            case eAchivementType.OneToWatch3:
            case eAchivementType.OneToWatch4:
            case eAchivementType.OneToWatch5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_CHAR_MAX_UPGRADE_TYPE"), Threshold, "One");
                break;
            case eAchivementType.TwoTheMax1:
            case eAchivementType.TwoTheMax2:
            case eAchivementType.TwoTheMax3:
            case eAchivementType.TwoTheMax4:
            case eAchivementType.TwoTheMax5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_CHAR_MAX_UPGRADE_TYPE"), Threshold, "Two");
                break;
            case eAchivementType.ThirdGeneration1:
            case eAchivementType.ThirdGeneration2:
            case eAchivementType.ThirdGeneration3:
            case eAchivementType.ThirdGeneration4:
            case eAchivementType.ThirdGeneration5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_CHAR_MAX_UPGRADE_TYPE"), Threshold, "Three");
                break;
            case eAchivementType.FourTheAges1:
            case eAchivementType.FourTheAges2:
            case eAchivementType.FourTheAges3:
            case eAchivementType.FourTheAges4:
            case eAchivementType.FourTheAges5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_CHAR_MAX_UPGRADE_TYPE"), Threshold, "Four");
                break;
            case eAchivementType.PowerUp1:
            case eAchivementType.PowerUp2:
            case eAchivementType.PowerUp3:
            case eAchivementType.PowerUp4:
            case eAchivementType.PowerUp5:
                s = string.Format(I2.Loc.ScriptLocalization.Get("k_ACH_DESC2_POWERUP"), (Threshold));
                break;
            default:
                // Types without a description key fall back to showing the raw enum name.
                s = AchivementType.ToString();
                break;
        }
        return s;
    }

    public string Pack()
    {
        // Format is ID, Threshold, Count, IsComplete, IsRewarded, each followed by the separator,
        // e.g. "4$$;10$$;3$$;0$$;0$$;". Load depends on this field order.
        return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}",
            this.AchivementID, _sep,
            this.Threshold, _sep,
            this.Count, _sep,
            this.IsComplete ? 1 : 0, _sep,
            this.IsRewarded ? 1 :0, _sep);
    }

    /// <summary>
    /// Null or empty data leaves the current values as they are.
    /// </summary>
    public void Load(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] sep = { _sep };
            // The trailing separator leaves an empty sixth element, which is ignored. Data with
            // fewer than five elements throws an index error, and a non-numeric element throws
            // from Convert.ToInt32.
            string[] splitdata = data.Split(sep, System.StringSplitOptions.None);

            if (splitdata != null)
            {
                int i = 0;
                // Fields must be read in the same order that Pack writes them.
                this.AchivementID = splitdata[i++];
                this.Threshold = System.Convert.ToInt32(splitdata[i++]);
                this.Count = System.Convert.ToInt32(splitdata[i++]);
                this.IsComplete = System.Convert.ToInt32(splitdata[i++]) == 1 ? true : false;
                this.IsRewarded = System.Convert.ToInt32(splitdata[i++]) == 1 ? true : false;
            }
        }
    }
}
#endregion

public class AchivementHandlerBase
{
    public static System.Action OnInboxRewardsAdded;
    public AchivementBase m_achivementBase;
    /// <summary>
    /// Guards against double subscription: RegisterCallBack adds the handler only while this is
    /// false, and DeRegisterCallBack removes it only while true.
    /// </summary>
    protected bool m_isRegister;
    public AchivementHandlerBase(AchivementBase achivementBase)
    {
        m_achivementBase = achivementBase;
        // Percent sent to game services, e.g. Count 3 of Threshold 10 gives 30. A Threshold of 0
        // gives infinity, or NaN when Count is also 0.
        float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
        // Progress is reported as soon as a handler is built, before any callback is registered,
        // so restored counts reach game services on startup.
        DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
    }
    ~AchivementHandlerBase()
    {

    }

    public virtual void RegisterCallBack()
    {
        m_isRegister = true;
    }

    public virtual void DeRegisterCallBack()
    {
        m_isRegister = false;
    }
    
    public virtual void ReportProgressAtGameEnd()
    {
    }

    public virtual void AddRewardsToInbox(eAchivementType _Id, eItemCategory _type, int _subtype1, int _subtype2, int _qty)
    {
        string rewardData = string.Empty;
        rewardData += _type.ToString() + ";";
        rewardData += InboxMessage.GetType1(_type, _subtype1) + ";";
        rewardData += InboxMessage.GetType2(_type, _subtype2) + ";";
        rewardData += _qty.ToString();
        // Reward string ends up as "YES,,,,CURRENCY;<type1>;<type2>;<qty>". The category goes
        // first and the quantity last; the _Id argument is not used in it.
        rewardData = "YES,,,," + rewardData;
        //Push this message to inbox
        ZalreLia.InboxSystem.InboxSystem.PushLocalRewardData(new ZalreLia.InboxSystem.Reward
        {
            rewardName = m_achivementBase.GetAchHeadingText(),
            description = m_achivementBase.GetAchCompleteText(),
            rewardData = rewardData,
        });
        m_achivementBase.IsRewarded = true;
        // Listeners are told only after the reward has been pushed, so they see it in the inbox.
        if (OnInboxRewardsAdded != null)
        {
            OnInboxRewardsAdded();
        }
    }
}

/// <summary>
/// Played the game Story Modes - Single/Multiplayer
/// </summary>
public class AchStoriedAccomplish : AchivementHandlerBase
{
    public AchStoriedAccomplish(AchivementBase achivementBase) : base(achivementBase)
    { }
    /// <summary>
    /// While registered, the manager's event holds a reference to this object, so it is normally
    /// unregistered before collection. This call is then a no-op through the m_isRegister check.
    /// </summary>
    ~AchStoriedAccomplish()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_onEpisodeComplete += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_onEpisodeComplete -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    void OnCondition(eGameMode _mode)
    {
        if (!m_achivementBase.IsComplete)
        {
            // Only story mode episodes count; other modes are ignored while the achievement is
            // still open.
            if (_mode == eGameMode.STORY_MODE)
            {
                // Each story completion adds one, so progress builds up across sessions through
                // the packed Count.
                m_achivementBase.Count = m_achivementBase.Count + 1;
                m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
                float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
                DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
                if (m_achivementBase.IsComplete)
                {
                    // Unsubscribing inside the event is allowed, because the running invocation
                    // uses the delegate list as it was when raised. The IsComplete check also
                    // stops any repeat reward.
                    DeRegisterCallBack();
                    PanelNotification.AddMessage(m_achivementBase);
                    // Gold is sent to the inbox as a currency reward with subtype 0. The -1 second
                    // subtype is passed on to InboxMessage.GetType2 as it is.
                    AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                    RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
                }
            }
        }
    }
}

/// <summary>
/// Counts specials performed; progress is reported at game end - Single/Multiplayer
/// </summary>
public class AchSomethingSpecial : AchivementHandlerBase
{
    public AchSomethingSpecial(AchivementBase achivementBase) : base(achivementBase)
    { }
    ~AchSomethingSpecial()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnSpecialDone += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnSpecialDone -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    /// <summary>
    /// Specials only add to Count during a fight. Completion, the reward and progress reporting all
    /// happen here, once per game end.
    /// </summary>
    public override void ReportProgressAtGameEnd()
    {
        base.ReportProgressAtGameEnd();
        if (!m_achivementBase.IsComplete)
        {
            m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
            // Count can pass Threshold during a fight, so the percent is capped, e.g. 12 of 10
            // gives 120, reported as 100.
            float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
            if (complete > 100.0f)
                complete = 100.0f;
            DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
            if (m_achivementBase.IsComplete)
            {
                DeRegisterCallBack();
                // Counts achievements unlocked in this fight. Only this handler increments it in
                // this file.
                GameManager.Instance.AchivementManager.m_AchUnlockedInFight++;
                PanelNotification.AddMessage(m_achivementBase);
                AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
            }
        }
    }
    void OnCondition(eCardTier _tier, bool isRev)
    {
        if (!m_achivementBase.IsComplete)
        {
            // No reporting or completion check here; that work waits for ReportProgressAtGameEnd.
            m_achivementBase.Count = m_achivementBase.Count + 1;
        }
    }
}

/// <summary>
/// Own a number of one-star characters - Single/Multiplayer
/// </summary>
public class AchStarMan : AchivementHandlerBase
{
    public AchStarMan(AchivementBase achivementBase) : base(achivementBase)
    { }
    ~AchStarMan()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharOwnedForRarity += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharOwnedForRarity -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    /// <summary>
    /// _wrestCount is treated as the total owned at this rarity, so Count is replaced, not added
    /// to. Repeated events with the same total have no further effect.
    /// </summary>
    void OnCondition(eRarity _rarity, int _wrestCount)
    {
        if (!m_achivementBase.IsComplete)
        {
            // All four ownership handlers share one event and each one filters by its own rarity.
            if (_rarity == eRarity.STAR_1)
            {
                // Count can jump past Threshold, and the percent is not capped here, e.g. 7 of 5
                // reports 140.
                m_achivementBase.Count = _wrestCount;
                m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
                float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
                DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
                if (m_achivementBase.IsComplete)
                {
                    DeRegisterCallBack();
                    PanelNotification.AddMessage(m_achivementBase);
                    AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                    RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
                }
            }
        }
    }
}

/// <summary>
/// Own a number of two-star characters - Single/Multiplayer
/// </summary>
public class AchTwoCool : AchivementHandlerBase
{
    public AchTwoCool(AchivementBase achivementBase) : base(achivementBase)
    { }
    ~AchTwoCool()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharOwnedForRarity += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharOwnedForRarity -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    void OnCondition(eRarity _rarity, int _wrestCount)
    {
        if (!m_achivementBase.IsComplete)
        {
            if (_rarity == eRarity.STAR_2)
            {
                // Total owned for two-star; it replaces Count, not adds to it.
                m_achivementBase.Count = _wrestCount;
                m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
                float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
                DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
                if (m_achivementBase.IsComplete)
                {
                    DeRegisterCallBack();
                    PanelNotification.AddMessage(m_achivementBase);
                    AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                    RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
                }
            }
        }
    }
}

/// <summary>
/// Own a number of three-star characters - Single/Multiplayer
/// </summary>
public class AchThreesACrowd : AchivementHandlerBase
{
    public AchThreesACrowd(AchivementBase achivementBase) : base(achivementBase)
    { }
    ~AchThreesACrowd()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharOwnedForRarity += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharOwnedForRarity -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    void OnCondition(eRarity _rarity, int _wrestCount)
    {
        if (!m_achivementBase.IsComplete)
        {
            if (_rarity == eRarity.STAR_3)
            {
                // Total owned for three-star; it replaces Count.
                m_achivementBase.Count = _wrestCount;
                m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
                float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
                DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
                if (m_achivementBase.IsComplete)
                {
                    DeRegisterCallBack();
                    PanelNotification.AddMessage(m_achivementBase);
                    AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                    RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
                }
            }
        }
    }
}

/// <summary>
/// Own a number of four-star characters - Single/Multiplayer
/// </summary>
public class AchFourTheWin : AchivementHandlerBase
{
    public AchFourTheWin(AchivementBase achivementBase) : base(achivementBase)
    { }
    ~AchFourTheWin()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharOwnedForRarity += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharOwnedForRarity -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    void OnCondition(eRarity _rarity, int _wrestCount)
    {
        if (!m_achivementBase.IsComplete)
        {
            if (_rarity == eRarity.STAR_4)
            {
                // Total owned for four-star; it replaces Count.
                m_achivementBase.Count = _wrestCount;
                m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
                float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
                DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
                if (m_achivementBase.IsComplete)
                {
                    DeRegisterCallBack();
                    PanelNotification.AddMessage(m_achivementBase);
                    AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                    RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
                }
            }
        }
    }
}

/// <summary>
/// Max out one-star characters - Single/Multiplayer
/// </summary>
public class AchOneToWatch : AchivementHandlerBase
{
    public AchOneToWatch(AchivementBase achivementBase) : base(achivementBase)
    { }
    ~AchOneToWatch()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharMaxedOut += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharMaxedOut -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    /// <summary>
    /// Each maxed-out event adds one, so the same character being reported twice would count twice.
    /// </summary>
    void OnCondition(CharacterDetails _char)
    {
        if (!m_achivementBase.IsComplete)
        {
            // The four maxed-out handlers share one event and each filters by the character's
            // rarity.
            if (_char.CharacterRarity == eRarity.STAR_1)
            {
                m_achivementBase.Count = m_achivementBase.Count + 1;
                m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
                float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
                DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
                if (m_achivementBase.IsComplete)
                {
                    DeRegisterCallBack();
                    PanelNotification.AddMessage(m_achivementBase);
                    AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                    RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
                }
            }
        }
    }
}

/// <summary>
/// Max out two-star characters - Single/Multiplayer
/// </summary>
public class AchTwoTheMax : AchivementHandlerBase
{
    public AchTwoTheMax(AchivementBase achivementBase) : base(achivementBase)
    { }
    ~AchTwoTheMax()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharMaxedOut += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharMaxedOut -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    void OnCondition(CharacterDetails _char)
    {
        if (!m_achivementBase.IsComplete)
        {

            // Only two-star characters count toward this achievement.
            if (_char.CharacterRarity == eRarity.STAR_2)
            {
                m_achivementBase.Count = m_achivementBase.Count + 1;
                m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
                float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
                DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
                if (m_achivementBase.IsComplete)
                {
                    DeRegisterCallBack();
                    PanelNotification.AddMessage(m_achivementBase);
                    AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                    RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
                }
            }
        }
    }
}

/// <summary>
/// Max out three-star characters - Single/Multiplayer
/// </summary>
public class AchThirdGeneration : AchivementHandlerBase
{
    public AchThirdGeneration(AchivementBase achivementBase) : base(achivementBase)
    { }
    ~AchThirdGeneration()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharMaxedOut += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharMaxedOut -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    void OnCondition(CharacterDetails _char)
    {
        if (!m_achivementBase.IsComplete)
        {

            // Only three-star characters count toward this achievement.
            if (_char.CharacterRarity == eRarity.STAR_3)
            {
                m_achivementBase.Count = m_achivementBase.Count + 1;
                m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
                float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
                DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
                if (m_achivementBase.IsComplete)
                {
                    DeRegisterCallBack();
                    PanelNotification.AddMessage(m_achivementBase);
                    AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                    RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
                }
            }
        }
    }
}

/// <summary>
/// Max out four-star characters - Single/Multiplayer
/// </summary>
public class AchFourTheAges : AchivementHandlerBase
{
    public AchFourTheAges(AchivementBase achivementBase) : base(achivementBase)
    { }
    ~AchFourTheAges()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharMaxedOut += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_OnCharMaxedOut -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    void OnCondition(CharacterDetails _char)
    {
        if (!m_achivementBase.IsComplete)
        {
            // Only four-star characters count toward this achievement.
            if (_char.CharacterRarity == eRarity.STAR_4)
            {
                m_achivementBase.Count = m_achivementBase.Count + 1;
                m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
                float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
                DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
                if (m_achivementBase.IsComplete)
                {
                    DeRegisterCallBack();
                    PanelNotification.AddMessage(m_achivementBase);
                    AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                    RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
                }
            }
        }
    }
}

/// <summary>
/// Use a combined total of boosts
/// </summary>
public class AchPowerUp : AchivementHandlerBase
{
    public AchPowerUp(AchivementBase achivementBase) : base(achivementBase)
    { }
    ~AchPowerUp()
    {
        DeRegisterCallBack();
    }
    public override void RegisterCallBack()
    {
        if (!m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_BoostUsed += OnCondition;
            base.RegisterCallBack();
        }
    }
    public override void DeRegisterCallBack()
    {
        if (m_isRegister)
        {
            GameManager.Instance.AchivementManager.m_BoostUsed -= OnCondition;
            base.DeRegisterCallBack();
        }
    }
    /// <summary>
    /// Every boost counts the same, whatever its type, so progress is a combined total.
    /// </summary>
    void OnCondition(BoostBase _boost)
    {
        if (!m_achivementBase.IsComplete)
        {
            // Count goes up by one per boost; completion and reporting happen straight away, not
            // at game end.
            m_achivementBase.Count = m_achivementBase.Count + 1;
            m_achivementBase.IsComplete = m_achivementBase.Count >= m_achivementBase.Threshold;
            float complete = (100f * m_achivementBase.Count) / (m_achivementBase.Threshold);
            DORTEDEXGameServices.Instance.ReportProgress(m_achivementBase.GooglePlayAchivementID, complete);
            if (m_achivementBase.IsComplete)
            {
                DeRegisterCallBack();
                PanelNotification.AddMessage(m_achivementBase);
                AddRewardsToInbox(m_achivementBase.AchivementType, eItemCategory.CURRENCY, 0, -1, m_achivementBase.goldRwd);
                RGA.OnAchievementCompleted(m_achivementBase.AchivementType.ToString(), 0, true, NorneRex.eCurrency.Gold, m_achivementBase.goldRwd);
            }
        }
    }
}
