/*
 * Holds the player's progression sections (main and extended stories, PvP, rival, tutorial, store,
 * offers, subscriptions, event, alliance and alliance season data) and converts them to and from a
 * keyed dictionary. Pack stores each section's packed form under a fixed key, with extended
 * stories and overall story progression handled by the StoryModeMgr. Load dispatches on those keys
 * and then always runs the offer data's parameterless Load. Story accessors share one index rule:
 * a negative index means the main story, and 0 and up index the extended list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerProgressionData
{
    /// <summary>
    /// Main story progression, addressed by index -1 (or any negative index) in the accessors
    /// below.
    /// </summary>
    private StoryModeProgressionData m_storyMode;
    /// <summary>
    /// Extended stories, addressed by indices 0 and up in the same accessors.
    /// </summary>
    private List<StoryModeProgressionData> m_storyModeExt;
    private PvPProgressionData m_PvPProgressionData;
    private PvPRivalProgressionData m_pvpRivalMode;
    private TutorialProgressionData m_tutorial;
    private int m_pvpSecondaryProgression;
    private int m_pveProgressionShards;
    private StoreDataProgression m_StoreData;
    private OfferSaveData m_OfferData;
    private StoreSubscriptionSaveData m_SubscriptionData;
    private EventCommonData m_pveCommonData;
    private EventCommonData m_allianceEventCommonData;
    private AllianceSeason m_AllianceSeasonData;

    public PlayerProgressionData()
    {
        m_storyMode = new StoryModeProgressionData(); // (for saving/loading)
        m_storyModeExt = new List<StoryModeProgressionData>();
        m_PvPProgressionData = new PvPProgressionData();
        m_pvpRivalMode = new PvPRivalProgressionData();
        m_tutorial = new TutorialProgressionData();
        m_StoreData = new StoreDataProgression();
        m_OfferData = new OfferSaveData();
        m_SubscriptionData = new StoreSubscriptionSaveData();

        PvECommonData = new EventCommonData();
        AllianceCommonData = new EventCommonData();
        m_AllianceSeasonData = new AllianceSeason();
    }

    public PvPProgressionData PvPProgressionData
    {
        get
        {
            return m_PvPProgressionData;
        }
        set
        {
            m_PvPProgressionData = value;
        }
    }
    
    public PvPRivalProgressionData PvPRivalData
    {
        get
        {
            return m_pvpRivalMode;
        }
        set
        {
            m_pvpRivalMode = value;
        }
    }
    
    public TutorialProgressionData TutorialData
    {
        get
        {
            return m_tutorial;
        }
        set
        {
            m_tutorial = value;
        }
    }
    
    public StoreDataProgression StoreData
    {
        get
        {
            return m_StoreData;
        }
        set
        {
            m_StoreData = value;
        }
    }
    public OfferSaveData OfferData
    {
        get { return m_OfferData; }
        set { m_OfferData = value; }
    }

    public StoreSubscriptionSaveData SubscriptionSaveData
    {
        get
        {
            return m_SubscriptionData;
        }
        set
        {
            m_SubscriptionData = value;
        }
    }

    public EventCommonData PvECommonData
    {
        get
        {
            return m_pveCommonData;
        }
        set
        {
            m_pveCommonData = value;
        }
    }

    public EventCommonData AllianceCommonData
    {
        get
        {
            return m_allianceEventCommonData;
        }
        set
        {
            m_allianceEventCommonData = value;
        }
    }

    public AllianceSeason AllianceSeasonData
    {
        get
        {
            return m_AllianceSeasonData;
        }
        set
        {
            m_AllianceSeasonData = value;
        }
    }

    /// <summary>
    /// Initialises only the main story; extended stories are set up by InitializeStoryMode_Ext.
    /// </summary>
    public void InitializeStoryMode()
    {
        if (m_storyMode != null)
        {
            m_storyMode.InitFromSO(-1); // init story progression details from so : needed for first time data creation/first time ever
        }
        else
        {
            Debug.Log("Story mode is null");
        }
    }

    /// <summary>
    /// Appends one new extended story per configured ExtStoryCount and initialises each with its
    /// own index. It expects the list to start empty: with two existing entries and a count of 3,
    /// the list would grow to five while indices 0 to 2, the older entries, get initialised.
    /// </summary>
    public void InitializeStoryMode_Ext()
    {
        int count = GameManager.Instance.m_gameVariables.StoryModeConfig.ExtStoryCount;
        for(int i = 0; i < count; i++)
        {
            this.AddExtendedStory(new StoryModeProgressionData());
            m_storyModeExt[i].InitFromSO(i);
        }
    }
    
    #region PACKING
    /// <summary>
    /// Each section goes under a fixed key that Load matches. The main story is packed with index
    /// -1.
    /// </summary>
    public Dictionary<string, object> Pack()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("tutorial", m_tutorial.Pack());
        dict.Add("storyMode", m_storyMode.Pack(-1));
        dict.Add("storyModeExt", GameManager.Instance.StoryModeMgr.PackStoryExtended_Progression( m_storyModeExt));
        dict.Add("PvPProgression", m_PvPProgressionData.Pack());
        string pvpRivalData = PvPRivalData.Pack();
        dict.Add("pvpRivalMode", pvpRivalData);
        dict.Add("storeData", m_StoreData.Pack());
        dict.Add("subscriptionData", m_SubscriptionData.Pack());
        dict.Add("pveCommonData", PvECommonData.Pack());
        dict.Add("allianceCommonData", AllianceCommonData.Pack());
        dict.Add("allianceSeason", AllianceSeasonData.Pack());
        dict.Add("storyProgression", GameManager.Instance.StoryModeMgr.Pack());
        
        return dict;
    }
    #endregion PACKING
    
    #region UNPACKING
    /// <summary>
    /// Keys are handled in dictionary enumeration order, and unknown keys are ignored. Each value
    /// must have the type its section expects (a List&lt;object&gt; for tutorial, a string for the
    /// rest), since the as casts yield null otherwise.
    /// </summary>
    public void Load(Dictionary<string, object> data)
    {
        // A null or empty dictionary skips every section.
        if (data != null && data.Count > 0)
        {
            foreach (KeyValuePair<string, object> v in data)
            {
                if(v.Key == "storyMode")
                {
                    // The main story is re-initialised from the authored data before the saved
                    // string is applied on top of it.
                    m_storyMode.InitFromSO(-1);
                    m_storyMode.Load(v.Value as string, -1);
                }
                else if (v.Key == "storyModeExt")
                {

                    string sdata = v.Value as string;
                    // An empty extended-story value leaves the existing list as it is.
                    if(!string.IsNullOrEmpty(sdata))
                    {
                        GameManager.Instance.StoryModeMgr.LoadStoryExtended_Progression(m_storyModeExt, sdata);
                    }
                }
                else if(v.Key == "PvPProgression")
                {
                    m_PvPProgressionData.Load(v.Value as string);
                }
                else if(v.Key == "pvpRivalMode")
                {
                    PvPRivalData.Load(v.Value as string);
                }
                else if(v.Key == "tutorial")
                {
                    m_tutorial.Load(v.Value as List<object>);
                }                     
                else if(v.Key == "storeData")
                {
                    m_StoreData.Load(v.Value as string);
                }
                else if(v.Key == "offerData")
                {
                    m_OfferData.Load(v.Value as string);
                    m_OfferData.Pack();
                }
                else if(v.Key == "subscriptionData")
                {
                    m_SubscriptionData.Load(v.Value as string);
                }
                else if(v.Key == "pveCommonData")
                {
                    PvECommonData.Load(v.Value as string);
                }
                else if(v.Key == "allianceCommonData")
                {
                    AllianceCommonData.Load(v.Value as string);
                }
                else if(v.Key == "allianceSeason")
                {
                    AllianceSeasonData.Load(v.Value as string);
                }
                else if(v.Key == "storyProgression")
                {
                    GameManager.Instance.StoryModeMgr.Load(v.Value as string);
                }
            }
        }
        // Runs after all keys, whether or not offer data was present in the dictionary.
        m_OfferData.Load();
    }
    #endregion UNPACKING
    
    public void Init(Dictionary<string, object> data, int a_storyIndex)
    {
    }
    
    /// <summary>
    /// A negative index returns the main story. Any other index goes straight to the extended list,
    /// and an index past its end throws ArgumentOutOfRangeException.
    /// </summary>
    public StoryModeProgressionData GetStoryModeData(int a_index)
    {
        if(a_index < 0)
            return m_storyMode;
        
        return m_storyModeExt[a_index] as StoryModeProgressionData;
    }
    
    /// <summary>
    /// True only for an existing extended-story index. It returns false for negative indices, even
    /// though GetStoryModeData accepts them as the main story.
    /// </summary>
    public bool GetStoryModeDataValid(int a_index)
    {
        if(a_index < 0 || a_index >= m_storyModeExt.Count)
            return false;
        
        return true;
    }
    
    /// <summary>
    /// Replaces an entry and never adds one: a non-negative index must already exist in the
    /// extended list. Use AddExtendedStory to grow the list.
    /// </summary>
    public void SetStoryModeData(StoryModeProgressionData a_data, int a_index)
    {
        if(a_index < 0)
            m_storyMode = a_data;
        else
            m_storyModeExt[a_index] = a_data;
    }
    
    public void AddExtendedStory(StoryModeProgressionData a_data)
    {
        m_storyModeExt.Add(a_data);
    }
    
    /// <summary>
    /// Returns 0 when the extended list is null.
    /// </summary>
    public int GetExtStoryCount()
    {
        if(m_storyModeExt != null)
            return m_storyModeExt.Count;
        else
            return 0;
    }
    
    /// <summary>
    /// Resets the main story and every extended story.
    /// </summary>
    public void ResetAllStories()
    {
        m_storyMode.ResetAll();
        for(int i = 0; i < m_storyModeExt.Count; i++)
            m_storyModeExt[i].ResetAll();
    }

    /// <summary>
    /// Returns the league id of the active alliance season, or an empty string when no season is
    /// active.
    /// </summary>
    public string GetAllianceSeasonsEventID()
    {
        if (AllianceSeasonData.activeSeason != null)
        {
            return AllianceSeasonData.activeSeason.league.id;
        }
        return string.Empty;
    }
}
