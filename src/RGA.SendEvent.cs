/*
 * Builds and sends analytics events. Each On… method collects its fields and passes them to
 * SendEvent, which joins them with semicolons, sends them through
 * ZalreLiaManager.SendAnalyticsEvent and mirrors the same values to PrintEventLogs. The helpers
 * turn characters, story or PvE positions, stash counts and story nodes into pipe-separated texts
 * that each fill one field. Every sending path checks BlockAllRGA first and sends nothing while it
 * is set. Position helpers read the live state from GameManager.Instance, so they describe the
 * moment of the call.
 */
using System.Collections.Generic;
using System.Linq;
using ZalreLia;

public partial class RGA
{
    /// <summary>
    /// UpdateMatchCountStats is the only code here that changes this counter, and it only
    /// increments it.
    /// </summary>
    public static int MatchCount;

    /// <summary>
    /// Sends one event with its fields joined by ";". With a cost the currency type, amount and the
    /// matching balance go along and the event is marked as a sink.
    /// </summary>
    static void SendEvent(string eventName, NorneRex.dm cost, params object[] fields)
    {
        // This check comes before any field is read, so a blocked event never reaches the balance
        // lookups.
        if (BlockAllRGA)
            return;
        // string.Join over object[] writes each field's ToString and a null field as an empty
        // text. For example, (eBoostID value, 3, 1, "Shop") gives "<boost name>;3;1;Shop".
        string eventParams = string.Join(";", fields);
        // Without a cost the event carries only the joined fields: it has no sink marker and no
        // currency, amount or balance arguments.
        if (cost == null)
        {
            ZalreLiaManager.SendAnalyticsEvent(eventName, eventParams);
            PrintEventLogs(eventName, eventName, eventParams);
            return;
        }
        // The balance shown depends on cost.ayo. If it equals GOLD, the gold balance is used; any
        // other value takes the cash balance.
        string balance = cost.ayo == NorneRex.eCurrency.GOLD ? GetGoldBalance() : GetCashBalance();
        // The sink marker becomes the last semicolon field. The currency travels as its integer
        // value, followed by cost.ayp and the balance, as three separate arguments.
        ZalreLiaManager.SendAnalyticsEvent(eventName, eventParams + ";" + SinkStr, ((int)cost.ayo).ToString(), cost.ayp.ToString(), balance);
        PrintEventLogs(eventName, eventName, eventParams + ";" + SinkStr, ((int)cost.ayo).ToString(), cost.ayp.ToString(), balance);
    }

    /// <summary>
    /// "Name|Rarity|Level|Rank", or an empty text for no character.
    /// </summary>
    public static string GetCharacterInfo(CharacterDetails a_char)
    {
        // A missing character yields an empty text rather than a partial record, so callers can
        // pass null freely.
        if (a_char == null)
            return string.Empty;
        // Level and rank are cast to int, so they appear as numbers. Name and rarity use their own
        // ToString.
        return a_char.m_eNames + "|" + a_char.CharacterRarity + "|" + (int)a_char.CurrentLevel + "|" + (int)a_char.CurrentRank;
    }

    /// <summary>
    /// Up to three characters separated by ","; without details only name and rarity are given.
    /// </summary>
    public static string GetCharacterInfo(CharacterDetails a_char1, CharacterDetails a_char2, CharacterDetails a_char3, bool a_details = true)
    {
        List<string> list = new List<string>();
        // All three arguments are checked the same way. Nulls are skipped, so no empty entries or
        // stray commas appear.
        foreach (CharacterDetails c in new CharacterDetails[] { a_char1, a_char2, a_char3 })
        {
            // With a_details false, each entry is only "Name|Rarity", which keeps the level and
            // rank out of the text.
            if (c != null)
                list.Add(a_details ? GetCharacterInfo(c) : c.m_eNames + "|" + c.CharacterRarity);
        }
        // Two characters give "A|r|l|k,B|r|l|k". With all three null the result is an empty text.
        return string.Join(",", list);
    }

    /// <summary>
    /// This wrapper lets callers pass a single character, because the second and third default to
    /// null and are then skipped.
    /// </summary>
    public static string GetCharactersInfo(CharacterDetails a_char1, CharacterDetails a_char2 = null, CharacterDetails a_char3 = null, bool a_details = true)
    {
        return GetCharacterInfo(a_char1, a_char2, a_char3, a_details);
    }

    /// <summary>
    /// Story position as "mode|SEO1_EP2_NODE3|EASY" (indices from 0, as in OnLoading_Time); a
    /// negative index stands for the current one.
    /// </summary>
    static string GetStoryModeStatus(string a_mode = "", int a_node = -1, int a_episode = -1, int a_season = -1, int a_difficulty = -1)
    {
        return StoryStatus("SEO", a_mode, a_node, a_episode, a_season, a_difficulty);
    }

    /// <summary>
    /// Extended story position as "mode|T2_ACT1_EP3_NODE4|EASY", T being the story index.
    /// </summary>
    static string GetStoryModeStatus_Ext(string a_mode, int a_node, int a_episode, int a_season, int a_difficulty)
    {
        return StoryStatus("T" + GameManager.Instance.StoryModeMgr.StoryIndex + "_ACT", a_mode, a_node, a_episode, a_season, a_difficulty);
    }

    /// <summary>
    /// This is shared by both story formats. Only the prefix differs: "SEO" for the normal format
    /// and "T&lt;StoryIndex&gt;_ACT" for the extended one.
    /// </summary>
    static string StoryStatus(string a_prefix, string a_mode, int a_node, int a_episode, int a_season, int a_difficulty)
    {
        // The progression data is fetched for the active story index. When none exists, the given
        // indices are used unchanged.
        StoryModeProgressionData data = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);
        if (data != null)
        {
            // Only negative arguments are replaced by the current values, so an explicit 0 is kept
            // as the first season, episode, node or difficulty.
            a_season = a_season < 0 ? data.CurrentSeasonIndex : a_season;
            a_episode = a_episode < 0 ? data.CurrentEpisodeIndex : a_episode;
            a_node = a_node < 0 ? data.CurrentNodeIndex : a_node;
            a_difficulty = a_difficulty < 0 ? data.CurrentDifficultyIndex : a_difficulty;
        }
        // For season 1, episode 2, node 3 and difficulty 0, this gives "SEO1_EP2_NODE3|" plus the
        // eDifficulty name for 0. If no data was found and an index stayed negative, the text
        // keeps the number, for example "EP-1".
        string status = a_prefix + a_season + "_EP" + a_episode + "_NODE" + a_node + "|" + (eDifficulty)a_difficulty;
        // An empty or null mode drops the leading "mode|" part, so the status starts directly with
        // the prefix.
        return string.IsNullOrEmpty(a_mode) ? status : a_mode + "|" + status;
    }

    /// <summary>
    /// PvE event position as "mode|eventId_NODE3|EASY"; a negative index stands for the current one.
    /// </summary>
    static string GetPvEEventModeStatus(string a_mode, int a_node, int a_difficulty = -1)
    {
        // With no current event, the id stays empty and the indices stay as passed, giving for
        // example "_NODE3|…".
        EventData evt = GameManager.Instance.CurrentEvent;
        string id = string.Empty;
        if (evt != null)
        {
            // The event's league id serves as the event id. A missing league leaves it empty.
            id = evt.league != null ? evt.league.id : string.Empty;
            if (evt.PvEModeData != null)
            {
                a_node = a_node < 0 ? evt.PvEModeData.CurrentNodeIndex : a_node;
                a_difficulty = a_difficulty < 0 ? evt.PvEModeData.CurrentDifficultyIndex : a_difficulty;
            }
        }
        // The node and difficulty fall back to the event's own PvE indices only when PvEModeData
        // exists. The layout then matches the story status without season and episode.
        string status = id + "_NODE" + a_node + "|" + (eDifficulty)a_difficulty;
        return string.IsNullOrEmpty(a_mode) ? status : a_mode + "|" + status;
    }

    static string GetPVPModeStatus(eVersusMode a_mode)
    {
        return a_mode.ToString();
    }

    /// <summary>
    /// The story node being played, or null outside story mode.
    /// </summary>
    static EpisodeNode GetStoryEpisodeNode()
    {
        // Outside STORY_MODE this returns null even if an episode node is still set, so
        // GetNodeDetails then yields an empty text.
        return GameManager.Instance.CurrentMode == eGameMode.STORY_MODE ? GameManager.Instance.CurrentEpisodeNode : null;
    }

    static string GetXPStatus()
    {
        return GetXPStatus(0);
    }

    /// <summary>
    /// The eleven-field layout with the level in field 7, the screen in field 9 and the
    /// source or sink marker last.
    /// </summary>
    static string GetCompleteParamString(string a_parameter, string a_param_1, string a_param_2, string a_param_3, string a_param_4, string a_param_5, string XPLevel, string screen, string SourceSink)
    {
        // This fills the eleven-field form and passes empty texts for fields 8 and 10.
        return GetCompleteParamString(a_parameter, a_param_1, a_param_2, a_param_3, a_param_4, a_param_5, XPLevel, string.Empty, screen, string.Empty, SourceSink);
    }

    /// <summary>
    /// The show types the character appears in, as "RAW|SMACKDOWN".
    /// </summary>
    static string GetCharacterShowTypeInfo(CharacterDetails a_details)
    {
        // Each show type is converted through GetShowTypeString and joined with "|". A null list
        // gives an empty text, and so does an empty list.
        return a_details.m_ShowList == null ? string.Empty : string.Join("|", a_details.m_ShowList.Select(s => GetShowTypeString(s)));
    }

    /// <summary>
    /// How many of the item wait in the stash.
    /// </summary>
    static int GetStashItemCount(ItemInfo item)
    {
        return StashCount(item.Item, item.Subtype1, item.Subtype2);
    }

    static int GetStashItemCount(GachaItem item)
    {
        return StashCount(item.ItemCat, item.SubType1, item.SubType2);
    }

    /// <summary>
    /// This walks the whole stash on every call and sums quantities rather than counting entries.
    /// Stacks of 2 and 3 of the same item give 5.
    /// </summary>
    static int StashCount(eItemCategory a_cat, int a_sub1, int a_sub2)
    {
        int count = 0;
        foreach (OwnedItem owned in GameManager.Instance.MyPlayerData.MyPlayerInventory.GetStashList())
        {
            ItemInfo info = owned.Info;
            // An entry counts only when category, Subtype1 and Subtype2 all match. Entries without
            // Info are skipped.
            if (info != null && info.Item == a_cat && info.Subtype1 == a_sub1 && info.Subtype2 == a_sub2)
                count += owned.m_quantity;
        }
        return count;
    }

    /// <summary>
    /// A story node as "type|fights".
    /// </summary>
    static string GetNodeDetails(EpisodeNode a_node)
    {
        // The fight count is the length of m_nodeFightList, so a node with three fights gives
        // "<type>|3".
        return a_node == null ? string.Empty : a_node.m_nodeType + "|" + a_node.m_nodeFightList.Count;
    }

    public static void On_Ad_Clicked(string a_placement, RewardItem a_reward)
    {
        // A null reward still sends the event, with an empty item field.
        SendEvent("Ad_Clicked", null, a_placement, a_reward != null ? GetItemNameQty(a_reward) : string.Empty, GetXPLevel(), GetCurrentScreen(true));
    }

    public static void On_Character_Added(CharacterDetails a_char, bool a_duplicate, bool a_extendedStory)
    {
        SendEvent("Character_Added", null, GetCharacterInfo(a_char), a_duplicate ? "Duplicate" : "New", a_extendedStory ? "Extended_Story" : "Story", GetXPLevel());
    }

    public static void On_Lootcase_Open(bool a_claimAll, GachaType a_type, GachaItem a_item)
    {
        // The gacha type is sent by its enum name. The quantity is 0 when no item is given.
        SendEvent("Lootcase_Open", null, a_type, a_claimAll ? "Claim_All" : "Single", a_item != null ? GetItemQuantity(a_item) : 0, GetXPLevel());
    }

    public static void On_Player_Level_Achieved(List<RewardItem> a_rewards, bool a_extendedStory)
    {
        SendEvent("Player_Level_Achieved", null, GetXPLevel(), a_rewards != null ? GetItemNameQtyForList(a_rewards) : string.Empty, a_extendedStory ? "Extended_Story" : "Story");
    }

    /// <summary>
    /// This builds its fields by hand instead of calling SendEvent, because it marks the event as a
    /// source rather than a sink and takes the currency and amount as separate arguments.
    /// </summary>
    public static void OnAchievementCompleted(string a_type, int a_progress, bool a_completed, NorneRex.eCurrency a_currency, int a_amount)
    {
        if (BlockAllRGA)
            return;
        string eventParams = a_type + ";" + a_progress + ";" + (a_completed ? "Completed" : "Progress") + ";" + SourceStr;
        // Only the Gold member selects the gold balance; any other currency reports the cash
        // balance.
        string balance = a_currency == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance();
        ZalreLiaManager.SendAnalyticsEvent("Achievement_Completed", eventParams, ((int)a_currency).ToString(), a_amount.ToString(), balance);
        // The log gets the currency's enum name, while the analytics call receives its integer
        // value.
        PrintEventLogs("OnAchievementCompleted", "Achievement_Completed", eventParams, a_currency.ToString(), a_amount.ToString(), balance);
    }

    public static void OnBoostBuy(eBoostID a_boost, int a_owned, int a_amount, NorneRex.dm a_cost)
    {
        SendEvent("Boost_Buy", a_cost, a_boost, a_owned, a_amount, GetCurrentScreen(true));
    }

    public static void OnBoostUse(CharacterDetails a_char, eBoostID a_boost, int a_owned, int a_amount)
    {
        SendEvent("Boost_Use", null, GetCharacterInfo(a_char), a_boost, a_owned, a_amount, GetCurrentScreen(true));
    }

    public static void OnEnergyRecharge(NorneRex.dm a_cost, int a_amount, eEnergyRefillsTypes a_type)
    {
        SendEvent("Energy_Recharge", a_cost, a_type, a_amount, GetCurrentScreen(true));
    }

    public static void OnHeal_ReviveBuy(eHealKitType a_kit, int a_owned, int a_amount, NorneRex.dm a_cost, bool a_free)
    {
        // A free purchase passes no cost, so no sink fields are added, and "Free" replaces the
        // screen name in the last field.
        SendEvent("Heal_Revive_Buy", a_free ? null : a_cost, a_kit, a_owned, a_amount, a_free ? "Free" : GetCurrentScreen(true));
    }

    public static void OnHeal_ReviveUse(CharacterDetails a_char, eHealKitType a_kit, int a_owned, int a_amount)
    {
        SendEvent("Heal_Revive_Use", null, GetCharacterInfo(a_char), a_kit, a_owned, a_amount, GetCurrentScreen(true));
    }

    public static void OnLootSectionTab(eLootState a_state)
    {
        SendEvent("Loot_Section", null, a_state, GetXPLevel());
    }

    public static void OnPersistantMenu(string a_state)
    {
        SendEvent("Persistant_Menu", null, a_state, GetSourceScreen(true), GetXPLevel());
    }

    public static void OnStashCleared(int a_count)
    {
        SendEvent("Stash_Cleared", null, a_count, GetXPLevel());
    }

    public static void OnStashItemClaimed(OwnedItem a_item)
    {
        SendEvent("Stash_Item_Claimed", null, a_item.m_eCategory, a_item.m_ItemID, a_item.m_quantity, GetXPLevel());
    }

    public static void OnStashItemExpired(OwnedItem a_item)
    {
        SendEvent("Stash_Item_Expired", null, a_item.m_eCategory, a_item.m_ItemID, a_item.m_quantity, GetXPLevel());
    }

    public static void OnSuperStarUpgrade(CharacterDetails a_char, bool a_rankUp, int a_materials, int a_rankMaterials, NorneRex.eCurrency a_currency, int a_cost, int a_xp, string a_extra)
    {
        if (BlockAllRGA)
            return;
        // Fields in order: character record, "Rank_Up" or "Level_Up", materials, rank materials,
        // XP, the extra text, then the sink marker.
        string eventParams = GetCharacterInfo(a_char) + ";" + (a_rankUp ? "Rank_Up" : "Level_Up") + ";" + a_materials + ";" + a_rankMaterials + ";" + a_xp + ";" + a_extra + ";" + SinkStr;
        string balance = a_currency == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance();
        ZalreLiaManager.SendAnalyticsEvent("Superstar_Upgrade", eventParams, ((int)a_currency).ToString(), a_cost.ToString(), balance);
        PrintEventLogs("OnSuperStarUpgrade", "Superstar_Upgrade", eventParams, a_currency.ToString(), a_cost.ToString(), balance);
    }

    /// <summary>
    /// Counts the matches played in this session; sent with the session events.
    /// </summary>
    public static void UpdateMatchCountStats()
    {
        MatchCount++;
    }
}
