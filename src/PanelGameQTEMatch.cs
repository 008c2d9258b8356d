using UnityEngine;

/// <summary>
/// The matching quick-time game of a submission: the defender's marker against the attacker's.
/// </summary>
public class PanelGameQTEMatch : MonoBehaviour
{
    public float m_attackerValue;
    public float m_defenderValue;

    public bool IsMatched(float a_tolerance)
    {
        return Mathf.Abs(m_attackerValue - m_defenderValue) <= a_tolerance;
    }
}
