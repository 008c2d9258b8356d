using UnityEngine;

/// <summary>
/// One state of a modifier at a frame of a move: the clip to play, its sound and hit effect.
/// </summary>
[System.Serializable]
public class ModifierState
{
    public eModifierState m_state;
    public int m_frame;
    public bool m_disableOnFinish;
    public eAudioSource m_audioChannel = eAudioSource.NONE;
    public string m_audioKey = string.Empty;
    public string m_audioKey_OnCage = string.Empty;
    public eVFXName m_hitVfx = eVFXName.None;
    public Vector3 m_hitEffectOffset;
}
