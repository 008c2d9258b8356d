/*
 * Extends the squad card for list views with a larger layout and extra overlay widgets: a PvP
 * cooldown marker, rank-up status icons, a one-time new badge, and defense and rival team badges.
 * The overrides set these overlays and then hand off to the base refresh. ToggleBadges,
 * ResetBadges and ToggleCooldown are called separately and depend on the game mode.
 */
using UnityEngine;
using System.Collections;

public class PanelMenuSquadListObject : PanelMenuSquadObject
{
	[Header( "List" )]
	public UIWidget widgetUpgrade;
	public GameObject objUpgradeMaxed;
	public GameObject objUpgradeAvailable;
	public GameObject objUpgradeUnavailable;
	public UIWidget widgetCooldown;
	public UIWidget widgetDefense;
	public UIWidget widgetRivals;
	public UIWidget widgetNewBadge;

	protected override bool SquadLarge
	{
		get { return true; }
	}

	protected override void RefreshSquad( COwnedCharacter ownedData )
	{
		if( ownedData != null )
		{
			// A cooldown counts only while time remains and the timer's total is not -1.
			bool onCooldown = ( ownedData.PVPCoolDownTimer.TimeLeftInSeconds > 0 ) && ( ownedData.PVPCoolDownTimer.TimeInSeconds != -1 );

			if( _state == eSquadState.ALL )
			{
				widgetCooldown.alpha = onCooldown ? 1 : 0;
				
				// Unity cannot start a coroutine on an inactive object, so an inactive card only
				// shows the marker. The coroutine checks every two seconds and hides the marker
				// once the cooldown ends.
				if( onCooldown && gameObject.activeInHierarchy )
				{
					StartCoroutine( "DelayedUpdateSquad", ownedData );
				}
			}
			else
			{
				widgetCooldown.alpha = 0;		
			}
		}

		base.RefreshSquad( ownedData );
	}
	
	private IEnumerator DelayedUpdateSquad( COwnedCharacter ownedData )
	{
		while( ownedData.PVPCoolDownTimer.TimeLeftInSeconds > 0 && ownedData.PVPCoolDownTimer.TimeInSeconds != -1 )
		{
			yield return new WaitForSeconds( 2.0f );
		}
		
		widgetCooldown.alpha = 0;							
	}
	
	public override void RefreshSquad( CharacterDetails data )
	{
		if( data == null )
		{
			base.RefreshSquad( data );
			return;
		}
		
		if( _owned )
		{
			// The badge shows once: removing the name from the player's new set makes the next
			// refresh hide it.
			if( GameManager.Instance.MyPlayerData.NewOwnedCharacters.Contains( data.m_name ) )
			{
				widgetNewBadge.alpha = 1;
				GameManager.Instance.MyPlayerData.NewOwnedCharacters.Remove( data.m_name );
			}
			else
			{
				widgetNewBadge.alpha = 0;	
			}

			bool upgradeAvailable = data.IsRankUpAvailable();
			bool upgradeUnavailable = data.IsRankUpAvailable( false );
			bool maxedOut = data.IsMaxedOut();

			objUpgradeMaxed.SetActive(maxedOut);
			objUpgradeAvailable.SetActive(upgradeAvailable);
			objUpgradeUnavailable.SetActive(upgradeUnavailable);
			
			// The upgrade widget is visible if any one of the three status objects is on.
			widgetUpgrade.alpha = ( maxedOut || upgradeUnavailable || upgradeAvailable ) ? 1 : 0;
		}
		else
		{
			widgetNewBadge.alpha = widgetUpgrade.alpha = 0;
		}
		
		base.RefreshSquad( data );
	}
	
	public void ToggleBadges( eGameMode mode, eCharacterNames id, eRarity rarity )
	{
		bool inDef = false;
		bool inRiv = false;
		
		// Rival and event modes check both teams, defense mode checks only the rival team, and
		// every other mode leaves both badges hidden.
		switch( mode )
		{
			case eGameMode.PVP_RIVAL:
			case eGameMode.PVP_EVENT:
				inDef = GameManager.Instance.MyPlayerData.MyTeam.GetTeam( eGameMode.PVP_DEFENSE ).IsCharacterInTeam( id, rarity );
				inRiv = GameManager.Instance.MyPlayerData.MyTeam.GetTeam( eGameMode.PVP_RIVAL ).IsCharacterInTeam( id, rarity, true );
				break;
			case eGameMode.PVP_DEFENSE:
				inRiv = GameManager.Instance.MyPlayerData.MyTeam.GetTeam( eGameMode.PVP_RIVAL ).IsCharacterInTeam( id, rarity, true );
				break;
		}

		widgetDefense.alpha = inDef ? 1 : 0;
		widgetRivals.alpha = inRiv ? 1 : 0;
	}
	
	public void ResetBadges()
	{
		widgetDefense.alpha = 0;
		widgetRivals.alpha = 0;
	}
	
	public void ToggleCooldown( eGameMode mode )
	{
		bool on = false;
		
		switch( mode )
		{
			case eGameMode.PVP_RIVAL:
			case eGameMode.PVP_DEFENSE:
			case eGameMode.PVP_EVENT:
				on = true;
				break;
		}
		
		// SetActive is called only when the active state actually changes.
		if( widgetCooldown.cachedGameObject.activeSelf != on )
		{
			widgetCooldown.cachedGameObject.SetActive(on);
		}
	}
}
