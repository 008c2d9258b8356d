/*
 * Fills one material row of the squad info panel with an icon, an overlay, a name, a rarity tier,
 * and either an owned/required count or a reason the material cannot be applied to the character.
 * Both EnableItem overloads set _info, make the row visible and hand over to LoadItem, which reads
 * every visual from _info and uses the character details only for the applicability checks. An
 * owned item outside the three material categories hides the row instead. Whatever _info was last
 * set is what OnButton_Select passes to PanelMenuSquadInfoDetails.OnItemSelectEvent.
 */
using UnityEngine;

public class PanelMenuSquadInfoItemObject : MonoBehaviour
{
    public UISprite spriteIcon;
    public UISprite spriteIconOverlay;

    public UILabel labelName;
    public UILabel labelTier;
    public UILabel labelAmount;
    public UILabel labelRequired;

    public GameObject objActive;
    public UILabel labelActive;
    public GameObject objInactive;

    public GameObject objValid;
    public UISprite spriteValidGlow;
    public GameObject objInvalid;

    /// <summary>
    /// Set by either EnableItem overload and read by LoadItem and the select callback; it is left
    /// unchanged when the row is disabled.
    /// </summary>
    ItemInfo _info;

    #region Public Methods
    // Update items with filled data.
    public void EnableItem(CharacterDetails details, OwnedItem mat)
    {

        // Each `as` cast relies on m_eCategory matching the object's runtime subtype, so that the
        // matching ItemInfo constructor receives the right type.
        switch (mat.m_eCategory)
        {
        case eItemCategory.OVERDRIVE_MATERIAL:
            _info = new ItemInfo(mat as OwnedOverDriveMaterial);
            break;
        case eItemCategory.SKILL_MATERIAL_SMASH:
            _info = new ItemInfo(mat as OwnedSmashingSkillMaterial);
            break;
        case eItemCategory.SKILL_MATERIAL_STEAL:
            _info = new ItemInfo(mat as OwnedStealSkillMaterial);
            break;
        // Any other category hides the row and returns before LoadItem, so _info keeps whatever
        // value it had before.
        default:
            DisableItem();
            return;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // The owned quantity is shown against a fixed requirement of 1, so a quantity of 0 shows
        // red and invalid, and 1 or more shows green and valid.
        LoadItem(details, mat.m_quantity, 1);
    }
    public void EnableItem(CharacterDetails details, ItemInfo info)
    {
        _info = info;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // The amount is 0 against a requirement of 1, so whenever the material is applicable this
        // overload shows the red, invalid state.
        LoadItem(details, 0, 1);
    }

    /// <summary>
    /// _info must already be set, because every icon and label is looked up from it; details only
    /// decide whether the material can still be applied to that character.
    /// </summary>
    void LoadItem(CharacterDetails details, int amount, int required)
    {
        // Base icon.

        spriteIcon.spriteName = PanelMenuItemObject.GetIcon(_info.Item, _info.Subtype1, _info.Subtype2);

        spriteIcon.color = PanelMenuItemObject.GetIconColor(_info.Item, _info.Subtype1, _info.Subtype2);

        spriteIcon.MakePixelPerfect();

        // Icon overlay.

        string iconOverlay = PanelMenuItemObject.GetIconOverlay(_info.Item, _info.Subtype1, _info.Subtype2);

        // The overlay is enabled only when the lookup returns a non-empty sprite name, and
        // disabled otherwise so that an overlay from an earlier item does not stay visible.
        if (!string.IsNullOrEmpty(iconOverlay))
        {
            spriteIconOverlay.enabled = true;

            spriteIconOverlay.spriteName = iconOverlay;

            spriteIconOverlay.MakePixelPerfect();
        }
        else
        {
            spriteIconOverlay.enabled = false;
        }

        // Name.

        labelName.text = PanelMenuItemObject.GetTitle(_info).ToUpper();

        // Valid Glow.
        spriteValidGlow.GetComponent<TweenAlpha>().ResetToBeginning();
        // Resetting first makes the glow fade replay from its start on every load, instead of
        // staying at its finished state.
        spriteValidGlow.GetComponent<TweenAlpha>().PlayForward();

        // Type.

        switch (_info.Item)
        {
        case eItemCategory.OVERDRIVE_MATERIAL:
        case eItemCategory.SKILL_MATERIAL_SMASH:
        case eItemCategory.SKILL_MATERIAL_STEAL:
            // For these three categories Subtype1 holds the rarity, so it is cast to eRarity for
            // the tier text; every other category leaves the tier blank.
            labelTier.text = GameVariables.GetRarityName((eRarity)_info.Subtype1).ToUpper();
            break;
        default:
            labelTier.text = string.Empty;
            break;
        }

        // Active.
        bool active = true;

        // active starts true and is cleared when the material cannot be applied: for overdrive
        // materials once AppliedODMats reaches the cap, and for smash or steal materials when the
        // character has no overdrive or its per-character count has reached the cap. The maxed
        // message is shown in green and the missing-overdrive message in red.
        switch (_info.Item)
        {
        case eItemCategory.OVERDRIVE_MATERIAL:
            if (details.AppliedODMats >= GameVariables.Instance.CharData.MAX_OVERDRIVE_ITEM_COUNT)
            {
                active = false;
                labelActive.text = I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_OD_MAXED");
                labelActive.color = Utility.ColorConvert(30f, 243f, 72f);
            }
            break;
        case eItemCategory.SKILL_MATERIAL_SMASH:
            // The overdrive check comes first, so a character below Level_1 shows the
            // missing-overdrive message even if its smash count is already at the cap.
            if (details.OverDriveLevel < eCharOverDriveLevel.Level_1)
            {
                active = false;
                labelActive.text = I2.Loc.ScriptLocalization.Get("k_NO_OVERDRIVE");
                labelActive.color = Utility.ColorConvert(255f, 48f, 48f);
            }
            else if (details.m_iCountAppliedSmashSkill >= GameVariables.Instance.CharData.MAX_SMASH_SKILL_PER_CHAR)
            {
                active = false;
                labelActive.text = I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_OD_MAXED");
                labelActive.color = Utility.ColorConvert(30f, 243f, 72f);
            }
            break;
        case eItemCategory.SKILL_MATERIAL_STEAL:
            if (details.OverDriveLevel < eCharOverDriveLevel.Level_1)
            {
                active = false;
                labelActive.text = I2.Loc.ScriptLocalization.Get("k_NO_OVERDRIVE");
                labelActive.color = Utility.ColorConvert(255f, 48f, 48f);
            }
            else if (details.m_iCountAppliedStealSkill >= GameVariables.Instance.CharData.MAX_STEAL_SKILL_PER_CHAR)
            {
                active = false;
                labelActive.text = I2.Loc.ScriptLocalization.Get("k_POP_ITEMUSE_OD_MAXED");
                labelActive.color = Utility.ColorConvert(30f, 243f, 72f);
            }
            break;
        }

        // When the material is applicable, objActive is hidden, objInactive is shown and the
        // counts are filled in; otherwise the reverse, and the count labels keep their previous
        // text.
        if (active)
        {
            objActive.SetActive(false);
            objInactive.SetActive(true);

            // Required.

            labelAmount.text = amount.ToString();
            labelRequired.text = " / " + required;
            // Places " / required" just after the amount's rendered text. For example, an amount
            // at x=10 with a printed width of 24 puts it at x=34, so it follows the number
            // whatever its digit count.
            labelRequired.cachedTransform.localPosition = new Vector3(labelAmount.cachedTransform.localPosition.x + labelAmount.printedSize.x,
                labelAmount.cachedTransform.localPosition.y);

            // Owning at least the required amount shows green with objValid; anything less shows
            // red with objInvalid.
            if (amount >= required)
            {
                labelAmount.color = Utility.ColorConvert(30f, 243f, 72f);

                objValid.SetActive(true);
                objInvalid.SetActive(false);
            }
            else
            {
                labelAmount.color = Utility.ColorConvert(255f, 48f, 48f);

                objValid.SetActive(false);
                objInvalid.SetActive(true);
            }
        }
        else
        {
            objActive.SetActive(true);
            objInactive.SetActive(false);
        }
    }

    // Disable the item.
    public void DisableItem()
    {
        // Deactivates only when the row is active, so repeated calls have no further effect.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
    #endregion

    #region Callbacks
    void OnButton_Select()
    {
        // Sends the stored _info to the details panel's static selection event.
        PanelMenuSquadInfoDetails.OnItemSelectEvent(_info);
    }
    #endregion
}
