/*
 * Shows one team member's name and health percentage. EnableTag fills it in and shows it, MoveTag
 * places it by index in a column, and DisableTag hides it; InitTag only stores a material.
 */
using UnityEngine;

/// <summary>
/// A team mate's portrait in the fight HUD, with its health and place in the tag column.
/// </summary>
public class PanelGamePlayerTagObject : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelHealth;
    Material m_material;
    int m_index;
    float m_health;
    bool m_isPlayer;

    public int Index { get { return m_index; } }
    public float Health
    {
        get { return m_health; }
        // Clamped to 0..1 and rounded up for the label, so 0.421 shows "43%" and 1.5 shows "100%",
        // while the stored value stays unclamped.
        set { m_health = value; labelHealth.text = Mathf.CeilToInt(Mathf.Clamp01(value) * 100f) + "%"; }
    }

    public void InitTag(Material a_material) { m_material = a_material; }

    public void EnableTag(int a_index, bool a_isPlayer, float a_health, bool a_active, CharacterDetails a_details)
    {
        m_index = a_index;
        m_isPlayer = a_isPlayer;
        gameObject.SetActive(true);
        labelName.text = a_details.m_name;
        Health = a_health;
    }

    public void DisableTag() { gameObject.SetActive(false); }

    public void MoveTag(int a_index, float a_cellHeight, bool a_active)
    {
        m_index = a_index;
        // Rows run downward: index 2 with a cell height of 80 gives y = -160.
        transform.localPosition = new Vector3(0f, -a_index * a_cellHeight, 0f);
    }
}
