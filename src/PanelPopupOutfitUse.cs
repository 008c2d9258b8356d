/*
 * Outfit details popup showing the outfit's character texture, info text and a colored status. The
 * Use button is shown only for outfits that are unlocked and not already selected.
 */
using UnityEngine;

public class PanelPopupOutfitUse : PopUpBase
{
    [Header("Outfit")]
    public UILabel labelTitle;
    public UITexture textureCharacter;
    public UILabel labelInfo;
    public UILabel labelStatus;
    public UIGrid gridButtons;
    public GameObject buttonPreview;
    public GameObject buttonUse;

    [Header("Color")]
    public Color colorSelected;
    public Color colorUnlocked;
    public Color colorLocked;

    #region Function
    public void ShowPopup(string title, string info, string icon, bool selected, bool locked)
    {
        labelTitle.text = title;

        textureCharacter.mainTexture = Resources.Load<Texture>(string.Format("03_UI_Assets/Textures/Characters/{0}", icon));

        labelInfo.text = info;
        // Selected takes priority over locked, so a selected locked outfit shows as selected; the
        // same order picks the status color.
        labelStatus.text = I2.Loc.ScriptLocalization.Get(selected ? "k_SQUAD_OUTFITS_SELECTED" : (locked ? "k_SQUAD_OUTFITS_LOCKED" : "k_SQUAD_OUTFITS_UNLOCKED"));
        labelStatus.color = selected ? colorSelected : (locked ? colorLocked : colorUnlocked);

        buttonUse.SetActive(!selected && !locked);

        gridButtons.Reposition();
    }
    #endregion
}
