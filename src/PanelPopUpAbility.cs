/*
 * Fills a character's ability popup. ShowPopup closes at once on null details; otherwise it plays
 * the popup sound and runs LoadClass, then LoadAbilities. LoadAbilities clones one row per present
 * ability into six section grids through LoadAbility or LoadSignatureMoveAbility. Their true/false
 * result both hides empty section headers and counts rows for the final layout.
 */
using UnityEngine;

public class PanelPopUpAbility : PopUpBase
{
	[HeaderAttribute("Base")]
	public GameObject objEmpty;

	public UITable tableContent;

	[HeaderAttribute("Class")]
	public UILabel labelClassMove;

	public UISprite spriteClass;

	public UIProgressBar barRank;

	public UILabel labelRank;

	public UILabel labelInfo;

	[HeaderAttribute("Abilities")]
	public GameObject objCenter;

	public UIScrollView scrollAbilities;

	public UILabel labelSignature;

	public UIGrid gridSignatureAbilities;

	public UILabel labelPassive;

	public UIGrid gridPassiveAbilities;

	public UILabel labelAbilities;

	public UIGrid gridAbilities;

	public UILabel labelMove;

	public UIGrid gridMoveAbilities;

	public UILabel labelDynamic;

	public UIGrid gridDynamicAbilities;

	public UILabel labelLocked;

	public UILabel labelLockedInfo;

	public UIGrid gridLockedAbilities;

	public void ShowPopup(CharacterDetails details)
	{
		if (details == null)
		{
			ClosePopup(true);
			return;
		}
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
		LoadClass(details);
		LoadAbilities(details);
	}

	private void LoadClass(CharacterDetails details)
	{
		// The localization key is built from the preferred move value. The localized text is then
		// used as a format string whose argument is the move multiplier as a percentage.
		labelClassMove.text = string.Format(I2.Loc.ScriptLocalization.Get("k_PREFERRED_MOVE_" + details.m_PreferredMove, false), GameVariables.GetGameplayAbilityValuePercent(details.GetPreferredMoveMultiplier()));
		spriteClass.spriteName = PanelMenuSquadObject.GetTypeSprite(details.CharacterColor);
		spriteClass.MakePixelPerfect();
		// Ranks are shown one-based. For CurrentRank 2 and MaxRank 4 the label reads "3/5" and the
		// bar fill is 3 / 5 = 0.6.
		int currentRank = (int)(details.CurrentRank + 1);
		int maxRank = details.MaxRank + 1;
		UISprite component = barRank.foregroundWidget.GetComponent<UISprite>();
		Color typeColor = PanelMenuSquadObject.GetTypeColor(details.CharacterColor, false);
		barRank.backgroundWidget.GetComponent<UISprite>().color = typeColor;
		component.color = typeColor;
		barRank.Set((float)currentRank / (float)maxRank, true);
		labelRank.text = string.Format("{0} {1}/{2}", I2.Loc.ScriptLocalization.Get("k_RANK"), currentRank, maxRank);
		labelInfo.text = details.GetCharacterInfo();
	}

	private void LoadAbilities(CharacterDetails details)
	{
		// totalCount counts rows across all sections and drives the empty and shifted layouts at
		// the end. sectionCount is reset after each section and only decides whether that
		// section's header label shows.
		int totalCount = 0;
		int sectionCount = 0;
		// One prefab is loaded once and cloned for every row in every section.
		GameObject original = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupAbilityObject");
		if (this.LoadAbility(details, details.GetAbilityByKey(details.m_SignatureAbility), original, this.gridSignatureAbilities.gameObject, false))
		{
			totalCount++;
			sectionCount++;
		}
		this.labelSignature.enabled = (sectionCount > 0);
		sectionCount = 0;
		// The passive is listed here only when OverDriveLevel is above zero. Otherwise it may
		// appear in the locked section further down.
		if ((int)details.OverDriveLevel > 0 && this.LoadAbility(details, details.GetAbilityByKey(details.m_PassiveAbility), original, this.gridPassiveAbilities.gameObject, false))
		{
			totalCount++;
			sectionCount++;
		}
		this.labelPassive.enabled = (sectionCount > 0);
		sectionCount = 0;
		// Each of the three signature move slots passes its move and triggerAtStart flag on to the
		// row. Empty slots return false and add nothing.
		if (this.LoadSignatureMoveAbility(details, details.GetSigMoveAbilityByKey(details.m_SigMoveAbility1.abilityName), original, this.gridMoveAbilities.gameObject, details.m_SigMoveAbility1.abilityMove, details.m_SigMoveAbility1.triggerAtStart, false))
		{
			totalCount++;
			sectionCount++;
		}
		if (this.LoadSignatureMoveAbility(details, details.GetSigMoveAbilityByKey(details.m_SigMoveAbility2.abilityName), original, this.gridMoveAbilities.gameObject, details.m_SigMoveAbility2.abilityMove, details.m_SigMoveAbility2.triggerAtStart, false))
		{
			totalCount++;
			sectionCount++;
		}
		if (this.LoadSignatureMoveAbility(details, details.GetSigMoveAbilityByKey(details.m_SigMoveAbility3.abilityName), original, this.gridMoveAbilities.gameObject, details.m_SigMoveAbility3.abilityMove, details.m_SigMoveAbility3.triggerAtStart, false))
		{
			totalCount++;
			sectionCount++;
		}
		this.labelMove.enabled = (sectionCount > 0);
		sectionCount = 0;
		if (this.LoadAbility(details, details.GetAbilityByKey(details.m_SharedAbility1.abilityName), original, this.gridAbilities.gameObject, false))
		{
			totalCount++;
			sectionCount++;
		}
		if (this.LoadAbility(details, details.GetAbilityByKey(details.m_SharedAbility2.abilityName), original, this.gridAbilities.gameObject, false))
		{
			totalCount++;
			sectionCount++;
		}
		if (this.LoadAbility(details, details.GetAbilityByKey(details.m_SharedAbility3.abilityName), original, this.gridAbilities.gameObject, false))
		{
			totalCount++;
			sectionCount++;
		}
		if (this.LoadAbility(details, details.GetAbilityByKey(details.m_SharedAbility4.abilityName), original, this.gridAbilities.gameObject, false))
		{
			totalCount++;
			sectionCount++;
		}
		if (this.LoadAbility(details, details.GetAbilityByKey(details.m_SharedAbility5.abilityName), original, this.gridAbilities.gameObject, false))
		{
			totalCount++;
			sectionCount++;
		}
		this.labelAbilities.enabled = (sectionCount > 0);
		sectionCount = 0;
		System.Collections.Generic.List<AbilityBase> dynamicAbilities_Node = details.GetDynamicAbilities_Node();
		for (int i = 0; i < dynamicAbilities_Node.Count; i++)
		{
			if (this.LoadAbility(details, dynamicAbilities_Node[i], original, this.gridDynamicAbilities.gameObject, false))
			{
				totalCount++;
				sectionCount++;
			}
		}
		this.labelDynamic.enabled = (sectionCount > 0);
		sectionCount = 0;
		// The locked preview needs rarity above zero, a set passive and OverDriveLevel at or below
		// zero. That opposite overdrive test keeps it exclusive with the passive section above.
		if ((int)details.CharacterRarity > 0 && (int)details.OverDriveLevel <= 0 && details.m_PassiveAbility != eCharacterAbility.NONE)
		{
			// The ability is set up with this character's details and rarity before display. It is
			// then loaded with locked set, so the row is drawn dimmed.
			AbilityBase ability = GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(details.m_PassiveAbility, true);
			if (ability != null)
			{
				ability.SetVariablesPassiveAbility();
				ability.Init(details);
				ability.ModifyAbilityParams();
				ability.SetProbabilities(details.CharacterRarity);
				if (this.LoadAbility(details, ability, original, this.gridLockedAbilities.gameObject, true))
				{
					totalCount++;
					sectionCount++;
				}
			}
		}
		bool enabled = sectionCount > 0;
		this.labelLocked.enabled = enabled;
		this.labelLockedInfo.enabled = enabled;
		// More than two rows moves the ability column to x = -20, and no rows shows the
		// empty-state object. One or two rows leave both unchanged.
		if (totalCount > 2)
		{
			this.objCenter.transform.localPosition = new Vector3(-20f, 0f);
		}
		else if (totalCount == 0)
		{
			this.objEmpty.SetActive(true);
		}
		// Grids are laid out before the table so the table stacks sections with their filled
		// sizes. The scroll view is then reset to its start.
		this.gridAbilities.Reposition();
		this.gridMoveAbilities.Reposition();
		this.gridDynamicAbilities.Reposition();
		this.tableContent.Reposition();
		this.scrollAbilities.ResetPosition();
	}

	/// <summary>
	/// Returns false without creating anything when the ability is null, NONE or MAX, so callers
	/// count only real rows. Otherwise it clones the prefab under parentObj and passes the damage
	/// class bonus as the description multiplier.
	/// </summary>
	private bool LoadAbility(CharacterDetails details, AbilityBase ability, GameObject baseObj, GameObject parentObj, bool locked = false)
	{
		if (ability == null || ability.m_eAbility == eCharacterAbility.NONE || ability.m_eAbility == eCharacterAbility.MAX)
		{
			return false;
		}
		baseObj = NGUITools.AddChild(parentObj, baseObj);
		PanelPopupAbilityObject component = baseObj.GetComponent<PanelPopupAbilityObject>();
		component.EnableAbility((float)details.m_DamageClassBonus, ability, locked);
		return true;
	}

	/// <summary>
	/// Same guard and cloning as LoadAbility, but the row is filled with the move button and the
	/// triggerAtStart flag.
	/// </summary>
	private bool LoadSignatureMoveAbility(CharacterDetails details, AbilityBase ability, GameObject baseObj, GameObject parentObj, eMyButton moveName, bool triggerAtStart, bool locked = false)
	{
		if (ability == null || ability.m_eAbility == eCharacterAbility.NONE || ability.m_eAbility == eCharacterAbility.MAX)
		{
			return false;
		}
		baseObj = NGUITools.AddChild(parentObj, baseObj);
		PanelPopupAbilityObject component = baseObj.GetComponent<PanelPopupAbilityObject>();
		component.EnableSignatureMoveAbility((float)details.m_DamageClassBonus, ability, moveName, triggerAtStart, locked);
		return true;
	}
}
