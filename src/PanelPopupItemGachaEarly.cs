/*
 * Opens an early gacha popup. It plays the popup sound, titles the popup from the localized loot
 * key of the gacha's collection type, and hides the first info object when exactly one upgrade
 * remains.
 */
using I2.Loc;
using UnityEngine;

public class PanelPopupItemGachaEarly : PopUpBase
{
    public void ShowPopup(Gacha gacha)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
        this.labelTitle.text = ScriptLocalization.Get("k_LOOT_" + gacha.m_eGachaCollectionType.ToString().ToUpper());
        if (gacha.m_UpgradesLeft == 1)
        {
            this.objInfo[0].SetActive(false);
        }
    }

    public UILabel labelTitle;

    public UIGrid gridInfo;

    public GameObject[] objInfo;
}
