using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using BriviTec;

public class AllianceEventProgressionData : PvEProgressionData
{
    public List<EventSetData> m_EventSetList;
    public List<MapCosting> m_Costing;
    public EventSetData ActiveEventSet;

    public int m_battleGroupIndex;
    private EventData _eventData;
    Dictionary<string, object> tempDict = new Dictionary<string, object>();
    private List<NorneRex.dm> tempMapCosting;
    public const string ActivateEventSetConstant = "<<ActivateSet>>_";
    public const string RefreshEventSetConstant = "<<Refresh>>_";
    public AllianceEventProgressionData(EventData a_eventData)
    {
        m_Costing = GameManager.Instance.MyWareHouse.AllianceBGMapsCosting.costing.costingData;
        CurrentScore = 0;
        NodeStartHealth = 0;
        m_EventSetList = new List<EventSetData>();
        ActiveEventSet = null;
        m_battleGroupIndex = -1;
        ActiveEventSetIndex = -1;
        _eventData = a_eventData;
    }


    public BattleGroupData CurrentBattleGroup
    {
        get
        {
            if (ActiveEventSet != null && m_battleGroupIndex >= 0
                && ActiveEventSet.m_BattleGroupList.Count > m_battleGroupIndex)
                return ActiveEventSet.m_BattleGroupList[m_battleGroupIndex];
            else
                return null;
        }
    }

    public int ActiveEventSetIndex
    {
        get;
        private set;
    }

    public string UserKey
    {
        get
        {
            if (_eventData == null || ActiveEventSet == null || m_battleGroupIndex < 0)
                return string.Empty;
            else
                return string.Format("{0}_{1}_{2}_{3}", _eventData.league.id, ActiveEventSet.SetIndex, m_battleGroupIndex, CurrentNodeIndex);
        }
    }

    public EventSetData GetEventSet(int id)
    {
        EventSetData retItem = null;
        if (m_EventSetList != null && m_EventSetList.Count > 0)
        {
            retItem = m_EventSetList.Find(x => x.ID == id);
        }
        return retItem;
    }

    public List<NorneRex.dm> GetMapCosting(int mapIndex, int mapCount)
    {
        if (tempMapCosting == null)
            tempMapCosting = new List<NorneRex.dm>();
        tempMapCosting.Clear();
        if (m_Costing == null || m_Costing.Count == 0 || mapCount <= 0)
            return tempMapCosting;
        MapCosting cost = m_Costing.Find(x => x.index == mapIndex);
        if (cost != null)
            tempMapCosting.AddRange(cost.GetCost(mapCount));
        return tempMapCosting;
    }

    ~AllianceEventProgressionData()
    {
        if (m_EventSetList != null)
        {
            m_EventSetList.Clear();
            m_EventSetList = null;
        }

        if (m_Costing != null)
        {
            m_Costing = null;
        }
    }

    public void SaveToClanSaveData(string tag = "", bool bForceClanSaveData = false)
    {
        string customData = string.Format("{0}~{1}~{2}", (int)_eventData.mode, (int)_eventData.pveModeObjective, PackAllEventSets());
        Debug.LogError("SaveToClanSaveData  League_id = " + _eventData.league.id + " dataStr = " + customData);
        _eventData.SaveProgress();
        if (bForceClanSaveData)
        {
            Dictionary<string, string> dataProvider = new Dictionary<string, string>();
            dataProvider.Add(_eventData.league.id, customData);

            tag = string.Format("{0}~{1}~{2}~{3}", _eventData.league.id, (int)_eventData.pveModeObjective, ActiveEventSet.SetIndex, tag);
#if MULTIPLAYER_ENABLE
            BriviTecMultiplayer.Instance.UpdateClanSavedData(dataProvider, false, tag);
#endif
        }
    }

    public void AddNewEventSet(BattleGroupEpisodeData epData)
    {
        if (ActiveEventSet == null || ActiveEventSet.TimeRemaining <= 0
            || ActiveEventSet.Status == eEventSetStatus.EXPIRED)
        {
            Debug.LogError("New ActiveEventSet  m_EventSetList.Count = " + m_EventSetList.Count);
            ActiveEventSet = new EventSetData(_eventData, epData.m_battleGroupCount, epData.m_eventSetDuractionInHours, epData.m_restrictionInHours, m_EventSetList.Count);
            _eventData.FightProgressionData.ResetProgress();
            m_battleGroupIndex = -1;
            ActiveEventSetIndex = ActiveEventSet.SetIndex;
        }
    }

    public void ActivateNewEventSet()
    {
        if (ActiveEventSet == null)
        {
            return;
        }

        GameManager.Instance.EventManager.InitializeProfileScoresForBattleGroups(_eventData, false);
        ResetScoreLeadberBoard(eStatus.UNLOCKED, 0, false, false);
        ResetProgression();

        //Resetting team
        GameManager.Instance.MyPlayerData.CurrentTeam.ResetCharacters();
        
        _eventData.FightProgressionData.AcquireLockToActivateSet();
    }

    public bool FireActivateEventSetAPI()
    {
        if (ActiveEventSet.Activate(_eventData.league.endTimeStamp))
        {
            m_EventSetList.Add(ActiveEventSet);
            SaveToClanSaveData("<<Set>>_", true);
#if MULTIPLAYER_ENABLE
            BriviTecMultiplayer.Instance.PostClanActivity(ActivityType.CLAN_EVENT_START, string.Format(I2.Loc.ScriptLocalization.Get("k_ALLIANCE_EVENT_SET_STARTED"),
                                 _eventData.AllianceModeData.ActiveEventSet.SetIndex + 1,
                                 ((BattleGroupEpisodeData)_eventData.m_episodeData).m_eventSetDuractionInHours, _eventData.AllianceModeData.ActiveEventSet.m_BattleGroupList.Count),
                                _eventData.league.id);
#endif
            return true;
        }
        return false;
    }

	//For ABS Reassign and get ready new states/datas
	public void JoinBattleGroup(int bgIndex, int mapIndex)
    {
        ResetProgression();
        m_battleGroupIndex = bgIndex;
        CurrentDifficultyIndex = mapIndex;
        ActiveEventSet.m_BattleGroupList[m_battleGroupIndex].m_usersJoined.Add(BriviTecMultiplayer.UserName);
        ActiveEventSet.m_BattleGroupList[m_battleGroupIndex].Activate();
        ActiveEventSetIndex = ActiveEventSet.SetIndex;
        ResetScoreLeadberBoard(eStatus.UNLOCKED, 0, false, true);
        GameManager.Instance.EventManager.InitializeProfileScoresForBattleGroups(_eventData, true);
#if MULTIPLAYER_ENABLE
        BriviTecMultiplayer.Instance.PostClanActivity(ActivityType.CLAN_CUSTOM_MSG, string.Format
                    ("{0}^{1}^{2}", _eventData.league.id, ActiveEventSet.ID, m_battleGroupIndex), 1.ToString());
#endif
        //Resetting team
        GameManager.Instance.MyPlayerData.CurrentTeam.ResetCharacters();

        if (_eventData.FightProgressionData == null)
            _eventData.FightProgressionData = new FightProgression(_eventData, null, 1);

        _eventData.FightProgressionData.InitializeDynamicFightProgression(_eventData, mapIndex, 1);
    }

    public void ResetScoreLeadberBoard(eStatus status, long score = 0, bool bEnteringFight = false, bool bFormatScore = false)
    {
        CurrentScore = score;
        string tag = string.Format("{0};{1}", _eventData.league.id, false);
        UpdateProgressForAlliancePBServer(false, status, bEnteringFight, status > eStatus.UNLOCKED || false, bFormatScore, tag);
    }

    public void UpdateBattleGroupDataForNode(int nodeIndex, int userDamage, eStatus status)
    {
        ActiveEventSet.m_BattleGroupList[m_battleGroupIndex].UpdateBattleGroupDataForNode(nodeIndex, userDamage, status);
    }

    public void SaveBattleGroupDataForNode()
    {
        if (ActiveEventSet == null || m_battleGroupIndex < 0 || ActiveEventSet.m_BattleGroupList.Count <= m_battleGroupIndex || !BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
            return;

        tempDict.Clear();
        
        string UserKey = _eventData.league.id + "_" + ActiveEventSet.SetIndex + "_" + m_battleGroupIndex + "_";
        foreach (var i in ActiveEventSet.m_BattleGroupList[m_battleGroupIndex].userBattleGroupScore)
        {
            tempDict.Add(UserKey + i.Key, i.Value.PackNodeData());
            Debug.LogError("Save to Server UserKey = " + UserKey + i.Key + " Value = " + tempDict[UserKey + i.Key]);
        }
#if MULTIPLAYER_ENABLE
        BriviTecMultiplayer.Instance.CurrentPlayer.clan.UpdateCustomAttributes(tempDict);
#endif

        if (_eventData.FightProgressionData != null && _eventData.FightProgressionData.AcquiredLock != null)
        {
            Debug.LogError("##AEV ReleaseLock<<Fight>>_");
#if MULTIPLAYER_ENABLE
            BriviTecMultiplayer.Instance.ReleaseLock(_eventData.league.id + "<<Fight>>_");
#endif
        }
    }

    private void HandleAllianceActiveNode()
    {
        DifficultyProgressionData difficultyData = EpisodeData[CurrentEpisodeIndex].DifficultyData[CurrentDifficultyIndex];
        difficultyData.Nodes[CurrentNodeIndex].Status = eStatus.COMPLETED;
        PanelMenuEvents.NodeProgressIndex = CurrentNodeIndex;
        PanelMenuEvents.NodeProgress = true;
        for (int nodeIndex = 0; nodeIndex < difficultyData.Nodes.Count; nodeIndex++)
        {
            if (difficultyData.Nodes[nodeIndex].Status == eStatus.ACTIVE)
            {
                difficultyData.Nodes[nodeIndex].Status = eStatus.LOCKED;
            }
        }
    }

    public void HandleAllianceNodeReward(bool bFromNodeSelect)
    {
		if (GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.EMPTY_NODE)
			return;
		
        // Coop Event & Pvp Event Rewards
        if (GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.NORMAL_NODE ||
            (bFromNodeSelect && GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE))
        {
            if (GameManager.Instance.CurrentEpisodeNode.m_nodeReward.ItemList != null && GameManager.Instance.CurrentEpisodeNode.m_nodeReward.ItemList.Count > 0)
                RewardAnalyser.ProcessRewardList(GameManager.Instance.CurrentEpisodeNode.m_nodeReward.ItemList, 1f, "REWARD_ALLIANCE");
        }
        else
        {
            NodeFight nodeFight = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex];

            if (nodeFight != null && nodeFight.m_reward.ItemList != null && nodeFight.m_reward.ItemList.Count > 0)
            {
                GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.AddGachaShards(GachaType.ALLIANCE_SHARDS, Gacha.GetFightRewardShards(GameManager.Instance.CurrentMode, eDifficulty.EASY));

                if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
                {
                    RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.GACHA_SHARDS, 5, -1), Gacha.GetFightRewardShards(GameManager.Instance.CurrentMode, eDifficulty.EASY), "REWARD_ALLIANCE", -1);
                }

                RewardAnalyser.ProcessRewardList(nodeFight.m_reward.ItemList, 1f, "REWARD_ALLIANCE");
            }
        }
    }
    public void UpdateProgressForAlliancePBServer(bool bPlayerWon, eStatus status, bool bEnteringFight = false,
       bool bAppendScore = true, bool bFormatScore = true, string tag = null)
    {
        Debug.LogError("UpdateProgressForAlliancePBServer bPlayerWon =  " + bPlayerWon + " status = " + status
            + " bEnteringFight = " + bEnteringFight + " bAppendScore = " + bAppendScore + " bFormatScore = " + bFormatScore + " tag" + tag);
        if (AsyncGameManager.GetInstance != null
                && AsyncGameManager.GetInstance.IsNoTGuest
                && GameManager.Instance.CurrentAllianceEvent != null
                && GameManager.Instance.CurrentAllianceEvent.league.bIsSessionBased
        )
        {
#if MULTIPLAYER_ENABLE
            if (BriviTecMultiplayer.OnSendSessionSuccessEvent != null)
                BriviTecMultiplayer.OnSendSessionSuccessEvent -= OnSendSessionSuccessEvent;
            if (BriviTecMultiplayer.OnSendSessionFailureEvent != null)
                BriviTecMultiplayer.OnSendSessionFailureEvent -= OnSendSessionFailureEvent;

            BriviTecMultiplayer.OnSendSessionSuccessEvent += OnSendSessionSuccessEvent;
            BriviTecMultiplayer.OnSendSessionFailureEvent += OnSendSessionFailureEvent;

            BriviTecMultiplayer.Instance.SelectOpponent(GameManager.DummyOpponent, GameManager.Instance.CurrentAllianceEvent.league);
            RG_Session session = BriviTecMultiplayer.Instance.CurrentSession;

            //Accumulate CurrentScore with server for event
            double combinedScore = CurrentScore;

            if (session != null)
            {
                session.gameType = GameManager.Instance.CurrentMode.ToString();
                session.result = BriviTecMultiplayer.RG_Result_Type.Win;

                //submit total score of node/mission always - PBV 152
                session.from_score = combinedScore;

                session.to_score = 0;
                Debug.Log("Alliance Event : Send Session " + tag + " Score submit to server = " + session.from_score);
                if (GameManager.Instance.PBTempSessionEnabled == 1)
                {
                    session.bTempSession = true;
                }

                if (string.IsNullOrEmpty(tag))
                {
                    tag = string.Format("{0};{1};{2}", GameManager.Instance.CurrentAllianceEvent.league.id, bPlayerWon, bEnteringFight);
                }

                BriviTecMultiplayer.Instance.SendSession(session, tag);
            }
#endif
        }
    }

    private void OnSendSessionSuccessEvent(RG_Session session, int index, string tag)
    {
        bool bFightCompleted = false, bFightEnded = false;
        if (!string.IsNullOrEmpty(tag))
        {
            string[] tagArray = tag.Split(';');
            if (tagArray != null && tagArray.Length > 1)
            {
                tag = tagArray[0];
                bFightCompleted = Utility.ParseStrToBool(tagArray[1],false);
                bFightEnded = tagArray.Length > 2 && !Utility.ParseStrToBool(tagArray[2], false);
            }
        }

        if (GameManager.Instance.CurrentAllianceEvent != null && !GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
        {
            if (!GameManager.Instance.CurrentAllianceEvent.IsCoopEventInAlliance)
            {
#if MULTIPLAYER_ENABLE
                BriviTecMultiplayer.OnSendSessionSuccessEvent -= OnSendSessionSuccessEvent;
                BriviTecMultiplayer.OnSendSessionFailureEvent -= OnSendSessionFailureEvent;
#endif
            }
            else if (!bFightCompleted)
            {
                if (GameManager.Instance.DisablePvEEvntRewardCallBack)
                    LevelManager.Instance.SavePlayerHealth(bFightCompleted);
                LevelManager.Instance.SaveOpponentHealth(bFightCompleted);
                GameManager.Instance.CurrentAllianceEvent.SaveProgress();
                GameManager.Instance.MySaveData.Save(true);
            }
        }
        else if (bFightEnded && GameManager.Instance.CurrentAllianceEvent != null)
        {
            UpdateAllianceEventSetOnSendSessionSuccess(bFightCompleted);
        }
    }

    private void OnSendSessionFailureEvent(int errorCode, string errMsg, string tag)
    {
#if MULTIPLAYER_ENABLE
        BriviTecMultiplayer.OnSendSessionSuccessEvent -= OnSendSessionSuccessEvent;
        BriviTecMultiplayer.OnSendSessionFailureEvent -= OnSendSessionFailureEvent;
#endif
    }

    public void UpdateAllianceEventSetOnSendSessionSuccess(bool playerWon)
    {
        int curNode = CurrentNodeIndex;
        int curMapIndex = CurrentDifficultyIndex;

        if (playerWon)
        {
            _eventData.AllianceModeData.HandleAllianceEventProgression(false);
            //updating BattleGroup data except for active node
            UpdateBattleGroupData();
        }
        else
        {
            _eventData.AllianceModeData.ResetWinStreak();
            LevelManager.Instance.SavePlayerHealth(playerWon);
            if (GameManager.Instance.DisablePvEEvntRewardCallBack)
                LevelManager.Instance.SavePlayerHealth(playerWon);
            _eventData.SaveProgress();
        }

        //Fire API to save battlegroup node data
        _eventData.AllianceModeData.SaveBattleGroupDataForNode();
#if MULTIPLAYER_ENABLE
        BriviTecMultiplayer.Instance.CurrentPlayer.UpdateAttribute("customData", GameManager.Instance.MyPlayerData.ProfileSelectData.Pack(), string.Empty);
#endif
    }

    public bool HandleAllianceEventProgression(bool bFromNodeSelectScreen)
    {
        if (GameManager.Instance.IsNetworkAvailable)
        {
            string tag = null;
            bool bFromHandlingProgress = false;
            if (_eventData != null && _eventData.IsCoopEventInAlliance)
            {
                FightProgressTimeStamp = 0;
                if (WaitingForTimestamp == 0)
                {
                    WaitingForTimestamp = GameManager.TimeInSeconds;
                }

                //ignore unlocking the next fight
                if (GameManager.Instance.CurrentEpisode.GetDifficulty(CurrentDifficultyIndex).Nodes[CurrentNodeIndex].m_nodeType == eNodeType.ALLIANCE_COOP_NODE
                    && !bFromNodeSelectScreen)
                {
                    int CurrentShownFightTarget = GameManager.Instance.CurrentAllianceEvent.FightProgressionData.Fight;
                    CooperativeTarget target = GameManager.Instance.CurrentAllianceEvent.coopTargets.GetTargetByFightIndex(CurrentShownFightTarget);

                    if (target != null && GameManager.Instance.CurrentAllianceEvent.coopTargets.CurrentTarget.ID == target.ID)
                    {
                        bFromHandlingProgress = true;
                        //Update Coop Clansavedata even before any fight scores get posted
                        tag = string.Format("{0};{1}", GameManager.Instance.CurrentAllianceEvent.league.id, bFromHandlingProgress);
                        LevelManager.Instance.SaveOpponentHealth(bFromHandlingProgress);
                        UpdateProgressForAlliancePBServer(bFromHandlingProgress, eStatus.COMPLETED, false, true, true, tag);
                    }
                    else
                    {
                        LevelManager.Instance.bUserTargetMismatch = true;
                        bFromHandlingProgress = true;
                    }
                }

                if (!bFromHandlingProgress)
                {
                    GameManager.Instance.CurrentAllianceEvent.FightProgressionData.MoveToNextFight();
                }
            }
            else if (_eventData != null)
            {
                //Score was submit in KMB format
                if (_eventData.IsAllianceEventSet)
                {
                    _eventData.AllianceModeData.ActiveEventSet.Scoring.OnFightCompleted(1, 10);
                }

                //Unlock the next node of pve progression - Score submit is in KMB format
                if (_eventData.AllianceModeData.UnlockNextNode(bFromNodeSelectScreen, bFromHandlingProgress))
                {
                    if (_eventData.PvEModeData.CanReplay || (_eventData.m_episodeData.m_IsBranchNode && !_eventData.PvEModeData.EpisodeData[0].DifficultyData[CurrentDifficultyIndex].IsAllNodesCaptured()))
                    {
                        _eventData.AllianceModeData.EpisodeData[0].DifficultyData[CurrentDifficultyIndex].ReplayIterationIndex++;
                        _eventData.AllianceModeData.ResetOpponentHealth();
                    }

                    GameManager.Instance.MyPlayerData.CurrentTeam.ResetCharacters();
                    _eventData.SaveProgress();
                    return false;
                }

                //Node Progress Saved - Score Submitted to Battle Group
                if (_eventData.IsAllianceEventSet)
                {
                    UpdateBattleGroupDataForNode(this.CurrentNodeIndex, 0, eStatus.UNLOCKED);
                }
            }

            if (GameManager.Instance.CurrentAllianceEvent != null)
            {
                if (!GameManager.Instance.CurrentAllianceEvent.IsCoopEventInAlliance && !bFromHandlingProgress)
                {
                    if (!GameManager.Instance.DisablePvEEvntRewardCallBack)
                    {
#if MULTIPLAYER_ENABLE
                        BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent += OnUpdateExistingEventsDataSuccessEvent;
                        BriviTecMultiplayer.OnUpdateExistingEventsDataFailureEvent += OnUpdateExistingEventsDataFailureEvent;
#endif
                        LevelManager.Instance.SaveOpponentHealth(true);
                        _eventData.SaveProgress(tag);
                    }
                    else
                    {
                        _eventData.SaveProgress();

                        if (!bFromNodeSelectScreen)
                        {
                            LevelManager.Instance.SavePlayerHealth(true);
                            LevelManager.Instance.SaveOpponentHealth(true);
                        }
                        HandleAllianceNodeReward(bFromNodeSelectScreen);
                        GameManager.Instance.MySaveData.Save(true);
                    }
                }
            }
        }
        return true;
    }

    public void UpdateBattleGroupData()
    {
        for (int nodeIndex = 0; nodeIndex < EpisodeData[0].DifficultyData[CurrentDifficultyIndex].Nodes.Count; nodeIndex++)
        {
            if (EpisodeData[0].DifficultyData[CurrentDifficultyIndex].Nodes[nodeIndex].Status == eStatus.UNLOCKED)
            {
                UpdateBattleGroupDataForNode(nodeIndex, 0, EpisodeData[0].DifficultyData[CurrentDifficultyIndex].Nodes[nodeIndex].Status);
            }
        }
    }

    public string Pack()
    {

        if (_eventData.IsAllianceEventSet)
        {//Pack  battle group index, map index and event set index
            return string.Format("{0}{1}{2}{3}{4}{5}", m_battleGroupIndex, _stSep, CurrentDifficultyIndex, _stSep, ActiveEventSetIndex, _stSep);
        }
        string titleOffer = string.Empty;
        if (TitleOfferItem != null)
        {
            titleOffer = TitleOfferItem.Pack();
        }

        return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}", (int)Status, _stSep, CurrentEpisodeIndex, _stSep, CurrentDifficultyIndex, _stSep, CurrentNodeIndex, _stSep, PackEvents(), _stSep, titleOffer, _stSep);
    }

    public string PackAllEventSets()
    {
        string data = string.Empty;
        if (m_EventSetList != null && m_EventSetList.Count > 0)
        {
            foreach (EventSetData set in m_EventSetList)
            {
                Debug.LogError("Save set = " + set.SetIndex + " Status = " + set.Status + " set.Data = " + set.PackEventSet());
                data += set.PackEventSet() + _stSep;
            }
        }
        return data;
    }

    public void LoadEventSets(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] lData = data.Split(new string[] { _stSep }, StringSplitOptions.None);
            if (lData != null)
            {
                int i = 0;
                Debug.LogError(" dataStr.Length = " + lData.Length + " m_EventSetList.count = " + m_EventSetList.Count);
                m_EventSetList.Clear();

                if (lData.Length > i)
                {
                    for (; i < lData.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(lData[i]))
                        {
                            EventSetData set = new EventSetData(_eventData, 3, 24, 8, 0);
                            Debug.LogError(" Load set = " + i + " set.Data = " + lData[i]);
                            set.LoadEventSet(lData[i]);
                            m_EventSetList.Add(set);
                            set.UpdateStatus();
                        }
                    }
                }

                if (ActiveEventSet == null)
                {
                    ActiveEventSet = m_EventSetList[m_EventSetList.Count - 1];
                }

                if (ActiveEventSetIndex != ActiveEventSet.SetIndex || ((int)ActiveEventSet.Status >= (int)eEventSetStatus.COMPLETED))
                {
                    m_battleGroupIndex = -1;
                }
                //new event activation debug
                Debug.LogError(" m_ActiveEventSetIndex = " + ActiveEventSet.SetIndex
                             + " Status = " + ActiveEventSet.Status + " m_EventSetList count = " + m_EventSetList.Count + string.Empty);
            }
        }
    }

    public void UpdateActiveEventSet()
    {
        if ((int)ActiveEventSet.Status >= (int)eEventSetStatus.INITIALIZED && (int)ActiveEventSet.Status < (int)eEventSetStatus.EXPIRED)
        {
            ActiveEventSet.UpdateStatus();
            if (ActiveEventSet.Status == eEventSetStatus.EXPIRED)
            {
                m_battleGroupIndex = -1;
                _eventData.FightProgressionData.AcquireLockToSaveClanSaveDataDirect();
            }
        }
    }

    public void LoadEventSetData(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] lData = data.Split(new string[] { _stSep }, StringSplitOptions.None);
            if (lData != null)
            {
                int i = 0;

                if (lData.Length > i)
                {
                    m_battleGroupIndex = Convert.ToInt32(lData[i++]);
                }

                if (lData.Length > i)
                {
                    CurrentDifficultyIndex = Convert.ToInt32(lData[i++]);
                }

                if (lData.Length > i)
                {
                    ActiveEventSetIndex = Convert.ToInt32(lData[i++]);
                }
            }
        }
    }

    public override void Load(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] lData = data.Split(new string[] { _stSep }, StringSplitOptions.None);
            if (lData != null)
            {
                int i = 0;

                if (lData.Length > i)
                {
                    Status = (eStatus)Convert.ToInt32(lData[i++]);
                }

                if (lData.Length > i)
                {
                    CurrentEpisodeIndex = Convert.ToInt32(lData[i++]);
                }

                if (lData.Length > i)
                {
                    CurrentDifficultyIndex = Convert.ToInt32(lData[i++]);
                }

                if (lData.Length > i)
                {
                    CurrentNodeIndex = Convert.ToInt32(lData[i++]);
                }

                if ((int)Status >= (int)eStatus.UNLOCKED)
                {
                    if (lData.Length > i)
                    {
                        string[] eData = lData[i++].Split(new string[] { _seaSep }, StringSplitOptions.None);
                        if (eData != null)
                        {
                            for (int episodeIndex = 0; episodeIndex < EpisodeData.Count; episodeIndex++)
                            {
                                if (episodeIndex < eData.Length)
                                {
                                    if (!string.IsNullOrEmpty(eData[episodeIndex]))
                                    {
                                        EpisodeProgressionData episodeProgressionData = EpisodeData[episodeIndex];
                                        episodeProgressionData.Load(eData[episodeIndex], eGameMode.ALLIANCE_EVENT);
                                    }
                                }
                            }
                        }
                    }
                }

                if (lData.Length > i)
                {
                    if (!string.IsNullOrEmpty(lData[i]))
                    {
                        TitleOfferItem = new TitleMatchOfferItem();
                        TitleOfferItem.Load(lData[i]);
                    }
                    i++;
                }
            }
        }
    }

    public override void ResetProgression()
    {
        if (EpisodeData == null || EpisodeData.Count <= 0 || EpisodeData[0].DifficultyData == null
            || EpisodeData[CurrentEpisodeIndex].DifficultyData.Count <= 0 || CurrentDifficultyIndex < 0)
            return;

        DifficultyProgressionData difficultyData = EpisodeData[0].DifficultyData[CurrentDifficultyIndex];
        for (int i = 0; i < difficultyData.Nodes.Count; i++)
        {
            if (i == 0)
            {
                difficultyData.Nodes[i].Status = eStatus.ACTIVE;
            }
            else
            {
                difficultyData.Nodes[i].Status = eStatus.LOCKED;
            }
            difficultyData.ResetOpponentData();
        }

        if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.FightProgressionData != null)
            GameManager.Instance.CurrentAllianceEvent.FightProgressionData.ResetProgress();

        CurrentNodeIndex = 0;
        CurrentDifficultyIndex = -1;
        m_battleGroupIndex = -1;
        CurrentScore = 0;

        if (GameManager.Instance.CurrentAllianceEvent != null)
            GameManager.Instance.CurrentAllianceEvent.SaveProgress();
    }

    public void RefreshActiveEventNodes()
    {
        if (BriviTecMultiplayer.Instance.CurrentPlayer != null &&
            BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan &&
            ActiveEventSet != null && (int)ActiveEventSet.Status >= (int)eEventSetStatus.INITIALIZED && (int)ActiveEventSet.Status < (int)eEventSetStatus.EXPIRED)
        {
            foreach (var i in ActiveEventSet.m_BattleGroupList)
            {
                i.RefreshNodes();
            }
        }
    }

    void OnUpdateExistingEventsDataSuccessEvent(Dictionary<string, string> existingEventsData, string tag)
    {
        if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.league.id == tag)
        {
#if MULTIPLAYER_ENABLE
            BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent -= OnUpdateExistingEventsDataSuccessEvent;
            BriviTecMultiplayer.OnUpdateExistingEventsDataFailureEvent -= OnUpdateExistingEventsDataFailureEvent;
#endif

            HandleAllianceNodeReward(false);
            GameManager.Instance.MySaveData.Save(false);
        }
    }

    void OnUpdateExistingEventsDataFailureEvent(int errorCode, string errMsg, string tag)
    {
        if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.league.id == tag)
        {
#if MULTIPLAYER_ENABLE
            BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent -= OnUpdateExistingEventsDataSuccessEvent;
            BriviTecMultiplayer.OnUpdateExistingEventsDataFailureEvent -= OnUpdateExistingEventsDataFailureEvent;
#endif
        }
    }
}
