using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One side of a fight: its fighters in order, the one in the ring, and the moves loaded for the
/// whole team (actions by character, reactions by character).
/// </summary>
public class TagTeam
{
    public string m_characterIdentifier;
    public List<eLoopType> m_teamLoopTypes = new List<eLoopType>();
    List<TagPlayer> m_players = new List<TagPlayer>();
    List<CharacterDetails> m_playerDetails = new List<CharacterDetails>();
    Dictionary<CharacterDetails, List<MoveInfo>> m_actions = new Dictionary<CharacterDetails, List<MoveInfo>>();
    Dictionary<CharacterDetails, List<MoveInfo>> m_reactions = new Dictionary<CharacterDetails, List<MoveInfo>>();
    int m_activeIndex;
    int m_toBeTaggedIn = -1;
    int m_justTaggedOut = -1;
    bool m_isPlayer;

    public List<TagPlayer> PlayerList { get { return m_players; } }
    public int PlayerCount { get { return m_players.Count; } }
    public List<CharacterDetails> PlayerDetails { get { return m_players.Select(q => q.CharacterDetails).ToList(); } }

    public void Init(List<CharacterDetails> a_characters, string a_teamName)
    {
        m_characterIdentifier = a_teamName;
        m_isPlayer = a_teamName == "Player1";
        m_players.Clear();
        m_playerDetails.Clear();
        m_activeIndex = 0;
        for (int i = 0; i < a_characters.Count; i++)
        {
            if (a_characters[i] == null) continue;
            TagPlayer player = new TagPlayer();
            player.m_isPlayer = m_isPlayer;
            player.SetMyTeamReff(this);
            m_playerDetails.Add(a_characters[i]);
            m_players.Add(player);
        }
    }

    // Makes each fighter's object with its engine parts; only the first one fights at the start.
    public void Spawn(bool a_isPlayer, Transform a_parent)
    {
        for (int i = 0; i < m_players.Count; i++)
        {
            CharacterDetails details = m_playerDetails[i];
            m_players[i].PreInitialiaze(details, details.CurrentHealthFactor * details.Health);
            GameObject obj = new GameObject(m_characterIdentifier + "_" + details.CharNameEnum);
            obj.transform.parent = a_parent;
            ControlsScript controls = obj.AddComponent<ControlsScript>();
            controls.Setup(a_isPlayer ? 1 : 2);
            m_players[i].Initialiaze(controls);
            m_players[i].m_moveMap = new MoveMapBase();
            m_players[i].m_moveMap.Init(m_players[i]);
        }
    }

    public void LoadMoves()
    {
        for (int i = 0; i < m_players.Count; i++)
        {
            TagPlayer p = m_players[i];
            // The move assets are loaded from Resources; a move set missing there leaves the
            // character with the moves its cards make.
            try
            {
                Utility.LoadTaunt(this, p, p.CharacterDetails);
                Utility.LoadAllSuccess(this, p, p.CharacterDetails);
                Utility.LoadAllInitsLoops(this, p, p.CharacterDetails);
                Utility.LoadAllPinsAndSubmissions(this, p, p.CharacterDetails);
                Utility.LoadAllCharge(this, p, p.CharacterDetails);
            }
            catch (System.Exception e)
            {
                Debug.Log("Move assets missing for " + p.CharacterDetails.m_name + ": " + e.Message);
            }
        }
    }

    // The reversals answer the other team's loop types: both teams' moves are loaded first.
    public void LoadReversals(TagTeam a_oppTeam)
    {
        for (int i = 0; i < m_players.Count; i++)
        {
            TagPlayer p = m_players[i];
            try { Utility.LoadAllReversals(this, a_oppTeam, p.CharacterDetails); }
            catch (System.Exception e) { Debug.Log("Reversal assets missing for " + p.CharacterDetails.m_name + ": " + e.Message); }
            List<MoveInfo> moves = GetActions(p.CharacterDetails).Concat(GetReactionList(p.CharacterDetails)).Where(q => q != null).Distinct().ToList();
            p.CharInfo.moves = moves.ToArray();
            p.m_moveMap.SetMoveLookUp(p.CharInfo.moves);
            p.GetControlScript().MoveSet.attackMoves = p.CharInfo.moves;
            p.HealthMgr.SetCharacterControllers(p.GetControlScript());
            p.HealthMgr.InitHealth();
        }
    }

    List<MoveInfo> GetActions(CharacterDetails a_char)
    {
        if (!m_actions.ContainsKey(a_char)) m_actions[a_char] = new List<MoveInfo>();
        return m_actions[a_char];
    }

    public void AddAction(List<MoveInfo> a_moves, CharacterDetails a_char)
    {
        List<MoveInfo> list = GetActions(a_char);
        foreach (MoveInfo m in a_moves)
            if (m != null && !list.Contains(m)) list.Add(m);
    }

    public List<MoveInfo> GetReactionList(CharacterDetails a_char)
    {
        if (!m_reactions.ContainsKey(a_char)) m_reactions[a_char] = new List<MoveInfo>();
        return m_reactions[a_char];
    }

    public void AddReaction(MoveInfo a_move, CharacterDetails a_char)
    {
        GetReactionList(a_char).Add(a_move);
    }

    public void ConcatReactions(List<MoveInfo> a_moves, CharacterDetails a_char)
    {
        GetReactionList(a_char).AddRange(a_moves);
    }

    public void FilterReactionsForNull(CharacterDetails a_char)
    {
        GetReactionList(a_char).RemoveAll(q => q == null);
    }

    public void OnTag()
    {
        if (m_toBeTaggedIn < 0 || m_toBeTaggedIn >= m_players.Count || m_toBeTaggedIn == m_activeIndex) return;
        m_justTaggedOut = m_activeIndex;
        m_activeIndex = m_toBeTaggedIn;
        m_toBeTaggedIn = -1;
        m_players[m_justTaggedOut].GetControlScript().ResetData();
        SetPlayerObjectStates();
    }

    void SetPlayerObjectStates()
    {
        for (int i = 0; i < m_players.Count; i++)
            m_players[i].SetPlayerObjectState(i == m_activeIndex);
    }

    public void DisableNonPlaying() { SetPlayerObjectStates(); }
    public TagPlayer GetActiveTagPlayer() { return m_players[m_activeIndex]; }
    public ControlsScript GetActivePlayer() { return m_players[m_activeIndex].GetControlScript(); }
    public GameObject GetActivePlayerObject() { return m_players[m_activeIndex].GetGameObject(); }
    public string GetActiveCharacterName() { return m_players[m_activeIndex].CharacterDetails.m_name; }
    public ControlsScript GetPlayerAtIndex(int a_index) { return m_players[a_index].GetControlScript(); }
    public GameObject GetPlayerObjectAtIndex(int a_index) { return m_players[a_index].GetGameObject(); }
    public CharacterDetails GetPlayerDetails(int a_index) { return a_index >= 0 && a_index < m_players.Count ? m_players[a_index].CharacterDetails : null; }
    public int GetSize() { return m_players.Count; }
    public int GetPlayerIndex() { return m_activeIndex; }
    public int GetPlayerIndexToBeTaggedIn() { return m_toBeTaggedIn; }
    public int GetPlayerJustTaggedOutIndex() { return m_justTaggedOut; }
    public void SetPlayerToBeTaggedIn(int a_index) { m_toBeTaggedIn = a_index; }

    public int GetPlayerIndexByGender(bool a_isMale)
    {
        for (int i = 0; i < m_players.Count; i++)
            if (i != m_activeIndex && m_playerDetails[i].m_IsMale == a_isMale) return i;
        return -1;
    }

    public CharacterDetails GetPlayerDetailsByGender(bool a_isMale)
    {
        CharacterDetails found = m_playerDetails.FirstOrDefault(q => q.m_IsMale == a_isMale);
        return found != null ? found : m_playerDetails.FirstOrDefault();
    }

    // The first team mate from a_from on that is not in the ring.
    public int SomeFunc2_3v3(int a_from)
    {
        for (int i = a_from; i < m_players.Count; i++)
            if (i != m_activeIndex) return i;
        return -1;
    }

    public void SetRotationForNonPlaying(float a_angle)
    {
        for (int i = 0; i < m_players.Count; i++)
            if (i != m_activeIndex && m_players[i].GetGameObject() != null)
                m_players[i].GetGameObject().transform.eulerAngles = new Vector3(0f, a_angle, 0f);
    }

    public void ClearAnimationData()
    {
        m_actions.Clear();
        m_reactions.Clear();
        m_teamLoopTypes.Clear();
    }

    public void Clear()
    {
        for (int i = 0; i < m_players.Count; i++)
            if (m_players[i].CharacterDetails != null) m_players[i].Clear();
        m_players.Clear();
        m_playerDetails.Clear();
        ClearAnimationData();
    }
}
