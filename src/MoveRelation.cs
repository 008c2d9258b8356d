using System.Collections.Generic;

/// <summary>
/// Which moves answer which: a special can be reversed by a special of the same tier from the
/// defender's move map, and a submission loop can be broken by a block; the reversal variations
/// per loop pair come from the move data.
/// </summary>
public class MoveRelation
{
    Dictionary<string, int> m_reversalVariations = new Dictionary<string, int>();

    public void Initialize()
    {
        m_reversalVariations.Clear();
    }

    public int GetReversalVariationCount(eLoopType a_source, eLoopType a_target)
    {
        int count;
        return m_reversalVariations.TryGetValue(a_source + "_" + a_target, out count) ? count : 0;
    }

    // Returns the energy cost of the reversal card set in a_card, or -1 when there is none.
    public float CanSelfReverse(ControlsScript a_self, MoveMapBase a_moveMap, ref Card a_card)
    {
        Card attack = a_self.opControlsScript != null ? a_self.opControlsScript.GetCurrentCard() : null;
        if (attack == null || !attack.isSpecial() || a_moveMap == null) return -1f;
        Card reversal = a_moveMap.GetReversalCardFromCurrentList(attack.m_specialTier, attack);
        EnergySystem energy = UFE.MyLevelManager != null ? (a_self.playerNum == 1 ? UFE.MyLevelManager.m_playerEnergySystem : UFE.MyLevelManager.m_opponentEnergySystem) : null;
        if (reversal == null || (energy != null && energy.m_energy < reversal.m_cost)) return -1f;
        a_card = reversal;
        return reversal.m_cost;
    }

    public bool CanSelfBreak(ControlsScript a_self, MoveMapBase a_moveMap, ref Card a_card)
    {
        Card attack = a_self.opControlsScript != null ? a_self.opControlsScript.GetCurrentCard() : null;
        if (attack == null || !attack.m_isSubmission || a_moveMap == null) return false;
        a_card = a_moveMap.GetCardByMoveType(eMoveType.BLOCK);
        return a_card != null;
    }
    public eChargeType GetChargeTypeForLoop(Card a_card, bool a_isMale) { return a_card.m_chargeType; }
}
