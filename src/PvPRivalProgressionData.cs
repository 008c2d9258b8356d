/*
 * Keeps one player's Rivals mode run: the opponent, a path of fight nodes built from that
 * opponent's defense team, how far the player has got along it, and the coins the player's own
 * defense squad earns. Pack and Load turn this state into one delimited string and back, with
 * fields in a fixed order. GenerateBasedOnDefenseList builds the episode from OpponentData, and
 * UnlockNextNode then walks it node by node, paying rewards and reporting the session when the
 * last node is beaten. Static coin events drive the squad income handlers, and several methods go
 * through GameManager.Instance.ProgressionData.PvPRivalData rather than this instance. PvPSeasons
 * packs and loads a season's league and leaderboard standing the same way.
 */
using System;
using System.Collections.Generic;
using BriviTec;
using UnityEngine;

/// <summary>
/// One instance holds the whole Rivals state. The constructor adds handlers to two static events,
/// so every instance created stays subscribed to them.
/// </summary>
public class PvPRivalProgressionData
    {
        /// <summary>
        /// Progress of the generated episode. Only difficulty slot 0 is read or written by the node
        /// methods below.
        /// </summary>
        EpisodeProgressionData  m_episodeProgressionData 	= null;
        /// <summary>
        /// Episode layout built by GenerateBasedOnDefenseList, or rebuilt by Load. Its difficulty 0
        /// nodes line up index for index with the progression nodes.
        /// </summary>
        EpisodeData 			m_episodeData               = null;
		/// <summary>
		/// Index of the node the player is on. UnlockNextNode advances it and sets it back to 0
		/// once the last node is done.
		/// </summary>
		int 					m_currentNodeIndex       	= 0;
		bool 					m_bPvpRivalSessionOn 	    = false;
		PvPOpponentUserData 	m_opponentData            	= null;
		/// <summary>
		/// Created in the constructor and never replaced, so Load and Pack can use it without a
		/// null check on the load path.
		/// </summary>
		SquadIncome				_squadIncome				= null;
		string					userName;
		int						totalInomeEarnedThroughDefense;
        public bool IsRevengeSessionOn{ get; set; }
		private string m_activeSessionId;
		private string m_profilePicData;

        /// <summary>
        /// Field separator for Pack and Load. Load splits on every occurrence, so no packed field,
        /// including the nested packs and the user name, may contain it.
        /// </summary>
        private const string _sep = "a;";

        public PvPRivalProgressionData()
        {
            m_episodeData = null;
            m_episodeProgressionData = null;
            m_opponentData = null;
            m_currentNodeIndex = 0;
            m_bPvpRivalSessionOn = false;
			UserName = string.Empty;
			// Handlers are added here and never removed in this class, so each constructed
			// instance keeps reacting to coin and claim events.
			_squadIncome = new SquadIncome("pvpSquadData");
			CoinGeneration.OnCoinsGenerated += OnCoinsGenerated;
			SquadIncome.OnClaimReached += OnClaimReached;
			totalInomeEarnedThroughDefense = 0;
			m_activeSessionId = string.Empty;
		}

        public EpisodeProgressionData EpisodeProgressionData
        {
            get     { return m_episodeProgressionData;  }
            set     { m_episodeProgressionData = value; }
        }

        public EpisodeData EpisodeData
        {
            get     { return m_episodeData; }
            set     { m_episodeData = value;}
        }

        public int CurrentNodeIndex
        {
            get     { return m_currentNodeIndex;  }
            set     { m_currentNodeIndex = value; }
        }

        public bool IsPvPRivalSessionOn
        {
            get     { return m_bPvpRivalSessionOn;}
            set     { m_bPvpRivalSessionOn = value;}
        }

        public PvPOpponentUserData OpponentData
        {
            get { return m_opponentData; }
            set { m_opponentData = value; }
        }

		public SquadIncome SquadIncomeObj
		{
			get { return _squadIncome; }
		}

		public int IncomeEarnedThroughDefense
		{
			get { return totalInomeEarnedThroughDefense; }
			set { totalInomeEarnedThroughDefense = value; }
		}

		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		public string ActiveSessionID
		{
			get { return m_activeSessionId; }
			set { m_activeSessionId = value; }
		}

		public string ProfilePicData
		{
			get { return m_profilePicData; }
			set { m_profilePicData = value; }
		}

        /// <summary>
        /// Pack this instance to save.
        /// </summary>
        public string Pack()
        {
            string episodeInfoPacked = string.Empty;
            if (m_episodeData != null)
            {
                episodeInfoPacked += m_episodeData.Pack();
            }

            string episodeProgPacked = string.Empty;
            if (m_episodeProgressionData != null)
            {
                episodeProgPacked += m_episodeProgressionData.Pack(index: 0, currentMode: eGameMode.PVP_RIVAL);
            }

            string opponentDataPacked = string.Empty;
			if (OpponentData != null)
            {
                opponentDataPacked += OpponentData.Pack();
            }

			string squadIncomePacked = string.Empty;
			if (_squadIncome != null)
			{
				squadIncomePacked += _squadIncome.Pack();
			}

			string activeSessionID_packed = string.Empty;
            if (!string.IsNullOrEmpty(m_activeSessionId))
            {
				activeSessionID_packed = m_activeSessionId;
			}

			// Nine fields, each followed by the separator, so the result always ends with one.
			// Null parts become empty fields, which keeps positions fixed for Load. The bool is
			// written by string.Format as its ToString text.
			return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}{15}{16}{17}",
            m_bPvpRivalSessionOn            ,_sep,
            CurrentNodeIndex                ,_sep,
            episodeInfoPacked               ,_sep,
            episodeProgPacked               ,_sep,
            opponentDataPacked              ,_sep,
            squadIncomePacked               ,_sep,
			userName						,_sep,
			totalInomeEarnedThroughDefense  ,_sep,
            activeSessionID_packed          ,_sep
            );
        }

        /// <summary>
        /// Load the specified data.
        /// </summary>
        public void Load(string data)
        {
            // A null or empty string leaves every field as it is. Each field is read only when the
            // split has that many parts, so an older, shorter string still loads its leading
            // fields.
            if (!string.IsNullOrEmpty(data))
            {
                string[] split = data.Split(new string[] { _sep }, System.StringSplitOptions.None);
                if (split != null)
                {
                    int split_index = 0;

                    if (split.Length>split_index)
                    {
                        // The first two fields move the index only when present. Later fields move
                        // it even when empty, because an empty field still takes its slot.
                        IsPvPRivalSessionOn = Utility.ParseStrToBool(split[split_index++], false);
                    }
                    if (split.Length>split_index)
                    {
                        CurrentNodeIndex = Utility.ParseStrToInt(split[split_index++], 0);
                    }
                    // Empty parts are skipped rather than assigned, so a field packed as empty
                    // keeps its current value instead of being cleared.
                    if (split.Length > split_index && !string.IsNullOrEmpty(split[split_index]))
                    {
                        m_episodeData = new EpisodeData();
                        m_episodeData.Load(split[split_index]);
                    }
                    split_index++;

                    // Episode data is loaded before progression, because InitFromSO shapes the
                    // progression from m_episodeData, which is null if that field was empty.
                    if (split.Length > split_index && !string.IsNullOrEmpty(split[split_index]))
                    {
                        m_episodeProgressionData = new EpisodeProgressionData();
                        m_episodeProgressionData.InitFromSO(m_episodeData, eGameMode.PVP_EVENT);
                        m_episodeProgressionData.Load(data: split[split_index], currentMode: eGameMode.PVP_EVENT);
                    }
                    split_index++;

                    if (split.Length > split_index && !string.IsNullOrEmpty(split[split_index]))
                    {
                        OpponentData = new PvPOpponentUserData();
                        OpponentData.LoadSaveData(data: split[split_index]);
                    }
                    split_index++;

                    if (split.Length > split_index && !string.IsNullOrEmpty(split[split_index]))
                    {
						// The existing SquadIncome object is loaded into rather than replaced, so
						// outside references to SquadIncomeObj stay valid.
						_squadIncome.Load(split[split_index]);
					}
					split_index++;

					if (split.Length > split_index && !string.IsNullOrEmpty(split[split_index]))
					{
						UserName = split[split_index];
					}
					split_index++;

					if (split.Length > split_index && !string.IsNullOrEmpty(split[split_index]))
					{
						totalInomeEarnedThroughDefense = Utility.ParseStrToInt(split[split_index], 0);
					}
					split_index++;

					if (split.Length > split_index && !string.IsNullOrEmpty(split[split_index]))
                    {
						m_activeSessionId = split[split_index];
					}
				}
			}
        }
        
        //PvP Rival Data Handling 
        public void GenerateBasedOnDefenseList()
        {
            EpisodeNode  node                = null;
            NodeFight fight 				 = null;

            // Needs OpponentData to be set. All three difficulty node lists are created, but only
            // difficulty 0 is filled.
            EpisodeData = ScriptableObject.CreateInstance<EpisodeData>();
            EpisodeData.m_difficulty[0].Nodes = new List<EpisodeNode>();
            EpisodeData.m_difficulty[1].Nodes = new List<EpisodeNode>();
            EpisodeData.m_difficulty[2].Nodes = new List<EpisodeNode>();
            EpisodeData.m_traversalCost = GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.NodeTraversalCost;

            EpisodeData.m_difficulty[0].Nodes.Clear();
            // Reward list 1 becomes the reward for clearing the whole episode (difficulty 0).
            // Reward list 0 is used again below for each separate fight.
            List<RewardItem> currentBattleRewards = 
                Utility.GenerateValidRewardList(GameManager.Instance.MyWareHouse.MyPvP_RivalsRewardData.m_ListOfRewardList[1].GetRewardItemList());
            foreach (RewardItem rewardItem in currentBattleRewards)
                EpisodeData.m_difficulty[0].m_difficultyReward.AddRewardToList(rewardItem);
            EpisodeData.m_difficulty[0].m_difficultyReward.ApplyVarianceToCashRewards();
     

            // One FIGHT_REWARD node per defense team entry, each a 1v1 fight. With three
            // defenders, nodes 0, 1 and 2 face SetFightType(0..2, 0)'s first opponent in turn.
            for (var j = 0; j < OpponentData.DefenseTeamList.Count; j++)
            {
                node = new EpisodeNode();
                node.m_nodeType = eNodeType.FIGHT_REWARD;
                
                fight                   = new NodeFight();
                fight.m_fightType       = eFightType.FIGHT_1v1;
                fight.SetFightType(j, 0);
                fight.m_opponentList.Add(fight.GetSelectedFight().OpponentList[0]);
                
                node.m_nodeFightList.Clear();
                // A fresh valid reward list is drawn for every node, and cash variance is applied
                // per fight, so node rewards can differ from each other.
                currentBattleRewards.Clear();
                currentBattleRewards = 
                    Utility.GenerateValidRewardList(GameManager.Instance.MyWareHouse.MyPvP_RivalsRewardData.m_ListOfRewardList[0].GetRewardItemList());
                foreach (RewardItem rewardItem in currentBattleRewards)
                    fight.m_reward.AddRewardToList(rewardItem);
                fight.m_reward.ApplyVarianceToCashRewards();

                node.m_nodeFightList.Add(fight);
                EpisodeData.m_difficulty[0].Nodes.Add(node);
            }

            EpisodeData.m_difficulty[0].m_targetRating = EpisodeData.m_difficulty[0].GetTargetRating(eDifficulty.EASY);
           
            // The previous progression is packed before it is replaced. The pack is then loaded
            // into the new object after InitFromSO has shaped it from the new episode. With no
            // previous progression an empty string is loaded.
            string episodeProgressionPack = string.Empty;
            if (EpisodeProgressionData != null)
                episodeProgressionPack = EpisodeProgressionData.Pack(index: 0, currentMode: eGameMode.PVP_RIVAL);

            EpisodeProgressionData = new EpisodeProgressionData();
            EpisodeProgressionData.Index = 0;
            EpisodeProgressionData.Status = eStatus.ACTIVE;
            EpisodeProgressionData.InitFromSO(EpisodeData, eGameMode.PVP_EVENT);
            EpisodeProgressionData.Load(episodeProgressionPack, currentMode: eGameMode.PVP_EVENT);
            Debug.Log("RivalOpponent Defense Team Count" + OpponentData.DefenseTeamList.Count);
        }

        public eStatus GetNodeStatus(int a_nodeIndex)
        {
            // No bounds check, unlike GetNodePlayable and GetNodeActive: the index must be valid
            // for difficulty 0's nodes.
            return m_episodeProgressionData.DifficultyData[0].Nodes[a_nodeIndex].Status;
        }

        public bool GetNodePlayable(int a_nodeIndex)
        {
            if (m_episodeProgressionData.DifficultyData[0].Nodes.Count > a_nodeIndex)
            {
                eStatus status = m_episodeProgressionData.DifficultyData[0].Nodes[a_nodeIndex].Status;
                // This relies on the enum order: a node counts as playable from UNLOCKED up to
                // ACTIVE, inclusive. An index past the end returns false instead of throwing.
                return (status >= eStatus.UNLOCKED && status <= eStatus.ACTIVE);
            }
            return false;
        }

        public bool SetNodeActive(int a_nodeIndex)
        {
            // Always returns true. The index must be in range, because nothing here checks it.
            m_episodeProgressionData.DifficultyData[0].Nodes[a_nodeIndex].Status = eStatus.ACTIVE;
            return true;
        }

        public bool GetNodeActive(int a_nodeIndex)
        {
            if (m_episodeProgressionData.DifficultyData[0].Nodes.Count > a_nodeIndex)
            {
                return m_episodeProgressionData.DifficultyData[0].Nodes[a_nodeIndex].Status == eStatus.ACTIVE;
            }
            return false;
        }

        /// <summary>
        /// Order matters: the current node is marked completed and its fight reward paid before the
        /// index moves. Example with 3 nodes: index 1 moves to 2, node 2 is set UNLOCKED and the
        /// method returns false. Index 2 moves to 3, which is not below the count, so it goes back
        /// to 0, the win branch runs and the method returns true.
        /// </summary>
        public bool UnlockNextNode()
        {
            List<EpisodeNode> pvpRivalsModeNodesList = EpisodeData.m_difficulty[0].Nodes;
            EpisodeNode currNode = pvpRivalsModeNodesList[m_currentNodeIndex];

            HandleCurrentActiveNodes();

            HandleNodeReward();
            
            m_currentNodeIndex++;
            if (pvpRivalsModeNodesList.Count <= m_currentNodeIndex)
            {
                m_currentNodeIndex = 0;
                // A completed run counts as a win. It adds respect points from
                // CalculatePvPRivalRewardPoints, still using the current opponent, and reports the
                // session as a Win before the session flag and ID are cleared.
                GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.WinCount_Rivals += 1;
                GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.IncrementWinStreak_Rival();
                var rewardPoints = CalculatePvPRivalRewardPoints();

				GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_Rivals += rewardPoints;
                GameManager.Instance.ProgressionData.PvPProgressionData.UpdateSeasonsEvent(rewardPoints, "Rivals", false);

                SendSessionData(BriviTecMultiplayer.RG_Result_Type.Win, rewardPoints);
            
            
                IsPvPRivalSessionOn = false;
				ActiveSessionID = String.Empty;

                HandleEpisodeReward();
                GameManager.Instance.MyPlayerData.SetPvpCooldowns();
                GameManager.Instance.MyPlayerData.CurrentTeam.ResetAllPlayerSelections();
                // Progress counts for 0.0001 per respect point, so 70 points give 0.007.
                GameManager.Instance.UpdateProgression(eItemCategory.MAX, 0, 0.0001f * rewardPoints);

                Debug.LogError("PvP Rival Mode : All Opponents Defeated!");
            }
            else
            {
                Debug.Log("Next Node Unlocked: " + m_currentNodeIndex);
                m_episodeProgressionData.DifficultyData[0].Nodes[m_currentNodeIndex].Status = eStatus.UNLOCKED;
            }

            return (m_currentNodeIndex == 0);
        }

        private void HandleCurrentActiveNodes()
        {
            // Also sets PanelMenuVersus.ModeProgress, a static flag that other code reads.
            m_episodeProgressionData.DifficultyData[0].Nodes[m_currentNodeIndex].Status = eStatus.COMPLETED;
            PanelMenuVersus.ModeProgress = true;
        }

        public void HandleNodeReward()
        {
            // The reward comes from GameManager's current episode node and fight index, not from
            // m_currentNodeIndex. The two must point at the same fight when this runs.
            NodeFight fight = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex];
            if (fight.m_reward.ItemList != null && fight.m_reward.ItemList.Count > 0)
                RewardAnalyser.ProcessRewardList(fight.m_reward.ItemList,
                    1f, "REWARD_PVP");
        }

        public void HandleEpisodeReward()
        {
            // The difficulty 0 reward is filtered through GenerateValidRewardList, paid at
            // multiplier 1, and the same filtered list is cached for the player panel.
            Reward episodeReward = EpisodeData.m_difficulty[0].m_difficultyReward;
            List<RewardItem> rewards = Utility.GenerateValidRewardList(episodeReward.ItemList);
            RewardAnalyser.ProcessRewardList(rewards,
                1f, "REWARD_PVP");
            PanelMenuPlayer.CacheEarnedRewards(rewards);
        }

        public bool HandlePvpRivalsProgression()
        {
            Debug.Log("GameManager.Instance.CurrentFightIndex =" + GameManager.Instance.CurrentFightIndex);
            // Goes through the global PvPRivalData rather than this instance, so it only acts on
            // this object when this object is that global one.
            return GameManager.Instance.ProgressionData.PvPRivalData.UnlockNextNode();
        }
        
        public int CalculatePvPRivalRewardPoints()
        {
            // Player average is total team rating divided by the number of non-empty slots. The
            // opponent average below is the mean m_rating over the defense team.
            float playerTeamRating = GameManager.Instance.MyPlayerData.CurrentTeam.GetTotalRating(true) /
                                     GameManager.Instance.MyPlayerData.CurrentTeam.GetNonEmptySlotCount();
            float opponentTeamRating = 0.0f;
            foreach (CharacterDataSummary opponentCharacterDataSummary in GameManager.Instance.ProgressionData
                .PvPRivalData.OpponentData.DefenseTeamList)
            {
                opponentTeamRating += (float) opponentCharacterDataSummary.m_rating;
            }

            opponentTeamRating /= GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.DefenseTeamList.Count;

            float maxRating = GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.MaxRating;
            float minRating = GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.MinRating;
            float diffRating = opponentTeamRating - playerTeamRating;
            // InverseLerp clamps to 0..1, so a stronger opponent gives more points, up to
            // PointsMax. For example, with MinRating -100, MaxRating 100 and a rating difference
            // of 0, alpha is 0.5. With PointsMin 10 and PointsMax 30 that gives 20, plus
            // BaseRespectPoints 50, for 70.
            float totInterValAlpha = Mathf.InverseLerp(minRating, maxRating, diffRating);
            float nSpecificValueBetAB =
                Mathf.Lerp(GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.PointsMin,
                    GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.PointsMax, totInterValAlpha);
            int basePoints = GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.BaseRespectPoints;
            int pointsAwarded = basePoints + Mathf.FloorToInt(nSpecificValueBetAB);
            return pointsAwarded;
        }
        
        public int CalculatePvPRivalsShardsRewardPoints()
        {
            // Compares the player's tag-team slot 0 with the first opponent of the first fight in
            // the current node of GameManager.CurrentEpisode.
            return CalculatePvPRivalsShardsRewardPoints(
                GameManager.Instance.MyTagManager.PlayerTagTeam.GetPlayerDetails(0),
                GameManager.Instance.CurrentEpisode.m_difficulty[0].Nodes[CurrentNodeIndex].m_nodeFightList[0]
                    .m_opponentList[0].m_characterDetails);
        }

        /// <summary>
        /// Same clamped interpolation as the respect points, but on each character's class-bonus
        /// rating, using the shard range and BaseShards. The fractional part is dropped by
        /// FloorToInt.
        /// </summary>
        public int CalculatePvPRivalsShardsRewardPoints(CharacterDetails player, CharacterDetails opp)
        {
            float playerTeamRating = (float) player.m_CharRatingClassBonus;
            float opponentTeamRating = (float) opp.m_CharRatingClassBonus;

            float maxRating = GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.MaxRating;
            float minRating = GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.MinRating;
            float diffRating = opponentTeamRating - playerTeamRating;
            float totInterValAlpha = Mathf.InverseLerp(minRating, maxRating, diffRating);
            float nSpecificValueBetAB =
                Mathf.Lerp(GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.ShardsMin,
                    GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.ShardsMax, totInterValAlpha);
            int basePoints = GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.BaseShards;
            int pointsAwarded = basePoints + Mathf.FloorToInt(nSpecificValueBetAB);

            return pointsAwarded;
        }
        
		/// <summary>
		/// Does nothing when there is no current multiplayer session. Result types other than Win
		/// and Loss skip both cases but still get the shared fields below.
		/// </summary>
		public void SendSessionData(BriviTecMultiplayer.RG_Result_Type rersultType = BriviTecMultiplayer.RG_Result_Type.Loss,int respectPoints = 0)
		{
			string gameMode = "pvpsession";
			RG_Session session = BriviTecMultiplayer.Instance.CurrentSession;
			if (session != null)
			{
				Dictionary<string,string>  scoreDictionary = new Dictionary<string, string>();
				session.bRevengeLooping = true;
				switch(rersultType)
				{
				case BriviTecMultiplayer.RG_Result_Type.Win:
					// On a win, only the player's score carries the respect points. The opponent's
					// profile picture and the player's best character as "ID|Rarity" go along as
					// custom data.
					session.from_score = respectPoints;
					session.to_score = 0;
					session.toCustomData = ProfilePicData;
					session.fromCustomData = 
						GameManager.Instance.MyPlayerData.BestCharacter.ID + "|" + GameManager.Instance.MyPlayerData.BestCharacter.Rarity;
					break;

				case BriviTecMultiplayer.RG_Result_Type.Loss:
					session.from_score = 0;
					session.to_score = 0;

                    // A loss credits the opponent's x8 profile score with one, the same score
                    // GetSquadDefenseWins reads.
                    scoreDictionary.Add("x8","+1");
                    BriviTecMultiplayer.Instance.UpdateProfileScores(OpponentData.UserName, scoreDictionary);
                    Debug.Log("Opponent Defense Wins");
                    break;
				}
				if (session!=null)
				{

					// Opponent level is sent as 0 when the opponent has no user profile loaded.
					int levelOFOpp = 0;
                    if (OpponentData.User != null)
                    {
                        levelOFOpp = OpponentData.User.profileScores.level;
                    }

                    session.result = rersultType;
					session.gameType = eVersusMode.RIVALS.ToString();
					session.fromProfileScores.level = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
					session.toProfileScores.level = levelOFOpp;

					// The temp-session flag is cleared only when PBTempSessionEnabled is 1.
					// Otherwise it is left as the session already had it.
					if (GameManager.Instance.PBTempSessionEnabled == 1)
						session.bTempSession = false;

				BriviTecMultiplayer.Instance.SendSession(session, gameMode); 
                }
            }
        }
        public void SetOpponentHealthAfterFight(int opIndex, float a_health)
        {
            // Writes into the current node's first fight. The float is truncated toward zero by
            // the cast, so 37.9 is stored as 37.
            m_episodeProgressionData.DifficultyData[0].Nodes[m_currentNodeIndex].FightData[0].OpponentData[opIndex]
                .m_health = (int)a_health;
        }

        public int GetOpponentHealth(int nodeIndex, int fightIndex, int opIndex)
        {
            return m_episodeProgressionData.DifficultyData[0].Nodes[nodeIndex].FightData[fightIndex].OpponentData[opIndex].m_health;
        }
		/// <summary>
		/// Ignores an empty tag. The tag is also the key the packed state is saved under.
		/// </summary>
		void OnCoinsGenerated(string tag)
		{
			if (!string.IsNullOrEmpty(tag))
			{
				SquadIncome squadIncomeObj = GameManager.Instance.ProgressionData.PvPRivalData.SquadIncomeObj;
				double totalCoins = GetSquadCoins();

				// The next collection time chains from the last one when there was one: a
				// CollectedTimeStamp of 1000 with a rate of 60 gives 1060. Otherwise it counts
				// from now, giving now + 60.
				var collectedTimeStamp = squadIncomeObj.coinGeneration.CollectedTimeStamp > 0
					? squadIncomeObj.coinGeneration.CollectedTimeStamp +
					  GameVariables.Instance.VersusSquad.CoinGenerationRateSec as long?
					: GameManager.TimeInSeconds + GameVariables.Instance.VersusSquad.CoinGenerationRateSec;

				// Coin generation restarts with the amount recomputed from the current defense
				// squad, so squad changes take effect from this point.
				squadIncomeObj.coinGeneration.Intiate(collectedTimeStamp.Value, totalCoins,
					GameVariables.Instance.VersusSquad.CoinGenerationRateSec, squadIncomeObj.expiryTimeStamp);

				AsyncGameManager.GetInstance.asyncSavedata.UpdatePlayerGameData(tag, Pack());

				// A reminder is scheduled for the seconds left until income expiry. A value of
				// zero still schedules one, and a negative value (expiry already past) schedules
				// none.
				long tiemDiffForNotification = squadIncomeObj.expiryTimeStamp - GameManager.TimeInSeconds;

				if (GameManager.Instance != null && GameManager.Instance.LpnManager != null && tiemDiffForNotification > -1)
				{
					GameManager.Instance.LpnManager.SetNotification(LocalPushNotificationManager.LP_TYPE.RIVAL_REWARD_READY, tiemDiffForNotification, I2.Loc.ScriptLocalization.Get("k_LOCAL_PUSH_RIVAL_REWARD_TITLE"), I2.Loc.ScriptLocalization.Get("k_LOCAL_PUSH_RIVAL_REWARD"));
				}
			}
		}

		void OnClaimReached(string tag)
		{
			if (!string.IsNullOrEmpty(tag))
			{
				
			}
		}

		/// <summary>
		/// Sums coins over unlocked slots that hold a character. Each character's stats are first
		/// refreshed for its rank and level so CharRating is current.
		/// </summary>
		public double GetSquadCoins()
		{
			double totalcoins = 0;
			foreach (CharacterSlot slot in GameManager.Instance.MyPlayerData.RivalDefenseTeam.CharacterSlots)
			{
				if (!slot.IsUnlocked()) continue;
				CharacterDetails charDetails = slot.GetCharacter();

				if (charDetails != null)
				{
					charDetails.InitCharacterDetailsForRankAndLevel((int)charDetails.CurrentRank, (int)charDetails.CurrentLevel);
					if (charDetails.CharacterRarity == eRarity.STAR_1)
					{
						// Each rarity maps its rating range onto its coin range, with clamping.
						// For example, rating 200 in a 100–300 range gives 0.5, and a 10–20 coin
						// range then gives 15. A rarity outside the five cases adds nothing.
						float norMalized1StarRatingValue = Mathf.InverseLerp(
							GameVariables.Instance.VersusSquad.RatingMin1Star,
							GameVariables.Instance.VersusSquad.RatingMax1Star, charDetails.CharRating);
						totalcoins += Mathf.Lerp(GameVariables.Instance.VersusSquad.CoinMin1Star, GameVariables.Instance.VersusSquad.CoinMax1Star, norMalized1StarRatingValue);
					}
					else if (charDetails.CharacterRarity == eRarity.STAR_2)
					{
						float norMalized2StarRatingValue = Mathf.InverseLerp(
							GameVariables.Instance.VersusSquad.RatingMin2Star,
							GameVariables.Instance.VersusSquad.RatingMax2Star, charDetails.CharRating);
						totalcoins += Mathf.Lerp(GameVariables.Instance.VersusSquad.CoinMin2Star, GameVariables.Instance.VersusSquad.CoinMax2Star, norMalized2StarRatingValue);
					}
					else if (charDetails.CharacterRarity == eRarity.STAR_3)
					{
						float norMalized3StarRatingValue = Mathf.InverseLerp(
							GameVariables.Instance.VersusSquad.RatingMin3Star,
							GameVariables.Instance.VersusSquad.RatingMax3Star, charDetails.CharRating);
						totalcoins += Mathf.Lerp(GameVariables.Instance.VersusSquad.CoinMin3Star, GameVariables.Instance.VersusSquad.CoinMax3Star, norMalized3StarRatingValue);
					}
					else if (charDetails.CharacterRarity == eRarity.STAR_4)
					{
						float norMalized4StarRatingValue = Mathf.InverseLerp(
							GameVariables.Instance.VersusSquad.RatingMin4Star,
							GameVariables.Instance.VersusSquad.RatingMax4Star, charDetails.CharRating);
						totalcoins += Mathf.Lerp(GameVariables.Instance.VersusSquad.CoinMin4Star, GameVariables.Instance.VersusSquad.CoinMax4Star, norMalized4StarRatingValue);
					}
					else if (charDetails.CharacterRarity == eRarity.HERO)
					{
						float normalizedHeroRatingValue = Mathf.InverseLerp(
							GameVariables.Instance.VersusSquad.RatingMinHero,
							GameVariables.Instance.VersusSquad.RatingMaxHero, charDetails.CharRating);
						totalcoins += Mathf.Lerp(GameVariables.Instance.VersusSquad.CoinMinHero, GameVariables.Instance.VersusSquad.CoinMaxHero, normalizedHeroRatingValue);
					}
					else
					{
						Debug.Log("THIS CHARACTER DOES NOT HAVE A DEFINED RARITY: " + charDetails.m_name);
					}
				}
			}
			return totalcoins;

		}

		public bool IntiateSquadIncome()
		{
			double totalCoins = GetSquadCoins();
			SquadIncome squadIncomeObj = GameManager.Instance.ProgressionData.PvPRivalData.SquadIncomeObj;
			// Income starts only when the squad yields coins. Otherwise the income object is
			// cleared and false is returned, so an empty defense squad earns nothing.
			if (totalCoins > 0)
			{
				// The claim is due ClaimCoinsTimeSec from now. The coin generation rate is passed
				// for both interval parameters.
				squadIncomeObj.Intiate(GameManager.TimeInSeconds + GameVariables.Instance.VersusSquad.ClaimCoinsTimeSec,
									GameVariables.Instance.VersusSquad.CoinGenerationRateSec, GameVariables.Instance.VersusSquad.CoinGenerationRateSec, totalCoins);

				long tiemDiffForNotification = GameVariables.Instance.VersusSquad.ClaimCoinsTimeSec;

				if (GameManager.Instance != null && GameManager.Instance.LpnManager != null && tiemDiffForNotification > -1)
				{
					GameManager.Instance.LpnManager.SetNotification(LocalPushNotificationManager.LP_TYPE.RIVAL_REWARD_READY, tiemDiffForNotification, I2.Loc.ScriptLocalization.Get("k_LOCAL_PUSH_RIVAL_REWARD_TITLE"), I2.Loc.ScriptLocalization.Get("k_LOCAL_PUSH_RIVAL_REWARD"));
				}
				return true;
			}
			else
			{
				squadIncomeObj.Clear();
				return false;
			}
		}

		public int GetSquadCoinsAll(bool bPlayer)
		{
			// Reads the x4 profile score of the current player or the opponent. For the opponent,
			// OpponentData.User must be loaded. The value is cast to int.
			int playerScore;
			if(bPlayer)
				playerScore = (int)BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x4;
			else
				playerScore = (int)OpponentData.User.profileScores.x4;
			return playerScore;
		}
		public int GetSquadDefenseWins(bool bPlayer)
		{
			// Reads x8, the score the Loss branch of SendSessionData credits to the opponent.
			int playerScore;
			if(bPlayer)
				playerScore = (int)BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x8;
			else
				playerScore = (int)OpponentData.User.profileScores.x8;
			return playerScore;
		}
		public int GetActiveWins(bool bPlayer)
		{
			// Reads x7 in the same way as x4 and x8 above.
			int playerScore;
			if(bPlayer)
				playerScore = (int)BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x7;
			else
				playerScore = (int)OpponentData.User.profileScores.x7;
			return playerScore;
        }
    }

	/// <summary>
	/// Holds one season's league and leaderboard IDs with the player's score and rank.
	/// activeSeasons is not packed, so it does not survive Pack and Load.
	/// </summary>
	public class PvPSeasons
    {
        /// <summary>
        /// A separate separator from the one the rival data uses. leagueID and leaderBoardID must
        /// not contain it.
        /// </summary>
        private const string _sep = "62;";
        public string leagueID;
        public string leaderBoardID;
        public long score;
        public long rank;
		public EventData activeSeasons;
        public PvPSeasons()
        {
        }


        /// <summary>
        /// Pack this instance to save.
        /// </summary>
        public string Pack()
        {

            // Four fields, each followed by the separator, so Split in Load yields a fifth, empty
            // part that is ignored.
            return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}",
            leagueID                    , _sep,
            leaderBoardID               , _sep,
            score                       , _sep,
            rank                        , _sep
            );
        }

        /// <summary>
        /// Load the specified data.
        /// </summary>
        public void Load(string data)
        {
            // Unlike the rival Load, empty parts are assigned here: an empty league ID overwrites
            // the old one. An empty or bad number is parsed with a default of 0.
            if (!string.IsNullOrEmpty(data))
            {
                string[] split = data.Split(new string[] { _sep }, System.StringSplitOptions.None);
                if (split != null)
                {
                    int split_index = 0;

                    if (split.Length > split_index)
                    {
                        leagueID = split[split_index++];
                    }
                    if (split.Length > split_index)
                    {
                        leaderBoardID = split[split_index++];
                    }
                    if (split.Length > split_index)
                    {
                        score = Utility.ParseStrToInt64(split[split_index++], 0);
                    }
                    if (split.Length > split_index)
                    {
                        rank = Utility.ParseStrToInt64(split[split_index++], 0);
                    }
                }
            }
        }
    }
