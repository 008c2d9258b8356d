/*
 * Fills one clan member's row with the name, clan role icon, the rank from the profile scores and
 * the score cut to an int, then turns the row on if it was off; DisableRival turns it off again.
 */
using UnityEngine;

public class PanelMenuAllianceRivalObject : MonoBehaviour
{
  public UISprite spritePlayer;
  public UISprite spriteIcon;
  public UILabel labelName;
  public UILabel labelTrophy;
  public UILabel labelScore;

  public void EnableRival(BriviTec.RG_GameScore gameScore, BriviTec.RG_User user, bool player)
  {
    this.spritePlayer.enabled = player;
    this.labelName.text = gameScore.name;
    this.spriteIcon.spriteName = PanelMenuAlliance.GetRoleSprite(user.clanRole);
    this.labelTrophy.text = gameScore.profileScores.rank.ToString();
    this.labelScore.text = ((int) gameScore.score).ToString();
    if (this.gameObject.activeSelf)
      return;
    this.gameObject.SetActive(true);
  }

  public void DisableRival()
  {
    if (!this.gameObject.activeSelf)
      return;
    this.gameObject.SetActive(false);
  }
}
