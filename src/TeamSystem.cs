/*
 * Builds a Team for each mode in MODES, with its own key and a slot key chosen by mode, and loads
 * it; until InitializeTeamSystem runs, every lookup finds nothing. Lookup by mode falls back to
 * the story team, while the named getters return null for a mode that has no team.
 */
using System.Collections.Generic;

/// <summary>
/// The player's teams, one for each game mode that takes a squad.
/// </summary>
public class TeamSystem
{
    /// <summary>
    /// Filled only by InitializeTeamSystem.
    /// </summary>
    Dictionary<eGameMode, Team> m_teams = new Dictionary<eGameMode, Team>();

    // The modes that keep a team, each in PlayerPrefs under its key.
    public static readonly eGameMode[] MODES = { eGameMode.STORY_MODE, eGameMode.PVE_EVENT, eGameMode.PVP_EVENT, eGameMode.PVP_RIVAL, eGameMode.PVP_DEFENSE, eGameMode.ALLIANCE_EVENT };
    /// <summary>
    /// The key is the enum name after "Team_", for example "Team_STORY_MODE".
    /// </summary>
    public static string Key(eGameMode a_mode) { return "Team_" + a_mode; }

    public void InitializeTeamSystem()
    {
        // Running it again replaces every team with a freshly loaded one.
        m_teams.Clear();
        foreach (eGameMode mode in MODES)
        {
            // Defense gets its own slot key, PvE and alliance events share one, and story, PvP
            // event and rival use "CharacterSlots".
            string slots = mode == eGameMode.PVP_DEFENSE ? "CharacterSlotsDefense" : (mode == eGameMode.PVE_EVENT || mode == eGameMode.ALLIANCE_EVENT ? "CharacterSlotsPvE" : "CharacterSlots");
            Team team = new Team(Key(mode), slots);
            team.Load();
            m_teams[mode] = team;
        }
    }

    public Team GetTeam(eGameMode a_mode)
    {
        Team team;
        // A mode outside MODES gets the story team, which is itself null before initialization.
        return m_teams.TryGetValue(a_mode, out team) ? team : GetStoryModeTeam;
    }

    public Team GetTeam(eVersusMode a_mode)
    {
        // RIVALS maps to the rival team; every other versus mode maps to the PvP event team.
        return GetTeam(a_mode == eVersusMode.RIVALS ? eGameMode.PVP_RIVAL : eGameMode.PVP_EVENT);
    }

    Team Find(eGameMode a_mode)
    {
        Team team;
        return m_teams.TryGetValue(a_mode, out team) ? team : null;
    }

    public Team GetStoryModeTeam { get { return Find(eGameMode.STORY_MODE); } }
    public Team GetPvEEventTeam { get { return Find(eGameMode.PVE_EVENT); } }
    public Team GetPvPEventTeam { get { return Find(eGameMode.PVP_EVENT); } }
    public Team GetPvPRivalTeam { get { return Find(eGameMode.PVP_RIVAL); } }
    public Team GetPvPRivalDefenseTeam { get { return Find(eGameMode.PVP_DEFENSE); } }
}
