/*
 * Shows one item with the chosen character's progress toward that item's limit, and turns on the
 * use button only when the item can be applied. ShowPopup stores the item and callback, works out
 * the requirement text and validity per item category, and OnButton_UseItem later passes the
 * stored item to the callback and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PanelPopupItemUse : PopUpBase
{
	public UILabel labelTitle;
	public UILabel labelDesc;
	public GameObject objItem;

	public UITable tableExtra;
	public UILabel labelExtra1;
	public UILabel labelExtra2;

	public UILabel labelRequirement;
	public GameObject objValid;
	public GameObject objInvalid;
	public UILabel labelInvalid;

	/// <summary>
	/// Kept from ShowPopup for OnButton_UseItem; while it is null, the use button only closes the
	/// popup.
	/// </summary>
	private ItemInfo _info;
	private Action<ItemInfo> _callback;

	/// <summary>
	/// Categories other than the three handled below keep valid true and show no requirement text,
	/// so only count can block their use.
	/// </summary>
	public void ShowPopup(ItemInfo info, CharacterDetails character, int count, Action<ItemInfo> callback)
	{
		bool valid = true;
		bool extra = false;
		string requirement = string.Empty;
		string invalid = string.Empty;

		this._info = info;
		this._callback = callback;

		//Load the items
		info.QuantityMax = 0;
		PanelMenuItemObject itemObj = NGUITools.AddChild(this.objItem, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject")).GetComponent<PanelMenuItemObject>();
		itemObj.InitItem(false);
		itemObj.EnableItem(info);
		itemObj.GetComponent<Collider>().enabled = false;

		//Set the desc and take note of overdrive level and skill
		switch (info.Item)
		{
			case eItemCategory.OVERDRIVE_MATERIAL:
				requirement = string.Format(I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_OD_TOTAL"), character.AppliedODMats, GameVariables.Instance.CharData.MAX_OVERDRIVE_ITEM_COUNT);
				// Valid only below the cap; at the cap the count text still shows, with the max
				// message added.
				valid = character.AppliedODMats < GameVariables.Instance.CharData.MAX_OVERDRIVE_ITEM_COUNT;
				if (!valid)
				{
					invalid = I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_OD_MAX");
				}
				break;
			case eItemCategory.SKILL_MATERIAL_SMASH:
				// Skill materials need overdrive level 1 or more first; below that, the
				// requirement line asks for overdrive instead of showing the skill count.
				requirement = character.OverDriveLevel < 1 ? I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_OD_REQ") : string.Format(I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_SKILL_TOTAL"), character.m_iCountAppliedSmashSkill, GameVariables.Instance.CharData.MAX_SMASH_SKILL_PER_CHAR);
				if (character.OverDriveLevel < 1)
				{
					valid = false;
					invalid = I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_OD_INVALID");
				}
				else if (character.m_iCountAppliedSmashSkill >= GameVariables.Instance.CharData.MAX_SMASH_SKILL_PER_CHAR)
				{
					valid = false;
					invalid = I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_SKILL_MAX");
				}

				// The bonus table shows only after the first skill has been applied and before the
				// cap.
				if (character.m_iCountAppliedSmashSkill >= 1 && character.m_iCountAppliedSmashSkill < GameVariables.Instance.CharData.MAX_SMASH_SKILL_PER_CHAR)
				{
					extra = true;
					// Maps applied/max onto the MIN–MAX range and shows the part above 1 as a
					// percentage; with MIN 1.1, MAX 1.5, max 4 and 2 applied, t is 0.5 giving 1.3
					// and "30%", and the next label uses t 0.75 giving "40%".
					this.labelExtra1.text = (string.Format("{0}%", string.Format("{0:0.#}", ((Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_SMASH_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_SMASH_MAX, ((float)character.m_iCountAppliedSmashSkill / GameVariables.Instance.CharData.MAX_SMASH_SKILL_PER_CHAR)) - 1f) * 100f))));
					this.labelExtra2.text = (string.Format("{0}%", string.Format("{0:0.#}", ((Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_SMASH_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_SMASH_MAX, ((float)(character.m_iCountAppliedSmashSkill + 1) / GameVariables.Instance.CharData.MAX_SMASH_SKILL_PER_CHAR)) - 1f) * 100f))));
				}
				break;
			case eItemCategory.SKILL_MATERIAL_STEAL:
				requirement = character.OverDriveLevel < 1 ? I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_OD_REQ") : string.Format(I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_SKILL_TOTAL"), character.m_iCountAppliedStealSkill, GameVariables.Instance.CharData.MAX_STEAL_SKILL_PER_CHAR);
				if (character.OverDriveLevel < 1)
				{
					valid = false;
					invalid = I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_OD_INVALID");
				}
				else if (character.m_iCountAppliedStealSkill >= GameVariables.Instance.CharData.MAX_STEAL_SKILL_PER_CHAR)
				{
					valid = false;
					invalid = I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_SKILL_MAX");
				}

				if (character.m_iCountAppliedStealSkill >= 1 && character.m_iCountAppliedStealSkill < GameVariables.Instance.CharData.MAX_STEAL_SKILL_PER_CHAR)
				{
					extra = true;
					// Same formula as the smash case, using the steal range and steal cap.
					this.labelExtra1.text = (string.Format("{0}%", string.Format("{0:0.#}", ((Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_STEAL_SIG_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_STEAL_SIG_MAX, ((float)character.m_iCountAppliedStealSkill / GameVariables.Instance.CharData.MAX_STEAL_SKILL_PER_CHAR)) - 1f) * 100f))));
					this.labelExtra2.text = (string.Format("{0}%", string.Format("{0:0.#}", ((Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_STEAL_SIG_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_STEAL_SIG_MAX, ((float)(character.m_iCountAppliedStealSkill + 1) / GameVariables.Instance.CharData.MAX_STEAL_SKILL_PER_CHAR)) - 1f) * 100f))));
				}
				break;
		}

		this.labelTitle.text = PanelMenuItemObject.GetTitle(info).ToUpper();
		this.labelDesc.text = PanelMenuItemObject.GetDesc(info, extra);
		if (extra)
		{
			this.labelDesc.pivot = UIWidget.Pivot.TopLeft;
			this.labelDesc.height = 128;
			this.tableExtra.gameObject.SetActive(true);
			this.tableExtra.Reposition();
		}

		//Check count, if 0 or less. Is invalid
		if (valid && count <= 0)
		{
			valid = false;
			invalid = I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_NONE");
		}

		//Set as valid or invalid
		objValid.SetActive(valid);
		objInvalid.SetActive(!valid);

		//Set the text
		this.labelRequirement.text = requirement;
		this.labelInvalid.text = invalid;

	}

	void OnButton_UseItem()
	{
		if (InTransition)
		{
			return;
		}

		if (_info == null)
		{
			OnButton_Close();
			return;
		}

		// Calls the callback before closing; the callback receives the stored ItemInfo with its
		// QuantityMax already set to 0.
		_callback.Invoke(_info);
		OnButton_Close();
	}
}
