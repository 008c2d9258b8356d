using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the player and opponent tag teams; most accessors assume both teams were initialized and
/// will throw a null reference otherwise.
/// </summary>
public class TagManager
{
    #region Private Members
    private TagTeam m_playerTagTeam;
    public TagTeam PlayerTagTeam
    {
        get
        {
            return m_playerTagTeam;
        }
    }
    private TagTeam m_opponentTagTeam;
    public TagTeam OpponentTagTeam
    {
        get
        {
            return m_opponentTagTeam;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Initializes player tag group. This will contain all the tag members in this chain
    /// </summary>
    /// <param name="a_playerTagList"></param>
    /// <param name="a_teamName"></param>
    public void InitPlayerTagTeam(List<CharacterDetails> a_playerTagList,string a_teamName)
    {
        // A fresh team replaces any previous one without clearing it, so call Clear first to
        // release old character data.
        m_playerTagTeam = new TagTeam();
        m_playerTagTeam.Init(a_playerTagList,a_teamName);
    }

    /// <summary>
    /// Initializes opponent tag group. This will contain all the tag members in this chain
    /// </summary>
    /// <param name="a_OppTagList"></param>
    /// <param name="a_teamName"></param>
    public void InitOpponentTagTeam(List<CharacterDetails> a_OppTagList, string a_teamName)
    {
        m_opponentTagTeam = new TagTeam();
        m_opponentTagTeam.Init(a_OppTagList,a_teamName);
    }

    /// <summary>
    /// Active player performs the tag. 
    /// e.g. In A->B chain when A performs tag, A will be deactivated and B will become active
    /// </summary>
    /// <param name="a_isPlayer"></param>
    public void OnTag(bool a_isPlayer)
    {
        if (a_isPlayer)
        {
            PlayerTagTeam.OnTag();
        }
        else
        {
            OpponentTagTeam.OnTag();
        }
        // Arguments are complementary, so exactly one side is reset per tag.
        PanelGameSpecial.OnSpecialResetEvent.Invoke(a_isPlayer, !a_isPlayer);
        if (a_isPlayer)
            LevelManager.Instance.m_playerEnergySystem.AssignEnergySystemMax();
        else
            LevelManager.Instance.m_opponentEnergySystem.AssignEnergySystemMax();
    }

    /// <summary>
    /// Membership is decided by a substring match on the object name, so any name containing the
    /// player identifier counts as player side.
    /// </summary>
    public bool IsPlayerGroup(GameObject a_gameObj)
    {
        return a_gameObj.name.Contains(PlayerTagTeam.m_characterIdentifier);
    }

    /// <summary>
    /// Gets name of the current player
    /// </summary>
    /// <returns></returns>
    public string GetActivePlayerName()
    {
        return PlayerTagTeam.GetActiveCharacterName();
    }

    /// <summary>
    /// Gets opponent name
    /// </summary>
    /// <returns></returns>
    public string GetActiveOpponentName()
    {
        return OpponentTagTeam.GetActiveCharacterName();
    }

    /// <summary>
    /// Gets playing character's control script
    /// </summary>
    /// <returns></returns>
    public ControlsScript GetActivePlayerControlScript()
    {
        return PlayerTagTeam.GetActivePlayer();
    }

    /// <summary>
    /// Gets playing character's control script
    /// </summary>
    /// <returns></returns>
    public ControlsScript GetActiveOpponentControlScript()
    {
        return OpponentTagTeam.GetActivePlayer();
    }

    /// <summary>
    /// Gets playing character's gameobject
    /// </summary>
    /// <returns></returns>
    public GameObject GetActivePlayerGameObject()
    {
        return PlayerTagTeam.GetActivePlayerObject();
    }

    /// <summary>
    /// Gets playing character's gameobject
    /// </summary>
    /// <returns></returns>
    public GameObject GetActiveOpponentGameObject()
    {
        return OpponentTagTeam.GetActivePlayerObject();
    }

    /// <summary>
    /// Disables all non playing characters and its associated data
    /// </summary>
    public void DisableNonPlayingCharacters()
    {
        PlayerTagTeam.DisableNonPlaying();
        OpponentTagTeam.DisableNonPlaying();
    }

    /// <summary>
    /// Gets size of player group
    /// </summary>
    /// <returns></returns>
    public int GetPlayerTeamSize()
    {
        if (PlayerTagTeam == null)
        {
            return 0;
        }
        return PlayerTagTeam.GetSize();
    }

    /// <summary>
    /// Gets size of opponent group
    /// </summary>
    /// <returns></returns>
    public int GetOpponentTeamSize()
    {
        if (OpponentTagTeam == null)
        {
            return 0;
        }
        return OpponentTagTeam.GetSize();
    }

    /// <summary>
    /// Points to the player that is to be activated on next tag
    /// </summary>
    /// <param name="playerIndex"></param>
    public void SetPlayerToBeTaggedIn(int playerIndex)
    {
        PlayerTagTeam.SetPlayerToBeTaggedIn(playerIndex);
    }

    /// <summary>
    /// Points to the opponenet that is to be activated on next tag
    /// </summary>
    /// <param name="playerIndex"></param>
    public void SetOpponentToBeTaggedIn(int playerIndex)
    {
        OpponentTagTeam.SetPlayerToBeTaggedIn(playerIndex);
    }

    /// <summary>
    /// Gets index of current player that is active
    /// </summary>
    /// <returns></returns>
    public int GetActivePlayerIndex()
    {
        return PlayerTagTeam.GetPlayerIndex();
    }

    /// <summary>
    /// Gets index of current opponent that is active
    /// </summary>
    /// <returns></returns>
    public int GetActiveOpponentIndex()
    {
        return OpponentTagTeam.GetPlayerIndex();
    }

    /// <summary>
    /// Clears tag data
    /// </summary>
    public void Clear()
    {
        if (m_playerTagTeam != null)
        {
            m_playerTagTeam.Clear();
        }
        if (m_opponentTagTeam != null)
        {
            m_opponentTagTeam.Clear();
        }

        m_playerTagTeam = null;
        m_opponentTagTeam = null;
    }

    /// <summary>
    /// Clears animation state-machine related data
    /// </summary>
    public void ClearAnimationData()
    {
        if (m_playerTagTeam != null)
        {
            m_playerTagTeam.ClearAnimationData();
        }
        if (m_opponentTagTeam != null)
        {
            m_opponentTagTeam.ClearAnimationData();
        }
    }
    #endregion
}
