/*
 * Drives the in-fight HUD for special moves, with three slots and an energy bar for each side.
 * Slots are built once from prefabs, with slot i bound to button value 2+i, and LoadSpecials fills
 * them from each side's move map and passes the card costs on as bar thresholds. A coroutine polls
 * both energy systems every frame to update slot readiness and bar fill. Other code reaches the
 * panel through static events that are subscribed in InitializePanel and removed in DestroyPanel,
 * so those two calls must stay paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelGameSpecial : PanelBase 
{
	#region Delegates

	// Special
	public static Action<bool, bool>				OnSpecialResetEvent;
	/// <summary>
	/// Raised with a button and a time; a special button starts that player slot's reversal timer,
	/// while any other button clears all timers.
	/// </summary>
	public static Action<eButton, float>			OnSpecialReversalEvent;
	/// <summary>
	/// Raised with a visibility flag and a side selector: 0 means both sides, 1 the player and 2
	/// the opponent.
	/// </summary>
	public static Action<bool, int>					OnSpecialShowEvent;

	#endregion

	#region Required Variables

	// Constants
	private const int INIT_SPECIALS		= 3;				// Specials Count

	#endregion

	#region Declaration

	// Widgets
	[Header("Widgets")]
	public GameObject 			objPlayer;					// Player Object
	public GameObject 			objOpponent;				// Opponent Object
	public UIGrid 				gridSpecials;				// Player Grid
	public UIGrid 				gridSpecialsOpponent;		// Opponent Grid

	// Energy Bar
	public PanelGameSpecialEnergyObject 	energyPlayer;		// Player Energy Bar
	public PanelGameSpecialEnergyObject 	energyOpponent;   	// Opponent Energy Bar

	// Color
	[Header("Color")]
	public Color				colorEnergyDefault;				// Energy Default Color
	public Color				colorEnergyRumble;				// Energy Rumble Color

	#endregion

	#region Variables

	private List<PanelGameSpecialObject>	specialObjects;			// Special Player Objects
	private List<PanelGameSpecialObject>	specialOpponentObjects; // Special Opponent Objects

	#endregion

	public override void InitializePanel()
	{
		InitSpecials (GameManager.Instance.CurrentFight.CurrentMatchType);

		// On this resolution setting, both HUD blocks move up by 48 units and 88 units inward,
		// toward the screen centre.
		if (UIManager.ResolutionX) 
		{
			Vector3 pos = objPlayer.transform.localPosition;
			pos.x += 88.0f;
			pos.y += 48.0f;
			objPlayer.transform.localPosition = pos;

			pos = objOpponent.transform.localPosition;
			pos.x -= 88.0f;
			pos.y += 48.0f;
			objOpponent.transform.localPosition = pos;
		}

		energyPlayer.InitEnergy (true);
		energyOpponent.InitEnergy (false);

		// Static events outlive this panel, so DestroyPanel has to remove these handlers to stop
		// calls reaching a destroyed panel.
		OnSpecialResetEvent += OnSpecialReset;
		OnSpecialReversalEvent += OnSpecialReversal;
		OnSpecialShowEvent += OnSpecialShow;

	}

	public override void DestroyPanel()
	{
		OnSpecialResetEvent -= OnSpecialReset;
		OnSpecialReversalEvent -= OnSpecialReversal;
		OnSpecialShowEvent -= OnSpecialShow;
	}

	public override void PrepareEnablePanel(bool instant)
	{
		LoadSpecials (true);
		LoadSpecials (false);
		// Any running update loop is stopped before a new one starts, so two loops never run at
		// once; Unity cannot start a coroutine on an inactive object, hence the activeSelf check.
		StopAllCoroutines ();
		if (gameObject.activeSelf) {
			StartCoroutine("DelayedUpdateSpecial");
		}
	}

	// Specials: Init 
	private void InitSpecials(eMatchType matchType)
	{
		int i;
		int count = INIT_SPECIALS;
		GameObject player = null;
		GameObject opponent = null;
		GameObject prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Game/PanelGameSpecialObject");
		GameObject prefab2 = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Game/PanelGameSpecialOpponentObject");

		// Only the player prefab is checked; without it no slots are created and the slot lists
		// stay null.
		if (prefab == null) 
		{
			Debug.LogError("No special object!");
			return;
		}

		specialObjects = new List<PanelGameSpecialObject> ();
		specialOpponentObjects = new List<PanelGameSpecialObject> ();

		for (i=0; i<count; i++) 
		{
			player = NGUITools.AddChild(gridSpecials.gameObject, prefab);
			player.name = "Special_" + i;
			specialObjects.Add(player.GetComponent<PanelGameSpecialObject>());
			// Slot i is bound to button value 2+i, which gives three consecutive buttons for slots
			// 0 to 2.
			specialObjects[i].InitSpecial(i, (eButton)(2+i), true, matchType);
		}
		for (i=0; i<count; i++) 
		{
			opponent = NGUITools.AddChild(gridSpecialsOpponent.gameObject, prefab2);
			opponent.name = "SpecialOpponent_" + i;
			specialOpponentObjects.Add(opponent.GetComponent<PanelGameSpecialObject>());
			specialOpponentObjects[i].InitSpecial(i, (eButton)(2+i), false, matchType);
		}

        switch (matchType)
        {
            case eMatchType.RUMBLE:
			case eMatchType.HIAC:
                // Rumble and HIAC matches tint only the player's energy fill; the opponent bar
                // keeps its own color.
                energyPlayer.spriteFill.color = colorEnergyRumble;
                break;
            default:
                energyPlayer.spriteFill.color = colorEnergyDefault;
                break;
        }
	}

	// Specials: Load 
	private void LoadSpecials(bool player)
	{
		int i;
		ControlsScript controlScript;
		if (player) {
			controlScript = PanelGameInput.ControlScript;
		} else {
			// The opponent's controls come from the player's controls script, so with no player
			// controls neither side loads.
			controlScript = PanelGameInput.ControlScript != null ? PanelGameInput.ControlScript.opControlsScript : null;
		}
		ControlsScript controls = controlScript;
		Card card = null;
		List<float> threshold = new List<float>();
		List<PanelGameSpecialObject> specialObjs = player ? specialObjects : specialOpponentObjects;
		
		if (controls == null || specialObjs == null) { return; }
		
		for (i=0; i<specialObjects.Count; i++) {
			card = controls.GetMyMoveMap().GetCard(specialObjs[i].Map);
			if (card != null) {
				specialObjs[i].EnableSpecial(card);
				// Only slots that have a card add a threshold, so the threshold list holds the
				// costs of the filled slots in slot order.
				threshold.Add(card.m_cost);
			}
			else {
				specialObjs[i].DisableSpecial();
			}
		}

		if (player) {

            // Max energy is chosen in order of priority: submission matches first, then 4-star
            // characters, then the default value.
            if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.SUBMISSION)
            {
                energyPlayer.setMaxEnergy(GameVariables.Instance.GameplayVariables.m_MaxEnergySubmission);
            }
            else if (controls.CharacterDetailsRef.CharacterRarity == eRarity.STAR_4)
            {
                energyPlayer.setMaxEnergy(GameVariables.Instance.GameplayVariables.m_MaxEnergySuper);
            }
            else
            {
                energyPlayer.setMaxEnergy(GameVariables.Instance.GameplayVariables.m_MaxEnergy);
            }
			gridSpecials.Reposition ();
			// Thresholds are loaded after setMaxEnergy because their positions are computed as a
			// fraction of max energy.
			energyPlayer.LoadThresholds (threshold);
		} 
		else 
		{
			if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.SUBMISSION)
			{
				energyOpponent.setMaxEnergy(GameVariables.Instance.GameplayVariables.m_MaxEnergySubmission);
			}
			else if (controls.CharacterDetailsRef.CharacterRarity == eRarity.STAR_4)
			{
				energyOpponent.setMaxEnergy(GameVariables.Instance.GameplayVariables.m_MaxEnergySuper);
			}
			else
			{
				energyOpponent.setMaxEnergy(GameVariables.Instance.GameplayVariables.m_MaxEnergy);
			}
			gridSpecialsOpponent.Reposition ();
			energyOpponent.LoadThresholds (threshold);
		}
	}

    // Special: Update
    private IEnumerator DelayedUpdateSpecial()
    {
        ControlsScript controlScript = UFE.GetPlayer1ControlsScript();
        EnergySystem player = UFE.MyLevelManager.m_playerEnergySystem;
        EnergySystem opponent = UFE.MyLevelManager.m_opponentEnergySystem;
        // Without player 1 controls the loop never starts, and neither slots nor bars update.
        if (controlScript == null) { yield break; }
        while (true)
        {
            // Slot readiness is frozen during cinematics and specials, but the bars keep tracking
            // energy every frame.
            if (!UFE.IsInCinematicMode() && !UFE.IsInSpecial())
            {
                for (int i = 0; i < specialObjects.Count; i++)
                {
                    specialObjects[i].UpdateSpecial(player.m_energy);
                }
                for (int i = 0; i < specialOpponentObjects.Count; i++)
                {
                    specialOpponentObjects[i].UpdateSpecial(opponent.m_energy);
                }
            }
            
            energyPlayer.UpdateEnergy(player.m_energy);
            energyOpponent.UpdateEnergy(opponent.m_energy);
        
            yield return 0;
        }
    }

	// Specials: Access 
	public PanelGameSpecialObject GetSpecialObject(int a_index)
	{
		return specialObjects[a_index];
	}

	/// <summary>
	/// Counts the player slots currently flagged Ready.
	/// </summary>
	public int GetSpecialCount()
	{
		int i;
		int count = 0;
		for (i=0; i<specialObjects.Count; i++) {
			count += specialObjects[i].Ready ? 1 : 0;
		}
		return count;
	}

	// Special: Reset
	private void OnSpecialReset(bool player, bool opp)
	{
		int i;
		if (player) {
			for (i=0; i<specialObjects.Count; i++) {
				// A reversal time of zero clears each slot's timer before its card is reloaded.
				specialObjects[i].ReversalSpecial(0.0f);
			}
			LoadSpecials(true);
		}
		if (opp) {
			for (i=0; i<specialOpponentObjects.Count; i++) {
				specialOpponentObjects[i].ReversalSpecial(0.0f);
			}
			LoadSpecials(false);
		}
		// The update loop is restarted, so it uses the reloaded slots.
		StopAllCoroutines ();
		if (gameObject.activeSelf) {
			StartCoroutine("DelayedUpdateSpecial");
		}
	}

	// Special: Reversal
	private void OnSpecialReversal(eButton button, float time)
	{
		int i;
		// For the special buttons MOVE_1 to MOVE_3, every special highlight is hidden and only the
		// matching player slot starts its reversal timer; any other button clears all timers.
		if (button >= eButton.MOVE_1 && button <= eButton.MOVE_3) 
		{
			for (i=0; i<specialObjects.Count; i++) {
				specialObjects[i].objSpecial.SetActive(false);
			}
			for (i=0; i<specialOpponentObjects.Count; i++) {
				specialOpponentObjects[i].objSpecial.SetActive(false);
			}
			for (i=0; i<specialObjects.Count; i++) {
				if(specialObjects[i].Map == button) {
					specialObjects[i].ReversalSpecial(time);
				}
			}
		} 
		else 
		{
			for (i=0; i<specialObjects.Count; i++) {
				specialObjects[i].ReversalSpecial(0.0f);
			}
		}
	}

	// Special: Show
	private void OnSpecialShow(bool show, int num)
	{
		if (num == 0 || num == 1) 
		{
			gridSpecials.gameObject.SetActive(show);
		}
		if (num == 0 || num == 2) 
		{
			gridSpecialsOpponent.gameObject.SetActive(show);
		}
	}
}
