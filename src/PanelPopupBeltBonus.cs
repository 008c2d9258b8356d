/*
 * Shows an active belt bonus with its multiplier, localized description and countdown. A coroutine
 * refreshes the countdown every half second and closes the popup once the bonus is null or
 * inactive. A null bonus closes the popup at once.
 */
using System.Collections;
using UnityEngine;

public class PanelPopupBeltBonus : PopUpBase
{
	public string localizedKeyAboutBelt;

	public UISprite beltSprite;

	public UILabel multiplier;

	public UILabel timer;

	public UILabel aboutBelt;

	private BeltBonus beltBonus;

	public void ShowPopup(BeltBonus bonus)
	{
		if (bonus != null)
		{
			this.beltBonus = bonus;
			this.multiplier.text = "X" + bonus.Multiplier.ToString();
			this.timer.text = bonus.BeltTimer.TimeStr;
			this.aboutBelt.text = string.Format(I2.Loc.ScriptLocalization.Get(this.localizedKeyAboutBelt), new object[]
			{
				bonus.GetBeltName()
			});
			// Stops any earlier refresh loop first. The new loop starts only while the object is
			// active in the hierarchy, since Unity will not start a coroutine on an inactive
			// object.
			base.StopCoroutine("DelayedUpdateBelt");
			if (base.gameObject.activeInHierarchy)
			{
				base.StartCoroutine("DelayedUpdateBelt");
			}
		}
		else
		{
			this.OnButton_Close();
		}
	}

	private IEnumerator DelayedUpdateBelt()
	{
		while (this.beltBonus != null && this.beltBonus.IsActive())
		{
			this.timer.text = this.beltBonus.BeltTimer.TimeStr;
			yield return new WaitForSeconds(0.5f);
		}
		this.OnButton_Close();
		yield break;
	}
}
