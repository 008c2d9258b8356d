/*
 * Shows a scrollable agreement text with accept and decline buttons and reports the choice,
 * together with the caller's tag, to a callback at most once per ShowPopup. The title and info
 * strings are shown exactly as passed, without localization lookup, and links inside the text can
 * be opened by tapping them.
 */
using UnityEngine;

public class PanelPopupEula : PopUpBase
{
    public delegate void PopupCallback(bool accept, string tag);

    public UILabel Header;
    public UILabel labelInfo;
    public UIScrollBar bar;

    private string strtag;

    private PopupCallback _callback = null;

    #region POPUP_METHODS

    public void ShowPopup(string titleKey, string infoKey, string tag = null, PopupCallback callback = null)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        Header.text = titleKey;
        labelInfo.text = infoKey;
        strtag = tag;
        // Each time the popup is shown, the scroll bar returns to its start position.
        bar.value = 0;

        this._callback = callback;
    }

    #endregion

    #region UI_CALLBACK_METHODS

    /// <summary>
    /// Passes true on to OnButton_Accept and false on to OnButton_Decline.
    /// </summary>
    public void OnButton_Override(bool accept)
    {
        if (accept)
        {
            OnButton_Accept();
        }
        else
        {
            OnButton_Decline();
        }
    }

    public void OnButton_Accept()
    {
        if (_callback != null)
        {
            _callback(true, strtag);
            // The callback is cleared after its first call, so further accept or decline presses
            // do nothing.
            _callback = null;
        }
    }

    public void OnButton_Decline()
    {
        if (_callback != null)
        {
            _callback(false, strtag);
            _callback = null;
        }
    }

    public void OnButton_URL()
    {
        // Looks for a link at the last UI hit point on the info label and opens it only if one is
        // found.
        string link = labelInfo.GetUrlAtPosition(UICamera.lastHit.point);
        if (link != null)
        {
            Application.OpenURL(link);
        }
    }

    #endregion
}
