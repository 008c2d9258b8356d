/*
 * Fills one ability row. EnableAbility handles regular abilities and EnableSignatureMoveAbility
 * handles signature move slots. Each sets title, trigger and description text, the type icon and
 * its colours. When locked, fill and frame colours go through ColorMultiply with 0.5, and the
 * other widgets take the ColorConvert(128,128,128,1) colour instead of white.
 */
using UnityEngine;

public class PanelPopupAbilityObject : MonoBehaviour
{
	private const string KEY_TRIGGER = "k_POP_ABILITY_TRIGGER";

	[HeaderAttribute("Base")]
	public UISprite spriteBkg;

	public UISprite spriteShine;

	[HeaderAttribute("Icon")]
	public UISprite spriteIcon;

	public UISprite spriteFill;

	public UISprite spriteFrame;

	[HeaderAttribute("Info")]
	public UILabel labelTitle;

	public UILabel labelTrigger;

	public UILabel labelDescription;

	public void EnableAbility(float damageMultiplier, AbilityBase ability, bool locked)
	{
		this.labelTitle.text = GameVariables.GetGameplayAbilityName(ability.m_eAbility).ToUpper();
		this.labelTrigger.text = GameVariables.GetGameplayAbilityTriggerDesc(ability);
		// The four INIT trigger types pass true to the description helper. PASSIVE uses its own
		// passive description, and every other trigger type passes false.
		if (ability.m_eTriggerType == eAbilityTriggerType.INIT_ALL || ability.m_eTriggerType == eAbilityTriggerType.INIT_CHARGE || ability.m_eTriggerType == eAbilityTriggerType.INIT_SHARED_SP || ability.m_eTriggerType == eAbilityTriggerType.INIT_SIGNATURE)
		{
			this.labelDescription.text = GameVariables.GetGameplayAbilityDesc(damageMultiplier, ability, true);
		}
		else if (ability.m_eTriggerType == eAbilityTriggerType.PASSIVE)
		{
			this.labelDescription.text = GameVariables.GetGameplayAbilityPassiveDesc(ability);
		}
		else
		{
			this.labelDescription.text = GameVariables.GetGameplayAbilityDesc(damageMultiplier, ability, false);
		}
		this.spriteIcon.spriteName = PanelGamePlayerAbilityObject.GetAbilitySprite(ability.m_eAbilityType);
		this.spriteIcon.MakePixelPerfect();
		// Locked and unlocked colours start from the same per-type colour, so a locked row keeps
		// its type scheme, scaled by 0.5.
		this.spriteFill.color = ((!locked) ? PanelGamePlayerAbilityObject.GetAbilityFillColor(ability.m_eAbilityType) : Utility.ColorMultiply(PanelGamePlayerAbilityObject.GetAbilityFillColor(ability.m_eAbilityType), 0.5f));
		this.spriteFrame.color = ((!locked) ? PanelGamePlayerAbilityObject.GetAbilityFrameColor(ability.m_eAbilityType) : Utility.ColorMultiply(PanelGamePlayerAbilityObject.GetAbilityFrameColor(ability.m_eAbilityType), 0.5f));
		// One tint is shared by background, shine, icon and all three labels, so they change
		// together.
		Color color = (!locked) ? Color.white : Utility.ColorConvert(128f, 128f, 128f, 1f);
		this.spriteBkg.color = color;
		this.spriteShine.color = color;
		this.spriteIcon.color = color;
		this.labelDescription.color = color;
		this.labelTrigger.color = color;
		this.labelTitle.color = color;
	}

	public void EnableSignatureMoveAbility(float damageMultiplier, AbilityBase ability, eMyButton moveName, bool triggerAtStart, bool locked)
	{
		// Title and trigger come from the move button, so one ability placed in two slots reads as
		// two different moves.
		this.labelTitle.text = GameVariables.GetSignatureMoveAbilityName(moveName).ToUpper();
		this.labelTrigger.text = GameVariables.GetSignatureMoveAbilityTriggerDesc(ability, moveName, triggerAtStart);
		// The description flag here is triggerAtStart itself, not a value chosen from the
		// ability's trigger type.
		this.labelDescription.text = GameVariables.GetGameplayAbilityDesc(damageMultiplier, ability, triggerAtStart);
		this.spriteIcon.spriteName = PanelGamePlayerAbilityObject.GetAbilitySprite(ability.m_eAbilityType);
		this.spriteIcon.MakePixelPerfect();
		this.spriteFill.color = ((!locked) ? PanelGamePlayerAbilityObject.GetAbilityFillColor(ability.m_eAbilityType) : Utility.ColorMultiply(PanelGamePlayerAbilityObject.GetAbilityFillColor(ability.m_eAbilityType), 0.5f));
		this.spriteFrame.color = ((!locked) ? PanelGamePlayerAbilityObject.GetAbilityFrameColor(ability.m_eAbilityType) : Utility.ColorMultiply(PanelGamePlayerAbilityObject.GetAbilityFrameColor(ability.m_eAbilityType), 0.5f));
		Color color = (!locked) ? Color.white : Utility.ColorConvert(128f, 128f, 128f, 1f);
		this.spriteBkg.color = color;
		this.spriteShine.color = color;
		this.spriteIcon.color = color;
		this.labelDescription.color = color;
		this.labelTrigger.color = color;
		this.labelTitle.color = color;
	}
}
