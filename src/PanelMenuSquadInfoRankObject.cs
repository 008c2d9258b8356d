/*
 * Shows one rank-up material requirement. It derives the material type from the rank's training
 * type and the character, looks up the owned stack of that tier and type, and shows its icon,
 * name, and owned versus required count in green or red. Tapping the row opens the item info popup
 * for that material.
 */
using UnityEngine;

public class PanelMenuSquadInfoRankObject : MonoBehaviour {
	public UISprite spriteIcon;
	public UISprite spriteIconOverlay;

	public UILabel labelName;
	public UILabel labelAmount;
	public UILabel labelRequired;

	public GameObject objValid;
	public GameObject objInvalid;

	ItemInfo _info;

	#region Public Methods
	// Update items with filled data.
	public void EnableRank(CharacterRankUp rank, CharacterDetails character)
	{
		eRankUpMaterialTypes type = Utility.GetRankUpMatFromTrainingType (rank.TrnType, character);
		OwnedRankUpMaterial mat = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetRankUpMaterial (rank.Tier, type);

		// If the inventory has no entry for this material, the owned amount counts as 0.
		int amount = (mat != null) ? mat.m_quantity : 0;

		// This is the description shown in the popup on select; the title below is built from a
		// separate ItemInfo whose last argument is 0 instead of the tier.
		_info = new ItemInfo (eItemCategory.CHAR_RANKUP_MATERIAL, (int)rank.Tier, (int)type, 0, (int)rank.Tier);

		// Base icon.

		spriteIcon.spriteName = PanelMenuItemObject.GetIcon (eItemCategory.CHAR_RANKUP_MATERIAL, (int)rank.Tier, (int)type);

		spriteIcon.color = PanelMenuItemObject.GetIconColor (eItemCategory.CHAR_RANKUP_MATERIAL, (int)rank.Tier, (int)type);

		spriteIcon.MakePixelPerfect ();

		// Icon overlay.

		string iconOverlay = PanelMenuItemObject.GetIconOverlay (eItemCategory.CHAR_RANKUP_MATERIAL, (int)rank.Tier, (int)type);

		if (!string.IsNullOrEmpty (iconOverlay)) 
		{
			spriteIconOverlay.enabled = true;

			spriteIconOverlay.spriteName = iconOverlay;

			spriteIconOverlay.MakePixelPerfect ();
		} 
		else 
		{
			spriteIconOverlay.enabled = false;
		}

		// Name.

		labelName.text = PanelMenuItemObject.GetTitle (new ItemInfo (eItemCategory.CHAR_RANKUP_MATERIAL, (int)rank.Tier, (int)type, 0, 0)).ToUpper();

		// Required.

		labelAmount.text = amount.ToString();
		labelRequired.text = " / " + rank.Quantity;
		// " / required" is placed after the amount label's widget width, not after its printed
		// text size.
		labelRequired.cachedTransform.localPosition = new Vector3 (labelAmount.cachedTransform.localPosition.x + labelAmount.width,
			labelAmount.cachedTransform.localPosition.y);

		// Owning at least rank.Quantity shows green with objValid; anything less shows red with
		// objInvalid.
		if (amount >= rank.Quantity) 
		{
			labelAmount.color = Utility.ColorConvert (30, 243, 72);

			objValid.SetActive (true);
			objInvalid.SetActive (false);
		} 
		else 
		{
			labelAmount.color = Utility.ColorConvert (255, 48, 48);

			objValid.SetActive (false);
			objInvalid.SetActive (true);
		}

		// Update state.

		if(!gameObject.activeSelf)
			gameObject.SetActive(true);
	}

	// Disable the item.
	public void DisableRank()
	{
		if (gameObject.activeSelf) 
		{
			gameObject.SetActive (false);
		}
	}
	#endregion

	#region Callbacks
	void OnButton_Select()
	{
		// Activates the item info popup by name on each tap and fills it with the stored _info.
		PanelPopupItemInfo panel = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemInfo> ("PanelPopupItemInfo");

		panel.ShowPopup (_info);
	}
	#endregion
}
