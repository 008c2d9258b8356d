using UnityEngine;

/// <summary>
/// A side's health bar in the fight HUD: name, health left and the pin adjustment.
/// </summary>
public class PanelGamePlayerObject : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelHealth;
    public float m_health = 1f;
    public float m_pinAdjustMultiplier = 1f;
    eMatchType m_matchType;

    public void InitMatchType(eMatchType a_match) { m_matchType = a_match; }

    public void InitPlayer(string a_name, float a_health)
    {
        labelName.text = a_name;
        DamagePlayer(a_health);
    }

    public void DamagePlayer(float a_health)
    {
        m_health = Mathf.Clamp01(a_health);
        labelHealth.text = Mathf.CeilToInt(m_health * 100f) + "%";
    }

    public void ReInitHealthBarValueOnTag(float a_health) { DamagePlayer(a_health); }
    public void setPinAdjustMultiplier(float a_value) { m_pinAdjustMultiplier = a_value; }
}
