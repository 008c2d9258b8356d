/*
 * Keeps the local player's alliance profile in step with a JSON string stored in the clan member's
 * customData attribute. FetchPlayerCustomData parses that string into playerStats only when its
 * clanName equals the current clan's name; any other outcome calls ClearPlayerClanData, which
 * resets playerStats and pushes fresh values. UpdatePlayerClanData adds a donation increment,
 * recomputes the found count from owned versus total characters, serializes a string map and sends
 * it with UpdateAttribute. GetITBPlayerStats is the static read path for any user and returns null
 * when no usable data exists.
 */
using System.Collections.Generic;
using Playblazer;
using Playblazer.MiniJSON;
using BriviTec;
using UnityEngine;

public class AllianceDORTEDEXPlayerStats : MonoBehaviour
{
    public const int oneTimedonate = 1;

    public DORTEDEXPlayerStats playerStats;

    /// <summary>
    /// Resolved from the login handler on each access rather than cached.
    /// </summary>
    private RG_Player player
    {
        get { return AsyncGameManager.GetInstance.asyncLoginhandler.player; }
    }

    /// <summary>
    /// Looked up on every access, so a clan joined or left later is seen; null makes the fetch and
    /// update methods return early.
    /// </summary>
    private RG_Clan MyClan
    {
        get { return BriviTecMultiplayer.Instance.Clan; }
    }

    /// <summary>
    /// Exposes the constant through a static call, so callers need no component instance.
    /// </summary>
    public static int OneTimeDonationQuantity()
    {
        return oneTimedonate;
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Republishes the current stats with an increment of 0; the string argument is not read.
    /// </summary>
    private void EveryTimeUpdate(string temp)
    {
        UpdatePlayerClanData(0);
    }

    private void AddedNewCharacter(object data, int count, bool isnew)
    {
    }

    public void FetchPlayerCustomData()
    {
        if (MyClan == null)
            return;

        string temp = null;
        if (MyClan.you != null && MyClan.you.customData != null)
            temp = MyClan.you.customData.ToString();

        if (!string.IsNullOrEmpty(temp))
        {
            // An existing object is reused, so fields absent from the JSON keep their earlier
            // values.
            if (playerStats == null)
                playerStats = new DORTEDEXPlayerStats();

            // The stored JSON is read as a map of string to object; if it is not a JSON object,
            // this cast gives null and the profile is reset below.
            var valueList = Json.Deserialize(temp) as Dictionary<string, object>;

            if (valueList != null)
            {
                var isCorrect = false;
                // A missing clanName key leaves isCorrect false, so the stored data is treated as
                // belonging to another clan and reset.
                if (valueList.ContainsKey("clanName"))
                {
                    isCorrect = ((valueList["clanName"] as string) == MyClan.name);
                }

                if (isCorrect)
                {
                    if (valueList.ContainsKey("Donations"))
                        playerStats.donationCount = int.Parse(valueList["Donations"].ToString());
                    if (valueList.ContainsKey("HerosFound"))
                        playerStats.SuperStarsFound = valueList["HerosFound"] as string;
                    if (valueList.ContainsKey("FavoriteHero"))
                        playerStats.FavoriteSuperStar = valueList["FavoriteHero"] as string;

                    if (valueList.ContainsKey("HighestTrophies"))
                        playerStats.HighestTrophies = int.Parse(valueList["HighestTrophies"].ToString());
                    // Returning here skips the reset below; only a matching clan keeps the parsed
                    // values.
                    return;
                }
            }
        }
        // Reached on empty data, a parse that is not a JSON object, or a clan name mismatch; it
        // writes fresh defaults back to the server.
        ClearPlayerClanData();
    }

    public void UpdatePlayerClanData(int donatedcount)
    {
        if (MyClan == null)
            return;

        if (MyClan.you == null)
            return;

        if (playerStats == null)
            playerStats = new DORTEDEXPlayerStats();

        // Accumulates: with donationCount 4 and donatedcount 1 the stored value becomes 5.
        playerStats.donationCount += donatedcount;
        var temp = new Dictionary<string, string>
        {
            {"clanIcon", AsyncAlliance.ClanIcon(MyClan)},
            {"Donations", playerStats.donationCount.ToString()},
        };

        // For 12 owned characters out of 40 in the master collection this gives "12/40"; it is
        // recomputed on every update, not taken from the server.
        playerStats.SuperStarsFound = GameManager.Instance.MyPlayerData.OwnedCharacters.Count + "/" +
                                      GameManager.Instance.MyWareHouse.MyCharMasterCollection.CharCollection.Count;
        temp.Add("HerosFound", playerStats.SuperStarsFound);
        // FavoriteSuperStar defaults to an empty string when never set.
        temp.Add("FavoriteHero", playerStats.FavoriteSuperStar);

        temp.Add("HighestTrophies", "99");

        var serializedData = Json.Serialize(temp);

        // The serialized string holds only the keys added above.
        MyClan.you.UpdateAttribute("customData", serializedData);
    }

    public void ClearPlayerClanData()
    {
        // A fresh object zeroes donationCount, so the update that follows publishes a count of 0.
        playerStats = new DORTEDEXPlayerStats();
        UpdatePlayerClanData(0);
    }

    public static DORTEDEXPlayerStats GetITBPlayerStats(RG_User rgUser)
    {
        string data = null;
        DORTEDEXPlayerStats playerStats = null;
        if (rgUser.customData != null)
            data = rgUser.customData.ToString();

        if (!string.IsNullOrEmpty(data))
        {
            // As in the local read, values are read as objects and converted with ToString, so
            // numbers stored as JSON numbers also parse.
            var playerInfo = Json.Deserialize(data) as Dictionary<string, object>;
            if (playerInfo != null)
            {
                playerStats = new DORTEDEXPlayerStats();
                if (playerInfo.ContainsKey("Donations"))
                    playerStats.donationCount = int.Parse(playerInfo["Donations"].ToString());
                if (playerInfo.ContainsKey("HerosFound"))
                    playerStats.SuperStarsFound = playerInfo["HerosFound"].ToString();
                // The extra null check avoids calling ToString on a JSON null favorite.
                if (playerInfo.ContainsKey("FavoriteHero") && playerInfo["FavoriteHero"] != null)
                    playerStats.FavoriteSuperStar = playerInfo["FavoriteHero"].ToString();
                if (playerInfo.ContainsKey("HighestTrophies"))
                    playerStats.HighestTrophies = int.Parse(playerInfo["HighestTrophies"].ToString());

                // Keeps the larger of the stored value and the profile rank, e.g. stored 99 and
                // rank 150 gives 150.
                playerStats.HighestTrophies = (rgUser.profileScores.rank > playerStats.HighestTrophies)
                    ? rgUser.profileScores.rank
                    : playerStats.HighestTrophies;
            }
        }
        // Null when customData is missing, empty or not a JSON object.
        return playerStats;
    }
}
