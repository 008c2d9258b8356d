/*
 * Drives one slot of the fighting team: it shows a character through a squad object and reports
 * clicks by slot index. InitSelect must run first, because Position and every squad call use the
 * transform and squad object it stores. EnableSelect fills the slot and records whether it is
 * tagged and eligible. An ineligible slot is shown as inactive and ignores clicks.
 */
using System;

using UnityEngine;

public class PanelMenuSquadSelectObject : MonoBehaviour
{
    private const float TIME_TWEEN = 0.125f;

    public UISprite spriteSelected;

    public GameObject objSquad;

    private Vector3 positionInit;

    private int _index;

    private float _scale;

    private bool _tag;

    private bool _eligible;

    private Transform _transform;

    private PanelMenuSquadObject _squad;

    public int Index
    {
        get { return this._index; }
    }

    public bool Tag
    {
        get { return this._tag; }
    }

    public Vector3 Position
    {
        get { return this._transform.position; }
    }

    public PanelMenuSquadObject Squad
    {
        get { return this._squad; }
    }

    public void InitSelect(int i, float s, PanelMenuSquadObject sq)
    {
        this._index = i;
        this._scale = s;
        this._tag = false;

        // Position reads this transform, so it follows the squad child rather than the slot object
        // itself.
        this._transform = this.objSquad.transform;

        this._squad = sq;
    }

    public void EnableSelect(CharacterDetails details, OpponentData oppData, bool tag, bool eligible)
    {
        this._squad.InitSquad(details, true);
        this._squad.EnableSquadSelect(details, oppData);
        // The squad is marked inactive exactly when the slot is not eligible.
        this._squad.EnableSquadInactive(!eligible);

        this._tag = tag;
        this._eligible = eligible;

        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);
    }

    public void DisableSelect()
    {
        if (this.gameObject.activeSelf)
            this.gameObject.SetActive(false);
    }

    // highlight fighting team selection
    public void HighlightSelect(bool highlight, bool instant = false)
    {
        // A highlight scales the squad to 1.1 and fades the sprite to full alpha over 0.125
        // seconds. Removing it returns the scale to 1 and the alpha to 0.
        TweenScale.Begin(this.objSquad, (instant) ? 0.0f : PanelMenuSquadSelectObject.TIME_TWEEN, Vector3.one * ((highlight) ? 1.1f : 1.0f));

        TweenAlpha.Begin(this.spriteSelected.cachedGameObject, (instant) ? 0.0f : PanelMenuSquadSelectObject.TIME_TWEEN, ((highlight) ? 1.0f : 0.0f), 0.0f);
    }

    // refresh data
    public void RefreshSelect(CharacterDetails data)
    {
        this._squad.RefreshSquad(data);
    }

    // button team character 
    #region CALLBACKS 
    private void OnButton_Select() // button select
    {
        if (!this._eligible)
            return;

        PanelMenuSquadSelect.OnSquadSelectEvent.Invoke(this._index);
    }
    #endregion
}
