/*
 * Resource asset that lists, per source name, the audio groups read by
 * AudioManager.LoadAudioGroups; Initialize replaces the list with an empty one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManagerGroup : ScriptableObject
{
    [HideInInspector]
    public List<AudioSourceGroup> Sources;
    public void Initialize()
    {
        Sources = new List<AudioSourceGroup>();
    }
}
