/*
 * Two voice audio sources; VOICE_COMM1 = 0 is the default value.
 */
using UnityEngine;

public enum eVOAudioSource
{
    VOICE_COMM1 = 0,
    VOICE_COMM2
}
