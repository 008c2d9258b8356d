/*
 * Drives one squad member row in the items menu's team list. InitTeam stores the index and the
 * squad view and hides the row. EnableTeam shows the character, or hides the row when the
 * character is null. RefreshTeam previews the health the character would reach with the selected
 * kit amount, passing UpdateHeal a fraction capped at 1. Revive kits preview only for characters
 * at zero health or below, and heal kits only for living ones. Tapping the row reports its index
 * through a static event.
 */
using UnityEngine;

public class PanelMenuItemTeamObject : MonoBehaviour
{
    private const float TIME_TWEEN = 0.125f;

    public UISprite spriteSelected;
    public GameObject objSquad;
    private PanelMenuSquadObject squadObject;
    private int _index;

    public int Index { get { return _index; } }

    public void InitTeam(int i, PanelMenuSquadObject squad)
    {
        _index = i;
        squadObject = squad;
        DisableTeam();
    }

    public void EnableTeam(CharacterDetails character)
    {
        if (character == null)
        {
            DisableTeam();
            return;
        }

        squadObject.InitSquad(character, true);
        squadObject.EnableSquadSelect(character, null);
        // A shown row starts unselected with no fade, and its heal preview starts cleared.
        SelectTeam(false, true);
        RefreshTeam(character, null, 0);

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public void RefreshTeam(CharacterDetails character, ItemInfo info, int amount)
    {
        if (character == null)
            return;
        // No item or a zero amount clears the preview. Any category other than heal and revive
        // kits leaves the preview unchanged.
        if (info == null || amount == 0)
        {
            squadObject.UpdateHeal(0f);
            return;
        }
        else if (info.Item != eItemCategory.HEAL_REVIVE_KIT)
            return;

        if (HealthReviveKitCollection.GetHealKitRevive((eHealKitType)info.Subtype1))
        {
            switch ((eHealKitValueType)info.Subtype2)
            {
                case eHealKitValueType.PERCENTAGE:
                    if (character.CurrentHealth <= 0f)
                        squadObject.UpdateHeal(Mathf.Min(1f, character.CurrentHealthFactor + (info.Value * (amount / 100f))));
                    else
                        squadObject.UpdateHeal(0f);
                    break;
                case eHealKitValueType.FLAT:
                    if (character.CurrentHealth <= 0f)
                        squadObject.UpdateHeal(Mathf.Min((character.CurrentHealth + info.Value * amount) / character.Health, 1f));
                    else
                        squadObject.UpdateHeal(0f);
                    break;
            }
        }
        else
        {
            // Heal kits mirror the revive branch but preview only for characters whose health is
            // above zero.
            switch ((eHealKitValueType)info.Subtype2)
            {
                case eHealKitValueType.PERCENTAGE:
                    if (character.CurrentHealth > 0f)
                        squadObject.UpdateHeal(Mathf.Min(1f, character.CurrentHealthFactor + (info.Value * (amount / 100f))));
                    else
                        squadObject.UpdateHeal(0f);
                    break;
                case eHealKitValueType.FLAT:
                    if (character.CurrentHealth > 0f)
                        squadObject.UpdateHeal(Mathf.Min((character.CurrentHealth + info.Value * amount) / character.Health, 1f));
                    else
                        squadObject.UpdateHeal(0f);
                    break;
            }
        }
    }

    public void SelectTeam(bool select, bool instant)
    {
        // instant gives a zero-length tween, so the highlight changes at once.
        TweenAlpha.Begin(spriteSelected.gameObject, instant ? 0f : TIME_TWEEN, select ? 1f : 0f, 0f);
    }

    public void DisableTeam()
    {
        squadObject.DisableSquad();
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    private void OnButton_Select()
    {
        PanelMenuItems.OnItemsTeamSelectEvent(_index);
    }
}
