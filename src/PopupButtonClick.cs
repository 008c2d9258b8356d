/// <summary>
/// Which popup button was clicked, with None as the no-click value.
/// </summary>
public enum PopupButtonClick {
	None,
	LeftButtonClick,
	CenterButtonClick,
	RightButtonClick,
	CloseButtonClick
}
