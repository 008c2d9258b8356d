/*
 * Holds references to the card, labels and grid of a player profile popup; ShowPopup returns at
 * once when the player or its extras are null.
 */
using I2.Loc;
using BriviTec;
using UnityEngine;

public class PanelPopupPlayerProfile : PopUpBase
{
	public PanelMenuSquadCardObject bestCharacter;
	public UILabel labelPlayerNameAndAllianceTag;
	public UILabel labelPlayerLevel;
	public GameObject objAllianceStats;
	public UISprite spriteAllianceIcon;
	public UILabel labelAllianceName;
	public UILabel labelAllianceTag;
	public UILabel labelAllianceRating;
	public UILabel labelPlayerAllianceRole;
	public UILabel labelTotalSuperstarBaseRating;
	public UILabel labelTotalSuperstars;
	public UIGrid gridTopCharacters;
	public UILabel labelTotalQuestsCompleted;
	public UILabel labelDailyQuestsCompleted;
	public UILabel labelQuestFightsWon;
	public UILabel labelPVPFightsWon;
	public UILabel labelHighestPVPWinStreak;

	public void ShowPopup(RG_Player user)
	{
		if (user == null || user.extras == null)
		{
			return;
		}
	}

	void OnButton_Alliance()
	{

	}
}
