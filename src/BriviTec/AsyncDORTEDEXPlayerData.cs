/*
 * Keeps one scene-wide instance that connects local game events to the multiplayer backend. Start
 * subscribes to currency, trophy, wallet, profile and login events, and OnDestroy removes the same
 * handlers. On login it loads the wallet and profile scores for returning profiles. It then
 * rebuilds playerStats from the user's JSON custom data and asks the server to lift the stored
 * rank to a minimum when it is lower. Local soft and hard currency changes go out as debit or
 * credit requests for the absolute change. A static parser turns custom-data JSON into
 * DORTEDEXPlayerStats for this player or for any other user.
 */
using UnityEngine;
using System.Collections.Generic;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
namespace BriviTec
{
    public class AsyncDORTEDEXPlayerData : MonoBehaviour
    {
        /// <summary>
        /// Quantity returned by OneTimeDonationQuantity.
        /// </summary>
        public const int oneTimedonate = 1;
        /// <summary>
        /// Key used for soft currency. It is read into the gold local in LoadWallet, sent by
        /// UpdateGold, and parsed into countCash from custom data.
        /// </summary>
        public const string CASH = "currency_1";
        /// <summary>
        /// Key used for hard currency. It is read into the gem local in LoadWallet, sent by
        /// UpdateGems, and parsed into countGold from custom data.
        /// </summary>
        public const string GOLD = "currency_2";
        /// <summary>
        /// Rebuilt by FetchPlayerCustomData. ClearPlayerClanData replaces it with a default object
        /// when custom data is empty or not a JSON object.
        /// </summary>
        public DORTEDEXPlayerStats playerStats;
        /// <summary>
        /// Set by the first instance to run Awake. Later copies destroy their whole GameObject.
        /// </summary>
        public static AsyncDORTEDEXPlayerData instance;
        public bool islogined = false;
        void Awake()
        {
            if (instance == null)
                instance = this;
            else
                Destroy(this.gameObject);
        }
        /// <summary>
        /// Every subscription here has a matching removal in OnDestroy. If a handler is added here
        /// without being removed there, the static events keep referencing this component after it
        /// is destroyed.
        /// </summary>
        void Start()
        {
            UIManager.OnSoftCurrencyChangeEvent += UpdateGold;
            UIManager.OnHardCurrencyChangeEvent += UpdateGems;
            UIManager.OnTrophiesChangeEvent += UpdateTrophies;
            BriviTecMultiplayer.OnGetWalletSuccessEvent += OnGetWalletSuccess;
            BriviTecMultiplayer.OnGetWalletFailureEvent += OnGetWalletFailure;
            BriviTec.BriviTecMultiplayer.OnUpdateProfileSuccessEvent += OnUpdateProfileSuccess;
            BriviTec.BriviTecMultiplayer.OnUpdateProfileFailureEvent += OnUpdateProfileFailure;
            AsyncMessageManager.AsyncLoginCreatedEvent += OnLoginCreated;
            AsyncMessageManager.AsyncUserNameEvent += OnLoginSuccess;
            AsyncMessageManager.UpdateProfileScoresSuccessEvent += OnProfileScoreUpdate;
            AsyncMessageManager.UpdateProfileScoresFailureEvent += OnProfileScoreUpdateFailed;
        }

        void OnDestroy()
        {
            UIManager.OnSoftCurrencyChangeEvent -= UpdateGold;
            UIManager.OnHardCurrencyChangeEvent -= UpdateGems;
            UIManager.OnTrophiesChangeEvent -= UpdateTrophies;
            BriviTecMultiplayer.OnGetWalletSuccessEvent -= OnGetWalletSuccess;
            BriviTecMultiplayer.OnGetWalletFailureEvent -= OnGetWalletFailure;
            BriviTec.BriviTecMultiplayer.OnUpdateProfileSuccessEvent -= OnUpdateProfileSuccess;
            BriviTec.BriviTecMultiplayer.OnUpdateProfileFailureEvent -= OnUpdateProfileFailure;
            AsyncMessageManager.AsyncUserNameEvent -= OnLoginSuccess;
            AsyncMessageManager.AsyncLoginCreatedEvent -= OnLoginCreated;
            AsyncMessageManager.UpdateProfileScoresSuccessEvent -= OnProfileScoreUpdate;
            AsyncMessageManager.UpdateProfileScoresFailureEvent -= OnProfileScoreUpdateFailed;
        }

        /// <summary>
        /// New profiles skip the wallet and stats load. Both kinds of profile still rebuild custom
        /// data and get the rank-floor check.
        /// </summary>
        void OnLoginSuccess(string userName)
        {
            if (!BriviTecMultiplayer.Instance.IsNewProfile)
            {
                LoadWallet(BriviTecMultiplayer.Instance.CurrentPlayer.wallet);
                LoadPlayerStats(BriviTecMultiplayer.Instance.CurrentPlayer.profileScores);
            }

            FetchPlayerCustomData();
            // Example: if rank is 0 and MIN_TROPHIES is 100, the request sends {"rank": "100"}.
            // Score values go out as strings.
            if (BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.rank < GameVariables.Instance.PlayerData.MIN_TROPHIES)
            {
                Dictionary<string, string> newScores = new Dictionary<string, string>();
                newScores.Add("rank", GameVariables.Instance.PlayerData.MIN_TROPHIES.ToString());
                // A successful update raises UpdateProfileScoresSuccessEvent, which reaches
                // OnProfileScoreUpdate and reloads stats from CurrentPlayer.
                BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.Instance.CurrentPlayer.userName, newScores, "Clean Win Off 1000", null);
            }
        }
        /// <summary>
        /// Reloads only on success. The tag is not checked, so any profile-score update triggers
        /// the reload.
        /// </summary>
        void OnProfileScoreUpdate(bool success, string tag)
        {
            if (success)
            {
                LoadPlayerStats(BriviTecMultiplayer.Instance.CurrentPlayer.profileScores);
            }
        }
        /// <summary>
        /// On failure, stats are reloaded from the cached profile scores, but only after UIManager
        /// initialization has finished.
        /// </summary>
        void OnProfileScoreUpdateFailed(string msg, string tag)
        {
            if (UIManager.InitializationComplete)
            {
                LoadPlayerStats(BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.profileScores);
            }
        }
        void OnLoginCreated()
        {
            Debug.LogError("OnLoginCreated()");
        }

        /// <summary>
        /// Pushes the current level and XP with bLoginCreated false, so the trophy value sent is
        /// -1. The incoming XP values are not used for the request.
        /// </summary>
        void UpdateXp(ObscuredTypes.ObscuredLong _xp, ObscuredTypes.ObscuredLong diff, bool bLevelUp, string tag)
        {
            string s = tag;
            SetProfilescores(false, s);
        }
        void UpdateTrophies(ObscuredTypes.ObscuredInt trophies, ObscuredTypes.ObscuredInt delta)
        {
        }
        /// <summary>
        /// The level sent is never below 1. The trophy value is 0 for a newly created login and -1
        /// otherwise. Example: CurrentXpLevel 0 sends level 1.
        /// </summary>
        void SetProfilescores(bool bLoginCreated = false, string tag = null)
        {

            ObscuredTypes.ObscuredInt localLevel;
            if ((int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel <= 0)
                localLevel = 1;
            else
            {
                localLevel = GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
            }
            ObscuredTypes.ObscuredLong localXp = GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXp;
            ObscuredTypes.ObscuredLong localTrophy = bLoginCreated ? 0 : -1;
            AsyncGameManager.GetInstance.asyncProfileScores.UpdatePlayerProfileScores(string.Empty, (int)localLevel, localXp, localTrophy, tag);
        }
        /// <summary>
        /// The wallet is applied only while UIManager initialization is incomplete. Wallet
        /// responses that arrive later are ignored here.
        /// </summary>
        void OnGetWalletSuccess(RG_Wallet wallet, string tag)
        {
            if (!UIManager.InitializationComplete)
            {
                LoadWallet(wallet);
            }
        }
        void OnGetWalletFailure(int error, string errmsg, string tag)
        {

        }
        /// <summary>
        /// Collects xp, level and trophies, with trophies taken from rank. A level of 0 or below
        /// becomes 1.
        /// </summary>
        void LoadPlayerStats(RG_ProfileScores profilescores)
        {            
           
            Dictionary<string, object> userData = new Dictionary<string, object>();
            userData.Add("xp", profilescores.xp);
            userData.Add("level", ((profilescores.level <= 0) ? 1 : profilescores.level));
            userData.Add("trophies", profilescores.rank);
        }
        /// <summary>
        /// Starts from the local wallet values and takes the server amount only for keys the wallet
        /// contains. A missing key leaves the local value.
        /// </summary>
        void LoadWallet(RG_Wallet wallet)
        {

            ObscuredTypes.ObscuredLong gold = GameManager.Instance.MyPlayerData.MyWallet.huv;
            ObscuredTypes.ObscuredLong gem = GameManager.Instance.MyPlayerData.MyWallet.huu;
            if (wallet.currencies.ContainsKey(CASH))
            {
                gold = (long)wallet.currencies[CASH];
            }
            if (wallet.currencies.ContainsKey(GOLD))
            {
                gem = (long)wallet.currencies[GOLD];
            }
        }
        /// <summary>
        /// Sends the absolute change under CASH. A negative delta debits, a positive delta credits,
        /// and zero sends nothing. Example: delta -50 debits {currency_1: 50}.
        /// </summary>
        void UpdateGold(ObscuredTypes.ObscuredLong gold, ObscuredTypes.ObscuredInt delta, string tag = null)
        {

            Dictionary<string, float> newCurrency = new Dictionary<string, float>();
            ObscuredTypes.ObscuredFloat val = (float)System.Math.Abs((int)delta);
            newCurrency.Add(CASH, val);
            if ((int)delta < 0)
            {
                BriviTecMultiplayer.Instance.DebitWallet(BriviTecMultiplayer.UserName, newCurrency, tag);
            }
            else if ((int)delta > 0)
            {
                BriviTecMultiplayer.Instance.CreditWallet(BriviTecMultiplayer.UserName, newCurrency, tag);
            }
        }
        /// <summary>
        /// Same rules as UpdateGold, applied to the GOLD key. Example: delta 3 credits {currency_2:
        /// 3}.
        /// </summary>
        void UpdateGems(ObscuredTypes.ObscuredLong gems, ObscuredTypes.ObscuredInt delta, string tag = null)
        {

            Dictionary<string, float> newCurrency = new Dictionary<string, float>();
            ObscuredTypes.ObscuredFloat val = (float)System.Math.Abs((int)delta);
            newCurrency.Add(GOLD, val);
            if ((int)delta < 0)
            {
                BriviTecMultiplayer.Instance.DebitWallet(BriviTecMultiplayer.UserName, newCurrency, tag);
            }
            else if ((int)delta > 0)
            {
                BriviTecMultiplayer.Instance.CreditWallet(BriviTecMultiplayer.UserName, newCurrency, tag);
            }
        }
        public static int OneTimeDonationQuantity
        {
            get { return oneTimedonate; }
        }

        /// <summary>
        /// Resolved through AsyncGameManager on every access.
        /// </summary>
        RG_Player player
        {
            get { return AsyncGameManager.GetInstance.asyncLoginhandler.player; }
        }
        /// <summary>
        /// Null when the player has no clan. FetchPlayerCustomData checks for this before comparing
        /// names.
        /// </summary>
        RG_Clan MyClan
        {
            get { return BriviTecMultiplayer.Instance.Clan; }
        }
        void AddedNewCharacter(object data, int count, bool isnew, string tag)
        {

        }
        /// <summary>
        /// Reads this player's custom data. Empty data, or JSON that is not an object, resets
        /// playerStats through ClearPlayerClanData, so playerStats is non-null after the call.
        /// </summary>
        public void FetchPlayerCustomData()
        {
            var user = player.CreateUser();
            string customData = (user.customData != null) ? user.customData.ToString() : null;
            if (!string.IsNullOrEmpty(customData))
            {
                playerStats = UserExtractedData(customData);
                if (playerStats != null)
                {
                    bool isMyClanData = false;
                    if (MyClan != null)
                    {
                        // Only stats whose clanName equals the current clan's name get the
                        // HighestTrophies update below.
                        isMyClanData = playerStats.clanName == MyClan.name;
                    }
                    if (isMyClanData)
                    {
                        // Keeps the larger of the stored value and the current XP level. Example:
                        // stored 12, level 15 gives 15.
                        playerStats.HighestTrophies = ((int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel > playerStats.HighestTrophies) ? (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel : playerStats.HighestTrophies;
                    }
                    playerStats.UserName = AsyncGameManager.GetInstance.GetUserName();
                }
                else
                {
                    ClearPlayerClanData();
                }
            }
            else
            {
                ClearPlayerClanData();
            }
        }
        public void UpdatePlayerData(int donatedcount = 0)
        {
        }
        /// <summary>
        /// Each successful profile update rebuilds playerStats from the new custom data.
        /// </summary>
        void OnUpdateProfileSuccess(RG_Player player, string tag)
        {
            FetchPlayerCustomData();
        }
        void OnUpdateProfileFailure(int error, string emsg, string tag)
        {

        }
        /// <summary>
        /// Replaces playerStats with a default object instead of setting it to null.
        /// </summary>
        public void ClearPlayerClanData()
        {
            playerStats = new DORTEDEXPlayerStats();
            UpdatePlayerData();
        }
        /// <summary>
        /// Works for any user. It returns null when custom data is missing or not a JSON object,
        /// without resetting anything. HighestTrophies is lifted to the user's profile rank when
        /// the rank is higher, for example 800 stored and rank 950 gives 950.
        /// </summary>
        public static DORTEDEXPlayerStats GetITBPlayerStats(RG_User rgUser)
        {
            string rawData = null;
            DORTEDEXPlayerStats pstats = null;
            if (rgUser.customData != null)
            {
                rawData = rgUser.customData.ToString();
            }
            if (!string.IsNullOrEmpty(rawData))
            {
                pstats = UserExtractedData(rawData);
                if (pstats != null)
                {
                    pstats.UserName = AsyncGameManager.GetInstance.GetUserName(rgUser);
                    pstats.pic = rgUser.GetPic();
                    pstats.HighestTrophies = (rgUser.profileScores.rank > pstats.HighestTrophies) ? rgUser.profileScores.rank : pstats.HighestTrophies;
                }
            }
            return pstats;
        }

        /// <summary>
        /// Uses MiniJSON and returns null unless the top level is an object. Each key is optional,
        /// and absent keys keep DORTEDEXPlayerStats defaults. Numbers go through int.Parse on their
        /// string form, so a value such as 12.5 throws FormatException. Booleans go through
        /// bool.Parse, which accepts True or False in any letter case.
        /// </summary>
        static DORTEDEXPlayerStats UserExtractedData(string rawData)
        {
            Dictionary<string, object> userAsData = Playblazer.MiniJSON.Json.Deserialize(rawData) as Dictionary<string, object>;
            if (userAsData == null)
            {
                return null;
            }
            DORTEDEXPlayerStats stats = new DORTEDEXPlayerStats();
            if (userAsData.ContainsKey("clanIcon") && userAsData["clanIcon"] != null)
                stats.clanIcon = userAsData["clanIcon"].ToString();
            if (userAsData.ContainsKey("Donations"))
                stats.donationCount = int.Parse(userAsData["Donations"].ToString());
            if (userAsData.ContainsKey("SuperStarsFound"))
                stats.SuperStarsFound = (userAsData["SuperStarsFound"]).ToString();
            if (userAsData.ContainsKey("FavoriteSuperStars") && userAsData["FavoriteSuperStars"] != null)
                stats.FavoriteSuperStar = (userAsData["FavoriteSuperStars"]).ToString();
            if (userAsData.ContainsKey("HighestTrophies"))
                stats.HighestTrophies = int.Parse(userAsData["HighestTrophies"].ToString());
            if (userAsData.ContainsKey("clanName"))
                stats.clanName = (userAsData["clanName"]).ToString();
            if (userAsData.ContainsKey("RarityType_STAR_1"))
                stats.countStar_1 = int.Parse(userAsData["RarityType_STAR_1"].ToString());
            if (userAsData.ContainsKey("RarityType_STAR_2"))
                stats.countStar_2 = int.Parse(userAsData["RarityType_STAR_2"].ToString());
            if (userAsData.ContainsKey("RarityType_STAR_3"))
                stats.countStar_3 = int.Parse(userAsData["RarityType_STAR_3"].ToString());
            if (userAsData.ContainsKey("RarityType_STAR_4"))
                stats.countStar_4 = int.Parse(userAsData["RarityType_STAR_4"].ToString());
            if (userAsData.ContainsKey("RarityType_HERO"))
                stats.countStar_4 = int.Parse(userAsData["RarityType_HERO"].ToString());
            if (userAsData.ContainsKey(CASH))
                stats.countCash = int.Parse(userAsData[CASH].ToString());
            if (userAsData.ContainsKey(GOLD))
                stats.countGold = int.Parse(userAsData[GOLD].ToString());
            if (userAsData.ContainsKey("CurrentTrophies"))
                stats.CurrentTrophies = int.Parse(userAsData["CurrentTrophies"].ToString());
            if (userAsData.ContainsKey("level"))
                stats.level = int.Parse(userAsData["level"].ToString());
            if (userAsData.ContainsKey("xp"))
                stats.xp = int.Parse(userAsData["xp"].ToString());
            if (userAsData.ContainsKey("skipGameUpdate"))
                stats.skipGameUpdate = bool.Parse(userAsData["skipGameUpdate"].ToString());
            if (userAsData.ContainsKey("isPaidUser"))
                stats.isPaidUser = bool.Parse(userAsData["isPaidUser"].ToString());
            return stats;
        }
        public string GetFavoriteHero()
        {
            return eCharacterNames.AjStyles.ToString();
        }

        int GetIndex(eCharacterNames charID)
        {
            return 0;
        }
    }
}
