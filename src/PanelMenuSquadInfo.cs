using UnityEngine;
using System.Collections;
using I2.Loc;

public class PanelMenuSquadInfo : PanelBase
{
	
	private eSquadInfoState _state = eSquadInfoState.NONE;
	/// <summary>
	/// Setting the state animates only while the panel is active; when inactive the switch is
	/// instant.
	/// </summary>
	public eSquadInfoState State
	{
		get { return _state; }
		set { ChangeState(value, !Active); }
	}

	//	PANELS:
	public PanelMenuSquadInfoSelect panelSelect;
	public PanelMenuSquadInfoDetails panelDetails;
	public PanelMenuSquadInfoLevelUp panelLevelUp;
	public PanelMenuSquadInfoUnlock panelUnlock;

	//	EVENTS:
	public static System.Action<eCharacterNames, eRarity, bool> OnSquadInfoSelectEvent;
	public static System.Action<eCharacterNames, eRarity> OnSquadInfoTTLEvent;
	public static System.Action OnSquadInfoBackEvent;

	//	INTERNAL :
	private bool stateTTL;
	private UIManager.MenuState _stateMenu;

	#region BUILT IN:
	/// <summary>
	/// The static events are subscribed here and removed in DestroyPanel, so each panel instance
	/// handles them once.
	/// </summary>
	public override void InitializePanel()
	{
		panelSelect.Initialize(true);
		panelDetails.Initialize(true);
		panelLevelUp.Initialize(true);
		panelUnlock.Initialize(true);

		PanelMenuSquadInfo.OnSquadInfoSelectEvent += OnSquadInfoSelect;
		PanelMenuSquadInfo.OnSquadInfoTTLEvent += OnSquadInfoTTL;
		PanelMenuSquadInfo.OnSquadInfoBackEvent += OnSquadInfoBack;

	}

	public override void DestroyPanel()
	{
		panelDetails.DestroyDetails();

		PanelMenuSquadInfo.OnSquadInfoSelectEvent -= OnSquadInfoSelect;
		PanelMenuSquadInfo.OnSquadInfoTTLEvent -= OnSquadInfoTTL;
		PanelMenuSquadInfo.OnSquadInfoBackEvent -= OnSquadInfoBack;

	}

	/// <summary>
	/// Re-enabling restarts only the select or details panel. Level-up and unlock states only
	/// resend the state event.
	/// </summary>
	public override void PrepareEnablePanel(bool instant)
	{
		//	If no state has been set, set to default:
		if (_state == eSquadInfoState.NONE)
		{
			ChangeState(eSquadInfoState.SELECT, false);
		}
		else
		{
			//	Otherwise restart current state:
			switch (_state)
			{
				case eSquadInfoState.SELECT:	panelSelect.Enable(instant);	break;
				case eSquadInfoState.DETAILS:	panelDetails.Enable(instant);	break;
			}

			//	Send event update:
			OnStateChange((int)_state);
		}
	}

	public override void PrepareDisablePanel(bool instant)
	{
		switch (_state)
		{
			case eSquadInfoState.SELECT:	panelSelect.Disable(instant); break;
			case eSquadInfoState.DETAILS:	panelDetails.Disable(instant); break;
		}
	}


	//	INTERNAL :
	private void OnStateChange(int state)
	{
		//	Cast:
		eSquadInfoState newState = (eSquadInfoState)state;

		//	Update message:
		UIManager.OnMenuSubstateChangeEvent((int)newState);

		//	Update camera:
		switch (newState)
		{
			case eSquadInfoState.SELECT:
				UIManager.Instance.ToggleCamera(MenuManager.CameraState.SQUAD);
				UIManager.Instance.ToggleBackground(true, true);
				MenuManager.OnCameraBlurEvent(true);
				break;
			case eSquadInfoState.DETAILS:
				UIManager.Instance.ToggleCamera(MenuManager.CameraState.SQUAD);
				UIManager.Instance.ToggleBackground(false, false);
				MenuManager.OnCameraBlurEvent(false);
				break;
			case eSquadInfoState.LEVELUP:
			case eSquadInfoState.UNLOCK:
				UIManager.Instance.ToggleCamera(MenuManager.CameraState.SQUAD_UPGRADE);
				break;
		}
	}

	/// <summary>
	/// OnStateChange runs before the same-state check, so camera and substate updates repeat even
	/// when the state does not change.
	/// </summary>
	private void ChangeState(eSquadInfoState newState, bool instant)
	{
		//	Check:
		if (newState == eSquadInfoState.NONE)
		{
			return;
		}

		//	State change:
		OnStateChange((int)newState);

		//	If same state, abort:
		if (_state == newState)
		{
			return;
		}

		//	Deactivate previous state:
		switch (_state)
		{
			case eSquadInfoState.SELECT:	panelSelect.Disable(instant);					break;
			// Going from details back to select hides details instantly.
			case eSquadInfoState.DETAILS:	panelDetails.Disable(instant || (newState == eSquadInfoState.SELECT));	break;
			case eSquadInfoState.LEVELUP:	panelLevelUp.Disable(instant);					break;
			case eSquadInfoState.UNLOCK:	panelUnlock.Disable(instant);					break;
		}

		//	Activate new state:
		switch (newState)
		{
			case eSquadInfoState.SELECT:	panelSelect.Enable(instant);					break;
			case eSquadInfoState.DETAILS:	panelDetails.Enable(instant);					break;
			case eSquadInfoState.LEVELUP:	panelLevelUp.Enable(instant);					break;
			case eSquadInfoState.UNLOCK:	panelUnlock.Enable(instant);					break;
		}

		//	Set new state:
		_state = newState;
	}

	#endregion

	//	Update character context:
	public void SetSquad(UIManager.MenuState menu, CharacterDetails character)
	{
		//	Variables:
		_stateMenu = menu;

		//	Panels:
		panelDetails.CharacterOwned = true;
		panelDetails.Character = character;

		//	State:
		if (_state != eSquadInfoState.DETAILS)
		{
			_state = eSquadInfoState.DETAILS;
		}
	}


	//	LEVEL UP:
	public void AttemptLevelUp(CharacterDetails details)
	{
		//	Check:
		if (InTransition)
		{
			return;
		}

		//	Start:
		StopAllCoroutines();
		StartCoroutine(DelayedLevelUp(details));
	}

	/// <summary>
	/// Unlike the other sequences this one does not show the blocker, yet it hides it at the end.
	/// </summary>
	private IEnumerator DelayedLevelUp(CharacterDetails details)
	{
		//	Change state:
		State = eSquadInfoState.LEVELUP;

		//	Wait for slot to show:
		while (panelLevelUp.InTransition)
		{
			yield return 0;
		}

		//	End of frame:
		yield return new WaitForEndOfFrame();

		//	Animations:
		MenuManager.OnUnitAnimEvent(MenuCharacterController.eCharAnimStates.OnUpgrade);
		MenuManager.OnLockerRoomVFXEvent(LockerRoomController.eLockerRoomVFX.LEVELUP);

		//	Audio:
		if ((int)details.CurrentLevel == details.CharRankList[details.CharRankList.Count - 1].LevelList.Count - 1)
		{
			string prefix = (details.m_IsMale ? "M_" : "F_");
			AudioManager.Instance.PlayVO(prefix + "Maxout");
		}
		else
		{
			string prefix = "G_";
			// A 50% roll chooses a male line for male characters; every other case plays the
			// general line.
			if (Random.Range(0, 100) < 50)
			{
				prefix = (details.m_IsMale ? "M_" : "G_");
			}
			AudioManager.Instance.PlayVO(prefix + "Levelup");
		}

		//	LEVEL UP:
		panelLevelUp.TallyLevelUp(details, false, false);

		//	Wait for animation to finish:
		while (panelLevelUp.TallyActive)
		{
			yield return 0;
		}

		//	Back to details:
		State = eSquadInfoState.DETAILS;

		//	Wait for slot to show:
		while (panelDetails.InTransition)
		{
			yield return 0;
		}

		//	End of frame:
		yield return new WaitForEndOfFrame();

		//	Hide Blocker:
		UIManager.Instance.HideBlocker();
	}

	public void AttemptRankUp(CharacterDetails details, int cost)
	{
		//	Check:
		if (InTransition)
		{
			return;
		}

		//	Start:
		StopAllCoroutines();
		StartCoroutine(DelayedRankUp(details, cost));
	}
	
	private IEnumerator DelayedRankUp(CharacterDetails details, int cost)
	{
		//	Show Blocker:
		UIManager.Instance.ShowBlocker();

		//	Change state:
		State = eSquadInfoState.LEVELUP;

		//	Wait for slot to show:
		while (panelLevelUp.InTransition)
		{
			yield return 0;
		}

		//	End of frame:
		yield return new WaitForEndOfFrame();

		//	Animations:
		MenuManager.OnUnitAnimEvent(MenuCharacterController.eCharAnimStates.OnUpgrade);
		MenuManager.OnLockerRoomVFXEvent(LockerRoomController.eLockerRoomVFX.RANKUP);

		//	Audio:
		AudioManager.Instance.PlayVO("RankUp");

		//	RANK UP/LEVEL UP:
		panelLevelUp.TallyLevelUp(details, true, false);

		//	Wait for animation to finish:
		while (panelLevelUp.TallyActive)
		{
			yield return 0;
		}

		//	Unlock ability for characters above basic rarity:
		if (details.CharacterRarity > eRarity.BASIC)
		{
			//	Enable unlock screen:
			State = eSquadInfoState.UNLOCK;
			
			//	Wait for transition:
			while (panelUnlock.InTransition)
			{
				yield return 0;
			}

			//	End of frame:
			yield return new WaitForEndOfFrame();

			//	Animations:
			MenuManager.OnUnitAnimEvent(MenuCharacterController.eCharAnimStates.OnUpgrade);
			MenuManager.OnLockerRoomVFXEvent(LockerRoomController.eLockerRoomVFX.UNLOCK);

			//	Audio:
			AudioManager.Instance.PlayVO("Smashing Skills");
			
			//	Wait for animation:
			yield return new WaitForSeconds(0.75f);

			//	Unlock slot:
			panelUnlock.ShowUnlock();

			//	Wait for transition:
			while (panelUnlock.UnlockActive)
			{
				yield return 0;
			}
		}

		//	Back to details:
		State = eSquadInfoState.DETAILS;

		//	Wait for slot to show:
		while (panelDetails.InTransition)
		{
			yield return 0;
		}

		//	End of frame:
		yield return new WaitForEndOfFrame();

		//	Hide Blocker:
		UIManager.Instance.HideBlocker();
	}
		
	public void AttemptOverdrive(CharacterDetails details)
	{
		//	Check:
		if (InTransition)
		{
			return;
		}
		
		//	Start:
		StopAllCoroutines();
		StartCoroutine(DelayedOverdrive(details));
	}
	
	private IEnumerator DelayedOverdrive(CharacterDetails details)
	{
		//	Show Blocker:
		UIManager.Instance.ShowBlocker();
		
		//	Change state:
		State = eSquadInfoState.LEVELUP;
		
		//	Wait for slot to show:
		while (panelLevelUp.InTransition)
		{
			yield return 0;
		}
		
		//	End of frame:
		yield return new WaitForEndOfFrame();
		
		//	Animations:
		MenuManager.OnUnitAnimEvent(MenuCharacterController.eCharAnimStates.OnUpgrade);
		MenuManager.OnLockerRoomVFXEvent(LockerRoomController.eLockerRoomVFX.OVERDRIVE);
		
		//	Audio:
		string key = (details.m_IsMale ? "M_" : "F_");
		AudioManager.Instance.PlayVO(key + "Overdrive");
		
		//	RANK UP/LEVEL UP:
		panelLevelUp.TallyLevelUp(details, false, true);
		
		//	Wait for animation to finish:
		while (panelLevelUp.TallyActive)
		{
			yield return 0;
		}
		
		//	Back to details:
		State = eSquadInfoState.DETAILS;
		
		//	Wait for slot to show:
		while (panelDetails.InTransition)
		{
			yield return 0;
		}
		
		//	End of frame:
		yield return new WaitForEndOfFrame();
		
		//	Hide Blocker:
		UIManager.Instance.HideBlocker();
	}
	
	
	//	UNLOCK:
	public void AttemptUnlock(string title, string info, string icon)
	{
		//	Check:
		if (InTransition)
		{
			return;
		}
		
		//	Set values:
		panelUnlock.SetUnlock(title, info, icon, 0.8f);
		
		//	Start:
		StopAllCoroutines();
		StartCoroutine(DelayedUnlock());
	}

	private IEnumerator DelayedUnlock()
	{
		//	Show Blocker:
		UIManager.Instance.ShowBlocker();
		
		//	Change state:
		State = eSquadInfoState.UNLOCK;
		
		//	Wait for slot to show:
		while (panelUnlock.InTransition)
		{
			yield return 0;
		}
		
		//	End of frame:
		yield return new WaitForEndOfFrame();
		
		//	Animations:
		MenuManager.OnUnitAnimEvent(MenuCharacterController.eCharAnimStates.OnUpgrade);
		MenuManager.OnLockerRoomVFXEvent(LockerRoomController.eLockerRoomVFX.UNLOCK);
		
		//	Audio:
		AudioManager.Instance.PlayVO("Smashing Skills");
		
		//	Wait for animation:
		yield return new WaitForSeconds(0.75f);
		
		//	Unlock slot:
		panelUnlock.ShowUnlock();
		
		//	Wait for transition:
		while (panelUnlock.UnlockActive)
		{
			yield return 0;
		}
		
		//	Back to details:
		State = eSquadInfoState.DETAILS;
		
		//	Wait for slot to show:
		while (panelDetails.InTransition)
		{
			yield return 0;
		}
		
		//	End of frame:
		yield return new WaitForEndOfFrame();
		
		//	Hide Blocker:
		UIManager.Instance.HideBlocker();
	}


	/// <summary>
	/// Unlike the other attempts this does not check for a transition or stop running coroutines.
	/// </summary>
	public void AttemptTTL(CharacterDetails details)
	{
		//	Set values:
		if (details.OverDriveLevel > 0)
		{
			panelUnlock.SetUnlock(ScriptLocalization.Get("k_POP_ITEMUSE_UNLOCKED_TTL_OD"), details.GetNameDisplay().ToUpper(), "IconCalvirelSmall", 1.0f);
		}
		else
		{
			panelUnlock.SetUnlock(ScriptLocalization.Get("k_POP_ITEMUSE_UNLOCKED_TTL"), details.GetNameDisplay().ToUpper(), "IconCalvirelSmall", 1.0f);
		}

		//	Start:
		StartCoroutine(DelayedTTL());
	}

	private IEnumerator DelayedTTL()
	{
		//	Show Blocker:
		UIManager.Instance.ShowBlocker();

		//	Change state:
		State = eSquadInfoState.UNLOCK;

		//	Wait for slot to show:
		while (panelUnlock.InTransition)
		{
			yield return 0;
		}

		//	End of frame:
		yield return new WaitForEndOfFrame();

		//	If player controller is not ready, delay:
		while (MenuManager.Instance.UnitPlayer == null)
		{
			yield return 0;
		}

		//	End of frame:
		yield return new WaitForEndOfFrame();

		//	Animations:
		MenuManager.OnUnitAnimEvent(MenuCharacterController.eCharAnimStates.OnUnlock);
		MenuManager.OnLockerRoomVFXEvent(LockerRoomController.eLockerRoomVFX.TTL);

		//	Audio:
		AudioManager.Instance.PlayVO("TTL");

		//	Wait for animation:
		yield return new WaitForSeconds(0.75f);

		//	Unlock slot:
		panelUnlock.ShowUnlock();

		//	Wait for transition:
		while (panelUnlock.UnlockActive)
		{
			yield return 0;
		}

		//	Back to details:
		State = eSquadInfoState.DETAILS;

		//	Wait for slot to show:
		while (panelDetails.InTransition)
		{
			yield return 0;
		}

		//	End of frame:
		yield return new WaitForEndOfFrame();

		//	Wait for panel transition:
		while (InTransition)
		{
			yield return 0;
		}

		//	Hide Blocker:
		UIManager.Instance.HideBlocker();
	}


	/// <summary>
	/// Selection works only in the select state and outside transitions. Unowned characters are
	/// blocked during the tutorial.
	/// </summary>
	private void OnSquadInfoSelect(eCharacterNames id, eRarity rarity, bool owned)
	{
		//	Check:
		if (InTransition)
		{
			return;
		}

		//	Check:
		if (_state != eSquadInfoState.SELECT)
		{
			return;
		}
		
		//	Locked tutorial:
		if (!owned && TutorialManager.Active)
		{
			return;
		}
		
		//	Find Character details:
		CharacterDetails details = (owned 
			? GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(id, rarity)
			: GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(id, rarity, false));
		
		//	Check:
		if (details == null)
		{
			return;
		}
		
		//	Set state:
		panelDetails.CharacterOwned = owned;
		panelDetails.Character = details;
		State = eSquadInfoState.DETAILS;
	}
	
	private void OnSquadInfoTTL(eCharacterNames id, eRarity rarity)
	{
		//	Variables:
		CharacterDetails details = GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(id, rarity);
		
		//	Check:
		if (details == null)
		{
			//	Error:
			return;
		}
		
		//	Set values:
		panelDetails.CharacterOwned = true;
		panelDetails.Character = details;
		
		// Remembering the TTL menu state makes Back return to that menu instead of the select
		// list.
		_stateMenu = UIManager.MenuState.TTL;
		UIManager.Instance.ToggleBackground(false, false);
		MenuManager.OnCameraBlurEvent(false);
		
		//	Show preview:
		MenuManager.OnUnitPlayerPreviewEvent(
			details.Info, 
			MenuManager.CameraState.SQUAD, 
			null);
		
		//	Attempt slot:
		AttemptTTL(details);
	}

	/// <summary>
	/// Leaving owned details can show one offer per details view. A shown offer consumes the Back
	/// press; the offer is marked shown even if it does not appear.
	/// </summary>
	private void OnSquadInfoBack()
	{
		//	Offers:
		if (_state == eSquadInfoState.DETAILS && panelDetails.CharacterOwned && !panelDetails.OfferShown)
		{
			if (panelDetails.State == 0 && CanShowRankupOffer(panelDetails.Character))
			{
				panelDetails.OfferShown = true;
				if (ShowIngameOffer(panelDetails.Character, eIngameOfferPlacement.CHARACTER_RANKUP))
				{
					return;
				}
			}
			else if (panelDetails.State == eSquadDetailsState.ITEMS
				&& panelDetails.Character.CharacterRarity > eRarity.BASIC
				&& (int)panelDetails.Character.CharacterRarity < 4)
			{
				if (CanShowSkillOffer(panelDetails.Character))
				{
					panelDetails.OfferShown = true;
					if (ShowIngameOffer(panelDetails.Character, eIngameOfferPlacement.CHARACTER_SKILL))
					{
						return;
					}
				}
				else if (CanShowOverDriveOffer(panelDetails.Character))
				{
					panelDetails.OfferShown = true;
					if (ShowIngameOffer(panelDetails.Character, eIngameOfferPlacement.CHARACTER_OVERDRIVE))
					{
						return;
					}
				}
			}
		}

		//	Back to Menu:
		if (_stateMenu != UIManager.MenuState.NULL)
		{
			//	Change to details state:
			if (_state == eSquadInfoState.DETAILS)
			{
				//	Hide details:
				panelDetails.Disable(false);

				//	Update state:
				_state = eSquadInfoState.SELECT;
			}

			//	Play message:
			UIManager.OnMenuUITransitionEvent(_stateMenu);

			//	Clear:
			_stateMenu = UIManager.MenuState.NULL;
		}
		//	Back in Squad Info:
		else
		{
			switch (_state)
			{
				case eSquadInfoState.DETAILS:
				{
					State = eSquadInfoState.SELECT;
					break;
				}
				// Back from select asks to quit the menu.
				default:
				{
					UIManager.OnMenuQuitPopupEvent();
					break;
				}
			}
		}
	}


	//	OFFERS:
	private bool CanShowRankupOffer(CharacterDetails a_character)
	{
		// The offer shows only when no level-up is available, a higher rank exists, and the
		// rank-up condition is not yet met.
		return !a_character.CharRankList[(int)a_character.CurrentRank].IsLevelUpAvailable(a_character)
			&& (int)a_character.CurrentRank < a_character.CharRankList.Count - 1
			&& !a_character.IsRankUpConditionSatisfied();
	}

	private bool CanShowSkillOffer(CharacterDetails a_character)
	{
		OwnedSmashingSkillMaterial material = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetSmashingSkillsMaterial(a_character.CharacterRarity, a_character.CharacterColor);
		return false;
	}

	private bool CanShowOverDriveOffer(CharacterDetails a_character)
	{
		//	Materials:
		OwnedOverDriveMaterial materialAny = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOverDriveMaterial(panelDetails.Character.CharacterRarity, eCharacterColors.TRANSPERENT);
		OwnedOverDriveMaterial materialColor = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOverDriveMaterial(panelDetails.Character.CharacterRarity, panelDetails.Character.CharacterColor);

		// The offer shows only below the overdrive item cap and when the player has neither
		// generic nor class-matched material.
		return a_character.AppliedODMats < GameVariables.Instance.CharData.MAX_OVERDRIVE_ITEM_COUNT
			&& (materialAny == null || materialAny.m_quantity <= 0)
			&& (materialColor == null || !(materialColor.m_quantity > 0));
	}

	private bool ShowIngameOffer(CharacterDetails a_character, eIngameOfferPlacement placement)
	{
		if (OfferManager.Instance.isIngameOfferEnable)
		{
			switch (placement)
			{
				case eIngameOfferPlacement.CHARACTER_RANKUP:
				{
					// The condition targets the next rank as a 1-based number, so rank index 0
					// gives 2.
					CharacterRankUpCondition condition = new CharacterRankUpCondition((int)a_character.CharacterRarity, (int)a_character.CharacterColor, (int)a_character.CurrentRank + 2);
					if (OfferManager.Instance.AttemptOffer(placement, condition, string.Empty))
					{
						return true;
					}
					break;
				}
				case eIngameOfferPlacement.CHARACTER_OVERDRIVE:
				case eIngameOfferPlacement.CHARACTER_SKILL:
				{
					CharacterOverdriveAndSkillCondition condition = new CharacterOverdriveAndSkillCondition((int)a_character.CharacterRarity, (int)a_character.CharacterColor);
					if (OfferManager.Instance.AttemptOffer(placement, condition, string.Empty))
					{
						return true;
					}
					break;
				}
			}
		}

		// Returns false when offers are disabled or the offer manager declines, so Back continues
		// normally.
		return false;
	}
}
