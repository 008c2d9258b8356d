/*
 * Wraps one squad slot on the node select panel. EnableTeam fills the shared squad widget from
 * character details and shows the slot, DisableTeam clears and hides it, and the select button
 * reports the slot's index. InitTeam must run first because both use the squad it stores.
 */
using UnityEngine;
public class PanelMenuNodeSelectTeamObject : MonoBehaviour
{	
	#region Members
	public GameObject objSquad;
	private int _index;
	private PanelMenuSquadObject _squad;
	#endregion
	
	#region Interface
	public void InitTeam(PanelMenuSquadObject obj)
	{
		// Initialization
		this._index = -1;
		this._squad = obj;
		this.DisableTeam();
	}
	
	public void EnableTeam(int i, CharacterDetails details)
	{
		this._index = i;
		this._squad.InitSquad(details, true);
		this._squad.EnableSquadSelect(details, null);
		
		// Reactivate if disabled
		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
	}
	
	public void DisableTeam()
	{
		this._index = -1;
		this._squad.DisableSquad();
		
		// Disable if already enabled
		if(this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
		}
	}
	#endregion
	
	#region Callbacks
	void OnButton_Select()
	{
		// Index -1 marks a hidden slot, so presses before EnableTeam or after DisableTeam send
		// nothing.
		if(this._index >= 0)
		{
			PanelMenuNodeSelect.OnSelectTeamEvent(this._index);
		}
	}
	#endregion
}
