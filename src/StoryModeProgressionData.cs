/*
 * Holds one story's progress through seasons, episodes, difficulties and nodes, turns it into a
 * separator-delimited string and back, and moves progress forward when a node is finished.
 * HandleStoryModeProgression is the entry point after a node: it applies the title-belt bonus,
 * then calls one of three unlock routines (story index -1, linear extended story, branching
 * extended story). Those routines mark nodes, grant rewards through the Handle*Reward methods and
 * advance the season, episode and node indices. For story -1, once the season index reaches the
 * configured fixed season count, seasons and episodes are generated at runtime from random
 * templates, rival pools and reward tables, and appended both to the game's season data and to
 * m_seasonProgressionData. InitFromSO must build the season list before Load fills it, and much
 * state is read from GameManager.Instance (current season, episode, node, fight index), so those
 * must match the indices kept here.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using BriviTec;
using System;
using System.Collections.Generic;
using UnityEngine;




public class StoryModeProgressionData
{
    /// <summary>
    /// Field separator for the whole record written by Pack and split on in Load. It follows every
    /// field, including the last, so a split always yields one trailing empty element; Load refers
    /// to it through the class name.
    /// </summary>
    public const string _stSep = "33;";
    /// <summary>
    /// Separator written after each season's own packed string inside the single seasons field;
    /// Load splits that field on it and hands piece i to season i.
    /// </summary>
    private const string _seaSep = "3;";

    private int m_id;
    private eStatus m_status;
    /// <summary>
    /// Only the Status setter writes this, copying the old status before storing the new one; Load
    /// and InitFromSO assign m_status directly and leave it unchanged.
    /// </summary>
    private eStatus m_statusPrev;
    private List<SeasonProgressionData> m_seasonProgressionData;
    /// <summary>
    /// The previous-position indices are written by the unlock routines just before the matching
    /// current index moves. They supply reward and analytics arguments and are used by
    /// ResetProgressionPrev.
    /// </summary>
    private int m_prevSeasonIndex;
    private int m_currentSeasonIndex;
    private int m_currentEpisodeIndex;
    private int m_prevEpisodeIndex;
    private int m_currentDifficultyIndex;
    private int m_prevDifficultyIndex;
    private int m_currentNodeIndex;

    private int m_currentWinStreak;
    private int m_highestWinStreak;
    private int m_secondaryProgressionShards;
    private int m_totalEpisodesPlayed;
    private int m_currentLosingStreak;
    private int m_highestLosingStreak;

    private eCharacterNames m_currentRivalCharacter;
    private eRarity m_currentRivalRarity;


    /// <summary>
    /// Episode count of the current season. In generated seasons it is the random length picked in
    /// GenerateNewSeason and decides when the next season starts; in fixed seasons the routines
    /// resync it from the progression episode count.
    /// </summary>
    private int m_currentSeasonLength;
    /// <summary>
    /// Rival candidates and their rewards for the current season. InitFromSO and Load replace it
    /// and GenerateRivalsForNewSeason reinitialises it; Pack requires it to be non-null.
    /// </summary>
    private StoryModeRivalCacheData m_currentRivalData;

    // Flags
    private bool m_Completion100RwdGiven;
    /// <summary>
    /// Story-wide reward flags: the private ones are saved by Pack and block repeat grants in
    /// HandleStory100CompletionRewards and HandleStoryCompletionRewards, while the public Now flags
    /// are raised at the moment of a grant and are neither saved nor cleared in this class.
    /// </summary>
    public bool m_Completion100RwdGivenNow;
    private bool m_CompletionRwdGiven;
    public bool m_CompletionRwdGivenNow;

    // Rival Data
    private eCharacterNames m_prevRivalCharacter;
    /// <summary>
    /// Rival assigned before the latest regeneration and the reward it carried, captured at the
    /// start of GenerateRivalsForNewSeason before the cache is reinitialised; GetPrevRivalReward
    /// returns the reward only when such a rival existed.
    /// </summary>
    private Reward m_prevRivalReward;


    /// <summary>
    /// Passed to the opponent lookups and gates the extra log in CalculateDifficultyMultplier. The
    /// constructor sets it and LoadNewEpisode clears it before every generation.
    /// </summary>
    private bool m_bShowEpisodeGenerationDebugMsg;

    /// <summary>
    /// Saved and loaded as a 0/1 field. The story -1 routine resets it when an episode ends in a
    /// fixed season; the branching routine resets it whenever an END_NODE is reached.
    /// </summary>
    public bool m_bGeneratedEpisodeinFixedSeason;
    /// <summary>
    /// Leaves m_seasonProgressionData and m_currentRivalData null, so InitFromSO must run before
    /// Load or any method that walks seasons or rivals. The rival fields start at the None/NONE
    /// markers that CurrentRivalCharacterValid tests.
    /// </summary>
    public StoryModeProgressionData()
    {
        m_currentSeasonIndex = 0;
        m_currentEpisodeIndex = 0;
        m_prevEpisodeIndex = 0;
        m_currentNodeIndex = 0;
        m_currentDifficultyIndex = 0;
        m_highestWinStreak = 0;
        m_currentWinStreak = 0;
        m_totalEpisodesPlayed = 0;
        m_highestLosingStreak = 0;
        m_currentLosingStreak = 0;
        m_currentRivalRarity = eRarity.NONE;
        m_currentRivalCharacter = eCharacterNames.None;
        m_bShowEpisodeGenerationDebugMsg = true;
    }
    /// <summary>
    /// Finalizer run by the garbage collector; empties and drops the season list.
    /// </summary>
    ~StoryModeProgressionData()
    {
        m_seasonProgressionData.Clear();
        m_seasonProgressionData = null;
    }

    /// <summary>
    /// The setter copies the current value into m_statusPrev before replacing it, so StatusPrev
    /// reflects the last change made through this property.
    /// </summary>
    public eStatus Status
    {
        get
        {
            return m_status;
        }
        set
        {
            m_statusPrev = m_status;
            m_status = value;
        }
    }

    public eStatus StatusPrev
    {
        get
        {
            return m_statusPrev;
        }
        set
        {
            m_statusPrev = value;
        }
    }

    public int Index
    {
        get
        {
            return m_id;
        }
        set
        {
            m_id = value;
        }
    }

    public int CurrentSeasonIndex
    {
        get
        {
            return m_currentSeasonIndex;
        }
        set
        {
            m_currentSeasonIndex = value;
        }
    }

    public int PrevSeasonIndex
    {
        get
        {
            return m_prevSeasonIndex;
        }
        set
        {
            m_prevSeasonIndex = value;
        }
    }

    public int CurrentEpisodeIndex
    {
        get
        {
            return m_currentEpisodeIndex;
        }
        set
        {
            m_currentEpisodeIndex = value;
        }
    }

    public int PrevEpisodeIndex
    {
        get
        {
            return m_prevEpisodeIndex;
        }
        set
        {
            m_prevEpisodeIndex = value;
        }
    }

    public int CurrentNodeIndex
    {
        get
        {
            return m_currentNodeIndex;
        }
        set
        {
            m_currentNodeIndex = value;
        }
    }

    public int CurrentDifficultyIndex
    {
        get
        {
            return m_currentDifficultyIndex;
        }
        set
        {
            m_currentDifficultyIndex = value;
        }
    }

    public int PrevDifficultyIndex
    {
        get
        {
            return m_prevDifficultyIndex;
        }
        set
        {
            m_prevDifficultyIndex = value;
        }
    }

    public int CurrentWinstreak
    {
        get
        {
            return m_currentWinStreak;
        }
        set
        {
            m_currentWinStreak = value;
        }
    }

    public int HighestWinstreak
    {
        get
        {
            return m_highestWinStreak;
        }
        set
        {
            m_highestWinStreak = value;
        }
    }

    public int SecondaryProgressionShards
    {
        get
        {
            return m_secondaryProgressionShards;
        }
        set
        {
            m_secondaryProgressionShards = value;
        }
    }

    public int TotalEpisodesCompleted
    {
        get
        {
            return m_totalEpisodesPlayed;
        }
        set
        {
            m_totalEpisodesPlayed = value;
        }
    }

    public int CurrentLosingStreak
    {
        get
        {
            return m_currentLosingStreak;
        }
        set
        {
            m_currentLosingStreak = value;
        }
    }

    public int HighestLosingStreak
    {
        get
        {
            return m_highestLosingStreak;
        }
        set
        {
            m_highestLosingStreak = value;
        }
    }

    public eCharacterNames CurrentRivalCharacter
    {
        get
        {
            return m_currentRivalCharacter;
        }
        set
        {
            m_currentRivalCharacter = value;
        }
    }

    public eRarity CurrentRivalRarity
    {
        get
        {
            return m_currentRivalRarity;
        }
        set
        {
            m_currentRivalRarity = value;
        }
    }

    public int CurrentSeasonLength
    {
        get
        {
            return m_currentSeasonLength;
        }
        set
        {
            m_currentSeasonLength = value;
        }
    }

    public StoryModeRivalCacheData CurrentRivalChoice
    {
        get
        {
            return m_currentRivalData;
        }
    }

    /// <summary>
    /// True once the season index reaches the configured fixed season count. With 3 fixed seasons,
    /// indices 0 to 2 use authored content, and from index 3 the story -1 routines generate seasons
    /// and episodes at runtime.
    /// </summary>
    public bool IsDynamicEpisodeGenerationStarted
    {
        get
        {
            return m_currentSeasonIndex >= GameManager.Instance.m_gameVariables.StoryModeConfig.FixedSeasonCount;
        }
    }

    /// <summary>
    /// Both the character and its rarity must be set; either marker alone makes the rival invalid.
    /// </summary>
    public bool CurrentRivalCharacterValid
    {
        get
        {
            return m_currentRivalCharacter != eCharacterNames.None && m_currentRivalRarity != eRarity.NONE;
        }
    }

    /// <summary>
    /// Requires a season index of at least 1 and at least two cached choices, so a single choice
    /// does not count. Load's update migration regenerates rivals when this is false.
    /// </summary>
    public bool CurrentRivalChoiceValid
    {
        get
        {
            return m_currentSeasonIndex >= 1 && m_currentRivalData != null && m_currentRivalData.Choices != null && m_currentRivalData.Choices.Count > 1;
        }
    }

    /// <summary>
    /// Returns the live list, so edits made through it, such as the FTUE reset clearing it, change
    /// this object's state.
    /// </summary>
    public List<SeasonProgressionData> SeasonData
    {
        get
        {
            return m_seasonProgressionData;
        }
    }

    public bool Completion100RwdsGiven
    {
        get
        {
            return m_Completion100RwdGiven;
        }
        set
        {
            m_Completion100RwdGiven = value;
        }
    }
    /// <summary>
    /// Rebuilds the season list from the story's authored seasons and resets rival state. Stories
    /// with index 0 or below, including the default -1, start UNLOCKED and all others LOCKED. A
    /// saved season index outside the story's season list is clamped to 0, and that season becomes
    /// GameManager.CurrentSeason.
    /// </summary>
    public void InitFromSO(int a_storyIndex = -1)
    {
        Debug.LogError("Init From SO = " + a_storyIndex);
        m_seasonProgressionData = new List<SeasonProgressionData>();
        if (a_storyIndex <= 0)
        {
            m_status = eStatus.UNLOCKED;
        }
        else
        {
            m_status = eStatus.LOCKED;
        }

        // Stays 0, so only season 0 can be ACTIVE. Seasons before the current index are COMPLETED,
        // and every other season is ACTIVE at index 0 and LOCKED elsewhere: current index 2 of
        // four seasons gives COMPLETED, COMPLETED, LOCKED, LOCKED.
        int l_seasonIndex = 0;

        if (m_currentSeasonIndex >= GameManager.Instance.StoryModeMgr.GetStory(a_storyIndex).SeasonList.Count)
        {
            m_currentSeasonIndex = 0;
        }
        GameManager.Instance.CurrentSeason = GameManager.Instance.StoryModeMgr.GetStory(a_storyIndex).SeasonList[m_currentSeasonIndex];

        for (int i = 0; i < GameManager.Instance.StoryModeMgr.GetStory(a_storyIndex).SeasonList.Count; i++)
        {
            SeasonProgressionData l_newSeason = new SeasonProgressionData();
            l_newSeason.Index = i;
            if (i < l_seasonIndex || i < m_currentSeasonIndex)
            {
                l_newSeason.Status = eStatus.COMPLETED;
            }
            else
            {
                l_newSeason.Status = (i == l_seasonIndex) ? eStatus.ACTIVE : eStatus.LOCKED;
            }

            // Each season builds its own episode progression from the authored content, receiving
            // its index, the mode, the active index and the story index.
            l_newSeason.InitFromSO(i, eGameMode.STORY_MODE, l_seasonIndex, a_storyIndex);
            m_seasonProgressionData.Add(l_newSeason);
        }
        m_currentRivalCharacter = eCharacterNames.None;
        m_currentRivalRarity = eRarity.NONE;
        // A fresh empty rival cache; Load replaces it when the saved record carries rival data.
        m_currentRivalData = new StoryModeRivalCacheData();
    }

    /// <summary>
    /// Appends each season's packed string followed by the season separator, so seasons A, B and C
    /// give A sep B sep C sep; an empty list gives an empty string.
    /// </summary>
    private string PackSeasons(int a_storyIndex)
    {
        string l_str = string.Empty;
        for (int i = 0; i < m_seasonProgressionData.Count; i++)
        {
            l_str += string.Format("{0}{1}", m_seasonProgressionData[i].Pack(a_storyIndex), _seaSep);
        }
        return l_str;
    }
    /// <summary>
    /// Flags are stored as the single characters 1 and 0; the matching Load helpers accept only 1
    /// as true.
    /// </summary>
    private string PackCompletion100RwdsGiven()
    {
        return m_Completion100RwdGiven ? "1" : "0";
    }

    /// <summary>
    /// Clears the flag first, so blank, whitespace-only or unrecognised text all leave it false;
    /// only a value that trims to 1 sets it.
    /// </summary>
    private void LoadCompletion100RwdStatus(string data)
    {
        m_Completion100RwdGiven = false;
        if (string.IsNullOrEmpty(data.Trim()))
        {
            return;
        }
        if (data.Trim() == "1")
        {
            m_Completion100RwdGiven = true;
        }
        else
        {
            m_Completion100RwdGiven = false;
        }
    }

    private string PackCompletionRwdsGiven()
    {
        return m_CompletionRwdGiven ? "1" : "0";
    }

    /// <summary>
    /// Same rule as the 100% flag loader: only text that trims to 1 sets the flag, and anything
    /// else leaves it false.
    /// </summary>
    private void LoadCompletionRwdStatus(string data)
    {
        m_CompletionRwdGiven = false;
        if (string.IsNullOrEmpty(data.Trim()))
        {
            return;
        }
        if (data.Trim() == "1")
        {
            m_CompletionRwdGiven = true;
        }
        else
        {
            m_CompletionRwdGiven = false;
        }
    }
    /// <summary>
    /// Records below UNLOCKED save only id and status, and loading one later leaves every other
    /// field at its current value. Unlocked records write twenty fields in a fixed order that Load
    /// reads back by position, each followed by the story separator; the losing streaks go highest
    /// first. A new field must be appended at the end of both methods to keep older saves readable.
    /// </summary>
    public string Pack(int a_storyIndex)
    {
        if (m_status >= eStatus.UNLOCKED)
        {
            return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}{15}{16}{17}" +
                                      "{18}{19}{20}{21}{22}{23}{24}{25}{26}{27}{28}{29}{30}{31}{32}{33}{34}{35}{36}{37}{38}{39}",
                                 m_id, _stSep,
                                 (int)m_status, _stSep,
                                 m_currentSeasonIndex, _stSep,
                                 m_currentEpisodeIndex, _stSep,
                                 m_currentDifficultyIndex, _stSep,
                                 m_currentNodeIndex, _stSep,
                                 CurrentWinstreak, _stSep,
                                 HighestWinstreak, _stSep,
                                 SecondaryProgressionShards, _stSep,
                                 TotalEpisodesCompleted, _stSep,
                                 HighestLosingStreak, _stSep,
                                 CurrentLosingStreak, _stSep,
                                 (int)m_currentRivalCharacter, _stSep,
                                 (int)m_currentRivalRarity, _stSep,
                                 CurrentSeasonLength, _stSep,
                                 PackSeasons(a_storyIndex), _stSep,
                                 m_currentRivalData.Pack(a_storyIndex), _stSep,
                                  (m_bGeneratedEpisodeinFixedSeason == true) ? 1 : 0, _stSep,


                                 PackCompletion100RwdsGiven(), _stSep,
                                 PackCompletionRwdsGiven(), _stSep);
        }
        return string.Format("{0}{1}{2}{3}", m_id, _stSep, (int)m_status, _stSep);
    }

    /// <summary>
    /// Restores fields by position from a Pack string. Each field is read only if the split
    /// produced it, so shorter records keep current values for the missing tail, and null or empty
    /// data changes nothing. Season strings are applied onto entries InitFromSO already created;
    /// pieces beyond the list are ignored.
    /// </summary>
    public void Load(string data, int a_storyIndex)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] l_sep = new string[] { StoryModeProgressionData._stSep };
            // StringSplitOptions.None keeps empty pieces, so positions stay aligned when a field
            // is blank; the trailing separator adds one empty element at the end.
            string[] l_slotData = data.Split(l_sep, System.StringSplitOptions.None);
            if (l_slotData != null)
            {
                int l_dataIndex = 0;
                if (l_slotData.Length > l_dataIndex)
                {
                    m_id = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    m_status = (eStatus)Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    m_currentSeasonIndex = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    m_currentEpisodeIndex = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    m_currentDifficultyIndex = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    m_currentNodeIndex = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    CurrentWinstreak = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    HighestWinstreak = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    SecondaryProgressionShards = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    TotalEpisodesCompleted = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    HighestLosingStreak = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    CurrentLosingStreak = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    m_currentRivalCharacter = (eCharacterNames)Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    m_currentRivalRarity = (eRarity)Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    CurrentSeasonLength = Utility.ParseStrToInt(l_slotData[l_dataIndex++]);
                }
                // The previous episode and difficulty start equal to the loaded current ones, so
                // ResetProgressionPrev and any reward calls made before new progress address the
                // saved position.
                m_prevEpisodeIndex = m_currentEpisodeIndex;
                m_prevDifficultyIndex = m_currentDifficultyIndex;
                // The seasons field is consumed only for unlocked records, matching Pack, which
                // writes it only for them; this keeps l_dataIndex in step for the fields after it.
                if (m_status >= eStatus.UNLOCKED)
                {
                    string[] l_sepSeason = new string[] { StoryModeProgressionData._seaSep };
                    if (l_slotData.Length > l_dataIndex)
                    {
                        string[] l_SeaData = l_slotData[l_dataIndex++].Split(l_sepSeason, System.StringSplitOptions.None);
                        if (l_SeaData != null)
                        {
                            for (int i = 0; i < m_seasonProgressionData.Count; i++)
                            {
                                // Blank pieces, such as the one after the last season separator,
                                // are skipped, so that season keeps its InitFromSO state.
                                if (i < l_SeaData.Length && !string.IsNullOrEmpty(l_SeaData[i]))
                                {
                                    SeasonProgressionData epd = m_seasonProgressionData[i];
                                    epd.Load(l_SeaData[i], a_storyIndex, i);
                                }
                            }
                        }
                    }
                }
                // When the record stops before the rival field, an empty cache with an empty
                // choice list is installed, so rival lookups find no choices rather than a null
                // list.
                if (l_slotData.Length > l_dataIndex)
                {
                    m_currentRivalData = StoryModeRivalCacheData.Load(l_slotData[l_dataIndex++], a_storyIndex);
                }
                else
                {
                    m_currentRivalData = new StoryModeRivalCacheData();
                    m_currentRivalData.Choices = new List<SquadInfo>();
                }

                if (l_slotData.Length > l_dataIndex)
                {
                    // Only the number 1 sets the flag and any other value reads as false; if the
                    // field is absent the current value stays.
                    m_bGeneratedEpisodeinFixedSeason = (Utility.ParseStrToInt(l_slotData[l_dataIndex++]) == 1);

                }

                if (l_slotData.Length > l_dataIndex)
                {
                    LoadCompletion100RwdStatus(l_slotData[l_dataIndex++]);
                }
                if (l_slotData.Length > l_dataIndex)
                {
                    LoadCompletionRwdStatus(l_slotData[l_dataIndex++]);
                }

                // Migration for story -1 on a launch after an app update. A save still in season 0
                // triggers the FTUE reset, and a zero season length is filled from the current
                // season's episode count. Then one of two repair paths runs for a player in
                // mid-season (episode index below length minus one) who has no valid rival choice.
                if (a_storyIndex == -1 && GameManager.Instance.m_isVersionUpdateLaunch == true)
                {
                    if (CurrentSeasonIndex == 0)
                    {
                        GameManager.Instance.ResetProgressionForFtueUpdate();
                    }
                    if (CurrentSeasonLength == 0)
                    {
                        CurrentSeasonLength = m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count;
                    }

                    // First path: the player is in a fixed season whose updated season list may
                    // name more episodes than are loaded. Those episodes are instantiated from
                    // resources and appended to the story's season, matching progression entries
                    // are added, and rivals are regenerated for seasons after the first.
                    if (GameManager.Instance.m_oldFixedSeasonIndex != -1 && CurrentRivalChoiceValid == false && IsDynamicEpisodeGenerationStarted == false && CurrentEpisodeIndex < CurrentSeasonLength - 1)
                    {
                        // It means the season is entirely pre-defined.
                        SeasonData l_oldFixedSeasonData = GameManager.Instance.UpdatedSeasonList.m_seasons[GameManager.Instance.m_oldFixedSeasonIndex];
                        SeasonData l_NewStorySeasonData = GameManager.Instance.StoryModeMgr.GetStory(-1).GetSeason(GameManager.Instance.m_oldFixedSeasonIndex);
                        // The number of episode names in the updated season becomes the new season
                        // end; with 8 names and the player at episode 3, episodes 3 to 7 are
                        // checked.
                        int l_LastEpisodeIndex = l_oldFixedSeasonData.m_episodes.Count;

                        // Loading runs only when fewer episode assets are loaded than names exist.
                        // Each loaded asset is initialised and gets per-difficulty target ratings
                        // before it is stored.
                        if (l_oldFixedSeasonData._EpisodeData.Count < l_LastEpisodeIndex)
                        {
                            for (int i = CurrentEpisodeIndex; i < l_LastEpisodeIndex; i++)
                            {
                                EpisodeData epData = GameObject.Instantiate(Resources.Load(EpisodeData.AssetPath + l_oldFixedSeasonData.m_episodes[i])) as EpisodeData;
                                epData.LoadFromFile(l_oldFixedSeasonData.m_episodes[i]);
                                epData.Init();
                                for (int j = 0; j < epData.m_difficulty.Count; j++)
                                {
                                    epData.m_difficulty[j].m_targetRating = epData.m_difficulty[j].GetTargetRating((eDifficulty)j);
                                }
                                epData.m_episodeName = epData.name;
                                // An episode is appended only while the new season holds no more
                                // than i entries, so later launches do not add it again.
                                if (l_NewStorySeasonData._EpisodeData.Count <= i)
                                {
                                    l_NewStorySeasonData._EpisodeData.Add(epData);
                                }
                            }
                            CurrentSeasonLength = l_LastEpisodeIndex;
                        }
                        // Creates a progression entry for each missing episode from the current
                        // index to the end, using the episode data gathered above;
                        // l_NewStorySeasonData must hold an entry at each such index.
                        for (int k = CurrentEpisodeIndex; k < l_LastEpisodeIndex; k++)
                        {
                            if (m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count <= k)
                            {
                                EpisodeProgressionData l_epPD = new EpisodeProgressionData();
                                l_epPD.Index = k;
                                l_epPD.InitFromSO(l_NewStorySeasonData._EpisodeData[k], eGameMode.STORY_MODE);
                                m_seasonProgressionData[m_currentSeasonIndex].Episodes.Add(l_epPD);
                            }
                        }

                        // Rivals are regenerated and choice 0 is assigned with init true, which
                        // patches the season's last episode and sends no selection event.
                        if (CurrentSeasonIndex > 0)
                        {
                            GameManager.Instance.ProgressionData.GetStoryModeData(-1).GenerateRivalsForNewSeason(-1);
                            GameManager.Instance.ProgressionData.GetStoryModeData(-1).AssignRivalForNewSeason(l_NewStorySeasonData, 0, true);
                        }
                    }
                    else if (CurrentRivalChoiceValid == false && CurrentSeasonIndex > 0 && CurrentEpisodeIndex < CurrentSeasonLength - 1)
                    {
                        // Second path, for a season after the first with no usable rival choice.
                        // CurrentSeason points at the generated or updated season, rivals are
                        // regenerated, and choice 0 is written into its last episode.
                        if (IsDynamicEpisodeGenerationStarted)
                        {
                            GameManager.Instance.CurrentSeason = GameManager.Instance.StoryModeMgr.GetStory(-1).SeasonList[CurrentSeasonIndex];
                        }
                        else
                        {
                            GameManager.Instance.CurrentSeason = GameManager.Instance.UpdatedSeasonList.GetSeason(m_currentSeasonIndex);
                        }

                        GameManager.Instance.ProgressionData.GetStoryModeData(-1).GenerateRivalsForNewSeason(-1);
                        GameManager.Instance.ProgressionData.GetStoryModeData(-1).AssignRivalForNewSeason(GameManager.Instance.CurrentSeason, 0, true);

                        // For fixed seasons, the last episode's progression entry is rebuilt from
                        // the rival-patched episode data. RemoveAt followed by Add puts it back in
                        // the same slot only when that index is the final element of the list.
                        if (IsDynamicEpisodeGenerationStarted == false && GameManager.Instance.CurrentSeason._EpisodeData.Count > 0)
                        {
                            int indx = GameManager.Instance.CurrentSeason._EpisodeData.Count - 1;
                            EpisodeData l_epData = GameManager.Instance.CurrentSeason._EpisodeData[indx];
                            SeasonData[CurrentSeasonIndex].Episodes.RemoveAt(indx);

                            EpisodeProgressionData l_epPD = new EpisodeProgressionData();
                            l_epPD.Index = indx;
                            l_epPD.InitFromSO(l_epData, eGameMode.STORY_MODE);
                            SeasonData[CurrentSeasonIndex].Episodes.Add(l_epPD);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns null when the seasons are not built or the current index is past the list.
    /// </summary>
    public TitleMatchOfferItem GetSeasonTitleOffer()
    {
        return (m_seasonProgressionData != null && m_currentSeasonIndex < m_seasonProgressionData.Count) ? m_seasonProgressionData[m_currentSeasonIndex].TitleOfferItem : null;
    }

    public eStatus GetSeasonStatus(int a_seasonIndex)
    {
        return m_seasonProgressionData[a_seasonIndex].Status;
    }

    /// <summary>
    /// A negative index means the current season. An out-of-range index or an unbuilt list returns
    /// null instead of throwing.
    /// </summary>
    public SeasonProgressionData GetSeasonData(int a_seasonIndex = -1)
    {
        int l_seasonIndex = (a_seasonIndex < 0) ? m_currentSeasonIndex : a_seasonIndex;
        return (m_seasonProgressionData != null && m_seasonProgressionData.Count > l_seasonIndex) ? m_seasonProgressionData[l_seasonIndex] : null;
    }

    /// <summary>
    /// Has no bounds checks, so both indices must be valid for the built lists.
    /// </summary>
    public eStatus GetEpisodeStatus(int a_seasonIndex, int a_episodeIndex)
    {
        return m_seasonProgressionData[a_seasonIndex].Episodes[a_episodeIndex].Status;
    }

    /// <summary>
    /// For story -1 a node reports COMPLETED when its season, episode or difficulty is completed,
    /// whatever the node's own status. Other stories return the node's stored status.
    /// </summary>
    public eStatus GetNodeStatus(int a_storyIndex, int a_seasonIndex, int a_episodeIndex, int a_difficultyIndex, int a_nodeIndex)
    {
        if (a_storyIndex == -1)
        {
            if (m_seasonProgressionData[a_seasonIndex].Status == eStatus.COMPLETED
                || m_seasonProgressionData[a_seasonIndex].Episodes[a_episodeIndex].Status == eStatus.COMPLETED
                || m_seasonProgressionData[a_seasonIndex].Episodes[a_episodeIndex].DifficultyData[a_difficultyIndex].Status == eStatus.COMPLETED)
            {
                return eStatus.COMPLETED;
            }
            else
            {
                return m_seasonProgressionData[a_seasonIndex].Episodes[a_episodeIndex].DifficultyData[a_difficultyIndex].Nodes[a_nodeIndex].Status;
            }
        }
        else
        {
            return m_seasonProgressionData[a_seasonIndex].Episodes[a_episodeIndex].DifficultyData[a_difficultyIndex].Nodes[a_nodeIndex].Status;
        }
    }

    // difficulty is used from the main cache
    // m_currentDifficultyIndex
    public bool SetNodeActive(int a_nodeIndex)
    {
        // Checks the current season, episode and difficulty indices and the node index's upper
        // bound; if any lookup would fall outside its list, it returns false and changes nothing.
        // Callers must pass a non-negative node index, since only its upper bound is tested.
        if (m_seasonProgressionData.Count > m_currentSeasonIndex && m_currentSeasonIndex > -1 &&
            m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count > m_currentEpisodeIndex && m_currentEpisodeIndex > -1 &&
            m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData.Count > m_currentDifficultyIndex && m_currentDifficultyIndex > -1 &&
            m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes.Count > a_nodeIndex)
        {
            m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[a_nodeIndex].Status = eStatus.ACTIVE;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same bounds checks as SetNodeActive; a position outside the lists reads as not
    /// active.
    /// </summary>
    public bool GetNodeActive(int a_nodeIndex)
    {
        if (m_seasonProgressionData.Count > m_currentSeasonIndex && m_currentSeasonIndex > -1 &&
            m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count > m_currentEpisodeIndex && m_currentEpisodeIndex > -1 &&
            m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData.Count > m_currentDifficultyIndex && m_currentDifficultyIndex > -1 &&
            m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes.Count > a_nodeIndex)
        {
            return m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[a_nodeIndex].Status == eStatus.ACTIVE;
        }
        return false;
    }

    /// <summary>
    /// Playable means any status ordered from UNLOCKED up to, but not including, COMPLETED, so the
    /// result depends on the declaration order of eStatus. A position outside the lists is not
    /// playable.
    /// </summary>
    public bool GetNodePlayable(int a_nodeIndex)
    {
        if (m_seasonProgressionData.Count > m_currentSeasonIndex && m_currentSeasonIndex > -1 &&
            m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count > m_currentEpisodeIndex && m_currentEpisodeIndex > -1 &&
            m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData.Count > m_currentDifficultyIndex && m_currentDifficultyIndex > -1 &&
            m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes.Count > a_nodeIndex)
        {
            eStatus l_status = m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[a_nodeIndex].Status;
            return l_status >= eStatus.UNLOCKED && l_status < eStatus.COMPLETED;
        }
        return false;
    }

    /// <summary>
    /// After the player picks a_nodeIndex as the branch following a_nodeIndexPrev, marks INVALID in
    /// progression every other child that the current episode definition reports as invalid.
    /// Indices that are negative, past the node list, or equal to the chosen node are skipped.
    /// </summary>
    public void SetBranchNodeActiveStatus(int a_nodeIndexPrev, int a_nodeIndex)
    {
        var l_episodeNodePre = GameManager.Instance.CurrentEpisode.GetDifficulty(CurrentDifficultyIndex).Nodes[a_nodeIndexPrev];
        int index;

        int l_count = m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes.Count;

        List<int> l_invalidIndex = l_episodeNodePre.GetInvalidChildren(a_nodeIndex);
        for (index = 0; index < l_invalidIndex.Count; index++)
        {
            if (l_invalidIndex[index] < 0 || l_invalidIndex[index] == a_nodeIndex || l_invalidIndex[index] >= l_count)
            {
                continue;
            }

            if (m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[l_invalidIndex[index]] != null)
            {
                m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[l_invalidIndex[index]].Status = eStatus.INVALID;
            }
        }
    }

    /// <summary>
    /// Stores the opponent's remaining health as a whole number with a floor of 10, so 7.5 saves as
    /// 10 and 42.9 as 42. Season and episode come from the current indices, the difficulty from the
    /// argument.
    /// </summary>
    public void SetOpponentHealthAfterFight(int diffIndex, int nodeIndex, int fightIndex, int opIndex, float a_health)
    {
        if (a_health < 10.0f)
        {
            a_health = 10.0f;
        }
        m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[diffIndex].Nodes[nodeIndex].FightData[fightIndex].OpponentData[opIndex].m_health = (int)a_health;
    }

    /// <summary>
    /// When no saved entry exists at opIndex, one is built from the current episode's opponent
    /// definition with its authored health and appended. It lands at opIndex only when the list is
    /// exactly that long, for example count 1 and opIndex 1.
    /// </summary>
    public int GetOpponentHealth(int nodeIndex, int fightIndex, int opIndex)
    {
        List<OpponentSaveData> l_opponentData = m_seasonProgressionData[CurrentSeasonIndex].Episodes[CurrentEpisodeIndex].DifficultyData[CurrentDifficultyIndex].Nodes[nodeIndex].FightData[fightIndex].OpponentData;
        if (l_opponentData.Count <= opIndex)
        {
            OpponentData data = GameManager.Instance.CurrentEpisode.m_difficulty[CurrentDifficultyIndex].Nodes[nodeIndex].m_nodeFightList[fightIndex].m_opponentList[opIndex];
            OpponentSaveData opData = new OpponentSaveData(data, data.m_health);
            l_opponentData.Add(opData);
            return opData.m_health;
        }
        return m_seasonProgressionData[CurrentSeasonIndex].Episodes[CurrentEpisodeIndex].DifficultyData[CurrentDifficultyIndex].Nodes[nodeIndex].FightData[fightIndex].OpponentData[opIndex].m_health;
    }

    /// <summary>
    /// Reads the authored opponent of the node's fight at GameManager.CurrentFightIndex; returns
    /// NONE when there is no such opponent.
    /// </summary>
    public eAiBalanceInfo GetOpponentAIBehaviour(int nodeIndex, int opIndex)
    {
        OpponentData data = GameManager.Instance.CurrentEpisode.m_difficulty[CurrentDifficultyIndex].Nodes[nodeIndex].GetOpponent(GameManager.Instance.CurrentFightIndex, opIndex);
        if (data != null)
        {
            return data.m_aiBehaviour;
        }
        return eAiBalanceInfo.NONE;
    }

    /// <summary>
    /// Returns -1 when there is no opponent at that position.
    /// </summary>
    public float GetOpponentAIDifficulty(int nodeIndex, int opIndex)
    {
        OpponentData data = GameManager.Instance.CurrentEpisode.m_difficulty[CurrentDifficultyIndex].Nodes[nodeIndex].GetOpponent(GameManager.Instance.CurrentFightIndex, opIndex);
        if (data != null)
        {
            return data.m_aiDifficulty;
        }
        return -1.0f;
    }

    /// <summary>
    /// Called on a loss: the win streak drops to 0 and the losing streak grows, raising its record
    /// when passed, so current 2 with record 2 becomes 3 and 3.
    /// </summary>
    public void ResetWinStreak()
    {
        CurrentWinstreak = 0;
        CurrentLosingStreak++;
        if (HighestLosingStreak < CurrentLosingStreak)
        {
            HighestLosingStreak = CurrentLosingStreak;
        }
    }

    // Returns the new m_currentNodeIndex index is returned.
    public int UnlockNextNodeForDefaultStory()
    {
        // Finishes the current node of story -1 and moves to the next one, using the authored node
        // list for the count. Returns the new node index; the index returns to 0 only when it
        // wraps past the last node, so 0 means the episode ended, which HandleStoryModeProgression
        // relies on.
        EpisodeData l_EpData = GameManager.Instance.StoryModeMgr.GetStory(-1).m_seasons[m_currentSeasonIndex]._EpisodeData[m_currentEpisodeIndex];
        List<EpisodeNode> nodeList = l_EpData.m_difficulty[m_currentDifficultyIndex].Nodes;
        EpisodeNode l_nodeCurrent = nodeList[m_currentNodeIndex];

        // The node is marked COMPLETED and its reward granted before the index moves, because both
        // read the node at the current position; HandleNodeReward reads it through
        // GameManager.CurrentEpisodeNode.
        HandleCurrentActiveNodes();
        HandleNodeReward();

        m_currentNodeIndex++;
        // Past the last node the episode is done; with 6 nodes, index 5 advancing to 6 wraps to 0.
        // The difficulty reward is granted before the episode index changes because it reads
        // GameManager.CurrentEpisode.
        if (nodeList.Count <= m_currentNodeIndex)
        {
            m_currentNodeIndex = 0;
            HandleDifficultyReward();
            m_prevDifficultyIndex = m_currentDifficultyIndex;
            m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].Status = eStatus.COMPLETED;
            if (GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete != null)
            {
                GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete(GameManager.Instance.CurrentMode);
            }
            if (GameManager.Instance.AchivementManager.m_onEpisodeComplete != null)
            {
                GameManager.Instance.AchivementManager.m_onEpisodeComplete(GameManager.Instance.CurrentMode);
            }

            m_prevEpisodeIndex = m_currentEpisodeIndex;
            m_currentEpisodeIndex++;
            // Episodes completed while the tutorial is active are not counted toward the total
            // that feeds generated-episode difficulty.
            if (!TutorialManager.Active)
            {
                TotalEpisodesCompleted++;
            }
            // In a fixed season, the season ends only when the progression has no episode at the
            // new index and the updated season list names none there either. Otherwise an episode
            // newly named in the list is loaded and appended.
            if (!IsDynamicEpisodeGenerationStarted)
            {
                m_bGeneratedEpisodeinFixedSeason = false;
                if (CurrentEpisodeIndex >= this.SeasonData[CurrentSeasonIndex].Episodes.Count
                    && !(GameManager.Instance.UpdatedSeasonList.m_seasons.Count > CurrentSeasonIndex
                         && GameManager.Instance.UpdatedSeasonList.m_seasons[CurrentSeasonIndex].m_episodes.Count > m_currentEpisodeIndex
                         && GameManager.Instance.UpdatedSeasonList.m_seasons[CurrentSeasonIndex].m_episodes[m_currentEpisodeIndex] != null))
                {
                    m_currentEpisodeIndex = 0;
                    m_seasonProgressionData[m_currentSeasonIndex].Status = eStatus.COMPLETED;
                    m_prevSeasonIndex = m_currentSeasonIndex;
                    m_currentSeasonIndex++;
                    // Advancing can cross into generation. GenerateNewSeason appends the new
                    // season's progression entry itself, while an existing fixed season only needs
                    // rivals, an optional title offer and its length.
                    if (IsDynamicEpisodeGenerationStarted)
                    {
                        GenerateNewSeason();
                    }
                    else
                    {
                        GenerateRivalsForNewSeason(-1);
                        if (GameManager.Instance.MyWareHouse.My_Title_Match_OfferData.isTitleOfferEnable)
                        {
                            m_seasonProgressionData[m_currentSeasonIndex].TitleOfferItem = GameManager.Instance.MyWareHouse.My_Title_Match_OfferData.GenerateTitleOffer(3);
                        }
                        CurrentSeasonLength = m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count;
                    }
                    // Replaces the ACTIVE status set by GenerateNewSeason, so a season entered
                    // here starts UNLOCKED.
                    m_seasonProgressionData[m_currentSeasonIndex].Status = eStatus.UNLOCKED;
                }
                else
                {
                    if (CurrentEpisodeIndex >= this.SeasonData[CurrentSeasonIndex].Episodes.Count)
                    {
                        if (GameManager.Instance.UpdatedSeasonList.m_seasons[CurrentSeasonIndex].m_episodes.Count > m_currentEpisodeIndex && GameManager.Instance.UpdatedSeasonList.m_seasons[CurrentSeasonIndex].m_episodes[m_currentEpisodeIndex] != null)
                        {
                            // The episode asset is instantiated, loaded, initialised and given
                            // per-difficulty target ratings. It is then added to
                            // GameManager.CurrentSeason and, as a new entry, to the progression
                            // list, which keeps the two lists index-aligned.
                            EpisodeData epData = GameObject.Instantiate(Resources.Load(EpisodeData.AssetPath + GameManager.Instance.UpdatedSeasonList.m_seasons[CurrentSeasonIndex].m_episodes[CurrentEpisodeIndex])) as EpisodeData;
                            epData.LoadFromFile(GameManager.Instance.UpdatedSeasonList.m_seasons[CurrentSeasonIndex].m_episodes[CurrentEpisodeIndex]);
                            epData.Init();
                            for (int j = 0; j < epData.m_difficulty.Count; j++)
                            {
                                epData.m_difficulty[j].m_targetRating = epData.m_difficulty[j].GetTargetRating((eDifficulty)j);
                            }
                            GameManager.Instance.CurrentSeason._EpisodeData.Add(epData);

                            EpisodeProgressionData l_epPD = new EpisodeProgressionData();
                            l_epPD.Index = m_currentEpisodeIndex;
                            l_epPD.Status = eStatus.ACTIVE;
                            l_epPD.InitFromSO(epData, eGameMode.STORY_MODE);
                            SeasonData[CurrentSeasonIndex].Episodes.Add(l_epPD);
                        }
                    }

                    // UNLOCKED replaces the ACTIVE status set above when the episode was just
                    // loaded.
                    m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].Status = eStatus.UNLOCKED;
                    CurrentSeasonLength = m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count;
                }
            }
            else
            {
                // In a generated season the random length decides the end. With length 5,
                // finishing episode 3 moves to index 4, which loads the last episode with title
                // fights and the rival reward; finishing index 4 reaches 5 and starts a new
                // season.
                if (CurrentEpisodeIndex >= CurrentSeasonLength)
                {
                    m_currentEpisodeIndex = 0;
                    m_seasonProgressionData[m_currentSeasonIndex].Status = eStatus.COMPLETED;
                    m_prevSeasonIndex = m_currentSeasonIndex;
                    m_currentSeasonIndex++;
                    GenerateNewSeason();
                }
                else
                {
                    LoadNewEpisode(CurrentEpisodeIndex == (CurrentSeasonLength - 1), false);
                }
            }
        }
        else
        {
            // Not the end of the episode, so only the next node in list order becomes UNLOCKED in
            // progression.
            m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[m_currentNodeIndex].Status = eStatus.UNLOCKED;
        }
        return m_currentNodeIndex;
    }

    // Returns TRUE on completion. Returns false if not completed.
    public bool UnlockNextNodeBranchingExtendedStory(int a_storyIndex)
    {
        // Finishes the current node of a branching extended story. Returns true only when the node
        // was an END_NODE and the episode has been completed; on every path it sends analytics
        // built from the route taken.
        bool ret = false;
        string l_strPath = string.Empty;
        var existEpisodeData = GameManager.Instance.StoryModeMgr.GetStory(a_storyIndex).m_seasons[m_currentSeasonIndex]._EpisodeData[m_currentEpisodeIndex];
        EpisodeProgressionData l_episodeData = m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex];

        List<EpisodeNode> l_nodeList = existEpisodeData.m_difficulty[m_currentDifficultyIndex].Nodes;
        EpisodeNode l_nodeCurrent = l_nodeList[m_currentNodeIndex];
        HandleCurrentActiveNodes();
        HandleNodeReward();




        // Every child listed for the finished node in the authored episode becomes UNLOCKED so the
        // player can choose among them; SetBranchNodeActiveStatus later invalidates the siblings
        // of the one picked.
        for (int i = 0; i < existEpisodeData.m_difficulty[m_currentDifficultyIndex].Nodes[CurrentNodeIndex].m_childrenID.Count; i++)
        {
            int l_childIdx = existEpisodeData.m_difficulty[m_currentDifficultyIndex].Nodes[CurrentNodeIndex].m_childrenID[i];
            l_episodeData.DifficultyData[m_currentDifficultyIndex].Nodes[l_childIdx].Status = eStatus.UNLOCKED;
        }
        // The route is read after the finished node is added and before the end-node handling
        // clears it, so the analytics below still see the full path.
        l_episodeData.DifficultyData[m_currentDifficultyIndex].UpdateCurrentPath(l_nodeCurrent.m_id);
        l_strPath = l_episodeData.DifficultyData[m_currentDifficultyIndex].m_CurrentTraversingPath;

        // Win Steak to Story Mode :- only for Fight Node
        if (l_nodeCurrent.m_nodeType == eNodeType.FIGHT_REWARD || l_nodeCurrent.m_nodeType == eNodeType.CHOICE_NODE)
        {
            // For fight and choice nodes, the record that ProgressionData returns for this story
            // has its losing streak cleared and its highest win streak raised to its current
            // streak. HandleNodeReward has already incremented the streak on this object.
            GameManager.Instance.ProgressionData.GetStoryModeData(a_storyIndex).CurrentLosingStreak = 0;
            if (GameManager.Instance.ProgressionData.GetStoryModeData(a_storyIndex).m_highestWinStreak < GameManager.Instance.ProgressionData.GetStoryModeData(a_storyIndex).m_currentWinStreak)
            {
                GameManager.Instance.ProgressionData.GetStoryModeData(a_storyIndex).m_highestWinStreak = GameManager.Instance.ProgressionData.GetStoryModeData(a_storyIndex).m_currentWinStreak;
            }
        }

        // Set before the end-node check, so the analytics calls at the end report the season the
        // node belonged to even if the season advances below.
        m_prevSeasonIndex = m_currentSeasonIndex;

        // Reaching an END_NODE completes this difficulty of the episode.
        if (existEpisodeData.m_difficulty[m_currentDifficultyIndex].Nodes[CurrentNodeIndex].m_eBranchNodeType == eBranchNodeType.END_NODE)
        {
            ret = true;

            m_prevDifficultyIndex = m_currentDifficultyIndex;

            // This api sets the completed.
            l_episodeData.DifficultyData[m_currentDifficultyIndex].Status = eStatus.COMPLETED;

            // check if diff index is 0 before giving reward
            if (l_episodeData.DifficultyData[m_currentDifficultyIndex].ReplayIterationIndex == 0)
            {
                // The difficulty reward is granted only on the first clear, while
                // ReplayIterationIndex is still 0; the counter rises right after, so replays skip
                // it.
                HandleDifficultyReward();
            }
            l_episodeData.DifficultyData[m_currentDifficultyIndex].ReplayIterationIndex += 1;
            // Traversed nodes are recorded and the route added to the captured set before the
            // route is cleared, so the IsAllNodesCaptured checks below include this run.
            l_episodeData.DifficultyData[m_currentDifficultyIndex].UpdateTraversedNode();
            l_episodeData.DifficultyData[m_currentDifficultyIndex].AddNodesCaptured(l_episodeData.DifficultyData[m_currentDifficultyIndex].m_CurrentTraversingPath);

            l_episodeData.DifficultyData[m_currentDifficultyIndex].m_CurrentTraversingPath = string.Empty;

            //Set status as completed
            l_episodeData.Status = eStatus.COMPLETED;

            // The 100% episode reward is granted once this difficulty has captured every node
            // across all runs; the handler grants it at most once per difficulty.
            if (l_episodeData.DifficultyData[m_currentDifficultyIndex].IsAllNodesCaptured())
            {
                HandleEpisode100CompeletionReward();
            }

            if (GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete != null)
            {
                GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete(GameManager.Instance.CurrentMode);
            }
            if (GameManager.Instance.AchivementManager.m_onEpisodeComplete != null)
            {
                GameManager.Instance.AchivementManager.m_onEpisodeComplete(GameManager.Instance.CurrentMode);
            }

            m_prevEpisodeIndex = m_currentEpisodeIndex;

            //go to new episode
            m_currentEpisodeIndex += 1;

            m_currentNodeIndex = 0;

            // Season and story 100% checks run with the previous episode index. The handlers'
            // given-flags stop the repeated calls further down from granting twice.
            if (m_seasonProgressionData[m_currentSeasonIndex].IsAllNodesCaptured())
            {
                HandleSeason100CompeletionReward(m_prevEpisodeIndex, m_prevDifficultyIndex);
            }

            if (IsAllNodesCaptured())
            {
                HandleStory100CompletionRewards(m_prevEpisodeIndex, m_prevDifficultyIndex);
            }


            m_bGeneratedEpisodeinFixedSeason = false;
            // CHECK IF NEW SEASON NEEDS TO BE LOADED
            if (CurrentEpisodeIndex >= SeasonData[CurrentSeasonIndex].Episodes.Count)
            {
                // There is no progression episode at the new index, so the season is finished. It
                // gets either its 100% or its regular completion reward, both still addressed by
                // the old season index.
                m_seasonProgressionData[m_currentSeasonIndex].Status = eStatus.COMPLETED;
                if (m_seasonProgressionData[m_currentSeasonIndex].IsAllNodesCaptured())
                {
                    HandleSeason100CompeletionReward(m_prevEpisodeIndex, m_currentDifficultyIndex);
                }
                else
                {
                    HandleSeasonCompeletionReward(m_prevEpisodeIndex, m_currentDifficultyIndex);
                }

                //If not last episode go to next season otherwise return to free play
                if (m_currentSeasonIndex < GameManager.Instance.StoryModeMgr.GetStory(GameManager.Instance.StoryModeMgr.StoryIndex).SeasonList.Count - 1)
                {
                    // More seasons remain, so play moves to the first episode of the next season
                    // and unlocks it.
                    m_currentEpisodeIndex = 0;
                    m_prevSeasonIndex = m_currentSeasonIndex;
                    m_currentSeasonIndex += 1;
                    CurrentSeasonLength = m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count;
                    m_seasonProgressionData[m_currentSeasonIndex].Status = eStatus.UNLOCKED;
                }
                else
                {
                    //reset and go to free play
                    m_prevSeasonIndex = m_currentSeasonIndex;
                    // Last season: the episode index returns to 0, the story completion reward
                    // (100% or regular) is granted, and the next story is unlocked; the season
                    // index stays on the last season.
                    m_currentEpisodeIndex = 0;

                    if (IsAllNodesCaptured())
                    {
                        HandleStory100CompletionRewards(m_prevEpisodeIndex, m_currentDifficultyIndex);
                    }
                    else
                    {
                        HandleStoryCompletionRewards(m_prevEpisodeIndex, m_currentDifficultyIndex);
                    }

                    GameManager.Instance.StoryModeMgr.UnlockNextStory();
                }
            }
            else
            {
                // Next episode in the same season: unlock it and initialise every node of every
                // difficulty from the authored episode data. One exclusion list is passed by ref
                // to every InitFromSO call across all difficulties.
                m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].Status = eStatus.UNLOCKED;
                CurrentSeasonLength = m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count;
                EpisodeData epAddedNow = GameManager.Instance.StoryModeMgr.GetStory(GameManager.Instance.StoryModeMgr.StoryIndex).SeasonList[m_currentSeasonIndex]._EpisodeData[m_currentEpisodeIndex];
                List<eCharacterNames> l_characterToExlcude = new List<eCharacterNames>();

                //init nodeprogression for episode
                for (int i = 0; i < m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData.Count; i++)
                {
                    DifficultyProgressionData l_dpD = m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[i];
                    for (int j = 0; j < l_dpD.Nodes.Count; j++)
                    {
                        l_dpD.Nodes[j].InitFromSO(epAddedNow, i, j, ref l_characterToExlcude, eGameMode.STORY_MODE, GameManager.Instance.StoryModeMgr.StoryIndex);
                    }
                }

                l_characterToExlcude = null;
            }
        };


        // Turns the saved route into node indices and joins them with |, so [0, 2, 5] becomes
        // 0|2|5.
        List<int> l_nodeIndexes = l_episodeData.DifficultyData[m_currentDifficultyIndex].GetNodeListFromString(l_strPath);

        string l_strNodesTraversed = string.Empty;

        for (int i = 0; i < l_nodeIndexes.Count; i++)
        {
            l_strNodesTraversed += l_nodeIndexes[i];

            if (i < (l_nodeIndexes.Count - 1))
            {
                l_strNodesTraversed += "|";
            }
        }

        // The fight-end event is sent only when the finished node's type counts as a fight, and
        // the path-complete event only when an END_NODE was reached. Both pass the node and
        // difficulty indices after any changes made above.
        if (EpisodeNode.GetNodeFight(l_nodeCurrent.m_nodeType))
        {
            RGA.OnSPVE_FightEndBranch(m_currentNodeIndex, m_currentDifficultyIndex, l_strNodesTraversed, m_prevEpisodeIndex, m_prevSeasonIndex);
        }
        if (ret == true)
        {
            RGA.OnSPVE_BranchPathComplete(m_currentNodeIndex, m_currentDifficultyIndex, l_strNodesTraversed, m_prevEpisodeIndex, m_prevSeasonIndex);
        }

        return ret;
    }

    // Returns the new m_currentNodeIndex.
    public int UnlockNextNodeNormalExtendedStory(int a_storyIndex)
    {
        // Finishes the current node of a linear extended story and advances to the next node in
        // list order. Returns the new node index, where 0 means the episode ended, which
        // HandleStoryModeProgression relies on.
        var existEpisodeData = GameManager.Instance.StoryModeMgr.GetStory(a_storyIndex).m_seasons[m_currentSeasonIndex]._EpisodeData[m_currentEpisodeIndex];
        EpisodeProgressionData l_episodeData = m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex];

        List<EpisodeNode> l_nodeList = existEpisodeData.m_difficulty[m_currentDifficultyIndex].Nodes;
        EpisodeNode l_nodeCurrent = l_nodeList[m_currentNodeIndex];
        HandleCurrentActiveNodes();
        HandleNodeReward();
        // The finished node is added to the current route before the index moves. At episode end
        // that route is recorded as traversed and captured, then cleared.
        l_episodeData.DifficultyData[m_currentDifficultyIndex].UpdateCurrentPath(l_nodeCurrent.m_id);

        m_currentNodeIndex++;
        // Past the last node: the difficulty is rewarded on its first clear only, the 100% episode
        // reward is checked, and the replay counter rises. The episode is marked COMPLETED before
        // the callbacks fire and before the episode index moves on.
        if (l_nodeList.Count <= m_currentNodeIndex)
        {
            // at the end of episode
            m_currentNodeIndex = 0;

            m_prevDifficultyIndex = m_currentDifficultyIndex;

            // check if diff index is 0 before giving reward
            if (l_episodeData.DifficultyData[m_currentDifficultyIndex].ReplayIterationIndex == 0)
            {
                HandleDifficultyReward();
            }

            if (l_episodeData.DifficultyData[m_currentDifficultyIndex].IsAllNodesCaptured())
            {
                HandleEpisode100CompeletionReward();
            }
            l_episodeData.DifficultyData[m_currentDifficultyIndex].ReplayIterationIndex += 1;
            m_prevDifficultyIndex = m_currentDifficultyIndex;
            m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].Status = eStatus.COMPLETED;
            l_episodeData.DifficultyData[m_currentDifficultyIndex].UpdateTraversedNode();
            l_episodeData.DifficultyData[m_currentDifficultyIndex].AddNodesCaptured(l_episodeData.DifficultyData[m_currentDifficultyIndex].m_CurrentTraversingPath);
            l_episodeData.DifficultyData[m_currentDifficultyIndex].m_CurrentTraversingPath = string.Empty;
            l_episodeData.Status = eStatus.COMPLETED;

            //Quest Manager
            if (GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete != null)
            {
                GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete(GameManager.Instance.CurrentMode);
            }

            //Achievement manager
            if (GameManager.Instance.AchivementManager.m_onEpisodeComplete != null)
            {
                GameManager.Instance.AchivementManager.m_onEpisodeComplete(GameManager.Instance.CurrentMode);
            }

            m_prevEpisodeIndex = m_currentEpisodeIndex;
            m_currentEpisodeIndex++;
            // Applies the same tutorial exclusion as the story -1 routine.
            if (!TutorialManager.Active)
            {
                TotalEpisodesCompleted++;
            }
            // New Code to check the end of season and start of newly added episodes
            if (CurrentEpisodeIndex >= SeasonData[CurrentSeasonIndex].Episodes.Count)
            {
                // Season ended: its reward is addressed through the old season index and
                // m_currentEpisodeIndex - 1, the episode just finished.
                m_seasonProgressionData[m_currentSeasonIndex].Status = eStatus.COMPLETED;
                if (m_seasonProgressionData[m_currentSeasonIndex].IsAllNodesCaptured())
                {
                    HandleSeason100CompeletionReward(m_currentEpisodeIndex - 1, m_currentDifficultyIndex);
                }
                else
                {
                    HandleSeasonCompeletionReward(m_currentEpisodeIndex - 1, m_currentDifficultyIndex);
                }

                //If not last episode go to next season otherwise return to free play
                if (m_currentSeasonIndex < GameManager.Instance.StoryModeMgr.GetStory(GameManager.Instance.StoryModeMgr.StoryIndex).SeasonList.Count - 1)
                {
                    // The next season's first episode is unlocked, and the season length is taken
                    // from its progression episode count.
                    m_currentEpisodeIndex = 0;
                    m_prevSeasonIndex = m_currentSeasonIndex;
                    m_currentSeasonIndex += 1;
                    CurrentSeasonLength = m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count;
                    m_seasonProgressionData[m_currentSeasonIndex].Status = eStatus.UNLOCKED;
                }
                else
                {
                    // Last season: the episode index returns to 0 before the story completion
                    // reward and the next-story unlock; the season index is left unchanged.
                    m_currentEpisodeIndex = 0;

                    //reset and go to free play
                    if (IsAllNodesCaptured())
                    {
                        HandleStory100CompletionRewards(m_currentEpisodeIndex - 1, m_currentDifficultyIndex);
                    }
                    else
                    {
                        HandleStoryCompletionRewards(m_currentEpisodeIndex - 1, m_currentDifficultyIndex);
                    }

                    GameManager.Instance.StoryModeMgr.UnlockNextStory();
                }
            }
            else
            {
                // Unlock the next episode and initialise its nodes for every difficulty from the
                // authored data, with one exclusion list passed by ref to each call.
                m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].Status = eStatus.UNLOCKED;
                CurrentSeasonLength = m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count;
                EpisodeData epAddedNow = GameManager.Instance.StoryModeMgr.GetStory(GameManager.Instance.StoryModeMgr.StoryIndex).SeasonList[m_currentSeasonIndex]._EpisodeData[m_currentEpisodeIndex];
                List<eCharacterNames> l_characterToExlcude = new List<eCharacterNames>();

                //init nodeprogression for episode
                for (int i = 0; i < m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData.Count; i++)
                {
                    DifficultyProgressionData l_difficultyPD = m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[i];
                    for (int j = 0; j < l_difficultyPD.Nodes.Count; j++)
                    {
                        l_difficultyPD.Nodes[j].InitFromSO(epAddedNow, i, j, ref l_characterToExlcude, eGameMode.STORY_MODE, GameManager.Instance.StoryModeMgr.StoryIndex);
                    }
                }
                l_characterToExlcude = null;
            }
        }
        else
        {
            // Mid-episode, only the next node in list order is unlocked.
            l_episodeData.DifficultyData[m_currentDifficultyIndex].Nodes[m_currentNodeIndex].Status = eStatus.UNLOCKED;
        }

        return m_currentNodeIndex;
    }

    /// <summary>
    /// Marks the node at the current indices COMPLETED and stores it in PanelMenuStory's static
    /// NodeProgress fields; it must run before the node index advances.
    /// </summary>
    private void HandleCurrentActiveNodes()
    {
        m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[m_currentNodeIndex].Status = eStatus.COMPLETED;
        PanelMenuStory.NodeProgress = true;
        PanelMenuStory.NodeProgressIndex = CurrentNodeIndex;
    }

    /// <summary>
    /// Grants the reward of GameManager.CurrentEpisodeNode, so that node must be the one being
    /// finished. Empty and reward-box nodes grant nothing here, reward-only nodes grant their list
    /// at multiplier 1, and every other node type is handled as a won fight.
    /// </summary>
    public void HandleNodeReward()
    {
        switch (GameManager.Instance.CurrentEpisodeNode.m_nodeType)
        {

            case eNodeType.EMPTY_NODE:
                {
                    break;
                }
            case eNodeType.REWARD_ONLY:
                {
                    if (GameManager.Instance.CurrentEpisodeNode.m_nodeReward.ItemList != null && GameManager.Instance.CurrentEpisodeNode.m_nodeReward.ItemList.Count > 0)
                    {
                        RewardAnalyser.ProcessRewardList(GameManager.Instance.CurrentEpisodeNode.m_nodeReward.ItemList, 1, "REWARD_STORY");
                    }
                    break;
                }
            case eNodeType.REWARD_BOX:
                {
                    break;
                }
            default:
                {
                    // A won fight raises the win streak and its record and clears the losing
                    // streak, so streak 4 with record 4 becomes 5 and 5.
                    CurrentWinstreak++;
                    if (HighestWinstreak < CurrentWinstreak)
                    {
                        HighestWinstreak = CurrentWinstreak;
                    }
                    CurrentLosingStreak = 0;
                    // The fight at GameManager.CurrentFightIndex is used; for choice nodes this
                    // selects which of the two fights was played.
                    NodeFight l_fight = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex];

                    if (l_fight != null)
                    {
                        // Shards are added in two forms: the fight's own shard count goes to
                        // SecondaryProgressionShards, and the Gacha amount for the mode and
                        // difficulty goes to the player's story-shard inventory.
                        SecondaryProgressionShards += l_fight.m_fightShards;
                        GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.AddGachaShards(GachaType.STORY_SHARDS, Gacha.GetFightRewardShards(GameManager.Instance.CurrentMode, (eDifficulty)CurrentDifficultyIndex));
                        // When that manager reports it is enabled, the same shard amount is also
                        // reported to it.
                        if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
                        {
                            RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.GACHA_SHARDS, (int)GachaType.STORY_SHARDS), Gacha.GetFightRewardShards(GameManager.Instance.CurrentMode, (eDifficulty)CurrentDifficultyIndex), "REWARD_STORY");
                        }
                    }

                    // With the belt won, fight rewards are multiplied by the product of active WC
                    // belt multipliers, and the belt bonus list is granted on top when a valid
                    // story-mode belt exists. Without the belt, the plain reward is granted once.
                    if (GameManager.Instance.MyPlayerData.IsWorldChampionshipBeltWon)
                    {
                        // GetActiveBeltMultiplier can remove an expired belt as a side effect, and
                        // it is called again further down, so a second expired belt can be pruned
                        // in the same pass.
                        float l_MultiPlier = GetActiveBeltMultiplier();
                        if (l_fight.m_reward.ItemList != null && l_fight.m_reward.ItemList.Count > 0)
                        {
                            RewardAnalyser.ProcessRewardList(l_fight.m_reward.ItemList, l_MultiPlier, "REWARD_STORY");
                        }

                        if (GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0 && GameManager.Instance.MyPlayerData.ActiveBeltBonus.HasValidBelt(eGameMode.STORY_MODE))
                        {
                            if (l_fight.m_beltBonusReward.ItemList != null && l_fight.m_beltBonusReward.ItemList.Count > 0)
                            {
                                RewardAnalyser.ProcessRewardList(l_fight.m_beltBonusReward.ItemList, 1, "REWARD_STORY");
                            }

                            Debug.Log("WC_Belt Bonus active with multiplier = " + l_MultiPlier);
                        }
                    }
                    else if (l_fight.m_reward.ItemList != null && l_fight.m_reward.ItemList.Count > 0)
                    {
                        RewardAnalyser.ProcessRewardList(l_fight.m_reward.ItemList, 1, "REWARD_STORY");
                    }

                    // Builds a separate copy of the rewards for analytics, so the quantity scaling
                    // below does not touch the authored fight reward.
                    List<RewardItem> rewardListTemp = new List<RewardItem>();
                    List<RewardItem> rewardTempList = new List<RewardItem>();
                    foreach (RewardItem rItem in l_fight.m_reward.ItemList)
                    {
                        rewardTempList.Add(new RewardItem(rItem));
                    }
                    rewardListTemp.AddRange(Utility.GenerateValidRewardList(rewardTempList));

                    if (GameManager.Instance.MyPlayerData.ActiveBeltBonus != null && GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList != null && GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0 && GameManager.Instance.MyPlayerData.ActiveBeltBonus.HasValidBelt(eGameMode.STORY_MODE) && l_fight.m_beltBonusReward.ItemList != null && l_fight.m_beltBonusReward.ItemList.Count > 0)
                    {
                        // Quantities are scaled by the multiplier cut to an integer: 2.5 doubles
                        // them and 1.5 leaves them unchanged. This branch tests the belt list and
                        // bonus rewards, not IsWorldChampionshipBeltWon.
                        rewardListTemp.ForEach(x => { x.Quantity = x.Quantity * (int)GetActiveBeltMultiplier(); });

                        List<RewardItem> rewardTempList2 = new List<RewardItem>();
                        foreach (RewardItem beltRwd in l_fight.m_beltBonusReward.ItemList)
                        {
                            rewardTempList2.Add(new RewardItem(beltRwd));
                        }
                        rewardListTemp.AddRange(Utility.GenerateValidRewardList(rewardTempList2));
                    }

                    eGameMode l_CurMode = GameManager.Instance.CurrentMode;
                    // Only story mode sends a fight-reward event, choosing the extended or the
                    // story -1 variant.
                    switch (l_CurMode)
                    {
                        case eGameMode.STORY_MODE:
                            {
                                if (GameManager.Instance.StoryModeMgr.IsExtendedStory())
                                {
                                    RGA.OnSpveFightReward_EXT(rewardListTemp);
                                }
                                else
                                {
                                    RGA.OnPveFightReward(rewardListTemp);
                                }
                            }
                            break;
                    }


                    break;
                }
        }
    }

    /// <summary>
    /// Multiplies the multipliers of active WC belts in list order and stops at the first inactive
    /// belt, which is then removed; belts after it are not counted on this call. [WC x2 active,
    /// expired, WC x3 active] returns 2 and removes the expired entry, and an empty list returns 1
    /// and logs.
    /// </summary>
    private float GetActiveBeltMultiplier()
    {
        int l_removeIndex = -1;
        int l_index = 0;
        float l_MultiPlier = 1.0f;
        if (GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0)
        {
            foreach (BeltBonus belt in GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList)
            {
                if (!belt.IsActive())
                {
                    l_removeIndex = l_index;
                    break;
                }
                else
                {
                    if (belt.BeltType == eBeltTypes.WC_Belt)
                    {
                        l_MultiPlier = l_MultiPlier * belt.Multiplier;
                    }
                }
                l_index++;
            }
            if (l_removeIndex != -1)
            {
                GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.RemoveAt(l_removeIndex);
            }
        }
        else
        {
            Debug.Log(" Belt reward won. Bonus list empty over");
        }
        return l_MultiPlier;
    }

    /// <summary>
    /// Grants the completion reward of a difficulty of GameManager.CurrentEpisode, picked by the
    /// difficulty index of the progression record for the current story index. The valid items are
    /// also cached for the player panel.
    /// </summary>
    public void HandleDifficultyReward()
    {
        EpisodeDifficulty l_difficulty = GameManager.Instance.CurrentEpisode.m_difficulty[GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentDifficultyIndex];
        if (l_difficulty.m_difficultyReward.ItemList != null && l_difficulty.m_difficultyReward.ItemList.Count > 0)
        {
            RewardAnalyser.ProcessRewardList(l_difficulty.m_difficultyReward.ItemList, 1, "REWARD_STORY");
            PanelMenuPlayer.CacheEarnedRewards(Utility.GenerateValidRewardList(l_difficulty.m_difficultyReward.ItemList));
        }
    }

    /// <summary>
    /// Grants the current difficulty's 100% reward at most once, because the saved flag on that
    /// difficulty's progression blocks later grants. When the reward list is empty nothing is
    /// granted and no flag is set, so the check repeats on later completions.
    /// </summary>
    public void HandleEpisode100CompeletionReward()
    {
        EpisodeDifficulty l_difficulty = GameManager.Instance.CurrentEpisode.m_difficulty[GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentDifficultyIndex];
        if (!m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Completion100RwdsGiven)
        {
            if (l_difficulty.m_completionReward.ItemList != null && l_difficulty.m_completionReward.ItemList.Count > 0)
            {
                PanelMenuPlayer.CacheEarnedRewards(Utility.GenerateValidRewardList(l_difficulty.m_completionReward.ItemList));
                RewardAnalyser.ProcessRewardList(l_difficulty.m_completionReward.ItemList, 1, "REWARD_STORY");
                #region New RGA handling
                m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Completion100RwdsGiven = true;
                m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].m_Completion100RwdGivenNow = true;
                RGA.OnSPVE_Episode_100_Reward_EXT(m_currentSeasonIndex, m_currentEpisodeIndex, m_currentDifficultyIndex, l_difficulty.m_completionReward.ItemList);
                RGA.OnSPVE_Episode_100_End_EXT(m_currentSeasonIndex, m_currentEpisodeIndex, m_currentDifficultyIndex, l_difficulty.m_completionReward.ItemList);
                #endregion
            }
        }
    }

    /// <summary>
    /// Takes the reward list from GameManager.CurrentSeason but the given-flag from this object's
    /// m_currentSeasonIndex, so callers run it before advancing the season index. It grants once
    /// per season, and an empty list sets no flag.
    /// </summary>
    public void HandleSeason100CompeletionReward(int a_prevEpisodeIndex, int a_currentDifficulty)
    {
        SeasonData l_episodeData = GameManager.Instance.CurrentSeason;
        if (!m_seasonProgressionData[m_currentSeasonIndex].Completion100RwdsGiven)
        {
            if (l_episodeData.m_completionReward100.ItemList != null && l_episodeData.m_completionReward100.ItemList.Count > 0)
            {
                Debug.LogError("Extended Story Rwds : Season 100% Rewards Given for SeaIdx = " + m_currentSeasonIndex);
                PanelMenuPlayer.CacheEarnedRewards(Utility.GenerateValidRewardList(l_episodeData.m_completionReward100.ItemList));
                RewardAnalyser.ProcessRewardList(l_episodeData.m_completionReward100.ItemList, 1, "REWARD_STORY");
                #region New RGA handling
                m_seasonProgressionData[m_currentSeasonIndex].Completion100RwdsGiven = true;
                m_seasonProgressionData[m_currentSeasonIndex].m_Completion100RwdGivenNow = true;
                RGA.OnSPVE_Act_100_Reward_EXT(m_currentSeasonIndex, a_prevEpisodeIndex, a_currentDifficulty, l_episodeData.m_completionReward100.ItemList);
                RGA.OnSPVE_Act_100_End_EXT(m_currentSeasonIndex, a_prevEpisodeIndex, a_currentDifficulty, l_episodeData.m_completionReward100.ItemList);
                #endregion
            }
        }
    }

    /// <summary>
    /// Follows the same rules as the 100% season reward, using the regular completion list and the
    /// CompletionRwdsGiven flag.
    /// </summary>
    public void HandleSeasonCompeletionReward(int a_prevEpisodeIndex, int a_currentDifficulty)
    {
        SeasonData l_episodeData = GameManager.Instance.CurrentSeason;
        if (!m_seasonProgressionData[m_currentSeasonIndex].CompletionRwdsGiven)
        {
            if (l_episodeData.m_completionReward.ItemList != null && l_episodeData.m_completionReward.ItemList.Count > 0)
            {
                Debug.LogError("Extended Story Rwds : Season Completion Rewards Given for SeaIdx = " + m_currentSeasonIndex);
                PanelMenuPlayer.CacheEarnedRewards(Utility.GenerateValidRewardList(l_episodeData.m_completionReward.ItemList));
                RewardAnalyser.ProcessRewardList(l_episodeData.m_completionReward.ItemList, 1, "REWARD_STORY");
                #region New RGA handling
                m_seasonProgressionData[m_currentSeasonIndex].CompletionRwdsGiven = true;
                m_seasonProgressionData[m_currentSeasonIndex].m_CompletionRwdGivenNow = true;
                RGA.OnSPVE_Act_Reward_EXT(m_currentSeasonIndex, a_prevEpisodeIndex, a_currentDifficulty, l_episodeData.m_completionReward.ItemList);
                RGA.OnSPVE_Act_End_EXT(m_currentSeasonIndex, a_prevEpisodeIndex, a_currentDifficulty, l_episodeData.m_completionReward.ItemList);
                #endregion
            }
        }
    }

    /// <summary>
    /// Grants the story-wide completion reward from the current story's season list, guarded by the
    /// object-level flag that Pack saves; an empty list sets no flag.
    /// </summary>
    public void HandleStoryCompletionRewards(int a_prevEpisodeIndex, int a_currentDifficulty)
    {
        if (!m_CompletionRwdGiven)
        {
            SeasonDataList l_episodeData = GameManager.Instance.StoryModeMgr.GetStory(GameManager.Instance.StoryModeMgr.StoryIndex);
            if (l_episodeData.m_completionReward.ItemList != null && l_episodeData.m_completionReward.ItemList.Count > 0)
            {
                Debug.LogError("Extended Story Rwds : Story Completion Rewards Given for SeaIdx = ");
                PanelMenuPlayer.CacheEarnedRewards(Utility.GenerateValidRewardList(l_episodeData.m_completionReward.ItemList));
                RewardAnalyser.ProcessRewardList(l_episodeData.m_completionReward.ItemList, 1, "REWARD_STORY");
                #region New RGA handling
                m_CompletionRwdGiven = true;
                m_CompletionRwdGivenNow = true;
                RGA.OnSPVE_Tour_Reward_EXT(m_currentSeasonIndex, a_prevEpisodeIndex, a_currentDifficulty, l_episodeData.m_completionReward.ItemList);
                RGA.OnSPVE_Tour_End_EXT(m_currentSeasonIndex, a_prevEpisodeIndex, a_currentDifficulty, l_episodeData.m_completionReward.ItemList);
                #endregion
            }
        }
    }

    /// <summary>
    /// Grants the story-wide 100% reward under the same rules, with the flag Pack saves as the
    /// first of the two trailing fields.
    /// </summary>
    public void HandleStory100CompletionRewards(int a_prevEpisodeIndex, int a_currentDifficulty)
    {
        if (!m_Completion100RwdGiven)
        {
            SeasonDataList l_episodeData = GameManager.Instance.StoryModeMgr.GetStory(GameManager.Instance.StoryModeMgr.StoryIndex);
            if (l_episodeData.m_completionReward100.ItemList != null && l_episodeData.m_completionReward100.ItemList.Count > 0)
            {
                Debug.LogError("Extended Story Rwds : Story 100% Completion Rewards Given for SeaIdx = ");
                PanelMenuPlayer.CacheEarnedRewards(Utility.GenerateValidRewardList(l_episodeData.m_completionReward100.ItemList));
                RewardAnalyser.ProcessRewardList(l_episodeData.m_completionReward100.ItemList, 1, "REWARD_STORY");
                #region New RGA handling
                m_Completion100RwdGiven = true;
                m_Completion100RwdGivenNow = true;
                RGA.OnSPVE_Tour_100_Reward_EXT(m_currentSeasonIndex, a_prevEpisodeIndex, a_currentDifficulty, l_episodeData.m_completionReward100.ItemList);
                RGA.OnSPVE_Tour_100_End_EXT(m_currentSeasonIndex, a_prevEpisodeIndex, a_currentDifficulty, l_episodeData.m_completionReward100.ItemList);
                #endregion
            }
        }
    }

    /// <summary>
    /// Entry point after a node finishes. Returns false when the episode just ended, after
    /// resetting the current team's characters, and true when play continues within the episode.
    /// </summary>
    public bool HandleStoryModeProgression(bool bFromNodeSelectScreen = false)
    {
        if (GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.FIGHT_REWARD || GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.CHOICE_NODE)
        {
            NodeFight l_fight = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex];
            // Winning any of these title fights sets the belt flag. It then either adds a new WC
            // belt with the configured multiplier and duration or restarts the existing story
            // belt's timer at the current server time plus the duration, for example 3600 seconds
            // from now.
            if (l_fight.m_fightType == eFightType.FIGHT_1v1_TITLE || l_fight.m_fightType == eFightType.FIGHT_TITLE_MODIFIED
                || l_fight.m_fightType == eFightType.FIGHT_TAG_TITLE || l_fight.m_fightType == eFightType.FIGHT_3v3_TAG_TITLE) /* QA Fix No Enum of 2v2 title */
            {
                GameManager.Instance.MyPlayerData.IsWorldChampionshipBeltWon = true;
                BeltBonus l_selectbelt = GameManager.Instance.MyPlayerData.ActiveBeltBonus.GetActiveBelt(eGameMode.STORY_MODE);
                if (l_selectbelt == null)
                {
                    BeltBonus l_newBelt = new BeltBonus(eBeltTypes.WC_Belt, GameManager.Instance.m_gameVariables.StoryModeBeltBonusConfig.Multiplier, (long)GameManager.Instance.m_gameVariables.StoryModeBeltBonusConfig.ActiveDuration);
                    GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Add(l_newBelt);
                }
                else
                {
                    l_selectbelt.BeltTimer.TimeInSeconds = BriviTecMultiplayer.Instance.TimeInSeconds + GameManager.Instance.m_gameVariables.StoryModeBeltBonusConfig.ActiveDuration;
                }
            }
        }

        int l_StoryIndex = GameManager.Instance.StoryModeMgr.StoryIndex;

        // Story -1 uses the story -1 routine; extended stories pick the branching or linear
        // routine from the current episode's branch flag. The end-of-episode signal is 0 from the
        // index-returning routines and true from the branching one.
        if (l_StoryIndex == -1)
        {
            if (GameManager.Instance.ProgressionData.GetStoryModeData(-1).UnlockNextNodeForDefaultStory() == 0)
            {
                GameManager.Instance.MyPlayerData.CurrentTeam.ResetCharacters();
                return false;
            }
        }
        else
        {
            if (GameManager.Instance.CurrentEpisode.m_IsBranchNode)
            {
                if (GameManager.Instance.ProgressionData.GetStoryModeData(l_StoryIndex).UnlockNextNodeBranchingExtendedStory(l_StoryIndex))
                {
                    GameManager.Instance.MyPlayerData.CurrentTeam.ResetCharacters();
                    return false;
                }
            }
            else
            {
                if (GameManager.Instance.ProgressionData.GetStoryModeData(l_StoryIndex).UnlockNextNodeNormalExtendedStory(l_StoryIndex) == 0)
                {
                    GameManager.Instance.MyPlayerData.CurrentTeam.ResetCharacters();
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// True only if every non-null season reports all nodes captured. Null entries are skipped, and
    /// an empty or unbuilt list counts as fully captured.
    /// </summary>
    public bool IsAllNodesCaptured()
    {
        int l_nSeasonSlots = (m_seasonProgressionData != null) ? m_seasonProgressionData.Count : 0;
        int l_nSeasonIndex = 0;
        bool l_100Done = true;
        for (l_nSeasonIndex = 0; l_nSeasonIndex < l_nSeasonSlots; l_nSeasonIndex++)
        {
            if (m_seasonProgressionData[l_nSeasonIndex] == null)
            {
                continue;
            }

            l_100Done = l_100Done && m_seasonProgressionData[l_nSeasonIndex].IsAllNodesCaptured();
        }

        return l_100Done;
    }

    /// <summary>
    /// When those positions exist, resets the given episode's current-difficulty nodes (first
    /// ACTIVE, rest LOCKED) and its opponent data, then zeroes this object's indices. If the story
    /// -1 record has a first season, it also clears the story's season list and that record's
    /// seasons and rebuilds story mode from the season list asset.
    /// </summary>
    public void ResetProgression_ForFtueReset(int a_episodeIndex)
    {
        {
            if (m_seasonProgressionData.Count > m_currentSeasonIndex && m_seasonProgressionData[m_currentSeasonIndex].Episodes.Count > a_episodeIndex && m_seasonProgressionData[m_currentSeasonIndex].Episodes[a_episodeIndex].DifficultyData.Count > m_currentDifficultyIndex)
            {
                int l_rangeX = 0;
                DifficultyProgressionData l_difPD = m_seasonProgressionData[m_currentSeasonIndex].Episodes[a_episodeIndex].DifficultyData[m_currentDifficultyIndex];
                for (l_rangeX = 0; l_rangeX < l_difPD.Nodes.Count; l_rangeX++)
                {
                    if (l_rangeX == 0)
                    {
                        l_difPD.Nodes[l_rangeX].Status = eStatus.ACTIVE;
                    }
                    else
                    {
                        l_difPD.Nodes[l_rangeX].Status = eStatus.LOCKED;
                    }
                    // ResetOpponentData belongs to the difficulty, so it runs once per node with
                    // the same effect each time.
                    l_difPD.ResetOpponentData();
                }
            }

            m_currentNodeIndex = 0;
            m_currentDifficultyIndex = 0;
            m_prevDifficultyIndex = 0;
            m_prevSeasonIndex = 0;
            m_currentEpisodeIndex = 0;
            m_currentSeasonIndex = 0;

            GameManager GM = GameManager.Instance;
            // Works on the story -1 record returned by ProgressionData, which need not be this
            // object. m_bIsStoryModeFirstLaunch is raised only while InitializeStoryMode runs.
            if (GM.ProgressionData.GetStoryModeData(-1).SeasonData.Count > 0 && GM.ProgressionData.GetStoryModeData(-1).SeasonData[0] != null)
            {
                GM.StoryModeMgr.GetStory(GM.StoryModeMgr.StoryIndex).SeasonList.Clear();
                GM.ProgressionData.GetStoryModeData(-1).SeasonData.Clear();
                GM.ProgressionData.GetStoryModeData(-1).CurrentSeasonIndex = 0;

                GM.m_bIsStoryModeFirstLaunch = true;
                GM.CurrentStory = GameObject.Instantiate(Resources.Load(SeasonDataList.AssetPath, typeof(SeasonDataList))) as SeasonDataList;
                GM.ProgressionData.InitializeStoryMode();
                GM.m_bIsStoryModeFirstLaunch = false;
            }
        }
    }

    /// <summary>
    /// Empties the seasons and zeroes the position indices; streaks, shards, rival data, status and
    /// reward flags are kept.
    /// </summary>
    public void ResetAll()
    {
        if (m_seasonProgressionData != null)
        {
            m_seasonProgressionData.Clear();
        }
        m_currentNodeIndex = 0;
        m_currentDifficultyIndex = 0;
        m_prevDifficultyIndex = 0;
        m_prevSeasonIndex = 0;
        m_currentEpisodeIndex = 0;
        m_currentSeasonIndex = 0;
    }
    // Reset the progression data for the current particular difficulty level that player has chosen
    public void ResetProgression()
    {
        // The current difficulty's progression is fetched before the indices are zeroed, because
        // the lookup uses them. Afterwards node and difficulty return to 0 while season and
        // episode stay.
        DifficultyProgressionData l_difPD = m_seasonProgressionData[m_currentSeasonIndex].Episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex];
        l_difPD.ResetDifficultyProgression();
        l_difPD.m_CurrentTraversingPath = string.Empty;
        m_currentNodeIndex = 0;

        m_currentDifficultyIndex = 0;
        m_prevDifficultyIndex = 0;
    }

    /// <summary>
    /// Works like ResetProgression on the previous season, episode and difficulty, so those indices
    /// must point at existing entries; the traversal route is not cleared here.
    /// </summary>
    public void ResetProgressionPrev()
    {
        DifficultyProgressionData l_difPD = m_seasonProgressionData[m_prevSeasonIndex].Episodes[m_prevEpisodeIndex].DifficultyData[m_prevDifficultyIndex];
        l_difPD.ResetDifficultyProgression();
        m_currentNodeIndex = 0;

        m_currentDifficultyIndex = 0;
        m_prevDifficultyIndex = 0;
    }

    /// <summary>
    /// Changes the end node's first fight back to its non-title type in the authored episode data
    /// held by StoryModeMgr: 1v1 title to 1v1, tag title to tag, 3v3 tag title to 3v3 tag, and 2v2
    /// mix tag to tag. A missing end node is logged.
    /// </summary>
    public void ResetTitleFight(int a_storyIndex, int a_seasonIndex, int a_epsiodeIndex, int a_diffIndex)
    {
        Debug.Log("Title Fight : Reset Title Fight Called for |Story = " + a_storyIndex + "|Season = " + a_seasonIndex + "|Episode = " + a_epsiodeIndex + "|DiffIndex = " + a_diffIndex);

        EpisodeNode l_node = GetEndNodeForTitleFight(a_storyIndex, a_seasonIndex, a_epsiodeIndex, a_diffIndex);
        if (l_node != null)
        {
            if (l_node.m_nodeFightList.Count > 0 && l_node.m_nodeFightList[0].m_fightType == eFightType.FIGHT_1v1_TITLE)
            {
                l_node.m_nodeFightList[0].m_fightType = eFightType.FIGHT_1v1;
            }

            if (l_node.m_nodeFightList.Count > 0 && l_node.m_nodeFightList[0].m_fightType == eFightType.FIGHT_TAG_TITLE)
            {
                l_node.m_nodeFightList[0].m_fightType = eFightType.FIGHT_TAG;
            }

            if (l_node.m_nodeFightList.Count > 0 && l_node.m_nodeFightList[0].m_fightType == eFightType.FIGHT_3v3_TAG_TITLE)
            {
                l_node.m_nodeFightList[0].m_fightType = eFightType.FIGHT_3v3_TAG;
            }

            if (l_node.m_nodeFightList.Count > 0 && l_node.m_nodeFightList[0].m_fightType == eFightType.FIGHT_2v2_MIX_TAG)
            {
                l_node.m_nodeFightList[0].m_fightType = eFightType.FIGHT_TAG;
            }

        }
        else
        {
            Debug.LogError("Invalid last node");
        }
    }

    /// <summary>
    /// Branching episodes return the first END_NODE, or null when there is none; linear episodes
    /// return the last node, which requires a non-empty node list.
    /// </summary>
    public EpisodeNode GetEndNodeForTitleFight(int a_storyIndex, int a_seasonIndex, int a_epsiodeIndex, int a_diffIndex)
    {
        EpisodeNode l_node = null;
        EpisodeData l_ep = GameManager.Instance.StoryModeMgr.GetStory(a_storyIndex).SeasonList[a_seasonIndex]._EpisodeData[a_epsiodeIndex];
        if (l_ep.m_IsBranchNode)
        {
            l_node = l_ep.m_difficulty[a_diffIndex].Nodes.Find(x => x.m_eBranchNodeType == eBranchNodeType.END_NODE);
        }
        else
        {
            int l_count = l_ep.m_difficulty[a_diffIndex].Nodes.Count;
            l_node = l_ep.m_difficulty[a_diffIndex].Nodes[l_count - 1];
        }
        return l_node;
    }

    /// <summary>
    /// Replaces the season's title offer when title offers are enabled.
    /// </summary>
    public void GenerateTitleOfferForExtStoryTitleFight(int a_storyIndex, int a_seasonIndex)
    {
        if (GameManager.Instance.MyWareHouse.My_Title_Match_OfferData.isTitleOfferEnable)
        {
            m_seasonProgressionData[a_seasonIndex].TitleOfferItem = GameManager.Instance.MyWareHouse.My_Title_Match_OfferData.GenerateTitleOffer(3);
        }
    }

    #region LoadNewEpisodes

    /// <summary>
    /// Creates an empty season for story -1, makes it current, picks its length and appends its
    /// progression entry, then generates rivals and the first episode. The entry is appended at the
    /// end with Index set to m_currentSeasonIndex, so the list length must equal the new index for
    /// them to line up.
    /// </summary>
    private void GenerateNewSeason()
    {
        SeasonData newSeason = new SeasonData();
        GameManager.Instance.StoryModeMgr.GetStory(-1).SeasonList.Add(newSeason);
        GameManager.Instance.CurrentSeason = newSeason;

        // Integer Random.Range excludes its upper bound, hence the +1: min 4 and max 6 give 4, 5
        // or 6 episodes.
        CurrentSeasonLength = UnityEngine.Random.Range(GameManager.Instance.m_gameVariables.StoryModeConfig.MinEpisodesInASeason, GameManager.Instance.m_gameVariables.StoryModeConfig.MaxEpisodesInASeason + 1);

        SeasonProgressionData l_newSeason = new SeasonProgressionData();
        l_newSeason.Index = m_currentSeasonIndex;
        l_newSeason.Status = eStatus.ACTIVE;
        m_seasonProgressionData.Add(l_newSeason);

        // Refreshes the player's average rating before rivals and the first episode are generated,
        // since rarity caps and difficulty both read it.
        GameManager.Instance.MyPlayerData.CalculateTopCharactersAverage();

        GenerateRivalsForNewSeason(-1);
        // Episode index 0 makes LoadNewEpisode run the season's own InitFromSO instead of
        // appending a single episode entry.
        LoadNewEpisode(false, true);
        if (GameManager.Instance.MyWareHouse.My_Title_Match_OfferData.isTitleOfferEnable)
        {
            l_newSeason.TitleOfferItem = GameManager.Instance.MyWareHouse.My_Title_Match_OfferData.GenerateTitleOffer(3);
        }
    }

    /// <summary>
    /// Only story -1 uses rivals, so any non-negative story index returns at once. Otherwise it
    /// draws three distinct valid characters from the story rival pool and initialises the rival
    /// cache with them and a rarity cap.
    /// </summary>
    private void GenerateRivalsForNewSeason(int a_storyIndex)
    {
        if (a_storyIndex >= 0)
        {
            return;
        }

        int i;
        int l_choiceCount = 3;
        int numattempt = 0;
        GachaItem item = null;
        List<eCharacterNames> l_candidateIDs = new List<eCharacterNames>();

        // Reference in the next stage
        CharMasterCollection l_charMasterCollection = GameManager.Instance.MyWareHouse.MyCharMasterCollection;

        // The old rival and its reward are saved first, because GetRivalRewardForID reads the
        // cache, which Init reinitialises below.
        m_prevRivalCharacter = m_currentRivalCharacter;
        m_prevRivalReward = GetRivalRewardForID(m_prevRivalCharacter);
        // Clears the assigned rival on the story -1 record, so CurrentRivalCharacterValid is false
        // until AssignRivalForNewSeason runs.
        GameManager.Instance.ProgressionData.GetStoryModeData(-1).CurrentRivalCharacter = eCharacterNames.None;
        GameManager.Instance.ProgressionData.GetStoryModeData(-1).CurrentRivalRarity = eRarity.NONE;

        // The rarity cap comes from the EASY thresholds, with its integer value raised to at least
        // 1.
        eRarity l_maxRarity = (eRarity)Mathf.Max(1, (int)GetMaxRarityForOpponent(eDifficulty.EASY));

        for (i = 0; i < l_choiceCount; i++)
        {
            numattempt = 0;

            // Each slot draws until it gets a non-null item whose character is not already a
            // candidate and is valid at the drawn rarity, stopping after 999 draws; the character
            // from the last draw is then added.
            do
            {
                item = RewardItemOption.GetGachaItemForReward(eGachaItemPoolType.STORY_RIVAL_POOL);
                numattempt++;
                if (item != null && !l_candidateIDs.Contains((eCharacterNames)item.SubType1) && l_charMasterCollection.GetCharacterValid((eCharacterNames)item.SubType1, (eRarity)item.SubType2))
                {
                    break;
                }
            } while (numattempt < 999);

            l_candidateIDs.Add((eCharacterNames)item.SubType1);
        }

        m_currentRivalData.Init(l_choiceCount, l_candidateIDs, l_maxRarity);
    }

    /// <summary>
    /// An assigned rival takes precedence; before assignment, any cached candidate counts.
    /// </summary>
    public bool GetIsRivalID(eCharacterNames id)
    {
        if (m_currentRivalCharacter != eCharacterNames.None)
        {
            return id == m_currentRivalCharacter;
        }
        else if (m_currentRivalData != null)
        {
            return m_currentRivalData.Find(id);
        }
        return false;
    }

    /// <summary>
    /// Returns SquadInfo.Default when no choices exist or the index is past them.
    /// </summary>
    public SquadInfo GetRivalChoice(int index)
    {
        if (m_currentRivalData != null && m_currentRivalData.Choices != null && index < m_currentRivalData.Choices.Count)
        {
            return m_currentRivalData.Choices[index];
        }
        return SquadInfo.Default;
    }

    /// <summary>
    /// Picks a uniform index among the cached choices (upper bound exclusive), or 0 when there are
    /// none, and assigns with init true, so no selection event is sent.
    /// </summary>
    public void AssignRandomRivalForNewSeason(SeasonData seasonData)
    {
        int index = (m_currentRivalData != null && m_currentRivalData.Choices != null) ? UnityEngine.Random.Range(0, m_currentRivalData.Choices.Count) : 0;
        AssignRivalForNewSeason(seasonData, index, true);
    }

    /// <summary>
    /// Sets the current rival from the choice at index, falling back to a fixed one-star character
    /// when the choice is missing or invalid; init false marks a player selection and sends the
    /// selection event. In fixed seasons it also writes the rival into the first opponent of the
    /// last node of the season's last episode for every difficulty, adds the rival's reward to each
    /// difficulty reward, and mirrors the opponent into progression.
    /// </summary>
    public void AssignRivalForNewSeason(SeasonData seasonData, int index, bool init)
    {
        SquadInfo l_choice = SquadInfo.Default;
        if (m_currentRivalData != null && m_currentRivalData.Choices != null && m_currentRivalData.Choices.Count > index)
        {
            l_choice = m_currentRivalData.Choices[index];
            if (!init)
            {
                RGA.OnPVE_Select_Rival(m_currentRivalData.Choices, index);
            }
        }

        if (!l_choice.Valid)
        {
            l_choice = new SquadInfo(eCharacterNames.BrockLesnar, eRarity.STAR_1);
            if (!init)
            {
                List<SquadInfo> l_choices = new List<SquadInfo>();
                l_choices.Add(l_choice);
                RGA.OnPVE_Select_Rival(l_choices, -1);
            }
        }

        m_currentRivalCharacter = l_choice.ID;
        m_currentRivalRarity = l_choice.Rarity;

        if (IsDynamicEpisodeGenerationStarted == false)
        {
            // The authored last episode and its progression entry share the index
            // seasonData._EpisodeData.Count - 1, so the progression list must hold at least that
            // many episodes.
            EpisodeData l_ep1 = seasonData._EpisodeData[seasonData._EpisodeData.Count - 1];
            EpisodeProgressionData l_ep2 = m_seasonProgressionData[m_currentSeasonIndex].Episodes[seasonData._EpisodeData.Count - 1];
            for (int i = 0; i < l_ep1.m_difficulty.Count; i++)
            {
                int l_lastNodeidx = l_ep1.m_difficulty[i].Nodes.Count - 1;
                if (m_currentRivalData != null && m_currentRivalData.Choices != null && m_currentRivalData.Choices.Count > index)
                {
                    // The reward is added only when the index addressed a real choice; the
                    // fallback rival brings no reward.
                    l_ep1.m_difficulty[i].m_difficultyReward.AddRewardToReward(m_currentRivalData.Rewards[index]);
                }

                l_ep1.m_difficulty[i].Nodes[l_lastNodeidx].m_nodeFightList[0].m_opponentList[0].Replace(l_choice.ID, l_choice.Rarity);
                l_ep2.DifficultyData[i].Nodes[l_lastNodeidx].FightData[0].OpponentData[0].SetOpponent(l_ep1.m_difficulty[i].Nodes[l_lastNodeidx].m_nodeFightList[0].m_opponentList[0]);
            }
        }
    }

    /// <summary>
    /// Returns null when no rival cache exists.
    /// </summary>
    public Reward GetRivalRewardForID(eCharacterNames id)
    {
        if (m_currentRivalData != null)
        {
            return m_currentRivalData.GetReward(id);
        }
        return null;
    }

    /// <summary>
    /// Returns null unless a rival was assigned when rivals were last regenerated.
    /// </summary>
    public Reward GetPrevRivalReward()
    {
        if (m_prevRivalCharacter != eCharacterNames.None)
        {
            return m_prevRivalReward;
        }
        return null;
    }

    /// <summary>
    /// Generates one episode from a random template for the current generated season and appends it
    /// to GameManager.CurrentSeason. The first episode of a season then runs the season's
    /// InitFromSO; later episodes are appended to progression as ACTIVE entries.
    /// </summary>
    public void LoadNewEpisode(bool bIsLastEpisodeOfSeason = false, bool bIsFirstEpisodeOfSeason = false)
    {
        // To Load new episode in current season only

        m_bShowEpisodeGenerationDebugMsg = false; //Show it only first time

        // The flag is cleared first, so the logging gated on it stays off for this whole
        // generation.
        EpisodeData l_newEpisode = GenerateEpisodeUsingTemplate(bIsLastEpisodeOfSeason, bIsFirstEpisodeOfSeason);

        l_newEpisode.Init();
        GameManager.Instance.CurrentSeason._EpisodeData.Add(l_newEpisode);

        // Set the season in progression data from the season object merged in the story season list
        if (m_currentEpisodeIndex == 0)
        {
            m_seasonProgressionData[m_currentSeasonIndex].InitFromSO(m_currentSeasonIndex, eGameMode.STORY_MODE);
        }
        else
        {
            EpisodeProgressionData l_epPD = new EpisodeProgressionData();
            l_epPD.Index = m_currentEpisodeIndex;
            l_epPD.Status = eStatus.ACTIVE;
            l_epPD.InitFromSO(l_newEpisode, eGameMode.STORY_MODE);
            m_seasonProgressionData[m_currentSeasonIndex].Episodes.Add(l_epPD);
        }
    }

    /// <summary>
    /// Adds three weighted terms: the average rating placed between the lowest and highest
    /// character ratings, the XP level placed between 1 and the number of XP curve entries, and
    /// episodes completed scaled by 1/100. Ratings 100..500 with player 300 and weight 0.6 give
    /// 0.3; level 26 of 51 with weight 0.3 gives 0.15; 10 episodes with weight 0.5 gives 0.05; the
    /// total is 0.5. Nothing clamps the sum.
    /// </summary>
    private float CalculateDifficultyPercentage()
    {
        float difficultyPercentage = 0.0f;

        float xpLevelMin = 1.0f;
        float xpLevelMax = GameManager.Instance.MyPlayerData.MyXpLevels.XpCurveBaseData.Count;
        float xpLevelPlayer = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
        float xpLevelWeight = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.XpLevelWeight;

        float totalCompWeight = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.EpCompWeight;

        // The minimum starts at 5000 and the maximum at 0, so characters' ratings replace them;
        // real minimum ratings must be below 5000 for the minimum to change.
        float tempMin = 5000.0f;
        float tempMax = 0;
        foreach (var wareData in GameManager.Instance.MyWareHouse.MyCharMasterCollection.CharCollection)
        {
            if (wareData.m_MinCharRating < tempMin)
            {
                tempMin = (float)wareData.m_MinCharRating;
            }
            if (wareData.m_MaxCharRating > tempMax)
            {
                tempMax = (float)wareData.m_MaxCharRating;
            }
        }

        float ratingMin = tempMin;
        float ratingMax = tempMax;
        float ratingPlayer = GameManager.Instance.MyPlayerData.CurrentAverageRating;
        float ratingWeight = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.AvgRatingWeight;

        difficultyPercentage =
                            ((ratingPlayer - ratingMin) / (ratingMax - ratingMin)) * ratingWeight
                            +
                            ((xpLevelPlayer - xpLevelMin) / (xpLevelMax - xpLevelMin)) * xpLevelWeight
                            +
                            ((float)TotalEpisodesCompleted) * totalCompWeight * 0.01f;

        Debug.Log(" xpLevelCurrent = " + xpLevelPlayer + " xpLevelWeight = " + xpLevelWeight + " ratingMin = " + ratingMin +
                    " ratingMax = " + ratingMax + " ratingCurrent = " + ratingPlayer + " ratingWeight = " + ratingWeight + " percentage = " + difficultyPercentage);

        return difficultyPercentage;
    }

    /// <summary>
    /// Interpolates between the difficulty's min and max multipliers by the percentage, with team
    /// size picking the pair: the base pair under 4 unlocked slots, the 4-slot pair at exactly 4,
    /// and the 5-slot pair above 4. Min 1 and max 3 give 2 at 0.5, and 3.4 at 1.2, since nothing
    /// clamps it.
    /// </summary>
    private float CalculateDifficultyMultplier(eDifficulty a_difficulty)
    {
        float l_percentage = CalculateDifficultyPercentage(); ;

        float l_diffMin = -1;
        float l_diffMax = -1;
        float l_diffMultiplier = -1;

        //// Characters in team count to modify difficulty
        int l_charactersinTeam = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.STORY_MODE).GetUnlockedSlotCount();
        if (l_charactersinTeam < 4)
        {
            l_diffMin = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.DifficultyConfig[(int)a_difficulty].DiffMinMultiplier;
            l_diffMax = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.DifficultyConfig[(int)a_difficulty].DiffMaxMultiplier;
        }
        else if (l_charactersinTeam == 4)
        {
            l_diffMin = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.DifficultyConfig[(int)a_difficulty].DiffMinMultiplier_4Slot;
            l_diffMax = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.DifficultyConfig[(int)a_difficulty].DiffMaxMultiplier_4Slot;
        }
        else if (l_charactersinTeam > 4)
        {
            l_diffMin = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.DifficultyConfig[(int)a_difficulty].DiffMinMultiplier_5Slot;
            l_diffMax = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.DifficultyConfig[(int)a_difficulty].DiffMaxMultiplier_5Slot;
        }
        else
        {
            l_diffMin = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.DifficultyConfig[(int)a_difficulty].DiffMinMultiplier;
            l_diffMax = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.DifficultyConfig[(int)a_difficulty].DiffMaxMultiplier;
        }

        l_diffMultiplier = l_diffMin + (l_percentage * (l_diffMax - l_diffMin));
        if (m_bShowEpisodeGenerationDebugMsg)
        {
            Debug.Log(" a_difficulty = " + a_difficulty + " diffMin = " + l_diffMin + " diffMax = " + l_diffMax + " diffMultiplier = " + l_diffMultiplier);
        }
        return l_diffMultiplier;
    }

    /// <summary>
    /// Builds an EpisodeData from one of five templates. For each template difficulty it computes a
    /// boss rating, creates the nodes the player's XP level allows, fills fights with
    /// rating-matched opponents, narration and rewards, then sets difficulty rewards and target
    /// rating. In a season's last episode, title fights go where the template runs out, and the
    /// assigned rival's reward goes on every difficulty.
    /// </summary>
    private EpisodeData GenerateEpisodeUsingTemplate(bool a_bIsLastEpisodeOfSeason, bool a_bFistEpisodeOfSeason)
    {
        EpisodeData l_epResult = ScriptableObject.CreateInstance<EpisodeData>();

        //// Generate template episode from template episode list
        TemplateEpisodeData l_templateEpData;
        // Each template has a 20% chance: 80-99 picks Template_01, 60-79 Template_02, 40-59
        // Template_03, 20-39 Template_04 and 0-19 Template_05.
        int l_rand = UnityEngine.Random.Range(0, 100);
        if (l_rand >= 80)
        {
            l_templateEpData = GameObject.Instantiate(Resources.Load("12_ProgressionData/Template_01")) as TemplateEpisodeData;
        }
        else if (l_rand >= 60)
        {
            l_templateEpData = GameObject.Instantiate(Resources.Load("12_ProgressionData/Template_02")) as TemplateEpisodeData;
        }
        else if (l_rand >= 40)
        {
            l_templateEpData = GameObject.Instantiate(Resources.Load("12_ProgressionData/Template_03")) as TemplateEpisodeData;
        }
        else if (l_rand >= 20)
        {
            l_templateEpData = GameObject.Instantiate(Resources.Load("12_ProgressionData/Template_04")) as TemplateEpisodeData;
        }
        else
        {
            l_templateEpData = GameObject.Instantiate(Resources.Load("12_ProgressionData/Template_05")) as TemplateEpisodeData;
        }

        int l_diffIndex;
        int l_nodeIndex;

        l_diffIndex = l_nodeIndex = 0;

        // Row of the story reward table for the player's XP level; every reward copy below indexes
        // the table with it.
        int l_currentXpLevelRWIndex = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.GetRewardIndexForCurrentXpLevel();
        Debug.Log(" currentXpLevelRWIndex = " + l_currentXpLevelRWIndex);

        l_epResult.m_episodeName = l_templateEpData.name;
        l_epResult.m_traversalCost = l_templateEpData.m_traversalCost;
        l_epResult.m_storyLine = l_templateEpData.m_storyLine;

        l_epResult.m_arenaType = l_templateEpData.m_arenaType;

        // Holds recently used opponents, trimmed to the last three after each fight and cleared at
        // each difficulty, so nearby nodes avoid repeating characters.
        List<eCharacterNames> l_CharacterToExlcude = new List<eCharacterNames>();

        // The new EpisodeData must already hold a difficulty entry for each template difficulty,
        // because entries are addressed by l_diffIndex rather than added.
        foreach (TemplateEpisodeDifficulty l_templateDiff in l_templateEpData.m_difficulty)
        {
            l_CharacterToExlcude.Clear();

            // The multiplier is stored on the instantiated template copy.
            l_templateDiff.m_difficultyMultiplier = CalculateDifficultyMultplier((eDifficulty)l_diffIndex);

            // Set target rating here using the ratings in template
            l_epResult.m_difficulty[l_diffIndex].Nodes = new List<EpisodeNode>();

            // The multiplier is added to the average rating, not multiplied with it: 400 plus 1.5
            // gives 401.5.
            float l_bossRating = GameManager.Instance.MyPlayerData.CurrentAverageRating + l_templateDiff.m_difficultyMultiplier;
            l_epResult.m_difficulty[l_diffIndex].m_traversalCost_Override = l_templateDiff.m_traversalCost_Override;

            l_nodeIndex = 0;
            eRarity l_baseRarity = eRarity.STAR_1;
            eRarity l_maxRarity = GetMaxRarityForOpponent((eDifficulty)l_diffIndex);
            // Iterate through nodes
            foreach (TemplateEpisodeNode l_node in l_templateDiff.Nodes)
            {
                // Nodes above the player's XP level are left out. l_nodeIndex counts only kept
                // nodes, so it matches positions in the generated list.
                if (l_node.m_minXpLevel > GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel)
                {
                    continue;
                }

                EpisodeNode l_nodeRes = new EpisodeNode();
                l_nodeRes.m_nodeType = l_node.m_nodeType;
                l_nodeRes.OverridenTraversalCost = l_node.OverridenTraversalCost;

                bool l_bTitleFight = false;
                // Check if last fight of the last episode of the season -> make it title fight
                if (a_bIsLastEpisodeOfSeason)
                {
                    // Only fights in the season's last episode can become title fights.
                    l_bTitleFight = IsTitleFight(l_templateDiff, l_nodeIndex);
                }
                if (l_node.m_nodeType == eNodeType.FIGHT_REWARD)
                {
                    NodeFight l_nodeFight = CopyFightFromTemplateList(l_node, l_nodeIndex, (eDifficulty)l_diffIndex, l_bossRating, l_baseRarity, l_maxRarity, l_bTitleFight, l_CharacterToExlcude,
                                                                            a_bIsLastEpisodeOfSeason, a_bFistEpisodeOfSeason, l_currentXpLevelRWIndex);

                    l_nodeRes.m_nodeFightList.Clear();
                    l_nodeRes.m_nodeFightList.Add(l_nodeFight);
                    // The last opponent's rarity becomes the base rarity for the following nodes,
                    // and its character joins the exclusion list, which is trimmed from the front
                    // to three entries; after four fights it holds the 2nd to 4th characters.
                    if (l_nodeFight.m_opponentList.Count > 0)
                    {
                        var l_lastFightOPponent = l_nodeFight.m_opponentList[l_nodeFight.m_opponentList.Count - 1];
                        l_baseRarity = l_lastFightOPponent.m_eRarityType;
                        l_CharacterToExlcude.Add(GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetActualCharacterNameEnum(l_lastFightOPponent.m_eName, l_lastFightOPponent.m_eRarityType));
                        if (l_CharacterToExlcude.Count > 3)
                        {
                            l_CharacterToExlcude.RemoveAt(0);
                        }
                    }
                }
                else if (l_node.m_nodeType == eNodeType.CHOICE_NODE)
                {
                    // Choice nodes carry two fights, and the helper also adds each fight's first
                    // opponent to the exclusion list.
                    CopyFightFromTemplateChoiceNode(ref l_nodeRes, l_node, (eDifficulty)l_diffIndex, l_bossRating, l_baseRarity, l_maxRarity, l_bTitleFight, l_CharacterToExlcude,
                                                            l_nodeIndex, a_bIsLastEpisodeOfSeason, a_bFistEpisodeOfSeason, l_currentXpLevelRWIndex);

                    float l_rating1 = 0.0f;
                    float l_rating2 = 0.0f;

                    var l_fight1 = l_nodeRes.m_nodeFightList[0];
                    if (l_fight1.m_opponentList.Count > 0)
                    {
                        var l_lastFightOPponent = l_fight1.m_opponentList[l_fight1.m_opponentList.Count - 1];
                        l_baseRarity = l_lastFightOPponent.m_eRarityType;
                        l_CharacterToExlcude.Add(GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetActualCharacterNameEnum(l_lastFightOPponent.m_eName, l_lastFightOPponent.m_eRarityType));
                        if (l_CharacterToExlcude.Count > 3)
                        {
                            l_CharacterToExlcude.RemoveAt(0);
                        }

                        // Character details are fetched and set up for rank and level only when
                        // missing, so the rating comparison below has a value.
                        if (l_lastFightOPponent.m_characterDetails == null)
                        {
                            l_lastFightOPponent.m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(l_lastFightOPponent.m_eName, l_lastFightOPponent.m_eRarityType);
                            l_lastFightOPponent.m_characterDetails.InitCharacterDetailsForRankAndLevel(l_lastFightOPponent.m_rank, l_lastFightOPponent.m_level, l_lastFightOPponent.m_statMultiplier, l_lastFightOPponent.m_OverDrivelevel);
                        }
                        l_rating1 = (float)l_lastFightOPponent.m_characterDetails.CharRating;
                    }

                    var l_fight2 = l_nodeRes.m_nodeFightList[1];
                    if (l_fight2.m_opponentList.Count > 0)
                    {
                        var l_lastFightOPponent = l_fight2.m_opponentList[l_fight2.m_opponentList.Count - 1];
                        l_baseRarity = l_lastFightOPponent.m_eRarityType;
                        l_CharacterToExlcude.Add(GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetActualCharacterNameEnum(l_lastFightOPponent.m_eName, l_lastFightOPponent.m_eRarityType));
                        if (l_CharacterToExlcude.Count > 3)
                        {
                            l_CharacterToExlcude.RemoveAt(0);
                        }

                        if (l_lastFightOPponent.m_characterDetails == null)
                        {
                            l_lastFightOPponent.m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(l_lastFightOPponent.m_eName, l_lastFightOPponent.m_eRarityType);
                            l_lastFightOPponent.m_characterDetails.InitCharacterDetailsForRankAndLevel(l_lastFightOPponent.m_rank, l_lastFightOPponent.m_level, l_lastFightOPponent.m_statMultiplier, l_lastFightOPponent.m_OverDrivelevel);
                        }
                        l_rating2 = (float)l_lastFightOPponent.m_characterDetails.CharRating;
                    }

                    // The fight whose last opponent has the higher rating gets the choice-node
                    // reward multiplier; equal ratings leave both rewards unchanged.
                    if (l_rating1 > l_rating2)
                    {
                        l_fight1.m_reward.ApplyChoiceNodeMultiplier();
                    }
                    else if (l_rating2 > l_rating1)
                    {
                        l_fight2.m_reward.ApplyChoiceNodeMultiplier();
                    }
                }
                else if (l_node.m_nodeType == eNodeType.REWARD_ONLY)
                {
                    CopyRewardFromTemplateList(l_node, l_nodeIndex, ref l_nodeRes, l_diffIndex, l_currentXpLevelRWIndex);
                }

                l_epResult.m_difficulty[l_diffIndex].Nodes.Add(l_nodeRes);

                l_nodeIndex++;
            }       // Done with Node Creation from template

            // Difficulty rewards and the target rating are set after all nodes exist.
            CopyDifficultyRewards(l_templateDiff, ref l_epResult, l_diffIndex, l_currentXpLevelRWIndex);
            l_epResult.m_difficulty[l_diffIndex].m_targetRating = l_epResult.m_difficulty[l_diffIndex].GetTargetRatingStory((eDifficulty)l_diffIndex);
            l_diffIndex++;
        }           // Done with Difficulty creation from templates

        // In a season's last episode with an assigned rival, the rival's non-empty reward from the
        // cache is added to every difficulty's reward.
        if (a_bIsLastEpisodeOfSeason && l_epResult != null && l_epResult.m_difficulty != null && m_currentRivalCharacter != eCharacterNames.None)
        {
            Reward l_reward = (m_currentRivalData != null) ? m_currentRivalData.GetReward(m_currentRivalCharacter) : null;

            if (l_reward != null && l_reward.ItemList != null && l_reward.ItemList.Count > 0)
            {
                for (int j = 0; j < l_epResult.m_difficulty.Count; j++)
                {
                    if (l_epResult.m_difficulty[j].m_difficultyReward != null)
                    {
                        l_epResult.m_difficulty[j].m_difficultyReward.AddRewardToReward(l_reward);
                    }
                }
            }
        }

        return l_epResult;
    }

    /// <summary>
    /// True for the last template node, or when the node right after it will be skipped for XP
    /// level. With five nodes, index 4 is a title fight, and index 2 is one when node 3 needs a
    /// higher level; only the next node is checked.
    /// </summary>
    private bool IsTitleFight(TemplateEpisodeDifficulty a_diff, int a_nodeIndex)
    {
        if (a_diff.Nodes.Count > a_nodeIndex + 1)
        {
            if (a_diff.Nodes[a_nodeIndex + 1].m_minXpLevel > GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel)
            {
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Copies the DIFFICULTY rewards of the XP row and difficulty into the episode's difficulty
    /// reward with probability 1. ItemList[l_index] addresses the copy just added only when the
    /// list starts empty.
    /// </summary>
    private void CopyDifficultyRewards(TemplateEpisodeDifficulty a_templateDiff, ref EpisodeData a_epResult, int a_diffIndex, int a_playerXPLevel)
    {
        List<RewardItem> l_rewardList = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.m_xpLevelRewardDataList[a_playerXPLevel].m_difficulty[a_diffIndex].m_rewardTypes[(int)eStoryModeRewardType.DIFFICULTY].GetRewardItemList();

        int l_index = 0;
        foreach (RewardItem rif in l_rewardList)
        {
            a_epResult.m_difficulty[a_diffIndex].m_difficultyReward.ItemList.Add(new RewardItem(rif));
            a_epResult.m_difficulty[a_diffIndex].m_difficultyReward.ItemList[l_index].Probability = 1;

            l_index++;
        }
    }

    /// <summary>
    /// Picks two different template fights at random without replacement, so the node needs at
    /// least two. Each pick is copied in full, and its first opponent's name is added to the
    /// exclusion list before the next pick.
    /// </summary>
    private void CopyFightFromTemplateChoiceNode(ref EpisodeNode a_epNode, TemplateEpisodeNode a_node, eDifficulty a_difficulty, float a_bossRating, eRarity baseRarity, eRarity a_maxRarity, bool a_bIsTitleFight, List<eCharacterNames> a_characterToExclude,
                                                    int a_nodeIndex, bool a_bIsLastEpisodeOfSeason, bool a_bFistEpisodeOfSeason, int a_currentXpLevelRWIndex)
    {
        // Separate node copy function for choice nodes
        List<TemplateNodeFight> l_fightList = new List<TemplateNodeFight>();
        for (int j = 0; j < a_node.m_nodeFightList.Count; j++)
        {
            l_fightList.Add(a_node.m_nodeFightList[j]);
        }

        a_epNode.m_nodeFightList.Clear();
        for (int j = 0; j < 2; j++)
        {
            NodeFight l_nodeFight = new NodeFight();
            int l_fightIndex = UnityEngine.Random.Range(0, l_fightList.Count);
            CopyFightFromTemplate(a_node, l_fightList[l_fightIndex], ref l_nodeFight, a_bossRating, baseRarity, a_maxRarity, a_bIsTitleFight, a_characterToExclude,
                                         (int)a_difficulty, a_nodeIndex, a_bIsLastEpisodeOfSeason, a_bFistEpisodeOfSeason, a_currentXpLevelRWIndex);
            a_epNode.m_nodeFightList.Add(l_nodeFight);
            a_characterToExclude.Add(l_nodeFight.m_opponentList[0].m_eName);
            l_fightList.RemoveAt(l_fightIndex);
        }
    }

    /// <summary>
    /// Picks by cumulative probability: with a roll of 0-99, the first fight whose running sum
    /// reaches the roll is used. Probabilities 30, 50, 20 with roll 45 give sums 30 and 80, so the
    /// second fight. If the sum never reaches the roll, the returned fight stays empty, with no
    /// opponents.
    /// </summary>
    private NodeFight CopyFightFromTemplateList(TemplateEpisodeNode a_node, int a_nodeIndex, eDifficulty a_difficulty, float a_bossRating, eRarity baseRarity, eRarity a_maxRarity, bool a_bIsTitleFight, List<eCharacterNames> a_characterToExlcude, bool a_bIsLastEpisodeOfSeason, bool a_bFistEpisodeOfSeason, int a_currentXpLevelRWIndex)
    {
        NodeFight l_nodeFight = new NodeFight();
        // Random Percentage
        int l_rand = UnityEngine.Random.Range(0, 100);

        float l_percentSum = 0;
        for (int j = 0; j < a_node.m_nodeFightList.Count; j++)
        {
            TemplateNodeFight l_fight = a_node.m_nodeFightList[j];
            l_percentSum += l_fight.m_probability;
            if (l_percentSum >= l_rand)
            {
                CopyFightFromTemplate(a_node, l_fight, ref l_nodeFight, a_bossRating, baseRarity, a_maxRarity, a_bIsTitleFight, a_characterToExlcude,
                                            (int)a_difficulty, a_nodeIndex, a_bIsLastEpisodeOfSeason, a_bFistEpisodeOfSeason, a_currentXpLevelRWIndex);
                break;
            }
        }
        return l_nodeFight;
    }

    /// <summary>
    /// Uses the same cumulative pick over reward-only entries; when no entry reaches the roll, the
    /// node gets no reward.
    /// </summary>
    private void CopyRewardFromTemplateList(TemplateEpisodeNode a_node, int a_nodeIndex, ref EpisodeNode a_epNode, int a_diffIndex, int a_currentXpLevelRWIndex)
    {
        // Random Percentage
        int l_rand = UnityEngine.Random.Range(0, 100);

        float l_percentSum = 0;
        for (int j = 0; j < a_node.m_nodeRewardOnlyList.Count; j++)
        {
            TemplateRewardOnlyNode l_reward = a_node.m_nodeRewardOnlyList[j];
            l_percentSum += l_reward.m_probability;
            if (l_percentSum >= l_rand)
            {
                CopyRewardFromTemplate(a_node, l_reward, ref a_epNode, a_diffIndex, a_currentXpLevelRWIndex);
                break;
            }
        }
    }

    /// <summary>
    /// The fight type is set first because opponent count and narration matching depend on it; the
    /// title flag forces 1v1 title whatever the template type. The template fight is marked as used
    /// on the instantiated template.
    /// </summary>
    private void CopyFightFromTemplate(TemplateEpisodeNode a_node, TemplateNodeFight a_templateFight, ref NodeFight a_nodeFight, float a_bossRating, eRarity a_baseRarity, eRarity a_maxRarity, bool a_bIsTitleFight, List<eCharacterNames> a_characterToExclude,
                                        int a_diffIndex, int a_nodeIndex, bool a_bIsLastEpisodeOfSeason, bool a_bFistEpisodeOfSeason, int currentXpLevelRWIndex)
    {
        //Copy the whole structure here
        // incoporate title fight here even if chosen original fight is of different type

        if (a_bIsTitleFight)
        {
            a_nodeFight.m_fightType = eFightType.FIGHT_1v1_TITLE;
        }
        else
        {
            a_nodeFight.m_fightType = a_templateFight.m_fightType;
        }
        a_nodeFight.m_matchType = a_templateFight.m_matchType;

        a_templateFight.m_bAlreadyAdded = true;

        AssignOpponentFromTemplate(a_templateFight, ref a_nodeFight, a_bossRating, a_baseRarity, a_maxRarity, a_bIsTitleFight, a_characterToExclude);
        AssignNarrationData(a_templateFight, ref a_nodeFight, a_bIsTitleFight, a_nodeIndex, a_bIsLastEpisodeOfSeason, a_bFistEpisodeOfSeason);
        AssignRewardsFromTemplate(a_node, a_templateFight, ref a_nodeFight, a_diffIndex, currentXpLevelRWIndex);
    }

    private void CopyRewardFromTemplate(TemplateEpisodeNode a_node, TemplateRewardOnlyNode a_templateReward, ref EpisodeNode a_epNode, int a_diffIndex, int a_currentXpLevelRWIndex)
    {
        AssignRewardsToRewardOnlyNode(a_node, a_templateReward, ref a_epNode, a_diffIndex, a_currentXpLevelRWIndex);
    }

    /// <summary>
    /// The target rating is a random percentage between the template's min and max applied to the
    /// boss rating, so 90-110% of 400 lands between 360 and 440. The AI difficulty bounds are
    /// copied unchanged.
    /// </summary>
    private void AssignOpponentFromTemplate(TemplateNodeFight a_templateFight, ref NodeFight nodeFight, float a_bossRating, eRarity a_baseRarity, eRarity a_maxRarity, bool a_bIsTitleFight, List<eCharacterNames> a_characterToExclude)
    {
        float l_targetRating = UnityEngine.Random.Range(a_templateFight.m_fightDiffPercentageMin, a_templateFight.m_fightDiffPercentageMax) * a_bossRating / 100.0f;
        nodeFight.m_aiDiffPercentageMax = a_templateFight.m_aiDiffPercentageMax;
        nodeFight.m_aiDiffPercentageMin = a_templateFight.m_aiDiffPercentageMin;
        AssignOpponentByRating(ref nodeFight, l_targetRating, a_templateFight.m_opponent, a_baseRarity, a_maxRarity, a_bIsTitleFight, a_characterToExclude);
    }

    /// <summary>
    /// Adds the FIGHT_100 rewards to the fight reward and the belt bonus rewards to the belt bonus
    /// reward, each as a new item with probability 1.
    /// </summary>
    private void AssignRewardsFromTemplate(TemplateEpisodeNode a_node, TemplateNodeFight a_templateFight, ref NodeFight nodeFight, int a_diffIndex, int a_playerXPLevel)
    {
        List<RewardItem> l_rewardList = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.m_xpLevelRewardDataList[a_playerXPLevel].m_difficulty[a_diffIndex].m_rewardTypes[(int)eStoryModeRewardType.FIGHT_100].GetRewardItemList();
        foreach (RewardItem rif in l_rewardList)
        {
            RewardItem l_rif = new RewardItem(rif.ItemCat, rif.SubType1, rif.SubType2, rif.Quantity, 1);
            nodeFight.m_reward.AddRewardToList(l_rif);
        }

        l_rewardList.Clear();
        l_rewardList = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.m_xpLevelRewardDataList[a_playerXPLevel].m_difficulty[a_diffIndex].m_rewardTypes[(int)eStoryModeRewardType.WC_BELT_STORY_FIGHT_BONUS].GetRewardItemList();
        foreach (RewardItem rif in l_rewardList)
        {
            RewardItem l_rif = new RewardItem(rif.ItemCat, rif.SubType1, rif.SubType2, rif.Quantity, 1);
            nodeFight.m_beltBonusReward.AddRewardToList(l_rif);
        }
    }

    /// <summary>
    /// On the first node, picks at most one line per speaker from season narration story 0: intro
    /// in a season's first episode, outro in its last, generic otherwise, with intro tested first
    /// when both flags are set. Later nodes take, for each of the first three speakers in episode
    /// narration story 0, the first line matching fight and match type. A line is used when its
    /// probability is at least a 0-100 roll, and a failed roll moves on to that speaker's next
    /// attribute.
    /// </summary>
    private void AssignNarrationData(TemplateNodeFight a_templateFight, ref NodeFight a_nodeFight, bool a_bIsTitleFight, int a_nodeIndex, bool a_bLastEpisodeOfSeason, bool a_bFistEpisodeOfSeason)
    {
        StorySeasonDetails l_storyData = GameManager.Instance.SeasonNarrationData.m_Stories[0];
        if (a_nodeIndex == 0)
        {
            for (int k = 0; k < l_storyData.m_Details.Count; k++)
            {
                for (int j = 0; j < l_storyData.m_Details[k].m_Attributes.Count; j++)
                {
                    if (a_bFistEpisodeOfSeason && l_storyData.m_Details[k].m_Attributes[j].m_Category == NarrationCategory.Season_Intro)
                    {
                        float l_rand = UnityEngine.Random.Range(0, 100);
                        if (l_storyData.m_Details[k].m_Attributes[j].m_Probability < l_rand)
                        {
                            continue;
                        }

                        NarrationNode l_nNode = new NarrationNode();
                        List<string> l_msgList = l_storyData.m_Details[k].m_Attributes[j].m_MessageList;
                        // The message index is drawn at random within the line list and stored
                        // through the eMessageType cast.
                        l_nNode.m_messageType = (eMessageType)UnityEngine.Random.Range(0, l_msgList.Count);
                        l_nNode.m_speakerType = l_storyData.m_Details[k].m_SpeakerType;
                        a_nodeFight.NarrationNodeList.Add(l_nNode);
                        Debug.Log("Narrator " + k + " NodeIndex = 0  Speaker = " + l_nNode.m_speakerType + " Message = " + l_msgList[(int)l_nNode.m_messageType]);
                        break;
                    }
                    else if (a_bLastEpisodeOfSeason && l_storyData.m_Details[k].m_Attributes[j].m_Category == NarrationCategory.Season_Outro)
                    {
                        float l_rand = UnityEngine.Random.Range(0, 100);
                        if (l_storyData.m_Details[k].m_Attributes[j].m_Probability < l_rand)
                        {
                            continue;
                        }

                        NarrationNode l_nNode = new NarrationNode();
                        List<string> l_msgList = l_storyData.m_Details[k].m_Attributes[j].m_MessageList;
                        l_nNode.m_messageType = (eMessageType)UnityEngine.Random.Range(0, l_msgList.Count);
                        l_nNode.m_speakerType = l_storyData.m_Details[k].m_SpeakerType;
                        a_nodeFight.NarrationNodeList.Add(l_nNode);
                        Debug.Log("nodeIndex = 0  Speaker = " + l_nNode.m_speakerType + " Message = " + l_msgList[(int)l_nNode.m_messageType]);
                        break;
                    }
                    else if (!a_bFistEpisodeOfSeason && !a_bLastEpisodeOfSeason && l_storyData.m_Details[k].m_Attributes[j].m_Category == NarrationCategory.Season_Generic)
                    {
                        float l_rand = UnityEngine.Random.Range(0, 100);
                        if (l_storyData.m_Details[k].m_Attributes[j].m_Probability < l_rand)
                        {
                            continue;
                        }

                        NarrationNode l_nNode = new NarrationNode();
                        List<string> l_msgList = l_storyData.m_Details[k].m_Attributes[j].m_MessageList;
                        l_nNode.m_messageType = (eMessageType)UnityEngine.Random.Range(0, l_msgList.Count);
                        l_nNode.m_speakerType = l_storyData.m_Details[k].m_SpeakerType;
                        a_nodeFight.NarrationNodeList.Add(l_nNode);
                        Debug.Log("Narrator " + k + " NodeIndex = 0  Speaker = " + l_nNode.m_speakerType + " Message = " + l_msgList[(int)l_nNode.m_messageType]);
                        break;

                    }
                }
            }
        }
        else
        {
            StoryEpisodeDetails l_storyData2 = GameManager.Instance.EpisodeNarrationData.m_Stories[0];
            // The episode narration must have at least three speaker entries.
            for (int k = 0; k < 3; k++)
            {
                for (int j = 0; j < l_storyData2.m_Details[k].m_Attributes.Count; j++)
                {
                    if (l_storyData2.m_Details[k].m_Attributes[j].m_FightType == a_nodeFight.m_fightType && l_storyData2.m_Details[k].m_Attributes[j].m_MatchType == a_nodeFight.m_matchType)
                    {
                        float l_rand = UnityEngine.Random.Range(0, 100);
                        if (l_storyData2.m_Details[k].m_Attributes[j].m_Probability < l_rand)
                        {
                            continue;
                        }

                        NarrationNode l_nNode = new NarrationNode();
                        List<string> l_msgList = l_storyData2.m_Details[k].m_Attributes[j].m_MessageList;
                        l_nNode.m_messageType = (eMessageType)UnityEngine.Random.Range(0, l_msgList.Count);
                        l_nNode.m_speakerType = l_storyData2.m_Details[k].m_SpeakerType;
                        a_nodeFight.NarrationNodeList.Add(l_nNode);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reward-only nodes get the CHEST rewards from the XP row and difficulty, each with
    /// probability 1.
    /// </summary>
    private void AssignRewardsToRewardOnlyNode(TemplateEpisodeNode a_node, TemplateRewardOnlyNode a_rewardOnlyNode, ref EpisodeNode a_epNode, int a_diffIndex, int a_currentXpLevelRWIndex)
    {
        List<RewardItem> l_rewardList = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.m_xpLevelRewardDataList[a_currentXpLevelRWIndex].m_difficulty[a_diffIndex].m_rewardTypes[(int)eStoryModeRewardType.CHEST].GetRewardItemList();
        foreach (RewardItem l_retR in l_rewardList)
        {
            RewardItem l_rif = new RewardItem(l_retR.ItemCat, l_retR.SubType1, l_retR.SubType2, l_retR.Quantity, 1);
            // fixed rewards for reward only node
            a_epNode.m_nodeReward.AddRewardToList(l_rif);
        }
    }

    /// <summary>
    /// Fills the opponent list by fight type: one opponent for the 1v1 types, two for the tag types
    /// and three for 3v3. Extra opponents target the rating jittered by up to the configured
    /// percentage either way, so rating 400 at 10% gives 360 to 440. Every opponent except the last
    /// is added to the exclusion list here, and GenerateEpisodeUsingTemplate adds the last; other
    /// fight types get no opponent, only a log line.
    /// </summary>
    private void AssignOpponentByRating(ref NodeFight a_nodeFight, float rating, TemplateOpponent a_opponent, eRarity a_baseRarity, eRarity a_maxRarity, bool a_bIsTitleFight, List<eCharacterNames> a_characterToExclude)
    {
        a_nodeFight.m_opponentList.Clear();

        switch (a_nodeFight.m_fightType)
        {
            case eFightType.FIGHT_1v1:
            case eFightType.FIGHT_1v1_TITLE:
                {
                    OpponentData opponent = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetOpponentClosestToRating(rating, a_opponent, a_baseRarity, a_maxRarity, a_bIsTitleFight, a_characterToExclude, true, m_bShowEpisodeGenerationDebugMsg);
                    a_nodeFight.m_opponentList.Add(opponent);
                    break;
                }
            case eFightType.FIGHT_TAG:
            case eFightType.FIGHT_TAG_TITLE:
            case eFightType.FIGHT_2v2_MIX_TAG:
                {
                    OpponentData l_o1 = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetOpponentClosestToRating(rating, a_opponent, a_baseRarity, a_maxRarity, a_bIsTitleFight, a_characterToExclude, true, m_bShowEpisodeGenerationDebugMsg);
                    eCharacterNames l_characterName = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetActualCharacterNameEnum(l_o1.m_eName, l_o1.m_eRarityType);
                    a_characterToExclude.Add(l_characterName);

                    float l_rating2 = rating + (UnityEngine.Random.Range(-1.0f, 1.0f) * rating * (GameVariables.Instance.StoryModeConfig.RatingDiffPercentageForTagFight / 100.0f));
                    Debug.Log("rating 1 = " + rating + " rating_2 = " + l_rating2);
                    OpponentData l_o2 = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetOpponentClosestToRating(l_rating2, a_opponent, a_baseRarity, a_maxRarity, a_bIsTitleFight, a_characterToExclude, true, m_bShowEpisodeGenerationDebugMsg);
                    a_nodeFight.m_opponentList.Add(l_o1);
                    a_nodeFight.m_opponentList.Add(l_o2);
                    break;
                }
            case eFightType.FIGHT_3v3_TAG:
            case eFightType.FIGHT_3v3_TAG_TITLE:
                {
                    OpponentData l_o1 = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetOpponentClosestToRating(rating, a_opponent, a_baseRarity, a_maxRarity, a_bIsTitleFight, a_characterToExclude, true, m_bShowEpisodeGenerationDebugMsg);
                    eCharacterNames l_characterName = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetActualCharacterNameEnum(l_o1.m_eName, l_o1.m_eRarityType);
                    a_characterToExclude.Add(l_characterName);

                    float l_rating2 = rating + (UnityEngine.Random.Range(-1.0f, 1.0f) * rating * (GameVariables.Instance.StoryModeConfig.RatingDiffPercentageForTagFight / 100.0f));
                    float l_rating3 = rating + (UnityEngine.Random.Range(-1.0f, 1.0f) * rating * (GameVariables.Instance.StoryModeConfig.RatingDiffPercentageForTagFight / 100.0f));
                    Debug.Log("rating 1 = " + rating + " rating_2 = " + l_rating2 + " rating_3 = " + l_rating3);
                    OpponentData l_o2 = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetOpponentClosestToRating(l_rating2, a_opponent, a_baseRarity, a_maxRarity, a_bIsTitleFight, a_characterToExclude, true, m_bShowEpisodeGenerationDebugMsg);
                    l_characterName = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetActualCharacterNameEnum(l_o2.m_eName, l_o2.m_eRarityType);
                    a_characterToExclude.Add(l_characterName);

                    OpponentData l_o3 = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetOpponentClosestToRating(l_rating3, a_opponent, a_baseRarity, a_maxRarity, a_bIsTitleFight, a_characterToExclude, true, m_bShowEpisodeGenerationDebugMsg);
                    a_nodeFight.m_opponentList.Add(l_o1);
                    a_nodeFight.m_opponentList.Add(l_o2);
                    a_nodeFight.m_opponentList.Add(l_o3);
                    break;
                }
            default:
                {
                    Debug.Log("No Opponent Added for " + a_nodeFight.m_fightType);
                    break;
                }
        }
    }

    /// <summary>
    /// Walks star rarities from STAR_5 down to index 0 and returns the first whose start-season
    /// threshold the player's average rating meets, with -1 marking a disabled threshold. If
    /// thresholds are met only up to STAR_3, it returns STAR_3, and if none is met, STAR_1. The
    /// threshold array needs an entry for every index up to STAR_5.
    /// </summary>
    public eRarity GetMaxRarityForOpponent(eDifficulty a_difficulty)
    {
        for (int i = ((int)eRarity.STAR_5); i >= 0; i--)
        {
            float l_ratingReq = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.DifficultyConfig[(int)a_difficulty].StarRatingStartSeason[i];
            if (l_ratingReq != -1)
            {
                if (GameManager.Instance.MyPlayerData.CurrentAverageRating >= l_ratingReq)
                {
                    return (eRarity)i;
                }
            }
        }
        return eRarity.STAR_1;
    }
    #endregion
    /// <summary>
    /// Removes the first active WC belt from the player's bonus list; expired and other belts are
    /// left alone, and an empty list only logs.
    /// </summary>
    public void InvalidBeltBonus()
    {
        NodeFight Fight = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex];
        int l_invalidIndex = -1;
        int l_index = 0;
        if (GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0)
        {
            foreach (BeltBonus belt in GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList)
            {
                if (belt.BeltType == eBeltTypes.WC_Belt && belt.IsActive())
                {
                    l_invalidIndex = l_index;
                    break;
                }
                l_index++;
            }
            if (l_invalidIndex != -1)
            {
                GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.RemoveAt(l_invalidIndex);
            }
        }
        else
        {
            Debug.Log(" Belt reward won. Bonus list empty over");
        }
    }

    /// <summary>
    /// Addresses one fight by difficulty, node and fight slot, together with a weight; nothing in
    /// this class creates one.
    /// </summary>
    public class FightIndentifier
    {
        public int m_diffIndex;
        public int m_nodeIndex;
        public int m_fightIndex; //0 for non-choice fights and 0/1 for choice fights
        public float m_probability;

        public FightIndentifier(int a_diffIndex, int a_nodeIndex, int a_fightIndex, float a_probability)
        {
            m_diffIndex = a_diffIndex;
            m_nodeIndex = a_nodeIndex;
            m_fightIndex = a_fightIndex;
            m_probability = a_probability;
        }
    }
}
