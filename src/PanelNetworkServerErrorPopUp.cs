/// <summary>
/// The one network error popup on screen; callers open it only while none is up.
/// </summary>
public static class PanelNetworkServerErrorPopUp
{
    public static PanelPopupOk networkErrorPopup;
}
