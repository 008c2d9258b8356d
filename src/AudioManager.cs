/*
 * Routes every sound request in the game through one persistent instance. Clips are looked up by a
 * source enum and a group key in groups loaded from Resources assets, then handed to the
 * AudioManagerSource child registered for that enum. Music goes to an inspector-assigned list of
 * layer sources, and whole-mix changes go to mixer snapshots. Start must run InitSources before
 * LoadAudioGroups or any play call, because it creates the tables those methods read. Voice
 * commentary is confined to VOICE_COMM1 and VOICE_COMM2 and gated by GameManager's commentary
 * setting, while playlists play on a music source and are restarted by a coroutine once that
 * source goes quiet.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    public AudioMixer mixMaster;
    public AudioMixer mixMusic;
    public AudioMixer mixSFX;
    public AudioMixer mixVO;

    /// <summary>
    /// Music layer sources, addressed by index: PlayMusicInit needs at least four, and playlists
    /// use _playlistSourceIndex. They are filled in the inspector, not by InitSources, and
    /// MuteMusic is the only mute that reaches them.
    /// </summary>
    public List<AudioManagerSource> musicSources;


    /// <summary>
    /// One child source per enum value, MUSIC excluded. InitSources keeps the first child found for
    /// each value and ignores later duplicates.
    /// </summary>
    private Dictionary<eAudioSource, AudioManagerSource> audioSources;

    /// <summary>
    /// Null until Start runs InitSources, so LoadAudioGroups and the play methods fail if called
    /// earlier.
    /// </summary>
    private Dictionary<eAudioSource, Dictionary<string, AudioGroup>> audioGroups;   // <EAudioSource, "Queued Audio Name" , Audio Group >

    /// <summary>
    /// Every AudioManagerSource child, music included, so application pause reaches the sources
    /// that audioSources leaves out.
    /// </summary>
    private AudioManagerSource[] cachedAudioManagerSources = null; 

    private Dictionary<string, Playlist> playlists;
    private int _playlistSourceIndex = 0;
    private Coroutine _playlistUpdateRoutine = null;

    //--------

    public AudioManagerSource[] CachedAudioManagerSources
    {
        get { return cachedAudioManagerSources; }
    }

    //--------

	public bool MuteSFX
	{
		get { return _muteSFX; }
		
		set
		{
			_muteSFX = value;
			
			// Muting works through each source's Volume multiplier, which is scaled by the clip's
			// group volume. Unmuting therefore restores the group volume times 1, not any level a
			// fade had reached.
			float volume = (_muteSFX ? 0f : 1f);
			
			foreach( KeyValuePair<eAudioSource, AudioManagerSource> source in audioSources )
			{
				// Everything except the two commentary sources is affected. MUSIC is never in
				// audioSources, so music answers only to MuteMusic.
				if( source.Key != eAudioSource.VOICE_COMM1 && source.Key != eAudioSource.VOICE_COMM2 ) 
					source.Value.Volume = volume;
			}
		}
	}
	
	public bool MuteCommentary
	{
		get { return _muteCommentary; }
		
		set
		{
			_muteCommentary = value;
			
			float volume = (_muteCommentary ? 0f : 1f);
			
			foreach( KeyValuePair<eAudioSource, AudioManagerSource> source in audioSources )
			{
				// This flag does not stop new VO from starting; that is gated separately by
				// GameManager.IsCommentaryOn.
				if( source.Key == eAudioSource.VOICE_COMM1 || source.Key == eAudioSource.VOICE_COMM2 ) 
					source.Value.Volume = volume;
			}
		}
	}

	public bool MuteMusic
	{
		get { return _muteMusic; }
		
		set
		{
			_muteMusic = value;
			
			float mVolume = (_muteMusic ? 0f : 1f);
			
			for( int i = 0; i < musicSources.Count; i++ )
				musicSources[i].Volume = mVolume;
		}
	}
	
	//--------
	
	private bool _muteSFX      = false;
	private bool _muteMusic    = false;
	private bool _muteCommentary    = false;


    //--------
    // vo playlists, <sound group name, index>
    private Dictionary<string, int> previousPlayedClipIndex;

    //--------

    private static bool         _loaded = false;
    public static bool          Loaded { get { return _loaded; } }


    //--------

    private static AudioManager _instance = null;
    public static AudioManager Instance { get { return _instance; } }


    //--------
    //--------
    //--------

    private void Awake()
    {
        // Any later copy destroys its own GameObject, so the first instance, kept across scene
        // loads, stays the one that Instance returns.
        if (_instance != null)
        {
            Destroy(base.gameObject); // avoid duplicates
            return;
        }

        _instance = this;
        DontDestroyOnLoad(base.gameObject);
    }

    private void Start()
    {
        InitSources();
    }

    private void OnApplicationFocus(bool focus)
    {

    }

    private void OnApplicationPause(bool pause)
    {
        // Null until Start has run InitSources.
        if (cachedAudioManagerSources != null)
        {
            for (int i = 0; i < cachedAudioManagerSources.Length; i++)
            {
                cachedAudioManagerSources[i].PauseAudio(pause);
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Playlists exist only after LoadPlaylistInfo; each one saves its own state on quit.
        if (playlists != null)
        {
            foreach (var playlist in playlists)
            {
                playlist.Value.SavePlaylistState();
            }
        }
    }

    //--------

    private void InitSources()
    {
        audioSources = new Dictionary<eAudioSource, AudioManagerSource>();
        // This overload searches this object and its active children only; inactive children are
        // not registered.
        AudioManagerSource[] sources = this.GetComponentsInChildren<AudioManagerSource>();
        cachedAudioManagerSources = new AudioManagerSource[sources.Length];

        for (int i = 0; i < sources.Length; i++)
        {
            cachedAudioManagerSources[i] = sources[i];
            // Music sources are still cached above for pausing, but they are reached through
            // musicSources, not the enum table.
            if (sources[i].source == eAudioSource.MUSIC) // skip music
                continue;

            if (!audioSources.ContainsKey(sources[i].source))
                audioSources.Add(sources[i].source, sources[i]);
        }

        audioGroups = new Dictionary<eAudioSource, Dictionary<string, AudioGroup>>();
    }

    //====================

    public void InitAudioGroups()
    {
        // load defaults
        LoadAudioGroups("Audio_UI");

        // Loaded becomes true only here, after the default UI groups load; calling LoadAudioGroups
        // on its own never sets it.
        _loaded = true;
    }
    public void LoadAudioGroups(string path)
    {
        // Paths are relative to the 14_AudioAssets folder under Resources.
        AudioManagerGroup source = Resources.Load<AudioManagerGroup>("14_AudioAssets/" + path);

        if (source == null)
        {
            Debug.LogError("Invalid audio: " + path);
            return;
        }


        int i, j;
        eAudioSource srcEnum = eAudioSource.NONE;
        List<AudioGroup> groups = null;


        for (i = 0; i < source.Sources.Count; i++)
        {
            // Each entry names its source as enum text. Enum.Parse throws on a name that is not an
            // eAudioSource member, which stops the load partway through.
            srcEnum = (eAudioSource)System.Enum.Parse(typeof(eAudioSource), source.Sources[i].Source);

            // add new source dictionary if necessary
            if (!audioGroups.ContainsKey(srcEnum))
                audioGroups.Add(srcEnum, new Dictionary<string, AudioGroup>());


            groups = source.Sources[i].Groups;
            for (j = 0; j < groups.Count; j++)
            {
                // The first loaded group with a given ID is kept. Later assets cannot replace it
                // until UnloadAudioGroups clears that source.
                if (!audioGroups[srcEnum].ContainsKey(groups[j].groupID))
                    audioGroups[srcEnum].Add(groups[j].groupID, groups[j]);
            }
        }
    }

    public void UnloadAudioGroups()
    {
        // Walks enum values by integer cast from 7 down to 0, skipping UI, UI_STATE and MUSIC, so
        // those groups survive unloading. Values outside 0 to 7 are not touched.
        int i = 7;
        eAudioSource srcEnum = eAudioSource.ENEMY;

        for (; i >= 0; i--)
        {
            srcEnum = (eAudioSource)i;

            if (srcEnum == eAudioSource.UI
             || srcEnum == eAudioSource.UI_STATE
             || srcEnum == eAudioSource.MUSIC)
                continue;

            if (audioGroups.ContainsKey(srcEnum))
            {
                audioGroups[srcEnum].Clear();
                audioGroups.Remove(srcEnum);
            }
        }

        if (playlists != null)
        {
            foreach (var playlist in playlists)
            {
                // Every loaded playlist is force-stopped, but the playlists stay registered.
                playlist.Value.ForceStopPlaylist();
            }
        }
    }


    //==============================


	public void PauseAudio(bool pause)
	{
		// Pausing switches the master mixer instantly. SpecialAudio and IntroAudio use the same
		// two snapshots with a 0.125 s or caller-given transition.
		if (mixMaster != null)
			mixMaster.FindSnapshot(pause ? "Paused" : "Default").TransitionTo(0.0f);
	}

	public void SpecialAudio (bool special)
	{
		if (mixMaster != null)
			mixMaster.FindSnapshot(special ? "Paused" : "Default").TransitionTo(0.125f);
	}

	public void IntroAudio (bool intro, float time)
	{
		if (mixMaster != null)
			mixMaster.FindSnapshot(intro ? "Paused" : "Default").TransitionTo(time);
	}

	//--------
	
    public void PlayAudio(eAudioSource source, string key, bool loop = false)
    {
		eAudioSource checkSource = source;
		// Enemy sounds share the player's groups: the lookup uses PLAYER or PLAYER_STATE, but
		// playback still goes to the ENEMY or ENEMY_STATE source.
		if(source == eAudioSource.ENEMY             ) { checkSource = eAudioSource.PLAYER;     }
		if(source == eAudioSource.ENEMY_STATE       ) { checkSource = eAudioSource.PLAYER_STATE;     }
        if(audioGroups == null                      ) { return; }
        if (!audioGroups.ContainsKey(checkSource)   ) { return; }
        
        // An unknown key yields AudioGroup.Default, whose empty clip list gives a null clip. The
        // source then has its clip set to null and Play is not called.
        AudioGroup info = (audioGroups[checkSource].ContainsKey(key) ? audioGroups[checkSource][key] : AudioGroup.Default);


        // play
        audioSources[source].PlayAudio(info.GetClip(), info.volume, loop, info.GetPitch());
    }

    /// <summary>
    /// Same lookup as above, but plays on targetSource, so one source's groups can sound through
    /// another channel.
    /// </summary>
    public void PlayAudio(eAudioSource source, eAudioSource targetSource, string key, bool loop = false)
    {
        eAudioSource checkSource = source;
        if (source == eAudioSource.ENEMY) { checkSource = eAudioSource.PLAYER; }
        if (source == eAudioSource.ENEMY_STATE) { checkSource = eAudioSource.PLAYER_STATE; }
        if (audioGroups == null) { return; }
        if (!audioGroups.ContainsKey(checkSource)) { return; }

        AudioGroup info = (audioGroups[checkSource].ContainsKey(key) ? audioGroups[checkSource][key] : AudioGroup.Default);


        // play
        audioSources[targetSource].PlayAudio(info.GetClip(), info.volume, loop, info.GetPitch());
    }


    /// <summary>
    /// Unlike PlayAudio, there is no ENEMY-to-PLAYER redirection here, so enemy keys must be loaded
    /// under the ENEMY sources themselves.
    /// </summary>
    public void PlayAudioQueued(eAudioSource source, string key, bool loop, float fadeIn = 0f, float fadeOut = 0f, float prevFadeOut = 0f, float delay = 0f)
    {
        // grab
        if (!audioGroups.ContainsKey(source))
            return;


        AudioGroup info = (audioGroups[source].ContainsKey(key) ? audioGroups[source][key] : AudioGroup.Default);


        // play
        audioSources[source].PlayAudioQueued(info.GetClip(), info.volume, loop, info.GetPitch(), fadeIn, fadeOut, prevFadeOut, delay);
    }


    //===============
    
    public void FadeAudio(eAudioSource source, float fade)
    {
        if (audioSources.ContainsKey(source))
            audioSources[source].FadeAudio(fade);
    }

    public void FadeInAudio(eAudioSource source, float fadeSpeed, float targetVolume = 1f)
    {
        if (audioSources.ContainsKey(source))
            audioSources[source].FadeInAudio(fadeSpeed, targetVolume);
    }

    public void StopAudio(eAudioSource source)
    {
        if (audioSources.ContainsKey(source))
            audioSources[source].StopAudio();
    }

    //=======================

    public void SetSFX(string snapshot, float time)
    {
        if (mixSFX != null)
            mixSFX.FindSnapshot(snapshot).TransitionTo(time);
    }

    //=======================

    public void PlayMusicInit(bool menu)
    {
        // Both paths start the layers looping together, and the menu leaves out the fourth.
        // musicSources must hold at least four entries, or index 3 throws.
        if (menu)
        {
            PlayMusic(0, "Layer1", true);
            PlayMusic(1, "Layer2", true);
            PlayMusic(2, "Layer3", true);
            musicSources[3].StopAudio();
            SetMusic("MenuIdle", 1.0f);
        }
        else
        {
            PlayMusic(0, "Layer1", true);
            PlayMusic(1, "Layer2", true);
            PlayMusic(2, "Layer3", true);
            PlayMusic(3, "Layer4", true);
            SetMusic("GameIdle", 1.0f);
        }
    }

    public void PlayMusic(int index, string key, bool loop = true)
    {
        if (!audioGroups.ContainsKey(eAudioSource.MUSIC))
            return;

        AudioGroup info = (audioGroups[eAudioSource.MUSIC].ContainsKey(key) ? audioGroups[eAudioSource.MUSIC][key] : AudioGroup.Default);
        // Music plays at the group volume with no pitch variation, unlike the SFX path.
        musicSources[index].PlayAudio(info.GetClip(), info.volume, loop);
    }

    //=======================
    //=======================
    //=======================

    public void SetMusic(string snapshot, float time)
    {
        if (mixMusic != null)
            mixMusic.FindSnapshot(snapshot).TransitionTo(time);
    }

    /// <summary>
    /// Transition the music mixer to the intensity snapshot of the given index, for the menu or the game
    /// </summary>
    /// <param name="index"></param>
    /// <param name="time"></param>
    /// <param name="menu"></param>
    public void SetMusicIntensity(int index, float time, bool menu)
    {
        // Only indices 0 to 2 map to a snapshot; any other index leaves the music mixer unchanged.
        if (menu)
        {
            switch (index)
            {
                case 0: SetMusic("Menu1", time); break;
                case 1: SetMusic("Menu2", time); break;
                case 2: SetMusic("Menu3", time); break;
            }
        }
        else
        {
            switch (index)
            {
                case 0: SetMusic("Game1", time); break;
                case 1: SetMusic("Game2", time); break;
                case 2: SetMusic("Game3", time); break;
            }
        }
    }

    public void FadeMusic(float fade)
    {
        for (int i = 0; i < musicSources.Count; i++)
            musicSources[i].FadeAudio(fade);
    }
    public void StopMusic()
    {
        for (int i = 0; i < musicSources.Count; i++)
            musicSources[i].StopAudio();
    }

    //=======================
    //=======================
    //=======================
    public void PlayVO(string key)
	{
		// With commentary off, nothing is looked up. With no GameManager at all, the call
		// proceeds.
		if(GameManager.Instance != null && !GameManager.Instance.IsCommentaryOn) return;
		
		AudioSourceGroup grp = this.GetSourceGroup(key);
		
        // GetSourceGroup reports the last source that holds the key, so that source is used when
        // several share it. The overload below then ignores it unless it is a commentary source.
        if (!string.IsNullOrEmpty(grp.Source) && grp.Groups.Count > 0)
			this.PlayVO((eAudioSource)System.Enum.Parse(typeof(eAudioSource), grp.Source), key, false, false);
    }

    public AudioClip GetPlayingClip(eAudioSource source)
    {
        if (audioSources.ContainsKey(source))
        {
            return audioSources[source].CurrentPlayingClip;
        }
        return null;
    }

    public void PlayVO(eAudioSource source, string key, bool loop = false, bool force = false)
    {
        if(GameManager.Instance != null && !GameManager.Instance.IsCommentaryOn) return;
		
		if(audioGroups == null                    ) { return; }
        if (!audioGroups.ContainsKey(source)      ) { return; }
        // VO is confined to the two commentary sources, and a line already playing is not cut off
        // unless force is set.
        if (source != eAudioSource.VOICE_COMM1 && source != eAudioSource.VOICE_COMM2) { return; }
        if (!force && audioSources[source].IsPlaying) { return; }


        AudioGroup info = (audioGroups[source].ContainsKey(key) ? audioGroups[source][key] : AudioGroup.Default);


        // pick a random or the next clip
        AudioClip clip = null;
        // Randomized groups avoid repeating the previous clip, while others step through their
        // clips in order. Both pickers share previousPlayedClipIndex per groupID.
        if (info.randomize)
        {
            clip = GetRandomAudioClip(info);
        }
        else
        {
            clip = GetNextAudioClip(info);
        }

        // play
        if (clip != null)
            audioSources[source].PlayAudio(clip, info.volume, loop, info.GetPitch());
    }

    public void PlayVO(eAudioSource source, eAudioSource targetSource, string key, bool loop = false, bool force = false)
    {
        // grab
        if (!audioGroups.ContainsKey(source))
            return;

        if (source != eAudioSource.VOICE_COMM1 && source != eAudioSource.VOICE_COMM2)	return;
        // IsPlaying is checked on source, not targetSource. A busy target can be interrupted,
        // while a busy source blocks the call.
        if (!force && audioSources[source].IsPlaying)									return;
        if(GameManager.Instance != null && !GameManager.Instance.IsCommentaryOn) return;

        AudioGroup info = (audioGroups[source].ContainsKey(key) ? audioGroups[source][key] : AudioGroup.Default);

        // pick a random or the next clip
        AudioClip clip = null;
        if (info.randomize)
        {
            clip = GetRandomAudioClip(info);
        }
        else
        {
            clip = GetNextAudioClip(info);
        }


        // play
        if (clip != null)
            audioSources[targetSource].PlayAudio(clip, info.volume, loop, info.GetPitch());
    }


    public void PlayVOQueued(eAudioSource source, string key, bool loop, float fadeIn, float fadeOut, float prevFadeOut, float delay, bool force = false)
    {
        // grab
        if (!audioGroups.ContainsKey(source))
            return;


        if (source != eAudioSource.VOICE_COMM1 && source != eAudioSource.VOICE_COMM2)	return;
        if (!force && audioSources[source].IsPlaying)									return;
        if(GameManager.Instance != null && !GameManager.Instance.IsCommentaryOn) return;

        // Same clip selection as PlayVO, then queued with delay and fades on the same source.
        AudioGroup info = (audioGroups[source].ContainsKey(key) ? audioGroups[source][key] : AudioGroup.Default);

        // pick a random or the next clip
        AudioClip clip = null;
        if (info.randomize)
        {
            clip = GetRandomAudioClip(info);
        }
        else
        {
            clip = GetNextAudioClip(info);
        }


        // play
        if (clip != null)
            audioSources[source].PlayAudioQueued(clip, info.volume, loop, info.GetPitch(), fadeIn, fadeOut, prevFadeOut, delay);
    }

    //===============

    public void FadeVO(eAudioSource source, float fade)
    {
        if (source != eAudioSource.VOICE_COMM1 && source != eAudioSource.VOICE_COMM2) return;
        // With commentary off, fades and stops are ignored too, so a line already playing is not
        // faded or stopped by these calls.
        if(GameManager.Instance != null && !GameManager.Instance.IsCommentaryOn) return;
		
		if (audioSources.ContainsKey(source))
            audioSources[source].FadeAudio(fade);
    }

    public void FadeInVO(eAudioSource source, float fadeSpeed, float targetVolume, bool force = false)
    {
        if (source != eAudioSource.VOICE_COMM1 && source != eAudioSource.VOICE_COMM2) return;
        if(GameManager.Instance != null && !GameManager.Instance.IsCommentaryOn) return;
		
        if (audioSources.ContainsKey(source))
            audioSources[source].FadeInAudio(fadeSpeed, targetVolume);
    }

    public void StopVO(eAudioSource source)
    {
        if (source != eAudioSource.VOICE_COMM1 && source != eAudioSource.VOICE_COMM2) return;
        if(GameManager.Instance != null && !GameManager.Instance.IsCommentaryOn) return;
		
        if (audioSources.ContainsKey(source))
            audioSources[source].StopAudio();
    }

    //=======================

    public void SetVO(string snapshot, float time)
    {
        if (mixVO != null)
            mixVO.FindSnapshot(snapshot).TransitionTo(time);
    }

    //=======================
    //=======================
    //=======================

    public void LoadPlaylistInfo(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            // The asset's own name, not the path argument, becomes the playlist key, and a name
            // already registered is skipped.
            PlaylistInformationObject info = Resources.Load<PlaylistInformationObject>("28_Playlists/" + name);
            if (info != null)
            {
                if (playlists == null)
                    playlists = new Dictionary<string, Playlist>();

                if (!playlists.ContainsKey(info.name))
                {
                    Playlist openLevelPlaylist = new Playlist();
                    openLevelPlaylist.Initialize(info);
                    playlists.Add(info.name, openLevelPlaylist);
                }
            }
        }
    }

    public void StartPlaylist(string name)
    {
        if (playlists == null ||  playlists.Count == 0)
            return;


        // The dictionary indexer throws KeyNotFoundException for a name that was not loaded
        // through LoadPlaylistInfo.
        var playlist = playlists[name];
        if (playlist != null)
        {
            playlist.Play(musicSources[0]);
            // Records which music source the playlist uses, so DelayedUpdatePlaylist waits on the
            // same one.
            _playlistSourceIndex = 0;
        }
    }

    public void StartPlaylist(int sourceIndex, string name)
    {
		if (playlists == null ||  playlists.Count == 0)
            return;


        var playlist = playlists[name];
        if (playlist != null)
        {
            playlist.Play(musicSources[sourceIndex]);
            _playlistSourceIndex = sourceIndex;
        }
    }

    public void UpdatePlaylist(string name)
    {
        // Only one pending update runs at a time; a new call replaces the previous wait.
        if (_playlistUpdateRoutine != null)
            StopCoroutine(_playlistUpdateRoutine);
        _playlistUpdateRoutine = StartCoroutine(DelayedUpdatePlaylist(name));
    }

    public void PausePlaylist(string name)
    {
        if (playlists == null || playlists.Count == 0)
            return;


        var playlist = playlists[name];
        if (playlist != null)
        {
            // Cancelling the pending update keeps it from restarting the playlist after the pause.
            if (_playlistUpdateRoutine != null)
                StopCoroutine(_playlistUpdateRoutine);
            playlist.PausePlaylist();
			
			Debug.LogError( "Pause" );
        }
    }

    private IEnumerator DelayedUpdatePlaylist(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            // Polls once per frame until the playlist's source is neither playing nor paused. It
            // then calls Play again unless the playlist was paused meanwhile.
            while (musicSources[_playlistSourceIndex].IsPlaying || musicSources[_playlistSourceIndex].Paused)
                yield return 0;


            // info
            var playlist = playlists[name];

            if (!playlist._Paused)
                playlist.Play(musicSources[_playlistSourceIndex]);
        }

        yield return null;
    }

    //==============================================
    //==============================================
    //==============================================


    private AudioClip GetRandomAudioClip(AudioGroup audioGroup)
    {
        // Created lazily and shared with GetNextAudioClip, so a group's last index is the same
        // whichever picker ran.
        if (previousPlayedClipIndex == null) previousPlayedClipIndex = new Dictionary<string, int>();

        if (!string.IsNullOrEmpty(audioGroup.groupID))
        {
            // if less than or = three, we can't vary the clip, so play the next clip instead
            if(audioGroup.clips.Count <= 3)
            {
                return GetNextAudioClip(audioGroup);
            }

            if (previousPlayedClipIndex.ContainsKey(audioGroup.groupID))
            {
                int rndIndex = 0;
                // repeate random range until the clips (if in playlist) do not match
                do {
                    // Redraws until the index differs from the last one. Example: five clips with
                    // last index 2; a draw of 2 is rejected, a following 4 is stored and returned.
                    rndIndex = Random.Range(0, audioGroup.clips.Count);
                } while (rndIndex == previousPlayedClipIndex[audioGroup.groupID]);
                
                previousPlayedClipIndex[audioGroup.groupID] = rndIndex;
                return audioGroup.GetClipAtIndex(rndIndex);
            }
            else
            {
                int rndIndex = 0;
                previousPlayedClipIndex.Add(audioGroup.groupID, rndIndex);
                return audioGroup.GetClipAtIndex(rndIndex);
            }
        }

        return null;
    }

    private AudioClip GetNextAudioClip(AudioGroup audioGroup)
    {
        // create playlist 
        if (previousPlayedClipIndex == null) previousPlayedClipIndex = new Dictionary<string, int>();

        // An empty groupID, as in AudioGroup.Default, gives null, so unknown keys play nothing on
        // the VO path.
        if (!string.IsNullOrEmpty(audioGroup.groupID))
        {

            // Example with three clips: the first call stores 0, then 1 and 2, and the next
            // increment reaches 3 and wraps to 0. With one clip nothing is stored and clip 0 is
            // returned; with none, GetClipAtIndex gives null.
            if (audioGroup.clips.Count > 1)
            {
                // if there is a "playlist" trigged "call of duty" style
                if (previousPlayedClipIndex.ContainsKey(audioGroup.groupID))
                {
                    previousPlayedClipIndex[audioGroup.groupID] = previousPlayedClipIndex[audioGroup.groupID] + 1;

                    if (previousPlayedClipIndex[audioGroup.groupID] >= audioGroup.clips.Count)
                    {
                        previousPlayedClipIndex[audioGroup.groupID] = 0;
                    }


                    return audioGroup.GetClipAtIndex(previousPlayedClipIndex[audioGroup.groupID]);

                }
                else // else start the "playlist"
                {

                    int index = 0;
                    previousPlayedClipIndex.Add(audioGroup.groupID, index);
                    return audioGroup.GetClipAtIndex(index);
                }

            }
            else
            {
                return audioGroup.GetClipAtIndex(0);
            }
        }

        return null;
    }

    //====================================
    //====================================
    //====================================

    public AudioSourceGroup GetSourceGroup(string key)
    {
        AudioSourceGroup   info = new AudioSourceGroup();
        info.Groups = new List<AudioGroup>();

        AudioGroup targetInfo = AudioGroup.Default;

        // Probes enum values -1 through 13 by integer cast. Source is overwritten on each match,
        // so it names the last matching source, while Groups collects every match.
        for (int i = -1; i < 14; i++)
        {
            eAudioSource src = (eAudioSource)i;

            // check if source is present
            if (!audioGroups.ContainsKey(src))
                continue;


            // audio info
            if (audioGroups[src].ContainsKey(key) && audioGroups[src].TryGetValue(key, out targetInfo))
            {
                info.Source = src.ToString();
                info.Groups.Add(targetInfo);
            }
        }

        return info;
    }

    public eAudioSource GetSourceFromKey(string key)
    {
        AudioSourceGroup group = GetSourceGroup(key);
        // Returns NONE when no loaded source holds the key.
        if (!string.IsNullOrEmpty(group.Source) && group.Groups.Count > 0)
            return (eAudioSource)System.Enum.Parse(typeof(eAudioSource), group.Source);
        else
            return eAudioSource.NONE;
    }
}
