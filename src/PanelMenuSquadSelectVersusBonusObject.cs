/*
 * Shows one boost badge on the versus screen. EnableBadge with a BoostBase sets the icon and
 * tooltip title from that boost, EnableBadge with a bool uses the badge's configured bonusType,
 * and the parameterless EnableBadge restarts the glow and pulse tweens and shows the object.
 * Clicking shows a tooltip built from the stored title.
 */
using UnityEngine;

public class PanelMenuSquadSelectVersusBonusObject : MonoBehaviour
{
	public enum eBonusBadgeType
	{
		NONE = -1,
		HEALTH,
		DAMAGE,
		XP,
		CLASS,
		SUPER
	}

	public eBonusBadgeType bonusType;

	public UISprite spriteGlow;
	public UISprite spritePulse;
	public UISprite spriteIcon;

	string title;

	public void EnableBadge (BoostBase boost)
	{
		if (boost != null)
		{
			// Only class-type boosts swap the icon to that class's sprite. Other boosts keep the
			// icon set up in the scene.
			if (BoostCollection.GetBoostClassType (boost.m_eBoostID))
			{
				spriteIcon.spriteName = PanelMenuSquadObject.GetTypeSprite ((eCharacterColors)BoostCollection.GetBoostClass (boost.m_eBoostID));
				spriteIcon.MakePixelPerfect ();
			}

			title = PanelMenuItemObject.GetTitle (eItemCategory.BOOSTS, (int)boost.m_eBoostID, (int)boost.m_eBoostType);

			EnableBadge ();
		}
		else
			DisableBadge ();
	}

	public void EnableBadge (bool enable)
	{
		if (enable)
		{
			// Only HEALTH and DAMAGE badges set a title here. Other types keep whatever title they
			// already have.
			switch (bonusType)
			{
				case eBonusBadgeType.HEALTH: 		title = PanelMenuItemObject.GetTitle (eItemCategory.BOOSTS, 8, 0); break;
				case eBonusBadgeType.DAMAGE: 		title = PanelMenuItemObject.GetTitle (eItemCategory.BOOSTS, 9, 1); break;
			}

			EnableBadge ();
		}
		else
			DisableBadge ();
	}

	public void EnableBadge ()
	{
		// Resetting the tweens makes the glow and pulse start from the beginning each time the
		// badge is shown.
		spriteGlow.GetComponent <TweenScale> ().ResetToBeginning ();
		spritePulse.GetComponent <TweenScale> ().ResetToBeginning ();
		spritePulse.GetComponent <TweenAlpha> ().ResetToBeginning ();

		if (!gameObject.activeSelf)
			gameObject.SetActive (true);
	}

	public void DisableBadge ()
	{
		if (gameObject.activeSelf)
			gameObject.SetActive (false);
	}

	#region UI

	void OnButton_Select ()
	{
		PanelTooltip.OnShowTooltipEvent.Invoke (transform, true, string.Format (I2.Loc.ScriptLocalization.Get ("k_SQUAD_BOOST_ACTIVE"), title), 32f);
	}

	#endregion
}
