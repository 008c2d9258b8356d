/*
 * Fills one leaderboard row from either a player's game score or a clan record, and shows or hides
 * the row. Both EnableClan overloads set the name, the defense value from profileScores.x5 cut to
 * an int, a one-based rank label and an icon, and they store the clickability. The score overload
 * shows the real score, while the clan overload always shows 0.
 */
using UnityEngine;

public class PanelMenuAllianceRivalClanObject : MonoBehaviour
{
  public UISprite spritePlayer;
  public UISprite spriteIcon;
  public UILabel labelName;
  public UILabel labelDefense;
  public UILabel labelScore;
  public UILabel labelRank;
  private string clanID;
  private bool isClickable;

  public void EnableClan(BriviTec.RG_GameScore gameScore, bool player, int index = 0, bool isAllowtoClick = true)
  {
    this.spritePlayer.enabled = player;
    this.labelName.text = gameScore.name;
    this.labelDefense.text = ((int) gameScore.profileScores.x5).ToString();
    this.labelScore.text = ((int) gameScore.score).ToString();
    // index is zero-based, so index 0 shows #1.
    this.labelRank.text = "#" + (index + 1);
    if (gameScore.IsClanBased)
    {
      string str = AsyncAlliance.ClanIcon(gameScore.customData);
      // When the custom data gives an empty icon, the row falls back to Alliance_01.
      this.spriteIcon.spriteName = "Alliance_" + (string.IsNullOrEmpty(str) ? "01" : str);
      this.clanID = gameScore.clanId;
    }
    else if (BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
    {
      // For a player score, the icon is that user's role sprite in the current player's clan. If
      // the user isn't found as a member, the icon keeps its previous sprite.
      BriviTec.RG_User member = BriviTec.BriviTecMultiplayer.Instance.Clan.GetMember(gameScore.userName);
      if (member != null)
        this.spriteIcon.spriteName = PanelMenuAlliance.GetRoleSprite(member.clanRole);
    }
    this.isClickable = isAllowtoClick;
    // The row is activated only when it is inactive; otherwise the active state is left alone.
    if (this.gameObject.activeSelf)
      return;
    this.gameObject.SetActive(true);
  }

  public void EnableClan(BriviTec.RG_Clan clan, bool player, int index = 0, bool isAllowtoClick = true)
  {
    this.spritePlayer.enabled = player;
    this.labelName.text = clan.name;
    this.labelDefense.text = ((int) clan.profileScores.x5).ToString();
    this.labelScore.text = "0";
    this.labelRank.text = "#" + (index + 1);
    string str = AsyncAlliance.ClanIcon(clan.customData);
    this.spriteIcon.spriteName = "Alliance_" + (string.IsNullOrEmpty(str) ? "01" : str);
    this.clanID = clan.id;
    this.isClickable = isAllowtoClick;
    if (this.gameObject.activeSelf)
      return;
    this.gameObject.SetActive(true);
  }

  public void DisableClan()
  {
    if (!this.gameObject.activeSelf)
      return;
    this.gameObject.SetActive(false);
  }

  public void OnButton_Select()
  {
  }
}
