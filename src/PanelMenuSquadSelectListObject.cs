/*
 * Drives one row of a character list: the row holds a character's index, ID, rarity and gender,
 * and shows them through a squad display object. InitList must run first, because EnableList calls
 * into the squad object it stores. EnableList fills and shows the row, HideList keeps the row
 * active but empties it, and DisableList empties and deactivates it. A click on the row only
 * reports its index through a static event; the highlight is set from outside through SelectList.
 */
using System;

using UnityEngine;

public class PanelMenuSquadSelectListObject : MonoBehaviour
{
    public GameObject objSelected;

    public UISprite spriteSelected;

    public GameObject objSquad;

    private PanelMenuSquadListObject squadObj;

    private int _index;

    private eCharacterNames _id;

    private eRarity _rarity;

    private bool _male;

    private bool _hidden;

    private bool _selected;

    public int Index
    {
        get { return this._index; }
    }

    public eCharacterNames ID
    {
        get { return this._id; }
    }

    public eRarity Rarity
    {
        get { return this._rarity; }
    }

    public bool Male
    {
        get { return this._male; }
    }

    public bool Selected
    {
        get { return this._selected; }
    }

    public bool Valid
    {
        // False after HideList(true) or DisableList, because both reset the ID and rarity to their
        // None values.
        get { return (this.ID != eCharacterNames.None && this._rarity != eRarity.NONE); }
    }

    public PanelMenuSquadListObject Squad
    {
        get { return this.squadObj; }
    }

    public void InitList(PanelMenuSquadListObject squad)
    {
        this.squadObj = squad;

        // Clears any highlight at once, then clears the data and deactivates the row.
        this.SelectList(false, true);

        this.DisableList();
    }

    public void EnableList(int i, eCharacterNames id, eRarity rarity, bool m)
    {
        this._index = i;
        this._id = id;
        this._rarity = rarity;
        this._male = m;

        this.SelectList(false, true);

        // A row hidden earlier still has its squad and selection children switched off, so they
        // are turned back on before it is shown.
        if (this._hidden)
            this.HideList(false);

        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);

        this.squadObj.InitSquad(this._id, this._rarity, true);
        this.squadObj.EnableSquadAll();
    }

    public void HideList(bool hide)
    {
        this.objSquad.SetActive(!hide);
        this.objSelected.SetActive(!hide);
        this._hidden = hide;

        if (hide)
        {
            this._id = eCharacterNames.None;
            this._rarity = eRarity.NONE;

            this.SelectList(false, true);
        }

        // Unlike DisableList, hiding leaves the row's GameObject active, with only its children
        // switched off.
        if (hide && !this.gameObject.activeSelf)
            this.gameObject.SetActive(true);
    }

    public void DisableList()
    {
        this._id = eCharacterNames.None;
        this._rarity = eRarity.NONE;

        this.SelectList(false, true);

        if (this.gameObject.activeSelf)
            this.gameObject.SetActive(false);
    }

    // highlight character list
    public void SelectList(bool select, bool instant)
    {
        this._selected = select;

        // Fades the highlight sprite to alpha 1 when selected or 0 when not, over 0.25 seconds, or
        // at once when instant is true.
        TweenAlpha.Begin(this.spriteSelected.cachedGameObject, (instant) ? 0.0f : 0.25f, ((select) ? 1.0f : 0.0f), 0.0f);
    }

    // button characters 
    #region CALLBACKS 
    private void OnButton_Select() // button list
    {
        PanelMenuSquadSelectTeam.OnListSelectEvent.Invoke(this._index);
    }
    #endregion
}
