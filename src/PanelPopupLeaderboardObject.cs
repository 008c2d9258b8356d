/*
 * Fills one leaderboard row. The local player's row gets the silver background and colorYou on
 * every label. Other rows colour the rank by place, using the top-three colours and colorDefault
 * below that, and draw name and score in colorOther.
 */
using UnityEngine;

public class PanelPopupLeaderboardObject : MonoBehaviour
{
	public UISprite spriteBkg;
	public UILabel labelRank;
	public UILabel labelName;
	public UILabel labelScore;
	public UISprite spriteExtra;

	[Header("Colors")]
	public Color colorFirst;
	public Color colorSecond;
	public Color colorThird;
	public Color colorDefault;
	public Color colorYou;
	public Color colorOther;

	public void EnablePlayer(LeaderboardPlayer player)
	{
		this.spriteBkg.spriteName = player.Player ? "ButtonMetalSilver" : "ButtonMetalBlack";

		this.labelRank.text = player.Rank.ToString();
		this.labelName.text = player.Name;
		this.labelScore.text = player.Score;

		this.labelRank.color = player.Player ? this.colorYou : GetColor(player.Rank);

		// This local shadows the colorOther field, and uses it only when the row is not the
		// player's.
		Color colorOther = player.Player ? this.colorYou : this.colorOther;
		this.labelScore.color = colorOther;
		this.labelName.color = colorOther;

		// An empty Extra hides the icon, so reused rows don't keep the last icon.
		if (!string.IsNullOrEmpty(player.Extra))
		{
			this.spriteExtra.spriteName = player.Extra;
			this.spriteExtra.MakePixelPerfect();
			this.spriteExtra.enabled = true;
		}
		else
		{
			this.spriteExtra.enabled = false;
		}

		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
	}

	public void DisablePlayer()
	{
		if (this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Ranks 1–3 get their own colours; all other values, zero or negative included, use
	/// colorDefault.
	/// </summary>
	private Color GetColor(int index)
	{
		switch (index)
		{
			case 1:
				return this.colorFirst;
			case 2:
				return this.colorSecond;
			case 3:
				return this.colorThird;
			default:
				return this.colorDefault;
		}
	}
}
