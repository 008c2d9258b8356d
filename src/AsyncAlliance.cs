using System.Collections.Generic;
using BriviTec;

/// <summary>
/// The alliance part of the async layer: the clan icon kept in a clan's custom data.
/// </summary>
public class AsyncAlliance
{
    public enum AllianceAPIs { None, ClanInfo, ClanMembers, ClanSavedData, ClanWallet, ClanLock, ClanActivity }

    public static string ClanIcon(RG_Clan clan) { return clan == null ? string.Empty : ClanIcon(clan.customData); }

    // {"clanIcon":"icon_3"} gives "icon_3"; anything else gives "".
    public static string ClanIcon(string customData)
    {
        Dictionary<string, object> d = string.IsNullOrEmpty(customData) ? null : Playblazer.MiniJSON.Json.Deserialize(customData) as Dictionary<string, object>;
        object icon;
        return d != null && d.TryGetValue("clanIcon", out icon) && icon != null ? icon.ToString() : string.Empty;
    }

    public void UnSubscribeListener() { }
}
