/*
 * Wraps one Unity AudioSource on the same GameObject, combining a per-play group volume with a
 * mute multiplier. Every public play, fade and stop call first stops all coroutines, so a newer
 * request cancels an older fade or queued play. Fades step the volume once per frame, and the
 * Paused flag freezes a fade in place without pausing playback.
 */
using UnityEngine;
using System.Collections;

public class AudioManagerSource : MonoBehaviour
{
    public eAudioSource source = eAudioSource.ENEMY;


	public float                Volume
	{ 
		get { return currentVolume; }
		set
		{
			currentVolume = value;
            // Output volume is the group volume times this multiplier: group 0.5 with multiplier 1
            // gives 0.5, and muted gives 0.
            _audioSource.volume = currentClipVolume * currentVolume;
        }
	}
	
	//--------
    

    bool                        _paused = false;
    /// <summary>
    /// Read only by the fade loops, where true holds the volume still. It does not pause the
    /// AudioSource; PauseAudio does that.
    /// </summary>
    public bool                 Paused { get { return _paused; } set { _paused = value; } }
	
	private float               currentVolume = 1.0f;
    private float               lastVolume = 0;
    private float               currentClipVolume = 0;
    

    private AudioSource         _audioSource;
    public bool                 IsPlaying { get { return _audioSource.isPlaying; } }

    AudioClip _currentPlayingClip;
    public AudioClip CurrentPlayingClip
    {
        get
        {
            return _currentPlayingClip;
        }
    }

    private void Awake()
    {
        // Every member below uses this AudioSource, so the component must sit on the same
        // GameObject.
        _audioSource = GetComponent<AudioSource>();
    }

	
	//--------

    public void PlayAudio(AudioClip clip, float volume, bool loop = false, float pitch = 1.0f)
    {
        // Cancels any running fade so it cannot overwrite the volume set below.
        StopAllCoroutines();

        // setup
        currentClipVolume = volume;


        _audioSource.clip       = clip;
        _audioSource.loop       = loop;
        _audioSource.pitch      = pitch;
        _currentPlayingClip = clip;

        _audioSource.volume = volume * currentVolume;
        // play
        if (clip != null)
            _audioSource.Play();
    }

    public void PlayAudioQueued(AudioClip clipName, float volume, bool loop, float pitch, float fadeIn, float fadeOut, float prevFadeOut, float delay = 0)
    {
        StopAllCoroutines();
        currentClipVolume = volume;
        // The volume passed on is already scaled by the mute multiplier, so a later mute change
        // does not alter this fade's target.
        StartCoroutine(DelayedQueueAudio(clipName, volume * currentVolume, loop, pitch, fadeIn, fadeOut, prevFadeOut, delay));
    }

    private IEnumerator DelayedQueueAudio(AudioClip clipName, float volume, bool loop, float pitch, float fadeIn, float fadeOut, float prevFadeOut, float delay)
    {
        // wait for delay
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        // fade out prev sound, if setting allows
        if (_audioSource.isPlaying && prevFadeOut > 0)
        {
            float vol = _audioSource.volume;
            // The step is fixed from the first frame's deltaTime. Example: volume 1, prevFadeOut
            // 0.5 s and a 0.02 s frame give -0.04 per frame, about 25 frames.
            float volChange = -(_audioSource.volume / prevFadeOut) * Time.deltaTime;
            while (_audioSource.isPlaying && vol > 0)
            {
                if (!_paused)
                {
                    vol += volChange;
                    _audioSource.volume = vol;
                }


                yield return 0;
            }
        }
        else if (_audioSource.isPlaying) _audioSource.Stop();

        // setup new clip
        AudioClip clip = clipName;
		_currentPlayingClip = clipName;

        if (clip != null)
        {
            _audioSource.clip = clip;
            _audioSource.loop = loop;
            _audioSource.pitch = pitch;

            // setup fade
            if (fadeIn > 0)
            {
                _audioSource.volume = 0;
                float vol = 0;
                // Example: volume 0.8, fadeIn 2 s and a 0.02 s frame give 0.008 per frame, about
                // 100 frames. The last step can overshoot the target by less than one step.
                float volChange = (volume / fadeIn) * Time.deltaTime;

                // play
                _audioSource.Play();
                while (vol < volume)
                {
                    if (!_paused)
                    {
                        vol += volChange;
                        _audioSource.volume = vol;
                    }

                    yield return 0;
                }
            }
            else
            {
                _audioSource.volume = volume;
                _audioSource.Play();
            }

            // setup fade out
            if (fadeOut > 0)
            {
                _audioSource.volume = volume;
                float vol = volume;
                float volChange = (-volume / fadeOut) * Time.deltaTime;
                // Example: a 10 s clip with prevFadeOut 1, fadeIn 2 and fadeOut 2 waits 5 s before
                // fading.
                float waitTime = clip.length - prevFadeOut - fadeIn - fadeOut;
                yield return new WaitForSeconds(waitTime);


                // The clip is not stopped here; only its volume is driven to zero or just below.
                while (vol > 0)
                {
                    if (!_paused)
                    {
                        vol += volChange;
                        _audioSource.volume = vol;
                    }

                    yield return 0;
                }
            }
        }
    }

	//--------
	
    public void StopAudio()
    {
        StopAllCoroutines();
        _audioSource.Stop();
        // CurrentPlayingClip keeps the last clip after a stop.
        _audioSource.clip = null;
    }

	//--------

    public void FadeAudio(float fade)
    {
        StopAllCoroutines();
        // Started by method name so that StopAllCoroutines cancels it too. A fade of zero or less
        // stops the audio at once.
        StartCoroutine("DelayedFadeAudio", fade);
    }

    public void PauseAudio(bool pause)
    {
        if (pause)
            _audioSource.Pause();
        else
            _audioSource.UnPause();
    }

    private IEnumerator DelayedFadeAudio(float fade)
    {
        // fade
        if (fade > 0)
        {
            float vol = _audioSource.volume;
            float volChange = -(_audioSource.volume / fade) * Time.deltaTime;
            // The loop ends when the volume reaches zero or the clip finishes on its own;
            // StopAudio then always runs and clears the clip.
            while (_audioSource.isPlaying && vol > 0)
            {
                if (!_paused)
                {
                    vol += volChange;
                    _audioSource.volume = vol;
                }

                yield return 0;
            }
        }


        // stop
        StopAudio();
    }

	//--------
	
	public void FadeInAudio(float fadeSpeed, float targetVolume)
	{
		StopAllCoroutines();
        StartCoroutine(DelayedFadeInAudio(fadeSpeed, targetVolume));
	}
	
	private IEnumerator DelayedFadeInAudio(float fadeSpeed, float targetVolume)
	{
        // fade in
        if (fadeSpeed > 0)
        {
            float vol = 0;
            // Starts from zero whatever the current volume is, and targets an absolute level not
            // scaled by group volume or mute. It never calls Play, so a silent source stays
            // silent, and a fadeSpeed of zero or less leaves the volume as it is.
            float volChange = (targetVolume / fadeSpeed) * Time.deltaTime;

            while (_audioSource.isPlaying && vol < targetVolume)
            {
                if (!_paused)
                {
                    vol += volChange;
                    _audioSource.volume = vol;
                }

                yield return 0;
            }
        }

	}

}
