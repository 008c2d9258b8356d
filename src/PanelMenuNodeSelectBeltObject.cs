/*
 * Shows a timed belt bonus on the node select panel when the player's active belt bonus suits the
 * game mode, and counts it down. InitBelt picks the bonus, and EnableBelt shows the belt and moves
 * the corner object down. A coroutine then refreshes the timer label until the bonus ends and
 * hides the belt again.
 */
using UnityEngine;
using System.Collections;

public class PanelMenuNodeSelectBeltObject : MonoBehaviour
{
	public GameObject objBelt;
	public UILabel labelTimer;
	public UISprite spriteBelt;
	public GameObject objCorner;

	BeltBonus beltBonus;

	#region --- PUBLIC METHODS ---

	public void InitBelt(eGameMode mode)
	{
		GameManager data = GameManager.Instance;

		// The first matching bonus in list order wins: WC_Belt only in STORY_MODE and ICC_Belt
		// only in PVE_EVENT. No match, or an empty or null list, hides the belt.
		if (data.MyPlayerData.ActiveBeltBonus != null && data.MyPlayerData.ActiveBeltBonus.BonusList != null && data.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0)
		{
			foreach (BeltBonus b in data.MyPlayerData.ActiveBeltBonus.BonusList)
			{
				if (b.BeltType == eBeltTypes.WC_Belt && mode == eGameMode.STORY_MODE)
				{
					EnableBelt(b);
					return;
				}
				else if (b.BeltType == eBeltTypes.ICC_Belt && mode == eGameMode.PVE_EVENT)
				{
					EnableBelt(b);
					return;
				}
			}
		}

		DisableBelt();
	}

	void EnableBelt(BeltBonus bonus)
	{
		beltBonus = bonus;
		objBelt.SetActive(true);
		objCorner.transform.localPosition = new Vector3(0, -96f);

		// Stops any earlier countdown so that only one loop updates the label.
		StopAllCoroutines();
		StartCoroutine("DelayedUpdateBelt");
	}

	void DisableBelt()
	{
		beltBonus = null;
		objBelt.SetActive(false);
		objCorner.transform.localPosition = Vector3.zero;

		StopAllCoroutines();
	}

	#endregion

	#region --- COROUTINE ---

	IEnumerator DelayedUpdateBelt()
	{
		while (beltBonus != null && beltBonus.IsActive() && (long)beltBonus.BeltTimer.TimeLeftInSeconds > 0)
		{
			var t = System.TimeSpan.FromSeconds((long)beltBonus.BeltTimer.TimeLeftInSeconds);
			// Minutes ignores whole hours, so 3725 seconds (1:02:05) shows as 02:05; "#00" pads 5
			// to 05.
			labelTimer.text = t.Minutes.ToString("#00") + ":" + t.Seconds.ToString("#00");

			yield return new WaitForSeconds(.5f);
		}

		// Reached when the bonus is gone, inactive or out of time.
		DisableBelt();
	}

	#endregion

	#region --- HANDLER METHODS ---

	void OnButton_Info()
	{
		PanelPopupBeltBonus popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupBeltBonus>("PanelPopupBeltBonus", string.Empty, null);
		popup.ShowPopup(beltBonus);
	}

	#endregion
}
