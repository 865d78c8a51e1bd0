/// <summary>
/// The kinds of popup ad ShowPopupAd can be asked for.
/// </summary>
public enum PopupAddType
{
	InGameAd,
}
