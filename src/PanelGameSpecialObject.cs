using UnityEngine;

/// <summary>
/// One special-move slot of the fight HUD: the card in the slot, whether the side's energy
/// covers its cost, and the reversal timer while the slot can reverse.
/// </summary>
public class PanelGameSpecialObject : MonoBehaviour
{
    public GameObject objSpecial;
    public GameObject objReversal;
    public UISprite spriteIcon;
    public UILabel labelCost;
    eButton m_map;
    Card m_card;
    bool m_ready;
    float m_reversalTime;

    public eButton Map { get { return m_map; } }
    public bool Ready { get { return m_ready; } }

    public static string GetIcon(eCardIcon a_icon)
    {
        return "Icon_Move_" + a_icon;
    }

    public void InitSpecial(int a_index, eButton a_map, bool a_player, eMatchType a_match)
    {
        m_map = a_map;
        DisableSpecial();
    }

    public void EnableSpecial(Card a_card)
    {
        m_card = a_card;
        gameObject.SetActive(true);
        spriteIcon.spriteName = GetIcon(a_card.m_icon);
        labelCost.text = a_card.m_cost.ToString();
    }

    public void DisableSpecial()
    {
        m_card = null;
        m_ready = false;
        objSpecial.SetActive(false);
    }

    public void UpdateSpecial(float a_energy)
    {
        m_ready = m_card != null && a_energy >= m_card.m_cost;
        objSpecial.SetActive(m_ready);
        if (m_reversalTime > 0f)
        {
            m_reversalTime -= Time.deltaTime;
            if (m_reversalTime <= 0f) objReversal.SetActive(false);
        }
    }

    public void ReversalSpecial(float a_time)
    {
        m_reversalTime = a_time;
        objReversal.SetActive(a_time > 0f);
    }
}
