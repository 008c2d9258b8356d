/*
 * A defense-team squad slot that adds a class bonus badge. InitBonus stores the slot's bonus
 * fraction and class colour and builds the badge. SetBonus and the badge's popup then read those
 * stored values, so InitBonus must run first.
 */
using UnityEngine;
using I2.Loc;

public class PanelMenuSquadDefenseObject : PanelMenuSquadSelectTeamObject
{
	//	DEFENSE:
	public GameObject objBonus;
	public UISprite spriteBonus;
	public UISprite spriteBonusGlow;
	public UILabel labelBonus;

	//	INTERNAL:
	protected float _bonus;
	protected eCharacterColors _color;


	public void InitBonus(CharacterSlot slot)
	{
		//	Variables:
		_bonus = slot.BonusForSlot;
		_color = slot.ClassForDefenseTeam;

		//	Visual:
		if (_color != eCharacterColors.TRANSPERENT && _color != eCharacterColors.MAX)
		{
			spriteBonusGlow.color = PanelMenuSquadObject.GetTypeColor(_color, false);
			spriteBonus.spriteName = PanelMenuSquadObject.GetTypeSprite(_color);

			spriteBonus.MakePixelPerfect();

			// The fraction becomes a whole percent rounded down, so 0.155 shows "+15%".
			labelBonus.text = string.Format("+{0}%", Mathf.FloorToInt(_bonus * 100));

			objBonus.SetActive(true);
		}
		else
		{
			objBonus.SetActive(false);
		}
	}

	/// <summary>
	/// A matching colour lights the glow at full alpha; any other colour drops the badge to 0.25
	/// alpha. A duration of zero applies it at once.
	/// </summary>
	public void SetBonus(eCharacterColors color)
	{
		//	Variables:
		spriteBonusGlow.enabled = (color == _color);

		//	Update icon:
		TweenAlpha.Begin(objBonus, 0.0f, (color == _color ? 1.0f : 0.25f), 0.0f);
	}


	private void OnButton_Bonus()
	{
		PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>(
			"PanelPopupOk",
			string.Empty,
			new PopupManager.PopupManagerButtonDelegate(OnPopupOk));

		popup.ShowPopup(ScriptLocalization.Get("k_POP_DEFENSE_BONUS"),
			string.Format(ScriptLocalization.Get("k_POP_DEFENSE_BONUS_INFO"), GameVariables.GetClassName(_color), Mathf.FloorToInt(_bonus * 100)), false);
	}

	/// <summary>
	/// Any button except the close button closes the popup passed in obj.
	/// </summary>
	private void OnPopupOk(string tag, PopupButtonClick button, object obj)
	{
		if(button != PopupButtonClick.CloseButtonClick)
		{
			(obj as PopUpBase).ClosePopup(true);
		}
	}
}
