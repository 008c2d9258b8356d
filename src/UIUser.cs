/*
 * Turns server users into alliance member rows, copying name, role text, trophies, level and
 * stats, and numbers the rows in enumeration order.
 */
using BriviTec;
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class UIUser
{
    public static bool isPlayerOwner = false;

    public string name;

    public string position;

    public int donated;

    public int rank;

    public int serial;

    public int level;

    public int trophies;

    public int highestpoint;

    public Color color;

    public ClanRole positionState;

    public string command;

    public RG_User rgUser;

    public bool IsYou;

    public DORTEDEXPlayerStats stats;

	public UIUser()
	{
	}

	public void SetPosition(ClanRole state)
	{
		positionState = state;
	}

	public UIUser Copy(RG_User rgUser)
	{
		name = rgUser.name;
		position = PanelMenuAlliance.GetRoleText(rgUser.clanRole);
		positionState = rgUser.clanRole;
		trophies = rgUser.profileScores.rank;
		// Shows levels of zero or below as 1.
		level = ((rgUser.profileScores.level > 0) ? rgUser.profileScores.level : 1);
		this.rgUser = rgUser;
		// Co-leaders get the demote command; every other role gets promote.
		command = ((positionState != ClanRole.co_leader) ? "Promote" : "Demote");
		stats = AllianceDORTEDEXPlayerStats.GetITBPlayerStats(rgUser);
		// donated keeps its default of 0 when no stats are found.
		if (stats != null)
		{
			donated = stats.donationCount;
		}
		return this;
	}
}

public static class UserExtension
{
	public static List<UIUser> ToUIUsers<T>(this IEnumerable<T> rgUsers) where T : RG_User
	{
		List<UIUser> list = new List<UIUser>();
		int num = 1;
		foreach (RG_User rgUser in rgUsers)
		{
			UIUser uIUser = new UIUser().Copy(rgUser);
			// Ranks start at 1 and follow the input order, not any score.
			uIUser.rank = num++;
			list.Add(uIUser);
		}
		return list;
	}

	public static List<UIUser> ToUIUsers<T>(this IEnumerable<T> rgUsers, string you) where T : RG_User
	{
		List<UIUser> list = new List<UIUser>();
		int num = 1;
		foreach (RG_User rgUser in rgUsers)
		{
			UIUser uIUser = new UIUser().Copy(rgUser);
			// Finds the local player by comparing display names.
			uIUser.IsYou = (uIUser.name == you);
			uIUser.rank = num++;
			list.Add(uIUser);
		}
		return list;
	}

	public static List<UIUser> ToUIUserOrder(this IEnumerable<UIUser> UIuser)
	{
		List<UIUser> list = new List<UIUser>();
		int num = 1;
		foreach (UIUser item in UIuser)
		{
			// Renumbers the given objects in place, so the caller's instances get the new ranks
			// too.
			item.rank = num++;
			list.Add(item);
		}
		return list;
	}
}
