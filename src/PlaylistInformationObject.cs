/*
 * Asset describing one playlist, with its items, end and restart settings, and the name of a
 * following playlist file; AudioManager loads it from Resources and passes it to
 * Playlist.Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaylistInformationObject : ScriptableObject
{
	#region Public Fields

    public List<PlaylistItem> _items;

    public ePlaylistEndState _endState;
    public ePlaylistRestartState _restartState;
    public string _nextPlaylistFile;

	#endregion Public Fields

	#region Public Methods

    public void Initialize()
    {
        _items = new List<PlaylistItem>();
    }
	#endregion Public Methods
}
