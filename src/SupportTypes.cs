using System;
using System.Collections.Generic;

/// <summary>
/// One row of a model or matrix: its text cells, the linked objects and their reference indices.
/// </summary>
[Serializable]
public class Row : ICloneable
{
    public List<string> cells = new List<string>();
    public List<UnityEngine.Object> objectCells = new List<UnityEngine.Object>();
    public List<int> referenceIndex = new List<int>();

    public Row() { }

    public Row(int columns)
    {
        for (int i = 0; i < columns; i++)
        {
            cells.Add(string.Empty);
            objectCells.Add(null);
            referenceIndex.Add(0);
        }
    }

    public object Clone()
    {
        return new Row { cells = new List<string>(cells), objectCells = new List<UnityEngine.Object>(objectCells), referenceIndex = new List<int>(referenceIndex) };
    }
}

/// <summary>
/// How a model's data is fetched and stored: through the CDN JSON store.
/// </summary>
[Serializable]
public class SyncProtocol
{
    [NonSerialized] public iCDNUnityJSON instance = new iCDNUnityJSON();
    public bool isValid { get { return instance != null; } }
}

public enum AdditionType { none, attribute }

public static class Constants
{
    public const long SECS_PER_MIN = 60;
}

public enum SendClanMessageCode { SET_ACTIVATED, FIGHT_STARTED }

[Serializable]
public class PlaylistItem
{
    public string _clipPath;
    public float _volume = 1f;
}

/// <summary>
/// Plays the clips of a playlist one after the other on a music source; at the end it stops,
/// loops or goes on with the next playlist file.
/// </summary>
public class Playlist
{
    private PlaylistInformationObject m_info;
    private int m_index;
    public bool _Paused;

    public void Initialize(PlaylistInformationObject info)
    {
        m_info = info;
        m_index = info != null && info._restartState == ePlaylistRestartState.Continue ? UnityEngine.PlayerPrefs.GetInt("Playlist_" + info.name, 0) : 0;
        _Paused = false;
    }

    /// <summary>
    /// Remembers where the playlist stands so that a Continue playlist goes on from there.
    /// </summary>
    public void SavePlaylistState()
    {
        if (m_info != null) UnityEngine.PlayerPrefs.SetInt("Playlist_" + m_info.name, m_index);
    }

    /// <summary>
    /// Plays the next clip; AudioManager calls it again once the source has finished.
    /// </summary>
    public void Play(AudioManagerSource source)
    {
        if (m_info == null || m_info._items == null || source == null) return;
        if (_Paused && m_info._restartState == ePlaylistRestartState.Restart) m_index = 0;
        _Paused = false;
        if (m_index >= m_info._items.Count)
        {
            if (m_info._endState == ePlaylistEndState.PlayNext && !string.IsNullOrEmpty(m_info._nextPlaylistFile))
            {
                PlaylistInformationObject next = UnityEngine.Resources.Load<PlaylistInformationObject>("28_Playlists/" + m_info._nextPlaylistFile);
                if (next != null) m_info = next;
            }
            else if (m_info._endState != ePlaylistEndState.Loop) return;
            m_index = 0;
            if (m_info._items.Count == 0) return;
        }
        PlaylistItem item = m_info._items[m_index++];
        UnityEngine.AudioClip clip = UnityEngine.Resources.Load<UnityEngine.AudioClip>(item._clipPath);
        if (clip != null) source.PlayAudio(clip, item._volume);
    }

    public void PausePlaylist() { _Paused = true; }

    public void ForceStopPlaylist()
    {
        _Paused = true;
        m_index = 0;
    }
}

/// <summary>
/// A camera's post process: registers itself so that all can be switched at once, and loads its
/// settings.
/// </summary>
public class PostProcessingScriptable : UnityEngine.MonoBehaviour
{
    public string m_PPSettingsPath = "PostProcessSettings/PostProcessSettings";
    [NonSerialized] public bool m_bIsRegistered;
    [NonSerialized] public UnityEngine.Object m_Settings;

    void OnEnable() { PostProcessingRegistry.Register(this); RefreshAssets(); }
    void OnDestroy() { PostProcessingRegistry.Unregister(this); }

    public void RefreshAssets() { m_Settings = UnityEngine.Resources.Load(m_PPSettingsPath); }
}
