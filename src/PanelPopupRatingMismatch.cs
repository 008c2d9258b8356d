/*
 * Plays the popup sound and shows the player's total rating beside the recommended rating as plain
 * numbers.
 */
using UnityEngine;

public class PanelPopupRatingMismatch : PopUpBase
{
	public UILabel labelRatingTotal;
	public UILabel labelRatingRecommended;

	public void ShowPopup(int totalRating, int recommendedRating)
	{
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        labelRatingTotal.text = totalRating.ToString();
		labelRatingRecommended.text = recommendedRating.ToString();
	}
}
