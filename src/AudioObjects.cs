using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct AudioSourceGroup
{
    public string       Source;
    public List<AudioGroup>  Groups;

    public AudioSourceGroup(eAudioSource s)
    {
        Source = s.ToString();
        Groups = new List<AudioGroup>();
    }
}


[System.Serializable]
public struct AudioGroup
{

    public string           groupID;            // this is the "name" used to define the key in the queue

    // data
    public float            volume;             // group volume
    /// <summary>
    /// Pitch is a min/max range picked per play, e.g. (0.9, 1.1) gives any pitch between those
    /// values.
    /// </summary>
    public Vector2          pitch;              // if pitch.x == pitch.y, no pitch variation
    public List<AudioClip>  clips;              // list of clips to choose from
    [HideInInspector]
    public bool             randomize;          // specifies if the clips are picked randomly

    //--------

    public AudioGroup(string k)
    {
        // defaults
        groupID = k;
        volume = 1;
        pitch = Vector2.one;
        clips = new List<AudioClip>();
        randomize = false;
    }


    //--------

    public float GetPitch()
    {
        return Random.Range(pitch.x, pitch.y);
    }

    public AudioClip GetClip()
    {
        if (clips != null)
        {
            // Random.Range with ints excludes the max, so the index stays within 0..Count-1.
            if (clips.Count > 1)
                return clips[Random.Range(0, clips.Count)];
            else if (clips.Count > 0)
                return clips[0];
            else
                return null;
        }
        else
            return null;
    }

    public AudioClip GetClipAtIndex(int index)
    {
        if (clips.Count > 0)
        {
            // Out-of-range indexes are clamped, e.g. index 5 with 3 clips returns clips[2]. Unlike
            // GetClip, clips must not be null.
            index = Mathf.Clamp(index, 0, clips.Count - 1);
            return clips[index];
        }
        else
        {
            return null;
        }
    }


    public static AudioGroup Default
    {
        // Default has an empty groupID and no clips, so GetClip returns null and the VO pickers
        // return null.
        get { return new AudioGroup(string.Empty); }
    }
}
