/*
 * Forwards this rivals defense slot's select and synergy presses to PanelMenuVersus with the
 * slot's index, and ignores both presses while the slot is locked.
 */
using UnityEngine;

public class PanelMenuVersusDefenseObject : PanelMenuSquadDefenseObject
{
    protected override void OnButton_Select()
    {
        if (_locked) return;

        PanelMenuVersus.OnRivalsDefenseSelectEvent(_index);
    }
    protected override void OnButton_Synergy()
    {
        if (_locked) return;

        PanelMenuVersus.OnRivalsDefenseSynergyEvent(_index);
    }
}
