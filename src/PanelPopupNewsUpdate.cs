/*
 * What's-new popup showing an update image and a list of description lines built from one
 * localized string. The string overload tries a download only when the URL contains https. It
 * falls back to a bundled texture by name when there is no URL or the download returns null. The
 * Texture overload then builds the rows.
 */
using ZalreLia.Utilities;
using UnityEngine;

public class PanelPopupNewsUpdate : PopUpBase
{
    public UITexture textureUpdate;
    public UITable tableInfo;

    #region Function
    public void ShowPopup(string texture,string textureURL, string descKey)
    {
        Texture text = null;

        if(!string.IsNullOrEmpty(textureURL) && textureURL.Contains("https"))
        {
            text = RGImageUtil.GetImageFromUrl(textureURL);
        }

        if(text != null)
        {
            ShowPopup(text, descKey);
        }
        else
        {
            ShowPopup(Resources.Load<Texture>("03_UI_Assets/Textures/WhatsNew/" + texture), descKey);
        }
    }

    public void ShowPopup(Texture texture, string descKey)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        textureUpdate.mainTexture = texture;

        bool fixRTL = I2.Loc.LocalizationManager.CanApplyRTLFix(descKey);

        // The localized text is split on '^', one row per part. For example, "A^B^C" yields three
        // rows; PanelPopupNewsUpdateObject shows the first centered without a bullet.
        string[] descriptions = I2.Loc.ScriptLocalization.Get(descKey,fixRTL).Split('^');

        int i;
        int size = descriptions.Length;
        GameObject objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupNewsUpdateObject");
        PanelPopupNewsUpdateObject script = null;

        for (i = 0; i < size; i++)
        {
            script = NGUITools.AddChild(tableInfo.gameObject, objPrefab).GetComponent<PanelPopupNewsUpdateObject>();
            // In RTL text each row is reflowed separately before being passed on.
            script.EnableInfo(i, fixRTL ? I2.Loc.LocalizationManager.FixRTL(descriptions[i],42,true) : descriptions[i],fixRTL);
        }

        tableInfo.enabled = true;
        tableInfo.Reposition();
    }
    #endregion
}
