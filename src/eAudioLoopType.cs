/// <summary>
/// Audio playback modes: play once, loop forever, or loop a finite count.
/// </summary>
public enum eAudioLoopType
{
	ONCE,
	LOOP_INFINITE,
	LOOP_FINITE
}
