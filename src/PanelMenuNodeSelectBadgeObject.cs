/*
 * Shows one round badge on a map node: a match type, fight type or badge kind is mapped to a badge
 * kind. That kind picks the border and icon sprites and the tint of the background, border and
 * icon. The chosen kind is kept in _type, which the Inactive setter and the select handler read
 * later. Unmapped inputs and NONE deactivate the badge object instead of showing a blank one.
 * Setting Inactive to true dims most tints, and the select handler opens a tooltip with localized
 * text for the current kind.
 */
using UnityEngine;
using I2.Loc;

public class PanelMenuNodeSelectBadgeObject : MonoBehaviour
{
	public enum eNodeBadgeType
	{
		NONE = -1,
		MATCH_COOP,
		MATCH_GIANT,
		MATCH_GIANT_HEALTH,
		MATCH_GIANT_DAMAGE,
		MATCH_HANDICAP_1v2,
		MATCH_HANDICAP_1v3,
		MATCH_HANDICAP_2v3,
		MATCH_LADDER,
		MATCH_MITB,
		MATCH_TAG,
		MATCH_ELIMINATION,
		MATCH_SUBMISSION,
		MATCH_HIAC,
		MATCH_TAG_MIX,

		MOD_NODQ,
		MOD_RUMBLE,
	}

	public UISprite spriteBkg;
	public UISprite spriteBorder;
	public UISprite spriteIcon;

	/// <summary>
	/// Holds the last kind passed to EnableBadge. Before any call it is 0, which is MATCH_COOP
	/// rather than NONE, and DisableBadge leaves it unchanged.
	/// </summary>
	eNodeBadgeType _type;

	#region --- PROPERTIES ---

	/// <summary>
	/// Write-only; recolors all three sprites from _type and passes the value as the completed flag
	/// of the color helpers, so true dims them and false restores full tint.
	/// </summary>
	public bool Inactive
	{
		set
		{
			spriteBkg.color = GetColorBackground(_type, value);
			spriteBorder.color = GetColorBorder(_type, value);
			spriteIcon.color = GetColorIcon(_type, value);
		}
	}

	#endregion

	#region --- PUBLIC METHODS ---

	/// <summary>
	/// Only match types with a badge of their own are mapped, and any other value hides the badge.
	/// When both overloads are used on one badge, the later call decides: its default branch
	/// deactivates the object even if the earlier call enabled it.
	/// </summary>
	public void EnableBadge(eMatchType matchType)
	{
		switch (matchType)
		{
		case eMatchType.NoDQ:
			EnableBadge(eNodeBadgeType.MOD_NODQ);
			break;

		case eMatchType.RUMBLE:
			EnableBadge(eNodeBadgeType.MOD_RUMBLE);
			break;

		case eMatchType.LADDER:
			EnableBadge(eNodeBadgeType.MATCH_LADDER);
			break;

		case eMatchType.MITB:
			EnableBadge(eNodeBadgeType.MATCH_MITB);
			break;

		case eMatchType.ELIMINATION:
			EnableBadge(eNodeBadgeType.MATCH_ELIMINATION);
			break;

		case eMatchType.SUBMISSION:
			EnableBadge(eNodeBadgeType.MATCH_SUBMISSION);
			break;

		case eMatchType.HIAC:
			EnableBadge(eNodeBadgeType.MATCH_HIAC);
			break;

		default:
			DisableBadge();
			break;
		}
	}

	/// <summary>
	/// The four tag fight types, title or not, share the MATCH_TAG badge. Each handicap layout gets
	/// its own kind, so the tooltip differs even though the icon is shared.
	/// </summary>
	public void EnableBadge(eFightType fightType)
	{
		switch (fightType)
		{
		case eFightType.FIGHT_3v3_TAG:
		case eFightType.FIGHT_3v3_TAG_TITLE:
		case eFightType.FIGHT_TAG:
		case eFightType.FIGHT_TAG_TITLE:
			EnableBadge(eNodeBadgeType.MATCH_TAG);
			break;

		case eFightType.FIGHT_2v2_MIX_TAG:
			EnableBadge(eNodeBadgeType.MATCH_TAG_MIX);
			break;

		case eFightType.FIGHT_HANDICAP:
			EnableBadge(eNodeBadgeType.MATCH_HANDICAP_1v2);
			break;

		case eFightType.FIGHT_1v3_HANDICAP:
			EnableBadge(eNodeBadgeType.MATCH_HANDICAP_1v3);
			break;

		case eFightType.FIGHT_2v3_HANDICAP:
			EnableBadge(eNodeBadgeType.MATCH_HANDICAP_2v3);
			break;

		default:
			DisableBadge();
			break;
		}
	}

	public void EnableBadge(eNodeBadgeType type)
	{
		// NONE never reaches the sprite lookups, which have no icon for it.
		if (type == eNodeBadgeType.NONE)
		{
			DisableBadge();
			return;
		}

		// Stored first because the Inactive setter below reads _type to pick colors.
		_type = type;

		spriteBorder.spriteName = GetBorder(type);
		// Resizes to the native size of the newly named sprite, so a swapped sprite keeps its own
		// dimensions.
		spriteBorder.MakePixelPerfect();

		spriteIcon.spriteName = GetIcon(type);
		spriteIcon.MakePixelPerfect();

		// Re-enabling always starts from full color, clearing any dimmed state left from an
		// earlier use.
		Inactive = false;

		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
	}

	/// <summary>
	/// Sets the parent's local position as well as this badge's, so the badge needs a parent
	/// transform.
	/// </summary>
	public void MoveBadgeBase(Vector3 basePos, Vector3 pos)
	{
		transform.parent.localPosition = basePos;
		transform.localPosition = pos;
	}

	/// <summary>
	/// Only hides the object; _type and the sprite names stay as they were until the next
	/// EnableBadge.
	/// </summary>
	public void DisableBadge()
	{
		if (gameObject.activeSelf)
			gameObject.SetActive(false);
	}

	/// <summary>
	/// Each named kind except NONE has a case here, and the three handicap kinds share one icon.
	/// </summary>
	static string GetIcon(eNodeBadgeType type)
	{
		switch (type)
		{
		case eNodeBadgeType.MATCH_COOP:
			return "MatchCoop";

		case eNodeBadgeType.MOD_NODQ:
			return "MatchDQ";

		case eNodeBadgeType.MATCH_GIANT:
			return "MatchGiant";

		case eNodeBadgeType.MATCH_GIANT_HEALTH:
			return "BonusHealth";

		case eNodeBadgeType.MATCH_GIANT_DAMAGE:
			return "BonusDamage";

		case eNodeBadgeType.MATCH_HANDICAP_1v2:
		case eNodeBadgeType.MATCH_HANDICAP_1v3:
		case eNodeBadgeType.MATCH_HANDICAP_2v3:
			return "MatchHandicap";

		case eNodeBadgeType.MOD_RUMBLE:
			return "MatchRoyalRumble";

		case eNodeBadgeType.MATCH_TAG:
			return "MatchTag";

		case eNodeBadgeType.MATCH_TAG_MIX:
			return "MatchTagMix";

		case eNodeBadgeType.MATCH_LADDER:
			return "MatchLadder";

		case eNodeBadgeType.MATCH_MITB:
			return "MatchMITB";

		case eNodeBadgeType.MATCH_ELIMINATION:
			return "MatchElimination";

		case eNodeBadgeType.MATCH_SUBMISSION:
			return "MatchSubmission";

		case eNodeBadgeType.MATCH_HIAC:
			return "MatchHellInACell";
		}

		return string.Empty;
	}

	/// <summary>
	/// Only the mixed tag kind uses a different border sprite.
	/// </summary>
	static string GetBorder(eNodeBadgeType type)
	{
		switch (type)
		{
		case eNodeBadgeType.MATCH_TAG_MIX:
			return "MatchCircleMix";
		}

		return "MatchCircle";
	}

	/// <summary>
	/// Kinds without a case, such as MATCH_ELIMINATION, MATCH_HIAC and MOD_RUMBLE, keep a white
	/// background. When completed, RGB is halved and alpha is forced back to 1: white (1,1,1,1)
	/// times 0.5 gives (0.5,0.5,0.5,0.5), and then alpha becomes 1.
	/// </summary>
	static Color GetColorBackground(eNodeBadgeType type, bool completed)
	{
		Color color = Color.white;

		switch (type)
		{
		case eNodeBadgeType.MATCH_COOP:
		case eNodeBadgeType.MATCH_HANDICAP_1v2:
		case eNodeBadgeType.MATCH_HANDICAP_1v3:
		case eNodeBadgeType.MATCH_HANDICAP_2v3:
			color = Utility.ColorConvert(255f, 212f, 0f);
			break;

		case eNodeBadgeType.MATCH_GIANT:
		case eNodeBadgeType.MATCH_GIANT_HEALTH:
		case eNodeBadgeType.MATCH_GIANT_DAMAGE:
		case eNodeBadgeType.MATCH_LADDER:
		case eNodeBadgeType.MATCH_MITB:
		case eNodeBadgeType.MATCH_SUBMISSION:
		case eNodeBadgeType.MOD_NODQ:
			color = Utility.ColorConvert(201f, 40f, 54f);
			break;

		case eNodeBadgeType.MATCH_TAG:
			color = Utility.ColorConvert(75f, 96f, 154f);
			break;

		case eNodeBadgeType.MATCH_TAG_MIX:
			color = Utility.ColorConvert(64f, 64f, 64f);
			break;
		}

		if (completed)
		{
			color *= 0.5f;
			color.a = 1f;
		}

		return color;
	}

	/// <summary>
	/// Only MOD_RUMBLE, MATCH_ELIMINATION and MATCH_HIAC get a non-white border, and the completed
	/// dimming works the same way as for the background.
	/// </summary>
	static Color GetColorBorder(eNodeBadgeType type, bool completed)
	{
		Color color = Color.white;

		switch (type)
		{
		case eNodeBadgeType.MOD_RUMBLE:
			color = Utility.ColorConvert(217f, 53f, 56f);
			break;

		case eNodeBadgeType.MATCH_ELIMINATION:
			color = Utility.ColorConvert(0f, 94f, 255f);
			break;

		case eNodeBadgeType.MATCH_HIAC:
			color = Utility.ColorConvert(250f, 142f, 27f);
			break;
		}

		if (completed)
		{
			color *= 0.5f;
			color.a = 1f;
		}

		return color;
	}

	/// <summary>
	/// Kinds with a black icon ignore completed, so their icon looks the same whether active or
	/// inactive. The rest go from white to half grey, the same value white reaches under the
	/// halving in the other helpers.
	/// </summary>
	static Color GetColorIcon(eNodeBadgeType type, bool completed)
	{
		switch (type)
		{
		case eNodeBadgeType.MATCH_HANDICAP_1v2:
		case eNodeBadgeType.MATCH_HANDICAP_1v3:
		case eNodeBadgeType.MATCH_HANDICAP_2v3:
		case eNodeBadgeType.MATCH_ELIMINATION:
		case eNodeBadgeType.MATCH_HIAC:
		case eNodeBadgeType.MOD_RUMBLE:
		case eNodeBadgeType.MATCH_COOP:
			return Color.black;
		}

		return completed ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
	}

	#endregion

	#region --- HANDLER METHODS ---

	/// <summary>
	/// Picks a localization key from _type, and a value with no case sends an empty message. The
	/// tooltip is anchored to this badge's transform.
	/// </summary>
	void OnButton_Select()
	{
		string tooltipMessage = string.Empty;

		switch (_type)
		{
		case eNodeBadgeType.MOD_NODQ:
			tooltipMessage = ScriptLocalization.Get("k_WEAPON_ALLOWED");
			break;

		case eNodeBadgeType.MOD_RUMBLE:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_RUMBLE_INFO");
			break;

		case eNodeBadgeType.MATCH_COOP:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_COOP");
			break;

		case eNodeBadgeType.MATCH_GIANT:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_GIANT");
			break;

		case eNodeBadgeType.MATCH_GIANT_HEALTH:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_GIANT_HEALTH");
			break;

		case eNodeBadgeType.MATCH_GIANT_DAMAGE:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_GIANT_DAMAGE");
			break;

		case eNodeBadgeType.MATCH_HANDICAP_1v2:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_HANDICAP_INFO");
			break;

		case eNodeBadgeType.MATCH_HANDICAP_1v3:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_HANDICAP_1V3");
			break;

		case eNodeBadgeType.MATCH_HANDICAP_2v3:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_HANDICAP_2V3");
			break;

		case eNodeBadgeType.MATCH_TAG:
			tooltipMessage = ScriptLocalization.Get("k_tag_icon_info");
			break;

		case eNodeBadgeType.MATCH_TAG_MIX:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_TAG_MIX");
			break;

		case eNodeBadgeType.MATCH_LADDER:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_LADDER");
			break;

		case eNodeBadgeType.MATCH_MITB:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_MITB");
			break;

		case eNodeBadgeType.MATCH_ELIMINATION:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_ELIMINATION");
			break;

		case eNodeBadgeType.MATCH_SUBMISSION:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_SUBMISSION");
			break;

		case eNodeBadgeType.MATCH_HIAC:
			tooltipMessage = ScriptLocalization.Get("k_MATCH_HIAC");
			break;
		}

		PanelTooltip.OnShowTooltipEvent.Invoke(transform, true, tooltipMessage, 32f);
	}

	#endregion
}
