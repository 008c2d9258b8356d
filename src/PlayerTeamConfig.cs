/*
 * Holds one team event configuration: its ID, team type, on flag, active window and declared
 * winning show. ReadPlayerTeamConfig parses a '|' separated line and fills the show types that
 * belong to the team type. Pack and LoadData save and restore the player's side of it (ID, team
 * type, chosen show and end date) with the "#$" separator. IsOnAndActive checks the on flag and
 * whether the multiplayer current time falls inside the window.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections.Generic;

public class PlayerTeamConfig
{
	#region variables
     
    private ePlayerTeamType m_TeamType;
    private bool m_IsON;
    private DateTime m_StartDateTime;
    private DateTime m_EndDateTime;
    private string m_strConfigID = string.Empty;

    /// <summary>
    /// Count of columns a line needs for the optional sixth field, the declared winning show, to be
    /// read.
    /// </summary>
    private int m_ColumnWinShowType = 6;
    private eShowType m_WINShowTypeDeclared = eShowType.NONE;

    /// <summary>
    /// Incoming config lines use '|', while Pack and LoadData use "#$", so the two formats can't be
    /// mixed.
    /// </summary>
    private char[] m_ParserDelimiter = new char[] { '|' };
    private string[] m_SaveDelimiter = new string[] { "#$" };
    /// <summary>
    /// Month first with a 24-hour clock; ParseExact needs this exact layout and throws
    /// FormatException on any other.
    /// </summary>
    private string m_DateTimeFormat = "MM-dd-yyyy HH:mm:ss";

    private List<eShowType> m_myShowTyes = new List<eShowType>();
    private eShowType m_SelectedShowType = eShowType.NONE;
    #endregion

    #region properties
    public string ConfigId
    {
        get { return m_strConfigID; }
    }
    public ePlayerTeamType TeamType
    {
        get { return m_TeamType; }
    }

    public bool IsON
    {
        get { return m_IsON; }
    }

    public DateTime StartDateTime
    {
        get { return m_StartDateTime; }
    }

    public DateTime EndDateTime
    {
        get { return m_EndDateTime; }
    }

    public eShowType WinShowTypeDeclared
    {
        get { return m_WINShowTypeDeclared; }
    }

    public List<eShowType> MyShowTypes
    {
        get { return m_myShowTyes; }
    }

    public eShowType MySelectedShowType
    {
        get { return m_SelectedShowType; }
    }
    #endregion

    #region public functions
    public PlayerTeamConfig()
    { 
    }

    ~PlayerTeamConfig()
    { 
    }

    public void ReadPlayerTeamConfig(string a_lineStr)
    {
        string[] strbuf = a_lineStr.Trim().Split(m_ParserDelimiter);
        int index = 0;
        while (index < strbuf.Length)
        {
            // Fields go in order: ID, team type, on flag, start, end and optional win show.
            // Unknown team or show names fall back to NONE.
            m_strConfigID                   = strbuf[index++].Trim();
            m_TeamType                      = Utility.ParseEnum<ePlayerTeamType>(ePlayerTeamType.NONE, strbuf[index++].Trim());
            // Only the exact uppercase YES turns the config on; yes or Y leave it off.
            m_IsON                          = strbuf[index++].Trim().Equals("YES");
            // The date fields are not trimmed, so they must carry no surrounding spaces for
            // ParseExact to accept them.
            m_StartDateTime                 = DateTime.ParseExact(strbuf[index++], m_DateTimeFormat, CultureInfo.InvariantCulture);
            m_EndDateTime                   = DateTime.ParseExact(strbuf[index++], m_DateTimeFormat, CultureInfo.InvariantCulture);
            // With five columns the win show keeps its previous value. With six, index 5 is read.
            if (strbuf.Length >= m_ColumnWinShowType)
                m_WINShowTypeDeclared       = Utility.ParseEnum<eShowType>(eShowType.NONE, strbuf[index++].Trim());
            // This appends to m_myShowTyes without clearing it, so every call adds the pair again.
            AssignShowTypes();
        }
    }

    public void UpdateValuesofSavedConfig(PlayerTeamConfig _config)
    {
        // Only the on flag, start date and declared winner are refreshed. The ID, team type, end
        // date and the player's selected show are left as saved.
        m_IsON = _config.m_IsON;
        m_StartDateTime = _config.m_StartDateTime;
        m_WINShowTypeDeclared = _config.m_WINShowTypeDeclared;
    }

    public bool IsOnAndActive()
    {
        if (!m_IsON)
            return false;

        // Both bounds are exclusive, so at exactly the start or end time the config is not active.
        if (DateTime.Compare(BriviTec.BriviTecMultiplayer.Instance.CurrentDateTime, StartDateTime) > 0 && 
            DateTime.Compare(BriviTec.BriviTecMultiplayer.Instance.CurrentDateTime, EndDateTime) < 0)
            return true;

        return false;
    }

    private void AssignShowTypes()
    {
        // Team types other than these two add no show types.
        switch (m_TeamType)
        {
            case ePlayerTeamType.RAW_VS_SMACKDOWN:
                m_myShowTyes.Add(eShowType.RAW);
                m_myShowTyes.Add(eShowType.SMACKDOWN);
                break;
            case ePlayerTeamType.ICONS_VS_FREE_AGENTS:
                m_myShowTyes.Add(eShowType.ICONS);
                m_myShowTyes.Add(eShowType.FREE_AGENTS);
                break;
        }
    }

    #region Maintaining User configurations
    public void SetSelectedShowType(eShowType a_showType)
    {
        m_SelectedShowType = a_showType;
    }

    public void PrintTeamConfig()
    {
        // LogError is used for every line, so the dump shows as errors in the console.
        Debug.LogError("Config ID = " + m_strConfigID);
        Debug.LogError("Config Type = " + m_TeamType);
        Debug.LogError("IS ON = " + m_IsON);
        Debug.LogError("Start Date = " + m_StartDateTime.ToString());
        Debug.LogError("End Date = " + m_EndDateTime.ToString());
        Debug.LogError("Selected Show Type = " + m_SelectedShowType.ToString());
    }

    public string Pack()
    {        
        // Produces ID#$TeamType#$SelectedShow#$EndDate in the order LoadData reads. The start date
        // and on flag are not saved.
        return m_strConfigID + m_SaveDelimiter[0] +
               m_TeamType.ToString() + m_SaveDelimiter[0] +               
               m_SelectedShowType.ToString() + m_SaveDelimiter[0] +
               m_EndDateTime.ToString(m_DateTimeFormat, CultureInfo.InvariantCulture);
    }

    public void LoadData(string a_data)
    {
        // Expects the four parts written by Pack; a string with fewer parts runs the index past
        // the array.
        string[] strbuf = a_data.Split(m_SaveDelimiter, StringSplitOptions.None);
        int index = 0;
        if (strbuf.Length > 0)
        {
            while (index < strbuf.Length)
            {
                m_strConfigID       = strbuf[index++].Trim();
                m_TeamType          = Utility.ParseEnum(ePlayerTeamType.NONE, strbuf[index++].Trim());                
                // A show name that no longer parses falls back to NONE.
                m_SelectedShowType  = Utility.ParseEnum(eShowType.NONE, strbuf[index++].Trim());
                m_EndDateTime       = DateTime.ParseExact(strbuf[index++].Trim(), m_DateTimeFormat, CultureInfo.InvariantCulture);              
            }
        }
    }
    #endregion    
    #endregion
}
