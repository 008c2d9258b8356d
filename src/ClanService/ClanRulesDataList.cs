/*
 * A ScriptableObject holding one ClanRulesData. It can be filled with fixed defaults, or replaced
 * from a JSON file under Alliance named after the asset.
 */
using UnityEngine;
using System.Collections.Generic;
namespace ClanService
{
    public class ClanRulesDataList : ScriptableObject
    {
        public static string AssetPath = "Configs/_ClanRulesDataList";
        public ClanRulesData dataList;

        /// <summary>
        /// Not saved with the asset.
        /// </summary>
        [System.NonSerialized]
        List<eRarity> tempAvailableRarities;

        public List<eRarity> GetAvailableRarityForDonationRequest(int trophyCount)
        {
            return tempAvailableRarities;
        }
        /// <summary>
        /// Sets only these four fields and writes into the existing dataList and createRules, so
        /// both objects must already exist.
        /// </summary>
        public void DefaultVaues()
        {
            dataList.createRules.clanMaxMembers = 30;
            dataList.createRules.clanMinMembers = 5;
            dataList.donatedCardExpiry = 8640;
            dataList.oneClickdonatecount = 1;
        }
        [ContextMenu("Load")]
        public void Load()
        {
            iCDNUnityJSON jsonHandler = new iCDNUnityJSON();
            // Example: an asset named "Rules" reads "Alliance/Rules.txt". A null result leaves the
            // current dataList unchanged.
            ClanRulesData tempData = (ClanRulesData)jsonHandler.GetObject("Alliance/" + name + ".txt", typeof(ClanRulesData));
            if (tempData != null)
            {
                dataList = tempData;
            }
        }
    }
}
