/// <summary>
/// Decides the OK action; Info and Tutorial only close the box.
/// </summary>
public enum MessageBoxType
{
	Info,
	Tutorial,
	CalibrateAndGo,
	PopupIAPRequest,
	PopupIAPResult,
}
