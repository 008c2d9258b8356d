/*
 * Holds the player's settings (battery saver flag, graphics level, resolution factor) and moves
 * them between PlayerPrefs and the AudioManager singleton. Load reads each key and falls back to a
 * default when the key is absent. Save writes back only the three mute flags, and ResetData
 * deletes those keys and reloads so the defaults take effect.
 */
using UnityEngine;

public class GameSettingsData
{
    private bool batterySaverOn;
    /// <summary>
    /// Stays at -1 until Load finds a stored "graphicsLevel" key, and Load puts it back to -1 when
    /// the key is missing; resolutionFactor follows the same rule with -1f.
    /// </summary>
    private int graphicsLevel = -1;  // -1 = not specified
    private float resolutionFactor = -1f;  //-1f = not specified

	public GameSettingsData()
	{
	}

    public bool IsBatterySaverOn
    {
        get
        {
            return batterySaverOn;
        }
        set
        {
            batterySaverOn = value;
        }
    }

    public int GraphicsLevel
    {
        get
        {
            return graphicsLevel;
        }
        set
        {
            graphicsLevel = value;
        }
    }

    public float ResoultionFactor
    {
        get
        {
            return resolutionFactor;
        }
        set
        {
            resolutionFactor = value;
        }
    }

    /// <summary>
    /// AudioManager.Instance must exist before this runs, because the mute flags are written
    /// straight into it. A stored mute value counts as muted only when it is exactly 1, so a stored
    /// 2 unmutes; the battery saver flag instead treats any nonzero value as on.
    /// </summary>
    public void Load()
	{
		// get data from player prefs                    
        //start graphics level:  (-1: default)
        if (PlayerPrefs.HasKey("graphicsLevel"))
        {
            graphicsLevel = PlayerPrefs.GetInt("graphicsLevel");
        }
        else
        {
            graphicsLevel = -1; 
        }
        if (PlayerPrefs.HasKey("resolutionFactor"))
        {
            resolutionFactor = PlayerPrefs.GetFloat("resolutionFactor");
        }
        else
        {
            resolutionFactor = -1f;
        }
        
        //start mute flags:  
        if (PlayerPrefs.HasKey("muteSFX"))
            AudioManager.Instance.MuteSFX = PlayerPrefs.GetInt("muteSFX") == 1 ? true : false;
        else
            AudioManager.Instance.MuteSFX = false;
        
        if (PlayerPrefs.HasKey("muteMusic"))
            AudioManager.Instance.MuteMusic = PlayerPrefs.GetInt("muteMusic") == 1 ? true : false;
        else
            AudioManager.Instance.MuteMusic = false;
        
        if (PlayerPrefs.HasKey("muteCommentary"))
            AudioManager.Instance.MuteCommentary = PlayerPrefs.GetInt("muteCommentary") == 1 ? true : false;
        else
            AudioManager.Instance.MuteCommentary = false;
		
        //Check quality
        QualityCheck.Init();

        if (PlayerPrefs.HasKey("IsBatterySaverOn"))
        {
            if (PlayerPrefs.GetInt("IsBatterySaverOn") == 0)
                batterySaverOn = false;
            else
                batterySaverOn = true;
        }
        else
        {
            batterySaverOn = QualityCheck.IsBatterySaverOnDefault();
        }
    }
	
	/// <summary>
	/// Takes the mute values from AudioManager rather than from this object; battery saver,
	/// graphics level and resolution factor are read by Load but are not written here.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetInt("muteSFX", AudioManager.Instance.MuteSFX ? 1 : 0);
		PlayerPrefs.SetInt("muteMusic", AudioManager.Instance.MuteMusic ? 1 : 0);
        PlayerPrefs.SetInt("muteCommentary", AudioManager.Instance.MuteCommentary ? 1 : 0);
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Removing the keys before calling Load makes all three channels fall back to unmuted;
	/// graphics, resolution and battery saver keys keep their stored values.
	/// </summary>
	public void ResetData()
	{
        PlayerPrefs.DeleteKey("muteSFX");
        PlayerPrefs.DeleteKey("muteMusic");
        PlayerPrefs.DeleteKey("muteCommentary");
		
        Load();
	}
}
