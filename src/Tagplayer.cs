using UnityEngine;

/// <summary>
/// One fighter in a tag team; set up in two steps, PreInitialiaze with data and then Initialiaze
/// once its ControlsScript exists.
/// </summary>
public class TagPlayer
{
    #region Public Members
    /// <summary>
    /// denotes if this player is  UFE player1
    /// </summary>
    public bool m_isPlayer;
    /// <summary>
    /// UFE Character info
    /// </summary>
    UFECharacterInfo m_charInfo;
    /// <summary>
    /// CharacterDetails containing character details and type of deck
    /// </summary>
    CharacterDetails m_charDetail;
    /// <summary>
    /// GameObject of player
    /// </summary>
    GameObject m_playerObject;
    /// <summary>
    /// ControlScript of player
    /// </summary>
    ControlsScript m_controlScript;
    /// <summary>
    /// Deck type of players team (e.g. HP/SP/TP)
    /// </summary>
    public Deck m_currentDeck;
    /// <summary>
    /// mapping within all moves of player to available move in current deck
    /// </summary>
    public MoveMapBase m_moveMap;
    TagTeam m_myTeam;

    /// <summary>
    /// Throws until Initialiaze has supplied a control script.
    /// </summary>
    public HealthManager HealthMgr
    {
        get
        {
            return m_controlScript.MyHealthManager;
        }
    }
    #endregion

    #region TagPlayer methods
    /// <summary>
    /// CharacterDetails containing character details and type of deck
    /// </summary>
    public CharacterDetails CharacterDetails
    {
        get
        {
            return m_charDetail;
        }
    }

    /// <summary>
    /// UFE Character info
    /// </summary>
    public UFECharacterInfo CharInfo
    {
        get
        {
            return m_charInfo;
        }
    }
    /// <summary>
    /// Assigns character details and loads character info
    /// </summary>
    /// <param name="a_charDetails"></param>
    /// <param name="a_health"></param>
    public void PreInitialiaze(CharacterDetails a_charDetails, float a_health)
    {
        m_charDetail = a_charDetails;
        m_charInfo = UFE.LoadCharacters(a_charDetails, m_isPlayer,a_health);
        m_currentDeck = GameManager.Instance.MyWareHouse.MyDeckCollection.GetDeckForKey(a_charDetails, m_isPlayer, true, GameManager.Instance.MyTagManager.OpponentTagTeam.GetPlayerDetailsByGender(a_charDetails.m_IsMale));
    }

    /// <summary>
    /// Links both ways: the control script receives this player's details, info and a back
    /// reference to this object.
    /// </summary>
    public void Initialiaze(ControlsScript a_controlScript)
    {
        m_controlScript = a_controlScript;
        m_playerObject = m_controlScript.gameObject;
        m_controlScript.CharacterDetailsRef = m_charDetail;
        m_controlScript.myInfo = m_charInfo;
        m_controlScript.m_myTagPlayer = this;
    }

    /// <summary>
    /// Sets refrence of team it belongs to 
    /// In teamA tagTeam of player is reffered 
    /// In teamB tagTeam of opponent is reffered 
    /// </summary>
    /// <param name="a_tagTeam"></param>
    public void SetMyTeamReff(TagTeam a_tagTeam)
    {
        m_myTeam = a_tagTeam;
    }

    public TagTeam GetMyTeamReff()
    {
        return m_myTeam;
    }

    /// <summary>
    /// Gets controls script
    /// </summary>
    /// <returns></returns>
    public ControlsScript GetControlScript()
    {
        return m_controlScript;
    }

    /// <summary>
    /// Gets gameobject of player
    /// </summary>
    /// <returns></returns>
    public GameObject GetGameObject()
    {
        return m_playerObject;
    }

    /// <summary>
    /// Sets active state of player game object
    /// </summary>
    /// <param name="a_active"></param>
    public void SetPlayerObjectState(bool a_active)
    {
        m_playerObject.SetActive(a_active);
    }

    /// <summary>
    /// Gets CharacterDetails containing character details and type of deck
    /// </summary>
    /// <returns></returns>
    public CharacterDetails GetCharacterDetails()
    {
        return m_charDetail;
    }

    /// <summary>
    /// Clears character data belonging to deactivated player
    /// </summary>
    public void Clear()
    {
        m_controlScript = null;
        m_charInfo.moves = null;
        m_charInfo = null;
        if (m_charDetail != null)
        {
            m_charDetail.ResetAbilities();
            m_charDetail = null;
        }
        m_playerObject = null;
        m_currentDeck = null;
        m_moveMap.clear();
        m_moveMap = null;
    }
    #endregion
}
