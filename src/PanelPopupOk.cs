/*
 * Generic message popup with a title, body text and one button, each field optional on the prefab.
 * The first ShowPopup uses the localized OK label and can reset the scroll to the top. The second
 * takes the button text, applies the RTL fix to the body in right-to-left languages, and can hide
 * the close button. AnimateBodyText and HideButton adjust a popup that is already open.
 */
using UnityEngine;

public class PanelPopupOk : PopUpBase
{
    public UILabel labelTitle;
    public UILabel labelInfo;
    public UILabel labelButton;
    public GameObject buttonClose;
    public GameObject buttonCenter;
    public UIScrollView scrollView;

    #region Function
    /// <summary>
    /// Despite the parameter names, the title and info are shown as given, not looked up.
    /// </summary>
    public void ShowPopup(string titleKey, string infoKey, bool scrolltoTop = false)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        if (labelTitle != null)
        {
            labelTitle.text = titleKey;
        }

        if (labelInfo != null)
        {
            labelInfo.text = infoKey;
        }

        if (labelButton != null)
        {
            labelButton.text = I2.Loc.ScriptLocalization.Get("k_BUTTON_OK");
        }

        if (scrollView != null && scrolltoTop)
        {
            scrollView.ResetPosition();
        }
    }

    public void ShowPopup(string titleKey, string infoKey, string btnKey, bool ShowCloseButton = true)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        if (labelTitle != null)
        {
            labelTitle.text = titleKey;
        }

        if (labelInfo != null)
        {
            // The body text is reflowed only when the current language is right-to-left.
            if(I2.Loc.LocalizationManager.IsRight2Left)
            {
                infoKey = I2.Loc.LocalizationManager.FixRTL(infoKey, 55, true);
            }

            labelInfo.text = infoKey;
        }

        if (labelButton != null)
        {
            labelButton.text = btnKey;
        }
        // Passing false hides the close button; true leaves it as the prefab set it.
        if (!ShowCloseButton)
        {
            if (buttonClose != null)
            {
                buttonClose.gameObject.SetActive(false);
            }
        }
    }

    public void AnimateBodyText(string text)
    {
        if (labelInfo != null)
        {
            labelInfo.text = text;
        }
    }

    public void HideButton()
    {
        if (buttonCenter != null)
        {
            buttonCenter.SetActive(false);
        }
    }
    #endregion
}
