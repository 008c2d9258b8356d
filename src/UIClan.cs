/*
 * Holds one alliance as shown in clan lists and detail panels. Copy fills it from a server clan
 * object, and the text properties format its values for display. ClanExtension maps a sequence of
 * server clans to these objects in order, and ChangeType lets the view step the privacy setting
 * forward or back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIClan
{
    public string serial = "000.";

    public string name;

    public string tag;

    public string description;

    public string location;

    public int maxMemberCount;

    public int onlineMemberCount;

    public int trophyCount;

    public int wonPoints;

    public int level;

    public UIClanActionState actionState;

    public Texture2D image;

    public Color color;

    public string clanIcon;

    public BriviTec.ClanPrivacy ctype;

    public string type
    {
        get
        {
            return ctype.ToString();
        }
    }

    public string typeTxt
    {
        get
        {
            return "TYPE: " + type.ToUpper();
        }
    }

    public string locatonTxt
    {
        get
        {
            return "LOCATION:     " + location.ToUpper();
        }
    }

    public string clanTagTxt
    {
        get
        {
            return "CLAN TAG: " + tag;
        }
    }

    public string memebersTagTxt
    {
        get
        {
            return "MEMBERS: " + onlineMemberCount.ToString();
        }
    }

    public string membersStatusTxt
    {
        get
        {
            return "/" + maxMemberCount.ToString();
        }
    }

    public string onlineMemberCountTxt
    {
        get
        {
            // Pads single-digit counts with a leading zero: 7 becomes '07', while 12 stays '12'.
            return ((onlineMemberCount < 10) ? "0" : string.Empty) + onlineMemberCount;
        }
    }

    public UIClan()
    {
    }

    /// <summary>
    /// Copies only name, tag and description; counts, privacy, icon and all other fields keep their
    /// defaults.
    /// </summary>
    public UIClan(UIClan clan)
    {
        name = clan.name;
        tag = clan.tag;
        description = clan.description;
    }

    public UIClan Copy(UIClan clan)
    {
        name = clan.name;
        tag = clan.tag;
        description = clan.description;
        return this;
    }

    public UIClan Copy(BriviTec.RG_Clan clan)
    {
        name = clan.name;
        tag = clan.tag;
        description = clan.description;
        description = clan.description;
        // Takes the member cap from the game's global clan creation rules, not from the clan
        // itself.
        maxMemberCount = GameManager.Instance.m_clanRulesDataList.createRules.clanMaxMembers;
        onlineMemberCount = clan.memberCount;
        ctype = clan.privacy;
        location = clan.country.ToLower();
        if (clan.profileScores != null)
        {
            trophyCount = clan.profileScores.rank;
        }
        else
        {
            trophyCount = 0;
        }
        string text = AsyncAlliance.ClanIcon(clan);
        // Builds the icon name from the clan's icon value, falling back to '01' when that value is
        // null or empty.
        clanIcon = "Alliance_" + (string.IsNullOrEmpty(text) ? "01" : text);
        return this;
    }

    /// <summary>
    /// Resets only the editable text fields and the action state; counts, privacy and icon are left
    /// as they were.
    /// </summary>
    public void Clear()
    {
        name = (tag = (description = string.Empty));
        actionState = UIClanActionState.none;
    }

    public void ChangeType(int direction)
    {
        List<string> list = Enum.GetNames(typeof(BriviTec.ClanPrivacy)).ToList();
        string name = Enum.GetName(typeof(BriviTec.ClanPrivacy), ctype);
        int num = list.IndexOf(name);
        // Moves through the privacy names by direction and clamps at both ends, so stepping past
        // the last value stays on it. Casting the index back to the enum assumes the enum values
        // run from 0 in declaration order.
        num = Mathf.Clamp(num + direction, 0, list.Count - 1);
        ctype = (BriviTec.ClanPrivacy)num;
    }
}

public static class ClanExtension
{
    public static List<UIClan> ToClans<T>(this IEnumerable<T> rgClans) where T : BriviTec.RG_Clan
    {
        List<UIClan> list = new List<UIClan>();
        foreach (BriviTec.RG_Clan rgClan in rgClans)
        {
            list.Add(new UIClan().Copy(rgClan));
        }
        return list;
    }
}
