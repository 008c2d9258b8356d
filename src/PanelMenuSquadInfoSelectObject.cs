/*
 * One reusable cell of the squad select grid: InitInfo must be called first to attach its squad
 * display and create the SquadInfo it reuses, EnableSelect loads a character and shows the cell,
 * DisableSelect clears it to None and hides it, and the select button reports the cell's current
 * character, rarity and ownership through the squad info event.
 */
using UnityEngine;
using System;

using Random = UnityEngine.Random;
using Mathf = UnityEngine.Mathf;

public class PanelMenuSquadInfoSelectObject : MonoBehaviour
{
    public UISprite spriteHighlight;
    public GameObject objSquad;

    private SquadInfo _info;
    private PanelMenuSquadObject _squad;
    private bool _owned;

    public SquadInfo Info
    {
        get { return _info; }
    }

    public PanelMenuSquadObject Squad
    {
        get { return _squad; }
    }
    
    public void InitInfo(PanelMenuSquadObject squad)
    {
        _info = new SquadInfo(eCharacterNames.None, eRarity.NONE);
        _squad = squad;
        _squad.DisableSquad();
    }

    public void EnableSelect(int i, eCharacterNames id, eRarity rarity, bool owned)
    {
        _info.ID = id;
        _info.Rarity = rarity;
        _owned = owned;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // Unowned characters are drawn in their inactive state.
        _squad.InitSquad(id, rarity, owned);
        _squad.EnableSquadAll();
        _squad.EnableSquadInactive(!owned);
    }

    public void HighlightSelect(bool highlight)
    {
        spriteHighlight.enabled = highlight;
    }

    public void DisableSelect()
    {
        _info.ID = eCharacterNames.None;
        _info.Rarity = eRarity.NONE;
        _squad.DisableSquad();

        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnButton_Select()
    {
        PanelMenuSquadInfo.OnSquadInfoSelectEvent( _info.ID, _info.Rarity, _owned);
    }
}
