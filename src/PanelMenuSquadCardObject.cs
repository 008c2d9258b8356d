/*
 * A card-style squad slot, built on PanelMenuSquadObject, that adds a health bar, a heal-preview
 * bar, a KO label and class-advantage arrows. RefreshSquad lays out the info area for the current
 * state, then swaps between the stats and select objects, then fills the bars and calls the base
 * last. UpdateHeal stores the pending heal in _heal, and the next RefreshSquad reads it back for
 * the heal bar.
 */
using UnityEngine;
using I2.Loc;

public class PanelMenuSquadCardObject : PanelMenuSquadObject
{
	//	CARD:
	[Header("Card")]
	public UISprite spriteAdvantageUp;
	public UISprite spriteAdvantageDown;

	public GameObject objInfoStats;
	public GameObject objInfoRatingType;

	public GameObject objInfoSelect;

	public UISprite spriteHealth;
	public UIProgressBar barHealth;
	public UIProgressBar barHeal;
	public UILabel labelHealth;

	//	INTERNAL:
	private float _heal;
	private int _advantage;


	/// <summary>
	/// The base runs first. Then the health bar and health sprite turn 50% grey when inactive, or
	/// white otherwise.
	/// </summary>
	public override void EnableSquadInactive(bool inactive)
	{
		base.EnableSquadInactive(inactive);

		//	Variables:
		UISprite spriteBkg = spriteHealth;
		Color colorBkg = inactive ? new Color(0.5f, 0.5f, 0.5f, 1.0f) : Color.white;

		barHealth.backgroundWidget.color	= colorBkg;
		barHealth.foregroundWidget.color	= colorBkg;
		spriteBkg.color						= colorBkg;
	}

	public override void RefreshSquad(CharacterDetails data)
	{
		//	No data means empty slot:
		if (data == null)
		{
			base.RefreshSquad(data);
			return;
		}

		//	VARIABLES:
		switch (_state)
		{
			// INFO_TAG hides the name, shrinks the background from 84 to 68 and raises the
			// rating/type block by 20 to fill the gap.
			case eSquadState.INFO_TAG:
			{
				labelName.enabled = false;
				spriteInfoBkg.height = 68;
				objInfoRatingType.transform.localPosition = new Vector3(0.0f, 20.0f);
				break;
			}
			default:
			{
				labelName.enabled = true;
				spriteInfoBkg.height = 84;
				objInfoRatingType.transform.localPosition = Vector3.zero;
				break;
			}
		}

		switch (_state)
		{
			case eSquadState.ALL:
			case eSquadState.INFO:
			case eSquadState.INFO_TAG:
			case eSquadState.DEFENSE:
			case eSquadState.INACTIVE:
			{
				objInfoStats.SetActive(true);
				objInfoSelect.SetActive(false);
				break;
			}
			// States not listed in this switch leave both objects as they were.
			case eSquadState.SELECT:
			{
				objInfoStats.SetActive(false);
				objInfoSelect.SetActive(true);
				break;
			}
		}

		barHealth.value = (float)data.CurrentHealthFactor;
		// The heal fraction is the stored heal over max health; for example, _heal 50 with Health
		// 200 gives 0.25.
		barHeal.value 	= _heal / (float)data.Health;
		// The KO text shows only when current health is zero or below.
		labelHealth.text = data.CurrentHealth > 0 ? string.Empty : ScriptLocalization.Get("k_INGAME_KO");

		//	Parent:
		base.RefreshSquad(data);

	}

	/// <summary>
	/// A heal above zero tints the label and clears the KO text, even when the health bar is empty.
	/// </summary>
	public override void UpdateHeal(float heal)
	{
		//	Variables:
		_heal = heal;
		barHeal.Set(heal, false);
		labelHealth.color = (_heal > 0.0f ? new Color(0.0f, 255.0f, 255.0f) : Color.white);

		//	Text:
		labelHealth.text = ((_heal > 0.0f || barHealth.value > 0.0f)
			? string.Empty
			: ScriptLocalization.Get("k_INGAME_KO"));
	}


	/// <summary>
	/// Advantage is zero without an opponent. The arrows show only in SELECT: up when positive,
	/// down when negative, and neither when zero.
	/// </summary>
	protected override void ShowClassAdvantageOnPreFight(CharacterDetails details, OpponentData oppData)
	{
		//	Variables:
		_advantage = (oppData != null ? (int)details.m_ClassBonus : 0);

		if (_state == eSquadState.SELECT)
		{
			spriteAdvantageUp.enabled 	= (_advantage > 0);
			spriteAdvantageDown.enabled = (_advantage < 0);

		}
		else
		{
			spriteAdvantageUp.enabled 	= false;
			spriteAdvantageDown.enabled	= false;
		}
	}
}
