/*
 * Holds one player's persistent state and converts the saved part to and from a single
 * '^'-separated string. That state covers owned characters keyed by name plus rarity, wallets, XP,
 * energy, inventory, team systems, belt flags and session and purchase fields. The constructor
 * builds every sub-object and subscribes to the profile-score success event. Load then restores
 * fields from a saved string and reconciles the stored build version with the running app, after
 * which Initialiaze prepares character details, XP, energy and the profile summary. Adding
 * characters keeps the tracked best character current and raises quest, achievement and analytics
 * notifications, and the rating helpers all sort or filter the same owned-character dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriviTec;

public class PlayerData
{
    /// <summary>
    /// Persisted build string; Load compares it with UnityEngine.Application.version to detect the
    /// first launch after an app update, and an empty value is replaced by the running version.
    /// </summary>
    public string m_buildVersion = string.Empty;
    public string m_intallDate = string.Empty;
    public string m_lastSpentIAPDate = string.Empty;
    public string m_lastIapItem = string.Empty;
    public string m_lastPvELeagueId = string.Empty;
    public string m_LaunchDate = string.Empty;
    public string m_previousBuildVersion = string.Empty;
    public string m_localRewardPushKey = string.Empty;

    SummaryData m_summaryData = null;
    /// <summary>
    /// Keyed by the character name's ToString followed by the rarity's ToString, so each name and
    /// rarity pair has one entry whose Quantity counts copies.
    /// </summary>
    Dictionary<string, COwnedCharacter> m_ownedCharacters = null;
    NorneRex.dq m_wallet;
    AllianceWallet m_allianceWallet;
    XpLevels m_XpLevels = null;
    TeamSystem m_teamSystem = null;
    PlayerEnergy m_PlayerEnergy;
    PlayerModeEnergy m_PlayerModeEnergy;

    PlayerInventory m_PlayerInventory;

    /// <summary>
    /// Names of characters added for the first time; persisted through PackNewCharacters and
    /// restored by UnPackNewCharacters.
    /// </summary>
    List<string> m_newOwnedCharacters;
    //temp track top character
    SquadInfo m_bestCharacter;
    /// <summary>
    /// Average rating of the top characters, written by CalculateTopCharactersAverage or the
    /// CurrentAverageRating setter.
    /// </summary>
    float m_averageRatingTopChars;

    bool m_bWorldChampionshipBeltWon = false;
    bool m_bTagTeamChampionshipBeltWon = false;
    bool m_bUniversalChampionshipBeltWon = false;
    bool m_bIntercontinentalChampionshipBeltWon = false;

    public BeltBonusList m_activeBeltBonusList;

    /// <summary>
    /// Persisted as a uint and read back in Load through an int parse with 0 as the fallback.
    /// </summary>
    public uint m_sessionCount = 0;
    public double m_totalAmountSpent = 0;
    public double m_lastAmountSpent = 0;
    public bool m_isFBLoginRewarded=false;
    public bool m_hasUpdatedSources = false;
 
 
    /// <summary>
    /// Persisted as the enum's int value; when it equals BLOCK after Load, a plugin variable
    /// decides whether RGA.BlockAllRGA is set.
    /// </summary>
    public eUserControlStatus m_HackerState = eUserControlStatus.NONE;

    ProfileSelectData m_profileSelectData;

    private PlayerTeamSystem m_PlayerTeamSystem;

    DORTEDEXAllianceMemberStats m_allianceMemeberStats=null;

    /// <summary>
    /// Created lazily on first read, so the getter never returns null unless null was assigned
    /// through the setter.
    /// </summary>
    public DORTEDEXAllianceMemberStats AllianceMemberStats
    {
        get
        {
            if (m_allianceMemeberStats == null) { m_allianceMemeberStats = new DORTEDEXAllianceMemberStats(); }
            return m_allianceMemeberStats;
        }
        set
        {
            m_allianceMemeberStats = value;
        }
    }

    public bool IsEulaAccepted
    {
        get;
        set;
    }

    /// <summary>
    /// Resolved on every read from the team system for GameManager's current mode, so the same
    /// property returns different teams as the mode changes.
    /// </summary>
    public Team CurrentTeam
    {
        get
        {
            return m_teamSystem.GetTeam(GameManager.Instance.CurrentMode);
        }
    }

    public Team RivalDefenseTeam
    {
        get
        {
            return m_teamSystem.GetPvPRivalDefenseTeam;
        }
    }

    public TeamSystem MyTeam
    {
        get
        {
            return m_teamSystem;
        }
    }

    public XpLevels MyXpLevels
    {
        get { return m_XpLevels; }
    }

    public PlayerEnergy PlayerEnergy
    {
        get { return m_PlayerEnergy; }

    }

    public PlayerModeEnergy PlayerModeEnergy
    {
        get { return m_PlayerModeEnergy; }
    }

    public NorneRex.dq MyWallet
    {
        get { return m_wallet; }
    }

    public AllianceWallet MyAllianceWallet
    {
        get
        {
            return m_allianceWallet;
        }
    }

    public PlayerInventory MyPlayerInventory
    {
        get
        {
            return m_PlayerInventory;
        }
    }

    public SquadInfo BestCharacter
    {
        get
        {
            return m_bestCharacter;
        }
    }

    public List<string> NewOwnedCharacters
    {
        get
        {
            return m_newOwnedCharacters;
        }
    }

    public Dictionary<string, COwnedCharacter> OwnedCharacters
    {
        get
        {
            return m_ownedCharacters;
        }
    }

    public SummaryData MySummaryData
    {
        get
        {
            return m_summaryData;
        }
        set
        {
            m_summaryData = value;
        }
    }



    public float CurrentAverageRating
    {
        get
        {
            return m_averageRatingTopChars;
        }
        set
        {
            m_averageRatingTopChars = value;
        }
    }

    public bool IsWorldChampionshipBeltWon
    {
        get
        {
            return m_bWorldChampionshipBeltWon;
        }
        set
        {
            m_bWorldChampionshipBeltWon = value;
        }
    }

    public bool IsTagTeamChampionshipBeltWon
    {
        get
        {
            return m_bTagTeamChampionshipBeltWon;
        }
        set
        {
            m_bTagTeamChampionshipBeltWon = value;
        }
    }

    public bool IsUniversalChampionshipBeltWon
    {
        get
        {
            return m_bUniversalChampionshipBeltWon;
        }
        set
        {
            m_bUniversalChampionshipBeltWon = value;
        }
    }

    public bool IsInterContinentalChampionshipBeltWon
    {
        get
        {
            return m_bIntercontinentalChampionshipBeltWon;
        }
        set
        {
            m_bIntercontinentalChampionshipBeltWon = value;
        }
    }

    public BeltBonusList ActiveBeltBonus
    {
        get
        {
            return m_activeBeltBonusList;
        }
        set
        {
            m_activeBeltBonusList = value;
        }
    }


    public ProfileSelectData ProfileSelectData
    {
        get
        {
            return m_profileSelectData;
        }
        set
        {
            m_profileSelectData = value;
        }
    }

    public PlayerTeamSystem MyPlayerTeamSystem
    {
        get
        {
            return m_PlayerTeamSystem;
        }
    }

    /// <summary>
    /// Separator between names in the packed new-character list. It is a string rather than a char,
    /// so UnPackNewCharacters splits with the string overload.
    /// </summary>
    private string _stSep = "69;";

    /// <summary>
    /// Builds every owned sub-object so Load and Initialiaze can use them without null checks, then
    /// subscribes to the static profile-score success event.
    /// </summary>
    public PlayerData()
    {
        m_ownedCharacters = new Dictionary<string, COwnedCharacter>();
        m_XpLevels = new XpLevels();
        m_wallet = new NorneRex.dq();
        m_allianceWallet = new AllianceWallet();
        m_PlayerEnergy = new PlayerEnergy();
        m_PlayerModeEnergy = new PlayerModeEnergy();
        m_teamSystem = new TeamSystem();
        m_summaryData = new SummaryData();
        m_PlayerInventory = new PlayerInventory();
        m_newOwnedCharacters = new List<string>();

        IsWorldChampionshipBeltWon = false;
        IsTagTeamChampionshipBeltWon = false;
        IsUniversalChampionshipBeltWon = false;
        IsInterContinentalChampionshipBeltWon = false;
        m_activeBeltBonusList = new BeltBonusList();

        m_profileSelectData = new ProfileSelectData();

        // The field is still null at this point, so this branch always creates the team system.
        if(m_PlayerTeamSystem == null)
        {
            m_PlayerTeamSystem = new PlayerTeamSystem();
        }

        // The handler is attached to a static event, so it stays attached until the finalizer
        // detaches it.
        BriviTecMultiplayer.OnUpdateProfileScoresSuccessEvent += OnUpdateProfileScoresSuccessEvent;
    }

    /// <summary>
    /// Empties the owned characters and inventory, drops references to them, and detaches the
    /// static event handler added in the constructor.
    /// </summary>
    ~PlayerData()
    {
        Clear();
        m_ownedCharacters = null;
        m_PlayerInventory = null;
        m_PlayerTeamSystem = null;

        BriviTecMultiplayer.OnUpdateProfileScoresSuccessEvent -= OnUpdateProfileScoresSuccessEvent;
    }

    /// <summary>
    /// Follows up on a successful profile-score update according to the tag passed with the
    /// request. "OnLevelUp" re-sends the packed profile summary as the player's customData
    /// attribute, and "OnSpenderTypeChanged" refreshes the running leagues; any other tag does
    /// nothing.
    /// </summary>
    void OnUpdateProfileScoresSuccessEvent(RG_ProfileScores scores, string tag)
    {
        if (tag == "OnLevelUp")
        {
            BriviTecMultiplayer.Instance.CurrentPlayer.UpdateAttribute("customData", GameManager.Instance.MyPlayerData.ProfileSelectData.Pack(), string.Empty);
        }
        else if (tag == "OnSpenderTypeChanged")
        {
            BriviTecMultiplayer.Instance.GetRunningLeagues_RG(null);
        }
    }

    /// <summary>
    /// Empties only the owned characters and inventory; wallets, XP, flags and other fields keep
    /// their values.
    /// </summary>
    public void Clear()
    {
        m_ownedCharacters.Clear();
        m_PlayerInventory.Clear();
    }

    public void InitialiazeTeamSystem()
    {
        m_teamSystem.InitializeTeamSystem();
    }

    /// <summary>
    /// Meant to run after the owned characters and best character are in place, because it
    /// refreshes every character's details and then seeds the profile summary from XP level,
    /// wallet, owned count and best character.
    /// </summary>
    public void Initialiaze()
    {
        foreach (KeyValuePair<string, COwnedCharacter> entry in OwnedCharacters)
        {
            entry.Value.Character.InitCharacterDetails(true);
        }

        // Initialize XP and Energy levels //
        m_XpLevels.Initialize();
        m_PlayerEnergy.Init();
        m_PlayerModeEnergy.Init();

        // Packs the best character as its ID and rarity joined by '^', which is the same format
        // SetTopCharacter writes to ProfileSelectData.BestCharacter.
        m_profileSelectData.Init((int)MyXpLevels.CurrentXpLevel, (long)MyWallet.huu, OwnedCharacters.Count, BestCharacter.ID.ToString() + "^" + BestCharacter.Rarity.ToString(), m_PlayerTeamSystem.GetMySelectedShowType().ToString());

        m_PlayerTeamSystem.Initialize();
    }

    /// <summary>
    /// Returns null when either enum is its None value or when the pair is not owned, so callers
    /// must null-check the result.
    /// </summary>
    public COwnedCharacter GetOwnedCharacter(eCharacterNames name, eRarity rarity)
    {
        if (name == eCharacterNames.None || rarity == eRarity.NONE)
        {
            return null;
        }

        // For example, a name whose ToString is "Foo" with rarity STAR_3 gives the key
        // "FooSTAR_3"; every lookup, add and remove in this class builds keys the same way.
        string key = name.ToString() + rarity.ToString();
        COwnedCharacter youngChar;
        if (m_ownedCharacters.ContainsKey(key))
        {
            youngChar = m_ownedCharacters[key];
        }
        else
        {
            youngChar = null;
        }

        return youngChar;
    }

    /// <summary>
    /// Requires the pair to be owned, since both lookups are dereferenced without a null check. It
    /// re-initialises the character's details after the consume so derived values reflect the new
    /// state.
    /// </summary>
    public void ConsumeCharacter(eCharacterNames name, eRarity rarity)
    {
        GetOwnedCharacter(name, rarity).ConsumeCharacter();
        GetOwnedCharacter(name, rarity).Character.InitCharacterDetails(true);
    }

    public CharacterDetails GetOwnedCharacterDetails(eCharacterNames name, eRarity rarity)
    {
        COwnedCharacter youngChar = GetOwnedCharacter(name, rarity);
        CharacterDetails tempDetails;
        if (youngChar != null)
        {
            tempDetails = youngChar.Character;
        }
        else
        {
            tempDetails = null;
        }
        return tempDetails;
    }

    /// <summary>
    /// Returns a new list each call, so callers can reorder or filter it without touching the
    /// dictionary.
    /// </summary>
    public List<COwnedCharacter> GetOwnedCharacters()
    {
        List<COwnedCharacter> temp = new List<COwnedCharacter>();
        foreach (KeyValuePair<string, COwnedCharacter> entry in m_ownedCharacters)
        {
            temp.Add(entry.Value);
        }
        return temp;
    }

    /// <summary>
    /// Passes the owned list to the master collection, which works out which characters are not
    /// owned.
    /// </summary>
    public List <CharacterDetails> GetUnownedCharacters()
    {
        return GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetAllCharactersUnowned(GetOwnedCharacters());
    }

    /// <summary>
    /// Returns true as soon as any owned character with details has CurrentLevel above 0, and false
    /// for an empty collection.
    /// </summary>
    public bool GetUpgradedCharacter()
    {
        foreach (KeyValuePair<string, COwnedCharacter> entry in m_ownedCharacters)
        {
            if (entry.Value.Character != null)
            {
                if (entry.Value.Character.CurrentLevel > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public int GetNewOwnedCharacters()
    {
        return m_newOwnedCharacters != null ? m_newOwnedCharacters.Count : 0;
    }

    /// <summary>
    /// Replaces the passed count with NumTopChars from the story mode episode config. With ratings
    /// 90, 80, 70 and 60 and NumTopChars 3, the average is 80; with only two characters owned the
    /// count drops to 2, and with none the average is 0.
    /// </summary>
    public void CalculateTopCharactersAverage(int a_count = 3)
    {
        a_count = GameVariables.Instance.StoryModeConfig.EpisodeConfig.NumTopChars;
        List<COwnedCharacter> tempList = GetTopCharacters(a_count);

        if (tempList.Count < a_count)
        {
            a_count = tempList.Count;
        }

        float temp = 0;
        for (int i = 0; i < a_count; i++)
        {
            temp += tempList[i].Character.CharRating;
        }

        if (a_count > 0)
        {
            m_averageRatingTopChars = temp / a_count;
        }
        else
        {
            m_averageRatingTopChars = 0;
        }

        // The first entry of the descending list is the highest-rated character, so it is offered
        // as the new best character.
        if (tempList != null && tempList.Count > 0 && tempList[0] != null)
        {
            SetTopCharacter(tempList[0].Character);
        }
    }

    /// <summary>
    /// Stops without changing anything when there are no owned characters or the top entry has no
    /// details.
    /// </summary>
    public void SetTopCharacter()
    {
        List<COwnedCharacter> tempList = GetTopCharacters(1);

        if (tempList == null || tempList.Count <= 0 || tempList[0] == null || tempList[0].Character == null)
        {
            return;
        }

        SetTopCharacter(tempList[0].Character);
    }

    /// <summary>
    /// Changes the tracked best character only when the ID or rarity differs, so a rating change on
    /// the same character leaves the stored Count as it is. A change also updates the profile
    /// summary and raises the menu event with the icon and rarity frame.
    /// </summary>
    public void SetTopCharacter(CharacterDetails details)
    {
        if (details == null)
        {
            return;
        }

        if (m_bestCharacter.ID != details.CharNameEnum || m_bestCharacter.Rarity != details.CharacterRarity)
        {
            m_bestCharacter.ID = details.CharNameEnum;
            m_bestCharacter.Rarity = details.CharacterRarity;
            // Count holds the rating truncated to int; AddedCharactersToOwnedList compares new
            // ratings against it.
            m_bestCharacter.Count = (int)details.CharRating;
            ProfileSelectData.BestCharacter = m_bestCharacter.ID.ToString() + "^" + m_bestCharacter.Rarity.ToString();
            if (PanelMenuPlayer.OnCharacterBestEvent != null)
            {
                PanelMenuPlayer.OnCharacterBestEvent(details.GetCharacterIcon(true), PanelMenuSquadObject.GetCharacterFrame(details.CharacterRarity, false));
            }
        }
    }

    /// <summary>
    /// Sorts by rating, highest first, and keeps the first a_count entries. For example, a_count 3
    /// over five characters rated 50, 90, 70, 60 and 80 returns the ones rated 90, 80 and 70; zero
    /// or a negative count gives an empty list.
    /// </summary>
    public List<COwnedCharacter> GetTopCharacters(int a_count = 3)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.OrderByDescending(q => q.Value.Character.CharRating).Select(q => q.Value).ToList();

        if (oList.Count < a_count)
        {
            a_count = oList.Count;
        }

        var temp = oList.Take(a_count).ToList();

        return temp;
    }

    /// <summary>
    /// Averages the ratings of the top a_count characters. Ratings 90, 80, 70 and 60 with a_count 3
    /// give 80, and an empty collection gives 0 with no division.
    /// </summary>
    public float GetAverageTopCharacterRating(int a_count = 3)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.OrderByDescending(q => q.Value.Character.CharRating).Select(q => q.Value).ToList();

        if (oList.Count < a_count)
        {
            a_count = oList.Count;
        }

        var temp = oList.Take(a_count).ToList();

        float avgRating = 0f;
        float total = 0f;

        if (temp.Count > 0)
        {
            for (int i = 0; i < temp.Count; i++)
            {
                total += temp[i].Character.CharRating;
            }

            avgRating = total / temp.Count;
        }

        return avgRating;
    }

    /// <summary>
    /// Sums the top a_count ratings, stopping at a_count or at the end of the list. For example,
    /// a_count 5 over three characters rated 90, 80 and 70 gives 240.
    /// </summary>
    public float GetTotalTopCharacterRating(int a_count = 3)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.OrderByDescending(q => q.Value.Character.CharRating).Select(q => q.Value).ToList();

        if (oList.Count < a_count)
        {
            a_count = oList.Count;
        }

        var temp = oList.Take(a_count).ToList();

        float total = 0f;

        if (oList.Count > 0)
        {
            for (int i = 0; i < oList.Count; i++)
            {
                if (i >= a_count)
                {
                    break;
                }
                total += oList[i].Character.CharRating;
            }
        }

        return total;
    }

    /// <summary>
    /// Averages the int values of the rarities of the top-rated a_count characters, where the
    /// selection is by rating, not by rarity. Two characters whose rarity values are 2 and 4 give
    /// 3.0.
    /// </summary>
    public float GetAverageTopCharacterRarity(int a_count = 3)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.OrderByDescending(q => q.Value.Character.CharRating).Select(q => q.Value).ToList();

        if (oList.Count < a_count)
        {
            a_count = oList.Count;
        }

        var temp = oList.Take(a_count).ToList();

        int avgRarity = 0;

        if (oList.Count > 0)
        {
            for (int i = 0; i < oList.Count; i++)
            {
                if (i >= a_count)
                {
                    break;
                }
                avgRarity += (int)oList[i].Character.CharacterRarity;
            }
        }

        if (a_count <= 0)
        {
            return 0f;
        }

        // a_count has already been clamped to the owned count, so the guard above covers the empty
        // collection and non-positive counts.
        return avgRarity / (float)a_count;
    }

    /// <summary>
    /// Counts every entry whose m_IsMale flag is false.
    /// </summary>
    public int GetFemaleCharCount()
    {
        int count = 0;

        foreach (KeyValuePair<string, COwnedCharacter> o in m_ownedCharacters)
        {
            if (o.Value.Character.m_IsMale)
                continue;

            count++;
        }

        return count;
    }

    public float GetTotalBaseRating()
    {
        float cumulativeRating = 0f;
        foreach (KeyValuePair<string, COwnedCharacter> entry in m_ownedCharacters)
        {
            cumulativeRating += entry.Value.Character.CharRating;
        }

        return cumulativeRating;
    }

    public float GetTotalBaseRatingFemales()
    {
        float cumulativeRating = 0f;
        foreach (KeyValuePair<string, COwnedCharacter> o in m_ownedCharacters)
        {
            if (o.Value.Character.m_IsMale)
                continue;
            
            cumulativeRating += o.Value.Character.CharRating;
        }

        return cumulativeRating;
    }

    public float GetAverageBaseRating()
    {
        float averageRating = 0f;
        if (m_ownedCharacters.Count > 0)
        {
            averageRating = GetTotalBaseRating() / m_ownedCharacters.Count;
        }

        return averageRating;
    }

    /// <summary>
    /// Divides the female rating total by the female count, which is computed twice, and returns 0
    /// when there are no female characters.
    /// </summary>
    public float GetAverageBaseRatingFemales()
    {
        float averageRating = 0f;
        if(GetFemaleCharCount() > 0)
        {
            averageRating = GetTotalBaseRatingFemales() / GetFemaleCharCount();
        }
        
        UnityEngine.Debug.LogError("Avg Female rating = " + averageRating);
        return averageRating;
    }

    /// <summary>
    /// Averages ratings only over characters of the given rarity, returning 0 when none are owned.
    /// UpdateProfileforCharacter calls it once per rarity.
    /// </summary>
    public float GetAverageCharacterRating(eRarity type)
    {
        float avg_rating = 0;

        List<COwnedCharacter> oList = m_ownedCharacters.Where(p => p.Value.Character.CharacterRarity == type).Select(p => p.Value).ToList();

        if (oList.Count > 0)
        {
            for (int i = 0; i < oList.Count; i++)
            {
                avg_rating += oList[i].Character.CharRating;
            }

            avg_rating /= oList.Count;
        }

        return avg_rating;
    }

    /// <summary>
    /// Counts owned entries of the given rarity; each entry counts once whatever its Quantity.
    /// </summary>
    public int GetCharCount(eRarity _rarity)
    {
        return m_ownedCharacters.Where(x => x.Value.Character.CharacterRarity == _rarity).Select(x => x.Value).ToList().Count;
    }

    /// <summary>
    /// Either inserts a new entry with qty added to its Quantity and records its name as newly
    /// owned, or adds qty to the existing entry. In both cases it refreshes the best character if
    /// the new character outrates the stored Count, fires the quest and achievement callbacks,
    /// recalculates stats and abilities, and reports the change to RGA and, when enabled,
    /// RGGameOfWhalesManager.
    /// </summary>
    public void AddedCharactersToOwnedList(eCharacterNames name, eRarity type, int qty = 1)
    {
        COwnedCharacter tempChar = new COwnedCharacter(name, type);
        string key = name.ToString() + type.ToString();

        bool isDuplicateChar = false;

        // The freshly built tempChar is stored only on this branch; on a duplicate it is used just
        // for the rating check below.
        if (!m_ownedCharacters.ContainsKey(key))
        {
            m_newOwnedCharacters.Add(tempChar.Character.m_name);
            tempChar.Quantity += qty;
            m_ownedCharacters.Add(key, tempChar);
            isDuplicateChar = false;
        }
        else
        {
            m_ownedCharacters[key].Quantity += qty;
            isDuplicateChar = true;
        }

        // Compares against the truncated rating stored in m_bestCharacter.Count, so a character
        // rated 85.4 replaces a best whose Count is 85.
        if (tempChar != null && tempChar.Character != null && tempChar.Character.CharRating > m_bestCharacter.Count)
        {
            SetTopCharacter(tempChar.Character);
        }

        if (GameManager.Instance.QuestCallbackSystem.m_OnCharAdded != null)
        {
            GameManager.Instance.QuestCallbackSystem.m_OnCharAdded();
        }

        if (GameManager.Instance.AchivementManager.m_OnCharOwnedForRarity != null)
        {
            // Passes the number of distinct owned entries of this rarity after the add.
            GameManager.Instance.AchivementManager.m_OnCharOwnedForRarity(type,GetCharCount(type));
        }

        // Indexes by key rather than using tempChar, so on a duplicate add the existing entry's
        // character is recalculated.
        m_ownedCharacters[key].Character.CalculateCharStatsForCurrentRankLevel(true, 0);
        m_ownedCharacters[key].Character.InitializeCharAbilities();

        RGA.On_Character_Added(m_ownedCharacters[key].Character, isDuplicateChar,GameManager.Instance.StoryModeMgr.IsExtendedStory());
        //-----Game of Whales Balance_Owned_Characters Event ---- //
        //Send Owned character Count
        if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
        {
            // Reports the number of distinct owned entries, not the summed quantities.
            RGGameOfWhalesManager.SendUserEventData("Balance_OwnedCharacters", m_ownedCharacters.Count.ToString());
        }
        //Send owned Character of different rarity
        if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
        {
            // Sends one count per listed rarity through GetCharacterWithRarityCount on the
            // GameManager's player data.
            RGGameOfWhalesManager.SendUserEventData("Balance_STAR_2", GameManager.Instance.MyPlayerData.GetCharacterWithRarityCount(eRarity.STAR_2).ToString());
            RGGameOfWhalesManager.SendUserEventData("Balance_STAR_3", GameManager.Instance.MyPlayerData.GetCharacterWithRarityCount(eRarity.STAR_3).ToString());
            RGGameOfWhalesManager.SendUserEventData("Balance_STAR_4", GameManager.Instance.MyPlayerData.GetCharacterWithRarityCount(eRarity.STAR_4).ToString());
            RGGameOfWhalesManager.SendUserEventData("Balance_HERO", GameManager.Instance.MyPlayerData.GetCharacterWithRarityCount(eRarity.HERO).ToString());
        }
    }

    /// <summary>
    /// True only when the pair is owned with more than one copy, so at least one copy always stays
    /// behind. The qty argument does not affect the check.
    /// </summary>
    public bool CanDonateCharacter(eCharacterNames name, eRarity type, int qty = 1)
    {
        string key = name.ToString() + type.ToString();

        if (m_ownedCharacters.ContainsKey(key))
        {
            if (m_ownedCharacters[key].Quantity > 1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes up to qty copies but never drops Quantity below 1 and never deletes the entry. For
    /// example, Quantity 3 with qty 5 ends at 1.
    /// </summary>
    public void RemoveCharactersFromOwnedList(eCharacterNames name, eRarity type, int qty = 1)
    {
        string key = name.ToString() + type.ToString();

        if (m_ownedCharacters.ContainsKey(key))
        {
            for (int i = 0; i < qty; i++)
            {
                // Stats are recalculated after each decrement, so they follow the new copy count.
                if (m_ownedCharacters[key].Quantity > 1)
                {
                    m_ownedCharacters[key].Quantity--;
                    m_ownedCharacters[key].Character.CalculateCharStatsForCurrentRankLevel(true, 0);
                }
            }
        }
    }

    /// <summary>
    /// Sends score attributes only for non-guest sessions, but always updates the superstar count
    /// in the profile summary, pushes the packed summary as customData, and saves.
    /// </summary>
    public void UpdateProfileforCharacter()
    {
        // The attribute keys are fixed names that the receiving service reads back, so they must
        // not be renamed here alone.
        if (AsyncGameManager.GetInstance != null && !AsyncGameManager.GetInstance.IsGuest)
        {
            Dictionary<string, string> attrs = new Dictionary<string, string>();
            attrs.Add("rank", m_ownedCharacters.Count.ToString());
            attrs.Add("hp", GetTotalBaseRating().ToString());
            attrs.Add("rp", GetAverageBaseRating().ToString());
            attrs.Add("x1", GetAverageCharacterRating(eRarity.STAR_1).ToString());
            attrs.Add("x2", GetAverageCharacterRating(eRarity.STAR_2).ToString());
            attrs.Add("x3", GetAverageCharacterRating(eRarity.STAR_3).ToString());
            attrs.Add("x4", GetAverageCharacterRating(eRarity.STAR_4).ToString());
            attrs.Add("x5", GetAverageCharacterRating(eRarity.HERO).ToString());
            attrs.Add("x6", GetTotalTopCharacterRating(5).ToString());
            attrs.Add("x14", GetFemaleCharCount().ToString());
            attrs.Add("x15", GetAverageBaseRatingFemales().ToString());
            BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, attrs, null, null);
        }

        UnityEngine.Debug.Log("Owned Characters = "+m_ownedCharacters.Count);
        // Writes through GameManager's player data, which is the same object only when this
        // instance is the one GameManager holds.
        GameManager.Instance.MyPlayerData.ProfileSelectData.SuperstarCount = m_ownedCharacters.Count;
        BriviTecMultiplayer.Instance.CurrentPlayer.UpdateAttribute("customData", GameManager.Instance.MyPlayerData.ProfileSelectData.Pack(), string.Empty);
        GameManager.Instance.MySaveData.Save(true, true);
    }

    /// <summary>
    /// Sends the rival defense team's total rating as the "x7" score attribute and then saves.
    /// </summary>
    public void UpdateProfileforDefenseCharacters()
    {
        Dictionary<string, string> attrs = new Dictionary<string, string>();
        float rivalDefenceTeamRating = GameManager.Instance.MyPlayerData.RivalDefenseTeam.GetTotalRating(true);
        attrs.Add("x7", string.Empty + rivalDefenceTeamRating);
        BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, attrs, null, null);
        GameManager.Instance.MySaveData.Save(true, true);
    }

    /// <summary>
    /// Writes 23 fields in a fixed order joined by '^'; Load reads them back by position, so fields
    /// can only be appended at the end. Because Load splits the whole string on '^', no field,
    /// including nested Pack outputs and the date and version strings, may contain that character.
    /// </summary>
    public string Pack()
    {
        return string.Format("{0}^{1}^{2}^{3}^{4}^{5}^{6}^{7}^{8}^{9}^{10}^{11}^{12}^{13}^{14}^{15}^{16}^{17}^{18}^{19}^{20}^{21}^{22}", 
            m_PlayerInventory.Pack(),
            IsWorldChampionshipBeltWon,
            IsTagTeamChampionshipBeltWon,
            IsUniversalChampionshipBeltWon,
            IsInterContinentalChampionshipBeltWon,
            m_activeBeltBonusList.Pack(),
            IsEulaAccepted,
            m_buildVersion,
            m_intallDate,
            m_sessionCount,
            m_lastSpentIAPDate,
            m_totalAmountSpent,
            PackNewCharacters(),
            m_lastIapItem,
            m_lastAmountSpent,
            m_lastPvELeagueId,
            m_LaunchDate,
            (int)m_HackerState,
            m_previousBuildVersion,
            m_isFBLoginRewarded,
            m_PlayerTeamSystem.Pack(),
            m_hasUpdatedSources,
            m_localRewardPushKey);
    }

    /// <summary>
    /// Restores fields by position from a Pack string, then reconciles the stored build version
    /// with the running app and applies the block rule from m_HackerState.
    /// </summary>
    public void Load(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            // An older save with fewer fields leaves the later fields at their current values,
            // because every read checks the length first.
            string[] temp = data.Split(new char[] { '^' });
            if (temp != null)
            {
                int cnt = 0;
                // Each guarded read moves cnt forward only when it consumes a field, so field
                // positions match the order used in Pack.
                if (temp.Length > cnt)
                    (m_PlayerInventory).LoadData(temp[cnt++]);
                if (temp.Length > cnt)
                    IsWorldChampionshipBeltWon = Utility.ParseStrToBool(temp[cnt++], false);
                if (temp.Length > cnt)
                    IsTagTeamChampionshipBeltWon = Utility.ParseStrToBool(temp[cnt++], false);
                if (temp.Length > cnt)
                    IsUniversalChampionshipBeltWon = Utility.ParseStrToBool(temp[cnt++], false);
                if (temp.Length > cnt)
                    IsInterContinentalChampionshipBeltWon = Utility.ParseStrToBool(temp[cnt++], false);
                if (temp.Length > cnt)
                    m_activeBeltBonusList.Load(temp[cnt++]);
                if (temp.Length > cnt)
                    IsEulaAccepted = Utility.ParseStrToBool(temp[cnt++], false);
                if (temp.Length > cnt)
                    m_buildVersion = temp[cnt++];
                if (temp.Length > cnt)
                    m_intallDate = temp[cnt++];
                if(temp.Length > cnt)
                    m_sessionCount = (uint)Utility.ParseStrToInt(temp[cnt++], 0);
                if (temp.Length > cnt)
                    m_lastSpentIAPDate = temp[cnt++];
                if (temp.Length > cnt)
                    m_totalAmountSpent = Utility.ParseStrToDouble(temp[cnt++], 0);
                if (temp.Length > cnt)
                    UnPackNewCharacters(temp[cnt++]);
                if (temp.Length > cnt)
                    m_lastIapItem = temp[cnt++];
                if (temp.Length > cnt)
                    m_lastAmountSpent = Utility.ParseStrToDouble(temp[cnt++], 0);
                if (temp.Length > cnt)
                    m_lastPvELeagueId = temp[cnt++];
                if (temp.Length > cnt)
                    m_LaunchDate = temp[cnt++];
                // Whitespace is trimmed before parsing; an unparsable value becomes 0, the enum's
                // zero value.
                if (temp.Length > cnt)
                    m_HackerState = (eUserControlStatus)Utility.ParseStrToInt(temp[cnt++].Trim(), 0);

                if (temp.Length > cnt)
                    m_previousBuildVersion = temp[cnt++];
                if (temp.Length > cnt)
                    m_isFBLoginRewarded = Utility.ParseStrToBool(temp[cnt++], false);
                
                if (temp.Length > cnt)
                    m_PlayerTeamSystem.LoadData(temp[cnt++].Trim());

                if (temp.Length > cnt)
                    m_hasUpdatedSources = Utility.ParseStrToBool(temp[cnt++], false);

                if (temp.Length > cnt)
                    m_localRewardPushKey = temp[cnt++];
            }
        }

        // An empty stored version, whether from a save without this field or a fresh profile,
        // takes the running version with no update handling.
        if (m_buildVersion == string.Empty)
        {
            m_buildVersion = UnityEngine.Application.version;
        }
        else
        {
            // A different stored version marks a first launch after update: the old value moves to
            // m_previousBuildVersion, two specific earlier builds set migration flags on
            // GameManager, RGA is notified, and the rate-us preferences are deleted.
            if (m_buildVersion != UnityEngine.Application.version)
            {
                m_previousBuildVersion = m_buildVersion;
                
                //** Added to handle migration specific data **//
                if(m_buildVersion == "0.1.19")
                {
                    GameManager.Instance.m_isUpdatingFromCT_1 = true;
                }

                if (m_buildVersion == "0.2.13")
                {
                    GameManager.Instance.m_isUpdatingFromCT_2 = true;
                }

                // Storing the running version here means the update handling runs only once per
                // version change, provided the data is saved afterwards.
                m_buildVersion = UnityEngine.Application.version;
                RGA.OnUpdateFirstLaunch();
                GameManager.Instance.m_isVersionUpdateLaunch = true;
                GameManager.Instance.RateUsManager.DeletePrefs();
            }
        }

        // This reads the state from GameManager's player data rather than this instance.
        // RGA.BlockAllRGA is set only when the plugin variable "BLOCK_HACKER_RGA" parses to 1.
        if(GameManager.Instance.MyPlayerData.m_HackerState == eUserControlStatus.BLOCK)
        {
            string _blockHackerRGA = ZalreLia.PluginsManager.GetVariableValue<string>("BLOCK_HACKER_RGA");
            if (!string.IsNullOrEmpty(_blockHackerRGA))
            {
                int _blockRGA= Utility.ParseStrToInt(_blockHackerRGA, 0);
                //if block all RGA set to true. 
                if (_blockRGA == 1)
                {
                    RGA.BlockAllRGA = true;
                }
                else
                {
                    
                }
            }
        }

    }

    /// <summary>
    /// Uses the same name-plus-rarity key as the dictionary, so it ignores Quantity.
    /// </summary>
    public bool IsCharacterOwned(eCharacterNames name, eRarity type)
    {
        return m_ownedCharacters.ContainsKey(name.ToString() + type.ToString());
    }

    /// <summary>
    /// Puts _stSep only between names, so names A and B become A, then the separator, then B. An
    /// empty list gives an empty string, which UnPackNewCharacters ignores and so leaves the
    /// current list as it is.
    /// </summary>
    public string PackNewCharacters()
    {
        string data = string.Empty;
        for (int i = 0; i < m_newOwnedCharacters.Count; i++)
        {
            data += m_newOwnedCharacters[i];
            if (i < m_newOwnedCharacters.Count - 1)
            {
                data += _stSep;
            }
        }
        return data;
    }

    /// <summary>
    /// Replaces the list contents with the split names; null or empty input returns before anything
    /// is cleared.
    /// </summary>
    public void UnPackNewCharacters(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        // StringSplitOptions.None keeps empty segments, so a separator at either end or two in a
        // row yields empty names in the list.
        string[] temp = data.Split(new string[] { _stSep }, System.StringSplitOptions.None);
        if (m_newOwnedCharacters == null)
        {
            return;
        }

        // Clearing first keeps names from doubling when Load runs on an already populated
        // instance.
        m_newOwnedCharacters.Clear();

        for (int i = 0; i < temp.Length; i++)
        {
            m_newOwnedCharacters.Add(temp[i]);
        }
    }

    /// <summary>
    /// Sets a cooldown on each owned character placed in the current mode's team, using the
    /// player's XP level and the character's rarity; empty slots and characters with no owned entry
    /// are skipped.
    /// </summary>
    public void SetPvpCooldowns()
    {    
        CharacterDetails tempDetails;
        COwnedCharacter youngChar;

        // CurrentTeam is resolved again on every access, so the loop reads the team of whatever
        // mode is current as each slot is visited.
        if (CurrentTeam.CharacterSlots != null && CurrentTeam.CharacterSlots.Count > 0)
        {
            for (int j = 0; j < CurrentTeam.CharacterSlots.Count; j++)
            {
                tempDetails = CurrentTeam.CharacterSlots[j].GetCharacter();
                if (tempDetails == null)
                    continue;

                youngChar = GetOwnedCharacter(tempDetails.CharNameEnum, tempDetails.CharacterRarity);
                if (youngChar == null)
                    continue;

                youngChar.SetPVPCoolDownTimer((int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel, tempDetails.CharacterRarity);
            }
        }
    }

    /// <summary>
    /// Advances the cooldown timer of every owned entry, not only those in a team.
    /// </summary>
    public void UpdatePvPCooldowns()
    {
        foreach (KeyValuePair<string, COwnedCharacter> entry in m_ownedCharacters)
        {
            entry.Value.UpdateCoolDownTimer();
        }
    }

    /// <summary>
    /// Filters on the rarity stored on the owned entry rather than on its character details.
    /// </summary>
    public bool DoesContainCharacterWithRarity(eRarity a_rarity)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.Where(q => q.Value.CharacterRarity == a_rarity).Select(q => q.Value).ToList();

        if (oList.Count > 0)
        {
            return true;
        }

        return false;
    }


    public int  GetCharacterWithRarityCount(eRarity a_rarity)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.Where(q => q.Value.CharacterRarity == a_rarity).Select(q => q.Value).ToList();

        return oList.Count;
    }

    public bool DoesContainCharacterWithName(eCharacterNames a_characterName)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.Where(q => q.Value.CharacterName == a_characterName).Select(q => q.Value).ToList();

        if (oList.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Matches the rarity together with an OverDriveLevel of at least 1 on the character details.
    /// </summary>
    public bool DoesContainCharacterWithOverDriveForRarity(eRarity a_rarity)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.Where(q => q.Value.CharacterRarity == a_rarity && q.Value.Character.OverDriveLevel >= 1).Select(q => q.Value).ToList();

        if (oList.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The list helpers below return true on the first matching item and false for an empty list.
    /// </summary>
    public bool DoesContainCharacterWithRarities(List<eRarity> rarities)
    {
        for (int i=0;i<rarities.Count;i++)
        {
            if(DoesContainCharacterWithRarity(rarities[i]))
            {
                return true;
            }
        }
        return false;
    }

    public bool DoesContainCharacterWithNames(List<eCharacterNames> characters)
    {
        for(int i=0;i<characters.Count;i++)
        {
            if(DoesContainCharacterWithName(characters[i]))
            {
                return true;
            }
        }
        return false;
    }

    public bool DoesContainCharacterWithOverdrives(List<eRarity> rarities)
    {
        for(int i = 0; i < rarities.Count; i++)
        {
            if (DoesContainCharacterWithOverDriveForRarity(rarities[i]))
            {
                return true;
            }
        }
        return false;
    }

    public bool DoesContainCharacterWithClass(eCharacterColors a_color)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.Where(q => q.Value.Character.CharacterColor == a_color).Select(q => q.Value).ToList();
        if (oList.Count > 0)
        {
            return true;
        }

        return false;
    }

    public bool DoesContainCharacterWithClasses(List<eCharacterColors> colors)
    {
        for(int i=0;i<colors.Count;i++)
        {
            if(DoesContainCharacterWithClass(colors[i]))
            {
                return true;
            }
        }
        return false;
    }

    public bool DoesContainCharacterWithShowTypes(List<eShowType> a_showTypes)
    {
        for (int i = 0; i < a_showTypes.Count; i++)
        {
            if (DoesContainCharacterWithShowType(a_showTypes[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Skips entries without details and matches when the character's show list contains the given
    /// show type.
    /// </summary>
    public bool DoesContainCharacterWithShowType(eShowType a_showType)
    {
        foreach (KeyValuePair<string, COwnedCharacter> pair in m_ownedCharacters)
        {
            if (pair.Value.Character != null && pair.Value.Character.m_ShowList.Contains(a_showType))
            {
                return true;
            }
        }
        return false;
    }

    public bool DoesContainCharacterWithRarityAndClass(eRarity a_rarity, eCharacterColors a_color)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.Where(q => q.Value.CharacterRarity == a_rarity && q.Value.Character.CharacterColor == a_color).Select(q => q.Value).ToList();

        if (oList.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Needs rarity, color and CurrentRank, cast to int, to all match on the same character.
    /// </summary>
    public bool DoesContainCharacter(eRarity a_rarity, eCharacterColors a_color, int a_rank)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.Where(q => q.Value.CharacterRarity == a_rarity && q.Value.Character.CharacterColor == a_color && (int)q.Value.Character.CurrentRank == a_rank).Select(q => q.Value).ToList();

        if (oList.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the owned characters appearing in the given show, sorted by the owned entry's
    /// rating, highest first; no match gives an empty list.
    /// </summary>
    public List<COwnedCharacter> GetOwnedCharOfShow(eShowType showType)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.Where(x => x.Value.Character.m_ShowList.Contains(showType)).Select(y => y.Value).ToList();

        if (oList != null && oList.Count > 0)
        {
            oList = oList.OrderByDescending(x => x.CharacterRating).ToList();
        }

        return oList;
    }

    /// <summary>
    /// Among the owned entries with this name, returns the one whose rarity has the highest int
    /// value, or null when none is owned.
    /// </summary>
    public COwnedCharacter GetOwnedCharOfHighestRarity(eCharacterNames a_name)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.Where(x => x.Value.CharacterName == a_name).Select(y => y.Value).ToList(); ;

        if (oList != null && oList.Count > 0)
        {
            oList = oList.OrderByDescending(x => (int)x.CharacterRarity).ToList();
            return oList[0];
        }

        return null;
    }

    /// <summary>
    /// Picks characters whose m_IsActualChar equals the given name, groups them by rarity, and
    /// returns the highest-rated member of the highest rarity group found.
    /// </summary>
    public COwnedCharacter GetOwnedCharOfHighestRarityForSynergy(eCharacterNames a_name)
    {
        List<COwnedCharacter> oList = m_ownedCharacters.Where(x => x.Value.Character.m_IsActualChar == a_name).Select(y => y.Value).ToList();
        // Maps each rarity to the matching characters of that rarity, so the walk below can test
        // rarities from highest to lowest.
        Dictionary<eRarity, List<COwnedCharacter>> ownedList = new Dictionary<eRarity, List<COwnedCharacter>>();

        if (oList != null && oList.Count > 0)
        {
            for (int i = 0; i < oList.Count; i++)
            {
                if (!ownedList.ContainsKey(oList[i].CharacterRarity))
                {
                    ownedList.Add(oList[i].CharacterRarity, new List<COwnedCharacter>());
                    ownedList[oList[i].CharacterRarity].Add(oList[i]);
                }
                else
                {
                    ownedList[oList[i].CharacterRarity].Add(oList[i]);
                }
            }

            // Walks rarity values from HERO down to 0. For example, if a STAR_2 group and a STAR_4
            // group exist, the STAR_4 group is reached first and its highest-rated entry is
            // returned.
            for (int i = (int)eRarity.HERO; i >= 0; i--)
            {
                if (ownedList.ContainsKey((eRarity)i))
                {
                    return ownedList[(eRarity)i].OrderByDescending(x => x.Character.CharRating).ToList()[0];
                }
            }

            // Reached only when no group's rarity lies between 0 and HERO; the first match in
            // dictionary order is then returned.
            return oList[0];
        }

        return null;
    }


    /// <summary> Get the mutiplier By The Continuos Wins </summary>
    /// 
    public PVP_TAG_MULTIPLIERS GetMutiplierforTag(int winsteak,EventData evt)
    {
        // This default, a multiplier of 1 with a range of -0.1 to 0.1, is returned when no event
        // is given, the table is empty, or the streak is below every threshold.
        PVP_TAG_MULTIPLIERS _multi = new PVP_TAG_MULTIPLIERS();
        _multi.Winsteak = winsteak;
        _multi.Multiplier = 1f;
        _multi.MinRange = -0.1f; _multi.MaxRange = 0.1f;

        //if Invlaid Event return 1 as multiplier
        if(evt==null)
        {
            return _multi;
        }

        ///Get the multiplier based on event type
        int entries = 0;
        PVP_TAG_CONFIG tagCofig = null;
        // Sponsored events use their own table; otherwise the tag player count picks the 2-player
        // or 3-player table. The code that follows needs one of these to be set.
        if (evt.IsSponsored)
        {
            tagCofig = GameManager.Instance.m_gameVariables.m_PVP_Tag_Config_EllaRex;
        }
        else
        {
            if(evt.TagPlayerCount==2)
                tagCofig = GameManager.Instance.m_gameVariables.m_PvP_Tag_Config;
            else if(evt.TagPlayerCount == 3)
                tagCofig = GameManager.Instance.m_gameVariables.m_PvP_Tag_Config_3v3;
        }

        entries = tagCofig.TagMultiplerTable.Count;
       
        //if Wintable is Invalid Return 1 as mutiplier
        if (entries == 0)
            return _multi;
        else
        {
            //Search in the wintable from bottom to top
            for (int i = entries - 1; i >= 0; i--)
            {
                // Scans from the last entry down and returns the first whose Winsteak is at most
                // the given streak. With thresholds 0, 3 and 5 in table order, a streak of 4
                // returns the threshold-3 entry and a streak of 7 returns the threshold-5 entry.
                if (winsteak >= tagCofig.TagMultiplerTable[i].Winsteak)
                {
                    return tagCofig.TagMultiplerTable[i];
                }
            }
        }

        return _multi;
    }
}
