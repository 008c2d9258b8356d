using UnityEngine;

/// <summary>
/// A match modifier (cage, weapon ...) placed in the ring, with its states frame by frame.
/// </summary>
[System.Serializable]
public class ModifierObject
{
    public eModifierTypes m_type;
    public Vector3 m_position;
    public Vector3 m_rotation;
    public ModifierState[] m_state;
}
