using UnityEngine;

/// <summary>
/// Base of the popups that PopupManager queues: the buttons report to the requester's callback,
/// closing hands the screen to the next queued popup.
/// </summary>
public class PopUpBase : PanelBase
{
    public int priorityOrder;
    public bool forceOrderbyPriority;
    public bool restrictBackbutton;
    public bool callbackOnEscape;

    [HideInInspector] public string callbackTag;
    [HideInInspector] public int creationOrder;
    [System.NonSerialized] public PopupManager.PopupManagerButtonDelegate callback;

    private bool _closed;

    public void ClosePopup()
    {
        ClosePopup(false);
    }

    public void ClosePopup(bool instant)
    {
        if (_closed) return;
        _closed = true;
        if (PopupManager.GetInstance != null) PopupManager.GetInstance.ClosePopup(this);
        else Destroy(gameObject);
    }

    /// <summary>
    /// The back key; the popup manager closes the popup after this.
    /// </summary>
    public virtual void EscapeKeyHandler()
    {
        // The manager closes this popup itself, so a close from the callback does nothing.
        _closed = true;
        if (callbackOnEscape) Report(PopupButtonClick.CloseButtonClick);
    }

    protected void Report(PopupButtonClick click)
    {
        if (callback != null) callback(callbackTag, click, this);
        PopupManager.OnPopupButtonClick(callbackTag, click, this);
    }

    void ReportOrClose(PopupButtonClick click)
    {
        // Without a requester to decide, a button only closes the popup.
        if (callback == null) ClosePopup(true);
        Report(click);
    }

    protected virtual void OnButton_Close()
    {
        ClosePopup(true);
        Report(PopupButtonClick.CloseButtonClick);
    }

    protected virtual void OnButton_Center() { ReportOrClose(PopupButtonClick.CenterButtonClick); }
    protected virtual void OnButton_Left() { ReportOrClose(PopupButtonClick.LeftButtonClick); }
    protected virtual void OnButton_Right() { ReportOrClose(PopupButtonClick.RightButtonClick); }
}
